/*
 * Ties the button's colors and release to a lockable recipe item. Locked items press with the
 * item's locked tint. Only unlocked items, or an override, get the fire color and the normal
 * button-up handling.
 */
using UnityEngine;

public class MainMenuUIButton : UIButtonColor
{
	public bool m_OverrideLockableItem;
	
	public MainMenuLockableItem m_LockableItem = null;
	
	public Color m_FireColor;
	
	public override bool OnButtonDown()
	{
		if (m_LockableItem == null || m_LockableItem.IsLocked)
		{
			if (!m_OverrideLockableItem && m_LockableItem != null)
			{
				m_DownColor = m_LockableItem.m_RecipeSpriteLockedColor;
			}
		}
		
		return base.OnButtonDown();
	} 
	
	public override void OnButtonFire()
	{
		if ((m_LockableItem != null && !m_LockableItem.IsLocked) || m_OverrideLockableItem)
		{
			m_UpColor = m_FireColor;
		}
		
		base.OnButtonFire();
	}
	
	public override void OnButtonUp()
	{
		if ((m_LockableItem != null && !m_LockableItem.IsLocked) || m_OverrideLockableItem)
		{
			base.OnButtonUp();
		}
	}
}
