/*
 * Dresses a bouquet of cake pops to match the zoomed-in cake pop named by m_CopyFromID. Copy looks
 * that cake pop up, and CopyContentFromCakePop copies its chocolate colors onto every dip sprite,
 * its stick sprite onto every stick anchor and its sprinkle texture onto every sprinkle renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class CakePopBouquet : Dessert
{
	protected const string STICK_ANCHOR_ID = "StickAnchor";

	public List<BudgeSprite> m_ChocolateDips = new List<BudgeSprite>();
	public List<BudgeSprite> m_StickAnchors = new List<BudgeSprite>();
	public List<Renderer> m_SprinkleRenderers = new List<Renderer>();

	/// <summary>
	/// Components are 0–255 values scaled to Unity's 0–1 range, for example 108/255 ≈ 0.42.
	/// </summary>
	protected static readonly Color CAKE_POP_BALL_COLOR = new Color(108.0f / 255.0f, 65.0f / 255.0f, 31.0f / 255.0f);

	/// <summary>
	/// Each list is null-checked before it is cleared and dropped, so a repeat call does nothing
	/// more.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_ChocolateDips != null)
		{
			m_ChocolateDips.Clear();
			m_ChocolateDips = null;
		}

		if(m_StickAnchors != null)
		{
			m_StickAnchors.Clear();
			m_StickAnchors = null;
		}

		if(m_SprinkleRenderers != null)
		{
			m_SprinkleRenderers.Clear();
			m_SprinkleRenderers = null;
		}
	}

	public override void Copy()
	{
		if(!string.IsNullOrEmpty(m_CopyFromID))
		{
			// Copy colors from Cake Pop with copyFromId's colors.
			CakePopZoomIn cakePopZoomIn = RecipeManager.Instance.DessertsInRecipe[m_CopyFromID] as CakePopZoomIn;
			CopyContentFromCakePop(cakePopZoomIn);
		}
	}

	/// <summary>
	/// Returns quietly when the lookup or the cast gave null. Each source chocolate layer is passed
	/// in turn, so with several layers the colors of the last one stay on the dips.
	/// </summary>
	protected virtual void CopyContentFromCakePop(CakePopZoomIn cakePopZoomIn)
	{
		if(cakePopZoomIn != null)
		{
			foreach(BudgeSprite chocolateSprite in cakePopZoomIn.m_ChocolateLayer)
			{
				SetDipColor(chocolateSprite.renderer.material);
			}

			SetStick(cakePopZoomIn.m_Stick);

			SetSprinkles(cakePopZoomIn.m_SprinkleRenderer);
		}
	}

	public virtual void SetDipColor(Material cakePopMaterial)
	{
		foreach(BudgeSprite chocolateDipSprite in m_ChocolateDips)
		{
			chocolateDipSprite.renderer.material.SetColor("_BaseColor", cakePopMaterial.GetColor("_BaseColor"));
			chocolateDipSprite.renderer.material.SetColor("_HighlightColor", cakePopMaterial.GetColor("_HighlightColor"));
			chocolateDipSprite.renderer.material.SetColor("_OutlineColor", cakePopMaterial.GetColor("_OutlineColor"));

			// create a list to hold all the dessert color (for sparkle stars)
			m_DessertColors = new List<Color>() { cakePopMaterial.GetColor("_BaseColor"), CAKE_POP_BALL_COLOR };
		}
	}

	protected virtual void SetStick(BudgeSprite stickSprite)
	{
		if(stickSprite != null)
		{
			foreach(BudgeSprite stickAnchor in m_StickAnchors)
			{
				stickAnchor.SwitchCollectionAndSprite(stickSprite.AtlasData, stickSprite.SpriteId);
			}
		}
	}

	protected virtual void SetSprinkles(Renderer sprinkleRenderer)
	{
		if(sprinkleRenderer != null)
		{
			foreach(Renderer sprinkleRend in m_SprinkleRenderers)
			{
				sprinkleRend.material.mainTexture = sprinkleRenderer.material.mainTexture;
			}
		}
	}
}
