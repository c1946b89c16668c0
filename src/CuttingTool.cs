using UnityEngine;
using TelraTia.Math;

public class CuttingTool : ApplianceTool {

	#region Protected Enumerators

	//! Event id for notification
	public enum eCuttingEvents {
		ToolTouchBegan,
		ToolMoved,
		ToolTouchEnded,
		TargetReached,
		CuttingStopped
	}

	#endregion

	#region Private Constants

	private const float SFX_RATIO_THRESHOLD = 0.2f;

	#endregion

	#region Public Attributes

	public int m_SFXPerCut = 1;			//! number of cut sfx played between
	//! NOTE: if m_SFXPerCut == 1, then there will be a cutting sound per cut
	public TouchableObject m_TouchableObject;
	public AudioClip[] m_RandomSFX;		//! Cutting noises played when passing a ratio
	public bool m_UseSFXPerCut;			//! determine how to use sfx per slicing

	#endregion

	#region Protected Attributes

	protected float m_CurrentRatio;
	protected bool m_IsSlicing;

	// members affecting the sliding
	protected Vector3 m_StartPosition;
	protected Vector3 m_TargetPosition;

	protected Vector3 m_StartTouch = Vector3.zero;
	protected Vector3 m_ProjectedTargetPosition;
	protected float m_DistanceToTarget;

	protected float m_CurrentTargetRatio;

	#endregion


	#region Private Attributes

	private float m_SFXIterator = SFX_RATIO_THRESHOLD;
	private int m_SFXPlayCount;

	#endregion


	#region Properties

	public float CuttingRatio { get { return m_CurrentRatio; } }

	#endregion


	#region Public Methods

