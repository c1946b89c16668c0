/*
 * Recipe step for cutting fruit for ice pops: it reads optional limits and a droppable path from
 * its XML element and keeps the ingredients added during play, keyed by ingredient type. It turns
 * them into a bold, comma-separated list of localized names for ingredient and instruction text.
 * CustomFinalStepView reads AddedIngredients from each such step to build the recipe's fruit line.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Security;
using System.Collections.Generic;

public class FruitPopIngredientCuttingRecipeStep : RecipeStep 
{
	protected Dictionary<string, RecipeIngredient> m_AddedIngredients	= new Dictionary<string, RecipeIngredient>();
	/// <summary>
	/// Both limits stay -1 unless LoadStep finds the matching attribute on the element.
	/// </summary>
	protected int m_MaxNumberOfIngredientToAdd							= -1;
	protected int m_MinNumberOfIngredientToAdd							= -1;
	protected string m_DroppablePath									= "IngredientObject/Droppable";

	public Dictionary<string, RecipeIngredient> AddedIngredients
	{
		get{ return m_AddedIngredients; }
	}

	public int MaxNbIngredientsToAdd
	{
		get{ return m_MaxNumberOfIngredientToAdd; }
	}

	public int MinNbIngredientsToAdd
	{
		get{ return m_MinNumberOfIngredientToAdd; }
	}

	public string DroppablePath
	{
		get{ return m_DroppablePath; }
	}

	protected const string ATTRIBUTE_MAX_NB_TO_ADD_INGREDIENTS	= "maxNumberOfIngredientToAdd";
	protected const string ATTRIBUTE_MIN_NB_TO_ADD_INGREDIENTS	= "minNumberOfIngredientToAdd";
	protected const string DROPPABLE_PATH						= "droppablePath";

	public FruitPopIngredientCuttingRecipeStep(SecurityElement child) : base(child)
	{
	
	}

	public virtual void AddIngredientsForStep( string type, float quantity, BakingEnums.eIngredientUnit unit )
	{
		// The base AddItem is called on every add, even when the unit check below keeps the amount
		// out of m_AddedIngredients.
		AddItem( type, quantity );
		
		// Repeated adds of one type in the same unit are summed, so 2 cups then 1 cup gives 3
		// cups; a different unit logs an error and keeps the old quantity.
		if(!m_AddedIngredients.ContainsKey(type))
		{
			RecipeIngredient newIngredient = new RecipeIngredient(type, quantity, unit);
			m_AddedIngredients.Add(type, newIngredient);
		}
		else if(m_AddedIngredients[type].QuantityUnit == unit)
		{
			m_AddedIngredients[type].Quantity += quantity;
		}
		else
		{
			Debug.LogError("Trying to add a different unit to an already added ingredient");
		}
	}

	
	protected override void LoadStep (System.Security.SecurityElement child)
	{
		base.LoadStep (child);

		// Maximum number of ingredient that can be added in a step
		if( child.Attributes != null && child.Attributes.ContainsKey(ATTRIBUTE_MAX_NB_TO_ADD_INGREDIENTS) )
			m_MaxNumberOfIngredientToAdd = int.Parse(child.Attribute(ATTRIBUTE_MAX_NB_TO_ADD_INGREDIENTS));

		// Minimum number of ingredient that can be added in a step
		if( child.Attributes != null && child.Attributes.ContainsKey(ATTRIBUTE_MIN_NB_TO_ADD_INGREDIENTS) )
			m_MinNumberOfIngredientToAdd = int.Parse(child.Attribute(ATTRIBUTE_MIN_NB_TO_ADD_INGREDIENTS));

		if( child.Attributes != null && child.Attributes.ContainsKey(DROPPABLE_PATH) )
			m_DroppablePath = child.Attribute(DROPPABLE_PATH);
	}

	public override string GetIngredientText()
	{
		return GetIngredientText(m_AddedIngredients);
	}

	public static string GetIngredientText(Dictionary<string, RecipeIngredient> addedItems)
	{
		string ret = string.Empty;
		int i = 0;
		// Names are joined with ", " and no trailing separator, so two ingredients give "A, B"
		// before bolding; an empty dictionary gives bold empty text.
		foreach(KeyValuePair<string, RecipeIngredient> addedItemEntry in addedItems)
		{
			ret += LocalizationManager.Instance.GetLocalizedString("INGREDIENT_" + BakingEnums.AssetNameToEnum(addedItemEntry.Key) );
			i++;
			if(i < addedItems.Count )	ret += ", ";
		}
		
		return SetTextToBold(ret);

	}

	public override string GetInstruction()
	{
		string text = string.Empty;
		
		int i = 0;
		// Builds the same separator pattern as the static GetIngredientText, over
		// m_AddedIngredients, by comparing the index to Count - 1 instead.
		foreach(KeyValuePair<string, RecipeIngredient> addedIngredient in m_AddedIngredients)
		{
			text += LocalizationManager.Instance.GetLocalizedString("INGREDIENT_" + BakingEnums.AssetNameToEnum(addedIngredient.Key) );
			if( i < m_AddedIngredients.Count - 1)
				text += ", ";

			i++;
		}
		
		return SetTextToBold(text);
	}
}
