/*
 * Plays a periodic iTween shake or pulse on its GameObject to prompt an idle user.
 * StartInactivityAnimation arms it with a 5 s first delay. FixedUpdate then plays the chosen
 * animation each time the clock passes the prompt time and reschedules it 3 s later. StopAnimation
 * disarms it, pushes the next prompt 5 s out and stops the tween by name. When a tween finishes,
 * iTween's completion message reaches OnAnimationCompleted, which forwards to m_OnAnimationOver.
 */
using System.Collections;  
using UnityEngine;

public class InactivityObject : MonoBehaviour 
{
	public enum InactivityAnimation
	{
		NONE, 
		SHAKE_ANIMATION, 
		PULSE_ANIMATION
	}

	public delegate void OnAnimCompleted();
	public OnAnimCompleted m_OnAnimationOver;
	
	const float ANIMATION_DURATION = 0.8f;
	const float SHAKE_AMOUNT = 5;
	const float PUNCH_AMOUNT = 0.5f;
	const float FIRST_WAIT_DELAY = 5.0f;
	const float INACTIVITY_DELAY = 3f;
	const string INACTIVITY_ANIMATION_NAME = "Inactivity";

	public InactivityAnimation m_InactivityAnimation = InactivityAnimation.SHAKE_ANIMATION;
	private float m_NextInactivityPrompt;
	private bool m_IsPlaying;
	
	void Start()
	{
		
		m_NextInactivityPrompt = Time.time + FIRST_WAIT_DELAY;
	}
	
	void FixedUpdate()	
	{
		if (PauseManager.Instance.IsPaused)
		{
			return;
		}
		
		// For example, armed at t = 10, the first prompt comes just after t = 15 and the next ones
		// near 18, 21 and so on. The 3 s is counted from the start of a 0.8 s animation.
		if (m_IsPlaying && gameObject.activeInHierarchy && m_InactivityAnimation != InactivityAnimation.NONE && Time.time > m_NextInactivityPrompt)
		{
			m_NextInactivityPrompt = Time.time + INACTIVITY_DELAY;
			PlayCurrentAnimation();
		}
	}
	
	void OnDestroy()
	{
		m_NextInactivityPrompt = 0;
	}
	
	public void StartInactivityAnimation()
	{
		InitInactivityObject(m_InactivityAnimation);
	}
	
	public void StopAnimation()
	{
		m_IsPlaying = false;
		
		// Postpone inactivity animation by another FIRST_WAIT_DELAY because user had been interacting
		// and we shouldn't play the animation right away like if he had been idle in first place
		m_NextInactivityPrompt = Time.time + FIRST_WAIT_DELAY;
		
		if (gameObject != null)
		{
			iTween.StopByName(INACTIVITY_ANIMATION_NAME);
		}
	}
	
	public void PlayCurrentAnimation()
	{
		switch(m_InactivityAnimation)
		{
			case InactivityAnimation.NONE : break;
			case InactivityAnimation.SHAKE_ANIMATION : ShakeAnimation(ANIMATION_DURATION); break;
			case InactivityAnimation.PULSE_ANIMATION : PulseAnimation(ANIMATION_DURATION); break;
		}
	}
	
	public void OnAnimationCompleted()
	{
		if (m_OnAnimationOver != null)
		{
			m_OnAnimationOver();
		}
	}
	
	// *** Animation functions ***
	private void ShakeAnimation(float duration)
	{
		Vector3 shakeValue = new Vector3(SHAKE_AMOUNT, SHAKE_AMOUNT, 0);
		Hashtable iTweenArgs = new Hashtable();
		iTweenArgs.Add("amount", shakeValue);
		iTweenArgs.Add("name", INACTIVITY_ANIMATION_NAME);
		iTweenArgs.Add("time", duration);
		iTweenArgs.Add("easetype", iTween.EaseType.linear);
		// iTween looks up this completion method by its string name, so renaming
		// OnAnimationCompleted silently stops the callback.
		iTweenArgs.Add("oncomplete", "OnAnimationCompleted");
		iTween.ShakePosition(gameObject, iTweenArgs);
	}

	private void PulseAnimation(float duration)
	{
		// Punches the scale in x and y only and leaves z unchanged.
		Vector3 punchScaleValue = new Vector3(PUNCH_AMOUNT, PUNCH_AMOUNT, 0);
		Hashtable iTweenArgs = new Hashtable();
		iTweenArgs.Add("amount", punchScaleValue);
		iTweenArgs.Add("name", INACTIVITY_ANIMATION_NAME);
		iTweenArgs.Add("time", duration);
		iTweenArgs.Add("easetype", iTween.EaseType.linear);
		iTweenArgs.Add("oncomplete", "OnAnimationCompleted");
		iTween.PunchScale(gameObject, iTweenArgs);
	}
	
	private void InitInactivityObject(InactivityAnimation animType)
	{
		m_NextInactivityPrompt = Time.time + FIRST_WAIT_DELAY;
		m_InactivityAnimation = animType;
		m_IsPlaying = true;
	}
}
