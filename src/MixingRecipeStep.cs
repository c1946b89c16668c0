/*
 * Mixing recipe step built from a SecurityElement; ShouldSkipStepOnPrevious always returns true.
 */
using System.Security;

using UnityEngine;

public class MixingRecipeStep : RecipeStep
{
    public MixingRecipeStep(SecurityElement child)
        : base(child)
    { }

    public override bool ShouldSkipStepOnPrevious()
    {
        return true;
    }
}
