using UnityEngine;

/// <summary>
/// The canvas sprinkles are shaken onto. Each touch on it is also measured by its CanvasEvaluation
/// (on it or below it). Besides the TouchBegan and TouchEnded of its base, observers receive
/// TouchableComponentState.TouchMoved each frame the touch stays down.
/// </summary>
public class SprinklesCanvas : TouchableCanvas
{
	#region Members
	protected CanvasEvaluation m_Evaluation;
	protected bool m_IsPressed = false;
	protected Vector3 m_LastTouchPosition = Vector3.zero;
	#endregion

	#region MonoBehaviour
	protected override void Start()
	{
		base.Start();

		m_Evaluation = GetComponentInChildren<CanvasEvaluation>();
	}

	protected virtual void Update()
	{
		if (m_IsPressed && !PauseManager.Instance.IsPaused)
		{
			NotifyObservers(TouchableComponent.TouchableComponentState.TouchMoved);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_Evaluation = null;
	}
	#endregion

	#region ITouchable
	public override bool OnTouchBegan(TouchEvent evt)
	{
		bool isUsed = base.OnTouchBegan(evt);
		if (isUsed)
		{
			m_IsPressed = true;
			m_LastTouchPosition = ToWorldPosition(evt.position);
			TestHits(m_LastTouchPosition);
		}
		return isUsed;
	}

	public override void OnTouchMoved(TouchEvent evt)
	{
		base.OnTouchMoved(evt);

		if (IsEnabled)
		{
			TestHits(ToWorldPosition(evt.position));
		}
	}

	public override void OnTouchEnded(TouchEvent evt)
	{
		m_IsPressed = false;

		base.OnTouchEnded(evt);
	}
	#endregion

	#region Helpers
	/// <summary>
	/// Measures the stroke from the last touch position to this one.
	/// </summary>
	private void TestHits(Vector3 touchPosition)
	{
		if (m_Evaluation != null)
		{
			m_Evaluation.TestHits(touchPosition, m_LastTouchPosition);
		}
		m_LastTouchPosition = touchPosition;
	}
	#endregion
}
