/*
 * Runs an ingredient-adding state machine over legacy Animation clips. UpdateToNextState records
 * the new state and OnStateChanged plays that state's clip. Update polls non-looping clips, and
 * OnAnimationClipEnd advances on each end: the in-clip leads to ADDING, the add clip to
 * BACK_TO_IDLE and the back clip to IDLE. Delegates report add-start, add-end and sequence-end,
 * and sequence-end fires on reaching IDLE only when IsAddingCompleted is set. The animator is
 * found in Start, so playing a clip earlier only logs an error.
 */
using UnityEngine;

public abstract class IngredientAnimation : SubjectObserver
{
	public eAddIngredientState AddIngredientState { get { return m_CurrentState; } }

	public delegate void OnAnimationDelegate();
	public OnAnimationDelegate m_OnAnimationSequenceEnded;
	public OnAnimationDelegate m_OnAddAnimationStarted;
	public OnAnimationDelegate m_OnAddAnimationEnded;
    /// <summary>
    /// Gates the sequence-ended callback when the machine reaches IDLE. The IDLE clip plays whether
    /// or not it is set.
    /// </summary>
    public bool IsAddingCompleted { get; set; }

	public enum eAddIngredientState
	{
		NONE,
		IDLE,
		PREPARE_ADDING,
		ADDING,
		BACK_TO_IDLE,
	}
	
	public string m_IdleAnimationName = "Idle";
	public string m_InAnimationName = "IngredientTool_Rotate";
	public string m_BackToIdleAnimationName = "IngredientTool_RotateBack";
	public string m_AddAnimationName = "IngredientTool_Shake";

	protected eAddIngredientState m_CurrentState;
	protected string m_CurrentAnimationName = string.Empty;
	protected Animation m_IngredientAnimator;
	protected bool m_CheckForAnimationClipEnd;
    protected Bowl m_Bowl;

	protected override void Start()
	{
		base.Start();
		m_IngredientAnimator = GetComponentInChildren<Animation>();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
        m_Bowl = null;
		m_OnAnimationSequenceEnded = null;
		m_OnAddAnimationStarted = null;
		m_OnAddAnimationEnded = null;
		m_IngredientAnimator = null;
	}

	protected virtual void Update()
	{
		if ( PauseManager.Instance.IsPaused )
        {
            return;
        }
		
		// Only non-looping clips are polled. A looping clip therefore never advances the state by
		// itself and needs StartNextAnimation or StopAnimation.
		if (m_CheckForAnimationClipEnd)
		{
			if (!string.IsNullOrEmpty(m_CurrentAnimationName) && m_IngredientAnimator != null)
			{
				// Check if state is not playing anymore
				if (m_IngredientAnimator.GetClip(m_CurrentAnimationName) == null || !m_IngredientAnimator.IsPlaying(m_CurrentAnimationName))
				{
					OnAnimationClipEnd(m_CurrentAnimationName);
				}
			}
		}
	}

    public virtual void InitAnimatedIngredient(Bowl bowl)
    {
        m_Bowl = bowl;
    }

	public virtual void StartAnimation()
	{
		UpdateToNextState(eAddIngredientState.IDLE);
	}

    public virtual void StopAnimation()
    {
    }
    
    public virtual void StartNextAnimation()
    {
    }

	protected virtual void UpdateToNextState( eAddIngredientState nextState )
	{
		eAddIngredientState previousState = m_CurrentState;
		m_CurrentState = nextState;

		// Re-entering the same state records it but reruns no clip or callback.
		if (previousState != nextState)
		{
			OnStateChanged(previousState);
		}
	}

	protected virtual void OnStateChanged(eAddIngredientState previousState)
	{
		switch (m_CurrentState)
		{
		case eAddIngredientState.PREPARE_ADDING:
        {
            PlayAnimationClip(m_InAnimationName);
            break;
        }
		case eAddIngredientState.ADDING:
        {
			OnAddAnimationStarted();
			break;
        }
		case eAddIngredientState.BACK_TO_IDLE:
        {
			OnAddAnimationEnded();
			break;
        }
		case eAddIngredientState.IDLE :
        {
            if (!string.IsNullOrEmpty(m_IdleAnimationName))
            {
                PlayAnimationClip(m_IdleAnimationName);
            }
			
            if (this.IsAddingCompleted)
			{
				OnAnimationSequenceEnded();
			}
            break;
        }
		}
	}

	protected virtual void OnAddAnimationStarted()
	{
		if (!string.IsNullOrEmpty(m_AddAnimationName))
		{
			PlayAnimationClip(m_AddAnimationName);
		}

		if (m_OnAddAnimationStarted != null)
		{
			m_OnAddAnimationStarted();
		}
	}

	protected virtual void OnAddAnimationEnded()
	{
		PlayAnimationClip(m_BackToIdleAnimationName);

		if (m_OnAddAnimationEnded != null)
		{
			m_OnAddAnimationEnded();
		}
	}

	protected virtual void OnAnimationSequenceEnded()
	{
		if (m_OnAnimationSequenceEnded != null)
		{
			m_OnAnimationSequenceEnded();
		}
	}

	protected virtual void PlayAnimationClip(string animationName)
	{
		if (!string.IsNullOrEmpty(animationName) && m_IngredientAnimator != null)
		{
			if (m_IngredientAnimator.GetClip(animationName) != null)
			{
				// Looping clips switch polling off; for example, a WrapMode.Loop add clip leaves
				// m_CheckForAnimationClipEnd false.
				m_CheckForAnimationClipEnd = !(m_IngredientAnimator[animationName].wrapMode == WrapMode.Loop);
				
				// do reverse if animation is already playing
				if (m_IngredientAnimator.isPlaying)
				{
					if (animationName == m_InAnimationName || animationName == m_BackToIdleAnimationName)
					{
						if (m_CurrentAnimationName == m_InAnimationName || m_CurrentAnimationName == m_BackToIdleAnimationName)
						{
							// Switching between the in and back clips mid-play starts the new one
							// at its length minus the old one's time. For example, a 1.2 s back
							// clip after 0.3 s of the in-clip starts at 0.9 s.
							m_IngredientAnimator[animationName].time = m_IngredientAnimator[animationName].length - m_IngredientAnimator[m_CurrentAnimationName].time;
						}
					}
				}
				
				m_CurrentAnimationName = animationName;
				m_IngredientAnimator.Play(animationName);
			}else{
				// A missing clip ends at once, so the state machine steps past it within this same
				// call.
				OnAnimationClipEnd(animationName);
			}
		}else{
			Debug.LogError( "could not play animation named "+animationName+" on object named "+gameObject.name+" of type "+this.GetType().Name);
		}
	}
	
	protected virtual void OnAnimationClipEnd(string animationClipName)
	{
		// Cleared before the transition so that the clip the next state plays can set it again.
		m_CurrentAnimationName = string.Empty;
		
		if (animationClipName == m_InAnimationName)
		{
			UpdateToNextState(eAddIngredientState.ADDING);
		}else if(animationClipName == m_AddAnimationName){
			UpdateToNextState(eAddIngredientState.BACK_TO_IDLE);
			return;
		}else if (animationClipName == m_BackToIdleAnimationName)
		{
			UpdateToNextState(eAddIngredientState.IDLE);
			return;
		}
	}
}
