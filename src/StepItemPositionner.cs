/*
 * Tweens a step's registered recipe items on and off screen from the side edges of the main camera
 * view and reports group progress to observers. DisplayItems moves items in and sends
 * ItemDisplayStarted, then ItemsDisplayed when the last tween completes. OnStepChange picks the
 * active items that should leave for the given direction, and Update waits until each reports
 * IsReadyToExit. It then tweens them out and sends ItemsHidden when the last one completes.
 * m_MovingItems holds the items whose tweens are pending, and m_CurrentState limits single-item
 * calls to the IDLE state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StepItemPositionner : SubjectObserver
{
    /// <summary>
    /// Extra distance past the screen edge so that an item is fully out of view when hidden.
    /// </summary>
    public const float ITEM_HIDDEN_BUFFER = 10f;
    /// <summary>
    /// Units per second along the tween path; with iTween speed, a 650-unit trip takes one second.
    /// </summary>
    public const float ITEM_MOVEMENT_VELOCITY = 650f;
    /// <summary>
    /// Fallback off-screen distance from the edge, used when no bounds can be measured.
    /// </summary>
    public const float ITEM_DEFAULT_OFFSET = 200.0f;
    
    public AudioClip m_ItemAppearSFX =  null;
    public AudioClip m_ItemDisappearSFX =  null;



    public enum eEvents
    {
        ItemsDisplayed,
        ItemsHidden,
        ItemDisplayStarted
    };

    public enum eStates
    {
        IDLE,
        DISPLAYING,
        CHECK_HIDDING,
        HIDDING
    };

    protected eStates m_CurrentState = eStates.IDLE;
    protected List<RecipeItem> m_RegisteredItems = new List<RecipeItem>();
    /// <summary>
    /// Items whose display or hide tween is still pending for the current group operation; each
    /// completion callback removes its item.
    /// </summary>
    protected List<RecipeItem> m_MovingItems = new List<RecipeItem>();

    /// <summary>
    /// The movement velocity of item, which can be modified in the editor
    /// </summary>
    public float m_ItemMovementVelocity = ITEM_MOVEMENT_VELOCITY;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_RegisteredItems != null)
        {
            m_RegisteredItems.Clear();
            m_RegisteredItems = null;
        }
    }

    protected virtual void Update()
    {
        if(PauseManager.Instance.IsPaused)
        {
            return;   
        }

        // Polls every unpaused frame; a single item that is not ready keeps all queued items on
        // screen until a later frame.
        if (m_CurrentState == eStates.CHECK_HIDDING)
        {
            bool allItemsReadyToExit = true;
            foreach (RecipeItem item in m_MovingItems)
            {
                if (!item.IsReadyToExit())
                {
                    allItemsReadyToExit = false;
                    break;
                }            
            }

            if (allItemsReadyToExit)
            {
                HideAllMovingItems();
            }            
        }
    }

	public virtual void OnStepChange(bool goingToNextStep = true)
	{
		m_MovingItems.Clear();
		foreach(RecipeItem recipeItem in m_RegisteredItems)
		{
			// Every registered item is told of the step change, inactive ones included, before the
			// hide choice is made.
			recipeItem.OnStepChange();

            if(recipeItem.gameObject.activeInHierarchy)
            {
    			// A forward change uses ShouldHideOnNextStep and a backward one
    			// ShouldHideOnPrevious; inactive items are never queued.
    			if(((goingToNextStep && recipeItem.ShouldHideOnNextStep) ||
                    (!goingToNextStep && recipeItem.ShouldHideOnPrevious)))
    			{
    				m_MovingItems.Add(recipeItem);
                    recipeItem.MarkedAsHiding = true;
    			}
            }
		}

		if(m_MovingItems.Count > 0)
		{
			m_CurrentState = eStates.CHECK_HIDDING;
		}
		else
		{
			m_CurrentState = eStates.IDLE;
			// With nothing to hide, observers get ItemsHidden immediately.
			NotifyObservers(eEvents.ItemsHidden);
		}
	}

    public virtual void RegisterItem(RecipeItem recipeItem)
    {
        if (!m_RegisteredItems.Contains(recipeItem))
        {
            m_RegisteredItems.Add(recipeItem);
        }
    }

    public virtual void UnregisterItem(RecipeItem recipeItem)
    {
        if (m_RegisteredItems.Contains(recipeItem))
        {
            m_RegisteredItems.Remove(recipeItem);
        }
    }

	public virtual void DisplayItems()
	{                
        // Items with m_MoveToAnchorOnStart are skipped; every other registered item is queued and
        // tweened in, whether or not it is active.
        m_CurrentState = eStates.DISPLAYING;
        foreach (RecipeItem itemToDisplay in m_RegisteredItems)
		{
			if(!itemToDisplay.m_MoveToAnchorOnStart)
			{
				m_MovingItems.Add(itemToDisplay);
				DisplayItem(itemToDisplay);
			}
		}

		// If every item was skipped, completion is reported immediately, since no tween callback
		// will arrive.
		if (m_MovingItems.Count == 0)
		{
			NotifyObservers(eEvents.ItemsDisplayed);
            m_CurrentState = eStates.IDLE;
        }
		else
		{
			NotifyObservers(eEvents.ItemDisplayStarted);
		}
	}

    public virtual void DisplaySingleItem(RecipeItem recipeItem)
    {
        // Ignored unless idle; like HideSingleItem, it leaves the moving list untouched, so no
        // group event follows.
        if (m_CurrentState == eStates.IDLE)
        {
            DisplayItem(recipeItem);
        }
    }

    public virtual void HideSingleItem(RecipeItem recipeItem)
    {
        if (m_CurrentState == eStates.IDLE)
        {
            HideItem(recipeItem);
        }
    }

    public virtual void DestroyAllItems()
    {
        if(m_RegisteredItems != null)
            m_RegisteredItems.Clear();
        if(m_MovingItems != null)
            m_MovingItems.Clear();
    }

    protected virtual void HideAllMovingItems()
    {
        foreach (RecipeItem itemToHide in m_MovingItems)
        {
            HideItem(itemToHide);
        }

        m_CurrentState = eStates.HIDDING;
    }

    protected virtual void DisplayItem(RecipeItem item)
    {
        // An inactive item is enabled and placed just off screen on its entry side, at its display
        // y and z, so that it slides in.
        if(!item.gameObject.activeInHierarchy)
        {
            item.gameObject.SetActive(true);
            Vector3 movementPosition = item.DisplayPosition;
            // As when hiding, an item with no renderers to measure takes the fallback distance.
            movementPosition.x = GetScreenEdge(item.DisplayFromLeftSide) + (item.DisplayFromLeftSide ? -1 : 1) * (item.gameObject.GetComponentsInChildren<Renderer>().Length > 0 ? GetItemOffset(item.gameObject, item.DisplayFromLeftSide) + ITEM_HIDDEN_BUFFER : ITEM_DEFAULT_OFFSET);

            item.transform.position = movementPosition;
        }

        // Items that should not move are snapped to their final position and scale, so the tweens
        // below start at their targets.
        if (!item.ShouldMove)
        {
            item.transform.position = item.DisplayPosition;
            item.transform.localScale = item.DisplayScale;
        }
		
        item.gameObject.transform.position = new Vector3(item.gameObject.transform.position.x, item.gameObject.transform.position.y, item.DisplayPosition.z);

        //Move from left,
        Hashtable moveToArguments = new Hashtable();
        moveToArguments.Add("position", item.DisplayPosition);
        moveToArguments.Add("easetype", iTween.EaseType.easeInOutQuad);
        moveToArguments.Add("speed", m_ItemMovementVelocity);
        moveToArguments.Add("oncomplete", "OnDisplayItemCompleted");
        moveToArguments.Add("oncompletetarget", this.gameObject);
        moveToArguments.Add("oncompleteparams", item);

        iTween.MoveTo(item.gameObject, moveToArguments);

        //Scaling
        float duration = Vector3.Distance(item.transform.position, item.DisplayPosition) / m_ItemMovementVelocity;
        Hashtable scaleToArguments = new Hashtable();
        scaleToArguments.Add("scale", item.DisplayScale);
        scaleToArguments.Add("easetype", iTween.EaseType.easeInOutQuad);
        scaleToArguments.Add("time", duration);
        iTween.ScaleTo(item.gameObject, scaleToArguments);

        // The shared appear sound plays only for items not yet displayed, and not while it is
        // already playing, so items entering together do not stack it.
        if((RecipeItem.eItemState.DISPLAYED != item.ItemState) && (null != m_ItemAppearSFX) && (!AudioManager.Instance.IsSFXPlaying(m_ItemAppearSFX)))
        {
            AudioManager.Instance.PlaySFX(m_ItemAppearSFX);
        }
        
        if(null != item.m_Shadow)
        {
            item.m_Shadow.transform.position = item.transform.position;
            item.m_Shadow.transform.localPosition = item.m_Shadow.m_ShadowOffSet;
            item.ActivateShadow();

            item.m_Shadow.IsMoving = true;            
            item.m_Shadow.IsDragged = false;
        }
    }

    protected virtual void HideItem(RecipeItem item)
    {
        if(!item.gameObject.activeInHierarchy)
        {
            OnHideItemCompleted(item);
            return;
        }

        Vector3 movementPosition = item.transform.position;

        // Items that should not move tween to where they already are, so their completion still
        // arrives through the same callback.
        if (item.ShouldMove)
        {
            if (item.gameObject.GetComponentsInChildren<Renderer>().Length > 0)
            {
                movementPosition.x = GetScreenEdge(item.DisplayFromLeftSide) + (item.DisplayFromLeftSide ? -1 : 1) * (GetItemOffset(item.gameObject, item.DisplayFromLeftSide) + ITEM_HIDDEN_BUFFER);
            }
            else
            {
                movementPosition.x = GetScreenEdge(item.DisplayFromLeftSide) + (item.DisplayFromLeftSide ? -1 : 1) * ITEM_DEFAULT_OFFSET;
            }
        }

        Hashtable itemArguments = new Hashtable();
        itemArguments.Add("position", movementPosition);
        itemArguments.Add("easetype", iTween.EaseType.easeInOutQuad);
        itemArguments.Add("speed", m_ItemMovementVelocity);
        // iTween calls this method by name on this object when the move finishes, passing the item
        // as the parameter.
        itemArguments.Add("oncomplete", "OnHideItemCompleted");
        itemArguments.Add("oncompletetarget", this.gameObject);
        itemArguments.Add("oncompleteparams", item);

        iTween.MoveTo(item.gameObject, itemArguments);

        if((RecipeItem.eItemState.HIDDEN != item.ItemState) && (null != m_ItemDisappearSFX) && (!AudioManager.Instance.IsSFXPlaying(m_ItemDisappearSFX)))
        {
            AudioManager.Instance.PlaySFX(m_ItemDisappearSFX);
        }

        if (null != item.m_Shadow)
        {
            item.m_Shadow.IsDragged = false;

            item.m_Shadow.IsMoving = true;
        }
    }

    protected virtual void OnDisplayItemCompleted(RecipeItem item)
    {
        if(item != null)
        {
            item.OnItemDisplayed();
            if (m_MovingItems.Contains(item))
            {
                m_MovingItems.Remove(item);
            }
        }

        // Group completion is signalled only for DisplayItems; single displays finish while idle
        // and send nothing.
        if (m_CurrentState == eStates.DISPLAYING && m_MovingItems.Count == 0)
        {
            m_CurrentState = eStates.IDLE;
            NotifyObservers(eEvents.ItemsDisplayed);
        }

        if(item != null && item.m_Shadow != null)
        {
            item.m_Shadow.InitialPosition = item.transform.position;

            if(!item.m_MoveToAnchorOnStart)
            {
                item.ActivateShadow();
            }
        }
    }

    protected virtual void OnHideItemCompleted(RecipeItem hidingItem)
    {
        if(hidingItem != null)
        {
            hidingItem.OnItemHidden();
            if (m_MovingItems.Contains(hidingItem))
            {
                m_MovingItems.Remove(hidingItem);
            }
        }

        // ItemsHidden fires only after HideAllMovingItems has started the group and the last hide
        // tween has finished.
        if (m_CurrentState == eStates.HIDDING && m_MovingItems.Count == 0)
        {
            m_CurrentState = eStates.IDLE;
            NotifyObservers(eEvents.ItemsHidden);
        }

        if(hidingItem != null)
            hidingItem.DesactivateShadow();
    }

    protected float GetScreenEdge(bool isLeft)
    {
        Camera camera = CameraManager.Instance.MainCamera;
        // Half the visible width of an orthographic camera is orthographicSize times aspect, so
        // this returns the x of the left or right view edge.
        return camera.transform.position.x + (isLeft ? -1 : 1) * (camera.orthographicSize * camera.aspect);
    }

    protected float GetItemOffset(GameObject item, bool isToOrFromLeft = true)
    {
        float minXValue = float.MaxValue;
        float maxXValue = float.MinValue;
        
        Renderer[] renderers = item.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; ++i)
        {
            // Renderers on particle systems are left out, so particles do not widen the measured
            // bounds.
            if(renderers[i].GetComponent<ParticleSystem>() == null) {
                    if (renderers[i].bounds.min.x < minXValue)
                    {
                        minXValue = renderers[i].bounds.min.x;
                    }
                    if (renderers[i].bounds.max.x > maxXValue)
                    {
                        maxXValue = renderers[i].bounds.max.x;
                    }
            }
        }
			
        // When no renderer could be measured, min stays above max and the fallback distance is
        // returned.
        if (minXValue > maxXValue)
        {
            return ITEM_DEFAULT_OFFSET;
        }

        float itemWidth = 0f;
		// For a left exit, the item's extent to the right of its pivot must clear the edge; for a
		// right exit, the extent to the left. E.g. bounds from -40 to 100 around a pivot at 0 give
		// 100 for left and 40 for right.
		if (isToOrFromLeft) {
			itemWidth = maxXValue - item.transform.position.x;
		} else {
			itemWidth = item.transform.position.x - minXValue;
		}
        return itemWidth;
    }
}
