/*
 * Slides this object between closed, opened and hidden local x/y positions with an
 * InterpolationAnimation, keeping its z. TogglePanel will not start while a transition is running.
 * It replaces any previous animation, activates the touch blocker and disables the colliders of
 * the other registered subjects. The completion callback sets the final state, notifies observers
 * with it and, except after hiding, re-enables those colliders. Open, Close and Hide overwrite the
 * state first, so they can interrupt a transition, while Toggle and a fired open button or touch
 * blocker are ignored during one.
 */
using UnityEngine;

public class SidePanel : SubjectObserver
{
	#region Declarations
	public enum eState
	{
		OPENING,
		OPENED,
		CLOSING,
		CLOSED,
		HIDDING,
		HIDDEN,
	}

	/// <summary>
	/// Active during every transition and while the panel is open, and deactivated when closing or
	/// hiding ends; firing it toggles the panel.
	/// </summary>
	public UIButton m_TouchBlocker = null;
	public UIButton m_OpenButton = null;

	public Vector2 m_ClosedPosition = Vector2.zero;
	public Vector2 m_OpenedPosition = Vector2.zero;
	/// <summary>
	/// Only the x and y components are used.
	/// </summary>
	public Vector3 m_HiddenPosition = Vector3.zero;

	public float m_TransitionDuration = 0.4f;

	protected InterpolationAnimation m_Animation = null;
	public eState m_State = eState.CLOSED;
	#endregion
	
	#region MonoBehaviour
	public virtual void Awake()
	{
	    if (m_TouchBlocker != null)
	    {
	        m_TouchBlocker.gameObject.SetActive(false);
	    }
	}
	#endregion
	
	#region Events handler
	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);
		
	    if ((m_OpenButton != null && m_OpenButton.IsFired(subject, args)) ||
	        (m_TouchBlocker != null && m_TouchBlocker.IsFired(subject, args)))
		{
			// Any state other than CLOSED toggles to CLOSED, so a hidden panel closes rather than
			// opens.
			TogglePanel(m_State == eState.CLOSED ? eState.OPENED : eState.CLOSED);
		}
	}
	#endregion
	
	#region Methods
	public virtual void Open()
	{
		if ( (m_State != eState.OPENED) )
		{
		    // Setting the state first lets the guard in TogglePanel pass even mid-transition, so a
		    // running animation is destroyed and restarted toward OPENED.
		    m_State = eState.CLOSED;
		    TogglePanel(eState.OPENED);
		}
	}

	public virtual void Close()
	{
		if ( (m_State != eState.CLOSED) )
		{
		    m_State = eState.OPENED;
		    TogglePanel(eState.CLOSED);
		}
	}
	
	public void Hide()
	{
		if ( (m_State != eState.HIDDEN) )
		{
		    m_State = eState.CLOSED;
		    TogglePanel(eState.HIDDEN);
		}
	}
	
	public void Toggle()
	{
		TogglePanel(m_State == eState.CLOSED ? eState.OPENED : eState.CLOSED);
	}

	/// <summary>
	/// The touch blocker's collider is always kept on, so it catches touches while the other
	/// buttons are off and while the panel is open.
	/// </summary>
	public void EnableButtons(bool enabled)
	{
		// The touch blocker's collider stays enabled so it keeps catching touches.
		foreach (Subject subject in m_SubjectsList)
		{
		    if (subject.collider != null)
		    {
		        if (subject == m_TouchBlocker)
		        {
		            subject.collider.enabled = true;
		        }
		        else
		        {
		            subject.collider.enabled = enabled;
		        }
		    }
		}
	}

    protected virtual void OnPreOpen()
    {
    }

    protected virtual void OnPostClose()
    {
    }
    
    protected virtual void OnPreHide()
    {
    }

	protected void TogglePanel(eState toState)
	{
		// Blocks every new transition until the completion callback sets a settled state.
		if (m_State == eState.CLOSING || m_State == eState.OPENING || m_State == eState.HIDDING) return;

		if (m_Animation != null)
		{
		    // Removes the previous animation object so only one animation moves the panel.
		    DestroyImmediate(m_Animation.gameObject);
		    m_Animation = null;
		}

		// Starts from the current local position, so z is kept and only x and y are replaced.
		Vector3 desiredPosition = transform.localPosition;

		switch (toState)
		{
		case eState.OPENED:
			m_State = eState.OPENING;
            OnPreOpen();
			desiredPosition.x = m_OpenedPosition.x;
			desiredPosition.y = m_OpenedPosition.y;
			m_Animation = InterpolationAnimation.InterpolateObject(gameObject, desiredPosition, transform.localEulerAngles, transform.localScale, m_TransitionDuration, InterpolationAnimation.EaseInOutType.Quad, new InterpolationAnimation.InterpolationCompleteDelegate(OpenAnimationEnded));
			break;
		case eState.CLOSED:
			m_State = eState.CLOSING;
            desiredPosition.x = m_ClosedPosition.x;
			desiredPosition.y = m_ClosedPosition.y;
			m_Animation = InterpolationAnimation.InterpolateObject(gameObject, desiredPosition, transform.localEulerAngles, transform.localScale, m_TransitionDuration, InterpolationAnimation.EaseInOutType.Quad, new InterpolationAnimation.InterpolationCompleteDelegate(CloseAnimationEnded));
			break;
		case eState.HIDDEN:
			m_State = eState.HIDDING;
            OnPreHide();
            desiredPosition.x = m_HiddenPosition.x;
			desiredPosition.y = m_HiddenPosition.y;
			m_Animation = InterpolationAnimation.InterpolateObject(gameObject, desiredPosition, transform.localEulerAngles, transform.localScale, m_TransitionDuration, InterpolationAnimation.EaseInOutType.Quad, new InterpolationAnimation.InterpolationCompleteDelegate(HideAnimationEnded));
			break;
		}

		// Null only when toState is not OPENED, CLOSED or HIDDEN; in that case nothing moves and
		// the state is unchanged.
		if (m_Animation != null)
		{
		    if (m_TouchBlocker != null )
			    m_TouchBlocker.gameObject.SetActive(true);

			EnableButtons(false);

			// Matches the local-space target built from localPosition above.
			m_Animation._IsLocal = true;
			m_Animation.StartAnimation();
		}			
	}
	#endregion
	
	#region Private & protected methods
	private void OpenAnimationEnded(GameObject animatedObj)
	{
		// The touch blocker stays active while open, so firing it closes the panel.
		m_State = eState.OPENED;
		NotifyObservers(m_State);
		EnableButtons(true);
	}
	
	private void CloseAnimationEnded(GameObject animatedObj)
	{
		// The colliders are re-enabled before observers are notified, and OnPostClose runs last.
		if (m_TouchBlocker != null)
		    m_TouchBlocker.gameObject.SetActive(false);

		EnableButtons(true);
		m_State = eState.CLOSED;
		NotifyObservers(m_State);
        OnPostClose();
	}

	private void HideAnimationEnded(GameObject animatedObj)
	{
		if (m_TouchBlocker != null)
		    m_TouchBlocker.gameObject.SetActive(false);

		// EnableButtons(true) is not called here, so the other colliders stay disabled until a
		// later open or close finishes.
		m_State = eState.HIDDEN;
		NotifyObservers(m_State);
	}
	#endregion
}
