/**
 * @file PanSliceSection.cs
 * @brief Contains the PanSliceSection class definition.
**/
using UnityEngine;
using System.Collections.Generic;

/**
 * @brief A section of a slicing sequence that defines the Min and Max tips of the section.
 * There will be a lot of these: to know the starting point, the dummy needs to
 * know where to go to the min tip, then it needs to know where to go (max tip) and where to 
 * leave it (start tip). Each relative to a transform, best is to put them all under the dessert
 * object and put all of the slices under there as well, that way once rotated all positions 
 * will be valid, and all supporting graphics should be made to be under.
**/
public class PanSliceSection : SliceSection
{
	/**
	 *	Public members
	**/
	public Transform m_InsertionAnchor = null;								/// Positional anchor where the dummy/knife will be inserted in the slicer, to help the slicing sequence move the tool more naturally.
	public bool m_ChangeOverlays = false;									/// True if the dessert's overlay change at some point of the recipe
	public List<BudgeSprite> m_InitialOverlays = new List<BudgeSprite>();	/// Will be disabled after the overlay changes, to make sure that only one of the 2 overlays are being displayed.
	
	
	/**
	 *	Unity functions
	**/
	/**
	 * @see SliceSection#OnDestroy
	**/
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		m_InsertionAnchor = null;
		
		if (m_InitialOverlays != null)
		{
			m_InitialOverlays.Clear();
			m_InitialOverlays = null;
		}
	}
	
	/**
	 * @see SliceSection#Reset
	**/
	public override void Reset()
	{
		base.Reset();
		
		// Changes cat face overlays if needed
		if (m_ChangeOverlays)
		{
			// Reset restores the initial overlays and hides the second one, undoing ChangeOverlay.
			m_OverlayLayer.gameObject.SetActive(false);
			
			foreach(BudgeSprite initialOverlay in m_InitialOverlays)
			{
				initialOverlay.gameObject.SetActive(true);
			}
		}
	}
	
	/**
	 * Changes the cat face overlay for the second overlay
	**/
	public virtual void ChangeOverlay()
	{
		// Change overlays
		if (m_OverlayLayer != null)
		{
			// The shader range is taken from world positions along the slice axis, so the tips
			// must be placed before this call.
			m_OverlayLayer.material.SetFloat("_PositionMin", (m_IsHorizontal ? m_MinTip.position.x : m_MinTip.position.y));
			m_OverlayLayer.material.SetFloat("_PositionMax", (m_IsHorizontal ? m_MaxTip.position.x : m_MaxTip.position.y));
			
			m_OverlayLayer.gameObject.SetActive(true);
		}
		foreach(BudgeSprite initialOverlay in m_InitialOverlays)
		{
			initialOverlay.gameObject.SetActive(false);
		}
	}
}
