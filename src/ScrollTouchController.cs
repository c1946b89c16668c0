using UnityEngine;

/// <summary>
/// The touch area of a scroll list (its BoxCollider): a touch on it scrolls the list of its
/// ScrollItemController with the finger, along the list's axis, and the list snaps to an entry when the
/// touch ends. It notifies its observers of the touch with TouchableComponentState values. An empty list
/// takes no touch, and the list stays still while one of its entries is dragged out of it.
/// </summary>
public class ScrollTouchController : Subject, ITouchable
{
	#region Members
	public ScrollItemController m_ScrollItemController = null;
	public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Lowest;

	private TouchableComponent m_TouchableComponent = null;
	private Vector3 m_LastTouchPosition = Vector3.zero;
	#endregion

	#region MonoBehaviour
	protected virtual void Awake()
	{
		if (m_ScrollItemController == null)
		{
			m_ScrollItemController = GetComponentInParent<ScrollItemController>();
		}
		if (m_ScrollItemController == null)
		{
			m_ScrollItemController = GetComponentInChildren<ScrollItemController>();
		}
		if (GetComponent<Collider>() == null)
		{
			gameObject.AddComponent<BoxCollider>();
		}
	}

	protected virtual void Start()
	{
		m_TouchableComponent = new TouchableComponent(this);
		m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
		m_TouchableComponent.getTouchHandler().m_swallowsTouches = true;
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

	#region ITouchable implementation
	public bool OnTouchBegan(TouchEvent evt)
	{
		if (m_ScrollItemController == null || m_ScrollItemController.ScrollItemContainers.Count == 0)
		{
			return false;
		}

		m_ScrollItemController.StopScrolling();
		m_LastTouchPosition = ToListSpace(evt.position);
		NotifyObservers(TouchableComponent.TouchableComponentState.TouchBegan);
		return true;
	}

	public void OnTouchMoved(TouchEvent evt)
	{
		Vector3 touchPosition = ToListSpace(evt.position);
		if (!m_ScrollItemController.IsItemDragged)
		{
			Vector3 move = touchPosition - m_LastTouchPosition;
			Vector3 axis = m_ScrollItemController.ScrollAxis;
			m_ScrollItemController.ScrollBy(move.x * axis.x + move.y * axis.y + move.z * axis.z);
		}
		m_LastTouchPosition = touchPosition;
		NotifyObservers(TouchableComponent.TouchableComponentState.TouchMoved);
	}

	public void OnTouchEnded(TouchEvent evt)
	{
		m_ScrollItemController.SnapToNearestItem();
		NotifyObservers(TouchableComponent.TouchableComponentState.TouchEnded);
	}
	#endregion

	#region private methods
	/// <summary>
	/// The touch in the local space of the list's parent, where the list moves.
	/// </summary>
	private Vector3 ToListSpace(Vector2 screenPosition)
	{
		Camera camera = CameraManager.Instance.MainCamera;
		Vector3 world = camera != null ? camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0.0f)) : Vector3.zero;
		Transform listParent = m_ScrollItemController.ScrollData.transform.parent;
		return listParent != null ? listParent.InverseTransformPoint(world) : world;
	}
	#endregion
}
