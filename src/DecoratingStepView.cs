/*
 * Drives a sticker-decorating step: tray taps and drops become stickers through the scene's
 * StickerOnStageManager, and the next button shows once enough stickers are on stage. On load the
 * dessert item is found by tag, placed at the dessert anchor, and the view subscribes to the stage
 * manager. On start this step's stickers move from the dessert to the stage and can be dragged
 * again; on step change they move back and are frozen. A sticker belongs to this step when its
 * first child's layer matches the step's decorative type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security;

public class DecoratingStepView : DecoratingStepView<DecoratingRecipeStep>
{
}

public class DecoratingStepView<T> : RecipeStepView<T>, ITrayListener where T : DecoratingRecipeStep
{
	/// <summary>
	/// Sticker caps given to the stage manager by SetMaxSticker; the lower one is used on devices
	/// the hardware manager reports as low end.
	/// </summary>
	public const int MAX_DECORATIVE_ITEM_LOW_END = 15;
	public const int MAX_DECORATIVE_ITEM = 25;
	public const string EVENT_MAX_ITEMS_HIT = "MAX_ITEMS_HIT";
	public const string EVENT_STICKER_ADDED = "STICKER_ADDED";
	
	protected const string ITEM_TAG = "DecoratingObject";
	
	protected Transform m_DessertStickerContainer;
	protected RecipeItem m_DecoratingTarget;
	private Transform m_DefaultAnchor;
	
	protected DecoratingSceneSetup CustomSceneSetup
	{
		get { return SceneSetup as DecoratingSceneSetup; }
	}
	
	protected override void LoadSceneSetups ()
	{
		base.LoadSceneSetups ();
		
		CustomSceneSetup.InitScale();
	}
	
	public override void OnNotify (ISubject subject, object args)
	{
		base.OnNotify (subject, args);
		
		// Only the stage manager's events are handled here: an enum value reports a removal or the
		// cap, and any string is forwarded as the payload of the sticker-added event.
		if(CustomSceneSetup != null && subject == CustomSceneSetup.m_OnStageManager)
		{
			if(args is StickerOnStageManager.eStickerOnStageEvents)
			{
				switch((StickerOnStageManager.eStickerOnStageEvents)args)
				{
				case StickerOnStageManager.eStickerOnStageEvents.StickerRemoved:
					OnStickerRemoved ();
					break;
				case StickerOnStageManager.eStickerOnStageEvents.StickerLimitHit:
					SendEvent (EVENT_MAX_ITEMS_HIT);
					break;
				}
			}
			else if(args is string)
			{
				SendEvent(EVENT_STICKER_ADDED, args as string);
			}
		}
	}
	
	protected override void OnStepStarted ()
	{
		base.OnStepStarted();

		// Resolved on each start so that taps place stickers at the step's named anchor; null
		// leaves the stage manager's current tap position in place.
		m_DefaultAnchor = GetDefaultAnchor();
				
		// Make sure next button is appropriate
		UpdateNextButtonVisibility();

		m_TrayController.OpenTray();
		
		if(m_DecoratingTarget != null)
		{
			m_DessertStickerContainer = m_DecoratingTarget.DecorativeAnchor.transform;
		}
		
		// Need to transfer old stickers to this object
		if(CustomSceneSetup != null && m_DessertStickerContainer != null)
		{
			// Stickers kept on the dessert become stage stickers again with dragging enabled, the
			// reverse of OnStepChanged.
			StickerOnStageManager stickerOnStageManager = CustomSceneSetup.m_OnStageManager;
			if(stickerOnStageManager != null)
			{
				TransferStickers(m_DessertStickerContainer, stickerOnStageManager.transform, true);
			}			
		}
		
		StickerGameManager.Instance.m_DeletionAreaColliders.Add(m_TrayController.TrayDataController.m_ScrollTouchController.GetComponent<BoxCollider>());
	}

	protected override void Reset ()
	{
		base.Reset();
		
		// Looked up here only when no target is set yet, with the same tag query that
		// OnStepViewLoaded uses.
		if(m_DecoratingTarget == null)
		{
			m_DecoratingTarget = RecipeManager.Instance.GetRecipeItem(RecipeManager.Instance.GetCurrentRecipeStep().RetrieveComponentIDByTag(ITEM_TAG));
		}
		
		// Clear stickers when returning to this step
		if(m_DecoratingTarget != null)
		{
			m_DessertStickerContainer = m_DecoratingTarget.DecorativeAnchor.transform;
			
			DroppedItem[] stickersInContainer = m_DecoratingTarget.DecorativeAnchor.transform.GetComponentsInChildren<DroppedItem>();
			foreach(DroppedItem item in stickersInContainer)
			{
				// Only stickers of this step's decorative type are destroyed, so decorations from
				// other steps on the same anchor survive. DestroyImmediate removes them at once
				// rather than at the end of the frame.
				if(item.transform.GetChild(0).gameObject.layer == LayerMask.NameToLayer(m_RecipeStep.DecorativeType))
				{
					DestroyImmediate(item.gameObject);
				}
			}
		}
	}

	protected override void OnStepChanged ()
	{
		base.OnStepChanged ();
		if(CustomSceneSetup != null)
		{
            // Puts the step's stickers back under the dessert with dragging disabled, so they stay
            // with the dessert after the step is left.
            TransferStickers(CustomSceneSetup.m_OnStageManager.transform, m_DessertStickerContainer, false);
		}
	}
	
	protected override void OnStepViewLoaded (Dictionary<string, object> parameters)
	{
		base.OnStepViewLoaded (parameters);
		
		// Find Decorative Anchor object (Could be breaking point)
		m_DecoratingTarget = RecipeManager.Instance.GetRecipeItem(RecipeManager.Instance.GetCurrentRecipeStep().RetrieveComponentIDByTag(ITEM_TAG));
		
		if(CustomSceneSetup != null)
		{
			if(m_DecoratingTarget != null)
			{
				RegisterRecipeItem(m_DecoratingTarget, CustomSceneSetup.m_DessertAnchor.position, CustomSceneSetup.m_DessertAnchor.localScale, true, true);
			}
			
			if(CustomSceneSetup.m_DefaultStickerPosition != null)
			{
				// Sets the stage manager's drop point for taps; OnItemTouchTap may replace it on
				// each tap with the step's default anchor.
				StickerOnStageManager.Instance.m_StickerOnStageFromTapPosition = CustomSceneSetup.m_DefaultStickerPosition;
			}
			
			if(CustomSceneSetup.m_OnStageManager != null)
			{
				CustomSceneSetup.m_OnStageManager.RegisterObserver(this);
			}
		}
		
		SetMaxSticker();
	}
		
	protected override void LoadTray ()
	{
		base.LoadTray();
		
		if(m_TrayController != null)
		{
			m_TrayController.TrayListener = this;
		}
		PlaceButtons();
	}
	
	protected virtual void OnDecoratingItemAdded (ItemContainer itemContainer)
	{
		string id = itemContainer.ScrollDataItem.m_ItemId;
		
		// Each item id is recorded once with count 1, however many copies are placed.
		if(!m_RecipeStep.AddedItems.ContainsKey(id))
		{
			m_RecipeStep.AddItem(id, 1);
		}

		UpdateNextButtonVisibility();
	}

	protected virtual void PlaceButtons()
	{
		// Tab buttons are moved under the button anchor when a setup exists, then centred on their
		// parent at local zero.
		if(m_TrayController.TabButtons != null)
		{
			if(CustomSceneSetup != null)
			{
				m_TrayController.TabButtons.transform.parent = CustomSceneSetup.m_ButtonAnchor;
			}
			m_TrayController.TabButtons.transform.localPosition = Vector3.zero;
		}
	}

	protected virtual void TransferStickers(Transform source, Transform destination, bool enableDragging)
	{
		// GetComponentsInChildren returns an array, so reparenting stickers inside the loop does
		// not change what is iterated.
		DroppedItem[] stickersInContainer = source.GetComponentsInChildren<DroppedItem>();
		for(int i=0; i < stickersInContainer.Length; i++)
		{
			// If the decorative type names no layer, NameToLayer returns -1 and no sticker
			// matches.
			if(stickersInContainer[i].transform.GetChild(0).gameObject.layer == LayerMask.NameToLayer(m_RecipeStep.DecorativeType))
			{
				stickersInContainer[i].transform.parent = destination;
				
				if(enableDragging)
				{
					if(CustomSceneSetup != null)
					{
						StickerOnStageManager stickerOnStageManager = CustomSceneSetup.m_OnStageManager;
						if(stickerOnStageManager != null)
						{
							// Inserting at Count appends the sticker to the stage list, which
							// UpdateNextButtonVisibility counts.
							stickerOnStageManager.StickersOnStage.Insert(stickerOnStageManager.StickersOnStage.Count,stickersInContainer[i].gameObject);
						}
					}
				}
				
				// deal with TransformableController.m_IsEnabled and clearTouches
				TransformableController stickerTransformableController = stickersInContainer[i].gameObject.GetComponentInChildren<TransformableController>();
				if(stickerTransformableController != null)
				{
					// Clears any held touches, then sets the controller's enabled flag to
					// enableDragging: true on the stage, false on the dessert.
					stickerTransformableController.ClearTouches();
					stickerTransformableController.m_IsEnabled = enableDragging;
				}
			}
		}
	}
	
	protected virtual void OnStickerRemoved ()
	{
		UpdateNextButtonVisibility();
	}
	
	protected virtual void SetMaxSticker()
	{
		if(CustomSceneSetup != null)
		{
			if(HardwareManager.Instance.IsLowEndDevice())
        	{
        	    CustomSceneSetup.m_OnStageManager.m_MaxNbSticker = MAX_DECORATIVE_ITEM_LOW_END;
        	}
        	else
        	{
        	    CustomSceneSetup.m_OnStageManager.m_MaxNbSticker = MAX_DECORATIVE_ITEM;
        	}
		}
	}
	
	private PolygonCollider2D GetBoundsCollider()
	{
		GameObject dessertBoundsObject = GameObject.Find(m_RecipeStep.BoundingObject);
		if(dessertBoundsObject != null)
		{
			return dessertBoundsObject.GetComponentInChildren<PolygonCollider2D>();
		}
		
		return null;
	}
	
	private Transform GetDefaultAnchor()
	{
		// An empty anchor name, or a name that matches no scene object, yields null.
		if(!string.IsNullOrEmpty(m_RecipeStep.DefaultAnchor))
		{
			GameObject desserAnchorObject = GameObject.Find(m_RecipeStep.DefaultAnchor);
			if(desserAnchorObject != null)
			{
				return desserAnchorObject.transform;
			}
		}
		
		return null;
	}
	
	private void UpdateNextButtonVisibility()
	{
		if(CustomSceneSetup != null)
		{
			StickerOnStageManager stickerOnStageManager = CustomSceneSetup.m_OnStageManager;
			if(stickerOnStageManager != null)
			{
				// For example, with minRequired 3, two stickers keep the button hidden and a third
				// shows it; with 0 it always shows.
				if(stickerOnStageManager.StickersOnStage.Count >= m_RecipeStep.MinRequiredDecorations)
				{
					ShowNextButton();
				}
				else
				{
					HideNextButton();
				}
			}
		}
	}
	
	public virtual void OnItemTouchTap(ItemContainer itemContainer)
	{
		if(CustomSceneSetup != null)
		{
			StickerOnStageManager stickerOnStageManager = CustomSceneSetup.m_OnStageManager;
			if(stickerOnStageManager != null)
			{
				// Nothing is placed when the manager refuses more stickers, but
				// OnDecoratingItemAdded below still runs and refreshes the button.
				if(stickerOnStageManager.CanAddStickers())
				{
					if(m_DefaultAnchor != null)
					{
						// Replaces the tap position set at load with the step's default anchor
						// when one was found.
						stickerOnStageManager.m_StickerOnStageFromTapPosition = m_DefaultAnchor;
					}
					
					stickerOnStageManager.AddStickerFromTap(itemContainer);
				}
			}
		}
		
		OnDecoratingItemAdded(itemContainer);
	}
	
	public virtual void OnItemTouchDrag(ItemContainer itemContainer)
	{
	}
	
	public virtual void OnItemTouchDrop(ItemContainer itemContainer)
	{
		if(CustomSceneSetup != null)
		{
			StickerOnStageManager stickerOnStageManager = CustomSceneSetup.m_OnStageManager;
			if(stickerOnStageManager != null)
			{
				if(stickerOnStageManager.CanAddStickers())
				{
					stickerOnStageManager.AddStickerDragged(itemContainer);
				}
			}
		}
		
		OnDecoratingItemAdded(itemContainer);
	}
}
