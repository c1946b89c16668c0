/*
 * Slides an object from a start point toward a randomly chosen target while rotating its z angle,
 * fading m_White's alpha from 1 to 0.15 and lerping scale, all driven by one quad-ease-out ratio.
 * SetTargetPosition picks the target and the rotation, and SetSlidingTime must follow it because
 * it measures the distance to that target. Nothing moves until IsSliding is set true. Scaling also
 * waits for SetInitialLocalScale. Sliding stops once the slide time has elapsed and the object is
 * within 1 unit of the offset target.
 */
using UnityEngine;

public class EggSlideAnimation : MonoBehaviour
{
	protected float RANDOM_RADIUS = 100;
	protected float MAX_ROTATION = 10;
	protected float MIN_ASSET_ALPHA = 0.15f;

	public float m_SlideSpeed;
	public Vector3 m_TargetLocalScale = Vector3.one;
	public Renderer m_White;

	protected float m_Ratio;
	protected Vector3 m_StartPosition;
	protected float m_DropOffset;
	protected Vector3 m_SlideTarget;
	protected Vector3 m_InitialRotation;
	protected Vector3 m_RotationTarget;
	protected float m_CurrentSlidingTime;
	protected bool m_IsSliding;
	protected float m_SlideTime;
	protected Vector3 m_InitialLocalScale;
	private bool m_InitialLocalScaleSet;

	public bool IsSliding
	{
		get { return m_IsSliding; }
		set { m_IsSliding = value;}
	}

	protected virtual void Start()
	{
		// Initial Rotation
		m_InitialRotation = transform.rotation.eulerAngles;
	}
	
	protected virtual void Update()
	{
		if (m_IsSliding)
		{
			UpdateSliding();
			UpdateScaling();
		}
	}

	public virtual void SetTargetPosition(Vector3 startPosition, float dropOffSet)
	{
		m_DropOffset = dropOffSet;
		// With RANDOM_RADIUS 100, x lands within ±100 of the start and y lands between 100 and 10
		// below it, so the slide always heads downward.
		m_SlideTarget = new Vector3(startPosition.x + Random.Range(-RANDOM_RADIUS, RANDOM_RADIUS), startPosition.y + Random.Range(-RANDOM_RADIUS,-1 * (0.1f * RANDOM_RADIUS)), startPosition.z);

		// The target z angle is 10 to 20 degrees past the current z euler angle.
		float lRotation = Random.Range(transform.rotation.eulerAngles.z + MAX_ROTATION, transform.rotation.eulerAngles.z + MAX_ROTATION * 2);
		m_RotationTarget = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, lRotation);
	}

	public virtual void SetSlidingTime(Vector3 startPosition)
	{
		m_StartPosition = startPosition;
		float distance = Vector3.Distance(m_SlideTarget, startPosition);
		// For example, a 50-unit distance at a slide speed of 25 gives a 2 s slide.
		m_SlideTime = distance / m_SlideSpeed;
	}
	
	public virtual void SetInitialLocalScale(Vector3 localScale)
	{
		m_InitialLocalScale = localScale;
		m_InitialLocalScaleSet = true;
	}

	protected virtual void UpdateSliding()
	{
		m_CurrentSlidingTime += Time.deltaTime;
		m_Ratio = InterpolationAnimation.GetInterpolationRatio(0,m_SlideTime,m_CurrentSlidingTime, InterpolationAnimation.EaseInOutType.QuadEaseOut);
		// The drop offset is added to both ends of the y lerp, so the slide runs parallel to the
		// unshifted path.
		transform.position = new Vector3(Mathf.Lerp(m_StartPosition.x, m_SlideTarget.x, m_Ratio), Mathf.Lerp(m_StartPosition.y + m_DropOffset, m_SlideTarget.y + m_DropOffset, m_Ratio), transform.position.z);
		
		if (m_RotationTarget.z >= 0)
		{
			transform.rotation = Quaternion.Euler(new Vector3(m_RotationTarget.x, m_RotationTarget.y, Mathf.Lerp(m_InitialRotation.z,m_RotationTarget.z,m_Ratio)));
		}else{
			transform.rotation = Quaternion.Euler(new Vector3(m_RotationTarget.x, m_RotationTarget.y, Mathf.Lerp(m_RotationTarget.z,m_InitialRotation.z,m_Ratio)));
		}

		Color newColor = m_White.material.color;
		m_White.material.color = new Color(newColor.r, newColor.g, newColor.b, Mathf.Lerp(1.0f,MIN_ASSET_ALPHA,m_Ratio));

		// Test when the particle has reached its target
		if (m_CurrentSlidingTime >= m_SlideTime)
		{
			// The end check needs both the elapsed time and a distance under 1 unit. Until both
			// hold, UpdateSliding keeps running every frame.
			Vector3 slideTargetWithOffset = new Vector3(m_SlideTarget.x, m_SlideTarget.y + m_DropOffset, transform.position.z);
			
			if (Vector3.Distance(transform.position, slideTargetWithOffset) < 1.0f)
			{
				OnSlideTargetReached();
			}
		}
	}
	
	protected virtual void UpdateScaling()
	{
		if (m_InitialLocalScaleSet)
		{
			// Reuses the m_Ratio that UpdateSliding computed this frame, so it must run after
			// UpdateSliding, as Update does.
			transform.localScale = Vector3.Lerp(m_InitialLocalScale, m_TargetLocalScale, m_Ratio);
		}
	}

	protected virtual void OnSlideTargetReached()
	{
		m_IsSliding = false;
	}
}
