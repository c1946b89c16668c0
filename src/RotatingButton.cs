/*
 * A selectable button that, while m_IsEnabled is set, plays the first Animation found in its
 * children and enlarges itself when selected, and stops that animation and shrinks itself when
 * deselected.
 */
using UnityEngine;

public class RotatingButton : SelectableButton
{
	private Animation				m_Animation;
	public Vector3 					m_SelectedScale 	= new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 					m_DeselectedScale  	= new Vector3(0.9f, 0.9f, 0.9f);
	[SerializeField]
	private bool 					m_IsEnabled			= true;
	
	public bool IsEnabled 
	{
		get	{ return m_IsEnabled; }
		set {
			m_IsEnabled = value;
			// Reapplies the current selection. When disabled, the handlers leave the scale and
			// animation as they were.
			UpdateState();
		}
	}
	
	protected void Awake()
	{
		m_Animation = GetComponentInChildren<Animation>();		
	}
	
	protected void OnDestroy()
	{
		m_Animation = null;
	}
	
	public override void OnSelected() 
	{
		base.OnSelected();
		
		if(m_IsEnabled == true)
		{
			m_Animation.Play();
			transform.localScale = m_SelectedScale;
		}
	}
	
	public override void OnDeselected()
	{
		base.OnDeselected();
		
		if(m_IsEnabled == true)
		{
			m_Animation.Stop();
			transform.localScale = m_DeselectedScale;
		}           
	}
}
