/*
 * Reports a completed dip to telemetry when the current recipe is a telemetry recipe; other events
 * get only the base handling.
 */
using UnityEngine;
using BakingTools;

/// <summary>
/// Class: DippingStepListener
/// </summary>
public class DippingStepListener : RecipeStepListener
{
	#region RecipeStepListener

	public override void OnRecipeStepEvent<T>(RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null)
	{
		base.OnRecipeStepEvent(stepView, recipeStep, eventName, parameter);

		if(stepView != null)
		{
			switch(eventName)
			{
				case "DIP_COMPLETED":
				{
                    // TELEMETRY MIVILIN
                    if (RecipeStepTelemetry.IsTelemetryRecipe())
                    {
                        // Sent for each DIP_COMPLETED event, so every dip is reported.
                        Telemetry.InGameRecipe_SmurfberryIcePops_Step22_Dip();
                    }
                }
					break;
			}
		}
	}

	#endregion
}
