/*
 * Manual blender that reads its timing from configuration, plays a random blend sound and a named
 * background loop while blending, stops the loop when blending stops, and holds back the base
 * reset until a flash fades in.
 */
using UnityEngine;
using System;
using BakingTools;

/// <summary>
/// Class: CustomManualBlender
/// </summary>
public class CustomManualBlender : ManualBlender
{
	#region Members

	public AudioClip[] m_RandomBlendSFX;
	public AudioClip m_BGNoiseClip;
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
	
	#region ManualBlender

	public override void Reset ()
	{
		base.Reset ();

		// take values in config file
		// if no configuration, base value is already set up
		m_BlendDuration = ConfigurationManager.Instance.GetFloatValue("ManualBlenderDuration", 7.0f);
		m_BlendTimeOut = ConfigurationManager.Instance.GetFloatValue("ManualBlenderTimeOut", 12.0f);
	}
	
	override protected  void OnBlend()
	{
		base.OnBlend();

		if(m_RandomBlendSFX.Length > 0)
		{
			// The integer Range excludes its upper bound, so every index is possible; null entries
			// are skipped.
			int randomIndex = UnityEngine.Random.Range(0, m_RandomBlendSFX.Length);
			
			if(null != m_RandomBlendSFX[randomIndex])
            {
				AudioManager.Instance.PlaySFX(m_RandomBlendSFX[randomIndex]);
			}

            // The loop is keyed by name and started only if it is not already playing, so copies
            // do not stack.
            if (!AudioManager.Instance.IsLoopingSFXPlaying("BlenderManual"))
            {
                AudioManager.Instance.PlayLoopingSFX("BlenderManual", m_BGNoiseClip, AudioManager.Instance.SFXVolume, true);
            }
        }
	}
	
	override protected void OnStopBlend()
	{
		base.OnStopBlend();
		
        AudioManager.Instance.StopLoopingSFX("BlenderManual", false);
    }
	
	override protected void BlenderReset()
	{
		// Reset flash animation
		if(m_FlashAnimation != null)
		{
			// The base reset runs from the flash-in callback, once the flash reaches full opacity.
			m_FlashAnimation.Play(OnFlashOver);
		}
	}

	protected virtual void OnFlashOver()
	{
		base.BlenderReset();
	}

	#endregion	
}
