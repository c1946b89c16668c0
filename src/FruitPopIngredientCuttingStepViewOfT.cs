/*
 * Drives a fruit-cutting recipe step as a forward-moving state machine. The player picks a fruit
 * from the tray, the bowl is swapped for the cutting board, a slicing sequence runs with the
 * cutting tool, the tool tweens back to its anchor, the bowl returns, and a droppable copy of the
 * fruit falls into it. UpdateToNextState is the only place the state advances; it is called from
 * observer notifications (board displayed, slicing finished, bowl displayed, drop done), from tray
 * selection and from the tool tween callback. OnStateChanged then runs the entry action for the
 * new state, and events are sent so listeners can play audio and record telemetry.
 */
using UnityEngine;

public class FruitPopIngredientCuttingStepView<T> : RecipeStepView<T>, ITrayListener where T : FruitPopIngredientCuttingRecipeStep
{
    /// <summary>
    /// Child path handed to the asset loader to fetch a fruit's SlicingSequence prefab.
    /// </summary>
    protected const string CUTTABLE_PATH = "IngredientObject/Cuttable";
    /// <summary>
    /// Duration in seconds of the tool's tween back to its anchor after cutting.
    /// </summary>
    protected const float WAITING_TIME_AFTER_CUTTING = 0.5f;

    /// <summary>
    /// Step event names; the cutting step listener switches on these string values, so changing one
    /// changes which listener case runs.
    /// </summary>
    public const string EVENT_ON_ITEM_ADDED = "ON_ITEM_ADDED";
    public const string EVENT_ON_SLICING = "ON_SLICING";
    public const string EVENT_INGREDIENT_SELECTED = "INGREDIENT_SELECTED";
    public const string EVENT_DROP_FRUIT = "FRUIT_DROPPED";
    public const string EVENT_ON_SLICING_COMPLETED = "EVENT_ON_SLICING_COMPLETED";

    /// <summary>
    /// UpdateToNextState moves through these in declaration order, except that DROPPING loops back
    /// to CHOOSING_INGREDIENT; it never sets EXIT, and NONE is the default value before the step
    /// starts.
    /// </summary>
    public enum eCuttingIngredientState
    {
        NONE,
        CHOOSING_INGREDIENT,
        TRANSITION_TO_CUTTING,
        TRANSITION_TO_BOWL,
        CUTTING,
        MOVE_TOOL_TO_ANCHOR,
        DROPPING,
        EXIT
    }

    /// <summary>
    /// Set by InitAppliance; StartCuttingSequence uses whether it is null to decide between loading
    /// the tool and starting to slice.
    /// </summary>
    protected CuttingTool m_CuttingTool;

    /// <summary>
    /// Item id of the last selected fruit; DropIngredientIntoBowl drops nothing while it is empty.
    /// </summary>
    protected string m_CurrentIngredient = string.Empty;
    protected RecipeItem m_CuttingBoard;
    protected SlicingSequence m_CuttingSequence;
    /// <summary>
    /// Observed for its DISPLAYED state; registered in LoadStep and unregistered in OnDestroy.
    /// </summary>
    protected Bowl m_Bowl;
    /// <summary>
    /// Falling copy of the current fruit, replaced on each drop; its notification is what ends
    /// DROPPING.
    /// </summary>
    protected DroppableIngredient m_DroppableIngredient;

    /// <summary>
    /// Null when the scene setup is not an IngredientCuttingSceneSetup, so each anchor lookup below
    /// checks it first.
    /// </summary>
    protected IngredientCuttingSceneSetup CustomSceneSetup
    {
        get { return SceneSetup as IngredientCuttingSceneSetup; }
    }

    protected eCuttingIngredientState m_CurrentState;

    protected float m_Timer;

    // Handle transition animations between states
    protected InterpolationAnimation m_CurrentAnimation;

    /// <summary>
    /// The running tween has its completion delegate cleared before it is stopped, detaching
    /// OnToolBackToAnchor from it.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_CuttingTool = null;
        m_CuttingBoard = null;

        m_CuttingSequence = null;

        if(m_Bowl != null)
        {
            m_Bowl.UnregisterObserver(this);
            m_Bowl = null;
        }

