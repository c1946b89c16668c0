/*
 * Tints the button's m_Sprite: the down colour while pressed, the up colour on release, fire or
 * cancel, and the disabled colour while disabled. Start applies the colour for the initial enabled
 * state.
 */
using UnityEngine;


public class UIButtonColor : UIButton
{
	public Color m_UpColor					= Color.white;
	public Color m_DownColor				= Color.white;
	public Color m_DisabledColor			= new Color(1.0f, 1.0f, 1.0f, 0.6f);
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		
		if (m_IsEnabled == true)
		{
			SetSpriteColor(m_UpColor);
		}
		else
		{
			SetSpriteColor(m_DisabledColor);
		}
	}
	
	public override void SetEnabled(bool isEnabled)
	{
		base.SetEnabled(isEnabled);
		
		if (isEnabled == true)
		{
			// Re-enabling always shows the up colour, even if the button is being pressed.
			SetSpriteColor(m_UpColor);
		}
		else
		{
			SetSpriteColor(m_DisabledColor);
		}
	}
	
	public override bool OnButtonDown() 
	{
		// The down colour is applied only when the base class accepts the press.
		if (base.OnButtonDown())
		{
			SetSpriteColor(m_DownColor);
			return true;
		}
		
		return false;
	}
	
	public override void OnButtonUp()
	{
		// The colour is restored before the base handler runs.
		SetSpriteColor(m_UpColor);
		base.OnButtonUp();		
	}
	
	
	public override void OnButtonFire()
	{
        SetSpriteColor(m_UpColor);
        base.OnButtonFire();
	}
	
	public override void OnButtonCancel()
	{
		SetSpriteColor(m_UpColor);		
		base.OnButtonCancel();		
	}
	
	
	private void SetSpriteColor(Color newColor)
	{
		if (m_Sprite != null)
		{
			m_Sprite.color = newColor;
		}
	}
}
