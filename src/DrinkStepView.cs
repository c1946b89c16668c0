/*
 * Binds the generic DrinkStepView to DrinkRecipeStep and adds no behaviour of its own.
 */
using UnityEngine;

public class DrinkStepView : DrinkStepView<DrinkRecipeStep>
{
}
