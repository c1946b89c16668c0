using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using TelraTia.Extensions;

/// <summary>
/// Ingredient egg.
/// Handles a type of ingredient - egg
/// </summary>
public class IngredientEgg : IngredientObject
{
	public Animation m_EggShellCrackingAnimation;
	public string m_CrackingAnimationName;
	public PulseHint m_PulseHint;

	public GameObject m_EggContent;
	public AudioClip m_CrackingSFX;
	
	protected bool m_CollisionDone;
	
	/// <summary>
	/// Set only after the egg reaches the bowl anchor; until then touches go to the base drag
	/// handling.
	/// </summary>
	protected bool m_TapEnabled;

	private bool m_IsCracking;
	/// <summary>
	/// Vector3.zero means no point outside the zone has been seen yet, and the snap to the edge is
	/// skipped.
	/// </summary>
	private Vector3 m_LastPointReached = Vector3.zero;

	public enum eEggState
	{
		CRACKED,
	}

	#region events listener
	public override void OnNotify(ISubject subject, object args)
	{
		if (subject is TouchableObject && args is TouchableComponent.TouchableComponentState)
		{
			switch ((TouchableComponent.TouchableComponentState)args)
			{
			case TouchableComponent.TouchableComponentState.TouchBegan:
				OnValidTouchBegan();
				break;
			case TouchableComponent.TouchableComponentState.TouchMoved:
				OnTouchMoved();
				break;
			case TouchableComponent.TouchableComponentState.TouchEnded:
				OnTouchEnd();
				break;
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Raises the valid touch begin event.
	/// </summary>
	protected override void OnValidTouchBegan()
	{
		if (m_TapEnabled)
		{
			switch (m_CurrentState)
			{
			case eIngredientObjectState.MOVE_TO_CONTAINER_ANCHOR:
				// Disabling touch stops a second tap from sending CRACKED again.
				m_TouchableObject.IsActive = false;
				
				NotifyObservers(eEggState.CRACKED);

				if (m_PulseHint != null)
				{
					m_PulseHint.StopPulsing(false);
					m_PulseHint.gameObject.SetActive(false);
				}
	
				UpdateToNextState();
				break;
			default:
				base.OnValidTouchBegan();
				break;
			}
		}
		else
		{
			base.OnValidTouchBegan();
		}
	}

	/// <summary>
	/// Raises the touch moved event.
	/// </summary>
	protected override void OnTouchMoved ()
	{
		switch (m_CurrentState)
		{
		case eIngredientObjectState.DRAGGED:
			// Check to see if the egg was dragged inside the containing bowl
			if (IsInDraggingZone())
			{
				DisableInactivityAnimation();
				// Set so that touch end does not treat this drag as a drop outside the zone.
				m_IsCracking = true;
				// Move the egg position to the bowl edge. Current position is inside the dragging zone
				if (m_LastPointReached != Vector3.zero)
				{
					MoveEggToBowlEdge();
				}
				CrackEgg();
				// Cancelling touches ends the drag here, so the egg is not dragged further during
				// the crack.
				TouchManager.Instance.CancelAllTouches();
			}
			else
			{
				// Save the last position outside the dragging zone
				m_LastPointReached = transform.position;
			}
			break;
		}
	}

	/// <summary>
	/// Moves the egg to bowl edge.
	/// </summary>
	protected virtual void MoveEggToBowlEdge()
	{
		float lDistance = Vector3.Distance(m_LastPointReached, transform.position);
		RaycastHit lHit;
		// Both points use the dragging zone's z so the ray stays in the zone's plane.
		Vector3 lStartPos = new Vector3(m_LastPointReached.x, m_LastPointReached.y, m_Bowl.m_DraggingZone.transform.position.z);
		Vector3 lEndPos = new Vector3(transform.position.x, transform.position.y, m_Bowl.m_DraggingZone.transform.position.z);

		// The ray is cast from the last point outside the zone towards the current position, and
		// its hit is taken as the bowl edge.
		if (Physics.Raycast(lStartPos, lEndPos - lStartPos, out lHit, lDistance))
		{
			if (lHit.point != Vector3.zero)
			{
				transform.position = new Vector3(lHit.point.x, lHit.point.y, transform.position.z);
			}
		}
	}

	/// <summary>
	/// Raises the touch end event.
	/// </summary>
	protected override void OnTouchEnd ()
	{
		switch (m_CurrentState)
		{
		case eIngredientObjectState.DRAGGED:
			if (!m_IsCracking && !IsInDraggingZone()) OnDraggedOutsideZone();
			break;
		}
	}
	
	/// <summary>
	/// Cracks the egg.
	/// </summary>
	protected virtual void CrackEgg()
	{
		if (m_EggShellCrackingAnimation != null)
		{
			AudioManager.Instance.PlaySFX(m_CrackingSFX);
			// The animation length is read from the named clip, so m_CrackingAnimationName must
			// name a clip on that Animation component.
			this.StartStoppableCoroutine(OnCrackingAnimationEnded(m_EggShellCrackingAnimation[m_CrackingAnimationName].length), true);
			m_EggShellCrackingAnimation.Play(m_CrackingAnimationName);
		}
		else
		{
			// Without a cracking animation the egg skips straight to the anchor move.
			UpdateToNextState(eIngredientObjectState.MOVE_TO_CONTAINER_ANCHOR);
		}
	}

	/// <summary>
	/// Raises the cracking animation ended event.
	/// </summary>
	protected virtual IEnumerator OnCrackingAnimationEnded(float time)
	{
		yield return new WaitForSeconds(time);
		UpdateToNextState(eIngredientObjectState.MOVE_TO_CONTAINER_ANCHOR);
	}

	/// <summary>
	/// Raises the moved to container anchor event.
	/// </summary>
	protected override void OnMovedToContainerAnchor(GameObject ingredientObject)
	{
		Vector3 newPos = m_TouchableObject.transform.position;
		// Takes the anchor's depth so the egg sits in the bowl's layer.
		newPos.z = m_BowlAnchor.position.z;
		m_TouchableObject.transform.position = newPos;

		m_TouchableObject.IsActive = true;
		// From here on the egg is tapped, not dragged.
		m_TouchableObject.IsDraggable = false;

		m_TapEnabled = true;

		if (m_PulseHint != null)
		{
			m_PulseHint.gameObject.SetActive(true);
			m_PulseHint.StartPulsing();
		}
	}

	/// <summary>
	/// Raises the add ingredients animation ended event.
	/// </summary>
	protected override void OnAddIngredientsAnimationEnded()
	{
		base.OnAddIngredientsAnimationEnded();

		AttachEggContentToSpecialIngredient();
	}

	/// <summary>
	/// Attaches the egg content to special ingredient.
	/// </summary>
	protected virtual void AttachEggContentToSpecialIngredient()
	{
		if (m_EggContent != null)
		{
			// The content is attached to the last added special ingredient of this type, so this
			// must run after the add animation has registered it.
			SpecialIngredient lLastSpecialIngredient = m_Bowl.BowlContentController.GetLastAddedSpecialIngredient(m_IngredientType);
			if (lLastSpecialIngredient != null)
			{
				lLastSpecialIngredient.AddIngredientVisual(m_EggContent);
			}
		}
	}
}
