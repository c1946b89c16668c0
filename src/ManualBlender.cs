using UnityEngine;

/// <summary>
/// A blender worked by hand: each tap on the base gives the blades a push that wears off; blending
/// stops when no tap has come for a while.
/// </summary>
public class ManualBlender : BlenderBase, ITouchable
{
	#region Members
	/// <summary>
	/// Speed a tap adds, speed lost per second, and seconds without a tap after which blending stops.
	/// </summary>
	protected const float TAP_SPEED_IMPULSE = 0.35f;
	protected const float SPEED_DECAY_PER_SECOND = 0.5f;
	protected const float TAP_TIME_OUT = 0.75f;

	public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Lowest;

	protected TouchableComponent m_TouchableComponent;
	protected float m_LastTapTime = 0f;
	#endregion

	#region MonoBehaviour
	protected override void Start()
	{
		base.Start();

		m_TouchableComponent = new TouchableComponent(this);
		m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
	}

	protected override void Update()
	{
		base.Update();

		if (PauseManager.Instance.IsPaused || !m_IsBlending)
		{
			return;
		}

		m_BlendingSpeed = Mathf.Clamp01(m_BlendingSpeed - SPEED_DECAY_PER_SECOND * Time.deltaTime);
		if (Time.time - m_LastTapTime > TAP_TIME_OUT)
		{
			OnStopBlend();
		}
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

	#region BlenderBase
	protected override void OnBlend()
	{
		base.OnBlend();

		if (m_IsBlending)
		{
			m_BlendingSpeed = Mathf.Clamp01(m_BlendingSpeed + TAP_SPEED_IMPULSE);
			m_LastTapTime = Time.time;
		}
	}
	#endregion

	#region ITouchable
	/// <summary>
	/// A tap on the enabled base blends.
	/// </summary>
	public virtual bool OnTouchBegan(TouchEvent evt)
	{
		if (!m_IsEnabled)
		{
			return false;
		}

		OnBlend();
		return true;
	}

	public virtual void OnTouchMoved(TouchEvent evt)
	{
	}

	public virtual void OnTouchEnded(TouchEvent evt)
	{
	}
	#endregion
}
