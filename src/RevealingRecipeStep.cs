/*
 * Recipe step read from an XML element; it adds a completion threshold and a canvas parent name to
 * the base step's data.
 */
using UnityEngine;
using System.Security;
using System.Globalization;

public class RevealingRecipeStep : RecipeStep
{
	// Attribute Keys
	public const string REVEALING_COMPLETION_THRESHOLD_KEY = "completionThreshold";
    public const string CANVAS_PARENT_KEY = "canvasParent";
    
	protected float m_CompletionThreshold;
    protected string m_CanvasParent;

	public RevealingRecipeStep(SecurityElement child) : base(child)
	{
	}

	public float CompletionThreshold
	{
		get { return m_CompletionThreshold; }
	}

    public string CanvasParent
    {
        get { return m_CanvasParent; }
    }

	protected override void LoadStep (SecurityElement child)
	{
		base.LoadStep(child);

		if(child.Attributes != null)
		{
            if (child.Attributes.ContainsKey(REVEALING_COMPLETION_THRESHOLD_KEY))
            {
                string stringValue = child.Attribute(REVEALING_COMPLETION_THRESHOLD_KEY);
                // Parsed with the invariant culture, so "0.75" reads as 0.75 in any locale; an
                // unparsable value leaves the threshold at 0, as a missing attribute does.
                float.TryParse(stringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out m_CompletionThreshold);
            }

            if (child.Attributes.ContainsKey(CANVAS_PARENT_KEY))
            {
                m_CanvasParent = child.Attribute(CANVAS_PARENT_KEY);
            }
		}
	}
}
