/*
 * Smoothie variant of the dynamic-ingredients step. Once any ingredient has been added for
 * instructions, it prefixes both the ingredient text and the instruction with ", ".
 */
using System.Security;

public class SmoothieDynamicIngredientsRecipeStep : AddDynamicIngredientsRecipeStep
{
    public SmoothieDynamicIngredientsRecipeStep(SecurityElement child) 
        : base(child)
    {
    }

    public override string GetIngredientText()
    {
        if(m_AddedIngredientsForInstructions.Count > 0)
        {
            return ", " + base.GetIngredientText();
        }
        else
        {
            return base.GetIngredientText();
        }
    }

    public override string GetInstruction()
    {
        if(m_AddedIngredientsForInstructions.Count > 0)
        {
            return ", " + base.GetInstruction();
        }
        else
        {
            return base.GetInstruction();
        }
    }
}
