using UnityEngine;
using BakingTools;

/// <summary>
/// Class: CustomAutomaticBlender
/// </summary>
public class CustomAutomaticBlender : AutomaticBlender
{
	#region Members

	public Flash m_FlashAnimation;

	#endregion

	#region MonoBehaviour

	override protected void OnDestroy()
	{
        base.OnDestroy();

        // clean internal references
        m_FlashAnimation = null;
	}

	#endregion
	
	#region AutomaticBlender

	public override void Reset ()
	{
		base.Reset ();

		// take values in config file
		// if no configuration, base value is already set up
		m_BlendDuration = ConfigurationManager.Instance.GetFloatValue("AutomaticBlenderDuration", DEFAULT_BLEND_DURATION);
		m_BlendTimeOut = ConfigurationManager.Instance.GetFloatValue("AutomaticBlenderTimeOut", DEFAULT_BLEND_TIME_OUT);
	}
	
	/// <summary>
	/// The base reset is deferred until the flash reaches full brightness; with no flash assigned
	/// it never runs.
	/// </summary>
	override protected void BlenderReset()
	{
		// Reset flash animation
		if(m_FlashAnimation != null)
		{
			m_FlashAnimation.Play(OnFlashOver);
		}
	}

	protected virtual void OnFlashOver()
	{
		// Called from the flash-in callback, so the reset happens while the screen is fully
		// flashed.
		base.BlenderReset();
	}

	#endregion
}
