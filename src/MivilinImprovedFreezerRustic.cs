/*
 * Improved freezer variant that repeats MivilinFreezerRustic's Start, Init, End and Reset flow on
 * top of ImprovedFreezerRustic, and FreezeStepListener picks the large bellow sounds for this
 * class. A failed End shows the failure animation and fail sprite, then calls the base End once
 * the clip has played. A success, or a missing failure animation, ends at once.
 */
using UnityEngine;
using System.Collections;
using TelraTia.Extensions;

/// <summary>
/// Same failure flow as MivilinFreezerRustic, with a per-tap speed-up, a lower OK threshold and a
/// faster bellow multiplier; it leaves the base time to win or fail in place.
/// </summary>
public class MivilinImprovedFreezerRustic : ImprovedFreezerRustic 
{
	public GameObject[] m_AnimationToHide;
	public float m_EventTime;
	public Animation m_FailureAnimation;
	public BudgeSprite m_FailSprite;

	protected const float MIVILIN_TEMPERATURE_SPEEDUP_PER_TAP		= 0.17f;
	protected const float MIVILIN_TEMPERATURE_SPEEDDOWN_PER_UPDATE	= 0.17f;
	protected const float MIVILIN_TIME_TO_WIN_OR_FAIL				= 0.7f;
	
	protected const float MIVILIN_OK_STATE_START					= 0.6f;
	protected const float MIVILIN_FAIL_STATE_START					= 0.91f;
	protected const float MIVILIN_BELLOW_ANIMATION_MULTIPLIER		= 6f;
	
	protected override void Start()
	{
		base.Start ();
		
		// Set after base.Start so these values replace the ones the base set up.
		m_OkStateStart = MIVILIN_OK_STATE_START;
		m_FailStateStart = MIVILIN_FAIL_STATE_START;
		
		m_TemperatureSpeedUpPerTap = MIVILIN_TEMPERATURE_SPEEDUP_PER_TAP;
		m_TemperatureSpeedDownPerUpdate = MIVILIN_TEMPERATURE_SPEEDDOWN_PER_UPDATE;
		m_BellowAnimationMultiplier = MIVILIN_BELLOW_ANIMATION_MULTIPLIER;
		
		// Hide animation marker
		for( int i=0; i<m_AnimationToHide.Length; ++i)
			m_AnimationToHide[i].SetActive(false);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy ();
		// Drops the array reference once the base teardown has run.
		m_AnimationToHide = null;
	}
	
	// Bellow Animation - Add Animation Event Listener
	public override void Init (RecipeItem dessert)
	{
		base.Init (dessert);
		// The bellow animation event is added after base.Init, at m_EventTime.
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
				// The base End is delayed by the failure clip's length through WaitForAnimation.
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
		// Undoes the failure visuals that End shows, so a new attempt starts without them.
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
