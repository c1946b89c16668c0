/*
 * Recipe step that reads decorating options from its XML element's attributes on top of what the
 * base step loads. These options are the layer name that marks this step's stickers, the scene
 * object that bounds them, an optional anchor for tapped stickers, and how many stickers unlock
 * the next button. An attribute that is absent keeps the field default declared below.
 */
using UnityEngine;
using System.Security;

public class DecoratingRecipeStep : RecipeStep
{
	public const string DECORATIVE_TARGET_NAME = "DecorativeAnchor";
	
	protected const string DECORATIVE_TYPE_TAG = "decorativeType";
	protected const string BOUNDING_OBJECT_TAG = "boundingObject";
	protected const string DEFAULT_ANCHOR_TAG = "defaultAnchor";
	protected const string MIN_REQUIRED_TAG = "minRequired";
	
	protected int m_MinRequiredDecorations;
	protected string m_DecorativeType = "Default";
	protected string m_BoundingObject = DECORATIVE_TARGET_NAME;
	protected string m_DefaultAnchor = string.Empty;

	public DecoratingRecipeStep(SecurityElement child) : base(child)
	{
	}

	public string DecorativeType
	{
		get { return m_DecorativeType; }
	}
	
	public string BoundingObject
	{
		get { return m_BoundingObject; }
	}
	
	public string DefaultAnchor
	{
		get { return m_DefaultAnchor; }
	}
	
	public int MinRequiredDecorations
	{
		get { return m_MinRequiredDecorations; }
	}
	
	protected override void LoadStep (SecurityElement child)
	{
		base.LoadStep(child);
		if(child.Attributes != null)
		{
			if(child.Attributes.ContainsKey(DECORATIVE_TYPE_TAG))
			{
				m_DecorativeType = child.Attribute(DECORATIVE_TYPE_TAG);
			}
			
			if(child.Attributes.ContainsKey(BOUNDING_OBJECT_TAG))
			{
				m_BoundingObject = child.Attribute(BOUNDING_OBJECT_TAG);
			}
			
			if(child.Attributes.ContainsKey(DEFAULT_ANCHOR_TAG))
			{
				m_DefaultAnchor = child.Attribute(DEFAULT_ANCHOR_TAG);
			}
			
			if(child.Attributes.ContainsKey(MIN_REQUIRED_TAG))
			{
				string minRequired = child.Attribute(MIN_REQUIRED_TAG);
				// int.TryParse writes 0 when it fails, so a non-numeric minRequired such as
				// "three" gives 0, and the next button then shows with no stickers placed.
				int.TryParse(minRequired, out m_MinRequiredDecorations);
			}
		}
	}
}
