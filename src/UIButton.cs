using UnityEngine;

/// <summary>
/// A touch button. It notifies its observers of its press with ButtonComponent.ButtonState values: ON when
/// pressed, RELEASED when released on itself (it fires), OUTSIDE when the touch leaves it (it goes up without
/// firing), CANCELLED when its press is cancelled. A disabled button takes no press and does not fire.
/// Subclasses change its look by overriding the OnButton... methods; the base ones notify.
/// </summary>
public class UIButton : Subject, ITouchable
{
	#region Members
	public int m_UIButtonID = 0;
	public bool m_IsEnabled = true;
	public bool m_SwallowsTouches = true;
	public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Medium;

	/// <summary>
	/// The button's sprite; the first one below the button when none is set.
	/// </summary>
	[SerializeField]
	protected BudgeSprite m_Sprite = null;

	private TouchableComponent m_TouchableComponent = null;
	private bool m_IsDown = false;
	#endregion

	#region MonoBehaviour
	protected virtual void Start()
	{
		if (m_Sprite == null)
		{
			m_Sprite = GetComponentInChildren<BudgeSprite>();
		}

		m_TouchableComponent = new TouchableComponent(this);
		m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
		m_TouchableComponent.getTouchHandler().m_swallowsTouches = m_SwallowsTouches;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (m_TouchableComponent != null)
		{
			m_TouchableComponent.UnregisterTouchComponent();
			m_TouchableComponent = null;
		}
	}
	#endregion

	#region public methods
	public virtual void SetEnabled(bool isEnabled)
	{
		m_IsEnabled = isEnabled;
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	/// <summary>
	/// Cancels the button's press: the touch in progress goes no further (no fire on release) and the button
	/// goes back up.
	/// </summary>
	public void CancelButton()
	{
		if (m_TouchableComponent != null)
		{
			m_TouchableComponent.getTouchHandler().CancelAllTouches();
		}
		m_IsDown = false;
		OnButtonCancel();
	}

	public bool IsDown(ISubject subject, object args)
	{
		return IsState(subject, args, ButtonComponent.ButtonState.ON);
	}

	public bool IsUp(ISubject subject, object args)
	{
		return IsState(subject, args, ButtonComponent.ButtonState.OUTSIDE);
	}

	public bool IsFired(ISubject subject, object args)
	{
		return IsState(subject, args, ButtonComponent.ButtonState.RELEASED);
	}

	public bool IsCanceled(ISubject subject, object args)
	{
		return IsState(subject, args, ButtonComponent.ButtonState.CANCELLED);
	}
	#endregion

	#region Button events
	/// <summary>
	/// The button is pressed. Returns whether it takes the press: a disabled button does not.
	/// </summary>
	public virtual bool OnButtonDown()
	{
		if (!m_IsEnabled)
		{
			return false;
		}

		NotifyObservers(ButtonComponent.ButtonState.ON);
		return true;
	}

	public virtual void OnButtonUp()
	{
		NotifyObservers(ButtonComponent.ButtonState.OUTSIDE);
	}

	public virtual void OnButtonFire()
	{
		NotifyObservers(ButtonComponent.ButtonState.RELEASED);
	}

	public virtual void OnButtonCancel()
	{
		NotifyObservers(ButtonComponent.ButtonState.CANCELLED);
	}
	#endregion

	#region ITouchable implementation
	public bool OnTouchBegan(TouchEvent evt)
	{
		if (m_IsDown)
		{
			return false;
		}

		m_IsDown = OnButtonDown();
		return m_IsDown;
	}

	public void OnTouchMoved(TouchEvent evt)
	{
		if (m_IsDown && !IsOnButton(evt.position))
		{
			m_IsDown = false;
			OnButtonUp();
		}
	}

	public void OnTouchEnded(TouchEvent evt)
	{
		if (!m_IsDown)
		{
			return;
		}

		m_IsDown = false;
		if (m_IsEnabled && IsOnButton(evt.position))
		{
			OnButtonFire();
		}
		else
		{
			OnButtonUp();
		}
	}
	#endregion

	#region private methods
	private bool IsState(ISubject subject, object args, ButtonComponent.ButtonState state)
	{
		return ReferenceEquals(subject, this) && args is ButtonComponent.ButtonState && (ButtonComponent.ButtonState)args == state;
	}

	/// <summary>
	/// Whether the screen position lies on the button's collider (in x and y, through the main camera); a
	/// button without a collider covers the whole screen.
	/// </summary>
	private bool IsOnButton(Vector2 screenPosition)
	{
		Collider buttonCollider = GetComponent<Collider>();
		Camera camera = CameraManager.Instance.MainCamera;
		if (buttonCollider == null || camera == null)
		{
			return true;
		}

		Vector3 point = camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0.0f));
		Bounds bounds = buttonCollider.bounds;
		return point.x >= bounds.min.x && point.x <= bounds.max.x && point.y >= bounds.min.y && point.y <= bounds.max.y;
	}
	#endregion
}
