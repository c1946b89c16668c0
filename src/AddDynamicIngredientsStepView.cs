/*
 * Runs an add-ingredients step where the player picks ingredients from a tray one at a time.
 * Starting the step opens the tray. Tapping or dropping a tray item builds an ingredient with the
 * step's quantity and unit, spawns it at the scene anchor, shows it and closes the tray. The
 * spawned object then reports its state back to this view: DISPLAYED makes it usable, and HIDDEN
 * destroys it. After that, the tray reopens, or the step finishes once the configured count is
 * reached. m_SelectedIngredientObject is the one spawned ingredient that all of these steps share.
 */
using UnityEngine;

/// <summary>
/// Important : A GameObject-derived class cannot directly be instanced into a scene
/// For this reason, we use child class (AddIngredientsStep) instead of this class directly
/// </summary>
public class AddDynamicIngredientsStepView : AddDynamicIngredientsStepView<AddDynamicIngredientsRecipeStep>
{ }

/// <summary>
/// Generic view for dynamic add ingredient step
/// </summary>
public class AddDynamicIngredientsStepView<T> : AddIngredientsStepView<T>, ITrayListener where T : AddDynamicIngredientsRecipeStep
{
    /// <summary>
    /// These event names are sent by this view: ON_ITEM_CHOSEN carries the selected object,
    /// INGREDIENT_SELECTED carries its ingredient type, and INGREDIENT_TAPPED carries the tapped
    /// object.
    /// </summary>
    public const string EVENT_ON_ITEM_CHOSEN = "ON_ITEM_CHOSEN";
    public const string EVENT_INGREDIENT_SELECTED = "INGREDIENT_SELECTED";
    public const string EVENT_INGREDIENT_TAPPED = "INGREDIENT_TAPPED";

    /// <summary>
    /// The ingredient spawned from the tray; each GenerateIngredient call replaces it, and
    /// OnDestroy clears it.
    /// </summary>
    protected IngredientObject m_SelectedIngredientObject;

    public virtual void OnItemTouchTap(ItemContainer itemContainer)
    {
        // Tap and drop build the ingredient the same way: the tray item's id with the step's
        // quantity and unit, which default to 1 and UNIT when the step data omits them; dragging
        // does nothing.
        GenerateIngredient(new RecipeIngredient(itemContainer.m_ItemId, this.m_RecipeStep.IngredientQuantity, this.m_RecipeStep.IngredientType));
    }

    public virtual void OnItemTouchDrag(ItemContainer itemContainer)
    { }

    public virtual void OnItemTouchDrop(ItemContainer itemContainer)
    {
        GenerateIngredient(new RecipeIngredient(itemContainer.m_ItemId, this.m_RecipeStep.IngredientQuantity, this.m_RecipeStep.IngredientType));
    }

