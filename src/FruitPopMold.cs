using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ice pop mold: besides its content it keeps the fruits dropped in, one layer each in drop
/// order, the juices poured in, one liquid layer each, and the stick placed on its anchors.
/// </summary>
public class FruitPopMold : Bowl
{
	#region Members
	protected List<string> m_FruitLayers = new List<string>();
	protected List<string> m_LiquidLayers = new List<string>();
	#endregion

	#region Accessors
	public List<string> FruitLayers
	{
		get { return m_FruitLayers; }
	}
	#endregion

	#region Bowl
	/// <summary>
	/// Each unit of a fruit (any ingredient that is not a liquid) adds a fruit layer; removing a
	/// quantity takes the latest layers of that fruit away, and removing a juice its latest layer.
	/// </summary>
	public override void AddIngredient(string type, float quantity, bool isTransfer = false)
	{
		base.AddIngredient(type, quantity, isTransfer);

		Ingredient ingredient = GetIngredient(type);
		bool isLiquid = ingredient != null && ingredient.IngredientCategory == BakingEnums.eIngredientCategory.LIQUID;

		if (quantity < 0f)
		{
			List<string> layers = isLiquid ? m_LiquidLayers : m_FruitLayers;
			for (int i = 0; i < System.Math.Max(1, Mathf.FloorToInt(-quantity)) && layers.LastIndexOf(type) >= 0; i++)
			{
				layers.RemoveAt(layers.LastIndexOf(type));
			}
		}
		else if (!isLiquid)
		{
			for (int i = 0; i < Mathf.FloorToInt(quantity); i++)
			{
				m_FruitLayers.Add(type);
			}
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// A juice starts pouring into the mold: it makes the next liquid layer.
	/// </summary>
	public virtual void OnAddIngredient(string ingredientType)
	{
		m_LiquidLayers.Add(ingredientType);
	}

	/// <summary>
	/// The colour of each liquid layer, bottom first, from the ingredient catalogue.
	/// </summary>
	public virtual List<Color> GetLiquidColors()
	{
		List<Color> colors = new List<Color>();
		foreach (string liquid in m_LiquidLayers)
		{
			Ingredient ingredient = GetIngredient(liquid);
			colors.Add(ingredient != null ? ingredient.Tint : Color.white);
		}
		return colors;
	}

	/// <summary>
	/// The sprites of the stick items placed on the mold's anchors.
	/// </summary>
	public virtual List<BudgeSprite> GetStick()
	{
		List<BudgeSprite> sprites = new List<BudgeSprite>();
		foreach (GameObject stick in GetAnchoredItems())
		{
			sprites.AddRange(stick.GetComponentsInChildren<BudgeSprite>());
		}
		return sprites;
	}

	public virtual Colouring[] GetStickColouring()
	{
		List<Colouring> colourings = new List<Colouring>();
		foreach (GameObject stick in GetAnchoredItems())
		{
			colourings.AddRange(stick.GetComponentsInChildren<Colouring>());
		}
		return colourings.ToArray();
	}

	protected virtual List<GameObject> GetAnchoredItems()
	{
		List<GameObject> items = new List<GameObject>();
		foreach (RecipeItemAnchor anchor in GetComponentsInChildren<RecipeItemAnchor>())
		{
			if (anchor.Item is Component)
			{
				items.Add(((Component)anchor.Item).gameObject);
			}
			else if (anchor.Item is GameObject)
			{
				items.Add((GameObject)anchor.Item);
			}
		}
		return items;
	}
	#endregion
}
