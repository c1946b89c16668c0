/// <summary>
/// Sends the ice-pop stick-selection telemetry when an anchor item is finalized with a string
/// payload in the step nicknamed "IcePopAddStickStep"; other events and steps only reach the base
/// handler.
/// </summary>
public class AddToAnchorsStepListener : RecipeStepListener
{
    public override void OnRecipeStepEvent<T>(RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null)
    {
        base.OnRecipeStepEvent<T>(stepView, recipeStep, eventName, null);

        if(stepView != null)
        {
            switch(eventName)
            {
                case "ANCHOR_ITEM_FINALIZED":
                {
                    if(parameter is string && recipeStep.StepNickName == "IcePopAddStickStep")
                    {
                        Telemetry.InGameRecipe_SmurfberryIcePops_Step6_StickSelect(parameter as string);
                    }
                }
                break;
            }
        }
    }
}
