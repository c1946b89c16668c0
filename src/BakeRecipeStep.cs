/*
 * Recipe step for baking. Its LoadStep override only passes the parsed element to the base.
 */
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;

public class BakeRecipeStep : RecipeStep
{
	public BakeRecipeStep(SecurityElement child) : base(child) {}

	protected override void LoadStep(SecurityElement child)
	{
		base.LoadStep(child);
	}
}
