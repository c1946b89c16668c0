using UnityEngine;
using System.Collections.Generic;
using System.Security;
using System;

/// <summary>
/// Recipe step where the player chooses which ingredients go in from a tray, instead of a fixed
/// list; quantity and unit apply to every chosen ingredient.
/// </summary>
public class AddDynamicIngredientsRecipeStep : AddIngredientsRecipeStep
{
    //------------------------------------------
    // Members
    //------------------------------------------
    protected float m_IngredientQuantity = 1;
    protected BakingEnums.eIngredientUnit m_IngredientType = BakingEnums.eIngredientUnit.UNIT;
    /// <summary>
    /// -1 means no limit: the tray stays open and the Next button is shown, so the player decides
    /// when to stop.
    /// </summary>
    protected int m_NumberOfIngredientToAdd = -1;

    protected const string LOCALIZED_KEY_RECIPE_GENERIC_INGREDIENT_WITHOUT_QUANTITY = "RECIPE_GENERIC_INGREDIENT_WITHOUT_QUANTITY";
    protected const string LOCALIZED_DYNAMIC_INGREDIENT_INSTRUCTION = "SMOOTHIE_DYNAMIC_INGREDIENTS";

    protected const string ATTRIBUTE_INGREDIENT_TYPE = "ingredientType";
    protected const string ATTRIBUTE_INGREDIENT_QUANTITY = "ingredientQuantity";
    protected const string ATTRIBUTE_NB_TO_ADD_INGREDIENTS = "numberToAdd";

    //------------------------------------------
    // Methods
    //------------------------------------------
    public AddDynamicIngredientsRecipeStep(SecurityElement child) : base(child)
    {
    }

    //------------------------------------------
    public float IngredientQuantity
    {
        get
        {
            return this.m_IngredientQuantity;
        }
    }

    //------------------------------------------
    public BakingEnums.eIngredientUnit IngredientType
    {
        get
        {
            return this.m_IngredientType;
        }
    }

    //------------------------------------------
    public int NumberToAdd
    {
        get
        {
            return this.m_NumberOfIngredientToAdd;
        }
    }

    //------------------------------------------
    public override string GetInstruction()
    {
        // Lists only what the player has actually added, so the instruction is empty until the
        // first pick.
        string instruction = string.Empty;
        int idx = 0;
        foreach (KeyValuePair<string, RecipeIngredient> entry in this.m_AddedIngredientsForInstructions)
        {
            instruction += LocalizationManager.Instance.GetLocalizedString("INGREDIENT_" + BakingEnums.AssetNameToEnum(entry.Key));
            //only add thing if we're not done
            if (idx < this.m_AddedIngredientsForInstructions.Count - 1)
            {
                instruction += ", ";
            }
            ++idx;
        }
        // Always bold here, unlike the base class which checks setInstructionBold; an empty list
        // stays empty instead of producing empty bold tags.
        return string.IsNullOrEmpty(instruction) ? string.Empty : SetTextToBold(instruction);
    }

    //----------------------------------------------
    /// <summary>
    /// Get the description of an ingredient of unit type including quantity, unit type and fraction of the quantity
    /// Specific to dynamic add step
    /// </summary>
    /// <param name="name">neutral ingredient key used for localization</param>
    /// <param name="name">singular ingredient key used for localization</param>
    /// <param name="name">plurial ingredient key used for localization</param>
    /// <param name="name">name of the ingredient</param>
    /// <param name="quantity">float quantity in decimal</param>
    /// <param name="fraction">string represenation of the quantity</param>
    /// <param name="setToBold">should the description be added as bold</param>
    /// <param name="displayQuantities">should the description display the quantity</param>
    /// <returns></returns>
    //----------------------------------------------
    protected override string GetUnitIngredientDescription(string ingredientNeutralKey,
        string ingredientSingularKey, string ingredientPlurialKey, string ingredientValue,
        float quantity, string fraction, bool setToBold = false, bool displayQuantities = true)
    {
        // Ignores quantity, fraction and the bold and display flags: a dynamic step always names
        // the ingredient with its neutral key, e.g. "INGREDIENT_{0}" becomes "INGREDIENT_" plus
        // the enum name.
        return LocalizationManager.Instance.GetLocalizedString(string.Format(LOCALIZED_KEY_INGREDIENT_NEUTRAL, BakingEnums.AssetNameToEnum(ingredientValue)));
    }

    //----------------------------------------------
    protected override void LoadStep(SecurityElement child)
    {
        base.LoadStep(child);

        if (child.Attributes != null)
        {
            if (child.Attributes.ContainsKey(ATTRIBUTE_INGREDIENT_QUANTITY))
            {
                // Parsed with int.Parse, so a fractional value such as "0.5" throws instead of
                // loading; the field is a float only for the RecipeIngredient constructor.
                this.m_IngredientQuantity = int.Parse(child.Attribute(ATTRIBUTE_INGREDIENT_QUANTITY));
            }
            if (child.Attributes.ContainsKey(ATTRIBUTE_INGREDIENT_TYPE))
            {
                // Enum.Parse is case-sensitive here and throws on a name that is not in
                // eIngredientUnit.
                this.m_IngredientType = (BakingEnums.eIngredientUnit)Enum.Parse(typeof(BakingEnums.eIngredientUnit), child.Attribute(ATTRIBUTE_INGREDIENT_TYPE));
            }
            if (child.Attributes.ContainsKey(ATTRIBUTE_NB_TO_ADD_INGREDIENTS))
            {
                // Counted against AddedIngredientsForInstruction, which is keyed by ingredient
                // name, so picking the same ingredient twice does not move toward this limit.
                this.m_NumberOfIngredientToAdd = int.Parse(child.Attribute(ATTRIBUTE_NB_TO_ADD_INGREDIENTS));
            }
        }
    }
}
