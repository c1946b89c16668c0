using UnityEngine;

/// <summary>
/// The touch area of one entry of a scroll list. A touch that ends without having moved is a tap: the entry
/// is selected in its list and the container notifies its observers (TrayController, ItemManager) with
/// eItemTouch.TAP. It does not swallow touches, so its list can still be scrolled from it.
/// </summary>
public class ItemContainer : Subject, ITouchable
{
	#region Declarations
	/// <summary>
	/// What the container notifies: a tap, the start of a drag, the drop that ends it.
	/// </summary>
	public enum eItemTouch
	{
		TAP,
		DRAG,
		DROP,
	}

	/// <summary>
	/// Pixels a touch may move and still be a tap.
	/// </summary>
	protected const float TAP_MAX_DISTANCE = 10.0f;
	#endregion

	#region Members
	public string m_ItemId = string.Empty;
	public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Medium;

	protected ScrollItemController m_Controller = null;
	protected Vector2 m_TouchStartPosition = Vector2.zero;
	protected bool m_IsTap = false;

	private ScrollDataItem m_ScrollDataItem = null;
	private TouchableComponent m_TouchableComponent = null;
	#endregion

	#region member variables accessors
	/// <summary>
	/// The entry held by this container: the ScrollDataItem on it or below it.
	/// </summary>
	public ScrollDataItem ScrollDataItem
	{
		get
		{
			if (m_ScrollDataItem == null)
			{
				m_ScrollDataItem = GetComponentInChildren<ScrollDataItem>();
			}
			return m_ScrollDataItem;
		}
	}

	/// <summary>
	/// Whether the entry is being dragged out of its list.
	/// </summary>
	public virtual bool IsDragged
	{
		get
		{
			return false;
		}
	}
	#endregion

	#region MonoBehaviour
	protected virtual void Start()
	{
		if (GetComponent<Collider>() == null)
		{
			gameObject.AddComponent<BoxCollider>();
		}

		m_TouchableComponent = new TouchableComponent(this);
		m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
		m_TouchableComponent.getTouchHandler().m_swallowsTouches = false;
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

	#region public methods
	/// <summary>
	/// Called by the ScrollItemController that lists the entry; the container takes the entry's id when it
	/// has none.
	/// </summary>
	public void SetController(ScrollItemController controller, ScrollDataItem item)
	{
		m_Controller = controller;
		m_ScrollDataItem = item;
		if (string.IsNullOrEmpty(m_ItemId))
		{
			m_ItemId = item.m_ItemId;
		}
	}
	#endregion

	#region ITouchable implementation
	public virtual bool OnTouchBegan(TouchEvent evt)
	{
		m_TouchStartPosition = evt.position;
		m_IsTap = true;
		return true;
	}

	public virtual void OnTouchMoved(TouchEvent evt)
	{
		if (Vector2.Distance(evt.position, m_TouchStartPosition) > TAP_MAX_DISTANCE)
		{
			m_IsTap = false;
		}
	}

	public virtual void OnTouchEnded(TouchEvent evt)
	{
		if (!m_IsTap)
		{
			return;
		}

		m_IsTap = false;
		if (m_Controller != null)
		{
			m_Controller.SelectItem(ScrollDataItem);
		}
		NotifyObservers(eItemTouch.TAP);
	}
	#endregion
}
