using UnityEngine;

/// <summary>
/// Lets the player move a sticker with a finger while m_IsEnabled: a touch on it is claimed and drags it
/// in x and y, keeping the offset between the finger and the sticker. ClearTouches lets go of the touch in
/// progress. The sticker's collider tells which touches fall on it.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class TransformableController : MonoBehaviour, ITouchable
{
	#region Members
	public bool m_IsEnabled = true;

	private TouchHandler m_TouchHandler = null;
	private Vector3 m_DraggingOffset = Vector3.zero;
	#endregion

	#region MonoBehaviour
	private void OnEnable()
	{
		if (m_TouchHandler == null)
		{
			m_TouchHandler = new TouchHandler(this, TouchHandler.Priority.Medium);
			m_TouchHandler.m_swallowsTouches = true;
			m_TouchHandler.m_HandleMultipleTouch = false;
		}
		TouchManager.Instance.AddHandler(m_TouchHandler);
	}

	private void OnDisable()
	{
		if (!TouchManager.IsInstanceNull)
		{
			TouchManager.Instance.RemoveHandler(m_TouchHandler);
		}
	}
	#endregion

	#region public methods
	public void ClearTouches()
	{
		if (m_TouchHandler != null)
		{
			m_TouchHandler.CancelAllTouches();
		}
	}
	#endregion

	#region ITouchable
	public bool OnTouchBegan(TouchEvent evt)
	{
		if (!m_IsEnabled)
		{
			return false;
		}

		m_DraggingOffset = transform.position - TouchToWorld(evt);
		return true;
	}

	public void OnTouchMoved(TouchEvent evt)
	{
		if (m_IsEnabled)
		{
			transform.position = TouchToWorld(evt) + m_DraggingOffset;
		}
	}

	public void OnTouchEnded(TouchEvent evt)
	{
	}
	#endregion

	#region private methods
	/// <summary>
	/// The touch in world space, at the sticker's depth.
	/// </summary>
	private Vector3 TouchToWorld(TouchEvent evt)
	{
		Vector3 touchPosition = CameraManager.Instance.MainCamera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0f));
		return new Vector3(touchPosition.x, touchPosition.y, transform.position.z);
	}
	#endregion
}
