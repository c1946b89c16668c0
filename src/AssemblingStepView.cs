/*
 * Runs the assembling step of a recipe: it looks up the step's dessert, subscribes to that
 * dessert's AssembleController and reacts to its events. LoadStep subscribes, StartOpeningSequence
 * places the dessert at the scene's anchor, and OnDisplayCompleted enables assembly input and
 * starts the hint. ASSEMBLING hides the hint. ASSEMBLED sends EVENT_ASSEMBLE_COMPLETE, locks input
 * and moves on. Going back resets the assembly. The non-generic class fixes the step type to
 * AssemblingRecipeStep.
 */
using UnityEngine;

/// <summary>
/// Loads and handles the assembling of a cake.
/// </summary>
public class AssemblingStepView : AssemblingStepView<AssemblingRecipeStep> 
{
	
}

public class AssemblingStepView<T> : RecipeStepView<T> where T : AssemblingRecipeStep
{
	#region Constants

	public const string EVENT_ASSEMBLE_COMPLETE = "ASSEMBLE_COMPLETE";

	#endregion

	#region Variables
	
	/// <summary>
	/// Hint animation shown until the dessert starts assembling.
	/// </summary>
	public LineHintAnimation m_Hint;

	/// <summary>
	/// Local dessert from the Dessert parsed recipe in the current recipe params.
	/// </summary>
	protected Dessert m_Dessert;

	#endregion
	
	protected AssembleSceneSetup CustomSceneSetup {get {return SceneSetup as AssembleSceneSetup;}}
	
	#region MonoBehaviour functions
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_Dessert = null;
	}
	
	#endregion // MonoBehaviour functions
	
	#region Loading Recipe Step
	
	public override void LoadStep()
	{
		base.LoadStep();
		if (m_RecipeStep!=null)
		{
			// The dessert must already be in RecipeManager's DessertsInRecipe under the key
			// returned for this step.
			m_Dessert = RecipeManager.Instance.DessertsInRecipe[m_RecipeStep.RecipeStepDessert(string.Empty)];
			// Subscribing before the step is shown ensures ASSEMBLING and ASSEMBLED reach
			// OnNotify.
			m_Dessert.AssembleController.RegisterObserver(this);
		}
	}
	
	#endregion // Loading Recipe Step
	
	#region Observer methods
	
	public override void OnNotify (ISubject subject, object args)
	{
		base.OnNotify (subject, args);
		if (subject is AssembleController && args is AssembleController.eAssemblingEvent)
		{
			switch ((AssembleController.eAssemblingEvent)args)
			{
				case AssembleController.eAssemblingEvent.ASSEMBLING:
					m_Hint.StopAnimation();
					m_Hint.gameObject.SetActive(false);
					break;
				case AssembleController.eAssemblingEvent.ASSEMBLED:
					SendEvent(EVENT_ASSEMBLE_COMPLETE);
					// Assemblable is disabled before advancing so the dessert takes no more
					// assembly input. ResetAssembling and OnDisplayCompleted enable it again.
					m_Dessert.AssembleController.m_TopLayer.GetComponent<Assemblable>().enabled = false;
					OnNextStep();
					break;
			}
		}
	}
	
	#endregion
	
	#region Override methods
	
	protected override void OnPreviousStep()
	{
		base.OnPreviousStep();
		ResetAssembling();
	}

	protected override void StartOpeningSequence()
	{
		// The dessert is registered only when the scene setup is an AssembleSceneSetup with an
		// anchor. Otherwise the base sequence runs without it.
		if(CustomSceneSetup != null)
		{
			Transform dessertAnchor = CustomSceneSetup.m_DessertAnchor;
			if(dessertAnchor != null)
			{
				RegisterRecipeItem(m_Dessert, dessertAnchor.position, dessertAnchor.localScale, true, true);
			}
		}
		base.StartOpeningSequence();
	}
	
	protected override void OnDisplayCompleted()
	{
		base.OnDisplayCompleted();
		m_Dessert.AssembleController.m_TopLayer.GetComponent<Assemblable>().enabled = true;
		m_Hint.gameObject.SetActive(true);
		m_Hint.StartAnimation();		
	}
	
	#endregion // Override methods
	
	#region Reset

	protected virtual void ResetAssembling()
	{
		// m_Dessert is null when LoadStep had no recipe step, so going back then resets nothing.
		if (m_Dessert!=null)
		{
			m_Dessert.AssembleController.Reset();
			m_Dessert.AssembleController.m_TopLayer.GetComponent<Assemblable>().enabled = true;
		}
	}

	#endregion
	
	#region Private methods
	
	protected virtual void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// Cancelling touches on pause keeps a drag in progress from carrying over the pause.
			TouchManager.Instance.CancelAllTouches();
		}
	}
	
	#endregion
}
