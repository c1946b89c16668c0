using UnityEngine;

/// <summary>
/// A hint shown to the player from StartAnimation until StopAnimation: it appears, makes one pass of its
/// motion in m_PassDuration, disappears for m_DelayBetweenPasses, and so on, held while the game is
/// paused. Its motion takes it through the m_Path points in order, at their positions when it started;
/// with fewer than two points it shows in place. Stopped, it is hidden and back at its rest pose. It is
/// shown or hidden through the renderers of its object and children.
/// </summary>
public class HintAnimation : MonoBehaviour
{
	#region Members
	public Transform[] m_Path = new Transform[0];
	public float m_PassDuration = 1.5f;
	public float m_DelayBetweenPasses = 1f;

	protected Vector3[] m_Points = new Vector3[0];
	protected Vector3 m_RestPosition;
	protected Quaternion m_RestRotation;
	private bool m_IsPlaying = false;
	private float m_Time = 0f;
	#endregion

	#region MonoBehaviour
	protected virtual void Awake()
	{
		m_RestPosition = transform.localPosition;
		m_RestRotation = transform.localRotation;
		SetVisible(false);
	}

	private void Update()
	{
		if (!m_IsPlaying || PauseManager.Instance.IsPaused)
		{
			return;
		}

		m_Time += Time.deltaTime;
		float passTime = m_Time % (m_PassDuration + m_DelayBetweenPasses);
		bool inPass = passTime < m_PassDuration;
		SetVisible(inPass);
		if (inPass)
		{
			Animate(passTime / m_PassDuration);
		}
	}
	#endregion

	#region public methods
	public void StartAnimation()
	{
		m_Points = new Vector3[m_Path.Length];
		for (int i = 0; i < m_Path.Length; i++)
		{
			m_Points[i] = m_Path[i].position;
		}
		m_Time = 0f;
		m_IsPlaying = true;
		SetVisible(true);
		Animate(0f);
	}

	public void StopAnimation()
	{
		m_IsPlaying = false;
		SetVisible(false);
		transform.localPosition = m_RestPosition;
		transform.localRotation = m_RestRotation;
	}
	#endregion

	#region protected methods
	/// <summary>
	/// Poses the hint at that part (0 to 1) of its pass.
	/// </summary>
	protected virtual void Animate(float ratio)
	{
		if (m_Points.Length >= 2)
		{
			transform.position = GetPathPosition(ratio);
		}
	}

	/// <summary>
	/// The point at that part of the path, in straight lines from point to point.
	/// </summary>
	protected virtual Vector3 GetPathPosition(float ratio)
	{
		float segments = ratio * (m_Points.Length - 1);
		int segment = Mathf.FloorToInt(Mathf.Min(segments, m_Points.Length - 2));
		return Vector3.Lerp(m_Points[segment], m_Points[segment + 1], segments - segment);
	}

	protected void SetVisible(bool visible)
	{
		foreach (Renderer hintRenderer in GetComponentsInChildren<Renderer>())
		{
			hintRenderer.enabled = visible;
		}
	}
	#endregion
}
