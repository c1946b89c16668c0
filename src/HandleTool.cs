using UnityEngine;

/// <summary>
/// Draggable tool that moves a handle over a HandleCanvas and starts or stops painting with the
/// touch.
/// </summary>
public abstract class HandleTool : SubjectObserver, ITouchable
{
	public bool m_SwallowsTouches;
	public float m_TiltAngle;

	protected HandleCanvas m_Canvas;
	protected DraggableComponent m_DraggableComponent;
	protected bool m_IsEnabled = false;

	public TouchHandler.Priority 
		m_TouchPriority = TouchHandler.Priority.Lowest;

	public bool IsEnabled
	{
		get
		{
			return m_IsEnabled;
		}
		set
		{
			m_IsEnabled = value;

			if(!m_IsEnabled && m_DraggableComponent != null)
			{
				// Disabling cancels touches in progress and releases them (a cancelled touch sends no
				// end), so a drag cannot go on painting.
				m_DraggableComponent.getTouchHandler().CancelAllTouches();
				OnTouchEnded(null);
			}
		}
	}

	protected override void Start()
	{
		base.Start();

		m_DraggableComponent = new DraggableComponent(this);
		m_DraggableComponent.RegisterTouchComponent(m_TouchPriority);
		m_DraggableComponent.getTouchHandler().m_swallowsTouches = m_SwallowsTouches;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_DraggableComponent != null)
		{
			m_DraggableComponent.UnregisterTouchComponent();
		}
	}


	public virtual void OnBegan()
	{
	}

	/// <summary>
	/// Called when handle is not moved.
	/// </summary>
	/// <returns><c>true</c> if texture should be updated.</returns>
	public virtual bool OnIdle()
	{
		return false;
	}

	/// <summary>
	/// Called when handle has moved.
	/// </summary>
	/// <returns><c>true</c> if texture should be updated.</returns>
	public virtual bool OnMoved()
	{
		return true;
	}

	public virtual void OnEnded()
	{
	}

	public bool OnTouchBegan(TouchEvent evt)
	{
		if(m_Canvas == null || !m_IsEnabled)
		{
			return false;
		}

		// Returning true claims the touch; a missing canvas or disabled tool refuses it.
		m_Canvas.Enable();
		return true;
	}

	public void OnTouchMoved(TouchEvent evt)
	{
		if(m_Canvas.collider != null)
		{
			// The tool is moved onto the canvas plane before it is limited to the collider.
			Vector3 calculatedPos = new Vector3(transform.position.x, transform.position.y, m_Canvas.transform.position.z);
			CapsuleCollider capsuleCollider = m_Canvas.collider as CapsuleCollider;
			if (capsuleCollider != null)
			{
				
				RaycastHit hitInfo = new RaycastHit();
				Vector3 direction = capsuleCollider.bounds.center - calculatedPos;
				Ray testRay = new Ray(calculatedPos, direction.normalized);
				// The ray runs toward the capsule centre, and a hit puts the tool on the surface;
				// a point already inside gets no hit and stays put.
				if (capsuleCollider.Raycast(testRay, out hitInfo, direction.magnitude))
				{
					calculatedPos = hitInfo.point;
				}

			}
			else 
			{
				calculatedPos = m_Canvas.collider.ClosestPointOnBounds(calculatedPos);
			}
			// The tool's own depth is restored so only x and y follow the canvas.
			calculatedPos.z = transform.position.z;
			transform.position = calculatedPos;
		}
	}

	public void OnTouchEnded(TouchEvent evt)
	{
		if(m_Canvas != null)
		{
			m_Canvas.Disable();
		}
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// Touches are cancelled and released on pause so a drag does not stay active after resume.
			m_DraggableComponent.getTouchHandler().CancelAllTouches();
			OnTouchEnded(null);
		}
	}
}
