/*
 * Passes taps on unlocked special order play buttons to the popup, which loads that order's
 * recipe; other buttons are ignored.
 */
using UnityEngine;

public class SpecialOrderListener : LockableItemManager
{
    public SpecialOrderPopup    m_Popup;

    protected override void OnUnlockedButtonFire(UIButton button) 
    {
        if(m_Popup != null && button is SpecialOrderPlayButton)
        {
            SpecialOrderPlayButton orderButton = button as SpecialOrderPlayButton;
            m_Popup.OnSpecialOrderChosen(orderButton.m_SpecialOrder);
        }
    }
}
