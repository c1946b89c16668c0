/*
 * Runs a cutting step as a loop: the player picks an ingredient from the tray and slices it on the
 * cutting board with the cutting tool, then a droppable copy falls into the bowl, until the step's
 * maximum count is reached. UpdateToNextState holds the order of states, and OnStateChanged starts
 * each state's action. Most actions show or hide the board or bowl through m_ItemPositionner. The
 * resulting notifications in OnNotify, the tool animation callback and InitAppliance each call
 * UpdateToNextState again. Each drop adds one unit to the recipe, the bowl and the step, and Reset
 * takes these back.
 */
using System.Security;

using UnityEngine;

public class IngredientCuttingStepView<T> : RecipeStepView<T>, ITrayListener
                where T : IngredientCuttingRecipeStep
{
    public enum eCuttingIngredientState
    {
        NONE,               // Default State
        CHOOSING_INGREDIENT,         // Selecting Ingredient to Cut
        TRANSITION_TO_CUTTING,                 // Transition to Cut state
        TRANSITION_TO_BOWL,               // Transition to Dropping state
        CUTTING,            // Cut the selected Ingredient
        MOVE_TOOL_TO_ANCHOR,          // Moving the tool back to the anchor after slicing
        DROPPING,           // Dropping cut Ingredient into bowl
        EXIT,               // Prepare to end the Ingredient Cutting RecipeStep
    }

    #region Members

    /// <summary>
    /// Sub-path passed with the ingredient name to RecipeAssetsLoader to load that ingredient's
    /// SlicingSequence.
    /// </summary>
    protected const string CUTTABLE_PATH                    = "IngredientObject/Cuttable";
    /// <summary>
    /// Duration in seconds of the tool's move back to its anchor after slicing.
    /// </summary>
    protected const float WAITING_TIME_AFTER_CUTTING        = 0.5f;

    public const string EVENT_ON_ITEM_ADDED                 = "ON_ITEM_ADDED";
    public const string EVENT_ON_SLICING                    = "ON_SLICING";
    public const string EVENT_INGREDIENT_SELECTED           = "INGREDIENT_SELECTED";
    public const string EVENT_DROP_FRUIT                    = "FRUIT_DROPPED";

    protected CuttingTool                                   m_CuttingTool;
    protected RecipeItem                                    m_CuttingBoard = null;

    protected SlicingSequence                               m_CuttingSequence = null;
    protected Bowl                                          m_Bowl = null;
    protected DroppableIngredient                           m_DroppableIngredient = null;

    protected eCuttingIngredientState                       m_CurrentState = eCuttingIngredientState.NONE;
    /// <summary>
    /// Name of the last ingredient picked from the tray; DropIngredientIntoBowl spawns and counts
    /// this ingredient.
    /// </summary>
    protected string                                        m_CurrentIngredient = string.Empty;
    protected float                                         m_Timer = 0;
    protected InterpolationAnimation                        m_CurrentAnimation = null;

    #endregion


    #region accessors

    protected IngredientCuttingSceneSetup CustomSceneSetup
    {
        get { return SceneSetup as IngredientCuttingSceneSetup; }
    }

    #endregion

    #region Overrides

    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_CuttingTool = null;

        m_CuttingBoard = null;

        m_CuttingSequence = null;

        if (m_Bowl != null)
        {
            // Unregistered here because LoadStep registered this view as an observer of the bowl.
            m_Bowl.UnregisterObserver(this);
            m_Bowl = null;
        }      

        if (m_CurrentAnimation != null)
        {
            // The completion delegate is cleared before stopping, so OnToolBackToAnchor cannot be
            // reached through this animation once the view is gone.
            m_CurrentAnimation.m_InterpolationCompleteDelegate = null;
            m_CurrentAnimation.StopAnimation();
            m_CurrentAnimation = null;
        }

        m_DroppableIngredient = null;
    }

    #endregion

    #region Callbacks

    public virtual void OnItemTouchTap(ItemContainer itemContainer)
    {
        // Tapping and dropping a tray item both start cutting that ingredient; dragging does
        // nothing.
        CreateCuttableIngredient(itemContainer.m_ItemId);
    }

    public virtual void OnItemTouchDrag(ItemContainer itemContainer)
    {

    }

    public virtual void OnItemTouchDrop(ItemContainer itemContainer)
    {
        CreateCuttableIngredient(itemContainer.m_ItemId);
    }

    public override void LoadStep()
    {
        base.LoadStep();

        if (m_RecipeStep != null)
        {
            // The bowl for the current step is taken from BowlsInRecipe and hidden at load;
            // TransitionToBowl shows it for each drop and TransitionToCutting hides it again.
            m_Bowl = RecipeManager.Instance.BowlsInRecipe[RecipeManager.Instance.GetCurrentRecipeStep().RecipeStepBowl()] as Bowl;

            m_Bowl.RegisterObserver(this);

            m_ItemPositionner.HideSingleItem(m_Bowl);

            if (CustomSceneSetup != null)
            {
                m_CuttingBoard = CustomSceneSetup.m_CuttingBoard;
            }
        }
    }
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // Board notifications count only once something has been added, so the board's first
        // display during the opening sequence does not advance the state machine. After a drop,
        // DISPLAYED moves TRANSITION_TO_CUTTING to CHOOSING_INGREDIENT, and HIDDEN frees the
        // sliced ingredient.
        if (subject is RecipeItem && (RecipeItem)subject == m_CuttingBoard && m_RecipeStep.AddedIngredients.Count > 0)
        {
            if (args is RecipeItem.eItemState)
            {
                switch ((RecipeItem.eItemState)args)
                {
                    case RecipeItem.eItemState.DISPLAYED:
                        UpdateToNextState();
                        break;
                    case RecipeItem.eItemState.HIDDEN:
                        OnCuttingBoardHidden();
                        break;
                }
            }
        }
        else if (subject is SlicingSequence && args is SlicingSequence.eSlicingEvent)
        {
            switch ((SlicingSequence.eSlicingEvent)args)
            {
                case SlicingSequence.eSlicingEvent.SEQUENCE_FINISHED:
                    UpdateToNextState();
                    break;
            }
        }
        else if (subject is Bowl && args is RecipeItem.eItemState)
        {
            // DISPLAYED advances only while waiting in TRANSITION_TO_BOWL; in any other state it
            // is ignored.
            if ((RecipeItem.eItemState)args == RecipeItem.eItemState.DISPLAYED && m_CurrentState == eCuttingIngredientState.TRANSITION_TO_BOWL)
            {
                OnBowlDisplayed();
            }
        }
        else if (subject is DroppableIngredient)
        {
            // Any notification from a droppable ingredient, whatever its args, is treated as the
            // end of its drop.
            OnDropCompleted();
        }
    }

    #endregion

    #region StepFunctions

    // State machine for the droppable ingredients
    protected virtual void UpdateToNextState()
    {
        // After the first cut one cycle runs CUTTING to MOVE_TOOL_TO_ANCHOR to TRANSITION_TO_BOWL
        // to DROPPING to TRANSITION_TO_CUTTING to CHOOSING_INGREDIENT and back to CUTTING. EXIT
        // has no case, so it never changes, and OnStateChanged runs only on a real change.
        eCuttingIngredientState oldState = m_CurrentState;

        // Transitioning to appropriate next state
        switch (m_CurrentState)
        {
            case eCuttingIngredientState.NONE:
                m_CurrentState = eCuttingIngredientState.TRANSITION_TO_CUTTING;
                break;
            case eCuttingIngredientState.CHOOSING_INGREDIENT:
                m_CurrentState = eCuttingIngredientState.CUTTING;
                break;
            case eCuttingIngredientState.TRANSITION_TO_CUTTING:
                m_CurrentState = eCuttingIngredientState.CHOOSING_INGREDIENT;
                break;
            case eCuttingIngredientState.CUTTING:
                m_CurrentState = eCuttingIngredientState.MOVE_TOOL_TO_ANCHOR;
                break;
            case eCuttingIngredientState.MOVE_TOOL_TO_ANCHOR:
                m_CurrentState = eCuttingIngredientState.TRANSITION_TO_BOWL;
                break;
            case eCuttingIngredientState.TRANSITION_TO_BOWL:
                m_CurrentState = eCuttingIngredientState.DROPPING;
                break;
            case eCuttingIngredientState.DROPPING:
                m_CurrentState = eCuttingIngredientState.TRANSITION_TO_CUTTING;
                break;
        }

        if (oldState != m_CurrentState)
        {
            OnStateChanged(oldState);
        }
    }

    protected virtual void OnStateChanged(eCuttingIngredientState previousState)
    {
        // NONE and EXIT start no action.
        switch (m_CurrentState)
        {
            case eCuttingIngredientState.CHOOSING_INGREDIENT:
                StartChooseIngredientSequence();
                break;
            case eCuttingIngredientState.TRANSITION_TO_CUTTING:
                TransitionToCutting();
                break;
            case eCuttingIngredientState.CUTTING:
                StartCuttingSequence();
                break;
            case eCuttingIngredientState.MOVE_TOOL_TO_ANCHOR:
                MoveToolBackToAnchor();
                break;
            case eCuttingIngredientState.TRANSITION_TO_BOWL:
                TransitionToBowl();
                break;
            case eCuttingIngredientState.DROPPING:
                DropIngredientIntoBowl();
                break;
        }
    }

    protected override void StartOpeningSequence()
    {
        if (CustomSceneSetup != null)
        {
            // The board is registered and observed before the base opening sequence runs; the bowl
            // is registered only after it, with fromLeftSide and shouldMove set.
            RegisterRecipeItem(m_CuttingBoard, CustomSceneSetup.m_CuttingBoardAnchor.position, CustomSceneSetup.m_CuttingBoardAnchor.localScale, false);
        }

        m_CuttingBoard.RegisterObserver(this);

        base.StartOpeningSequence();

        if (CustomSceneSetup != null)
        {
            RegisterRecipeItem(m_Bowl, CustomSceneSetup.m_BowlAnchor.position, CustomSceneSetup.m_BowlAnchor.localScale, fromLeftSide: true, shouldMove: true);
        }
    }

    protected override void OnViewOpened()
    {
        // Set before the base call so the base sees it; in this view the cutting tool is loaded
        // from OnIngredientCreated when the first ingredient is picked.
        m_LoadApplianceOnViewOpened = false;

        base.OnViewOpened();
    }

    protected override void OnStepStarted()
    {
        base.OnStepStarted();
        // Sets CHOOSING_INGREDIENT directly instead of calling UpdateToNextState, which would move
        // NONE to TRANSITION_TO_CUTTING; this opens the tray for the first pick.
        m_CurrentState = eCuttingIngredientState.CHOOSING_INGREDIENT;
        OnStateChanged(eCuttingIngredientState.NONE);
    }

    protected override void LoadTray()
    {
        base.LoadTray();

        if (m_TrayController != null)
        {
            // Routes the tray's tap, drag and drop callbacks to this view.
            m_TrayController.TrayListener = this;
        }
    }
    
    protected virtual void CreateCuttableIngredient(string ingredient)
    {
        m_CurrentIngredient = ingredient;

        // A new SlicingSequence is loaded for every pick; OnCuttingBoardHidden destroys it when
        // the board hides after slicing.
        m_CuttingSequence = LoadCuttableIngredient(ingredient);

        if (CustomSceneSetup != null)
        {
            m_CuttingSequence.transform.parent = CustomSceneSetup.m_IngredientAnchor;
        }
        // Vector3.zero plus the offset is just the prefab's m_PositionOffset, relative to the
        // ingredient anchor when there is a scene setup.
        m_CuttingSequence.transform.localPosition = Vector3.zero + m_CuttingSequence.m_PositionOffset;
        OnIngredientCreated();
    }

    protected virtual void OnIngredientCreated()
    {
        HideNextButton();

        if (m_TrayController != null)
        {
            m_TrayController.CloseTray();
        }

        // The first pick has no cutting tool yet. With two or more appliances a menu is loaded.
        // With exactly one, the tool is loaded and passed to InitAppliance, which sends the
        // selection event and advances to CUTTING. With none, nothing advances. Later picks reuse
        // the tool and advance here.
        if (m_CuttingTool == null)
        {
            if (m_RecipeStep.Appliances.Count >= 2)
            {
                LoadApplianceMenu();
            }
            else if (m_RecipeStep.Appliances.Count == 1)
            {               
                InitAppliance(LoadApplianceTool(m_RecipeStep.Appliances[0]));
            }
        }
        else
        {
            UpdateToNextState();

            SendEvent(EVENT_INGREDIENT_SELECTED, m_CurrentIngredient);
        }
    }

    protected virtual void OnDropCompleted()
    {
        if (m_DroppableIngredient != null)
        {
            m_DroppableIngredient.UnregisterObserver(this);
        }

        // Below the maximum, DROPPING moves to TRANSITION_TO_CUTTING for another ingredient; at
        // the maximum the step ends.
        if (!MaxIngredientReached())
        {
            UpdateToNextState();
        }
        else
        {
            OnStepFinish();
        }
    }

    protected virtual void TransitionToCutting()
    {
        HideNextButton();

        if (m_TrayController != null)
        {
            m_TrayController.CloseTray();
        }

        // The bowl is hidden and the board shown; the board's DISPLAYED notification then moves to
        // CHOOSING_INGREDIENT.
        m_ItemPositionner.HideSingleItem(m_Bowl);

        m_ItemPositionner.DisplaySingleItem(m_CuttingBoard);
    }

    protected virtual void TransitionToBowl()
    {
        // The tool is disabled while the bowl is shown; once the bowl reports DISPLAYED, OnNotify
        // moves to DROPPING.
        m_CuttingTool.EnableAppliance(false);

        m_ItemPositionner.DisplaySingleItem(m_Bowl);

        m_ItemPositionner.HideSingleItem(m_CuttingBoard);
    }

    protected override void InitAppliance(ApplianceTool appliance)
    {
        SendEvent(EVENT_INGREDIENT_SELECTED, m_CurrentIngredient);

        // The tool is placed at the tool anchor with its touchable object inactive;
        // StartCuttingSequence activates it and hands it to the slicing sequence.
        if (appliance != null && appliance is CuttingTool)
        {
            m_CuttingTool = appliance as CuttingTool;

            if (CustomSceneSetup != null)
            {
                m_CuttingTool.transform.parent = CustomSceneSetup.m_ToolAnchor;
            }
            m_CuttingTool.transform.localPosition = Vector3.zero;
            m_CuttingTool.m_TouchableObject.IsActive = false;
        }

        if (PausePanelController.Instance.IsHidden())
        {
            PausePanelController.Instance.Show();
        }

        // On the first pick the state is CHOOSING_INGREDIENT, so this moves to CUTTING.
        UpdateToNextState();
    }
    protected virtual SlicingSequence LoadCuttableIngredient(string ingredient)
    {
        return RecipeAssetsLoader.LoadAssetItem<SlicingSequence>(ingredient, CUTTABLE_PATH);
    }

    protected virtual DroppableIngredient LoadDroppable(string ingredient)
    {  
        return RecipeAssetsLoader.LoadAssetItem<DroppableIngredient>(ingredient, m_RecipeStep.DroppablePath);
    }

    protected virtual void StartCuttingSequence()
    {
        SendEvent(EVENT_ON_SLICING, null);
        // The view observes the sequence so its SEQUENCE_FINISHED event moves CUTTING to
        // MOVE_TOOL_TO_ANCHOR.
        m_CuttingSequence.RegisterObserver(this);
        m_CuttingTool.gameObject.SetActive(true);
        m_CuttingSequence.SetTool(m_CuttingTool);
    }

    protected virtual void MoveToolBackToAnchor()
    {
        if (CustomSceneSetup != null)
        {
            Transform toolAnchor = CustomSceneSetup.m_ToolAnchor;

            if (toolAnchor != null)
            {
                
                // Moves the tool over WAITING_TIME_AFTER_CUTTING seconds to the anchor's world
                // position, keeping its rotation and scale; OnToolBackToAnchor runs at the end.
                m_CurrentAnimation = InterpolationAnimation.InterpolateObject(m_CuttingTool.gameObject, toolAnchor.position, m_CuttingTool.transform.eulerAngles, m_CuttingTool.transform.localScale, WAITING_TIME_AFTER_CUTTING, InterpolationAnimation.EaseInOutType.Quad, OnToolBackToAnchor);
            }
        }

        // The target is a world position, so the animation is set to non-local before it starts.
        m_CurrentAnimation._IsLocal = false;
        m_CurrentAnimation.StartAnimation();
    }

    protected virtual void OnToolBackToAnchor(GameObject cuttingTool)
    {
        if (CustomSceneSetup != null)
        {
            // Re-parenting after the move keeps the tool under the anchor for the next cut.
            m_CuttingTool.transform.parent = CustomSceneSetup.m_ToolAnchor;
        }
        UpdateToNextState();
    }

    protected virtual void DropIngredientIntoBowl()
    {
        if (m_DroppableIngredient != null)
        {
            // The droppable from the previous cycle is destroyed only now, when the next one is
            // about to fall.
            Destroy(m_DroppableIngredient.gameObject);
            m_DroppableIngredient = null;
        }
        if (!string.IsNullOrEmpty(m_CurrentIngredient))
        {
            SendEvent(EVENT_DROP_FRUIT, null);

            m_DroppableIngredient = LoadDroppable(m_CurrentIngredient);
            m_DroppableIngredient.transform.parent = transform;
            // Spawns at the bowl content's x, at a height equal to the camera's orthographic size,
            // and at the bowl's depth. Init receives the bowl's bottom position and minimum width.
            m_DroppableIngredient.transform.position = new Vector3(m_Bowl.BowlContentController.CurrentBowlContent.transform.position.x, CameraManager.Instance.MainCamera.orthographicSize, m_Bowl.transform.position.z);
            m_DroppableIngredient.Init(m_Bowl.BowlContentController.GetBottomPosition(), m_Bowl.BowlContentController.GetBowlMinWidth());

            // Observed before StartDropping so the notification that ends the drop reaches
            // OnDropCompleted.
            m_DroppableIngredient.RegisterObserver(this);
            m_DroppableIngredient.StartDropping();

            // Each drop counts one unit in the recipe, the bowl and the step; the step's count is
            // what MaxIngredientReached sums and what Reset removes.
            RecipeManager.Instance.AddIngredientToRecipe(m_CurrentIngredient, 1, BakingEnums.eIngredientUnit.UNIT);
            m_Bowl.AddIngredient(m_CurrentIngredient, 1);

            m_RecipeStep.AddIngredientsForStep(m_CurrentIngredient, 1, BakingEnums.eIngredientUnit.UNIT);
        }
    }

    protected virtual void StartChooseIngredientSequence()
    {
        if (m_TrayController != null)
        {
            m_TrayController.OpenTray();
        }

        if (m_RecipeStep.AddedIngredients.Count > 0)
        {
            SendEvent(EVENT_ON_ITEM_ADDED, null);

            // Next is offered only after at least one ingredient and when the count is open-ended.
            // With min 1 and max 3 it shows after the first drop. With min 3 and max 3 it never
            // shows, and the step ends through MaxIngredientReached.
            if (m_RecipeStep.MinNbIngredientsToAdd < m_RecipeStep.MaxNbIngredientsToAdd || m_RecipeStep.MaxNbIngredientsToAdd == -1)
            {
                ShowNextButton();
            }
        }
        else
        {
            HideNextButton();
        }
    }

    protected virtual void OnBowlDisplayed()
    {
        UpdateToNextState();
    }

    protected virtual void OnCuttingBoardHidden()
    {
        if (m_CuttingSequence != null)
        {
            m_CuttingSequence.UnregisterObserver(this);

            // Unregistered first, then destroyed at once and cleared, so no finished sequence
            // stays behind for the next pick.
            DestroyImmediate(m_CuttingSequence.gameObject);

            m_CuttingSequence = null;
        }
    }

    protected virtual bool MaxIngredientReached()
    {
        int nbOfIngredient = 0;
        foreach (RecipeIngredient addedIngredient in m_RecipeStep.AddedIngredients.Values)
        {
            nbOfIngredient += (int)addedIngredient.Quantity;
        }

        // A MaxNbIngredientsToAdd of -1 means no limit. Example: quantities 1 and 2 with a maximum
        // of 3 sum to 3, so the maximum is reached. Each quantity is cast to int before adding.
        return m_RecipeStep.MaxNbIngredientsToAdd != -1 && nbOfIngredient >= m_RecipeStep.MaxNbIngredientsToAdd;
    }

    protected override void Reset()
    {
        base.Reset();

        // Bowl removal must run first, because RemoveIngredientsFromRecipe clears
        // AddedIngredients, which both loops read.
        RemoveIngredientsFromBowl();
        RemoveIngredientsFromRecipe();
    }

    protected virtual void RemoveIngredientsFromBowl()
    {
        if (m_RecipeStep != null)
        {
            // The bowl is fetched here when Reset runs before LoadStep has set it.
            if (m_Bowl == null)
            {
                m_Bowl = RecipeManager.Instance.BowlsInRecipe[RecipeManager.Instance.GetCurrentRecipeStep().RecipeStepBowl()] as Bowl;
            }

            foreach (RecipeIngredient addedIngredient in m_RecipeStep.AddedIngredients.Values)
            {
                // Subtracts each added quantity from the bowl by adding its negative.
                m_Bowl.AddIngredient(addedIngredient.IngredientType, -addedIngredient.Quantity);
            }
        }
    }

    protected virtual void RemoveIngredientsFromRecipe()
    {
        if (m_RecipeStep != null)
        {
            foreach (RecipeIngredient addedIngredient in m_RecipeStep.AddedIngredients.Values)
            {
                // The recipe is given back InitialQuantity, while the bowl used Quantity.
                RecipeManager.Instance.RemoveIngredientFromRecipe(addedIngredient.IngredientType, addedIngredient.InitialQuantity);
            }
        }

        m_RecipeStep.AddedIngredients.Clear();
    }

    #endregion
}
