/*
 * Anchor-placement step for adding a straw, with no added behavior.
 */
using System.Security;

public class AddStrawRecipeStep : AddToAnchorsRecipeStep
{
    public AddStrawRecipeStep(SecurityElement child) 
        : base(child)
    {
    }
}
