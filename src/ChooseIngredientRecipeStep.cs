using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security;

/// <summary>
/// Represents a selection step.
/// </summary>
public class ChooseIngredientRecipeStep : RecipeStep
{
    #region Protected Member
    /// <summary>
    /// Ingredients to choose from.
    /// </summary>
    protected Dictionary<string, RecipeIngredient> m_ToChooseIngredients = new Dictionary<string, RecipeIngredient>();
    #endregion

    #region Public Methods
    /// <summary>
    /// Initializes a new instance of the <see cref="ChooseIngredientRecipeStep"/> class.
    /// </summary>
    /// <param name="child">Child.</param>
    public ChooseIngredientRecipeStep(SecurityElement child) : 
        base(child)
    {
    }

    /// <summary>
    /// Gets the list of ingredients to choose from.
    /// </summary>
    /// <value>The ingredients to choose from.</value>
    public Dictionary<string, RecipeIngredient> ToChooseIngredientsList
    {
        get { return m_ToChooseIngredients; }
    }
    #endregion

    #region Protected Methods
    /// <summary>
    /// Loads the step.
    /// </summary>
    /// <param name="child">Child.</param>
    protected override void LoadStep(SecurityElement child)
    {
        base.LoadStep(child);

        // Throws if the step has no ingredients tag, because SearchForChildByTag's null result is
        // then passed on.
        SecurityElement ingredients = child.SearchForChildByTag("ingredients");
        ArrayList ingredientsList = SecurityElementExtensions.GetElementsByTagName(ingredients, "ingredient");
        if (ingredientsList != null)
        {
            foreach (SecurityElement ingredient in ingredientsList)
            {
                string type = ingredient.Attribute("name");
                SecurityElement quantity = ingredient.SearchForChildByTag("quantity");
                // Every ingredient element needs a quantity child; otherwise this line throws.
                string value = quantity.Attribute("value");
                string unit = quantity.Attribute("type");
                
                // Check if this ingredient doesn't exist
                if (!RecipeManager.Instance.Ingredients.ContainsKey(type))
                {
                    // Undefined ingredients are skipped, so the list can be shorter than the XML.
                    UnityEngine.Debug.LogWarning("Can't load the ingredient " + type + ". It isn't defined.");
                    continue;
                }
                
                // Add to list
                BakingEnums.eIngredientUnit unitType = (BakingEnums.eIngredientUnit)Enum.Parse(typeof(BakingEnums.eIngredientUnit), unit);
                RecipeIngredient recipeIngredient = new RecipeIngredient(type, value, unitType);
                // Dictionary.Add throws if the same ingredient name appears twice in one step.
                ToChooseIngredientsList.Add(type, recipeIngredient);
            }
        }
        else
        {
            UnityEngine.Debug.LogError(" No ingredients in this recipe ");
        }
    }
    #endregion
}
