using System;
using UnityEngine;

/// <summary>
/// The older idle hint: an arrow turning around a centre. From Start it waits PROMPT_DELAY seconds, then
/// shows the centre (and the arrow where one is required) and turns the centre one full turn in the set
/// direction, then OnAnimationComplete hides it and waits again. It holds while the game is paused.
/// m_CenterObject and m_ArrowObject are children of the hint's object.
/// </summary>
public class HintAnimationOld : MonoBehaviour
{
	#region Declarations
	private const float PROMPT_DELAY = 3f;
	private const float ROTATION_SPEED = 180f;
	private const int FULL_TURN = 360;
	#endregion

	#region Members
	[SerializeField]
	protected GameObject m_ArrowObject = null;
	[SerializeField]
	protected GameObject m_CenterObject = null;
	protected int m_Angle = 0;
	protected bool m_StartAnimation = false;
	protected Vector3 m_StartingArrowPos = Vector3.zero;
	protected float m_NextInactivityPrompt = 0f;

	private RotateDirection m_Direction = RotateDirection.RIGHT;
	private bool m_ArrowRequired = true;
	private Vector3 m_CenterScale = Vector3.one;
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		if (m_CenterObject != null)
		{
			m_CenterScale = m_CenterObject.transform.localScale;
		}
	}

	protected virtual void Start()
	{
		Reset();
	}

	private void Update()
	{
		if (!m_StartAnimation || PauseManager.Instance.IsPaused || Time.time < m_NextInactivityPrompt)
		{
			return;
		}

		if (m_CenterObject != null)
		{
			m_CenterObject.SetActive(true);
		}
		if (m_ArrowObject != null)
		{
			m_ArrowObject.SetActive(m_ArrowRequired);
		}

		m_Angle += Math.Max(1, Mathf.FloorToInt(ROTATION_SPEED * Time.deltaTime));
		if (m_CenterObject != null)
		{
			// Clockwise is a negative turn about z.
			m_CenterObject.transform.localEulerAngles = new Vector3(0f, 0f, m_Direction == RotateDirection.RIGHT ? -m_Angle : m_Angle);
		}
		if (m_Angle >= FULL_TURN)
		{
			OnAnimationComplete();
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// Starts the turn now.
	/// </summary>
	public virtual void StartAnimation()
	{
		m_StartAnimation = true;
		m_NextInactivityPrompt = Time.time;
	}

	/// <summary>
	/// Hides the hint, turns the centre back and waits PROMPT_DELAY seconds before the next turn.
	/// </summary>
	public virtual void Reset()
	{
		HideItems();
		if (m_CenterObject != null)
		{
			m_CenterObject.transform.localEulerAngles = Vector3.zero;
		}
		m_Angle = 0;
		m_StartAnimation = true;
		m_NextInactivityPrompt = Time.time + PROMPT_DELAY;
	}

	/// <summary>
	/// Sets the way the centre turns; the arrow is mirrored to point that way.
	/// </summary>
	public virtual void SetDirection(RotateDirection direction)
	{
		m_Direction = direction;
		if (m_ArrowObject != null)
		{
			Vector3 scale = m_ArrowObject.transform.localScale;
			scale.x = Mathf.Abs(scale.x) * (direction == RotateDirection.RIGHT ? 1f : -1f);
			m_ArrowObject.transform.localScale = scale;
		}
	}

	/// <summary>
	/// Sizes the hint to that part of its full size, and says whether the arrow shows with it.
	/// </summary>
	public virtual void HintAdjuster(float fullPercent, bool arrowRequired = true)
	{
		m_ArrowRequired = arrowRequired;
		if (m_CenterObject != null)
		{
			m_CenterObject.transform.localScale = m_CenterScale * fullPercent;
		}
	}
	#endregion

	#region protected methods
	protected virtual void OnAnimationComplete()
	{
		Reset();
	}

	protected void HideItems()
	{
		if (m_ArrowObject != null)
		{
			m_ArrowObject.SetActive(false);
		}
		if (m_CenterObject != null)
		{
			m_CenterObject.SetActive(false);
		}
	}
	#endregion
}
