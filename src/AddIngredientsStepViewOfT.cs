/*
 * Builds and runs a recipe step in which the player drags ingredients into a bowl. LoadStep
 * creates one IngredientObject per XML entry, or one per unit for unit-counted ingredients, then
 * adds any ingredient passed in the step parameters and registers as observer of each. The opening
 * sequence places the ingredients and the bowl. Starting the step activates them and auto-moves
 * those flagged to the bowl anchor. OnNotify tracks drags so that only one unique-selectable
 * ingredient is usable at a time, and the step finishes once every ingredient has finished its
 * animation; Reset undoes bowl and recipe changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddIngredientsStepView<T> : RecipeStepView<T> where T : AddIngredientsRecipeStep
{
    /// <summary>
    /// Default for m_ItemAnimationVelocity; Awake copies it into the item positioner's movement
    /// velocity.
    /// </summary>
    protected const float ITEM_ANIMATION_VELOCITY = 850f;
    protected const float PERCENTAGE_TO_PLAY_TIP_VO = 0.5f;

    /// <summary>
    /// Passed inverted as the fourth argument of RegisterRecipeItem for every ingredient in
    /// StartOpeningSequence, while the bowl always gets true.
    /// </summary>
    public bool m_DisplayIngredientOnRight = true;

    // Cocktail specific variables
    public float m_ItemAnimationVelocity = ITEM_ANIMATION_VELOCITY;

    /// <summary>
    /// Every ingredient object this step owns, including persistent ones reused from RecipeManager.
    /// Its Count is the target that m_IngredientsHidden must reach to finish the step, and
    /// OnDestroy destroys every entry's game object.
    /// </summary>
    protected List<IngredientObject> m_IngredientObjects = new List<IngredientObject>();
    protected Bowl m_Bowl;

    /// <summary>
    /// Counts ingredients whose add animation is over; OnIngredientAnimationOver compares it to
    /// m_IngredientObjects.Count, and Reset sets it back to 0.
    /// </summary>
    protected int m_IngredientsHidden;

    public const string EVENT_ON_INGREDIENT_READY_TO_POUR = "ON_INGREDIENT_READY_TO_POUR";
    public const string EVENT_ON_INGREDIENT_START_TO_POUR = "ON_INGREDIENT_START_TO_POUR";
    /// <summary>
    /// Set when a unique-selectable ingredient starts being dragged; BACK_TO_IDLE,
    /// SEQUENCE_FINISHED and egg cracking only re-enable the other ingredients when they come from
    /// this object. It is not cleared by those events.
    /// </summary>
    protected IngredientObject m_UniqueSelectedIngredientObject = null;

    protected AddIngredientsSceneSetup CustomSceneSetup { get { return SceneSetup as AddIngredientsSceneSetup; } }

    public Bowl BowlInView { get { return m_Bowl; } }

    protected override void Awake()
    {
        base.Awake();
        // Applied once here, so changing m_ItemAnimationVelocity after Awake does not reach the
        // positioner.
        m_ItemPositionner.m_ItemMovementVelocity = m_ItemAnimationVelocity;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_IngredientObjects != null)
        {
            foreach (IngredientObject ingredientObject in m_IngredientObjects)
            {
                if (ingredientObject != null)
                {
                    // Persistent ingredients taken from RecipeManager.PersistantIngredients are in
                    // this list too, so they are destroyed here as well.
                    Destroy(ingredientObject.gameObject);
                }
            }
            m_IngredientObjects.Clear();
            m_IngredientObjects = null;
        }
        m_UniqueSelectedIngredientObject = null;
    }

    public override void LoadStep()
    {
        base.LoadStep();

        if (m_RecipeStep != null)
        {
            // The bowl is looked up from the current recipe step's bowl key, not from m_RecipeStep
            // itself.
            m_Bowl = RecipeManager.Instance.BowlsInRecipe[RecipeManager.Instance.GetCurrentRecipeStep().RecipeStepBowl()] as Bowl;

            // Load all ingredient from xml
            foreach (string key in m_RecipeStep.ToAddIngredientsList.Keys)
            {
                // Unit-counted ingredients expand to several objects here (see
                // CreateIngredientFromXml), so the list can hold more objects than the dictionary
                // has keys.
                CreateIngredientFromXml(key);
            }

            // Load exiting ingredient from parameters
            LoadIngredientFromParameters();

            // Force ingredients in the world to be repositioned, after all items are loaded
            if (CustomSceneSetup != null)
            {
                CustomSceneSetup.m_IngredientPositioner.ForceUpdatePosition();
            }

            // Register each ingredient to be able to detect when they got added
            for (int i = 0; i < m_IngredientObjects.Count; ++i)
            {
                // Ingredients stay inactive until the step starts; InitIngredients turns them back
                // on.
                m_IngredientObjects[i].IsActive = false;
                m_IngredientObjects[i].RegisterObserver(this);
                m_IngredientObjects[i].m_TouchableObject.IsDraggable = true;
            }
        }
    }

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        if (subject is IngredientObject)
        {
            IngredientObject ingredientObject = subject as IngredientObject;
            // Watch ingredient objects behaviour
            if (args is IngredientObject.eIngredientObjectEvent)
            {
                switch ((IngredientObject.eIngredientObjectEvent)args)
                {
                    case IngredientObject.eIngredientObjectEvent.DRAG_BEGAN:
                        // Subscribes here so that only ingredients the player actually moved, or
                        // those auto-moved in InitIngredients, count toward m_IngredientsHidden.
                        ingredientObject.m_OnAnimationOver += OnIngredientAnimationOver;
                        if (ingredientObject.TouchableObject.IsUniqueSelectable)
                            OnUniqueIngredientObjectDragged(ingredientObject);
                        // Disable inactivity tips when a user drags an ingredient.
                        InactivityManager.Instance.StopAllInactivityObjects();
                        break;

                    case IngredientObject.eIngredientObjectEvent.BACK_TO_IDLE:
                        // Returning to idle means this ingredient was not added, so it must stop
                        // counting. The others are re-enabled only if this was the unique
                        // selection, and only those not in state NONE.
                        ingredientObject.m_OnAnimationOver -= OnIngredientAnimationOver;
                        if (m_UniqueSelectedIngredientObject != null && m_UniqueSelectedIngredientObject == ingredientObject)
                        {
                            foreach (IngredientObject currentIngredientObject in m_IngredientObjects)
                            {
                                if (currentIngredientObject != m_UniqueSelectedIngredientObject && currentIngredientObject.CurrentState != IngredientObject.eIngredientObjectState.NONE)
                                {
                                    currentIngredientObject.IsActive = true;
                                }
                            }
                        }
                        break;

                    case IngredientObject.eIngredientObjectEvent.SEQUENCE_FINISHED:
                        // Same re-enable logic as BACK_TO_IDLE: unsubscribing avoids counting the
                        // ingredient a second time, and the ingredients still in play (state not
                        // NONE) become usable again.
                        ingredientObject.m_OnAnimationOver -= OnIngredientAnimationOver;
                        if (m_UniqueSelectedIngredientObject != null && m_UniqueSelectedIngredientObject == ingredientObject)
                        {
                            foreach (IngredientObject currentIngredientObject in m_IngredientObjects)
                            {
                                if (currentIngredientObject != m_UniqueSelectedIngredientObject && currentIngredientObject.CurrentState != IngredientObject.eIngredientObjectState.NONE)
                                {
                                    currentIngredientObject.IsActive = true;
                                }
                            }
                        }
                        break;
                    case IngredientObject.eIngredientObjectEvent.DRAG_SUCCESSFUL:
                        SendEvent(EVENT_ON_INGREDIENT_READY_TO_POUR, ingredientObject);
                        break;
                    case IngredientObject.eIngredientObjectEvent.ADD_INGREDIENTS_START:
                        SendEvent(EVENT_ON_INGREDIENT_START_TO_POUR, ingredientObject);
                        break;
                }
            }
            else if (subject is TiltableIngredientObject && args is bool)
            {
                // For tiltable ingredients, a true flag starts pouring; false is ignored.
                if ((bool)args)
                {
                    SendEvent(EVENT_ON_INGREDIENT_START_TO_POUR, subject);
                }
            }
            else if (subject is IngredientEgg && args is IngredientEgg.eEggState && (IngredientEgg.eEggState)args == IngredientEgg.eEggState.CRACKED)
            {
                // A cracked egg frees the other ingredients the same way an ingredient returning
                // to idle does, but it keeps its animation-over handler.
                if (m_UniqueSelectedIngredientObject != null && m_UniqueSelectedIngredientObject == ingredientObject)
                {
                    foreach (IngredientObject currentIngredientObject in m_IngredientObjects)
                    {
                        if (currentIngredientObject != m_UniqueSelectedIngredientObject && currentIngredientObject.CurrentState != IngredientObject.eIngredientObjectState.NONE)
                        {
                            currentIngredientObject.IsActive = true;
                        }
                    }
                }
            }
        }
    }

    protected virtual void LoadIngredientFromParameters()
    {
        if (m_RecipeStep.StepParameters != null && m_RecipeStep.StepParameters.ContainsKey("Ingredient"))
        {
            // The "Ingredient" parameter must hold a RecipeIngredient; any other type makes this
            // cast throw.
            RecipeIngredient ingredient = (RecipeIngredient)m_RecipeStep.StepParameters["Ingredient"];
            IngredientObject ingredientObject = null;
            // A persistent instance of the same type is reused and only registered with this step;
            // otherwise a new one is loaded from assets.
            if (RecipeManager.Instance.PersistantIngredients.ContainsKey(ingredient.IngredientType))
            {
                ingredientObject = RecipeManager.Instance.PersistantIngredients[ingredient.IngredientType];
                SetupIngredient(ingredientObject);
            }
            else
            {
                ingredientObject = LoadIngredients(ingredient);
            }

            if (!m_RecipeStep.ToAddIngredientsList.ContainsKey(ingredient.IngredientType))
            {
                // Added only when the type is not already listed, so an XML entry of the same type
                // keeps its own data.
                m_RecipeStep.ToAddIngredientsList.Add(ingredientObject.RecipeIngredient.IngredientType, ingredientObject.RecipeIngredient);
            }
            // The recipe totals include the parameter ingredient from load time;
            // RemoveParameterIngredients subtracts its InitialQuantity on Reset.
            RecipeManager.Instance.AddIngredientToRecipe(ingredientObject.RecipeIngredient.IngredientType, ingredientObject.RecipeIngredient.Quantity, ingredientObject.RecipeIngredient.QuantityUnit);
        }
    }

    protected override void OnStepStarted()
    {
        base.OnStepStarted();
        InitIngredients();
    }

    protected virtual void InitIngredients()
    {
        // Activates every ingredient, then re-deactivates those flagged to move to the bowl on
        // their own; these are subscribed to OnIngredientAnimationOver, so they count toward
        // finishing the step without being dragged.
        InactivityManager.Instance.StartInactivityObject();
        SetIngredientsActive(true);
        foreach (IngredientObject currentIngredientObject in m_IngredientObjects)
        {
            if (currentIngredientObject.m_MoveToAnchorOnStart)
            {
                currentIngredientObject.IsActive = false;
                currentIngredientObject.MoveToAnchorPosition(m_Bowl.m_AddIngredientAnchor);
                currentIngredientObject.m_OnAnimationOver += OnIngredientAnimationOver;
                // Disable inactivity tips when a user drags an ingredient.
                InactivityManager.Instance.StopAllInactivityObjects();
            }
        }
    }

    /// <summary>
    /// Makes the dragged ingredient the only active one; the others return when it goes back to
    /// idle, finishes its sequence, or cracks.
    /// </summary>
    protected virtual void OnUniqueIngredientObjectDragged(IngredientObject ingredientObject)
    {
        m_UniqueSelectedIngredientObject = ingredientObject;

        foreach (IngredientObject currentIngredientObject in m_IngredientObjects)
        {
            if (currentIngredientObject != m_UniqueSelectedIngredientObject)
            {
                currentIngredientObject.IsActive = false;
            }
        }
    }

    protected virtual void SetIngredientsActive(bool isActive)
    {
        for (int i = 0; i < m_IngredientObjects.Count; ++i)
        {
            m_IngredientObjects[i].IsActive = isActive;
        }
    }

    protected override void StartOpeningSequence()
    {
        if (CustomSceneSetup != null)
        {
            Transform ingredientAnchor = CustomSceneSetup.m_IngredientAnchor;
            Transform bowlPosition = CustomSceneSetup.m_BowlAnchor;

            foreach (IngredientObject ingredient in m_IngredientObjects)
            {
                // The parameter ingredient is placed exactly on the anchor. Every other ingredient
                // keeps its local offset from the positioner; for example, a localPosition of (50,
                // 0, 0) puts it 50 units right of the ingredient anchor.
                Vector3 position = Vector3.zero;
                if (m_RecipeStep.StepParameters == null || !m_RecipeStep.StepParameters.ContainsValue(ingredient.RecipeIngredient))
                {
                    position = ingredient.transform.localPosition;
                }
                RegisterRecipeItem(ingredient, ingredientAnchor.position + position, ingredientAnchor.localScale, !m_DisplayIngredientOnRight, true);
            }

            // The bowl is registered after the ingredients and uses the scene setup's
            // m_SlideBowlInOut flag instead of a fixed true.
            RegisterRecipeItem(m_Bowl, bowlPosition.position, bowlPosition.localScale, true, CustomSceneSetup.m_SlideBowlInOut);
        }

        base.StartOpeningSequence();
    }

    protected override void OnDisplayCompleted()
    {
        // Clears tips left over from earlier steps before registering this step's ingredients,
        // which the step starts once its base has opened it.
        InactivityManager.Instance.ClearList();

        foreach (IngredientObject ingredient in m_IngredientObjects)
        {
            InactivityManager.Instance.AddInactivityObject(ingredient.gameObject);
        }

        base.OnDisplayCompleted();
    }

    protected override void StartClosingSequence()
    {
        // Entries are null-checked because OnDestroy may already have emptied and nulled the list.
        if (m_IngredientObjects != null)
        {
            for (int i = 0; i < m_IngredientObjects.Count; ++i)
            {
                if (m_IngredientObjects[i] != null)
                {
                    m_IngredientObjects[i].IsActive = false;
                }
            }
        }
        base.StartClosingSequence();
    }

    protected override void Reset()
    {
        base.Reset();

        // Order matters: the bowl is emptied while AddedIngredientsForInstruction still holds the
        // amounts, and RemoveParameterIngredients reads InitialQuantity from ToAddIngredientsList
        // before it deletes the entry.
        RemoveIngredientsFromBowl();
        RemoveParameterIngredients();
        ResetIngredientsQuantities();
        m_IngredientsHidden = 0;
    }

    protected virtual void OnIngredientAnimationOver(IngredientObject ingredientObject)
    {
        // With three unit eggs there are three objects, so the step finishes on the third call.
        // Earlier calls restart inactivity tips and hide only that ingredient.
        ++m_IngredientsHidden;
        // A finished ingredient no longer takes part in inactivity tips.
        InactivityManager.Instance.RemoveInactivityObject(ingredientObject.gameObject);
        if (m_IngredientsHidden >= m_IngredientObjects.Count)
        {
            OnStepFinish();
        }
        else
        {
            // The user didn't add all the ingredients, we should advice him after some time not playing.
            InactivityManager.Instance.StartInactivityObject();
            m_ItemPositionner.HideSingleItem(ingredientObject);
        }
    }

    protected virtual void LoadUnitIngredients(RecipeIngredient ingredient)
    {
        // One object per unit: a Quantity of 3 loads three objects that share the same
        // RecipeIngredient.
        for (int j = 0; j < ingredient.Quantity; ++j)
        {
            LoadIngredients(ingredient);
        }
    }

    protected virtual IngredientObject LoadIngredients(RecipeIngredient recipeIngredient)
    {
        // The prefab is looked up by the ingredient type string.
        IngredientObject ingredientObject = RecipeAssetsLoader.LoadAssetItem<IngredientObject>(recipeIngredient.IngredientType);
        ingredientObject.InitIngredient(recipeIngredient);
        if (CustomSceneSetup != null)
        {
            ingredientObject.transform.parent = CustomSceneSetup.m_IngredientPositioner.transform;
        }
        ingredientObject.transform.localPosition = Vector3.zero;
        // Created hidden at the positioner's origin; the positioner, to which it is added below,
        // decides its final place.
        ingredientObject.gameObject.SetActive(false);

        SetupIngredient(ingredientObject);
        if (CustomSceneSetup != null)
        {
            CustomSceneSetup.m_IngredientPositioner.AddIngredient(ingredientObject.gameObject);
        }
        return ingredientObject;
    }

    /// <summary>
    /// Unity calls this on focus changes; losing focus cancels every touch, so no drag carries
    /// over.
    /// </summary>
    protected virtual void OnApplicationFocus(bool focused)
    {
        if (!focused)
        {
            TouchManager.Instance.CancelAllTouches();
        }
    }

    #region INGREDIENT_LOADING

    protected virtual void CreateIngredientFromXml(string ingredientType)
    {
        RecipeIngredient ingredient = m_RecipeStep.ToAddIngredientsList[ingredientType];
        // UNIT ingredients become one object per unit; any other unit, such as a measured amount,
        // becomes a single object.
        if (ingredient.QuantityUnit == BakingEnums.eIngredientUnit.UNIT)
        {
            LoadUnitIngredients(ingredient);
        }
        else
        {
            LoadIngredients(ingredient);
        }
    }

    protected virtual void SetupIngredient(IngredientObject ingredientObject)
    {
        // Gives the ingredient the target bowl and step, and adds it to the list that drives
        // completion and cleanup.
        ingredientObject.SetIngredientParameters(m_Bowl, m_RecipeStep, false);
        m_IngredientObjects.Add(ingredientObject);
    }

    #endregion //INGREDIENT_LOADING

    #region RESET_METHODS

    protected virtual void ResetIngredientsQuantities()
    {
        if (m_RecipeStep != null)
        {
            foreach (string key in m_RecipeStep.ToAddIngredientsList.Keys)
            {
                // Restores the quantities that adding ingredients may have lowered, so a replay
                // starts from the XML values.
                m_RecipeStep.ToAddIngredientsList[key].Quantity = m_RecipeStep.ToAddIngredientsList[key].InitialQuantity;
            }
        }
    }

    protected virtual void RemoveParameterIngredients()
    {
        if (m_RecipeStep.StepParameters != null && m_RecipeStep.StepParameters.ContainsKey("Ingredient"))
        {
            string ingredientType = ((RecipeIngredient)m_RecipeStep.StepParameters["Ingredient"]).IngredientType;
            // Uses InitialQuantity from ToAddIngredientsList, so this runs before
            // ResetIngredientsQuantities and before the entry is removed below.
            RecipeManager.Instance.RemoveIngredientFromRecipe(ingredientType, m_RecipeStep.ToAddIngredientsList[ingredientType].InitialQuantity);
            m_RecipeStep.ToAddIngredientsList.Remove(ingredientType);
        }
    }

    protected virtual void RemoveIngredientsFromBowl()
    {
        if (m_RecipeStep != null)
        {
            // Reset can run before LoadStep has looked up the bowl, so it is fetched again here
            // the same way.
            if (m_Bowl == null)
            {
                m_Bowl = RecipeManager.Instance.BowlsInRecipe[RecipeManager.Instance.GetCurrentRecipeStep().RecipeStepBowl()] as Bowl;
            }

            foreach (RecipeIngredient ingredient in m_RecipeStep.AddedIngredientsForInstruction.Values)
            {
                // A negative quantity takes the added amount back out of the bowl; clearing the
                // dictionary afterwards keeps a second Reset from subtracting it twice.
                m_Bowl.AddIngredient(ingredient.IngredientType, -ingredient.Quantity, false);
            }
            m_RecipeStep.AddedIngredientsForInstruction.Clear();
        }
    }

#endregion //RESET_METHODS
}
