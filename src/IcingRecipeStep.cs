/*
 * Icing recipe step whose instruction and ingredient text both list the icing colours added to the
 * step. Each colour's asset name is mapped to an enum value and formatted into the
 * INGREDIENT_CUSTOM_ICING_COLOR_{0} key. The result is localized, joined with commas and set in
 * bold. The static overload builds the same text from any colour-to-amount dictionary.
 */
using FullInspector;
using FullSerializer;
using System.Collections.Generic;
using System.Security;

public class IcingRecipeStep : RevealingRecipeStep
{
    protected const string LOCALIZED_KEY_CUSTOM_ICING_COLOR = "INGREDIENT_CUSTOM_ICING_COLOR_{0}";

    protected const string LOCALIZED_KEY_CUSTOM_ICING_COLOR_GENERIC = "INGREDIENT_CUSTOM_ICING_COLOR_GENERIC";

    #region Init & Load

    public IcingRecipeStep ( SecurityElement child ) : base( child )
    {
    }

    public override string GetInstruction()
    {
        string text = string.Empty;
        int counter = 0;
        foreach ( KeyValuePair<string, float> pair in m_AddedItems )
        {
            text += LocalizationManager.Instance.GetLocalizedString(string.Format(LOCALIZED_KEY_CUSTOM_ICING_COLOR, BakingEnums.AssetNameToEnum (pair.Key)));
            // A comma follows every entry but the last, so three colours give "A, B, C".
            if ( counter < m_AddedItems.Count - 1 )
            {
                text += ", ";
            }
            counter++;
        }
        return SetTextToBold(text);
    }

    public override string GetIngredientText()
    {
        string text = string.Empty;
        int counter = 0;
        foreach (KeyValuePair<string, float> pair in m_AddedItems)
        {
            text += LocalizationManager.Instance.GetLocalizedString(string.Format(LOCALIZED_KEY_CUSTOM_ICING_COLOR, BakingEnums.AssetNameToEnum(pair.Key)));
            if (counter < m_AddedItems.Count - 1)
            {
                text += ", ";
            }
            counter++;
        }
        return SetTextToBold(text);
    }

    /// <summary>
    /// Expects a non-null dictionary; entries appear in its enumeration order.
    /// </summary>
    public static string GetIngredientText(Dictionary<string, float> icingIngredientsList = null)
    {
        string text = string.Empty;
        int counter = 0;
        foreach (KeyValuePair<string, float> pair in icingIngredientsList)
        {
            text += LocalizationManager.Instance.GetLocalizedString(string.Format(LOCALIZED_KEY_CUSTOM_ICING_COLOR, BakingEnums.AssetNameToEnum(pair.Key)));
            if (counter < icingIngredientsList.Count - 1)
            {
                text += ", ";
            }
            counter++;
        }

        return SetTextToBold(text);
    }
    #endregion
}
