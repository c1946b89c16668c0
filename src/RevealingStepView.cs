/*
 * Non-generic revealing step view bound to RevealingRecipeStep, adding no members.
 */
using UnityEngine;

public class RevealingStepView : RevealingStepView<RevealingRecipeStep>
{
}
