/*
 * Fixes the generic RecipeStepView to the base RecipeStep type, adding nothing.
 */
using System.Security;

public class RecipeStepView : RecipeStepView<RecipeStep>
{
}
