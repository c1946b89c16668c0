using UnityEngine;

/// <summary>
/// A text mesh kept within a width: a text wider than m_Bounds is scaled down until it fits.
/// </summary>
public class BoundedText : MonoBehaviour
{
	public TextMesh m_TextMesh = null;
	public Renderer m_Bounds = null;

	private bool m_HasBaseScale = false;
	private Vector3 m_BaseScale = Vector3.one;

	public void UpdateText(string text)
	{
		if (m_TextMesh == null)
		{
			m_TextMesh = GetComponentInChildren<TextMesh>();
		}
		if (m_TextMesh == null)
		{
			return;
		}

		Transform textTransform = m_TextMesh.transform;
		if (!m_HasBaseScale)
		{
			m_HasBaseScale = true;
			m_BaseScale = textTransform.localScale;
		}
		m_TextMesh.text = text;
		textTransform.localScale = m_BaseScale;

		Renderer textRenderer = m_TextMesh.GetComponent<Renderer>();
		if (m_Bounds != null && textRenderer != null)
		{
			float width = textRenderer.bounds.size.x;
			float maxWidth = m_Bounds.bounds.size.x;
			if (width > maxWidth && width > 0.0f)
			{
				textTransform.localScale = m_BaseScale * (maxWidth / width);
			}
		}
	}
}
