using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers shared by the steps: quantities as fractions, recipe totals by category, and look-ups in
/// object hierarchies.
/// </summary>
public static class BakingUtils
{
	#region Methods
	/// <summary>
	/// The value as a whole number and a fraction, found within epsilon: 0.5 gives "1/2", 1.25 gives
	/// "1 1/4", 2 gives "2".
	/// </summary>
	public static string ConvertFloatToFraction(float value, float epsilon)
	{
		string sign = value < 0f ? "-" : string.Empty;
		double absolute = Math.Abs((double)value);
		int whole = (int)Math.Floor(absolute);
		double fraction = absolute - whole;
		if (fraction < epsilon)
		{
			return sign + whole;
		}
		if (1.0 - fraction < epsilon)
		{
			return sign + (whole + 1);
		}

		// Walks the Stern-Brocot tree down to the simplest fraction within epsilon of the value.
		int lowerNumerator = 0, lowerDenominator = 1, upperNumerator = 1, upperDenominator = 1;
		while (true)
		{
			int numerator = lowerNumerator + upperNumerator;
			int denominator = lowerDenominator + upperDenominator;
			if (denominator * (fraction + epsilon) < numerator)
			{
				upperNumerator = numerator;
				upperDenominator = denominator;
			}
			else if (numerator < (fraction - epsilon) * denominator)
			{
				lowerNumerator = numerator;
				lowerDenominator = denominator;
			}
			else
			{
				return sign + (whole > 0 ? whole + " " : string.Empty) + numerator + "/" + denominator;
			}
		}
	}

	/// <summary>
	/// Depth-first search of the root and its descendants for a transform of that name; null when
	/// there is none.
	/// </summary>
	public static Transform FindTransformInHierarchy(Transform root, string name)
	{
		if (root.name == name)
		{
			return root;
		}
		for (int i = 0; i < root.childCount; ++i)
		{
			Transform found = FindTransformInHierarchy(root.GetChild(i), name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Half the height of the bounds of the object's renderers (its children's included); 0 with no
	/// renderer.
	/// </summary>
	public static float GetHeightExtent(GameObject obj)
	{
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
		if (renderers.Length == 0)
		{
			return 0f;
		}
		float bottom = float.MaxValue;
		float top = float.MinValue;
		foreach (Renderer renderer in renderers)
		{
			bottom = Math.Min(bottom, renderer.bounds.min.y);
			top = Math.Max(top, renderer.bounds.max.y);
		}
		return (top - bottom) * 0.5f;
	}

	/// <summary>
	/// The summed quantity of the ingredients of that catalogue category; with convertToMl each
	/// quantity is first converted with its ingredient's UnitToMl. Ingredients missing from the
	/// catalogue are left out.
	/// </summary>
	public static float GetQuantity(Dictionary<string, RecipeIngredient> ingredients, BakingEnums.eIngredientCategory category, bool convertToMl)
	{
		float quantity = 0f;
		Dictionary<string, Ingredient> catalogue = RecipeManager.Instance.Ingredients;
		foreach (RecipeIngredient recipeIngredient in ingredients.Values)
		{
			Ingredient ingredient;
			if (catalogue.TryGetValue(recipeIngredient.IngredientType, out ingredient) && ingredient.IngredientCategory == category)
			{
				quantity += convertToMl ? recipeIngredient.Quantity * ingredient.UnitToMl : recipeIngredient.Quantity;
			}
		}
		return quantity;
	}
	#endregion
}
