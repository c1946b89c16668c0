/*
 * Brush tool whose visual follows the finger while touched: each touch start or move converts the
 * screen position to a world point through the main camera and moves only m_ToolVisual there. It
 * is registered with the inactivity manager so an idle animation can run; touch start disables it
 * and touch end restores it as a shake animation.
 */
using UnityEngine;

public class RevealingTool : ApplianceTool, ITouchable
{
	public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Lowest;
	public TouchableObject m_TouchableObject;
	public bool m_SwallowsTouches;
	public float m_InLineBrushScale;
	public float m_OutLineBrushScale;
	public Texture2D m_BrushTexture;
	public Transform m_ToolVisual;
	protected TouchableComponent m_TouchableComponent;

	protected override void Start ()
    {
		base.Start();
		m_TouchableComponent = new TouchableComponent(this);
		m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
		m_TouchableComponent.getTouchHandler().m_swallowsTouches = m_SwallowsTouches;
		// setup auto animation
		InactivityManager.Instance.AddInactivityObject(gameObject);
		InactivityManager.Instance.StartInactivityObject();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if(m_TouchableComponent != null)
		{
			m_TouchableComponent.UnregisterTouchComponent();
		}
		m_BrushTexture = null;
		m_ToolVisual = null;
	}

	protected void SetToolPosition(TouchEvent evt)
	{
		Vector3 toolPosition = CameraManager.Instance.MainCamera.ScreenToWorldPoint(evt.position);
		// Depth is kept from the visual, so the z produced by the conversion never moves it off
		// its plane.
		toolPosition.z = m_ToolVisual.transform.position.z;
		m_ToolVisual.transform.position = toolPosition;
	}

	virtual public bool OnTouchBegan (TouchEvent evt)
	{
		DisableInactivityAnimation();
		SetToolPosition(evt);
		return true;
	}
	
	virtual public void OnTouchMoved (TouchEvent evt)
	{
		SetToolPosition(evt);
	}
	
	virtual public void OnTouchEnded (TouchEvent evt)
	{
		// reactivate auto animation
		EnableInactivityAnimation(InactivityObject.InactivityAnimation.SHAKE_ANIMATION);
	}
}
