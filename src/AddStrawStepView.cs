/*
 * Step view for adding a straw. On load it fetches the current step's bowl and registers it at the
 * scene's anchor-container point, logging an error when a piece is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class AddStrawStepView : AddStrawStepView<AddStrawRecipeStep>
{
}

public class AddStrawStepView<T> : AddToAnchorsStepView<T> where T : AddStrawRecipeStep
{
    protected Bowl m_Bowl;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_Bowl = null;
	}
	
    public override void LoadStep()
    {
        base.LoadStep();

        if(m_RecipeStep != null)
        {
            m_Bowl = RecipeManager.Instance.BowlsInRecipe[RecipeManager.Instance.GetCurrentRecipeStep().RecipeStepBowl(string.Empty)] as Bowl;

            if(CustomSceneSetup != null && m_Bowl != null)
            {
                // The bowl takes both the position and the scale of the custom scene's
                // anchor-container transform.
                Transform target = CustomSceneSetup.m_AnchorContainerAnchor;
                if(target != null)
                {
                    RegisterRecipeItem(m_Bowl, target.position, target.localScale, true, true);
                }
                else
                {
                    Debug.LogError("m_DessertAnchor is null.");                
                }
            }
            else
            {
                Debug.LogError("CustomSceneSetup or m_Bowl is null.");
            }
        }
    }

    protected override void OnStepViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnStepViewLoaded(parameters);
        HideNextButton();
    }
}
