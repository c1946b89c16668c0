using System.Collections;
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;
using System.Security;

/// <summary>
/// Base recipe step that loads the ingredients to add from recipe data and tracks what has been
/// added, for the instruction text.
/// </summary>
public class AddIngredientsRecipeStep : RecipeStep {

    protected const string LOCALIZED_KEY_INGREDIENT_NEUTRAL = "INGREDIENT_{0}";
    protected const string LOCALIZED_KEY_INGREDIENT_PLURIAL = "INGREDIENT_{0}_PLURIAL";
    protected const string LOCALIZED_KEY_INGREDIENT_SINGULAR = "INGREDIENT_{0}_SINGULAR";
    protected const string LOCALIZED_KEY_RECIPE_INGREDIENT_BY_UNIT = "RECIPE_INGREDIENT_BY_UNIT";
    protected const string LOCALIZED_KEY_RECIPE_GENERIC_INGREDIENT = "RECIPE_GENERIC_INGREDIENT";
    protected const string LOCALIZED_KEY_INGREDIENT_UNIT_PLURIAL = "INGREDIENT_{0}_PLURIAL";
    protected const string LOCALIZED_KEY_INGREDIENT_UNIT_SINGULAR = "INGREDIENT_{0}_SINGULAR";
    protected const string LOCALIZED_KEY_RECIPE_INGREDIENT_WITHOUT_QUANTITIES = "RECIPE_GENERIC_INGREDIENT_WITHOUT_QUANTITIES";

    protected const string ATTRIBUTE_SET_INSTRUCTIONS_BOLD = "setInstructionBold";

    //------------------------------------------
    // Members
    //------------------------------------------
    protected Dictionary<string, RecipeIngredient> m_ToAddIngredients = new Dictionary<string, RecipeIngredient>();
    /// <summary>
    /// Keyed by ingredient name; quantities of the same name are summed only when they use the same
    /// unit.
    /// </summary>
    protected Dictionary<string, RecipeIngredient> m_AddedIngredientsForInstructions = new Dictionary<string, RecipeIngredient>();

    protected bool m_SetInstructionBold;


    //------------------------------------------
    // Methods
    //------------------------------------------
    public AddIngredientsRecipeStep(SecurityElement child) : base(child)
    { }

    //------------------------------------------
    public Dictionary<string, RecipeIngredient> ToAddIngredientsList
    {
        get
        {
            return this.m_ToAddIngredients;
        }
    }

    //------------------------------------------
    public Dictionary<string, RecipeIngredient> AddedIngredientsForInstruction
    {
        get
        {
            return this.m_AddedIngredientsForInstructions;
        }
    }

    //------
    public virtual void AddIngredientsForStep(string type, float quantity, BakingEnums.eIngredientUnit unit)
    {
        AddItem(type, quantity);

        if (!this.m_AddedIngredientsForInstructions.ContainsKey(type))
        {
            RecipeIngredient ingredient = new RecipeIngredient(type, quantity, unit);
            this.m_AddedIngredientsForInstructions.Add(type, ingredient);
        }
        else if (this.m_AddedIngredientsForInstructions[type].QuantityUnit == unit)
        {
            RecipeIngredient existingIngredient = this.m_AddedIngredientsForInstructions[type];
            existingIngredient.AddQuantity(quantity);
            // Written back after AddQuantity so this also holds if RecipeIngredient is a value
            // type.
            this.m_AddedIngredientsForInstructions[type] = existingIngredient;
        }
        else
        {
            // A second unit for the same ingredient is logged and dropped; the earlier call to
            // AddItem has already counted it.
            UnityEngine.Debug.LogError("Trying to add a different unit to an already added ingredient");
        }
    }

    //------------------------------------------
    public override string GetIngredientText()
    {
        return GetIngredientText(m_AddedIngredientsForInstructions);
    }

    //----------------------------------------------
    /// <summary>
    /// Get the text of the ingredient added to the bowl without displaying any quantities
    /// </summary>
    /// <returns>neutral ingredient list</returns>
    /// <param name="addedItems">collection to analyse neutral elements from.</param>
    //----------------------------------------------
    public static string GetIngredientText(Dictionary<string, RecipeIngredient> addedItems)
    {
        string description = string.Empty;
        int i = 0;
        foreach (KeyValuePair<string, RecipeIngredient> entry in addedItems)
        {
            description += LocalizationManager.Instance.GetLocalizedString("INGREDIENT_" + BakingEnums.AssetNameToEnum(entry.Key));

            ++i;
            //only add thing if we're not done
            if (i < addedItems.Count)
            {
                description += ", ";
            }
        }

        return SetTextToBold(description);
    }

