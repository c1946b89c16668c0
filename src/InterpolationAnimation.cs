using UnityEngine;

/// <summary>
/// Moves, turns and scales an object to a target over a duration, eased, on the frame loop.
/// InterpolateObject makes one on a new child object of the animated object; StartAnimation starts it from
/// where the object stands (in local or world space, as _IsLocal says). At the end the object is at the
/// target, m_InterpolationCompleteDelegate is called with it and the animation's own object is destroyed;
/// StopAnimation ends it where it stands, without the delegate.
/// </summary>
public class InterpolationAnimation : MonoBehaviour
{
	#region Declarations
	public enum EaseInOutType
	{
		Linear,
		Quad,
		QuadEaseOut,
		Expo
	}

	public delegate void InterpolationCompleteDelegate(GameObject animatedObject);

	private const string OBJECT_NAME = "InterpolationAnimation";
	#endregion

	#region Members
	public InterpolationCompleteDelegate m_InterpolationCompleteDelegate = null;
	/// <summary>
	/// Whether the position and angles are local (to the animated object's parent) or world ones.
	/// </summary>
	public bool _IsLocal = true;

	private GameObject m_AnimatedObject = null;
	private Vector3 m_StartPosition;
	private Vector3 m_StartAngles;
	private Vector3 m_StartScale;
	private Vector3 m_TargetPosition;
	private Vector3 m_TargetAngles;
	private Vector3 m_TargetScale;
	private float m_Duration = 0f;
	private float m_Time = 0f;
	private EaseInOutType m_EaseType = EaseInOutType.Linear;
	private bool m_IsPlaying = false;
	#endregion

	#region MonoBehaviour
	private void Update()
	{
		if (!m_IsPlaying)
		{
			return;
		}

		m_Time += Time.deltaTime;
		Apply(GetInterpolationRatio(0f, m_Duration, m_Time, m_EaseType));
		if (m_Time >= m_Duration)
		{
			m_IsPlaying = false;
			Destroy(gameObject);
			if (m_InterpolationCompleteDelegate != null)
			{
				m_InterpolationCompleteDelegate(m_AnimatedObject);
			}
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// Makes an animation of the object to that position, euler angles and local scale; it waits for
	/// StartAnimation.
	/// </summary>
	public static InterpolationAnimation InterpolateObject(GameObject obj, Vector3 position, Vector3 eulerAngles, Vector3 scale, float duration, EaseInOutType easeType, InterpolationCompleteDelegate onComplete = null)
	{
		GameObject holder = new GameObject(OBJECT_NAME);
		holder.transform.parent = obj.transform;
		InterpolationAnimation animation = holder.AddComponent<InterpolationAnimation>();
		animation.m_AnimatedObject = obj;
		animation.m_TargetPosition = position;
		animation.m_TargetAngles = eulerAngles;
		animation.m_TargetScale = scale;
		animation.m_Duration = duration;
		animation.m_EaseType = easeType;
		animation.m_InterpolationCompleteDelegate = onComplete;
		return animation;
	}

	/// <summary>
	/// The eased part (0 to 1) of the way from start to end that current stands at.
	/// </summary>
	public static float GetInterpolationRatio(float start, float end, float current, EaseInOutType easeType)
	{
		float t = end > start ? Mathf.Clamp01((current - start) / (end - start)) : 1f;
		switch (easeType)
		{
			case EaseInOutType.Quad:
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseInOutType.QuadEaseOut:
				return 1f - (1f - t) * (1f - t);
			case EaseInOutType.Expo:
				if (t <= 0f || t >= 1f)
				{
					return t;
				}
				return t < 0.5f ? (float)System.Math.Pow(2.0, 20.0 * t - 10.0) / 2f : 1f - (float)System.Math.Pow(2.0, -20.0 * t + 10.0) / 2f;
			default:
				return t;
		}
	}

	/// <summary>
	/// Starts from the object's current position, angles and scale.
	/// </summary>
	public void StartAnimation()
	{
		Transform target = m_AnimatedObject.transform;
		m_StartPosition = _IsLocal ? target.localPosition : target.position;
		m_StartAngles = _IsLocal ? target.localEulerAngles : target.eulerAngles;
		m_StartScale = target.localScale;
		m_Time = 0f;
		m_IsPlaying = true;
	}

	public void StopAnimation()
	{
		m_IsPlaying = false;
		Destroy(gameObject);
	}
	#endregion

	#region private methods
	private void Apply(float ratio)
	{
		Transform target = m_AnimatedObject.transform;
		Vector3 position = Vector3.Lerp(m_StartPosition, m_TargetPosition, ratio);
		// Each angle turns the short way round.
		Vector3 turn = new Vector3(Mathf.DeltaAngle(m_StartAngles.x, m_TargetAngles.x), Mathf.DeltaAngle(m_StartAngles.y, m_TargetAngles.y), Mathf.DeltaAngle(m_StartAngles.z, m_TargetAngles.z));
		Vector3 angles = m_StartAngles + turn * ratio;
		if (_IsLocal)
		{
			target.localPosition = position;
			target.localEulerAngles = angles;
		}
		else
		{
			target.position = position;
			target.eulerAngles = angles;
		}
		target.localScale = Vector3.Lerp(m_StartScale, m_TargetScale, ratio);
	}
	#endregion
}
