using UnityEngine;

/// <summary>
/// Slide-to-unlock control that is dragged along X between m_StartBound and m_EndBound. It unlocks
/// when released within m_UnlockRange of the end and animates back to the start otherwise.
/// </summary>
public class Slider : Subject, ITouchable
{
	public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Lowest;	// Touch priority of TouchComponent
	public bool m_SwallowsTouches = true;											// Touch feature for TouchComponent
	public bool m_UseMultiTouches = false;											// Touch feature for TouchComponent
	public Transform m_StartBound;		
	public Transform m_EndBound;		
	public TextMesh m_Text;		
	protected DraggableComponent m_DraggableComponent;	
	public float m_UnlockRange = 10.0f;
	public float m_AnimationTime = 0.2f;
	protected InterpolationAnimation m_Animation;
	public float m_CancelDistance = 150.0f;

	protected bool m_IsUnlocked = false;
	public bool IsUnlocked
	{
		get {return m_IsUnlocked;}
	}
	protected bool m_IsCanceled = false;
	
	
	// Use this for initialization
	protected void Start ()
	{
		// Create & register TouchComponent
		m_DraggableComponent = new DraggableComponent(this, CameraManager.Instance.GUICamera);
		m_DraggableComponent.RegisterTouchComponent(m_TouchPriority);

		// Change TouchComponent touch features (Disable Multi Touch support, Changes swallowing)
		m_DraggableComponent.getTouchHandler().m_swallowsTouches = m_SwallowsTouches;
		m_DraggableComponent.getTouchHandler().m_HandleMultipleTouch = m_UseMultiTouches;
		m_DraggableComponent.Axis = DraggableComponent.eDragAxis.X_AXIS;
		if (m_Text != null)
		{
			// Pushes the text clip's right edge 1000 units past the slider, far enough to leave
			// that side in effect unclipped.
			m_Text.renderer.material.SetFloat("_PositionRight", transform.position.x + 1000);
		}
	}
	
	protected void Update()
	{
		if (m_Text != null)
		{
			m_Text.renderer.material.SetFloat("_PositionLeft", transform.position.x);
		}
	}
	
	// Callback when Slider is destroyed
	protected override void OnDestroy()
	{
		base.OnDestroy();
				
		if (m_DraggableComponent != null)
		{
			// Unregister TouchComponent
			m_DraggableComponent.UnregisterTouchComponent();
			m_DraggableComponent = null;
		}
		
		if (m_Animation != null)
		{
			m_Animation.StopAnimation();
			m_Animation = null;
		}
	}
	
	// Callback when Slider receives the BEGINNED event
	public bool OnTouchBegan(TouchEvent evt)	
	{
		// Once unlocked, the slider refuses new touches.
		if (m_IsUnlocked == true) return false;
		if (m_Animation != null)
		{
			m_Animation.StopAnimation();
			m_Animation = null;
		}
		m_IsCanceled = false;
		return true;
	}
	
	// Callback when Slider receives the MOVED event
	public void OnTouchMoved(TouchEvent evt)	
	{
		Vector3 tempPosition = transform.position;
		// Clamps the position left by the previous move event, so the slider can go past a bound
		// until the next move arrives.
		tempPosition.x =  Mathf.Clamp(transform.position.x, m_StartBound.position.x, m_EndBound.position.x);
		transform.position = tempPosition;
		Vector3 wordlPosOfTouch = CameraManager.Instance.GUICamera.ScreenToWorldPoint(evt.position);
		// Moving the finger more than m_CancelDistance away vertically cancels the drag and releases
		// it at once (a cancelled touch sends no end): it snaps back even if the slider is near the end.
		if (Mathf.Abs(wordlPosOfTouch.y - transform.position.y) > m_CancelDistance)
		{
			m_IsCanceled = true;
			m_DraggableComponent.getTouchHandler().CancelAllTouches();
			OnTouchEnded(evt);
		}
	}
	
	// Callback when Slider receives the ENDED event
	public void OnTouchEnded(TouchEvent evt)	
	{	
		// With the end at x=500 and the default range of 10, a release at x of 490 or more
		// unlocks.
		if (m_EndBound.position.x - transform.position.x <= m_UnlockRange && m_IsCanceled == false)
		{
			m_IsUnlocked = true;
			NotifyObservers(null);
		}
		else
		{
			Reset();
		}
	}
	
	protected void Reset()
	{
		m_Animation = InterpolationAnimation.InterpolateObject(gameObject, new Vector3(m_StartBound.position.x, transform.position.y, transform.position.z), transform.eulerAngles, transform.localScale, m_AnimationTime, InterpolationAnimation.EaseInOutType.Linear, new InterpolationAnimation.InterpolationCompleteDelegate(AnimationCompleted));
		m_Animation._IsLocal = false;
		m_Animation.StartAnimation();
	}
	
	protected void AnimationCompleted(GameObject animatedObject)
	{
		m_Animation = null;
	}
}
