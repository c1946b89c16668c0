/*
 * Step view that places the recipe's single glass on the first anchor. The glass is read from the
 * recipe manager's bowl table under a fixed key and registered at the anchor when the view loads.
 * It is set onto that anchor when the step starts, and detached from its parent on reset or step
 * change.
 */
using System.Collections.Generic;
using UnityEngine;

public class AddGlassStepView : AddGlassStepView<AddGlassRecipeStep>
{
}

public class AddGlassStepView<T> : AddToAnchorsStepView<T> where T : AddGlassRecipeStep
{
	/// <summary>
	/// Key under which the glass is stored and registered, whatever id the base passes in.
	/// </summary>
	protected const string GLASS_RECIPE_MANAGER_ID = "SmoothieBowl";
    protected Bowl m_Glass;

    protected override void LoadTray()
    {
        base.LoadTray();

        if(m_TrayController != null)
        {
            m_TrayController.HighlightItem(m_RecipeStep.SelectedItem);
        }
    }

    protected override void RegisterToRecipeManager(string id, object item)
    {
        // The glass takes the fixed key as its item ID and is registered again at the origin with
        // unit scale.
        base.RegisterToRecipeManager(GLASS_RECIPE_MANAGER_ID, item);
        m_Glass = item as Bowl;
        m_Glass.ItemID = GLASS_RECIPE_MANAGER_ID;
        RegisterRecipeItem(m_Glass, Vector3.zero, Vector3.one, true, true);
    }

    protected override void UnregisterToRecipeManager(string id, object item)
    {
        base.UnregisterToRecipeManager(GLASS_RECIPE_MANAGER_ID, item);
        m_ItemPositionner.UnregisterItem(item as Bowl);
    }

    protected override void OnStepStarted()
    {
        base.OnStepStarted();
        ShowNextButton();
        // Starting the step needs at least one anchor. The glass goes on anchor 0, and the
        // preselected item is reported as placed.
        m_Anchors[0].SetItem(GLASS_RECIPE_MANAGER_ID, m_Glass);
        OnItemSetToAnchor(m_RecipeStep.SelectedItem);
    }

    protected override void OnStepViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnStepViewLoaded(parameters);
        FindAnchors();
        m_Glass = RecipeManager.Instance.BowlsInRecipe[GLASS_RECIPE_MANAGER_ID] as Bowl;
        RegisterRecipeItem(m_Glass, m_Anchors[0].transform.position, m_Anchors[0].transform.localScale, true, true);
    }

    protected override void Reset()
    {
        base.Reset();

        if(m_Glass != null)
        {
            m_Glass.transform.parent = null;
        }
    }

    protected override void OnStepChanged()
    {
        base.OnStepChanged();

        for(int i = 0; i < m_Anchors.Count; ++i)
        {
            if(m_Anchors[i] != null)
            {
                ((Component)m_Anchors[i].Item).transform.parent = null;
            }
        }
    }
}
