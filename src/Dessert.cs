using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dessert of the recipe: it has a main colour, which tints its tinted renderers, and the list of
/// its colours that the sparkles use.
/// </summary>
public class Dessert : RecipeItem
{
	#region Members
	/// <summary>
	/// The renderers that take the dessert's main colour, with a lighter highlight and a darker
	/// outline where their material has them.
	/// </summary>
	public List<Renderer> m_TintedRenderers = new List<Renderer>();

	protected const float HIGHLIGHT_OUTLINE_RATIO = 0.2f;

	protected Color m_DessertMainColor = Color.white;
	protected List<Color> m_DessertColors;
	protected AssembleController m_AssembleController;
	#endregion

	#region Accessors
	/// <summary>
	/// The controller that assembles the dessert's layers, found among its children (inactive ones too).
	/// </summary>
	public AssembleController AssembleController
	{
		get
		{
			if (m_AssembleController == null)
			{
				AssembleController[] controllers = gameObject.GetComponentsInChildren<AssembleController>(true);
				m_AssembleController = controllers.Length > 0 ? controllers[0] : null;
			}
			return m_AssembleController;
		}
	}

	public Color DessertMainColor
	{
		get { return m_DessertMainColor; }
	}

	/// <summary>
	/// The dessert's colours; the main colour alone until others are set.
	/// </summary>
	public virtual List<Color> DessertColors
	{
		get { return m_DessertColors != null ? m_DessertColors : new List<Color>() { m_DessertMainColor }; }
	}
	#endregion

	#region Methods
	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_AssembleController = null;
		if (m_TintedRenderers != null)
		{
			m_TintedRenderers.Clear();
		}
	}

	/// <summary>
	/// Makes the colour the dessert's main colour and only colour, and tints the tinted renderers.
	/// </summary>
	protected void UpdateDessertColor(Color color)
	{
		m_DessertMainColor = color;
		m_DessertColors = new List<Color>() { color };

		foreach (Renderer tintedRenderer in m_TintedRenderers)
		{
			if (tintedRenderer == null)
			{
				continue;
			}

			Material material = tintedRenderer.material;
			if (material.HasProperty("_BaseColor"))
			{
				material.SetColor("_BaseColor", color);
				material.SetColor("_HighlightColor", color.Lighten(HIGHLIGHT_OUTLINE_RATIO));
				material.SetColor("_OutlineColor", color.Darken(HIGHLIGHT_OUTLINE_RATIO));
			}
			else
			{
				material.color = color;
			}
		}
	}
	#endregion
}
