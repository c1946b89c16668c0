/*
 * Final recipe step type that adds nothing and passes its XML element straight to the base
 * constructor.
 */
using System.Security;

/// <summary>
/// Class: CustomFinalRecipeStep
/// </summary>
public class CustomFinalRecipeStep : FinalRecipeStep
{
	#region Constructors
	
	public CustomFinalRecipeStep(SecurityElement child) : base(child)
	{
	}
	
	#endregion
}
