/*
 * Defines a recipe step built from an XML SecurityElement that never offers more apps and never
 * shows the pause panel.
 */
using UnityEngine;
using System.Security;

public class FinalRecipeStep : RecipeStep {
	public override bool CanShowMoreApps 
	{
		get
		{
			return false;	
		}
	}
	
	public FinalRecipeStep(SecurityElement child) : base(child)
	{
		// intentionally left empty
	}

	public override bool ShowPausePanel()
	{
		return false;
	}
}
