using System.Security;

/// <summary>
/// Step where the player eats or drinks the finished dessert; built from an "Eat" tag, it reads only the attributes
/// every step has.
/// </summary>
public class EatRecipeStep : RecipeStep
{
	public EatRecipeStep(SecurityElement child) : base(child)
	{
	}
}
