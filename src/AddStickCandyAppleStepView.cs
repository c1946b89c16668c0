/*
 * Step view for putting a stick into a candy apple. It looks up the apple, registers it as a
 * recipe item and hides the next button. It also hides or shows the apple's leaf as the stick is
 * placed or undone.
 */
using System.Collections.Generic;
using UnityEngine;

public class AddStickCandyAppleStepView : AddStickCandyAppleStepView<AddStickCandyAppleRecipeStep>
{
}

/// <summary>
/// View used when placing a stick in candy apple recipe.
/// </summary>
public class AddStickCandyAppleStepView<T> : AddToAnchorsStepView<T> where T : AddStickCandyAppleRecipeStep
{
    protected CandyApple m_CandyApple;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_CandyApple = null;
	}
	
    public override void LoadStep()
    {
        base.LoadStep();

        if(m_RecipeStep != null)
        {
            // The apple is found through the component ID that the current step tags as the anchor
            // container. A missing or non-CandyApple item leaves the field null and skips
            // registration.
            m_CandyApple = RecipeManager.Instance.GetRecipeItem(RecipeManager.Instance.GetCurrentRecipeStep().RetrieveComponentIDByTag(ANCHOR_CONTAINER_TAG)) as CandyApple;
            if(m_CandyApple != null)
            {
                RegisterRecipeItem(m_CandyApple, Vector3.zero, Vector3.one, true, true);
            }
        }

    }

    protected override void OnStepViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnStepViewLoaded(parameters);
        HideNextButton();
    }

    protected override void OnPreviousStep()
    {
        base.OnPreviousStep();

        if(m_CandyApple != null)
        {
            m_CandyApple.RevealLeaf();
        }
    }

    protected override void LoadAndPlaceItem(ItemContainer itemContainer, RecipeItemAnchor anchor)
    {
        base.LoadAndPlaceItem(itemContainer, anchor);

        if(m_CandyApple != null)
        {
            // The leaf is hidden once a stick is placed, and shown again when going back or
            // resetting.
            m_CandyApple.HideLeaf();
        }
    }

    protected override void Reset()
    {
        base.Reset();

        if(m_CandyApple != null)
        {
            m_CandyApple.RevealLeaf();
        }
    }
}