    //----------------------------------------------
    /// <summary>
    /// Get a list of all ingredient of the collection
    /// </summary>
    /// <param name="addedIngredients">list/collection</param>
    /// <returns>string with one line per ingredient description</returns>
    /// <param name="displayQuantities">should the descriptions display quantities</param>
    //----------------------------------------------
    public string GetIngredientList(Dictionary<string, RecipeIngredient> addedIngredients, bool displayQuantities)
    {
        string ingredients = string.Empty;

        foreach (RecipeIngredient ingredient in addedIngredients.Values)
        {
            string recipeInstruction = GetIngredientDescription(
                LOCALIZED_KEY_INGREDIENT_NEUTRAL,
                LOCALIZED_KEY_INGREDIENT_SINGULAR,
                LOCALIZED_KEY_INGREDIENT_PLURIAL,
                ingredient.IngredientType,
                ingredient.Quantity,
                ingredient.QuantityUnit,
                ingredient.Fraction,
                displayQuantities);

            // Every entry, including the last, ends with a newline, a "/" line and another
            // newline.
            ingredients += string.Format("- {0}\n/\n", recipeInstruction);
        }

        return ingredients;
    }

    //------------------------------------------
    public override string GetInstruction()
    {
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

        // Bold only when setInstructionBold is set in the data; an empty list returns an empty
        // string.
        if (this.m_SetInstructionBold)
        {
            instruction = SetTextToBold(instruction);
        }

        return instruction;
    }

    //------------------------------------------
    protected override void LoadStep(SecurityElement child)
    {
        base.LoadStep(child);

        if (child.Attributes != null)
        {
            if (child.Attributes.ContainsKey(SCENE_SETUP_INDEX_ATTRIBUTE_KEY))
            {
                string indexAsString = child.Attribute(SCENE_SETUP_INDEX_ATTRIBUTE_KEY);

                // TryParse leaves 0 in the index when the text is not a number, instead of
                // throwing.
                int.TryParse(indexAsString, out this.m_SceneSetupIndex);
            }

            if (child.Attributes.ContainsKey(ATTRIBUTE_SET_INSTRUCTIONS_BOLD))
            {
                // bool.Parse accepts only "True" or "False" in any case and throws on anything
                // else.
                this.m_SetInstructionBold = bool.Parse(child.Attribute(ATTRIBUTE_SET_INSTRUCTIONS_BOLD));
            }
        }
        
        SecurityElement allChildren = child.SearchForChildByTag("ingredients");
        if (allChildren != null)
        {
            ArrayList ingredients = allChildren.GetElementsByTagName("ingredient");
            if (ingredients != null)
            {
                foreach (SecurityElement ingredient in ingredients)
                {
                    string type = ingredient.Attribute("name");

                    // Every ingredient element must have a quantity child; without it this throws.
                    SecurityElement quantity = ingredient.SearchForChildByTag("quantity");
                    string quantityValue = quantity.Attribute("value");
                    string quantityUnit = quantity.Attribute("type");

                    // Names not in RecipeManager's ingredient table are skipped with a warning
                    // instead of failing the whole step.
                    if (!RecipeManager.Instance.Ingredients.ContainsKey(type))
                    {
                        UnityEngine.Debug.LogWarning("Can't load the ingredient " + type + ". It isn't defined.");

                        continue;
                    }

                    BakingEnums.eIngredientUnit unitEnum = (BakingEnums.eIngredientUnit)System.Enum.Parse(typeof(BakingEnums.eIngredientUnit), quantityUnit);
                    RecipeIngredient recipeIngredient = new RecipeIngredient(type, quantityValue, unitEnum);

                    if (m_ToAddIngredients.ContainsKey(type))
                    {
                        //Add the quantities if an ingredient is added multiple times.
                        m_ToAddIngredients[type].AddQuantity(recipeIngredient.Quantity);
                    }
                    else
                    {
                        m_ToAddIngredients.Add(type, recipeIngredient);
                    }
                }
            }
            else
            {
                // Logged only when an "ingredients" tag exists but the lookup returns null; a step
                // with no such tag loads silently.
                UnityEngine.Debug.LogError(" No ingredients in this recipe ");
            }
        }
    }

