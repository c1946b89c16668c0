/*
 * Builds a fruit pop from a FruitPopMold. Init copies the mold's stick sprites and first stick
 * colouring, loads a step sprite for each fruit layer, and tints the liquid layers with the mold's
 * liquid colors, which also become the dessert colors. A chocolate dip is revealed, hidden and
 * tested through the IDippable methods.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FruitPop : Dessert, IDippable
{
	public List<BudgeSprite> m_FruitLayers;
	public List<BudgeSprite> m_LiquidFrontLayers;
	public List<BudgeSprite> m_LiquidBackLayers;
	public BudgeSprite m_StickUp;
	public BudgeSprite m_StickDown;
	public BudgeSprite m_ChocolateDip;
    public Colouring m_StickColouring;

	/// <summary>
	/// Both slots take the fruit layer name, so "Kiwi" gives
	/// "SpriteCollections/FruitPopLayers/Kiwi/KiwiData".
	/// </summary>
	protected string SPRITE_PATH = "SpriteCollections/FruitPopLayers/{0}/{1}Data";
	/// <summary>
	/// The step number follows a literal 0: "kiwi" with 3 sprites gives "kiwi_step_03", but 12
	/// sprites gives "kiwi_step_012".
	/// </summary>
	protected string SPRITE_NAME = "{0}_step_0{1}";

	public override List<Color> DessertColors
	{
		get
		{
			// Builds a new list of the stored colors followed by the dip's current base color,
			// leaving the stored list unchanged; with no stored colors only white is returned.
			if(m_DessertColors != null)
			{
				var firstColors = new List<Color>().Concat(m_DessertColors);

				var secondColors = new List<Color>() { GetChocolateColor() };
				return firstColors.Concat(secondColors).ToList();
			}
			else
			{
				return new List<Color>() { Color.white };
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_StickUp = null;
		m_StickDown = null;
		m_ChocolateDip = null;

		if(m_FruitLayers != null)
		{
			m_FruitLayers.Clear();
			m_FruitLayers = null;
		}

		if(m_LiquidFrontLayers != null)
		{
			m_LiquidFrontLayers.Clear();
			m_LiquidFrontLayers = null;
		}

		if(m_LiquidBackLayers != null)
		{
			m_LiquidBackLayers.Clear();
			m_LiquidBackLayers = null;
		}
	}

	public virtual void Init(FruitPopMold mold)
	{
        Colouring[] stickColourings = mold.GetStickColouring();

        // Without a stick colouring on the mold, neither stick sprites nor palette are copied.
        if (stickColourings.Length > 0)
        {
            SetStick(mold, stickColourings[0]);
        }

		SetFruitLayers(mold);

		SetLiquidLayers(mold);
	}

	public virtual void RevealDippingLayer(Color color)
	{
		if(m_ChocolateDip != null)
		{
			m_ChocolateDip.gameObject.SetActive(true);

			// The dip may be made of several child renderers; all get the same tint.
			Renderer[] dipRenderers = m_ChocolateDip.GetComponentsInChildren<Renderer>();

			foreach(Renderer dipRend in dipRenderers)
			{
				dipRend.material.SetColor("_BaseColor", color);
				dipRend.material.SetColor("_HighlightColor", color.Lighten(HIGHLIGHT_OUTLINE_RATIO));
				dipRend.material.SetColor("_OutlineColor", color.Darken(HIGHLIGHT_OUTLINE_RATIO));
			}
		}
	}

	public virtual void HideDippingLayer()
	{
		if(m_ChocolateDip != null)
		{
			Renderer[] dipRenderers = m_ChocolateDip.GetComponentsInChildren<Renderer>();

			foreach(Renderer dipRend in dipRenderers)
			{
				// The tint is reset to white before the object is deactivated.
				dipRend.material.SetColor("_BaseColor", Color.white);
				dipRend.material.SetColor("_HighlightColor", Color.white);
				dipRend.material.SetColor("_OutlineColor", Color.white);
			}

			m_ChocolateDip.gameObject.SetActive(false);
		}
	}

	public virtual bool IsDipped()
	{
		return m_ChocolateDip.gameObject.activeInHierarchy;
	}

	public override void Copy()
	{
		if(!string.IsNullOrEmpty(m_CopyFromID))
		{
			RecipeItem copyFromBowl = RecipeManager.Instance.BowlsInRecipe[m_CopyFromID];

			if(copyFromBowl != null && copyFromBowl is FruitPopMold)
			{
				Init(copyFromBowl as FruitPopMold);
			}
		}
	}

	protected virtual void SetStick(FruitPopMold mold, Colouring stickColouring)
	{
		List<BudgeSprite> stickSprites = mold.GetStick();

		foreach(BudgeSprite stickSprite in stickSprites)
		{
			string spriteName = stickSprite.AtlasData.SpriteDataList[stickSprite.SpriteId].name;

			// Any sprite name containing the letter "a" goes to the upper stick and the rest to
			// the lower one; each matched renderer is also enabled.
			if(spriteName.Contains("a"))
			{
				m_StickUp.SwitchCollectionAndSprite(stickSprite.AtlasData, spriteName);
				m_StickUp.renderer.enabled = true;
			}
			else
			{
				m_StickDown.SwitchCollectionAndSprite(stickSprite.AtlasData, spriteName);
				m_StickDown.renderer.enabled = true;
			}
		}

		if(m_StickColouring != null && stickColouring != null)
		{
			m_StickColouring.m_Palette.m_ColourHighlight = stickColouring.m_Palette.m_ColourHighlight;
			m_StickColouring.m_Palette.m_ColourBase = stickColouring.m_Palette.m_ColourBase;
			m_StickColouring.m_Palette.m_ColourOutline = stickColouring.m_Palette.m_ColourOutline;
			m_StickColouring.SetupColours();
		}
	}

	protected virtual void SetFruitLayers(FruitPopMold mold)
	{
		List<string> fruitLayers = mold.FruitLayers;

		// Layers change only when the mold names exactly as many fruits as there are layer
		// sprites; otherwise all stay as they were.
		if(fruitLayers != null && fruitLayers.Count == m_FruitLayers.Count)
		{
			for(int i=0; i<m_FruitLayers.Count; i++)
			{
				BudgeSpriteAtlasData atlasData = (BudgeSpriteAtlasData)Resources.Load(string.Format(SPRITE_PATH, fruitLayers[i], fruitLayers[i]), typeof(BudgeSpriteAtlasData));
				
				if(atlasData != null)
				{
					// The step number is the atlas's sprite count; a layer whose atlas fails to
					// load keeps its sprite.
					m_FruitLayers[i].SwitchCollectionAndSprite(atlasData, string.Format(SPRITE_NAME, fruitLayers[i].ToLower(), atlasData.SpriteCount.ToString()));
				}
			}
		}
	}

	protected virtual void SetLiquidLayers(FruitPopMold mold)
	{
		List<Color> liquidColors = mold.GetLiquidColors();

		// Stored even when null, which makes DessertColors fall back to white only.
		m_DessertColors = liquidColors;

		if(liquidColors != null)
		{
			// Only as many layers as there are colors are tinted; highlight and outline shift by a
			// fixed 0.1 here, not HIGHLIGHT_OUTLINE_RATIO.
			for(int i=0; i<liquidColors.Count && i<m_LiquidFrontLayers.Count; i++)
			{
				m_LiquidFrontLayers[i].renderer.material.SetColor("_BaseColor", liquidColors[i]);
				m_LiquidFrontLayers[i].renderer.material.SetColor("_HighlightColor", liquidColors[i].Lighten(0.1f));
				m_LiquidFrontLayers[i].renderer.material.SetColor("_OutlineColor", liquidColors[i].Darken(0.1f));

				m_LiquidBackLayers[i].renderer.material.SetColor("_BaseColor", liquidColors[i]);
				m_LiquidBackLayers[i].renderer.material.SetColor("_HighlightColor", liquidColors[i].Lighten(0.1f));
				m_LiquidBackLayers[i].renderer.material.SetColor("_OutlineColor", liquidColors[i].Darken(0.1f));
			}
		}
	}

	protected virtual Color GetChocolateColor()
	{
		// Falls back to white when there is no dip sprite or its shader has no base color.
		return m_ChocolateDip != null && m_ChocolateDip.renderer.material.HasProperty("_BaseColor") ? 
			m_ChocolateDip.renderer.material.GetColor("_BaseColor") :
			Color.white;
	}

}