    //--------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_SelectedIngredientObject = null;
    }

    //-------------------------------------------
    public override void OnNotify(ISubject subject, object args)
    {
        // The base handling runs first; this override only adds reactions to ingredient state
        // changes and taps.
        base.OnNotify(subject, args);

        if (subject is IngredientObject && args is RecipeItem.eItemState)
        {
            RecipeItem.eItemState state = (RecipeItem.eItemState)args;

            switch (state)
            {
                case RecipeItem.eItemState.DISPLAYED:
                    OnIngredientDisplayed();
                    break;
                case RecipeItem.eItemState.HIDDEN:
                    OnIngredientHidden();
                    break;
                default:
                    break;
            }
        }
        else if (subject is TappableIngredientObject && args is TappableIngredientObject.eTappableIngredientAction)
        {
            TappableIngredientObject.eTappableIngredientAction action = (TappableIngredientObject.eTappableIngredientAction)args;
            switch (action)
            {
                case TappableIngredientObject.eTappableIngredientAction.Tapped:
                    // Forwards the tap to this view's listeners, with the tapped object as the
                    // payload.
                    SendEvent(AddDynamicIngredientsStepView<T>.EVENT_INGREDIENT_TAPPED, subject);
                    break;
            }
        }
    }

    //------------------------------------------
    /// <summary>
    /// Load the tray
    /// </summary>
    //------------------------------------------
    protected override void LoadTray()
    {
        base.LoadTray();

        if (this.m_TrayController != null)
        {
            // The view registers as tray listener only when a tray controller exists, so the tap
            // and drop callbacks above come from it.
            this.m_TrayController.TrayListener = this;
        }
    }

    //------------------------------------------
    /// <summary>
    /// Show The ingredient tray
    /// </summary>
    //------------------------------------------
    protected virtual void ShowTray()
    {
        // A NumberToAdd of -1 means no limit, so the player may leave at any time through the Next
        // button; with a limit, the button stays hidden and OnIngredientHidden finishes the step
        // itself.
        if (this.m_RecipeStep.NumberToAdd == -1)
        {
            this.ShowNextButton();
        }

        this.m_TrayController.OpenTray();
    }

    //------------------------------------------
    /// <summary>
    /// Hide the ingredient tray
    /// </summary>
    //------------------------------------------
    protected virtual void HideTray()
    {
        this.HideNextButton();
        this.m_TrayController.CloseTray();
    }

    //------------------------------------------
    /// <summary>
    /// Spawn the ingredient in the anchor
    /// </summary>
    //------------------------------------------
    protected virtual void OnItemGeneration()
    {
        if (this.CustomSceneSetup != null)
        {
            Transform ingredientAnchor = this.CustomSceneSetup.m_IngredientAnchor;
            if (ingredientAnchor != null)
            {
                // The ingredient is registered at the anchor's position and scale only when the
                // scene setup provides an anchor; the positioner still displays it either way.
                RegisterRecipeItem(m_SelectedIngredientObject, ingredientAnchor.position, ingredientAnchor.localScale, !m_DisplayIngredientOnRight, true);
            }
        }

        m_ItemPositionner.DisplaySingleItem(this.m_SelectedIngredientObject);
        this.HideTray();

        SendEvent(EVENT_INGREDIENT_SELECTED, m_SelectedIngredientObject.IngredientType);
    }

    //------------------------------------------
    /// <summary>
    /// Instantiate the object of the ingredient
    /// </summary>
    /// <param name="recipeIngredient">ingredient to instantiate</param>
    protected virtual void GenerateIngredient(RecipeIngredient recipeIngredient)
    {
        m_SelectedIngredientObject = LoadIngredients(recipeIngredient);
        // The ingredient stays inactive until it reports DISPLAYED, which activates it. It must
        // observe this view before OnItemGeneration so that its state notifications reach
        // OnNotify.
        m_SelectedIngredientObject.IsActive = false;
        m_SelectedIngredientObject.RegisterObserver(this);

        this.OnItemGeneration();
    }

    //------------------------------------------
    /// <summary>
    /// Remove the dereferenced ingredientObject
    /// </summary>
    protected virtual void UnloadSelectedItem()
    {
        if (m_SelectedIngredientObject != null)
        {
            // The observer is unregistered before the object is destroyed, so the destroyed
            // ingredient sends no further notifications here.
            m_SelectedIngredientObject.UnregisterObserver(this);
            m_ItemPositionner.UnregisterItem(m_SelectedIngredientObject);
            GameObject.Destroy(m_SelectedIngredientObject.gameObject);
        }
    }

    //------------------------------------------
    protected override void OnStepStarted()
    {
        base.OnStepStarted();

        this.ShowTray();
    }

    //-----------------------------------
    /// <summary>
    /// Delete the ingredient when the animation is over and allows the player to add other ingredients if any
    /// </summary>
    /// <param name="ingredientObject">Ingredient object.</param>
    //-----------------------------------
    protected override void OnIngredientAnimationOver(IngredientObject ingredientObject)
    {
        InactivityManager.Instance.RemoveInactivityObject(ingredientObject.gameObject);
        // After the animation, the item leaves inactivity tracking and is hidden. Reopening the
        // tray or finishing the step waits for OnIngredientHidden.
        m_ItemPositionner.HideSingleItem(ingredientObject);
    }

    //-----------------------------------
    /// <summary>
    /// Setup the ingredient for the bowl
    /// </summary>
    /// <param name="ingredientObject">Ingredient object.</param>
    //-----------------------------------
    protected override void SetupIngredient(IngredientObject ingredientObject)
    {
        ingredientObject.SetIngredientParameters(m_Bowl, m_RecipeStep, true);
        // Each ingredient set up for the bowl is also kept in m_IngredientObjects.
        this.m_IngredientObjects.Add(ingredientObject);
    }

    //------------------------------------------
    protected virtual void OnIngredientDisplayed()
    {
        SendEvent(AddDynamicIngredientsStepView<T>.EVENT_ON_ITEM_CHOSEN, this.m_SelectedIngredientObject);
        // The shown ingredient becomes the inactivity target, and tracking restarts for it.
        InactivityManager.Instance.AddInactivityObject(this.m_SelectedIngredientObject.gameObject);
        InactivityManager.Instance.StartInactivityObject();
        this.m_SelectedIngredientObject.IsActive = true;
    }

    //------------------------------------------
    protected virtual void OnIngredientHidden()
    {
        UnloadSelectedItem();

        // The step merges repeats of the same type, so this counts distinct ingredient types. With
        // NumberToAdd 3 and two types added, 2 < 3 reopens the tray; adding a third new type gives
        // 3 and finishes the step, while adding an existing type again keeps the count at 2.
        int nbIngredientsAdded = this.m_RecipeStep.AddedIngredientsForInstruction.Count; 
        //nb of Ingredients allowed
        if ((this.m_RecipeStep.NumberToAdd == -1 || nbIngredientsAdded < this.m_RecipeStep.NumberToAdd))
        {
            this.ShowTray();
        }
        else if (m_StepState != eStepState.GOING_TO_PREVIOUS)//no back animation
        {
            // The step finishes only when it is not returning to the previous step; in that case
            // nothing more happens here.
            OnStepFinish();
        }
    }
}