	protected override void Start() {
		base.Start();
		InactivityManager.Instance.AddInactivityObject(gameObject);

		// initializing the position where the sfxs are played
		if (m_UseSFXPerCut) {
			// Spreads the sounds evenly inside the cut: with m_SFXPerCut = 3 the step is 1/4, so
			// sounds fire past ratios 0.25, 0.5 and 0.75.
			m_SFXIterator = 1.0f / (m_SFXPerCut + 1);
		}
		else {
			m_SFXIterator = SFX_RATIO_THRESHOLD;
			// Without per-cut spacing a single sound plays, once the ratio passes 0.2.
			m_SFXPerCut = 1;
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		m_TouchableObject = null;
	}

	//! start cutting, determines the targets
	//! @param target	- target point where the cutting will end
	public virtual void StartSlicing(Vector3 target) {

		EnableAppliance(true);

		m_StartPosition = transform.position;
		// The target may not be reached yet because this runs inside the animation sequence.
		m_TargetPosition = target;	// note: since this is being executed in the animation sequence, the target may have not been reached yet

		// Only x and y count; the depth of tool and target is ignored when measuring the cut
		// length.
		m_DistanceToTarget = Vector2.Distance(new Vector2(m_StartPosition.x, m_StartPosition.y), new Vector2(m_TargetPosition.x, m_TargetPosition.y));

		// Reset must come after the start and target are stored, since it clears the ratios that
		// are measured against them.
		Reset();
	}

	public virtual void StopSlicing() {
		m_IsSlicing = false;
	}

	public override void Reset() {
		base.Reset();
		m_IsSlicing = false;
		m_CurrentRatio = 0;
		m_CurrentTargetRatio = 0;
		m_SFXPlayCount = 0;
	}

	public override void OnNotify(ISubject subject, object args) {
		base.OnNotify(subject, args);

		if (subject is TouchableObject && args is TouchableComponent.TouchableComponentState) {
			switch ((TouchableComponent.TouchableComponentState)args) {
			case TouchableComponent.TouchableComponentState.TouchBegan:
				OnToolTouchBegan();
				break;
			case TouchableComponent.TouchableComponentState.TouchMoved:
				OnToolTouchMoved();
				break;
			case TouchableComponent.TouchableComponentState.TouchEnded:
				OnToolTouchEnded();
				break;
			}
		}
	}

	public override void EnableAppliance(bool enable) {
		base.EnableAppliance(enable);

		if (enable) {
			InactivityManager.Instance.StartInactivityObject();
		}
		else {
			InactivityManager.Instance.StopAllInactivityObjects();
		}

		m_TouchableObject.IsActive = enable;
	}

	#endregion

	#region Protected Methods

	protected virtual void MoveTowardsTarget(float ratio) {
		transform.position = Vector3.Lerp(m_StartPosition, m_TargetPosition, ratio);

		m_CurrentRatio = ratio;

		OnToolMoved();

		// Exact comparison works because the ratio arrives clamped to 1 when the cut is complete.
		if (ratio == 1.0f) {
			m_IsSlicing = false;
			NotifyObservers(eCuttingEvents.TargetReached);

		}
		else {
			NotifyObservers(eCuttingEvents.ToolMoved);
		}

		// One sound per threshold crossing, and never more than m_SFXPerCut in a cut; a null clip
		// in the array skips that frame without counting.
		if (ratio > m_SFXIterator * (m_SFXPlayCount + 1) && m_SFXPlayCount != m_SFXPerCut && m_RandomSFX != null && m_RandomSFX.Length > 0) {
			int index = Random.Range(0, m_RandomSFX.Length);

			if (null != m_RandomSFX[index]) {
				AudioManager.Instance.PlaySFX(m_RandomSFX[index]);
				++m_SFXPlayCount;
			}
		}
	}

	protected virtual void OnToolMoved() {
		// override in derived classes to bring more functionality to the tool moving
	}

	protected virtual void OnToolTouchBegan() {
		DisableInactivityAnimation();

		m_StartTouch = m_TouchableObject.LastTouchWorldPosition;

		Vector3 v = m_TargetPosition - transform.position;
		// Moves the tool-to-target vector so it starts at the finger, letting later drags be
		// measured from where the touch began rather than from the tool.
		m_ProjectedTargetPosition = new Vector3(m_StartTouch.x + v.x, m_StartTouch.y + v.y, 0);

		// notify there was a touch began on the tool
		NotifyObservers(eCuttingEvents.ToolTouchBegan);
	}

	protected virtual void OnToolTouchMoved() {
		// override in derived classes to receive an OnToolTouchMoved event notification
	}

	protected virtual void OnToolTouchEnded() {
		EnableInactivityAnimation(InactivityObject.InactivityAnimation.SHAKE_ANIMATION);

		NotifyObservers(eCuttingEvents.ToolTouchEnded);
	}

	protected bool IsMovingTowardsTarget(Vector3 position) {
		Line firstLine = new Line(new Vector2(m_StartTouch.x, m_StartTouch.y), new Vector2(m_ProjectedTargetPosition.x, m_ProjectedTargetPosition.y));
		Line secondLine = new Line(new Vector2(m_StartTouch.x, m_StartTouch.y), new Vector2(position.x, position.y));

		// A non-negative dot product means the finger is within 90 degrees of the cut direction;
		// drags backwards are ignored.
		return Line.Dot(firstLine, secondLine) >= 0.0f;
	}


	protected virtual void SetTargetRatio(Vector3 touchPosition) {
		// first determine the angle between the target and the finger
		float angleBetween = Vector2.Angle(new Vector2(m_ProjectedTargetPosition.x - m_StartTouch.x, m_ProjectedTargetPosition.y - m_StartTouch.y), new Vector2(touchPosition.x - m_StartTouch.x, touchPosition.y - m_StartTouch.y));

		// now, get the movement that was made on the axis towards the target ('a' adjacent line)
		float cuttingIncrement = new Vector2(touchPosition.x - m_StartTouch.x, touchPosition.y - m_StartTouch.y).magnitude * Mathf.Cos(angleBetween * Mathf.Deg2Rad);

		// the movement we should add to the current position
		float distance = m_CurrentRatio * m_DistanceToTarget;

		// get the ratio
		float ratio = Mathf.Clamp01((distance + cuttingIncrement) / m_DistanceToTarget);

		// since sometimes the player may "move back" the knife we need to account for this by only adding the 
		if (ratio > m_CurrentTargetRatio) {
			// The target ratio only grows, so dragging back never undoes cutting.
			m_CurrentTargetRatio = ratio;
		}

		float distanceToProjectedTarget = Vector2.Distance(new Vector2(m_StartTouch.x, m_StartTouch.y), new Vector2(m_ProjectedTargetPosition.x, m_ProjectedTargetPosition.y));

		// project the start point to the last "movable" position in the way to take advantage of the "force"
		m_StartTouch = new Vector3(Mathf.Lerp(m_StartTouch.x, m_ProjectedTargetPosition.x, cuttingIncrement / distanceToProjectedTarget),
		                           Mathf.Lerp(m_StartTouch.y, m_ProjectedTargetPosition.y, cuttingIncrement / distanceToProjectedTarget),
		                           0);

		// A drag covering the whole remaining projected distance finishes the cut at once.
		if (cuttingIncrement / distanceToProjectedTarget >= 1.0f) {
			m_CurrentTargetRatio = 1.0f;
		}

		m_IsSlicing = true;
	}


	#endregion
}
