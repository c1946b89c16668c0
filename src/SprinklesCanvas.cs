using UnityEngine;

/// <summary>
/// The canvas sprinkles are shaken onto. Besides the touch events of its base, observers receive
/// TouchableComponentState.PRESSED when a touch begins on it, PRESSED_STAY each frame the touch
/// stays down, and IDLE when it is lifted.
/// </summary>
public class SprinklesCanvas : TouchableCanvas
{
	#region Members
	protected bool m_IsPressed = false;
	#endregion

	#region MonoBehaviour
	protected virtual void Update()
	{
		if (m_IsPressed && !PauseManager.Instance.IsPaused)
		{
			NotifyObservers(TouchableComponent.TouchableComponentState.PRESSED_STAY);
		}
	}
	#endregion

	#region ITouchable
	public override bool OnTouchBegan(TouchEvent evt)
	{
		bool isUsed = base.OnTouchBegan(evt);
		if (isUsed)
		{
			m_IsPressed = true;
			NotifyObservers(TouchableComponent.TouchableComponentState.PRESSED);
		}
		return isUsed;
	}

	public override void OnTouchEnded(TouchEvent evt)
	{
		base.OnTouchEnded(evt);

		m_IsPressed = false;
		NotifyObservers(TouchableComponent.TouchableComponentState.IDLE);
	}
	#endregion
}
