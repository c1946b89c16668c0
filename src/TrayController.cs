using UnityEngine;

/// <summary>
/// A step's tray of items (colours, stickers, ingredients...). It slides between its closed and opened local
/// positions, tells its TrayListener of the taps, drags and drops on its items, and while it is open and
/// m_ShouldRandomPulse is set, pulses a random item every m_RandomPulseDelay seconds as a hint.
/// </summary>
public class TrayController : Observer
{
	#region Members
	public Vector3 m_OpenedLocalPosition = Vector3.zero;
	public Vector3 m_ClosedLocalPosition = Vector3.zero;
	public float m_TransitionDuration = 0.4f;
	public GameObject m_TabButtons = null;
	public bool m_ShouldRandomPulse = true;
	public float m_RandomPulseDelay = 5.0f;

	private TrayDataController m_TrayDataController = null;
	private ITrayListener m_TrayListener = null;
	private InterpolationAnimation m_Animation = null;
	private bool m_IsOpened = false;
	private float m_PulseTimer = 0.0f;
	#endregion

	#region member variables accessors
	public ITrayListener TrayListener
	{
		set
		{
			m_TrayListener = value;
		}
	}

	public TrayDataController TrayDataController
	{
		get
		{
			return m_TrayDataController;
		}
	}

	public GameObject TabButtons
	{
		get
		{
			return m_TabButtons;
		}
	}
	#endregion

	#region MonoBehaviour
	protected virtual void Awake()
	{
		m_TrayDataController = GetComponentInChildren<TrayDataController>();
		if (m_TrayDataController == null)
		{
			m_TrayDataController = gameObject.AddComponent<TrayDataController>();
		}
	}

	protected override void Start()
	{
		base.Start();

		// The tray waits closed until the step opens it.
		if (!m_IsOpened && m_Animation == null)
		{
			transform.localPosition = m_ClosedLocalPosition;
		}
	}

	protected virtual void Update()
	{
		if (!m_IsOpened || !m_ShouldRandomPulse || PauseManager.Instance.IsPaused)
		{
			return;
		}

		m_PulseTimer += Time.deltaTime;
		if (m_PulseTimer >= m_RandomPulseDelay)
		{
			m_PulseTimer = 0.0f;
			m_TrayDataController.m_ScrollItemController.PulseRandomItem();
		}
	}
	#endregion

	#region public methods
	public void OpenTray()
	{
		m_IsOpened = true;
		m_PulseTimer = 0.0f;
		MoveTo(m_OpenedLocalPosition);
	}

	public void CloseTray()
	{
		m_IsOpened = false;
		MoveTo(m_ClosedLocalPosition);
	}

	/// <summary>
	/// Selects the item of that id and pulses it.
	/// </summary>
	public void HighlightItem(string itemId)
	{
		m_TrayDataController.m_ScrollItemController.HighlightItem(itemId);
	}
	#endregion

	#region IObserver
	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		ItemContainer itemContainer = subject as ItemContainer;
		if (itemContainer == null || m_TrayListener == null || !(args is ItemContainer.eItemTouch))
		{
			return;
		}

		switch ((ItemContainer.eItemTouch)args)
		{
			case ItemContainer.eItemTouch.TAP:
				m_TrayListener.OnItemTouchTap(itemContainer);
				break;
			case ItemContainer.eItemTouch.DRAG:
				m_TrayListener.OnItemTouchDrag(itemContainer);
				break;
			case ItemContainer.eItemTouch.DROP:
				m_TrayListener.OnItemTouchDrop(itemContainer);
				break;
		}
	}
	#endregion

	#region private methods
	private void MoveTo(Vector3 localPosition)
	{
		if (m_Animation != null)
		{
			m_Animation.m_InterpolationCompleteDelegate = null;
			m_Animation.StopAnimation();
		}

		m_Animation = InterpolationAnimation.InterpolateObject(gameObject, localPosition, transform.localEulerAngles, transform.localScale, m_TransitionDuration, InterpolationAnimation.EaseInOutType.Quad, new InterpolationAnimation.InterpolationCompleteDelegate(OnTransitionEnded));
		m_Animation._IsLocal = true;
		m_Animation.StartAnimation();
	}

	private void OnTransitionEnded(GameObject animatedObject)
	{
		m_Animation = null;
	}
	#endregion
}
