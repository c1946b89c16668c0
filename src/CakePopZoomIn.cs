/*
 * Shows a close-up cake pop dressed like the CakePop named by m_CopyFromID. Copy looks it up, and
 * CopyContentFromCakePop copies the colors of its first dip sprite onto each chocolate layer and
 * passes its first stick colouring to SetStick, which copies the stick sprite and palette.
 */
using UnityEngine;

public class CakePopZoomIn : Dessert
{
	public BudgeSprite[] m_ChocolateLayer;
	public BudgeSprite m_Stick;
	public Renderer m_SprinkleRenderer;
	public Colouring m_StickColouring;

	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_ChocolateLayer = null;
		m_Stick = null;
		m_SprinkleRenderer = null;
	}

	public override void Copy()
	{
		if(!string.IsNullOrEmpty(m_CopyFromID))
		{
			CopyContentFromCakePop(RecipeManager.Instance.DessertsInRecipe[m_CopyFromID] as CakePop);
		}
	}

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void HideEarsAndNose()
    {
    }
    
	protected virtual void CopyContentFromCakePop(CakePop cakePop)
	{
		if(cakePop != null)
		{
			if(cakePop.m_ChocolateDip != null && cakePop.m_ChocolateDip.Length > 0)
			{
				Material chocolateDipMaterial = cakePop.m_ChocolateDip[0].renderer.material;

				foreach(BudgeSprite chocolateSprite in m_ChocolateLayer)
				{
					// Each color is set only on layers whose shader has that property, so layers
					// may use different materials.
					if(chocolateSprite.renderer.material.HasProperty("_BaseColor"))
					{
						chocolateSprite.renderer.material.SetColor("_BaseColor", chocolateDipMaterial.GetColor("_BaseColor"));
					}

					if(chocolateSprite.renderer.material.HasProperty("_HighlightColor"))
					{
						chocolateSprite.renderer.material.SetColor("_HighlightColor", chocolateDipMaterial.GetColor("_HighlightColor"));
					}

					if(chocolateSprite.renderer.material.HasProperty("_OutlineColor"))
					{
						chocolateSprite.renderer.material.SetColor("_OutlineColor", chocolateDipMaterial.GetColor("_OutlineColor"));
					}
				}

				if(chocolateDipMaterial.HasProperty("_BaseColor"))
				{
					// Only the dip's base color is passed to UpdateDessertColor.
					UpdateDessertColor(chocolateDipMaterial.GetColor("_BaseColor"));
				}
                
			}

			Colouring[] stickColourings = cakePop.GetStickColouring();

			// With no stick colouring on the source, the stick sprite is left as it is too.
			if(stickColourings.Length > 0)
			{
				SetStick(cakePop, stickColourings[0]);
			}
		}
	}

	protected virtual void SetStick(CakePop cakePop, Colouring stickColouring)
	{
		BudgeSprite stickSprite = cakePop.GetStick();

		// If either side has no stick sprite, only the palette is copied.
		if(stickSprite != null && m_Stick != null)
		{
			m_Stick.SwitchCollectionAndSprite(stickSprite.AtlasData, stickSprite.SpriteId);
		}

		if(m_StickColouring != null && stickColouring != null)
		{
			// The three palette colors are copied from the source before SetupColours runs.
			m_StickColouring.m_Palette.m_ColourHighlight = stickColouring.m_Palette.m_ColourHighlight;
			m_StickColouring.m_Palette.m_ColourBase = stickColouring.m_Palette.m_ColourBase;
			m_StickColouring.m_Palette.m_ColourOutline = stickColouring.m_Palette.m_ColourOutline;
			m_StickColouring.SetupColours();
		}

	}
}
