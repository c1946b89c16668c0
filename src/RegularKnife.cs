/*
 * Knife that chases its target ratio over time: touch moves only raise the target through
 * SetTargetRatio, and Update advances the current ratio toward it at m_SlicingVelocity world units
 * per second, moving the tool each frame. While it moves, the child m_ToolObject swings back and
 * forth between minus and plus m_Displacement.
 */
using UnityEngine;

public class RegularKnife : CuttingTool {

	#region Public Constants

	public const float SLICING_REGULAR_KNIFE_VELOCITY = 150f;
	public const float SIDE_SLICING_VELOCITY = 200f;
	#endregion

	#region Public Attributes

	public Vector3 m_Displacement = Vector3.zero;
	public Transform m_ToolObject;
	public float m_SlicingVelocity = SLICING_REGULAR_KNIFE_VELOCITY;
	public float m_SideSlicingVelocity = SIDE_SLICING_VELOCITY;
	#endregion

	#region Private Attributes

	protected float m_SideSlicingTime;
	#endregion


	#region Protected Methods

	protected void Update() {
		if (PauseManager.Instance.IsPaused) {
			return;
		}

		if (m_IsSlicing) {
			// Dividing by the path length turns a speed into a ratio step; for example, 150 units
			// per second over a 300 unit cut at 0.02 seconds per frame adds 0.01.
			float increaseAmount = m_SlicingVelocity * Time.deltaTime / m_DistanceToTarget;
			m_CurrentRatio = Mathf.Clamp(m_CurrentRatio + increaseAmount, 0, m_CurrentTargetRatio);

			// Clamping to m_CurrentTargetRatio makes this comparison exact once the blade catches
			// up, so slicing stops and CuttingStopped is sent, but the move below still runs to
			// that final ratio.
			if (m_CurrentRatio == m_CurrentTargetRatio) {
				OnToolReachedTargetRatio();
			}
			
			MoveTowardsTarget(m_CurrentRatio);
		}
	}

	protected virtual void OnToolReachedTargetRatio() {
		m_IsSlicing = false;
		NotifyObservers(eCuttingEvents.CuttingStopped);
	}

	protected override void OnToolTouchMoved() {
		base.OnToolTouchMoved();

		if (IsMovingTowardsTarget(m_TouchableObject.LastTouchWorldPosition)) {
			SetTargetRatio(m_TouchableObject.LastTouchWorldPosition);
		}
	}

	protected override void OnToolMoved() {
		// swing the tool from side to side while it moves
		
		float totalTime = Vector2.Distance(new Vector2(-m_Displacement.x, -m_Displacement.y), new Vector2(m_Displacement.x, m_Displacement.y)) / m_SideSlicingVelocity;
		m_SideSlicingTime += Time.deltaTime;
		// PingPong bounces the accumulated time between 0 and totalTime, the time one pass from
		// one side to the other takes at m_SideSlicingVelocity.
		float pingPongTime = Mathf.PingPong(m_SideSlicingTime, totalTime);
		m_ToolObject.localPosition = Vector3.Lerp(new Vector3(-m_Displacement.x, -m_Displacement.y, m_ToolObject.localPosition.z),
		                                          new Vector3(m_Displacement.x, m_Displacement.y, m_ToolObject.localPosition.z), 
		                                          pingPongTime / totalTime);

	}
	#endregion

}
