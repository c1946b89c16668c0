/*
 * A drink step that loads exactly like an EatRecipeStep.
 */
using System.Security;

public class DrinkRecipeStep : EatRecipeStep
{
  public DrinkRecipeStep(SecurityElement child) : base(child) 
  {
  }
}
