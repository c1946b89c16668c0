using UnityEngine;
using System.Collections.Generic;
using System.Security;
using System.Globalization;

/// <summary>
/// Serialize data related to a bowl transfer.
/// </summary>
public class BowlTransferRecipeStep : RecipeStep
{
    /// <summary>
    /// Attribute names read from the recipe XML step element.
    /// </summary>
    public const string TRANSFER_PERCENTAGE_ATTRIBUTE_KEY   = "transferPercentage";
    public const string BOWL_TO_BEFORE_FILL_KEY             = "bowlToBeforeFill";
    public const string BOWL_FROM_BEFORE_FILL_KEY           = "bowlFromBeforeFill";
    public const string BOWL_TO_AFTER_FILL_KEY              = "bowlToAfterFill";

    protected string m_BowlFrom = string.Empty;                                         // Source bowl
    protected string m_BowlTo = string.Empty;                                           // Destination bowl

    protected Dictionary<string, float> m_AddedIngredientsToBowl = new Dictionary<string, float>();
    protected Dictionary<string, float> m_RemovedIngredientsFromBowl = new Dictionary<string, float>();
    protected Dictionary<string, float> m_AddedFoodColoringToBowl = new Dictionary<string, float>();

    /// <summary>
    /// Defaults to a full transfer when the attribute is absent.
    /// </summary>
    protected float m_TransferPercentage = 1.0f;                                        // The quantity that is transfered from bowlFrom to bowlTo
    /// <summary>
    /// A value of -1 means the attribute was absent. Readers must check for it before using the
    /// value as a ratio.
    /// </summary>
    protected float m_BowlTo_BeforeFill = -1.0f;                                        // Destination Bowl mixture ratio before the last operation
    protected float m_BowlFrom_BeforeFill = -1.0f;                                      // Source Bowl mixture ratio before the last operation
    protected float m_BowlTo_AfterFill = -1.0f;                                         // Destination Bowl mixture ratio after the last operation

    public BowlTransferRecipeStep(SecurityElement child)
    : base(child)
    {
    }

    public float TransferPercentage
    {
        get { return m_TransferPercentage; }
    }

    public float BowlTo_BeforeFill
    {
        get { return m_BowlTo_BeforeFill; }
    }

    public float BowlFrom_BeforeFill
    {
        get { return m_BowlFrom_BeforeFill; }
    }

    public float BowlTo_AfterFill
    {
        get { return m_BowlTo_AfterFill; }
    }

    public string BowlFrom
    {
        get { return m_BowlFrom; }
        // Setter is empty. The value comes only from LoadStep.
        private set{ }
    }

    public string BowlTo
    {
        get { return m_BowlTo; }
        private set{ }
    }

    public Dictionary<string, float> AddedIngredientsToBowl
    {
        get { return m_AddedIngredientsToBowl; }
    }

    public Dictionary<string, float> RemovedIngredientsFromBowl
    {
        get { return m_RemovedIngredientsFromBowl; }
    }

    public Dictionary<string, float> AddedFoodColoringToBowl
    {
        get { return m_AddedFoodColoringToBowl; }
    }

    /// <summary>
    /// Adds an ingredient and its quantity in a dictionnary. If the dictionnary already contains an ingredient of the same type the ingredient quantity is incremented instead of creating a new entry in the dictionnary.
    /// </summary>
    /// <param name="ingredients">The dictionnary to add the ingredient in</param>
    /// <param name="type">Ingredient type</param>
    /// <param name="quantity">Quantity of the ingredient</param>
    public virtual void AddIngredient(Dictionary<string, float> ingredients, string type, float quantity)
    {
        // Sums repeated additions per type. Negative quantities reduce the stored total.
        if(!ingredients.ContainsKey(type))
        {
            ingredients.Add(type, quantity);
        }
        else
        {
            ingredients[type] += quantity;
        }
    }

    /// <summary>
    /// Loads data related to bowl transfer from an XML element
    /// </summary>
    /// <param name="child">XML element to load data from</param>
    protected override void LoadStep(SecurityElement child)
    {
        base.LoadStep(child);

        if(child.Attributes != null)
        {
            if(child.Attributes.ContainsKey(TRANSFER_PERCENTAGE_ATTRIBUTE_KEY))
            {
                string percentage       = child.Attribute(TRANSFER_PERCENTAGE_ATTRIBUTE_KEY);
                // float.Parse uses the invariant culture and throws on malformed text, which aborts
                // the rest of the load.
                m_TransferPercentage    = float.Parse(percentage, CultureInfo.InvariantCulture);
            }

            if(child.Attributes.ContainsKey(BOWL_TO_BEFORE_FILL_KEY))
            {
                string filling      = child.Attribute(BOWL_TO_BEFORE_FILL_KEY);
                m_BowlTo_BeforeFill = float.Parse(filling, CultureInfo.InvariantCulture);
            }

            if(child.Attributes.ContainsKey(BOWL_FROM_BEFORE_FILL_KEY))
            {
                string filling = child.Attribute(BOWL_FROM_BEFORE_FILL_KEY);
                m_BowlFrom_BeforeFill   = float.Parse(filling, CultureInfo.InvariantCulture);
            }

            if(child.Attributes.ContainsKey(BOWL_TO_AFTER_FILL_KEY))
            {
                string filling      = child.Attribute(BOWL_TO_AFTER_FILL_KEY);
                m_BowlTo_AfterFill  = float.Parse(filling, CultureInfo.InvariantCulture);
            }
        }

        // Retrieve component by tag
        m_BowlFrom = RetrieveComponentIDByTag("BowlFrom");
        m_BowlTo = RetrieveComponentIDByTag("BowlTo");
    }
}
