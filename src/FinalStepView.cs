/*
 * Binds the generic FinalStepView to FinalRecipeStep as a concrete, non-generic class.
 */
using UnityEngine;

public class FinalStepView : FinalStepView<FinalRecipeStep> {
}
