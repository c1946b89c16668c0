using UnityEngine;

/// <summary>
/// The batter of a dessert baking in the oven: it rises while the oven stays in its OK zone and
/// its colour can fade to another one (burnt) and back.
/// </summary>
public class MoldInOven : MonoBehaviour
{
	#region Members
	/// <summary>
	/// The part that rises; its height grows from its start scale to m_MaxRiseScale times it.
	/// </summary>
	public Transform m_RisingPart;
	public float m_MaxRiseScale = 1.2f;
	/// <summary>
	/// The renderers whose colour SetColor fades.
	/// </summary>
	public Renderer[] m_Renderers = new Renderer[0];

	private Vector3 m_StartScale;
	private bool m_IsStartScaleKnown = false;
	private Color[] m_OriginalColors;
	private Color[] m_StartColors;
	private Color m_TargetColor;
	private float m_ColorChangeTime = 1.0f;
	private float m_ColorLerpT = 1.0f;
	#endregion

	#region MonoBehaviour
	protected virtual void Awake()
	{
		StoreOriginalColors();
	}

	protected virtual void Update()
	{
		if (PauseManager.Instance.IsPaused || m_ColorLerpT >= 1.0f)
		{
			return;
		}

		// Blends from the colours at SetColor to the target over the change time.
		m_ColorLerpT = m_ColorChangeTime > 0f ? m_ColorLerpT + Time.deltaTime / m_ColorChangeTime : 1.0f;
		for (int i = 0; i < m_Renderers.Length; i++)
		{
			if (m_Renderers[i] != null)
			{
				Color start = m_StartColors[i];
				float t = Mathf.Clamp01(m_ColorLerpT);
				m_Renderers[i].material.color = new Color(Mathf.Lerp(start.r, m_TargetColor.r, t), Mathf.Lerp(start.g, m_TargetColor.g, t),
				                                          Mathf.Lerp(start.b, m_TargetColor.b, t), Mathf.Lerp(start.a, m_TargetColor.a, t));
			}
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// Sets the rise, from 0 (as put in the oven) to 1 (fully risen).
	/// </summary>
	public void UpdateRise(float ratio)
	{
		if (m_RisingPart == null)
		{
			return;
		}

		if (!m_IsStartScaleKnown)
		{
			m_StartScale = m_RisingPart.localScale;
			m_IsStartScaleKnown = true;
		}

		float rise = Mathf.Lerp(1.0f, m_MaxRiseScale, ratio);
		m_RisingPart.localScale = new Vector3(m_StartScale.x, m_StartScale.y * rise, m_StartScale.z);
	}

	/// <summary>
	/// Back to not risen.
	/// </summary>
	public void Reset()
	{
		UpdateRise(0f);
	}

	public void SetColor(Color color, float time)
	{
		StoreOriginalColors();

		m_StartColors = new Color[m_Renderers.Length];
		for (int i = 0; i < m_Renderers.Length; i++)
		{
			m_StartColors[i] = m_Renderers[i] != null ? m_Renderers[i].material.color : color;
		}
		m_TargetColor = color;
		m_ColorChangeTime = time;
		m_ColorLerpT = 0f;
	}

	/// <summary>
	/// Stops a colour fade and gives the renderers their first colours back.
	/// </summary>
	public void ResetColor()
	{
		StoreOriginalColors();

		m_ColorLerpT = 1.0f;
		for (int i = 0; i < m_Renderers.Length; i++)
		{
			if (m_Renderers[i] != null)
			{
				m_Renderers[i].material.color = m_OriginalColors[i];
			}
		}
	}

	private void StoreOriginalColors()
	{
		if (m_OriginalColors == null)
		{
			m_OriginalColors = new Color[m_Renderers.Length];
			for (int i = 0; i < m_Renderers.Length; i++)
			{
				m_OriginalColors[i] = m_Renderers[i] != null ? m_Renderers[i].material.color : Color.white;
			}
		}
	}
	#endregion
}