    //----------------------------------------------
    /// <summary>
    /// Get the description of an ingredient including quantity, unit type and fraction of the quantity
    /// </summary>
    /// <param name="ingredientNeutralKey">neutral ingredient key used for localization</param>
    /// <param name="ingredientSingularKey">singular ingredient key used for localization</param>
    /// <param name="ingredientPlurialKey">plurial ingredient key used for localization</param>
    /// <param name="name">name of the ingredient</param>
    /// <param name="quantity">float quantity in decimal</param>
    /// <param name="unit">unit type of the quantity</param>
    /// <param name="fraction">string represenation of the quantity</param>
    /// <param name="displayQuantities">should the description display the quantity</param>
    /// <param name="setToBold">should the description be added as bold</param>
    /// <returns></returns>
    //----------------------------------------------
    protected virtual string GetIngredientDescription(string ingredientNeutralKey,
        string ingredientSingularKey, string ingredientPlurialKey, string ingredientValue,
        float quantity, BakingEnums.eIngredientUnit unit, string fraction, bool displayQuantities, bool setToBold = false)
    {
        // UNIT quantities are counted items and get singular or plural names; any other unit gets
        // a measured quantity phrase.
        if (BakingEnums.eIngredientUnit.UNIT == unit)
        {
            return GetUnitIngredientDescription(ingredientNeutralKey, ingredientSingularKey, ingredientPlurialKey,
                ingredientValue, quantity, fraction, displayQuantities, setToBold);
        }

        return GetNonUnitIngredientDescription(ingredientNeutralKey, ingredientSingularKey, ingredientPlurialKey,
            ingredientValue, quantity, unit, fraction, displayQuantities, setToBold);
    }

    //----------------------------------------------
    /// <summary>
    /// Get the description of an ingredient of unit type including quantity, unit type and fraction of the quantity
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
    protected virtual string GetUnitIngredientDescription(string ingredientNeutralKey,
        string ingredientSingularKey, string ingredientPlurialKey, string ingredientValue,
        float quantity, string fraction, bool displayQuantities, bool setToBold = false)
    {
        string ingredient = string.Empty;
        string instruction = string.Empty;

        if (displayQuantities)
        {
            // Plural only above 1, so 1 and fractions such as 0.5 use the singular key.
            if (quantity > 1)
            {
                ingredient = LocalizationManager.Instance.GetLocalizedString(string.Format(ingredientPlurialKey, BakingEnums.AssetNameToEnum(ingredientValue)));
            }
            else
            {
                ingredient = LocalizationManager.Instance.GetLocalizedString(string.Format(ingredientSingularKey, BakingEnums.AssetNameToEnum(ingredientValue)));
            }

            if (setToBold)
            {
                ingredient = SetTextToBold(ingredient);
            }

            instruction = LocalizationManager.Instance.GetLocalizedString(LOCALIZED_KEY_RECIPE_INGREDIENT_BY_UNIT);
            // The localized format takes the fraction text first and the ingredient name second.
            return string.Format(instruction, fraction, ingredient);
        }
        else
        {
            string ingredientName = BakingEnums.AssetNameToEnum(ingredientValue);
            ingredient = LocalizationManager.Instance.GetLocalizedString(string.Format(ingredientNeutralKey, ingredientName));
            if (setToBold)
            {
                ingredient = SetTextToBold(ingredient);
            }

            instruction = LocalizationManager.Instance.GetLocalizedString(LOCALIZED_KEY_RECIPE_INGREDIENT_WITHOUT_QUANTITIES);

            return string.Format(instruction, ingredient);
        }
    }

    //----------------------------------------------
    /// <summary>
    /// Get the description of an ingredient of non unit type including quantity, unit type and fraction of the quantity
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
    protected virtual string GetNonUnitIngredientDescription(string ingredientNeutralKey,
        string ingredientSingularKey, string ingredientPlurialKey, string ingredientValue,
        float quantity, BakingEnums.eIngredientUnit unit, string fraction, bool displayQuantities, bool setToBold = false)
    {
        string ingredientName = BakingEnums.AssetNameToEnum(ingredientValue);
        string ingredient = LocalizationManager.Instance.GetLocalizedString(string.Format(ingredientNeutralKey, ingredientName));
        if (setToBold)
        {
            ingredient = SetTextToBold(ingredient);
        }

        string quantityUnit = string.Empty;
        string instruction = string.Empty;
        if (displayQuantities)
        {
            instruction = LocalizationManager.Instance.GetLocalizedString(LOCALIZED_KEY_RECIPE_GENERIC_INGREDIENT);

            if (quantity > 1)
            {
                // The unit name, not the ingredient, is pluralised here, e.g. "INGREDIENT_" plus
                // the unit and "_PLURIAL" when the quantity is 2.
                quantityUnit = LocalizationManager.Instance.GetLocalizedString(string.Format(LOCALIZED_KEY_INGREDIENT_UNIT_PLURIAL, unit.ToString()));
            }
            else
            {
                quantityUnit = LocalizationManager.Instance.GetLocalizedString(string.Format(LOCALIZED_KEY_INGREDIENT_UNIT_SINGULAR, unit.ToString()));
            }

            // The quantity is converted to fraction text with a 1e-06 tolerance, and the passed-in
            // fraction is not used.
            return string.Format(instruction, BakingUtils.ConvertFloatToFraction(quantity, 1e-06f), quantityUnit, ingredient);
        }
        else
        {
            instruction = LocalizationManager.Instance.GetLocalizedString(LOCALIZED_KEY_RECIPE_INGREDIENT_WITHOUT_QUANTITIES);
            return string.Format(instruction, ingredient);
        }
    }

}
