using System;
using UnityEngine;

/// <summary>
/// A hint that runs along a smooth curve through its path points (bring the bowl over and pour, dip and
/// come back up), where HintAnimation goes in straight lines.
/// </summary>
public class CurveHint : HintAnimation
{
	#region protected methods
	/// <summary>
	/// A Catmull-Rom curve through the points: it passes through each one.
	/// </summary>
	protected override Vector3 GetPathPosition(float ratio)
	{
		int last = m_Points.Length - 1;
		float segments = ratio * last;
		int segment = Math.Min(Mathf.FloorToInt(segments), last - 1);
		float u = segments - segment;
		Vector3 p0 = m_Points[Math.Max(segment - 1, 0)];
		Vector3 p1 = m_Points[segment];
		Vector3 p2 = m_Points[segment + 1];
		Vector3 p3 = m_Points[Math.Min(segment + 2, last)];
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
	}
	#endregion
}
