/*
 * Holds one request of a special order: its type, a value naming an item, an icon atlas path, and
 * whether it is accomplished. UpdateRequestAccomplishment recomputes that flag from the loaded
 * recipe's steps. IsRequestAccomplishable checks a step's special order type. GetText builds
 * display text from two localization keys.
 */
using UnityEngine;

public class SpecialOrderRequest
{
    private const string LOCALIZED_KEY_REQUEST_GENERIC_TEXT = "SPECIAL_ORDER_REQUEST_{0}";
    private const string LOCALIZED_KEY_REQUEST_GENERIC_VALUE = "SPECIAL_ORDER_REQUEST_{0}_{1}";

    /// <summary>
    /// A request of this type counts as accomplished as soon as any recipe is loaded.
    /// </summary>
    private const string RECIPE_SPECIAL_ORDER  = "Recipe";

    private string      m_RequestType;
    private string      m_RequestValue;
    private string      m_IconPath;
    private bool        m_IsAccomplished;

    public SpecialOrderRequest(string requestType, string requestValue, string iconPath)
    {
        m_RequestType = requestType;
        m_RequestValue = requestValue;
        m_IconPath = iconPath;
    }

    // Properties.
    public bool IsAccomplished { get { return m_IsAccomplished; } }
    public string   RequestType { get { return m_RequestType; } }
    public string   RequestValue { get { return m_RequestValue; } }
    public string   IconPath { get { return m_IconPath; } }

    ~SpecialOrderRequest()
    {
        m_RequestValue = null;
    }

    public string GetText()
    {
        // For type T and value V the keys are SPECIAL_ORDER_REQUEST_T and
        // SPECIAL_ORDER_REQUEST_T_V. The first localized text is a format string that takes the
        // second at {0}.
        string localizedRequestTextKey = string.Format(LOCALIZED_KEY_REQUEST_GENERIC_TEXT, m_RequestType.ToString());
        string localizedRequestValueKey = string.Format(LOCALIZED_KEY_REQUEST_GENERIC_VALUE, m_RequestType.ToString(), m_RequestValue.ToString());

        return string.Format(LocalizationManager.Instance.GetLocalizedString(localizedRequestTextKey), LocalizationManager.Instance.GetLocalizedString(localizedRequestValueKey));
    }

    public void UpdateRequestAccomplishment()
    {
        // Reset first, so with no recipe loaded the request stays unaccomplished.
        m_IsAccomplished = false;
        if (RecipeManager.Instance.Recipe != null)
        {
            if(m_RequestType == RECIPE_SPECIAL_ORDER )
            {
                m_IsAccomplished = true;
            }
            else
            {
                // One step that added the item is enough.
                for (int currentStepIndex = 0; currentStepIndex < RecipeManager.Instance.Recipe.NbRecipeSteps; currentStepIndex++)
                {
                    if (IsRequestAccomplished(RecipeManager.Instance.Recipe.GetRecipeStep(currentStepIndex)))
                    {
                        m_IsAccomplished = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compares only the step's type with the request type, not the value, and is false once
    /// accomplished.
    /// </summary>
    public bool IsRequestAccomplishable(RecipeStep step)
    {
        if(IsAccomplished)
        {
            return false;
        }

        if(step != null && !string.IsNullOrEmpty(step.SpecialOrderType) && !string.IsNullOrEmpty(m_RequestType))
        {
            return step.SpecialOrderType == m_RequestType;
        }

        return false;
    }

    /// <summary>
    /// True when the step's AddedItems has the request value as a key.
    /// </summary>
    private bool IsRequestAccomplished(RecipeStep step)
    {
        bool isAccomplished = false;

        if(step != null)
        {
            if(step != null && step.AddedItems.ContainsKey(m_RequestValue))
            {
                isAccomplished = true;
            }
        }

        return isAccomplished;
    }
}
