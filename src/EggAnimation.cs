/*
 * Drops the egg content along y with expo easing while stretching its scale, then hands the motion
 * over to an EggSlideAnimation. SetTargetPosition must run before SetDroppingTime, because the
 * slider's SetSlidingTime measures its distance from the slide target that SetTargetPosition
 * picks. Reaching the drop target stops the drop, starts the slider and fires the add-started
 * callback. Add-end reactivates the asset and seeds the slider with the maximum scaling.
 */
using UnityEngine;

public class EggAnimation : SpoonAnimation 
{
	public EggSlideAnimation m_EggSlideAnimation;
	public Vector3 m_EggContentMaxScaling = Vector3.one;
	
	protected Vector3 m_InitialLocalScale;
	
	protected override void  Start ()
	{
		base.Start();
		
		m_InitialLocalScale = m_Asset.localScale;
	}

	protected override void SetTargetPosition ()
	{
		base.SetTargetPosition ();
		
		m_EggSlideAnimation.SetTargetPosition(new Vector3(m_StartDropPosition.x, m_TargetPosition.y, m_TargetPosition.z), m_DropOffset);
	}

	protected override void SetDroppingTime()
	{
		// Drop time is distance over speed. For example, start y 300, target y 100 and offset 20
		// give |120 - 300| = 180; at a drop speed of 90 that is 2 s.
		float maxDistance = Mathf.Abs(m_TargetPosition.y + m_DropOffset - m_StartDropPosition.y);
		m_DropTime =  maxDistance / m_DropSpeed;
		
		m_EggSlideAnimation.SetSlidingTime(new Vector3(m_StartDropPosition.x, m_TargetPosition.y, m_TargetPosition.z));
	}

	protected override void UpdateDrop()
	{
		m_CurrentTime += Time.deltaTime;
		float ratio = InterpolationAnimation.GetInterpolationRatio(0,m_DropTime,m_CurrentTime, InterpolationAnimation.EaseInOutType.Expo);
		m_Asset.position = new Vector3(m_StartDropPosition.x, Mathf.Lerp(m_StartDropPosition.y, m_TargetPosition.y + m_DropOffset, ratio), m_Asset.position.z);

		// Scaling y first half and then x to simulate "pomme de terre" deformation
		float fraction = 0.5f;
		// The two halves share one eased ratio. At ratio 0.25, scaleRatio is 0.5, so y is halfway
		// from the initial to the max y and x is left as it is. At ratio 0.75, x is halfway and y
		// keeps whatever the first half last wrote.
		if (ratio <= fraction)
		{
			float scaleRatio = ratio / fraction;
			
			m_Asset.localScale = new Vector3(m_Asset.localScale.x, 
			                                 m_InitialLocalScale.y + (m_EggContentMaxScaling.y - m_InitialLocalScale.y) * scaleRatio, 
			                                 m_InitialLocalScale.z);
		}
		else
		{
			float scaleRatio = (ratio - fraction) / fraction;
			
			m_Asset.localScale = new Vector3(m_InitialLocalScale.x + (m_EggContentMaxScaling.x - m_InitialLocalScale.x) * scaleRatio, 
			                                 m_Asset.localScale.y, 
			                                 m_InitialLocalScale.z);
		}

		// Test when the egg content has reached its target
		if (m_CurrentTime >= m_DropTime)
		{
			OnTargetReached();
		}
	}

	/// <summary>
	/// Replaces the base handler without calling it: it only ends the drop, sets the slider going
	/// and notifies add-started listeners.
	/// </summary>
	protected override void OnTargetReached()
	{
		m_IsDropping = false;
		m_EggSlideAnimation.IsSliding = true;
		
		if (m_OnAddAnimationStarted != null)
		{
			m_OnAddAnimationStarted();
		}
	}

	protected override void OnAddAnimationEnded ()
	{
		base.OnAddAnimationEnded();
		
		// Activate to let egg particle effect finish
		m_Asset.gameObject.SetActive(true);

		// Start sliding from the egg content max scaling to avoid small egg when sliding starts
		m_EggSlideAnimation.SetInitialLocalScale(m_EggContentMaxScaling);
	}
}
