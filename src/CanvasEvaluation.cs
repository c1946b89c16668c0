using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Measures how much of a canvas has been painted: a grid of checkpoints covers its area (its box
/// collider, or its unit square, kept to its 2D collider's shape when it has one), and each brush
/// stroke passed to TestHits marks the checkpoints it goes over. Percentage is the share marked,
/// from 0 to 1; observers are notified each time it rises.
/// </summary>
public class CanvasEvaluation : Subject
{
	#region Members
	/// <summary>
	/// Checkpoints per side of the grid; a stroke marks the checkpoints within one grid step of it.
	/// </summary>
	protected const int CHECKPOINTS_PER_SIDE = 10;
	/// <summary>
	/// A stroke longer than this many grid steps is a jump (a new touch away from where the last one
	/// ended): only its new position is marked.
	/// </summary>
	protected const float MAX_STROKE_STEPS = 3.0f;

	private List<Vector3> m_Checkpoints = new List<Vector3>();
	private List<bool> m_Hits = new List<bool>();
	private int m_HitCount = 0;
	private float m_HitRadius = 0f;
	private bool m_AreCheckpointsGenerated = false;
	#endregion

	#region Accessors
	public float Percentage
	{
		get { return m_Checkpoints.Count > 0 ? (float)m_HitCount / m_Checkpoints.Count : 0f; }
	}
	#endregion

	#region Methods
	/// <summary>
	/// Lays the checkpoint grid over the area, in local space so it follows the canvas, and clears
	/// the marks.
	/// </summary>
	public void GenerateCheckpoints()
	{
		m_Checkpoints.Clear();

		BoxCollider box = GetComponent<BoxCollider>();
		Vector3 center = box != null ? box.center : Vector3.zero;
		Vector3 size = box != null ? box.size : Vector3.one;
		Collider2D shape = GetComponent<Collider2D>();

		for (int row = 0; row < CHECKPOINTS_PER_SIDE; row++)
		{
			for (int column = 0; column < CHECKPOINTS_PER_SIDE; column++)
			{
				Vector3 checkpoint = new Vector3(center.x + size.x * ((column + 0.5f) / CHECKPOINTS_PER_SIDE - 0.5f),
				                                 center.y + size.y * ((row + 0.5f) / CHECKPOINTS_PER_SIDE - 0.5f), 0f);
				if (shape == null || shape.OverlapPoint(transform.TransformPoint(checkpoint)))
				{
					m_Checkpoints.Add(checkpoint);
				}
			}
		}

		m_HitRadius = System.Math.Max(size.x, size.y) / CHECKPOINTS_PER_SIDE;
		m_AreCheckpointsGenerated = true;
		Reset();
	}

	/// <summary>
	/// Clears the marks; nothing is painted any more.
	/// </summary>
	public void Reset()
	{
		m_Hits.Clear();
		for (int i = 0; i < m_Checkpoints.Count; i++)
		{
			m_Hits.Add(false);
		}
		m_HitCount = 0;
	}

	/// <summary>
	/// Marks the checkpoints that the stroke from the last position to the new one (world positions,
	/// compared in x and y) goes over, and tells the observers when some were new.
	/// </summary>
	public void TestHits(Vector3 position, Vector3 lastPosition)
	{
		if (!m_AreCheckpointsGenerated)
		{
			GenerateCheckpoints();
		}

		Vector3 end = transform.InverseTransformPoint(position);
		Vector3 start = transform.InverseTransformPoint(lastPosition);
		if (Vector2.Distance(start, end) > m_HitRadius * MAX_STROKE_STEPS)
		{
			start = end;
		}
		int previousHitCount = m_HitCount;

		for (int i = 0; i < m_Checkpoints.Count; i++)
		{
			if (!m_Hits[i] && Canvas.DistanceToSegment(m_Checkpoints[i], start, end) <= m_HitRadius)
			{
				m_Hits[i] = true;
				m_HitCount++;
			}
		}

		if (m_HitCount > previousHitCount)
		{
			NotifyObservers(Percentage);
		}
	}
	#endregion
}
