/// <summary>
/// The food colouring step's view, opened by GO_TO_ADD_FOOD_COLORING_RECIPE_STEP.
/// </summary>
public class AddFoodColoringStepView : AddFoodColoringStepView<AddFoodColoringRecipeStep>
{
}
