using UnityEngine;
using System.Collections.Generic;
using BakingTools;

/// <summary>
/// Class: MivilinDippingStepView
/// </summary>
public class MivilinDippingStepView : MivilinDippingStepView<MivilinDippingRecipeStep>
{
}

/// <summary>
/// Class: MivilinDippingStepView
/// </summary>
public class MivilinDippingStepView<T> : DippingStepView<T> where T : MivilinDippingRecipeStep
{
	#region Members

	protected string NEW_TOOL_NAME = "CakePopSmallSpoon";

	#endregion
    
    #region StepView

    /// <summary>
    /// Tells the cake pop which part this step works on.
    /// </summary>
    protected override void OnStepViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnStepViewLoaded(parameters);
		
		if(m_Dessert is CakePop)
		{
			((CakePop)m_Dessert).SetPartName(m_RecipeStep.PartName);
		}
	}
	
	protected override void OnViewOpened()
	{
		base.OnViewOpened();

		if(m_DippableObject != null)
		{
			DippingController dc = m_DippableObject.GetComponent<DippingController>();

			if(dc is CakePopDippingController)
			{
				((CakePopDippingController)dc).SetPart(m_RecipeStep.PartName);
			}
		}
	}
	
	override protected void InitAppliance(ApplianceTool appliance)
	{
		// A spoon left unparented by a previous step is reused so the same spoon carries over.
		GameObject originalSpoon = GameObject.Find(NEW_TOOL_NAME);

		if(originalSpoon != null && originalSpoon.transform.parent == null)
		{
			// The new appliance is destroyed and the kept spoon is taken back under this view.
			Destroy(appliance.gameObject);
			appliance = originalSpoon.GetComponent<ApplianceTool>();
			appliance.transform.parent = this.transform;
			m_ItemPositionner.RegisterItem(appliance);
		}
		
		//custom appliance, check if we have a sprite id associated
		if(appliance != null && appliance is DippingTool && m_RecipeStep.SpriteId != null
		   && ((DippingTool)appliance).m_Chunk != null)
		{
			//assigned the sprite id
			BudgeSprite chunk = ((DippingTool)appliance).m_Chunk;
			if(chunk != null)
			{
				chunk.SpriteId = chunk.GetSpriteIdFromName(m_RecipeStep.SpriteId);
			}
		}
		
		base.InitAppliance(appliance);
	}

	#endregion

	#region IObserver

	public override void OnNotify(ISubject subject, System.Object args)
	{
		base.OnNotify(subject, args);
		
		if(subject is DippingController && args is DippingController.eDippingEvent)
		{
			switch((DippingController.eDippingEvent)args)
			{
				case DippingController.eDippingEvent.READY_TO_FINISH:
				{
					OnToolReadyToFinish();		
					break;
				}
			}
		}
	}

	#endregion

	#region Listener

	override protected void OnDippingSequenceCompleted()
	{
		// When the next step has the same name and uses this tool, the tool is detached and
		// renamed for reuse instead of the usual finish.
		if (IsNextStepApplianceIsTheSame())
		{
			m_DippableObject.GetComponent<CakePopDippingController>().MoveBackToStartAnchor();
			m_DippableObject.transform.parent = null;
			// The name must match the lookup in InitAppliance for the next step to find it.
			m_DippableObject.name = NEW_TOOL_NAME;
			m_ItemPositionner.UnregisterItem(m_DippableObject);
		}
		else
		{
			// Normal process
			base.OnDippingSequenceCompleted();
		}
	}

	/// <summary>
	/// Determines whether the next step appliance is the same as the current one.
	/// </summary>
	/// <returns><c>true</c> if next step appliance is the same as the current one; otherwise, <c>false</c>.</returns>
	protected virtual bool IsNextStepApplianceIsTheSame()
	{
		// When no next step exists, the appliance is not reused.
		RecipeStep nextStep = RecipeManager.Instance.GetNextRecipeStep();
		
		// Check if next step
		if (nextStep != null && nextStep.StepName == m_RecipeStep.StepName)
		{
			// Check same appliance
			List<string> appliances = nextStep.Appliances;
			
			// Only a single-appliance step counts, matched by name containment.
			if (appliances.Count == 1 && m_DippableObject.name.Contains(appliances[0]))
			{
				// Do not reset X position
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Raises the tool ready to finish event.
	/// </summary>
	virtual protected void OnToolReadyToFinish()
	{
		// Step finishing waits until the tool has returned to its start position.
		OnStepFinish();
	}

	#endregion
}
