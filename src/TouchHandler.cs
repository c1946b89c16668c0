using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registration of an ITouchable with the TouchManager: its priority (higher priorities are offered a touch
/// first), whether it swallows the touches it claims, and the touches it claimed and still follows.
/// </summary>
public class TouchHandler
{
	/// <summary>
	/// Order in which the handlers are offered a new touch: higher values first.
	/// </summary>
	public enum Priority
	{
		Lowest = 0,
		Medium = 1
	}

	/// <summary>
	/// A touch that this handler claims goes no further down to the handlers of lower priority.
	/// </summary>
	public bool m_swallowsTouches = false;
	/// <summary>
	/// Whether the handler may follow several touches at once; when false it refuses a new touch while it
	/// follows one.
	/// </summary>
	public bool m_HandleMultipleTouch = true;

	private ITouchable m_Touchable;
	private ITouchable m_Target;
	private Priority m_Priority;
	private List<int> m_Touches = new List<int>();
	private int m_CancelCount = 0;

	public TouchHandler(ITouchable touchable, Priority priority) : this(touchable, priority, touchable)
	{
	}

	/// <summary>
	/// A handler whose touch events go to a touchable that acts for the touched object, the target (as a
	/// DraggableComponent acts for the object it drags): the target's collider is the touch area, and the
	/// handler ends when the target is destroyed.
	/// </summary>
	public TouchHandler(ITouchable touchable, Priority priority, ITouchable target)
	{
		m_Touchable = touchable;
		m_Target = target;
		m_Priority = priority;
	}

	#region member variables accessors
	public ITouchable Touchable
	{
		get
		{
			return m_Touchable;
		}
	}

	/// <summary>
	/// The touched object: the touchable itself, or the object a touchable acts for.
	/// </summary>
	public ITouchable Target
	{
		get
		{
			return m_Target;
		}
	}

	public Priority TouchPriority
	{
		get
		{
			return m_Priority;
		}
	}

	/// <summary>
	/// Whether the touched object is gone: null, or an engine object that was destroyed.
	/// </summary>
	public bool IsTouchableDestroyed
	{
		get
		{
			Object touchableObject = m_Target as Object;
			return m_Target == null || (!ReferenceEquals(touchableObject, null) && touchableObject == null);
		}
	}

	/// <summary>
	/// Whether the handler may claim one more touch.
	/// </summary>
	public bool CanClaimTouch
	{
		get
		{
			return m_HandleMultipleTouch || m_Touches.Count == 0;
		}
	}

	/// <summary>
	/// Counts the cancellations, so the TouchManager can tell that a handler was cancelled while it was being
	/// offered a touch.
	/// </summary>
	public int CancelCount
	{
		get
		{
			return m_CancelCount;
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// Ends the touches this handler follows, without calling its touchable again: the finger still down
	/// sends it no more moves and no end.
	/// </summary>
	public void CancelAllTouches()
	{
		m_Touches.Clear();
		m_CancelCount++;
	}

	public bool OwnsTouch(int touchId)
	{
		return m_Touches.Contains(touchId);
	}

	public void ClaimTouch(int touchId)
	{
		if (!m_Touches.Contains(touchId))
		{
			m_Touches.Add(touchId);
		}
	}

	public void ReleaseTouch(int touchId)
	{
		m_Touches.Remove(touchId);
	}
	#endregion
}
