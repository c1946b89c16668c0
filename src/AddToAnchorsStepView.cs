/*
 * Runs a step where the player fills scene anchors with items chosen from a tray. When the view
 * loads, it places the container item; when display starts, it gathers every scene anchor whose
 * type matches the step's AnchorType. The view is the tray's listener: a tap fills the first free
 * anchor, and a drop fills the anchor under the dropped item. Placing replaces what was there,
 * loads the new item, and may register it with RecipeManager. Once no anchor is free, the next
 * button appears. Finishing sends the last selected item id as an event.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Add to anchors step view will load having an ItemContainer (material, filler, sprinkle container) 
/// with a random item to choose, then will load an item to anchor in one of the anchors.
/// The way an item is selected depends on the ItemContainerProperties (random, drag)
/// The item will be spawned in the anchor type defined into the xml with an AnchorType Attribute.
/// If the step should keep the item selected after reset use RemoveAnchorItemOnReset.
/// </summary>
public class AddToAnchorsStepView : AddToAnchorsStepView<AddToAnchorsRecipeStep>
{
}

public class AddToAnchorsStepView<T> : RecipeStepView<T>, ITrayListener where T : AddToAnchorsRecipeStep
{
    public const string EVENT_ANCHOR_ITEM_FINALIZED = "ANCHOR_ITEM_FINALIZED";
    protected const string ANCHOR_CONTAINER_TAG = "AnchorObject";
    /// <summary>
    /// Passed as the fourth argument when the anchor container is registered in OnStepViewLoaded.
    /// </summary>
    protected const bool DISPLAY_INGREDIENT_FROM_RIGHT = true;

    /// <summary>
    /// One clip is picked at random and played each time an item is set to an anchor; null entries
    /// are skipped.
    /// </summary>
    public AudioClip[] m_RandomItemSetSFX;

    /// <summary>
    /// Round-robin cursor used by FindAvailableAnchor when every anchor is already taken; Reset
    /// sets it back to 0.
    /// </summary>
    protected int m_CurrentAnchorId;
    /// <summary>
    /// Filled by FindAnchors, which appends without clearing.
    /// </summary>
    protected List<RecipeItemAnchor> m_Anchors = new List<RecipeItemAnchor>();

    protected AddToAnchorsSceneSetup CustomSceneSetup { get { return SceneSetup as AddToAnchorsSceneSetup; } }

    #region LIFECYCLE

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_Anchors != null)
        {
            m_Anchors.Clear();
            m_Anchors = null;
        }
    }

    protected override void OnStepViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnStepViewLoaded(parameters);

        // The container is the recipe item whose component id the step maps to the "AnchorObject"
        // tag; it is placed only when both the item and the scene anchor exist.
        RecipeItem itemAnchorContainer = RecipeManager.Instance.GetRecipeItem(m_RecipeStep.RetrieveComponentIDByTag(ANCHOR_CONTAINER_TAG));
        if (CustomSceneSetup != null)
        {
            Transform itemAnchorContainerAnchor = CustomSceneSetup.m_AnchorContainerAnchor;
            if (itemAnchorContainer != null && itemAnchorContainerAnchor != null)
            {
                RegisterRecipeItem(itemAnchorContainer, itemAnchorContainerAnchor.position, itemAnchorContainerAnchor.localScale, DISPLAY_INGREDIENT_FROM_RIGHT, true);
            }
        }
    }

    protected override void OnStepStarted()
    {
        base.OnStepStarted();
        m_TrayController.OpenTray();
    }

    protected override void OnStepFinish()
    {
        // Sent before the base finishes the step, carrying the id of the last item set to an
        // anchor.
        SendEvent(EVENT_ANCHOR_ITEM_FINALIZED, m_RecipeStep.SelectedItem);
        base.OnStepFinish();
    }

    #endregion LIFECYCLE

    protected override void OnItemDisplayStarted()
    {
        base.OnItemDisplayStarted();
        // Anchors are gathered only once display starts.
        FindAnchors();
    }

    /// <summary>
    /// Loads the tray.
    /// The ITrayListener is set to this instance because the items behaviour depends on the ItemContainer touch action
    /// </summary>
    protected override void LoadTray()
    {
        base.LoadTray();
        if (m_TrayController != null)
        {
            m_TrayController.TrayListener = this;
        }
    }

    #region RESET_METHODS

    protected override void Reset()
    {
        base.Reset();

        //Remove the previously dropped item and set the current anchor item to null
        if (m_RecipeStep.RemoveAnchorItemOnReset)
        {
            //In case we don't have the anchors found yet
            if (m_Anchors == null || m_Anchors.Count == 0)
            {
                // Reset can run before display has started; the list is filled here so the anchors
                // can be emptied.
                FindAnchors();
            }

            for (int i = 0; i < m_Anchors.Count; ++i)
            {
                if (m_Anchors[i] != null)
                {
                    m_Anchors[i].RemoveItem();
                }
            }
        }
        m_CurrentAnchorId = 0;
    }

    #endregion //RESET_METHODS

    protected virtual void RegisterToRecipeManager(string id, object item)
    {
        RecipeManager.Instance.RegisterRecipeItem(id, item);
    }

    protected virtual void UnregisterToRecipeManager(string id, object item)
    {
        RecipeManager.Instance.UnregisterRecipeItem(id, item);
    }

    protected virtual void LoadAndPlaceItem(ItemContainer itemContainer, RecipeItemAnchor anchor)
    {
        // A null anchor makes this a no-op.
        if (anchor != null)
        {
            if (m_RecipeStep.AddToRecipeManager)
            {
                // The previous item is unregistered under the anchor's current id before the
                // anchor is emptied.
                UnregisterToRecipeManager(anchor.ItemId, anchor.Item);
            }

            m_RecipeStep.RemoveItem(anchor.ItemId);
            anchor.RemoveItem();
            
            // A null or empty item id loads nothing, which leaves the anchor empty and available.
            object item = LoadItem(itemContainer.m_ItemId);
            if (item != null)
            {
                anchor.SetItem(itemContainer.m_ItemId, item);
                // Called after SetItem has marked the anchor unavailable, so AreAnchorsFull can
                // see the last anchor being filled; it also sets SelectedItem.
                OnItemSetToAnchor(itemContainer.m_ItemId);
                m_RecipeStep.AddItem(anchor.ItemId);

                if (m_RecipeStep.AddToRecipeManager)
                {
                    RegisterToRecipeManager(itemContainer.m_ItemId, item);
                }
            }
        }
    }

    protected virtual void OnItemSetToAnchor(string itemID)
    {
        if (AreAnchorsFull())
        {
            ShowNextButton();
        }

        if (m_RandomItemSetSFX != null && m_RandomItemSetSFX.Length > 0)
        {
            // Random.Range with ints excludes the upper bound, so index is always a valid array
            // position.
            int index = Random.Range(0, m_RandomItemSetSFX.Length);
            if (null != m_RandomItemSetSFX[index])
            {
                AudioManager.Instance.PlaySFX(m_RandomItemSetSFX[index]);
            }
        }

        m_RecipeStep.SelectedItem = itemID;
    }

    #region UTILITY METHODS

    protected virtual void FindAnchors()
    {
        // Searches the whole scene for anchors; only those whose AnchorType equals the step's
        // AnchorType are kept.
        RecipeItemAnchor[] anchorsFound = (RecipeItemAnchor[])FindObjectsOfType(typeof(RecipeItemAnchor));
        foreach (RecipeItemAnchor anchor in anchorsFound)
        {
            if (anchor.AnchorType == m_RecipeStep.AnchorType)
            {
                m_Anchors.Add(anchor);
            }
        }
    }

    protected virtual RecipeItemAnchor FindAvailableAnchor()
    {
        // Returns the first free anchor in list order.
        for (int i = 0; i < m_Anchors.Count; ++i)
        {
            if (m_Anchors[i] != null && m_Anchors[i].IsAvailable)
            {
                return m_Anchors[i];
            }
        }

        // When all anchors are full, it cycles through them and replaces their items in turn: with
        // three anchors, the calls return 0, 1, 2, then 0 again.
        if (m_CurrentAnchorId >= m_Anchors.Count)
        {
            m_CurrentAnchorId = 0;
        }
        return m_Anchors[m_CurrentAnchorId++];
    }

    protected virtual bool AreAnchorsFull()
    {
        // Null entries count as full.
        for (int i = 0; i < m_Anchors.Count; ++i)
        {
            if (m_Anchors[i] != null && m_Anchors[i].IsAvailable)
            {
                return false;
            }
        }
        return true;
    }

    protected virtual object LoadItem(string itemName)
    {
        if (!string.IsNullOrEmpty(itemName))
        {
            return RecipeAssetsLoader.LoadAssetItem(m_RecipeStep.ItemType, itemName, m_RecipeStep.ItemPrefabPath);
        }
        return null;
    }

    /// <summary>
    /// The z coordinate is flattened to the anchor's depth, so only the x and y overlap with the
    /// box collider decides the hit. The first matching anchor in list order wins.
    /// </summary>
    protected virtual bool CheckAndSetOverAnchor(ItemContainer itemContainer)
    {
        for (int i = 0; i < m_Anchors.Count; ++i)
        {
            if (m_Anchors[i] != null)
            {
                BoxCollider anchorCollider = m_Anchors[i].GetComponent<BoxCollider>();
                Vector3 position = itemContainer.transform.position;
                position.z = m_Anchors[i].transform.position.z;

                if (anchorCollider.bounds.Contains(position))
                {
                    LoadAndPlaceItem(itemContainer, m_Anchors[i]);
                    return true;
                }
            }
        }

        return false;
    }

    #endregion //UTILITY METHODS

    #region ITrayListener
    public virtual void OnItemTouchTap(ItemContainer itemContainer)
    {
        LoadAndPlaceItem(itemContainer, FindAvailableAnchor());
    }

    public virtual void OnItemTouchDrag(ItemContainer itemContainer)
    {}

    public virtual void OnItemTouchDrop(ItemContainer itemContainer)
    {
        // A drop outside every anchor changes nothing; the tray highlights the last selected item
        // instead.
        if (!CheckAndSetOverAnchor(itemContainer))
        {
            if (m_TrayController != null)
            {
                m_TrayController.HighlightItem(m_RecipeStep.SelectedItem);
            }
        }
    }

    #endregion ITrayListener
}
