using UnityEngine;

/// <summary>
/// A TouchableComponent that also drags the touchable's transform with the finger: the object keeps its
/// offset from the touch and its z, and moves along both axes or along x only. The object is moved before
/// the touchable is told of the move, so the touchable may still correct the position.
/// </summary>
public class DraggableComponent : TouchableComponent, ITouchable
{
	#region Declarations
	public enum eDragAxis
	{
		XY_AXIS,
		X_AXIS,
	}
	#endregion

	#region Members
	private Camera m_Camera = null;
	private eDragAxis m_Axis = eDragAxis.XY_AXIS;
	private Vector3 m_DraggingOffset = Vector3.zero;
	#endregion

	/// <summary>
	/// Drags through the main camera.
	/// </summary>
	public DraggableComponent(ITouchable touchable) : base(touchable)
	{
	}

	/// <summary>
	/// Drags through the given camera (the main camera when it is null).
	/// </summary>
	public DraggableComponent(ITouchable touchable, Camera camera) : base(touchable)
	{
		m_Camera = camera;
	}

	#region member variables accessors
	public eDragAxis Axis
	{
		set
		{
			m_Axis = value;
		}
	}
	#endregion

	#region ITouchable implementation
	public bool OnTouchBegan(TouchEvent evt)
	{
		if (!m_Touchable.OnTouchBegan(evt))
		{
			return false;
		}

		Transform dragged = DraggedTransform;
		if (dragged != null)
		{
			Vector3 touchPosition = ToWorld(evt.position);
			m_DraggingOffset = dragged.position - new Vector3(touchPosition.x, touchPosition.y, dragged.position.z);
		}
		return true;
	}

	public void OnTouchMoved(TouchEvent evt)
	{
		Transform dragged = DraggedTransform;
		if (dragged != null)
		{
			Vector3 touchPosition = ToWorld(evt.position);
			Vector3 position = dragged.position;
			position.x = touchPosition.x + m_DraggingOffset.x;
			if (m_Axis == eDragAxis.XY_AXIS)
			{
				position.y = touchPosition.y + m_DraggingOffset.y;
			}
			dragged.position = position;
		}
		m_Touchable.OnTouchMoved(evt);
	}

	public void OnTouchEnded(TouchEvent evt)
	{
		m_Touchable.OnTouchEnded(evt);
	}
	#endregion

	#region private methods
	protected override TouchHandler CreateTouchHandler(TouchHandler.Priority priority)
	{
		return new TouchHandler(this, priority, m_Touchable);
	}

	private Transform DraggedTransform
	{
		get
		{
			Component component = m_Touchable as Component;
			return component != null ? component.transform : null;
		}
	}

	private Vector3 ToWorld(Vector2 screenPosition)
	{
		Camera camera = m_Camera != null ? m_Camera : CameraManager.Instance.MainCamera;
		return camera != null ? camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0.0f)) : Vector3.zero;
	}
	#endregion
}
