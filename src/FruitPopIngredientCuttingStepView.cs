/*
 * Closes the generic cutting step view over FruitPopIngredientCuttingRecipeStep without adding
 * members.
 */
using UnityEngine;
using System.Xml.Serialization;


public class FruitPopIngredientCuttingStepView : FruitPopIngredientCuttingStepView<FruitPopIngredientCuttingRecipeStep>
{
}
