/*
 * Recipe step for assembling, built entirely by the base RecipeStep constructor.
 */
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;

public class AssemblingRecipeStep : RecipeStep
{
	public AssemblingRecipeStep(SecurityElement child) : base(child) {}
}
