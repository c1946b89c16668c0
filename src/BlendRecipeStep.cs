/*
 * A recipe step type built from a SecurityElement, passing construction entirely to RecipeStep.
 */
using UnityEngine;
using static BakingEnums;

public class BlendRecipeStep : RecipeStep
{
    public BlendRecipeStep(System.Security.SecurityElement child) : base(child)
    {
    }
}
