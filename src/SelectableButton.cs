/*
 * Holds a selected flag and calls OnSelected or OnDeselected to match it. The setter reacts only
 * to a real change, while Start and UpdateState apply the current value every time.
 */
using UnityEngine;

public class SelectableButton : MonoBehaviour
{
    [SerializeField]
    private bool 		m_IsSelected		= false;
	public bool IsSelected 
	{
		get	{ return m_IsSelected; }
		set {
			if (m_IsSelected != value)
			{
				m_IsSelected = value;
				UpdateState();
			}
		}
	}

	protected virtual void Start()
	{
		UpdateState();
	}
	
	public virtual void OnSelected()
	{            
	}

	public virtual void OnDeselected()
	{            
	}

	public void UpdateState()
	{
		if (m_IsSelected)
		{
			OnSelected();
		}
		else
		{
			OnDeselected();
		}
	}
}
