/*
 * Recipe step loaded from an XML element that adds an optional boolean useFlippedKnifes attribute
 * to what the base step reads.
 */
using System;
using System.Security;

//! \class SlicingRecipeStep
//! \brief Recipe step that uses a slicing sequence
public class SlicingRecipeStep : RecipeStep {

	public SlicingRecipeStep(SecurityElement child) : base(child) {

	}

	#region Public Constants

	public const string USE_FLIPPED_KNIFES_ATTRIBUTE = "useFlippedKnifes";

	#endregion


	#region Protected Attributes

	protected bool m_UseFlippedKnifes;

	#endregion

	#region Properties

	public bool UseFlippedKnifes { get { return m_UseFlippedKnifes; } }

	#endregion

	#region Protected Methods

	protected override void LoadStep(SecurityElement child) {
		base.LoadStep(child);

		if (child.Attributes != null && child.Attributes.ContainsKey(USE_FLIPPED_KNIFES_ATTRIBUTE)) {
			// TryParse sets the flag to false when the text is not a valid boolean; without the
			// attribute the flag keeps its default false.
			Boolean.TryParse(child.Attribute(USE_FLIPPED_KNIFES_ATTRIBUTE), out m_UseFlippedKnifes);
		}
	}

	#endregion
}
