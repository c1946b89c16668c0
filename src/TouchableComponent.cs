/// <summary>
/// Registers an ITouchable with the TouchManager through a TouchHandler at a priority, and unregisters it.
/// Touchables notify their observers of their touches with TouchableComponentState values.
/// </summary>
public class TouchableComponent
{
	#region Declarations
	/// <summary>
	/// The touch events that a touchable notifies: the touch began on it, moved, or ended.
	/// </summary>
	public enum TouchableComponentState
	{
		TouchBegan,
		TouchMoved,
		TouchEnded,
	}
	#endregion

	#region Members
	protected ITouchable m_Touchable;
	private TouchHandler m_TouchHandler = null;
	#endregion

	public TouchableComponent(ITouchable touchable)
	{
		m_Touchable = touchable;
	}

	#region public methods
	/// <summary>
	/// Registers the touchable with the TouchManager: it is offered the touches that begin from now on.
	/// </summary>
	public void RegisterTouchComponent(TouchHandler.Priority priority)
	{
		UnregisterTouchComponent();
		m_TouchHandler = CreateTouchHandler(priority);
		TouchManager.Instance.AddHandler(m_TouchHandler);
	}

	/// <summary>
	/// Unregisters the touchable: it gets no more touch events. The handler stays readable.
	/// </summary>
	public void UnregisterTouchComponent()
	{
		if (m_TouchHandler != null && !TouchManager.IsInstanceNull)
		{
			TouchManager.Instance.RemoveHandler(m_TouchHandler);
		}
	}

	public TouchHandler getTouchHandler()
	{
		return m_TouchHandler;
	}
	#endregion

	#region protected methods
	protected virtual TouchHandler CreateTouchHandler(TouchHandler.Priority priority)
	{
		return new TouchHandler(m_Touchable, priority);
	}
	#endregion
}
