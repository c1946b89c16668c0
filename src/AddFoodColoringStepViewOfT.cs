using UnityEngine;
using System;
using System.Collections.Generic;
using TelraTia.Extensions;

/// <summary>
/// Add food coloring step view.
/// </summary>
public class AddFoodColoringStepView<T> : RecipeStepView<T>, ITrayListener where T : AddFoodColoringRecipeStep
{
    private const string CLEAR_BUTTON_ITEMID = "Clear";
	protected const int NUMBER_OF_DROP_BY_TAP = 1;
	protected const int MAX_NUMBER_OF_DROP = 3;

    /// <summary>
    /// Bowl anchor position.
    /// </summary>
    public Transform m_BowlAnchor;

	public AudioClip[] m_RandomDropsSFX;
    
    /// <summary>
    /// Reference to the bowl.
    /// </summary>
    protected Bowl m_Bowl;

    /// <summary>
    /// Stores a copy of the current food coloring ingredient
    /// </summary>
    protected FoodColoringIngredientObject m_SelectedFoodColoringIngredient;

    public bool m_DisplayIngredientOnRight = true;

	//--------------------
	// Getter/Setter
	//--------------------

	/// <summary>
	/// Gets the selected food coloring ingredient.
	/// </summary>
	/// <value>The selected food coloring ingredient.</value>
	public FoodColoringIngredientObject SelectedFoodColoringIngredient
	{
		get { return m_SelectedFoodColoringIngredient; }
	}

	//--------------------
	// ITrayListener interface
	//--------------------
	
	/// <summary>
	/// Occurs when an item is touched.
	/// </summary>
	/// <param name="itemContainer">Item container.</param>
	public void OnItemTouchTap(ItemContainer itemContainer)
	{
        // Any tray pick, even of the colour already selected, wipes the drops counted so far in
        // the bowl and in the step.
        ClearColoring();
		if(m_SelectedFoodColoringIngredient != null)
		{
			// Re-picking the selected colour keeps its object and only resets its tap count, so
			// the player starts that colour over.
			if (m_SelectedFoodColoringIngredient.ItemID == itemContainer.m_ItemId)
			{
				m_SelectedFoodColoringIngredient.ResetNumberOfTap();
			}
			else
			{
                LoadFoodColoringObject(itemContainer);
			}
		}
		else
		{
            LoadFoodColoringObject(itemContainer);
		}
	}

	/// <summary>
	/// Occurs when an item is dragged.
	/// </summary>
	/// <param name="itemContainer">Item container.</param>
	public void OnItemTouchDrag(ItemContainer itemContainer)
	{
		
	}
	
	/// <summary>
	/// Occurs when an item has been dropped.
	/// </summary>
	/// <param name="itemContainer">Item container.</param>
	public void OnItemTouchDrop(ItemContainer itemContainer)
	{
        // Same handling as a tap: a drop on the bowl restarts the count and swaps colour only when
        // a different item was dropped.
        ClearColoring();
		if(m_SelectedFoodColoringIngredient != null)
		{
			if (m_SelectedFoodColoringIngredient.ItemID == itemContainer.m_ItemId)
			{
				m_SelectedFoodColoringIngredient.ResetNumberOfTap();
			}
			else
			{
                LoadFoodColoringObject(itemContainer);
			}
		}
		else
		{
            LoadFoodColoringObject(itemContainer);
		}
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_Bowl != null)
        {
            m_Bowl.UnregisterObserver(this);
            m_Bowl = null;
        }

