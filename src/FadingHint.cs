using UnityEngine;

/// <summary>
/// Shows where something goes by fading a renderer in and out (its material's alpha between 0 and
/// m_MaxAlpha, once every m_FadePeriod seconds) from StartHint until StopHint, which gives the renderer
/// back the colour it had before. The target is this object's renderer when none is set. It holds while
/// the game is paused.
/// </summary>
public class FadingHint : MonoBehaviour
{
	#region Members
	public float m_FadePeriod = 1.5f;
	public float m_MaxAlpha = 1f;

	[SerializeField]
	private Renderer m_Target = null;
	private Color m_InitialColor;
	private bool m_IsFading = false;
	private float m_Time = 0f;
	#endregion

	#region member variables accessors
	public Renderer Target
	{
		set
		{
			m_Target = value;
		}
	}
	#endregion

	#region MonoBehaviour
	private void Update()
	{
		if (!m_IsFading || m_Target == null || PauseManager.Instance.IsPaused)
		{
			return;
		}

		m_Time += Time.deltaTime;
		Color color = m_Target.material.color;
		color.a = m_MaxAlpha * Mathf.PingPong(m_Time * 2f / m_FadePeriod, 1f);
		m_Target.material.color = color;
	}
	#endregion

	#region public methods
	public void StartHint()
	{
		if (m_Target == null)
		{
			m_Target = GetComponentInChildren<Renderer>();
		}
		if (m_Target == null || m_IsFading)
		{
			return;
		}

		m_InitialColor = m_Target.material.color;
		m_Time = 0f;
		m_IsFading = true;
	}

	public void StopHint()
	{
		if (m_IsFading && m_Target != null)
		{
			m_Target.material.color = m_InitialColor;
		}
		m_IsFading = false;
	}
	#endregion
}
