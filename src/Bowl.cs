using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bowl of the recipe: keeps the quantity of each ingredient and food colouring poured into it,
/// hands each addition to its content controller and tints its content with the average colour of
/// what it holds.
/// </summary>
public class Bowl : GenericBowl
{
	#region Members
	/// <summary>
	/// Quantities at or below this are taken as gone, so float rounding leaves no empty entry.
	/// </summary>
	protected const float MIN_QUANTITY = 0.0001f;

	public Transform m_AddIngredientAnchor;
	public BoxCollider m_DraggingZone;

	protected Dictionary<string, float> m_CurrentIngredientsInBowl = new Dictionary<string, float>();
	protected Dictionary<string, float> m_FoodColoringIngredients = new Dictionary<string, float>();
	#endregion

	#region Accessors
	public Transform TransferAnchor
	{
		get { return ContentController.TransferAnchor; }
	}

	public Dictionary<string, float> CurrentIngredientsInBowl
	{
		get { return m_CurrentIngredientsInBowl; }
	}

	public Dictionary<string, float> FoodColoringIngredients
	{
		get { return m_FoodColoringIngredients; }
	}
	#endregion

	#region Content
	/// <summary>
	/// Adds a quantity of an ingredient (a negative one removes it). A transfer from another bowl
	/// moves only the quantities: the content controller then makes no special ingredient objects.
	/// </summary>
	public virtual void AddIngredient(string type, float quantity, bool isTransfer = false)
	{
		AddQuantity(m_CurrentIngredientsInBowl, type, quantity);

		Ingredient ingredient = GetIngredient(type);
		if (ingredient != null && ContentController != null)
		{
			ContentController.OnIngredientAdded(ingredient, quantity, isTransfer);
		}

		UpdateAverageTint();
	}

	/// <summary>
	/// Adds drops of a food colouring (a negative quantity removes them).
	/// </summary>
	public virtual void AddFoodColoring(string type, float quantity)
	{
		AddQuantity(m_FoodColoringIngredients, type, quantity);
		UpdateAverageTint();
	}

	public virtual void ClearFoodColoring()
	{
		m_FoodColoringIngredients.Clear();
		UpdateAverageTint();
	}

	/// <summary>
	/// Takes the ingredients and food colourings of the other bowl in place of its own.
	/// </summary>
	public virtual void CopyContentFrom(Bowl other)
	{
		if (other == null)
		{
			return;
		}

		m_CurrentIngredientsInBowl = new Dictionary<string, float>(other.CurrentIngredientsInBowl);
		m_FoodColoringIngredients = new Dictionary<string, float>(other.FoodColoringIngredients);
		UpdateAverageTint();
	}
	#endregion

	#region Tint
	/// <summary>
	/// The average colour of the content: each ingredient and food colouring weighs its quantity in
	/// millilitres times its intensity, so ingredients of no intensity give no colour. An empty bowl
	/// is white.
	/// </summary>
	public virtual Color GetAverageTint()
	{
		float r = 0f, g = 0f, b = 0f, a = 0f, weights = 0f;

		foreach (Dictionary<string, float> content in new Dictionary<string, float>[] { m_CurrentIngredientsInBowl, m_FoodColoringIngredients })
		{
			foreach (KeyValuePair<string, float> item in content)
			{
				Ingredient ingredient = GetIngredient(item.Key);
				if (ingredient == null || ingredient.Intensity <= 0f || item.Value <= 0f)
				{
					continue;
				}

				float weight = item.Value * ingredient.UnitToMl * ingredient.Intensity;
				r += ingredient.Tint.r * weight;
				g += ingredient.Tint.g * weight;
				b += ingredient.Tint.b * weight;
				a += ingredient.Tint.a * weight;
				weights += weight;
			}
		}

		return weights > 0f ? new Color(r / weights, g / weights, b / weights, a / weights) : Color.white;
	}

	/// <summary>
	/// Hands the content controller (and the pouring mixture) the fill of liquids and of solids, each a
	/// share of what the whole recipe holds of that category, with the average tint.
	/// </summary>
	public virtual void UpdateAverageTint()
	{
		if (ContentController == null)
		{
			return;
		}

		float liquidRatio = GetFillRatio(BakingEnums.eIngredientCategory.LIQUID);
		float solidRatio = GetFillRatio(BakingEnums.eIngredientCategory.SOLID);
		Color averageTint = GetAverageTint();
		ContentController.UpdateContentAverageTint(liquidRatio, solidRatio, averageTint);

		// The mixture the bowl pours with (its transfer controller's), when it is not one of the
		// content parts (a mixing bowl's), follows the same fill.
		DynamicMixture pouring = GetComponentInChildren<DynamicMixture>();
		if (pouring != null && !ContentController.m_BowlContents.Contains(pouring))
		{
			pouring.UpdateContentAverageTint(liquidRatio, solidRatio, averageTint);
		}
	}
	#endregion

	#region Helpers
	/// <summary>
	/// The content controller, also before Awake (a bowl filled while still inactive).
	/// </summary>
	protected BowlContentController ContentController
	{
		get
		{
			if (m_BowlContentController == null)
			{
				m_BowlContentController = GetComponent<BowlContentController>();
			}
			return m_BowlContentController;
		}
	}

	protected static void AddQuantity(Dictionary<string, float> content, string type, float quantity)
	{
		float current;
		content.TryGetValue(type, out current);
		current += quantity;

		if (current > MIN_QUANTITY)
		{
			content[type] = current;
		}
		else
		{
			content.Remove(type);
		}
	}

	protected static Ingredient GetIngredient(string type)
	{
		Ingredient ingredient = null;
		if (!RecipeManager.IsInstanceNull && type != null)
		{
			RecipeManager.Instance.Ingredients.TryGetValue(type, out ingredient);
		}
		return ingredient;
	}

	/// <summary>
	/// Millilitres of the category in this bowl over the recipe's total of that category, from 0 to 1.
	/// </summary>
	protected virtual float GetFillRatio(BakingEnums.eIngredientCategory category)
	{
		float quantity = 0f;
		foreach (KeyValuePair<string, float> item in m_CurrentIngredientsInBowl)
		{
			Ingredient ingredient = GetIngredient(item.Key);
			if (ingredient != null && ingredient.IngredientCategory == category)
			{
				quantity += item.Value * ingredient.UnitToMl;
			}
		}

		if (quantity <= 0f)
		{
			return 0f;
		}

		float maxQuantity = RecipeManager.Instance.GetRecipeCategoryMaxQuantity(category);
		return maxQuantity > 0f ? Mathf.Clamp01(quantity / maxQuantity) : 1f;
	}
	#endregion
}
