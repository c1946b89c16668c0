/*
 * Fixes the generic ingredient cutting step view to IngredientCuttingRecipeStep.
 */
using UnityEngine;
using FullInspector;
using System.Security;

public class IngredientCuttingStepView : IngredientCuttingStepView<IngredientCuttingRecipeStep>
{
}
