/*
 * Base receiver for step view events; this default handler ignores them.
 */
using UnityEngine;

public class RecipeStepListener : MonoBehaviour
{
    public virtual void OnRecipeStepEvent<T>(RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null) where T : RecipeStep
    {
    }
}
