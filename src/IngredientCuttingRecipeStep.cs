/*
 * Recipe step for cutting ingredients. It reads optional minimum and maximum ingredient counts and
 * a droppable path from its XML element, and it collects the ingredients added for the step, keyed
 * by type. Each addition passes through the base AddItem and is then merged per type, summing
 * quantities that share a unit. The instruction and ingredient text list the localized names of
 * those ingredients, comma-separated and set in bold.
 */
using System.Security;
using System.Collections.Generic;
using UnityEngine;

public class IngredientCuttingRecipeStep : RecipeStep
{
    protected const string ATTRIBUTE_MAX_NB_TO_ADD_INGREDIENTS = "maxNumberOfIngredientToAdd";
    protected const string ATTRIBUTE_MIN_NB_TO_ADD_INGREDIENTS = "minNumberOfIngredientToAdd";
    protected const string DROPPABLE_PATH = "droppablePath";

    /// <summary>
    /// One RecipeIngredient per type; the first addition fixes that type's unit.
    /// </summary>
    protected Dictionary<string, RecipeIngredient> m_AddedIngredients = new Dictionary<string, RecipeIngredient>();
    /// <summary>
    /// A value of -1 means the attribute was absent from the step element.
    /// </summary>
    protected int m_MaxNumberOfIngredientToAdd = -1;
    protected int m_MinNumberOfIngredientToAdd = -1;
    /// <summary>
    /// Used unless the step element supplies a droppablePath attribute.
    /// </summary>
    protected string m_DroppablePath = "IngredientObject/Droppable";

    public IngredientCuttingRecipeStep ( SecurityElement child ) : base( child )
    {
    }

    public Dictionary<string, RecipeIngredient> AddedIngredients { get { return m_AddedIngredients; } }

    public int MaxNbIngredientsToAdd { get { return m_MaxNumberOfIngredientToAdd; } }

    public int MinNbIngredientsToAdd { get { return m_MinNumberOfIngredientToAdd; } }

    public string DroppablePath { get { return m_DroppablePath; } }

    public virtual void AddIngredientsForStep(string type, float quantity, BakingEnums.eIngredientUnit unit)
    {
        AddItem(type, quantity);

        // Example: adding 2 and then 1 of the same type in the same unit leaves one entry of 3. A
        // different unit is logged as an error and leaves the entry unchanged, though AddItem has
        // already run.
        if ( !m_AddedIngredients.ContainsKey(type) )
        {
            RecipeIngredient recipeItem = new RecipeIngredient(type, quantity, unit);
            m_AddedIngredients.Add(type, recipeItem);
        }
        else if (m_AddedIngredients[type].QuantityUnit == unit)
        {
            m_AddedIngredients[type].Quantity += quantity;
        }
        else
        {
            Debug.LogError("Trying to add a different unit to an already added ingredient");
        }
    }

    protected override void LoadStep ( SecurityElement child )
    {
        base.LoadStep(child);

        if(child.Attributes != null)
        {
            if(child.Attributes.ContainsKey(ATTRIBUTE_MAX_NB_TO_ADD_INGREDIENTS))
            {
                // int.Parse throws a FormatException if the attribute is not an integer.
                m_MaxNumberOfIngredientToAdd = int.Parse(child.Attribute(ATTRIBUTE_MAX_NB_TO_ADD_INGREDIENTS));
            }

            if (child.Attributes.ContainsKey(ATTRIBUTE_MIN_NB_TO_ADD_INGREDIENTS))
            {
                m_MinNumberOfIngredientToAdd = int.Parse(child.Attribute(ATTRIBUTE_MIN_NB_TO_ADD_INGREDIENTS));
            }

            if (child.Attributes.ContainsKey(DROPPABLE_PATH))
            {
                m_DroppablePath = child.Attribute(DROPPABLE_PATH);
            }
        }
    }

    public override string GetIngredientText()
    {
        return GetIngredientText(m_AddedIngredients);
    }

    public static string GetIngredientText(Dictionary<string, RecipeIngredient> addedItems)
    {
        string text = string.Empty;
        int counter = 0;

        foreach (KeyValuePair<string, RecipeIngredient> pair in addedItems)
        {
            // Keys are INGREDIENT_ followed by the enum value mapped from the asset name.
            text += LocalizationManager.Instance.GetLocalizedString("INGREDIENT_" + BakingEnums.AssetNameToEnum(pair.Key));
            
            counter++;
            // The counter is increased before the check, so two entries give "A, B" with no
            // trailing comma.
            if (counter < addedItems.Count)
            {
                text += ", ";
            }
        }

        return SetTextToBold(text);
    }

    public override string GetInstruction()
    {
        string text = string.Empty;
        int counter = 0;
        foreach (KeyValuePair<string, RecipeIngredient> pair in m_AddedIngredients)
        {
            text += LocalizationManager.Instance.GetLocalizedString("INGREDIENT_" + BakingEnums.AssetNameToEnum(pair.Key));
            if (counter < m_AddedIngredients.Count - 1)
            {
                text += ", ";
            }
            counter++;
        }
        return SetTextToBold(text);
    }
}
