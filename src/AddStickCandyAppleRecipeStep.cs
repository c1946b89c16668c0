/*
 * Anchor-placement step for the candy apple stick; adds no behavior.
 */
using System.Security;

public class AddStickCandyAppleRecipeStep : AddToAnchorsRecipeStep
{
    public AddStickCandyAppleRecipeStep(SecurityElement child) 
        : base(child)
    {
    }
}
