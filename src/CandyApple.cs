/*
 * Shows a candy apple that can be dipped. RevealDippingLayer turns on and tints the glaze
 * renderers and the reflection, HideDippingLayer turns them off, and IsDipped reads the glaze
 * state back. The leaf, drip layer and sprinkle canvas are switched separately.
 */
using System.Collections.Generic;
using UnityEngine;

public class CandyApple : Dessert, IDippable
{
	public BudgeSprite m_DripLayer;
	public BudgeSprite m_ReflectionLayer;
	public GameObject m_SprinklesCanva;
	public Renderer m_AppleLeaf;
	public List<BudgeSprite> m_AppleLayers = new List<BudgeSprite>();
	public List<Renderer> m_AppleGlazedLayers = new List<Renderer>();

	/// <summary>
	/// Fixed apple colors listed with the glaze color for the sparkle stars; components are 0–255
	/// values scaled to 0–1.
	/// </summary>
	protected static readonly Color APPLE_CORE_COLOR = new Color(248.0f / 255.0f, 245.0f / 255.0f, 224.0f / 255.0f);
	protected static readonly Color APPLE_SKIN_COLOR_RED = new Color(171.0f / 255.0f, 0.0f, 0.0f);
	protected static readonly Color APPLE_SKIN_COLOR_GREEN = new Color(205.0f / 255.0f, 194.0f / 255.0f, 48.0f / 255.0f);

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_AppleLayers != null)
		{
			m_AppleLayers.Clear();
			m_AppleLayers = null;
		}

		if(m_AppleGlazedLayers != null)
		{
			m_AppleGlazedLayers.Clear();
			m_AppleGlazedLayers = null;
		}

		m_DripLayer = null;	
		m_ReflectionLayer = null;
		m_SprinklesCanva = null;
	}

	public virtual void RevealDippingLayer(Color color)
	{
		foreach(Renderer glazeRender in m_AppleGlazedLayers)
		{
            glazeRender.enabled = true;
			glazeRender.material.SetColor("_BaseColor", color);
			// Highlight and outline are lighter and darker shades of the glaze color, by
			// HIGHLIGHT_OUTLINE_RATIO.
			glazeRender.material.SetColor("_HighlightColor", color.Lighten(HIGHLIGHT_OUTLINE_RATIO));
			glazeRender.material.SetColor("_OutlineColor", color.Darken(HIGHLIGHT_OUTLINE_RATIO));

			// create a list to hold all the dessert color (for sparkle stars)
			m_DessertColors = new List<Color>()
				{ 
					color,
					APPLE_CORE_COLOR,
					APPLE_SKIN_COLOR_RED,
					APPLE_SKIN_COLOR_GREEN
				};
		}

        // The reflection is shown even when the glaze list is empty.
        m_ReflectionLayer.renderer.enabled = true;
	}

	public virtual void HideDippingLayer()
	{
		foreach(Renderer glazeRender in m_AppleGlazedLayers)
		{
			glazeRender.renderer.enabled = false;
		}

        m_ReflectionLayer.renderer.enabled = false;
    }

	public virtual bool IsDipped()
	{
		// Only the first glaze layer is checked, since reveal and hide switch all layers together;
		// with no layers the apple counts as not dipped.
		if(m_AppleGlazedLayers != null && m_AppleGlazedLayers.Count > 0)
		{
			return m_AppleGlazedLayers[0].renderer.enabled;
		}

		return false;
	}

	public virtual void RevealLeaf()
	{
		m_AppleLeaf.enabled = true;
	}

	public virtual void HideLeaf()
	{
		m_AppleLeaf.enabled = false;
	}

    public virtual void RevealDripLayer()
    {
        m_DripLayer.renderer.enabled = true;
    }

	public virtual void SetSprinklesCanvaActive()
	{
		m_SprinklesCanva.SetActive(true);
	}
}
