/*
 * A step where the player picks gel patterns from a tray, puts them on scene anchors and then
 * traces them with the gel tool. Tapping an item places it on the first free anchor. Dropping it
 * places it on the anchor whose box collider holds the item's position. Both paths go through
 * LoadAndPlaceItem, which clears the canvas, swaps the anchor's item, records it on the step and
 * can register it with RecipeManager. It then fades the item in and glides the tool to the
 * pattern's start point. Anchors are collected by AnchorType when item display starts, and emptied
 * on reset and when the step finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GelStepView : GelStepView<GelRecipeStep>
{

}

/// <summary>
/// Generic so that subclasses can require a derived recipe step type.
/// </summary>
public class GelStepView<T> : RevealingStepView<T>, ITrayListener where T : GelRecipeStep 
{
	protected const string ANCHOR_CONTAINER_TAG = "GelObject";

	protected const bool DISPLAY_INGREDIENT_FROM_RIGHT = true;

	public Transform m_ContainerAnchor = null;
	public AudioClip[] m_RandomItemSetSFX = null;

	/// <summary>
	/// Round-robin index that FindAvailableAnchor uses once every anchor is taken. ClearAnchors
	/// sets it back to 0.
	/// </summary>
	protected int m_CurrentAnchorId = 0;

	protected List<RecipeItemAnchor> m_Anchors = new List<RecipeItemAnchor>();

	/// <summary>
	/// Black unless changed; on step start it is applied as both canvas colours.
	/// </summary>
	protected Color m_GelColor = Color.black;

	//============================================================
	// Overrides
	//============================================================
	protected override void Start()
	{
		base.Start();

		m_ItemTag = ANCHOR_CONTAINER_TAG;
	}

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

		// The container is the recipe item behind the step component tagged "GelObject". It is
		// registered at m_ContainerAnchor's position and scale only when both the item and the
		// anchor exist.
		RecipeItem containerItem = RecipeManager.Instance.GetRecipeItem(m_RecipeStep.RetrieveComponentIDByTag(ANCHOR_CONTAINER_TAG));
		if (containerItem != null && m_ContainerAnchor != null)
		{
			RegisterRecipeItem(containerItem, m_ContainerAnchor.position, m_ContainerAnchor.localScale, true, true);
		}
	}

	protected override void OnStepStarted()
	{
		base.OnStepStarted();

		foreach (RevealingCanvas canvas in m_Canvas)
		{
			canvas.SetColors(m_GelColor, m_GelColor);
		}
	}

	protected override void OnStepFinish()
	{
		// Anchors are emptied before the base finish logic runs.
		ClearAnchors();

		base.OnStepFinish();
	}

	protected override void OnItemDisplayStarted()
	{
		base.OnItemDisplayStarted();

		// Fills m_Anchors with the scene anchors for this step's AnchorType.
		FindAnchors();
	}

	protected override void LoadTray()
	{
		base.LoadTray();

		if (m_TrayController != null)
		{
			// Routes tray touch events to OnItemTouchTap and OnItemTouchDrop here.
			m_TrayController.TrayListener = this;
		}
	}

	protected override void Reset()
	{
		base.Reset();

		ClearAnchors();
	}

	//============================================================
	// Protected Methods
	//============================================================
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
		// Clearing first means any gel already traced is wiped whenever a pattern is placed or
		// swapped.
		ClearCanvas();

		if (anchor != null)
		{
			// The old item id is removed from the step before the anchor is emptied, so the step
			// lists only the current item.
			m_RecipeStep.RemoveItem(anchor.ItemId);

			anchor.RemoveItem();

			object item = LoadItem(itemContainer.m_ItemId);
			
			// If loading fails, the anchor stays empty. The hint and move calls below still run,
			// but both do nothing for null.
			if (item != null)
			{
				anchor.SetItem(itemContainer.m_ItemId, item);

				OnItemSetToAnchor(itemContainer.m_ItemId);

				m_RecipeStep.AddItem(anchor.ItemId);

				// Registration with RecipeManager is controlled by the step's addToRecipeManager
				// attribute.
				if (m_RecipeStep.AddToRecipeManager)
				{
					RegisterToRecipeManager(itemContainer.m_ItemId, item);
				}
			}

			AddFadingHintToItem(item);
			MoveApplianceToItemAnchor(item);
		}
	}

	protected virtual object LoadItem(string itemName)
	{
		if (!string.IsNullOrEmpty(itemName))
		{
			return RecipeAssetsLoader.LoadAssetItem(m_RecipeStep.ItemType, itemName, m_RecipeStep.ItemPrefabPath);
		}

		return null;
	}

	protected virtual void MoveApplianceToItemAnchor(object item)
	{
		// Only a bare GameObject result is treated as a pattern; a Component result skips the
		// glide.
		if (item != null && item is Component == false)
		{
			GelPattern pattern = (item as GameObject).GetComponent<GelPattern>();

			if (pattern != null && pattern.m_ApplianceStartAnchor != null)
			{
				if (m_RevealingTool.m_TouchableObject != null)
				{
					// Touch is turned off while the tool glides; OnRevealingToolMovementCompleted
					// turns it back on.
					m_RevealingTool.m_TouchableObject.IsActive = false;
				}

				((GelTool)m_RevealingTool).MoveApplianceToItemAnchor(new Vector3(pattern.m_ApplianceStartAnchor.position.x, 
					pattern.m_ApplianceStartAnchor.position.y, m_RevealingTool.m_ToolVisual.transform.position.z));
			}
		}
	}

	/// <summary>
	/// Its name matches the oncomplete callback that GelTool gives iTween for the glide.
	/// </summary>
	protected virtual void OnRevealingToolMovementCompleted()
	{
		if (m_RevealingTool.m_TouchableObject != null)
		{
			m_RevealingTool.m_TouchableObject.IsActive = true;
		}
	}

	protected virtual void OnItemSetToAnchor(string itemID)
	{
		// The Next button appears once no anchor is left available.
		if (this.AreAnchorsFull())
		{
			this.ShowNextButton();
		}

		if(m_RandomItemSetSFX != null && m_RandomItemSetSFX.Length > 0)
		{
			// With integers, Random.Range excludes the maximum, so the index is 0 to Length-1.
			int SFXIndex = UnityEngine.Random.Range(0, m_RandomItemSetSFX.Length);
			if(null != m_RandomItemSetSFX[SFXIndex])
			{
				AudioManager.Instance.PlaySFX(m_RandomItemSetSFX[SFXIndex]);
			}
		}
		
		// Stored on the step so a failed drop can highlight it again, and so other steps can read
		// it.
		m_RecipeStep.SelectedItem = itemID;
	}

	protected virtual void ClearAnchors()
	{
		// Fills the list lazily if it is empty, so clearing works even before item display starts.
		if (m_Anchors == null || m_Anchors.Count == 0)
		{
			FindAnchors();
		}

		for (int i = 0; i < m_Anchors.Count; i++)
		{
			if (m_Anchors[i] != null)
			{
				m_Anchors[i].RemoveItem();
			}
		}

		// After clearing, the round-robin starts again from the first anchor.
		m_CurrentAnchorId = 0;
	}

	protected override void ClearCanvas()
	{
		foreach (RevealingCanvas canvas in m_Canvas)
		{
			canvas.Clear(Color.clear);
			// Each canvas is cleared to transparent and its evaluation reset. The base version is
			// not called.
			canvas.Evaluation.Reset();
		}
	}

	protected virtual void FindAnchors()
	{
		// Searches the whole scene and keeps only anchors whose AnchorType string equals the
		// step's.
		RecipeItemAnchor[] anchors = (RecipeItemAnchor[])GameObject.FindObjectsOfType(typeof(RecipeItemAnchor));
		foreach (RecipeItemAnchor anchor in anchors)
		{
			if (anchor.AnchorType == m_RecipeStep.AnchorType)
			{
				m_Anchors.Add(anchor);
			}
		}
	}

	protected virtual RecipeItemAnchor FindAvailableAnchor()
	{
		for (int i = 0; i < m_Anchors.Count; i++)
		{
			if (m_Anchors[i] != null && m_Anchors[i].IsAvailable)
			{
				return m_Anchors[i];
			}
		}

		// When no anchor is free, the full anchors are reused in turn. With 3 full anchors,
		// successive calls return 0, 1, 2, then wrap to 0.
		if (m_CurrentAnchorId >= m_Anchors.Count)
		{
			m_CurrentAnchorId = 0;
		}

		return m_Anchors[m_CurrentAnchorId++];
	}

	protected virtual bool AreAnchorsFull()
	{
		for (int i = 0; i < m_Anchors.Count; i++)
		{
			if (m_Anchors[i] != null && m_Anchors[i].IsAvailable)
			{
				return false;
			}
		}

		return true;
	}

	protected virtual bool CheckAndSetOverAnchor(ItemContainer itemContainer)
	{
		for (int i = 0; i < m_Anchors.Count; i++)
		{
			if (m_Anchors[i] != null)
			{
				BoxCollider anchorCollider = m_Anchors[i].GetComponent<BoxCollider>();

				Vector3 itemPosition = itemContainer.transform.position;
				// The z value is set to the anchor's depth, so the bounds test effectively checks
				// only x and y.
				itemPosition.z = m_Anchors[i].transform.position.z;
				if (anchorCollider.bounds.Contains(itemPosition))
				{
					LoadAndPlaceItem(itemContainer, m_Anchors[i]);
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Empty and does not call the base, so no buttons are placed for this step.
	/// </summary>
	protected override void LoadAndPlaceButtons()
	{

	}

    private void AddFadingHintToItem(object item)
    {
        GameObject itemAsGameObject = item as GameObject;

        if (itemAsGameObject != null)
        {
            FadingHint hint = itemAsGameObject.GetComponent<FadingHint>();
            if (hint == null)
            {
                hint = itemAsGameObject.AddComponent<FadingHint>();
            }

            Renderer renderer = itemAsGameObject.GetComponentInChildren<Renderer>();
            // The item starts fully transparent so the hint can fade it in. The hint targets the
            // first Renderer found among the item's children.
            renderer.material.color = Color.clear;
            hint.Target = renderer;
            hint.StartHint();
        }
    }

	public override void OnItemTouchTap(ItemContainer itemContainer)
	{		
		base.OnItemTouchTap(itemContainer);

		// Tapping places the item on the first free anchor, or on the next anchor in turn when all
		// are full.
		LoadAndPlaceItem(itemContainer, FindAvailableAnchor());
	}

	public override void OnItemTouchDrag(ItemContainer itemContainer)
	{
		base.OnItemTouchDrag(itemContainer);
	}

	public override void OnItemTouchDrop(ItemContainer itemContainer)
	{
		base.OnItemTouchDrop(itemContainer);

		// A drop that misses every anchor highlights the last selected item in the tray again.
		if (!CheckAndSetOverAnchor(itemContainer) && m_TrayController != null)
		{
			m_TrayController.HighlightItem(m_RecipeStep.SelectedItem);
		}
	}
}
