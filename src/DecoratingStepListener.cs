/*
 * Plays a sound when a decorating step reaches its item limit and, in telemetry recipes, reports
 * each added sticker to telemetry.
 */
using UnityEngine;
using BakingTools;

/// <summary>
/// Class: DecoratingStepListener
/// </summary>
public class DecoratingStepListener : RecipeStepListener
{
    public AudioClip m_MaxItemsHitSFX;

	#region RecipeStepListener

	public override void OnRecipeStepEvent<T>(RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null)
	{
		base.OnRecipeStepEvent(stepView, recipeStep, eventName, parameter);
		
		if (stepView != null)
		{
			switch (eventName)
			{
                case "MAX_ITEMS_HIT":
                    {
                        AudioManager.Instance.PlaySFX(m_MaxItemsHitSFX);
                    }
                    break;
                case "STICKER_ADDED":
                    {
                        // TELEMETRY MIVILIN
                        if (RecipeStepTelemetry.IsTelemetryRecipe())
                        {
                            // The step nickname picks which telemetry call receives the selection;
                            // a step with any other nickname sends nothing.
                            if(recipeStep.StepNickName == "DecorativeEdibles")
                            {
                                // Because of the as cast, a parameter that is not a string arrives
                                // here as null.
                                Telemetry.InGameRecipe_SmurfberryIcePops_Step25_ToppingSelect(parameter as string);
                            }
                            else if(recipeStep.StepNickName == "DecorativeNonEdibles")
                            {
                                Telemetry.InGameRecipe_SmurfberryIcePops_Step26_DecorationSelect(parameter as string);
                            }
                        }
                    }
                    break;
            }
		}
	}

	#endregion
}
