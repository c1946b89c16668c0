/*
 * Ingredient that is added by tilting the device. Awake registers it with its PouringTilt.
 * AddIngredients subscribes to the ingredient-animation callbacks and turns on the tilt, which
 * then calls BeginPouring or PausePouring every frame. m_IsPouring makes both calls act only on a
 * change of state. The pour sound is a looping effect keyed "TiltableIngredientPouring", started
 * after m_PourStartOffset seconds and stopped on pause, finish or destroy.
 */
using UnityEngine;
using System.Collections;

public class TiltableIngredientObject : IngredientObject ,IPouring
{
    protected const float POURING_ADD_INGREDIENT_DURATION = 1.8f;

	public PouringTilt m_Tilt;
	public AudioClip m_PourStartSFX;
	public AudioClip m_PourStopSFX;
    public AudioClip m_PourLoopSFX;
    public float m_PourStartOffset;

	protected bool m_IsPouring;
    public float m_PouringAddIngredientDuration = POURING_ADD_INGREDIENT_DURATION;

    /// <summary>
    /// Subclasses clear this flag to keep a pour going once it has started; PausePouring then does
    /// nothing.
    /// </summary>
    public bool m_Pausable = true;

	protected virtual void Awake()
	{
		if(m_Tilt != null)
		{
			m_Tilt.PouringItem = this;
		}

        // The inspector duration, 1.8 seconds by default, is copied into the inherited
        // add-duration field.
        m_CurrentAddIngredientDuration = m_PouringAddIngredientDuration;
	}
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(false == AudioManager.IsInstanceNull && AudioManager.Instance.IsLoopingSFXPlaying("TiltableIngredientPouring"))
		{
			AudioManager.Instance.StopLoopingSFX("TiltableIngredientPouring");
		}
    }
	
	#region update
	public override void OnStepChange ()
	{
		base.OnStepChange ();
		if(m_CurrentState == eIngredientObjectState.ADD_INGREDIENTS)
		{
			// On a step change during adding, a pour that is preparing or running is finished as
			// added, one returning to idle is marked complete, and any other state is reset to
			// NONE; the tilt is turned off in every case.
			if(m_IngredientAnimation.AddIngredientState == IngredientAnimation.eAddIngredientState.PREPARE_ADDING ||
				m_IngredientAnimation.AddIngredientState == IngredientAnimation.eAddIngredientState.ADDING)
			{
				OnIngredientsAdded();
			}
			else if(m_IngredientAnimation.AddIngredientState == IngredientAnimation.eAddIngredientState.BACK_TO_IDLE)
			{
				m_IngredientAnimation.IsAddingCompleted = true;
			}
			else 
			{
				m_CurrentState = eIngredientObjectState.NONE;
			}
			m_Tilt.IsActive = false;
		}
	}
	#endregion
	
	#region IPouring implemetation
	public virtual void BeginPouring()
	{
		// The guard means repeated per-frame calls while tilted start the pour only once.
		if(m_CurrentState == eIngredientObjectState.ADD_INGREDIENTS && !m_IsPouring)
		{
			if(m_Tilt != null)
			{
				m_Tilt.DisableHint();
			}
			if(m_IngredientAnimation != null)
			{
				m_IngredientAnimation.StartAnimation();
			}
			// The sound is started only if the loop is not already playing, and the coroutine
			// checks again after the delay.
			if(!AudioManager.Instance.IsLoopingSFXPlaying("TiltableIngredientPouring"))
			{
				StartCoroutine(DelayPourStart(m_PourStartOffset));
			}

			// Observers receive true when a pour starts and false when it pauses.
			NotifyObservers(true);
			m_IsPouring = true;
		}
	}
	
	public virtual void PausePouring()
	{
        if(m_Pausable)
        {
		    if(m_CurrentState == eIngredientObjectState.ADD_INGREDIENTS && m_IsPouring)
		    {
			    if(null != m_IngredientAnimation)
			    {
				    m_IngredientAnimation.StartNextAnimation();
			    }
			    if(m_Tilt != null)
			    {
				    m_Tilt.ActivateHint();
			    }
			    if(AudioManager.Instance.IsLoopingSFXPlaying("TiltableIngredientPouring"))
			    {
				    AudioManager.Instance.StopLoopingSFX("TiltableIngredientPouring");
			    }

			    NotifyObservers(false);
			    m_IsPouring = false;
		    }
        }
	}
	
	public bool IsPouring()
	{
		return m_IsPouring;
	}

	#endregion
	
	#region protected methods
	protected override void AddIngredients ()
	{
		if(null != m_IngredientAnimation)
		{
			DisableInactivityAnimation();
			// These callbacks drive the pour sequence, and the tilt is turned on only when an
			// ingredient animation exists.
			m_IngredientAnimation.m_OnAnimationSequenceEnded += OnAnimationSequenceFinished;
			m_IngredientAnimation.m_OnAddAnimationStarted += OnAddIngredientsAnimationStarted;
			m_IngredientAnimation.m_OnAddAnimationEnded += OnAddIngredientsAnimationEnded;
			m_Tilt.ActivateHint();
			m_Tilt.IsActive = true;

			NotifyObservers(eIngredientObjectEvent.DRAG_SUCCESSFUL);
		}
	}
	
	protected override void OnIngredientsAdded()
	{
		base.OnIngredientsAdded();
		m_Tilt.IsActive = false;
		if(null != m_IngredientAnimation)
		{
			m_IngredientAnimation.StartNextAnimation();
		}
		// The loop is stopped only if it is playing, so finishing before the delayed start leaves
		// no sound.
		if(AudioManager.Instance.IsLoopingSFXPlaying("TiltableIngredientPouring"))
		{
			AudioManager.Instance.StopLoopingSFX("TiltableIngredientPouring");
		}
	}
	#endregion

    IEnumerator DelayPourStart(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        // If the pour paused during the delay, no loop starts: with an offset of 0.3 and levelling
        // at 0.2 s, m_IsPouring is already false.
        if (m_IsPouring && !AudioManager.Instance.IsLoopingSFXPlaying("TiltableIngredientPouring"))
        {
            AudioManager.Instance.PlayLoopingSFX("TiltableIngredientPouring", m_PourStartSFX, m_PourLoopSFX, m_PourStopSFX);
        }
    }
}
