using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out the step's ingredient objects, its children, side by side in a row centred on it.
/// </summary>
public class IngredientPositioner : MonoBehaviour
{
	#region Members
	/// <summary>
	/// Distance between the centres of two neighbouring ingredients.
	/// </summary>
	public float m_Spacing = 150f;

	protected List<GameObject> m_Ingredients = new List<GameObject>();
	#endregion

	#region Public methods
	/// <summary>
	/// Adds the ingredient at the end of the row; ForceUpdatePosition places it.
	/// </summary>
	public void AddIngredient(GameObject ingredient)
	{
		if (!m_Ingredients.Contains(ingredient))
		{
			m_Ingredients.Add(ingredient);
		}
	}

	/// <summary>
	/// Places the ingredients now, in the order they were added: three ingredients sit at -spacing, 0
	/// and +spacing. Destroyed ones leave the row.
	/// </summary>
	public void ForceUpdatePosition()
	{
		m_Ingredients.RemoveAll(ingredient => ingredient == null);
		float firstX = -(m_Ingredients.Count - 1) * m_Spacing * 0.5f;
		for (int i = 0; i < m_Ingredients.Count; ++i)
		{
			Transform ingredient = m_Ingredients[i].transform;
			ingredient.localPosition = new Vector3(firstX + i * m_Spacing, 0f, ingredient.localPosition.z);
		}
	}
	#endregion
}