        if(m_CurrentAnimation != null)
        {
            m_CurrentAnimation.m_InterpolationCompleteDelegate = null;
            m_CurrentAnimation.StopAnimation();
            m_CurrentAnimation = null;
        }

        m_DroppableIngredient = null;
    }

    /// <summary>
    /// Callback for ITrayListener. Called when TouchDown has occured on one token.
    /// </summary>
    /// <param name="itemContainer"> the ItemContainer containing the token</param>
    public virtual void OnItemTouchTap(ItemContainer itemContainer)
    {
		// A tap selects the fruit exactly as a drop does, creating it on the cutting board at
		// once.
		CreateCuttableIngredient(itemContainer.m_ItemId);
    }

    /// <summary>
    /// Callback for ITrayListener. Called when TouchDrag has held on one objet after a TouchDown.
    /// </summary>
    /// <param name="itemContainer"> the ItemContainer containing the token</param>
    public virtual void OnItemTouchDrag(ItemContainer itemContainer)
    {

    }

    /// <summary>
    /// Callback for ITrayListener. Called when TouchUp has occured on one token.
    /// </summary>
    /// <param name="itemContainer"> the ItemContainer containing the token</param>
    public virtual void OnItemTouchDrop(ItemContainer itemContainer)
    {
		CreateCuttableIngredient(itemContainer.m_ItemId);
    }

    /// <summary>
    /// Load all the items of the current step.
    /// </summary>
    public override void LoadStep()
    {
        base.LoadStep();

        if (m_RecipeStep != null)
        {
            // The bowl is found by the current recipe step's bowl key and hidden until the loop
            // reaches TRANSITION_TO_BOWL.
            m_Bowl = RecipeManager.Instance.BowlsInRecipe[RecipeManager.Instance.GetCurrentRecipeStep().RecipeStepBowl()] as Bowl;
            m_Bowl.RegisterObserver(this);
            m_ItemPositionner.HideSingleItem(m_Bowl);

            if (CustomSceneSetup != null)
                m_CuttingBoard = CustomSceneSetup.m_CuttingBoard;
        }
    }

    public override void OnNotify(ISubject subject, System.Object args)
    {
        base.OnNotify(subject, args);
        // The cutting board's DISPLAYED state ends TRANSITION_TO_CUTTING and HIDDEN tears down the
        // slicing sequence; a finished slicing sequence ends CUTTING; the bowl's DISPLAYED state
        // ends TRANSITION_TO_BOWL; any droppable notification ends DROPPING.
        if(subject is RecipeItem && (RecipeItem)subject == m_CuttingBoard)
        {
            if(args is RecipeItem.eItemState)
            {
                switch((RecipeItem.eItemState)args)
                {
                    // Unlike the bowl case there is no state check here, so any DISPLAYED
                    // notification from the board advances the machine one step.
                    case RecipeItem.eItemState.DISPLAYED:
                        UpdateToNextState();
                        break;

                    case RecipeItem.eItemState.HIDDEN:
                        OnCuttingBoardHidden();
                        break;
                }
            }
        }
        else if(subject is SlicingSequence)
        {
            if(args is SlicingSequence.eSlicingEvent)
            {
                SlicingSequence.eSlicingEvent slicingEvent = (SlicingSequence.eSlicingEvent)args;
                switch(slicingEvent)
                {
                    // The completion event is sent while still in CUTTING, before the tool starts
                    // moving back.
                    case SlicingSequence.eSlicingEvent.SEQUENCE_FINISHED:
                        SendEvent(EVENT_ON_SLICING_COMPLETED);
                        UpdateToNextState();
                        break;
                }
            }
        }
        else if(subject is Bowl)
        {
            if(args is RecipeItem.eItemState)
            {
                // The state check stops any other DISPLAYED notification from the bowl from
                // advancing the machine.
                if((RecipeItem.eItemState)args == RecipeItem.eItemState.DISPLAYED && m_CurrentState == eCuttingIngredientState.TRANSITION_TO_BOWL)
                    OnBowlDisplayed();
            }
        }
        else if(subject is DroppableIngredient)
        {
            // Any notification from the droppable counts as a finished drop, whatever the
            // argument.
            OnDropCompleted();
        }
    }

    /// <summary>
    /// Move to the next state and call OnStateChanged
    /// </summary>
    protected virtual void UpdateToNextState()
    {
        // The old state is kept so OnStateChanged only runs when the state really moved; an
        // unlisted state such as EXIT falls through unchanged. Example: from CUTTING the state
        // becomes MOVE_TOOL_TO_ANCHOR and OnStateChanged(CUTTING) starts the tool tween.
        eCuttingIngredientState previousState = m_CurrentState;
        switch(m_CurrentState)
        {
            case eCuttingIngredientState.NONE:
                m_CurrentState = eCuttingIngredientState.CHOOSING_INGREDIENT;
                break;

            case eCuttingIngredientState.CHOOSING_INGREDIENT:
                m_CurrentState = eCuttingIngredientState.TRANSITION_TO_CUTTING;
                break;

            case eCuttingIngredientState.TRANSITION_TO_CUTTING:
                m_CurrentState = eCuttingIngredientState.CUTTING;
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

            // A completed drop below the maximum goes back to choosing the next fruit.
            case eCuttingIngredientState.DROPPING:
                m_CurrentState = eCuttingIngredientState.CHOOSING_INGREDIENT;
                break;
        }

        if(previousState != m_CurrentState)
            OnStateChanged(previousState);
    }

    /// <summary>
    /// Called when the state has been changed
    /// </summary>
    protected virtual void OnStateChanged(eCuttingIngredientState previousState)
    {
        // Each state has one entry action; the transitional ones start visuals whose completion
        // later calls UpdateToNextState again.
        switch(m_CurrentState)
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

    /// <summary>
    /// On start opening sequence, register the bowl and the cutting board at their anchors.
    /// </summary>
    protected override void StartOpeningSequence()
    {
        // The bowl is registered before the base opening sequence and the cutting board after it,
        // with two extra true flags passed only for the bowl.
        if(CustomSceneSetup != null)
        {
            Transform bowlTransform = CustomSceneSetup.m_BowlAnchor;
            if(bowlTransform != null)
                RegisterRecipeItem(m_Bowl,bowlTransform.position, bowlTransform.localScale, true, true);
        }

       base.StartOpeningSequence();

        if(CustomSceneSetup != null)
        {
            Transform cuttingBoardTransform = CustomSceneSetup.m_CuttingBoardAnchor;
            if(cuttingBoardTransform != null)
                RegisterRecipeItem(m_CuttingBoard,cuttingBoardTransform.position, cuttingBoardTransform.localScale);
        }

        // Subscribing here lets the board's DISPLAYED and HIDDEN states drive OnNotify; it runs
        // whether or not a board anchor was found.
        m_CuttingBoard.RegisterObserver(this);
    }

    protected override void OnViewOpened()
    {
        // Cleared before the base call; in this view the cutting tool is loaded by
        // StartCuttingSequence when cutting begins.
        m_LoadApplianceOnViewOpened = false;
        base.OnViewOpened();
    }

    protected override void OnStepStarted()
    {
        base.OnStepStarted();

        // The first advance moves NONE to CHOOSING_INGREDIENT, which opens the tray.
        UpdateToNextState();
    }

    /// <summary>
    /// Load the tray and register as its listener
    /// </summary>
    protected override void LoadTray()
    {
        base.LoadTray();

        // Lets OnItemTouchTap and OnItemTouchDrop receive the tray's selections.
        if (m_TrayController != null)
            m_TrayController.TrayListener = this;
    }

    protected virtual void CreateCuttableIngredient(string ingredient)
    {
        m_CurrentIngredient = ingredient;
        // The sequence is parented to the ingredient anchor at its own position offset; if loading
        // gives null the state still advances.
        m_CuttingSequence = LoadCuttableIngredient(ingredient);

        if(CustomSceneSetup != null && m_CuttingSequence != null)
        {
            m_CuttingSequence.transform.parent = CustomSceneSetup.m_IngredientAnchor;
            m_CuttingSequence.transform.localPosition = Vector3.zero + m_CuttingSequence.m_PositionOffset;
        }

        OnIngredientCreated();
    }

    protected virtual void OnIngredientCreated()
    {
        // Advances CHOOSING_INGREDIENT to TRANSITION_TO_CUTTING, then sends the selection event
        // with the fruit id, which the listener uses for voice lines and telemetry.
        HideNextButton();

        if(m_TrayController != null)
            m_TrayController.CloseTray();

        UpdateToNextState();

        SendEvent(EVENT_INGREDIENT_SELECTED, m_CurrentIngredient);
    }

    protected virtual void OnDropCompleted()
    {
        if(m_DroppableIngredient != null)
            m_DroppableIngredient.UnregisterObserver(this);

        // MaxIngredientReached compares AddedIngredients.Count with the step maximum, -1 meaning
        // no limit. Example: with a maximum of 3, a count of 2 goes back to choosing and a count
        // of 3 finishes the step.
        if(!MaxIngredientReached())
        {
            // From DROPPING this moves back to choosing.
            UpdateToNextState();
        }
        else
        {
            OnStepFinish();
        }
    }

    protected virtual void TransitionToCutting()
    {
        // Closes the tray again, then hides the bowl and shows the cutting board, whose DISPLAYED
        // notification advances to CUTTING.
        HideNextButton();

        if(m_TrayController != null)
                m_TrayController.CloseTray();

        m_ItemPositionner.HideSingleItem(m_Bowl);
        m_ItemPositionner.DisplaySingleItem(m_CuttingBoard);
    }

    protected virtual void TransitionToBowl()
    {
        // The tool is disabled before the board is swapped for the bowl; the bowl's DISPLAYED
        // notification, checked against TRANSITION_TO_BOWL, then advances to DROPPING.
        m_CuttingTool.EnableAppliance(false);
        m_ItemPositionner.DisplaySingleItem(m_Bowl);

        m_ItemPositionner.HideSingleItem(m_CuttingBoard);
    }

    protected override void InitAppliance(ApplianceTool appliance)
    {
        if(appliance != null && appliance is CuttingTool)
        {
            m_CuttingTool = appliance as CuttingTool;

            if(CustomSceneSetup != null)
            {
                m_CuttingTool.transform.parent = CustomSceneSetup.m_ToolAnchor;
            }

            // The tool rests at zero local offset under its anchor with its touchable object
            // inactive.
            m_CuttingTool.transform.localPosition = Vector3.zero;
            m_CuttingTool.m_TouchableObject.IsActive = false;
        }

        if(PausePanelController.Instance.IsHidden())
            PausePanelController.Instance.Show();

        // Re-enters StartCuttingSequence, which now finds m_CuttingTool set and starts slicing.
        StartCuttingSequence();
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
        // With two or more appliances the player chooses from a menu; with exactly one it is
        // loaded directly and InitAppliance calls back here; with none nothing starts.
        if(m_CuttingTool == null)
        {
            if(m_RecipeStep.Appliances.Count >= 2)
                LoadApplianceMenu();
            else if(m_RecipeStep.Appliances.Count == 1)
                InitAppliance(LoadApplianceTool(m_RecipeStep.Appliances[0]));
        }
        else
        {
            // Observing the sequence is what lets SEQUENCE_FINISHED reach OnNotify; the tool is
            // then activated and handed to the sequence.
            SendEvent(EVENT_ON_SLICING);

            // The sequence's SEQUENCE_FINISHED notification is what advances out of CUTTING.
            m_CuttingSequence.RegisterObserver(this);
            m_CuttingTool.gameObject.SetActive(true);
            m_CuttingSequence.SetTool(m_CuttingTool);
        }
    }
    
    protected virtual void MoveToolBackToAnchor()
    {
        if(CustomSceneSetup != null)
        {
            Transform toolTransform = CustomSceneSetup.m_ToolAnchor;
            if(toolTransform != null)
            {    
                // Tweens the tool in world space from where it is to the anchor's world position,
                // keeping rotation and scale, over 0.5 seconds with quad easing;
                // OnToolBackToAnchor runs at the end.
                m_CurrentAnimation = InterpolationAnimation.InterpolateObject(m_CuttingTool.gameObject, toolTransform.position, m_CuttingTool.transform.eulerAngles, m_CuttingTool.transform.localScale, WAITING_TIME_AFTER_CUTTING, InterpolationAnimation.EaseInOutType.Quad, new InterpolationAnimation.InterpolationCompleteDelegate(OnToolBackToAnchor));
            }
        }

        m_CurrentAnimation._IsLocal = false;
        m_CurrentAnimation.StartAnimation();
    }

    protected virtual void OnToolBackToAnchor(GameObject cuttingTool)
    {
        if(CustomSceneSetup != null)
        {
            // Reparents the tool under the anchor after the world-space tween, then advances to
            // TRANSITION_TO_BOWL.
            m_CuttingTool.transform.parent = CustomSceneSetup.m_ToolAnchor;
        }

        UpdateToNextState();
    }

    protected virtual void DropIngredientIntoBowl()
    {
        // The previous fruit's droppable is destroyed before a new one is created.
        if(m_DroppableIngredient != null)
        {
            Destroy(m_DroppableIngredient.gameObject);
            m_DroppableIngredient = null;
        }

        if(!string.IsNullOrEmpty(m_CurrentIngredient))
        {
            SendEvent(EVENT_DROP_FRUIT);

            m_DroppableIngredient = LoadDroppable(m_CurrentIngredient);
            m_DroppableIngredient.transform.parent = transform;
            // Starts above the bowl: the bowl's x and z, with y equal to the main camera's
            // orthographic size, which is half the view height in world units.
            m_DroppableIngredient.transform.position = new Vector3(m_Bowl.transform.position.x, CameraManager.Instance.MainCamera.orthographicSize, m_Bowl.transform.position.z);
            // Given the bowl's bottom position and minimum width; observing it lets its
            // notification end DROPPING.
            m_DroppableIngredient.Init(m_Bowl.BowlContentController.GetBottomPosition(), m_Bowl.BowlContentController.GetBowlMinWidth());
            m_DroppableIngredient.RegisterObserver(this);
            m_DroppableIngredient.StartDropping();

            // Just to be sure we count everything as a unit
            RecipeManager.Instance.AddIngredientToRecipe(m_CurrentIngredient, 1.0f, BakingEnums.eIngredientUnit.UNIT);
            // Each fruit is added as one unit to the recipe manager, the bowl and the step.
            m_Bowl.AddIngredient(m_CurrentIngredient, 1f);
            m_RecipeStep.AddIngredientsForStep(m_CurrentIngredient, 1f, BakingEnums.eIngredientUnit.UNIT);
        }
    }

    protected virtual void StartChooseIngredientSequence()
    {
        if(m_TrayController != null)
            m_TrayController.OpenTray();
		
		// After at least one fruit the item-added event fires, and the Next button shows when the
		// count is variable or unlimited. Example: min 1, max 3 shows it after the first fruit;
		// min 3, max 3 keeps it hidden.
		if(m_RecipeStep.AddedIngredients.Count > 0)
		{
			SendEvent(EVENT_ON_ITEM_ADDED);
			if(m_RecipeStep.MinNbIngredientsToAdd < m_RecipeStep.MaxNbIngredientsToAdd || m_RecipeStep.MaxNbIngredientsToAdd == -1)
				ShowNextButton();
		}
		else
		{
			HideNextButton();	
		}
    }

    /// <summary>
    /// Here we wait for bowl to be displayed for progressing to the next step.
    /// </summary>
    protected virtual void OnBowlDisplayed()
    {
        UpdateToNextState();
    }

    /// <summary>
    /// When cutting board is hidden, kill the slicing sequence gracefully.
    /// </summary>
    protected virtual void OnCuttingBoardHidden()
    {
        // Unregistering first stops the sequence notifying this view, and DestroyImmediate removes
        // it at once rather than at frame end.
        if(m_CuttingSequence != null)
        {
            m_CuttingSequence.UnregisterObserver(this);
            DestroyImmediate(m_CuttingSequence.gameObject);
            m_CuttingSequence = null;
        }
    }

    protected virtual bool MaxIngredientReached()
    {
        // A maximum of -1 makes this always false.
        return (m_RecipeStep.MaxNbIngredientsToAdd != -1 && m_RecipeStep.AddedIngredients.Count >= m_RecipeStep.MaxNbIngredientsToAdd);
    }
}
