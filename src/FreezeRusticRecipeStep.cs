/*
 * Recipe step for the rustic freezer; loading from the SecurityElement is left to BakeRecipeStep.
 */
using System.Security;

public class FreezeRusticRecipeStep : BakeRecipeStep
{
    public FreezeRusticRecipeStep(SecurityElement child) : base (child)
    {
    }
}
