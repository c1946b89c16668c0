using UnityEngine;

/// <summary>
/// One volume of a mixture (liquid, powder, mixed powder): its fill ratio scales its visual from
/// nothing (0, hidden) to its full size (1); a mixed volume shows the mixed content.
/// </summary>
public class Volume : MonoBehaviour
{
	#region Members
	/// <summary>
	/// The visual of the volume; its centre is where the mixing tool turns.
	/// </summary>
	public Transform m_Volume;

	[SerializeField] protected float m_Ratio = 0f;
	[SerializeField] protected bool m_IsMixedVolume = false;

	private Vector3 m_FullScale;
	private bool m_IsFullScaleKnown = false;
	#endregion

	#region Accessors
	public float Ratio
	{
		get { return m_Ratio; }
		set
		{
			m_Ratio = Mathf.Clamp01(value);
			ApplyScale(m_Ratio);
		}
	}

	public bool IsMixedVolume
	{
		get { return m_IsMixedVolume; }
		set { m_IsMixedVolume = value; }
	}
	#endregion

	#region Methods
	/// <summary>
	/// Scales the visual to the factor of its full size in x and y (the full size being its scale
	/// when first asked) and hides its renderers at zero.
	/// </summary>
	protected void ApplyScale(float factor)
	{
		if (m_Volume == null)
		{
			return;
		}

		if (!m_IsFullScaleKnown)
		{
			m_FullScale = m_Volume.localScale;
			m_IsFullScaleKnown = true;
		}

		m_Volume.localScale = new Vector3(m_FullScale.x * factor, m_FullScale.y * factor, m_FullScale.z);
		foreach (Renderer volumeRenderer in m_Volume.gameObject.GetComponentsInChildren<Renderer>())
		{
			volumeRenderer.enabled = factor > 0f;
		}
	}
	#endregion
}
