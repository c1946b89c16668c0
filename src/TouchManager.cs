using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the touch (or mouse) from Input each frame and hands its began, moved and ended events to the
/// registered TouchHandlers.
/// A new touch is offered to the handlers from the highest priority down (in registration order within a
/// priority): to each one whose touchable has a collider containing the touch (in x and y, through the main
/// camera) or has no collider at all. A handler whose touchable returns true from OnTouchBegan claims the
/// touch and then gets its moves and its end; a swallowing handler that claims it stops it from going down to
/// lower handlers. Handlers whose touchable was destroyed are skipped and dropped.
/// </summary>
public class TouchManager : SingletonBehaviour<TouchManager>
{
	private List<TouchHandler> m_Handlers = new List<TouchHandler>();	// highest priority first

	private bool m_IsTouching = false;			// the finger is down
	private bool m_IsTouchCancelled = false;	// the touch in progress was cancelled; ignored until lifted
	private int m_TouchId = 0;					// id of the touch in progress, new for each press
	private Vector2 m_LastPosition = Vector2.zero;
	private float m_LastEventTime = 0.0f;

	#region public methods
	/// <summary>
	/// Registers a handler: it is offered the touches that begin from now on. A handler already registered
	/// is not added twice.
	/// </summary>
	public void AddHandler(TouchHandler handler)
	{
		if (handler == null || m_Handlers.Contains(handler))
		{
			return;
		}

		// Inserted after the handlers of the same or a higher priority, so equal priorities keep their
		// registration order.
		int index = 0;
		while (index < m_Handlers.Count && m_Handlers[index].TouchPriority >= handler.TouchPriority)
		{
			index++;
		}
		m_Handlers.Insert(index, handler);
	}

	/// <summary>
	/// Unregisters a handler: it gets no more touch events, not even the end of a touch it claimed.
	/// </summary>
	public void RemoveHandler(TouchHandler handler)
	{
		if (handler != null && m_Handlers.Remove(handler))
		{
			handler.CancelAllTouches();
		}
	}

	/// <summary>
	/// Ends the touches in progress without calling any touchable again: the finger still down sends no
	/// more moves and no end, and a new touch begins only with the next press.
	/// </summary>
	public void CancelAllTouches()
	{
		foreach (TouchHandler handler in m_Handlers)
		{
			handler.CancelAllTouches();
		}

		if (m_IsTouching)
		{
			m_IsTouchCancelled = true;
		}
	}
	#endregion

	#region update
	protected virtual void Update()
	{
		m_Handlers.RemoveAll(handler => handler.IsTouchableDestroyed);

		bool isPressed = Input.GetMouseButton(0);
		Vector2 position = Input.mousePosition;

		if (isPressed && !m_IsTouching)
		{
			OnTouchBegan(position);
		}
		else if (isPressed && m_IsTouching)
		{
			if (!m_IsTouchCancelled && (position.x != m_LastPosition.x || position.y != m_LastPosition.y))
			{
				OnTouchMoved(position);
			}
		}
		else if (!isPressed && m_IsTouching)
		{
			OnTouchEnded(position);
		}
	}
	#endregion

	#region private methods
	private void OnTouchBegan(Vector2 position)
	{
		m_IsTouching = true;
		m_IsTouchCancelled = false;
		m_TouchId++;
		m_LastPosition = position;
		m_LastEventTime = Time.time;

		int touchId = m_TouchId;
		TouchEvent evt = new TouchEvent(position, 0.0f);
		Camera camera = CameraManager.Instance.MainCamera;
		Vector3 worldPoint = camera != null ? camera.ScreenToWorldPoint(new Vector3(position.x, position.y, 0.0f)) : Vector3.zero;

		foreach (TouchHandler handler in m_Handlers.ToArray())
		{
			// A touchable may cancel the touch, or unregister or destroy a handler, from its callback.
			if (m_IsTouchCancelled || touchId != m_TouchId)
			{
				return;
			}
			if (!m_Handlers.Contains(handler) || handler.IsTouchableDestroyed || !handler.CanClaimTouch)
			{
				continue;
			}
			if (!IsTouchOnHandler(handler, camera != null, worldPoint))
			{
				continue;
			}

			int cancelCount = handler.CancelCount;
			bool isClaimed = handler.Touchable.OnTouchBegan(evt);
			if (!isClaimed || m_IsTouchCancelled || touchId != m_TouchId || handler.CancelCount != cancelCount || !m_Handlers.Contains(handler))
			{
				continue;
			}

			handler.ClaimTouch(touchId);
			if (handler.m_swallowsTouches)
			{
				return;
			}
		}
	}

	private void OnTouchMoved(Vector2 position)
	{
		TouchEvent evt = new TouchEvent(position, Time.time - m_LastEventTime);
		m_LastPosition = position;
		m_LastEventTime = Time.time;

		int touchId = m_TouchId;
		foreach (TouchHandler handler in m_Handlers.ToArray())
		{
			if (m_IsTouchCancelled || touchId != m_TouchId)
			{
				return;
			}
			if (handler.OwnsTouch(touchId) && m_Handlers.Contains(handler) && !handler.IsTouchableDestroyed)
			{
				handler.Touchable.OnTouchMoved(evt);
			}
		}
	}

	private void OnTouchEnded(Vector2 position)
	{
		TouchEvent evt = new TouchEvent(position, Time.time - m_LastEventTime);
		int touchId = m_TouchId;
		m_IsTouching = false;
		m_IsTouchCancelled = false;
		m_LastPosition = position;
		m_LastEventTime = Time.time;

		foreach (TouchHandler handler in m_Handlers.ToArray())
		{
			if (!handler.OwnsTouch(touchId))
			{
				continue;
			}
			// Released before the call, so a touchable that cancels or unregisters from its callback
			// leaves nothing behind.
			handler.ReleaseTouch(touchId);
			if (m_Handlers.Contains(handler) && !handler.IsTouchableDestroyed)
			{
				handler.Touchable.OnTouchEnded(evt);
			}
		}
	}

	/// <summary>
	/// Whether a new touch lands on the handler's touched object: an object that is not a Component, or whose
	/// GameObject has no Collider, takes every touch; one with a collider takes the touches whose world point
	/// lies within the collider's bounds in x and y, and none while the collider is disabled or its
	/// GameObject inactive.
	/// </summary>
	private bool IsTouchOnHandler(TouchHandler handler, bool hasCamera, Vector3 worldPoint)
	{
		Component touchableComponent = handler.Target as Component;
		if (touchableComponent == null)
		{
			return true;
		}
		if (!touchableComponent.gameObject.activeInHierarchy)
		{
			return false;
		}

		Collider touchCollider = touchableComponent.GetComponent<Collider>();
		if (touchCollider == null)
		{
			return true;
		}
		if (!touchCollider.enabled || !hasCamera)
		{
			return false;
		}

		Bounds bounds = touchCollider.bounds;
		return worldPoint.x >= bounds.min.x && worldPoint.x <= bounds.max.x && worldPoint.y >= bounds.min.y && worldPoint.y <= bounds.max.y;
	}
	#endregion
}
