/*
 * Greasing recipe step; loading from the SecurityElement is left to RevealingRecipeStep.
 */
using System.Security;

public class GreaseRecipeStep : RevealingRecipeStep
{    
    public GreaseRecipeStep(SecurityElement child) : base(child)
    {
    }    
}
