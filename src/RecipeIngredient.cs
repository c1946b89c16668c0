using System.Globalization;

/// <summary>
/// An ingredient of a recipe step with its quantity and unit, as the step's XML gives it
/// (&lt;ingredient name&gt;&lt;quantity value type/&gt;). Quantity is what is left to add: adding the ingredient
/// to a bowl removes from it, and resetting the step sets it back to InitialQuantity.
/// </summary>
public class RecipeIngredient
{
	#region Members
	protected string m_IngredientType;
	protected float m_Quantity;
	protected float m_InitialQuantity;
	protected BakingEnums.eIngredientUnit m_QuantityUnit;
	#endregion

	#region Constructors
	public RecipeIngredient(string ingredientType, float quantity, BakingEnums.eIngredientUnit unit)
	{
		m_IngredientType = ingredientType;
		m_Quantity = quantity;
		m_InitialQuantity = quantity;
		m_QuantityUnit = unit;
	}

	/// <summary>
	/// The quantity as the XML writes it: a number ("2", "0.5"), a fraction ("1/2") or a whole number
	/// and a fraction ("1 1/2").
	/// </summary>
	public RecipeIngredient(string ingredientType, string quantity, BakingEnums.eIngredientUnit unit)
		: this(ingredientType, ParseQuantity(quantity), unit)
	{
	}
	#endregion

	#region Accessors
	public string IngredientType
	{
		get { return m_IngredientType; }
	}

	public float Quantity
	{
		get { return m_Quantity; }
		set { m_Quantity = value; }
	}

	public float InitialQuantity
	{
		get { return m_InitialQuantity; }
	}

	public BakingEnums.eIngredientUnit QuantityUnit
	{
		get { return m_QuantityUnit; }
	}

	/// <summary>
	/// The quantity written as a fraction, "1 1/2" for 1.5.
	/// </summary>
	public string Fraction
	{
		get { return BakingUtils.ConvertFloatToFraction(m_Quantity, 1e-06f); }
	}
	#endregion

	#region Methods
	/// <summary>
	/// More of the ingredient is asked for (the same ingredient listed again, or summed totals): the
	/// quantity to add and the initial quantity both grow.
	/// </summary>
	public void AddQuantity(float quantity)
	{
		m_Quantity += quantity;
		m_InitialQuantity += quantity;
	}

	/// <summary>
	/// Part of the ingredient has been used; InitialQuantity is kept for a reset.
	/// </summary>
	public void RemoveQuantity(float quantity)
	{
		m_Quantity -= quantity;
	}

	private static float ParseQuantity(string quantity)
	{
		float total = 0f;
		foreach (string part in quantity.Trim().Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			int slash = part.IndexOf('/');
			if (slash >= 0)
			{
				total += float.Parse(part.Substring(0, slash), CultureInfo.InvariantCulture) / float.Parse(part.Substring(slash + 1), CultureInfo.InvariantCulture);
			}
			else
			{
				total += float.Parse(part, CultureInfo.InvariantCulture);
			}
		}
		return total;
	}
	#endregion
}
