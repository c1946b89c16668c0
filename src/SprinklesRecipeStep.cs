using System.Security;

/// <summary>
/// Step where sprinkles are shaken onto the dessert's canvas; like the other canvas steps it reads completionThreshold
/// and canvasParent.
/// </summary>
public class SprinklesRecipeStep : RevealingRecipeStep
{
	public SprinklesRecipeStep(SecurityElement child) : base(child)
	{
	}
}
