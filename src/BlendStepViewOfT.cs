/*
 * Runs the blending step of a recipe. When the appliance arrives, the blender base is hidden and
 * registered, and its cap is parked above its anchor. After a delay, or when the base reports
 * IDLE, the blender container is animated toward its destination. Each arrival bumps a shared
 * counter, and at BLENDER_PARTS_COUNT the container is parented to the base and the cap is
 * lowered, after which the appliance is enabled. The base's SUCCESS or FAILED state then sends the
 * matching event, and SUCCESS also advances the step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TelraTia.Extensions;

public class BlendStepView<T> : RecipeStepView<T> where T : BlendRecipeStep
{
	protected const int BLENDER_PARTS_COUNT = 2;
	protected const float BLENDER_PARTS_MOVE_DURATION = 1f;
	/// <summary>
	/// The cap starts this many units above its anchor's Y position and is animated down in
	/// OnMountCompleted.
	/// </summary>
	protected const float BLENDER_CAPS_START_OFFSET = 50f;
	
	public const string BLEND_FAILED_EVENT = "BlendFailed";
	public const string BLEND_SUCCESS_EVENT = "BlendSuccess";
	
	protected const float BLENDER_CONTAINER_MOVE_DELAY = 1.5f;
	
	public Transform m_BlenderBaseAnchor;
	public Transform m_BlenderContainerAnchor;
	protected BlenderBase m_CurrentBlenderBase;
	protected Bowl m_Blender;
	protected InterpolationAnimation m_MountBlenderOnBaseAnimation;
	
	/// <summary>
	/// Counts arrivals toward BLENDER_PARTS_COUNT. It is cleared to 0 when the mount completes, so
	/// the next mount counts from scratch.
	/// </summary>
	protected int m_ItemInPlace;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		m_BlenderBaseAnchor = null;
		
		if (m_CurrentBlenderBase != null)
		{
			m_CurrentBlenderBase.UnregisterObserver(this);
		}
		
		if (m_Blender != null)
		{
			m_Blender.UnregisterObserver(this);
		}
	}

	protected override void OnStepViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnStepViewLoaded(parameters);
		
		m_Blender = RecipeManager.Instance.BowlsInRecipe["Blender"] as Bowl;
		if (m_Blender != null)
		{
			RegisterRecipeItem(m_Blender, m_Blender.transform.position, m_Blender.transform.localScale, true, true);
			m_Blender.RegisterObserver(this);
		}
	}

	protected override void OnStepChanged()
	{
		base.OnStepChanged();
		
		if (m_MountBlenderOnBaseAnimation != null)
		{
			m_MountBlenderOnBaseAnimation.StopAnimation();
		}
		
		(m_Blender.BowlContentController as BlenderContentController).OnStepChanged();
	}

	protected override void StartClosingSequence()
	{
		// The blender was parented under the base's anchor in OnMountCompleted, so it is detached
		// before the base sequence runs.
		m_Blender.transform.parent = null;
		
		base.StartClosingSequence();
	}
	
	protected override void InitAppliance(ApplianceTool appliance)
	{
		(m_Blender.BowlContentController as BlenderContentController).ResetBlendingStep();
		
		m_CurrentBlenderBase = appliance as BlenderBase;
		m_CurrentBlenderBase.RegisterObserver(this);

		// The base stays disabled and hidden until OnReadyToBlend enables it after the cap lands.
		m_CurrentBlenderBase.EnableAppliance(false);
		m_CurrentBlenderBase.gameObject.SetActive(false);
		
		RegisterRecipeItem(m_CurrentBlenderBase, m_BlenderBaseAnchor.position, m_BlenderBaseAnchor.localScale, false, true);
		
		m_ItemPositionner.DisplaySingleItem(m_CurrentBlenderBase);
		
		m_CurrentBlenderBase.m_BlenderCap.transform.position = new Vector3(m_CurrentBlenderBase.m_CapAnchor.position.x, m_CurrentBlenderBase.m_CapAnchor.position.y + BLENDER_CAPS_START_OFFSET, m_CurrentBlenderBase.m_CapAnchor.position.z);
		m_Blender.DesactivateShadow();
		
		if (m_BlenderContainerAnchor != null)
		{
			// The delayed container move only runs when a dedicated container anchor is set.
			// Without one, mounting waits for the base's IDLE notification.
			this.StartStoppableCoroutine(WaitThenMoveContainer(), true);
		}

		base.InitAppliance(appliance);
	}
	
	protected virtual void OnSuccess()
	{
		SendEvent(BLEND_SUCCESS_EVENT, null);
		
		OnNextStep();
	}
	
	protected override void OnPreviousStep()
	{
		base.OnPreviousStep();
		
		(m_Blender.BowlContentController as BlenderContentController).ResetBlendingStep();
		
		if (m_CurrentBlenderBase != null)
		{
			m_CurrentBlenderBase.Reset();
		}
	}
	
	protected virtual void MountBlenderOnBase()
	{
		// The container anchor takes priority. Otherwise the blender heads straight for the base's
		// blender anchor.
		Vector3 destinationPosition = m_BlenderContainerAnchor != null ? m_BlenderContainerAnchor.position : m_CurrentBlenderBase.m_BlenderAnchor.position;
		m_MountBlenderOnBaseAnimation = InterpolationAnimation.InterpolateObject(m_Blender.gameObject, destinationPosition, Vector3.zero, Vector3.one, BLENDER_PARTS_MOVE_DURATION, InterpolationAnimation.EaseInOutType.Quad, OnItemMoved);
		// The destination is a world position, so the interpolation must not be local.
		m_MountBlenderOnBaseAnimation._IsLocal = false;
		m_MountBlenderOnBaseAnimation.StartAnimation();
	}
	
	protected virtual void OnItemMoved(GameObject animatedObject)
	{
		++m_ItemInPlace;
		
		// For example, the first arrival makes the count 1, and the second makes it 2, which
		// equals BLENDER_PARTS_COUNT and triggers the mount completion.
		if (m_ItemInPlace == BLENDER_PARTS_COUNT)
		{
			OnMountCompleted(null);
		}
	}
	
	protected virtual void OnMountCompleted(GameObject animatedObject)
	{
		m_ItemInPlace = 0;
		
		// Parenting to the anchor and zeroing the local position snaps the blender exactly onto
		// the base, whatever its animated destination was.
		m_Blender.gameObject.transform.parent = m_CurrentBlenderBase.m_BlenderAnchor;
		m_Blender.transform.localPosition = Vector3.zero;
		
		Vector3 destinationPosition = m_CurrentBlenderBase.m_CapAnchor.position;
		m_MountBlenderOnBaseAnimation = InterpolationAnimation.InterpolateObject(m_CurrentBlenderBase.m_BlenderCap, destinationPosition, Vector3.zero, Vector3.one, BLENDER_PARTS_MOVE_DURATION, InterpolationAnimation.EaseInOutType.Quad, OnReadyToBlend);
		m_MountBlenderOnBaseAnimation._IsLocal = false;
		m_MountBlenderOnBaseAnimation.StartAnimation();
	}
	
	private void OnReadyToBlend(GameObject animatedObject)
	{
		m_CurrentBlenderBase.EnableAppliance(true);
	}
	
	private IEnumerator WaitThenMoveContainer()
	{
		yield return new WaitForSeconds(BLENDER_CONTAINER_MOVE_DELAY);
		
		MountBlenderOnBase();
	}

	#region Observer methods
	public override void OnNotify (ISubject aSubject, object aArgs)
	{
		base.OnNotify (aSubject, aArgs);
		
		// Only BlenderBase state values are handled here. Every other notification goes to the
		// base class alone.
		if (aSubject is BlenderBase && aArgs is BlenderBase.eState)
		{
			BlenderBase.eState state = (BlenderBase.eState) aArgs;
			switch (state)
			{
				case BlenderBase.eState.IDLE:
					// Starts (or restarts) the container move and also counts one arrival
					// directly. The mount then completes once the count reaches
					// BLENDER_PARTS_COUNT, as soon as either animation finishes.
					MountBlenderOnBase();
					OnItemMoved(null);
					break;
				case BlenderBase.eState.SUCCESS:
					OnSuccess();
					break;
				case BlenderBase.eState.FAILED:
					SendEvent(BLEND_FAILED_EVENT, null);
					break;
			}
		}
	}
	#endregion
}
