using UnityEngine;

/// <summary>
/// The item list of a tray: its ScrollItemController and the ScrollTouchController that scrolls it (found
/// below it, or made on it when the tray has none).
/// </summary>
public class TrayDataController : MonoBehaviour
{
	public ScrollItemController m_ScrollItemController = null;
	public ScrollTouchController m_ScrollTouchController = null;

	protected virtual void Awake()
	{
		if (m_ScrollItemController == null)
		{
			m_ScrollItemController = GetComponentInChildren<ScrollItemController>();
		}
		if (m_ScrollItemController == null)
		{
			m_ScrollItemController = gameObject.AddComponent<ScrollItemController>();
		}

		if (m_ScrollTouchController == null)
		{
			m_ScrollTouchController = GetComponentInChildren<ScrollTouchController>();
		}
		if (m_ScrollTouchController == null)
		{
			m_ScrollTouchController = gameObject.AddComponent<ScrollTouchController>();
		}
	}
}
