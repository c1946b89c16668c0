/*
 * Plays the tilt voice line on the step view when a bowl reports it is ready to be tilted; every
 * other event gets only the base handling.
 */
using UnityEngine;
using BakingTools;

/// <summary>
/// Class: BowlTransferStepListener
/// </summary>
public class BowlTransferStepListener : RecipeStepListener
{
	#region RecipeStepListener

	public override void OnRecipeStepEvent<T>(RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null)
	{
		base.OnRecipeStepEvent(stepView, recipeStep, eventName);
		
		if (stepView != null)
		{
			switch (eventName)
			{
				case "BOWL_READY_FOR_TILT":
					{
						stepView.PlayCustomVO("TILT");
					}
					break;
			}
		}
	}

	#endregion
}
