/*
 * Recipe step for freezing, built from its element with no data of its own.
 */
using UnityEngine;
using System.Security;

public class FreezeRecipeStep : RecipeStep
{

	//--------------------------------------
	// Constructors
	//--------------------------------------
	
	public FreezeRecipeStep(SecurityElement child) : base(child)
	{
	}

}
