/*
 * Collects every SelectableButton under this object. When a notifying UIButton fires, or is
 * pressed down if m_IsButtonFire is false, the matching button is selected and all the others are
 * deselected.
 */
using UnityEngine;

public class SelectableButtons : Observer
{
	private SelectableButton[]	m_SelectableButtons;
	private UIButton[] 			m_Buttons;
	public bool m_IsButtonFire = true;

	protected virtual void Awake()
	{
		m_SelectableButtons = GetComponentsInChildren<SelectableButton>();		
		// Kept parallel to m_SelectableButtons by index; an entry is null where that object has no
		// UIButton.
		m_Buttons = new UIButton[m_SelectableButtons.Length];
				
		for(int i = 0; i < m_SelectableButtons.Length; ++i)
		{
			m_Buttons[i] = m_SelectableButtons[i].GetComponent<UIButton>();
		}
	}	
	
	protected virtual void OnSelected(SelectableButton button)
	{		
	}
	
	protected virtual void OnDeselected(SelectableButton button)
	{		
	}
	
	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		UIButton button = subject as UIButton;
		if (button != null
			&& ((m_IsButtonFire && button.IsFired(subject, args))
				|| (m_IsButtonFire == false && button.IsDown(subject, args)))) 
		{
			for(int i = 0; i < m_SelectableButtons.Length; ++i)
			{
				// These hooks run for every child on each matching notification, even when its
				// state does not change, whereas IsSelected calls UpdateState only on a change.
				if (m_SelectableButtons[i].gameObject == button.gameObject) OnSelected(m_SelectableButtons[i]); else OnDeselected(m_SelectableButtons[i]);
				m_SelectableButtons[i].IsSelected = (m_SelectableButtons[i].gameObject == button.gameObject);
			}
		}
	}
}
