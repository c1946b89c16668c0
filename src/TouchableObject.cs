/*
 * Base for objects that react to touch. Start registers a TouchableComponent with the configured
 * priority and swallow setting, and OnDestroy unregisters it. On touch began, the gap between the
 * object and the touch point in world space is stored. On touch moved, a draggable object is
 * placed at the touch plus that gap, so it keeps the point where it was grabbed. Each phase
 * records the delta time and the position, then notifies observers with the matching
 * TouchableComponentState.
 */
using UnityEngine;

public class TouchableObject : Subject, ITouchable
{
	protected TouchableComponent m_TouchableComponent;
	[SerializeField]
	protected bool m_IsUniqueSelectableObject = false;
	
	protected float m_DeltaTime = 0.0f;
	[SerializeField]
	protected bool m_IsActive = true;
	[SerializeField]
	protected TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Medium;
	[SerializeField]
	protected bool m_SwallowTouches = true;
	protected Vector3 m_DraggingOffset = Vector3.zero;
	[SerializeField]
	protected bool m_IsDraggable = true;
	protected Vector3 m_LastTouchWorldPosition = Vector3.zero;

	#region member variables accessors
	public bool IsActive
	{
		get
		{
			return m_IsActive;
		}
		set
		{
			// The setter also turns the Collider on or off, so the object needs a Collider
			// component.
			GetComponent<Collider>().enabled = value;
			m_IsActive = value;
		}
	}
	
	public bool IsUniqueSelectable
	{
		get
		{
			return m_IsUniqueSelectableObject;
		}
	}
	
	public float DeltaTime
	{
		get
		{
			return m_DeltaTime;
		}
	}
	
	public Vector3 LastTouchWorldPosition
	{
		get
		{
			return m_LastTouchWorldPosition;
		}
	}
	
	public Vector3 DraggingOffset
	{
		get
		{
			return m_DraggingOffset;
		}
	}
	
	public bool IsDraggable
	{
		get
		{
			return m_IsDraggable;
		}
		set
		{
			m_IsDraggable = value;
		}
	}
	
	public TouchHandler.Priority TouchPriority
	{
		get
		{
			return m_TouchPriority;
		}
	}
	#endregion

	#region init
	protected virtual void Start()
	{
		RegisterTouchableComponent();
	}
	#endregion
	
	#region destroy
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		UnregisterTouchableComponent();
	}
	#endregion
	
	#region private methods
	private void RegisterTouchableComponent()
	{
		m_TouchableComponent = new TouchableComponent(this);
		m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
		m_TouchableComponent.getTouchHandler().m_swallowsTouches = m_SwallowTouches;
	}
	
	private void UnregisterTouchableComponent()
	{
		if(null != m_TouchableComponent)
		{
			m_TouchableComponent.UnregisterTouchComponent();
			m_TouchableComponent = null;
		}
	}
	#endregion

	#region ITouchable implementation
	public virtual bool OnTouchBegan(TouchEvent evt)
	{
		if(!IsActive)
		{
			// An inactive object declines the touch and notifies no observer.
			return false;
		}
		
		Vector3 touchPosition = CameraManager.Instance.MainCamera.ScreenToWorldPoint(new Vector3(evt.position.x,evt.position.y,0.0f));
		// The offset keeps the object's own depth, so its z is zero. An object at (2,1) touched at
		// (1.5,1) gets an offset of (0.5,0), and dragging the touch to (3,2) puts it at (3.5,2).
		m_DraggingOffset = transform.position - new Vector3(touchPosition.x,touchPosition.y, transform.position.z);
		m_DeltaTime = 0.0f;
		m_LastTouchWorldPosition = touchPosition;
		NotifyObservers(TouchableComponent.TouchableComponentState.TouchBegan);
		return true;
	}
	
	public virtual void OnTouchMoved(TouchEvent evt)
	{
		// Events with zero or negative delta time are dropped entirely: the object does not move
		// and observers are not notified.
		if(evt.deltaTime <= 0.0f)
		{
			return;
		}
		
		Vector3 touchPosition = CameraManager.Instance.MainCamera.ScreenToWorldPoint(new Vector3(evt.position.x,evt.position.y,0.0f));
		if(m_IsDraggable)
		{
			transform.position = new Vector3(touchPosition.x,touchPosition.y, transform.position.z) + m_DraggingOffset;
		}
		m_DeltaTime = evt.deltaTime;
		m_LastTouchWorldPosition = touchPosition;
		NotifyObservers(TouchableComponent.TouchableComponentState.TouchMoved);
	}
	
	public virtual void OnTouchEnded(TouchEvent evt)
	{
		// Touch end neither moves the object nor updates the last touch position.
		m_DeltaTime = evt.deltaTime;
		NotifyObservers(TouchableComponent.TouchableComponentState.TouchEnded);
	}
	#endregion
}
