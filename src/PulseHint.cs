using UnityEngine;

/// <summary>
/// Pulses its object's scale to draw the eye: each pulse grows it to m_PulseScale times its rest scale
/// and back in m_PulseDuration, then it rests m_DelayBetweenPulses, from StartPulsing until StopPulsing.
/// StartPulsing(false) goes on from where a StopPulsing(false, false) left the pulse; StopPulsing puts the
/// rest scale back unless told not to.
/// </summary>
public class PulseHint : MonoBehaviour
{
	#region Members
	public float m_PulseScale = 1.15f;
	public float m_PulseDuration = 0.8f;
	public float m_DelayBetweenPulses = 0f;

	protected Vector3 m_RestScale = Vector3.one;
	protected bool m_IsPulsing = false;
	protected float m_CycleTime = 0f;
	#endregion

	#region MonoBehaviour
	protected virtual void Awake()
	{
		m_RestScale = transform.localScale;
	}

	private void Update()
	{
		if (!m_IsPulsing)
		{
			return;
		}

		m_CycleTime += Time.deltaTime;
		float time = m_CycleTime % (m_PulseDuration + m_DelayBetweenPulses);
		float pulse = time < m_PulseDuration ? Mathf.Sin(time / m_PulseDuration * 180f * Mathf.Deg2Rad) : 0f;
		transform.localScale = m_RestScale * (1f + (m_PulseScale - 1f) * pulse);
	}
	#endregion

	#region public methods
	/// <summary>
	/// Starts pulsing; restart begins a new pulse from the rest scale, otherwise the pulse goes on where it
	/// was left.
	/// </summary>
	public void StartPulsing(bool restart = true)
	{
		if (restart)
		{
			m_CycleTime = 0f;
			transform.localScale = m_RestScale;
		}
		m_IsPulsing = true;
	}

	/// <summary>
	/// Stops pulsing; restoreScale puts the rest scale back, resetPulse makes the next start begin a new
	/// pulse.
	/// </summary>
	public void StopPulsing(bool restoreScale = true, bool resetPulse = true)
	{
		m_IsPulsing = false;
		if (restoreScale)
		{
			transform.localScale = m_RestScale;
		}
		if (resetPulse)
		{
			m_CycleTime = 0f;
		}
	}
	#endregion
}
