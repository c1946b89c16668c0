/*
 * Plays the assigned house-cake assembly sound when the assemble-complete event arrives with a
 * live step view.
 */
using UnityEngine;

public class AssemblingStepListener : RecipeStepListener
{
    /// <summary>
    /// Assigned on the component; played once for each ASSEMBLE_COMPLETE event.
    /// </summary>
    public AudioClip m_HouseCakeAssembleSFX;

    public override void OnRecipeStepEvent<T>(RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null)
    {
        base.OnRecipeStepEvent<T>(stepView, recipeStep, eventName, null);

        if(stepView != null)
        {
            switch(eventName)
            {
                case "ASSEMBLE_COMPLETE":
                {
                    AudioManager.Instance.PlaySFX(m_HouseCakeAssembleSFX);
                }
                break;
            }
        }
    }
}
