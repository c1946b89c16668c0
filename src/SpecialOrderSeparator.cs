/*
 * Scroll list separator that holds a recipe card reference and clears it when destroyed.
 */
using UnityEngine;

public class SpecialOrderSeparator : ScrollDataItem
{
    public MainMenuRecipeCard    m_RecipeCard;

    private void OnDestroy()
    {
        m_RecipeCard = null;
    }
}
