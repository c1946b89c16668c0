using UnityEngine;

/// <summary>
/// An ItemContainer whose entry can be dragged out of its list: a touch that moves more across the list
/// than along it drags the entry with the finger (DRAG is notified when it starts, and the entry is
/// selected); when the touch ends, DROP is notified with the entry where it was dropped, and the entry goes
/// back to its place in the list.
/// </summary>
public class DraggableItemContainer : ItemContainer
{
	#region Members
	private bool m_IsDragged = false;
	private Vector3 m_DraggingOffset = Vector3.zero;
	private Vector3 m_ListLocalPosition = Vector3.zero;
	#endregion

	#region member variables accessors
	public override bool IsDragged
	{
		get
		{
			return m_IsDragged;
		}
	}
	#endregion

	#region ITouchable implementation
	public override bool OnTouchBegan(TouchEvent evt)
	{
		m_IsDragged = false;
		Vector3 touchPosition = ToWorld(evt.position);
		m_DraggingOffset = transform.position - new Vector3(touchPosition.x, touchPosition.y, transform.position.z);
		return base.OnTouchBegan(evt);
	}

	public override void OnTouchMoved(TouchEvent evt)
	{
		base.OnTouchMoved(evt);

		if (!m_IsDragged && !m_IsTap && IsAcrossList(new Vector2(evt.position.x - m_TouchStartPosition.x, evt.position.y - m_TouchStartPosition.y)))
		{
			m_IsDragged = true;
			m_ListLocalPosition = transform.localPosition;
			if (m_Controller != null)
			{
				m_Controller.SelectItem(ScrollDataItem);
			}
			NotifyObservers(eItemTouch.DRAG);
		}

		if (m_IsDragged)
		{
			Vector3 touchPosition = ToWorld(evt.position);
			transform.position = new Vector3(touchPosition.x, touchPosition.y, transform.position.z) + m_DraggingOffset;
		}
	}

	public override void OnTouchEnded(TouchEvent evt)
	{
		if (!m_IsDragged)
		{
			base.OnTouchEnded(evt);
			return;
		}

		m_IsDragged = false;
		NotifyObservers(eItemTouch.DROP);
		transform.localPosition = m_ListLocalPosition;
	}
	#endregion

	#region private methods
	/// <summary>
	/// Whether a move goes more across the list's axis than along it (any move, out of a list).
	/// </summary>
	private bool IsAcrossList(Vector2 move)
	{
		Vector3 axis = m_Controller != null ? m_Controller.ScrollAxis : Vector3.zero;
		float along = move.x * axis.x + move.y * axis.y;
		return along * along <= (move.x * move.x + move.y * move.y) * 0.5f;
	}

	private Vector3 ToWorld(Vector2 screenPosition)
	{
		Camera camera = CameraManager.Instance.MainCamera;
		return camera != null ? camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0.0f)) : Vector3.zero;
	}
	#endregion
}
