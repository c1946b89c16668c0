/// <summary>
/// Class: CustomFinalStepView
/// </summary>
public class CustomFinalStepView : CustomFinalStepView<CustomFinalRecipeStep>
{
}
