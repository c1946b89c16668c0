/*
 * Freezer minigame variant with its own tuning and a failure animation. Start overrides the base
 * thresholds and speeds after base.Start, and Init registers the bellow animation event at
 * m_EventTime. A failed End plays the failure animation and shows the fail sprite before the base
 * End runs, and Reset stops and hides both so the freezer can be played again.
 */
using UnityEngine;
using System.Collections;
using TelraTia.Extensions;

public class MivilinFreezerRustic : FreezerRustic 
{
	public GameObject[] m_AnimationToHide;
	public float m_EventTime;
	public Animation m_FailureAnimation;
	public BudgeSprite m_FailSprite;

	protected const float MIVILIN_TEMPERATURE_SPEEDDOWN_PER_UPDATE	= 0.17f;
	protected const float MIVILIN_TIME_TO_WIN_OR_FAIL				= 0.7f;

	protected const float MIVILIN_OK_STATE_START					= 0.68f;
	protected const float MIVILIN_FAIL_STATE_START					= 0.91f;
	protected const float MIVILIN_BELLOW_ANIMATION_MULTIPLIER		= 4f;

	protected override void Start()
	{
		base.Start ();
		
		// Assigned after base.Start so these values replace whatever the base set up.
		m_OkStateStart = MIVILIN_OK_STATE_START;
		m_FailStateStart = MIVILIN_FAIL_STATE_START;
		m_TimeToWinOrFail = MIVILIN_TIME_TO_WIN_OR_FAIL;
		m_TemperatureSpeedDownPerUpdate = MIVILIN_TEMPERATURE_SPEEDDOWN_PER_UPDATE;
		m_BellowAnimationMultiplier = MIVILIN_BELLOW_ANIMATION_MULTIPLIER;

		// Hide animation marker
		for( int i=0; i<m_AnimationToHide.Length; ++i)
			m_AnimationToHide[i].SetActive(false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();
		m_AnimationToHide = null;
	}

	// Bellow Animation - Add Animation Event Listener
	public override void Init (RecipeItem dessert)
	{
		base.Init (dessert);
		AddBellowEvent(m_EventTime);
	}

	public override void End(bool success)
	{
		if( success == false )
		{
			if( m_FailureAnimation != null )
			{
				m_FailureAnimation.gameObject.SetActive(true);
				m_FailureAnimation.Play();
				// The base End is delayed by the clip length through WaitForAnimation; a success,
				// or a missing failure animation, ends at once.
				this.StartStoppableCoroutine(WaitForAnimation(m_FailureAnimation.clip.length,success), true);
				if( m_FailSprite != null )
					m_FailSprite.renderer.enabled = true;
			}
			else
				base.End (success);
		}
		else
			base.End (success);
	}

	public override void Reset ()
	{
		base.Reset ();
		if( m_FailureAnimation != null )
		{
			m_FailureAnimation.Stop();
			m_FailureAnimation.gameObject.SetActive(false);
		}
		
		if( m_FailSprite != null )
			m_FailSprite.renderer.enabled = false;
	}

	IEnumerator WaitForAnimation(float animationDuration, bool success) 
	{
		yield return new WaitForSeconds(animationDuration);
		base.End (success);
	}
}
