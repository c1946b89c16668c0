/*
 * Sends the eat telemetry event once, when the component wakes, and only in a telemetry recipe.
 */
using UnityEngine;
using BakingTools;

/// <summary>
/// Class: EatingStepListener
/// </summary>
public class EatingStepListener : RecipeStepListener
{
	#region Monobehaviour

    private void Awake()
    {
        // TELEMETRY MIVILIN
        if (RecipeStepTelemetry.IsTelemetryRecipe())
        {
            Telemetry.InGameRecipe_SmurfberryIcePops_Step27_Eat();
        }
    }

    #endregion
}
