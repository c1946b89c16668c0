/*
 * Plays the step's TILT voice line on the first ready-to-pour event; a flag keeps it from playing
 * again for this listener.
 */
using UnityEngine;

public class AddIngredientsStepListener : RecipeStepListener
{
    private bool m_TiltSFXHasPlayed;

    public override void OnRecipeStepEvent<T>(RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null)
    {
        base.OnRecipeStepEvent<T>(stepView, recipeStep, eventName, null);

        if(eventName == "ON_INGREDIENT_READY_TO_POUR" && !m_TiltSFXHasPlayed)
        {
            stepView.PlayCustomVO("TILT");
            m_TiltSFXHasPlayed = true;
        }
    }
}