        if(m_SelectedFoodColoringIngredient != null)
        {
			m_SelectedFoodColoringIngredient.UnregisterObserver(this);
            m_SelectedFoodColoringIngredient = null;
        }
    }

    /// <summary>
    /// Loads the step.
    /// </summary>
    public override void LoadStep() 
    {
        base.LoadStep();

        if (m_RecipeStep != null)
        {
            InactivityManager.Instance.ClearList();
            InactivityManager.Instance.AddInactivityObject(m_NextButton.gameObject);

            // The bowl comes from the recipe's shared bowls, so it carries state from earlier
            // steps and must be registered again on each load.
            m_Bowl = RecipeManager.Instance.BowlsInRecipe[RecipeManager.Instance.GetCurrentRecipeStep().RecipeStepBowl(string.Empty)] as Bowl;
            RegisterRecipeItem(m_Bowl, m_BowlAnchor.position, m_BowlAnchor.localScale, m_DisplayIngredientOnRight, true);
        }
    }

    /// <summary>
    /// Callback from subjects.
    /// </summary>
    /// <param name="subject">Subject.</param>
    /// <param name="args">Arguments.</param>
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

		//--------------------
		// Food coloring
		//--------------------
      
		if (subject is FoodColoringIngredientObject)
		{
			if(args is FoodColoringIngredientObject.eEvents)
			{
				FoodColoringIngredientObject.eEvents eventID = (FoodColoringIngredientObject.eEvents)args;
				
				switch (eventID)
				{				
				case FoodColoringIngredientObject.eEvents.SplashEnded:
					AddFoodColoring();
					break;
					
				case FoodColoringIngredientObject.eEvents.AllIngredientsTapped:
					// Once every tap is used, the dropper is hidden; its HIDDEN state then unloads
					// and destroys it.
					m_ItemPositionner.HideSingleItem(m_SelectedFoodColoringIngredient);
					break;
				}
			}
			else if (args is RecipeItem.eItemState)
			{ 
				RecipeItem.eItemState posState = (RecipeItem.eItemState) args;
				
				switch (posState)
				{
				case RecipeItem.eItemState.DISPLAYED:
					OnIngredientDisplayed();
					break;
					
				case RecipeItem.eItemState.HIDDEN:
					OnIngredientHidden(subject as FoodColoringIngredientObject);
					break;
				}
			}
		}
    }

    /// <summary>
    /// Loads the food coloring object.
    /// </summary>
    /// <param name="itemContainer">Item container.</param>
    private void LoadFoodColoringObject(ItemContainer itemContainer)
    {
        string nName = itemContainer.m_ItemId;
        FoodColoringIngredientObject newFoodColoringIngredientObject = null;

        // A new object is created only when no colour is selected or the id differs, so a repeat
        // pick of the same colour never loads a duplicate.
        if ((m_SelectedFoodColoringIngredient == null) || (nName != m_SelectedFoodColoringIngredient.RecipeIngredient.IngredientType))
        {
            // An empty item id loads nothing, so the current colour stays selected.
            if (nName != string.Empty)
            {
                newFoodColoringIngredientObject = RecipeAssetsLoader.LoadAssetItem<FoodColoringIngredientObject>(nName, string.Empty);
                // The ingredient quantity is fixed at MAX_NUMBER_OF_DROP drops.
                newFoodColoringIngredientObject.RecipeIngredient = new RecipeIngredient(itemContainer.m_ItemId, MAX_NUMBER_OF_DROP, BakingEnums.eIngredientUnit.DROP);
            }
        }
        
        if (newFoodColoringIngredientObject != null)
        {
            OnSetFoodColoringColor(newFoodColoringIngredientObject);
        }
    }

    /// <summary>
    /// Adds the food coloring color.
    /// </summary>
    /// <param name="newFoodColoringIngredientObject">New food coloring ingredient object.</param>
    public void OnSetFoodColoringColor(FoodColoringIngredientObject newFoodColoringIngredientObject)
    {
        if (m_RecipeStep != null)
        {
            InactivityManager.Instance.StartInactivityObject();

            if (m_SelectedFoodColoringIngredient != null)
            {
                // The old dropper is dropped both for a different colour and for an empty type,
                // which leaves no colour selected.
                if ((m_SelectedFoodColoringIngredient.RecipeIngredient.IngredientType != newFoodColoringIngredientObject.RecipeIngredient.IngredientType) ||
                    (newFoodColoringIngredientObject.RecipeIngredient.IngredientType == string.Empty))
                {

                    m_SelectedFoodColoringIngredient.StopSplash();
                    m_ItemPositionner.HideSingleItem(m_SelectedFoodColoringIngredient);
                    // Unregister before nulling so that late splash events from the old dropper no
                    // longer reach this view.
                    m_SelectedFoodColoringIngredient.UnregisterObserver(this);
                    m_SelectedFoodColoringIngredient = null;
                    ClearColoring();
                }
            }
            // Only taken when nothing is selected, so re-sending the same colour keeps the current
            // dropper and its tap count.
            if (m_SelectedFoodColoringIngredient == null && newFoodColoringIngredientObject.RecipeIngredient.IngredientType != string.Empty)
            {
                m_SelectedFoodColoringIngredient = newFoodColoringIngredientObject;
                if (m_SelectedFoodColoringIngredient != null)
                {
                    m_SelectedFoodColoringIngredient.transform.parent = transform;
                    // Kept inactive until the positionner displays it, so it never shows at its
                    // loaded position first.
                    m_SelectedFoodColoringIngredient.gameObject.SetActive(false);
					Vector3 position = new Vector3(m_Bowl.m_AddIngredientAnchor.position.x, m_Bowl.m_AddIngredientAnchor.position.y, m_Bowl.m_AddIngredientAnchor.position.z);
					// The dropper goes on the side opposite the bowl's ingredient display.
					RegisterRecipeItem(m_SelectedFoodColoringIngredient, position, m_Bowl.m_AddIngredientAnchor.localScale, !m_DisplayIngredientOnRight, true);
					
					m_ItemPositionner.DisplaySingleItem(m_SelectedFoodColoringIngredient);
                    m_SelectedFoodColoringIngredient.RegisterObserver(this);
                }
            }
        }
    }

    protected override void OnStepViewLoaded(Dictionary<string, object> parameters) 
	{
        base.OnStepViewLoaded(parameters);

		// Coming back from the following step clears any drops and dropper left from the earlier
		// visit.
		if (parameters.ValueEquals("STEP_NAVIGATION_KEY", "PREVIOUS_STEP"))
		{
			Reset();
		}
    }

    /// <summary>
    /// Loads the tray.
    /// </summary>
    protected override void LoadTray()
    {
        base.LoadTray();
        if (m_TrayController != null)
        {
            m_TrayController.TrayListener = this;
        }
    }

    /// <summary>
    /// Method when the previous button is tapped
    /// </summary>
    protected override void OnPreviousStep()
    {
        base.OnPreviousStep();

        Reset();
		m_Bowl.UnregisterObserver(this);
    }

    /// <summary>
    /// Method called when we are ready to show the popup or instructions. 
    /// </summary>
    protected override void OnStepStarted()
    {
		base.OnStepStarted();

        ScrollItemController scrollItemController = m_TrayController.TrayDataController.m_ScrollItemController;
        // With several colours the player must choose from the tray; with a single colour it is
        // picked automatically and the tray stays closed.
        if (scrollItemController.ScrollItemContainers.Count > 1)
        {
            m_TrayController.OpenTray();

            ShowNextButton();
        }
        else
        {
			// This assumes at least one container; an empty tray throws here.
			GameObject container = scrollItemController.ScrollItemContainers[0];
            if (container != null)
            {
                DraggableItemContainer itemContainer = container.GetComponent<DraggableItemContainer>();
                LoadFoodColoringObject(itemContainer);
            }
        }
	}

	/// <summary>
	/// Raises the food coloring displayed event.
	/// </summary>
	protected virtual void OnIngredientDisplayed()
	{
		InactivityManager.Instance.AddInactivityObject(m_SelectedFoodColoringIngredient.gameObject);
		InactivityManager.Instance.StartInactivityObject();

		m_SelectedFoodColoringIngredient.IsActive = true;
	}

	/// <summary>
	/// Raises the food coloring hidden event.
	/// </summary>
	/// <param name="foodColoringIngredientObject">Food coloring ingredient instance</param>
	protected virtual void OnIngredientHidden(FoodColoringIngredientObject foodColoringIngredientObject)
	{
		UnloadSelectedItem(foodColoringIngredientObject);
	}

	protected virtual void UnloadSelectedItem(FoodColoringIngredientObject foodColoringIngredientObject)
	{
		if(foodColoringIngredientObject != null)
		{
			foodColoringIngredientObject.UnregisterObserver(this);
			m_ItemPositionner.UnregisterItem(foodColoringIngredientObject);
			Destroy(foodColoringIngredientObject.gameObject);
		}
	}
    
    /// <summary>
    /// Starts the closing sequence for clean up and left
    /// </summary>
    protected override void StartClosingSequence()
    {
        base.StartClosingSequence();
        
		// A view that is already closed needs no splash stop or tray close.
		if (State == View.eStateId.CLOSED)
		{
			return;
		}

        if (m_SelectedFoodColoringIngredient != null)
        {
            m_SelectedFoodColoringIngredient.StopSplash();
        }
        m_TrayController.CloseTray();
    }

	/// <summary>
	/// This method effectively adds the ingredient to the recipe manager as well as the bowl that contains the items. 
	/// </summary>
	protected virtual void AddFoodColoring()
	{
		string coloringName = m_SelectedFoodColoringIngredient.RecipeIngredient.IngredientType;
		
		// Switching colour wipes the bowl's other colours, so the bowl only ever holds one colour
		// at a time.
		if (!m_Bowl.FoodColoringIngredients.ContainsKey(coloringName))
		{
			m_Bowl.ClearFoodColoring();
		}
		
		// Add it to the recipe manager and to the bowl
		RecipeManager.Instance.AddIngredientToRecipe(coloringName, NUMBER_OF_DROP_BY_TAP, m_SelectedFoodColoringIngredient.RecipeIngredient.QuantityUnit);
		m_Bowl.AddFoodColoring(coloringName, NUMBER_OF_DROP_BY_TAP);	
		
		// Add it to the recipe step to validate to total amount of ingredient added
		m_RecipeStep.AddItem(coloringName, NUMBER_OF_DROP_BY_TAP);
		
		// Counting stays per colour: with 3 required drops, the third splash of one colour shows
		// Next, and switching colour restarts at zero.
		int currentAddedIngredientAmount = (int)(m_RecipeStep.AddedItems[coloringName]);
		
		if (currentAddedIngredientAmount >= m_RecipeStep.NumberOfRequiredDrops)
		{
			ShowNextButton();
		}

		if(m_RandomDropsSFX != null && m_RandomDropsSFX.Length > 0)
		{
			int randomClip = UnityEngine.Random.Range(0, m_RandomDropsSFX.Length);
			
			if(null != m_RandomDropsSFX[randomClip] )
			{
				AudioManager.Instance.PlaySFX(m_RandomDropsSFX[randomClip]);
			}
		}
	}
	

    /// <summary>
    /// Clear the progression of the drops added in the bowl.
    /// </summary>
    protected virtual void ClearColoring()
    {
        if (m_Bowl != null)
        {
            m_Bowl.ClearFoodColoring();
        }
        // Runs without a null check on the step, so the step must be loaded before any tray pick.
        m_RecipeStep.ClearAddedItems();
    }

    /// <summary>
    /// Callback received when a user wants to restart a step
    /// </summary>
    protected override void Reset()
    {
        base.Reset();

        ClearColoring();
		// The dropper object is destroyed, but the selected field keeps pointing at it.
		UnloadSelectedItem(m_SelectedFoodColoringIngredient);
    }
}
