/*
 * Moves the blade straight to the new target ratio on each forward touch move, and reports
 * CuttingStopped when the touch ends.
 */
using UnityEngine;

public class FineKnife : CuttingTool {

	protected override void OnToolTouchMoved() {
		base.OnToolTouchMoved();

		if (IsMovingTowardsTarget(m_TouchableObject.LastTouchWorldPosition)) {
			SetTargetRatio(m_TouchableObject.LastTouchWorldPosition);
			MoveTowardsTarget(m_CurrentTargetRatio);
		}
	}

	protected override void OnToolTouchEnded() {
		base.OnToolTouchEnded();
		NotifyObservers(eCuttingEvents.CuttingStopped);
	}
}
