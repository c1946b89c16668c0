using UnityEngine;

/// <summary>
/// A hint that asks the player to tilt the device: it rocks its object m_TiltAngle degrees to each side
/// and back in each pass, in place.
/// </summary>
public class TiltHint : HintAnimation
{
	#region Members
	public float m_TiltAngle = 20f;
	#endregion

	#region protected methods
	protected override void Animate(float ratio)
	{
		float angle = m_TiltAngle * Mathf.Sin(ratio * 360f * Mathf.Deg2Rad);
		transform.localRotation = m_RestRotation * Quaternion.Euler(new Vector3(0f, 0f, angle));
	}
	#endregion
}
