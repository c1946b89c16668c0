/**
 * @file SmoothieTransferRecipeStep.cs
 * @brief Contains the SmoothieTransferRecipeStep class definition.
**/
using UnityEngine;
using System.Security;

/**
 * @brief Recipe step model for removal of a smoothie from the blender.
 * 
 * There isn't anything special about this class, it's just a BowlTransferRecipeStep with a few 
 * tweaks to help perform the removal of the smoothie from the blender instead of adding ingredients
 * into it. See SmoothieTransferStepView for more details.
**/
public class SmoothieTransferRecipeStep : BowlTransferRecipeStep
{
	/**
	 * @brief Constructor
	 * @param child SecurityElement containing the data describing this recipe step.
	**/
	public SmoothieTransferRecipeStep(SecurityElement child)
		: base(child)
	{
	}	
}
