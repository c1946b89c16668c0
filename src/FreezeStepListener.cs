/*
 * Turns freeze-step events from a recipe step view into sound, voice-over and telemetry. A fail or
 * a success stops current effects and plays its clip, and a tap on a freezer plays a random bellow
 * sound chosen by the freezer's class.
 */
using System;
using System.Collections.Generic;//for List<>
using System.Xml.Serialization;
using UnityEngine;

public class FreezeStepListener : RecipeStepListener 
{
	public AudioClip m_SuccessClip;
	public AudioClip m_FailClip;

	public AudioClip[] m_SmallBellowSFX;
	public AudioClip[] m_LargeBellowSFX;

	public override void OnRecipeStepEvent<T>( RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null)
	{
		base.OnRecipeStepEvent<T>(stepView, recipeStep, eventName, null);
		
		if( stepView != null )
		{
			switch( eventName )
			{
			case "FREEZE_FAIL"://FreezeStep Only
				VOController.Instance.PlayVO(VOData.INSTRUCTION_FREEZER2_VO);

				AudioManager.Instance.StopSFX();
				AudioManager.Instance.PlaySFX(m_FailClip);
				break;
			case "FREEZE_SUCCESS"://FreezeStep Only
				AudioManager.Instance.StopSFX();
				AudioManager.Instance.PlaySFX(m_SuccessClip);
				RecipeStepTelemetry.BellowsActionTelemetry(recipeStep);
				break;
			case "OVEN_TAP":
				// MivilinFreezerRustic uses the small bellow set and MivilinImprovedFreezerRustic
				// the large one; any other parameter, or a null or empty clip array, plays
				// nothing.
				if ( parameter is MivilinFreezerRustic )
				{
					if ( m_SmallBellowSFX != null && m_SmallBellowSFX.Length > 0 )
						AudioManager.Instance.PlaySFX(m_SmallBellowSFX[UnityEngine.Random.Range(0, m_SmallBellowSFX.Length)]);
				}
				else if ( parameter is MivilinImprovedFreezerRustic )
				{
					if ( m_LargeBellowSFX != null && m_LargeBellowSFX.Length > 0 )
						AudioManager.Instance.PlaySFX(m_LargeBellowSFX[UnityEngine.Random.Range(0, m_LargeBellowSFX.Length)]);
				}
				break;
			}
		}
	}
}
