using UnityEngine;

/// <summary>
/// A window (its collider) over a content taller than it, which a touch scrolls up and down with the
/// finger: the content starts with its top at the window's top and goes up until its bottom reaches the
/// window's bottom.
/// </summary>
public class ScrollableView : MonoBehaviour, ITouchable
{
	#region Members
	public Transform m_Content = null;
	public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Lowest;

	private TouchableComponent m_TouchableComponent = null;
	private bool m_HasContentOrigin = false;
	private float m_ContentOriginY = 0.0f;
	private float m_MaxScroll = 0.0f;
	private float m_LastTouchY = 0.0f;
	#endregion

	#region MonoBehaviour
	protected virtual void Start()
	{
		Refresh();

		m_TouchableComponent = new TouchableComponent(this);
		m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
		m_TouchableComponent.getTouchHandler().m_swallowsTouches = true;
	}

	protected virtual void OnDestroy()
	{
		if (m_TouchableComponent != null)
		{
			m_TouchableComponent.UnregisterTouchComponent();
			m_TouchableComponent = null;
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// Measures the content again (the bounds of its colliders) against the window, and keeps the content
	/// within the new scroll range.
	/// </summary>
	public void Refresh()
	{
		if (m_Content == null)
		{
			return;
		}
		if (!m_HasContentOrigin)
		{
			m_HasContentOrigin = true;
			m_ContentOriginY = m_Content.localPosition.y;
		}

		float contentHeight = 0.0f;
		Collider[] contentColliders = m_Content.GetComponentsInChildren<Collider>();
		if (contentColliders.Length > 0)
		{
			float top = float.MinValue;
			float bottom = float.MaxValue;
			foreach (Collider contentCollider in contentColliders)
			{
				top = contentCollider.bounds.max.y > top ? contentCollider.bounds.max.y : top;
				bottom = contentCollider.bounds.min.y < bottom ? contentCollider.bounds.min.y : bottom;
			}
			contentHeight = top - bottom;
		}

		Collider window = GetComponent<Collider>();
		float windowHeight = window != null ? window.bounds.size.y : 0.0f;
		m_MaxScroll = contentHeight > windowHeight ? contentHeight - windowHeight : 0.0f;
		ScrollTo(m_Content.localPosition.y);
	}
	#endregion

	#region ITouchable implementation
	public bool OnTouchBegan(TouchEvent evt)
	{
		if (m_Content == null)
		{
			return false;
		}

		m_LastTouchY = ToWorld(evt.position).y;
		return true;
	}

	public void OnTouchMoved(TouchEvent evt)
	{
		float touchY = ToWorld(evt.position).y;
		ScrollTo(m_Content.localPosition.y + touchY - m_LastTouchY);
		m_LastTouchY = touchY;
	}

	public void OnTouchEnded(TouchEvent evt)
	{
	}
	#endregion

	#region private methods
	private void ScrollTo(float contentY)
	{
		Vector3 position = m_Content.localPosition;
		position.y = Mathf.Clamp(contentY, m_ContentOriginY, m_ContentOriginY + m_MaxScroll);
		m_Content.localPosition = position;
	}

	private Vector3 ToWorld(Vector2 screenPosition)
	{
		Camera camera = CameraManager.Instance.MainCamera;
		return camera != null ? camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0.0f)) : Vector3.zero;
	}
	#endregion
}
