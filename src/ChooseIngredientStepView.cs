using System.Collections.Generic;
using UnityEngine;
using BELLALINInitialization;
using LandanoStudios.Extensions;

/// <summary>
/// View that handles the choice of an ingredient from a selection
/// </summary>
public class ChooseIngredientStepView : ChooseIngredientStepView<ChooseIngredientRecipeStep> 
{
}

/// <summary>
/// View that handles the choice of an ingredient from a selection
/// </summary>
public class ChooseIngredientStepView<T> : RecipeStepView<T> where T : ChooseIngredientRecipeStep
{
    #region Constants
    /// <summary>
    /// Replaces the item positioner's move speed for this view in Awake.
    /// </summary>
    protected const float ITEM_ANIMATION_VELOCITY = 850;
    protected const float PERCENTAGE_TO_PLAY_TIP_VO = 0.5f;
    #endregion

    #region Member
    /// <summary>
    /// Ingredients enter from the side opposite to this flag's value. The bowl always uses true.
    /// </summary>
    public bool m_DisplayIngredientOnRight = true;
    #endregion

    #region Protected Member
    /// <summary>
    /// Bowl to show
    /// </summary>
    protected Bowl m_Bowl;
    protected List<IngredientObject> m_IngredientObjects = new List<IngredientObject>();
    protected List<UIButton> m_UIButtons = new List<UIButton>();
    protected IngredientObject m_ChoosenIngredient;
    #endregion

    protected ChooseIngredientSceneSetup CustomSceneSetup
    {
        get { return SceneSetup as ChooseIngredientSceneSetup; }
    }

    public Bowl BowlInView
    {
        get { return m_Bowl; }
    }

	#region Unity Methods
    protected override void Awake()
    {
        base.Awake();
        m_ItemPositionner.m_ItemMovementVelocity = ITEM_ANIMATION_VELOCITY;
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_IngredientObjects != null)
        {
            DestroyIngredients();
            m_IngredientObjects = null;
        }

        m_ChoosenIngredient = null;
    }

    /// <summary>
    /// Destroys the ingredient objects and empties their list. The chosen ingredient is kept
    /// because it was handed to RecipeManager.PersistantIngredients.
    /// </summary>
    protected virtual void DestroyIngredients()
    {
        foreach (IngredientObject ingredientObject in m_IngredientObjects)
        {
            if (ingredientObject != null && ingredientObject != m_ChoosenIngredient)
            {
                Destroy(ingredientObject.gameObject);
            }
        }

        m_IngredientObjects.Clear();
    }
    #endregion

    #region MVCS Methods
    #region Life Cycle Methods
    public override void LoadStep()
    {
        base.LoadStep();

        // Loading main items
        // Prepare item creation
        if (m_RecipeStep != null)
        {
            // Get the bowl if there is one in the recipe
            if (!string.IsNullOrEmpty(RecipeManager.Instance.GetCurrentRecipeStep().RecipeStepBowl(string.Empty)))
            {
                // Only loaded when the current step names a bowl; otherwise m_Bowl stays null and
                // is not placed.
                m_Bowl = RecipeManager.Instance.BowlsInRecipe[RecipeManager.Instance.GetCurrentRecipeStep().RecipeStepBowl(string.Empty)] as Bowl;
            }

            // Drop the ingredients of an earlier load.
            DestroyIngredients();

            foreach (string ingredientType in m_RecipeStep.ToChooseIngredientsList.Keys)
            {
                // Objects are added in key order, and a selector's m_UIButtonID indexes this list,
                // so both must stay aligned.
                CreateIngredient(ingredientType);
            }

            // Disable all
            for (int i = 0; i < m_IngredientObjects.Count; ++i)
            {
                // Ingredients here are chosen with the selector buttons only, never dragged.
                m_IngredientObjects[i].IsActive = false;
                m_IngredientObjects[i].m_TouchableObject.IsDraggable = false;
            }

            CreateSelectors();
        }
    }
    #endregion

    #region Notifications Methods observer
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // Selection happens on release. The button ID maps straight to m_IngredientObjects.
        if (subject is UIButton && args is ButtonComponent.ButtonState && ((ButtonComponent.ButtonState)args) == ButtonComponent.ButtonState.RELEASED)
        {
            // Get Ingredient
            m_ChoosenIngredient = m_IngredientObjects[(subject as UIButton).m_UIButtonID];

            // Trigger end of tip sequence
            InactivityManager.Instance.StopAllInactivityObjects();

            // Next step, no anim
            OnNextStep();
        }
    }
    #endregion

    #region Methods
    protected override void OnViewClosed()
    {
        base.OnViewClosed();

        // Selector buttons are destroyed when the view closes; LoadStep makes them again.
        DestroySelectionButtons();
    }

    /// <summary>
    /// Go to next step with no anim (already playred)
    /// </summary>
    protected override void OnNextStep()
    {
        // Notify we are changing step
        OnStepChanged();

        // Prepare useful data about choosing Ingredient
        Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string,object>();
        // Without a choice, the next step gets an empty dictionary.
        if (m_ChoosenIngredient != null)
        {
            parameters.Add("Ingredient", m_ChoosenIngredient.RecipeIngredient);
            // Add throws if an ingredient of the same type is already persisted, for example when
            // the step is replayed after going back without removing it.
            RecipeManager.Instance.PersistantIngredients.Add(m_ChoosenIngredient.RecipeIngredient.IngredientType, m_ChoosenIngredient);

            // Remove listeners to choosen ingredient
            PrepareChoosenIngredient();
        }

        // Go to next step
        m_StepState = eStepState.GOING_TO_NEXT;
        RecipeManager.Instance.GoToNextStep(parameters);
    }

    protected override void OnStepViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnStepViewLoaded(parameters);

        if (parameters.ValueEquals("STEP_NAVIGATION_KEY", "PREVIOUS_STEP"))
        {
            // When arriving backwards, the scene returns to its initial layout.
            Reset();
        }
    }

    /// <summary>
    /// Send ingredients to their anchors. Then do the step opening sequence.
    /// </summary>
    protected override void StartOpeningSequence()
    {
        // Prepare scene elements
        if (CustomSceneSetup != null)
        {
            // Ingredients
            List<Transform> ingredientAnchors = CustomSceneSetup.m_IngredientAnchors;
            if (ingredientAnchors != null)
            {
                for (int i = 0; i < m_IngredientObjects.Count; ++i)
                {
                    IngredientObject ingredientObject = m_IngredientObjects[i];
                    if (ingredientObject != null)
                    {
                        // Anchors are used by index i, so fewer anchors than ingredients throws
                        // here.
                        RegisterRecipeItem(ingredientObject, ingredientAnchors[i].position, ingredientAnchors[i].localScale, !m_DisplayIngredientOnRight, true);
                        // Deactivate item
                        ingredientObject.gameObject.SetActive(false);
                    }
                }
            }

            // Bowl
            Transform bowlAnchor = CustomSceneSetup.m_BowlAnchor;
            if (m_Bowl != null && bowlAnchor != null)
            {
                RegisterRecipeItem(m_Bowl, bowlAnchor.position, bowlAnchor.localScale, true, true);
            }
        }

        base.StartOpeningSequence();
    }

    protected override void OnDisplayCompleted()
    {
        // Register all ingredients to the inactivity manager before the step starts them
        InactivityManager.Instance.ClearList();
        // The list is cleared first so objects from an earlier step don't get tips.
        foreach (IngredientObject ingredientObject in m_IngredientObjects)
        {
            InactivityManager.Instance.AddInactivityObject(ingredientObject.gameObject);
        }

        base.OnDisplayCompleted();
    }

    protected override void OnStepStarted()
    {
        base.OnStepStarted();
        // Start declaring ingredient objects inactive at a good time
        InactivityManager.Instance.StartInactivityObject();
    }

    protected override void StartClosingSequence()
    {
        // Prevent last drags from crashing the view due to null ingredient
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

    protected virtual void LoadIngredients(string type)
    {
        // The ingredient type is also the prefab name.
        IngredientObject ingredient = RecipeAssetsLoader.LoadAssetItem<IngredientObject>(type, string.Empty);
        ingredient.InitIngredient(m_RecipeStep.ToChooseIngredientsList[type]);
        ingredient.transform.localPosition = Vector3.zero;
        m_IngredientObjects.Add(ingredient);
    }

    protected override void Reset()
    {
        // Dont animate ingredients on reset
        if (m_ChoosenIngredient != null)
        {
            // The chosen ingredient stays where it is instead of flying back to its anchor.
            m_ChoosenIngredient.m_MoveToAnchorOnStart = false;
        }

        base.Reset();
    }

    /// <summary>
    /// Stops all player interactions with the chosen ingredient.
    /// </summary>
    protected virtual void PrepareChoosenIngredient()
    {
        // Disable
        m_ChoosenIngredient.IsActive = false;

        // Release scroll
        m_ChoosenIngredient.transform.parent = null;

        // Release mouvement
        m_ItemPositionner.UnregisterItem(m_ChoosenIngredient);

        // Remove observation
        m_ChoosenIngredient.UnregisterObserver(this);
    }
    #endregion

    #region Overridable Methods
    protected virtual void CreateIngredient(string ingredientType)
    {
        LoadIngredients(ingredientType);
    }

    protected virtual void CreateSelectors()
    {
        for (int i = 0; i < m_IngredientObjects.Count; ++i)
        {
            // A separate touch area over each ingredient, covering the same collider box and with
            // the same priority.
            GameObject toAdd = new GameObject("SelectionButton");
            toAdd.AddComponent<BoxCollider>();
            UIButton uiButton = toAdd.AddComponent<UIButton>();
            uiButton.m_UIButtonID = i;
            uiButton.m_SwallowsTouches = true;
            uiButton.m_TouchPriority = m_IngredientObjects[i].TouchableObject.TouchPriority;

            // Resize
            toAdd.GetComponent<BoxCollider>().size = m_IngredientObjects[i].TouchableObject.GetComponent<BoxCollider>().size;
            toAdd.GetComponent<BoxCollider>().center = m_IngredientObjects[i].TouchableObject.GetComponent<BoxCollider>().center;

            // Change position
            toAdd.transform.parent = m_IngredientObjects[i].TouchableObject.transform;
            // Placed at z -1, in front of the ingredient.
            toAdd.transform.localPosition = new Vector3(0, 0, -1);

            // Observe
            uiButton.RegisterObserver(this);

            // Save button
            m_UIButtons.Add(uiButton);
        }
    }

    /// <summary>
    /// Destroys the selection buttons of the selection step.
    /// </summary>
    protected virtual void DestroySelectionButtons()
    {
        // Remove selection buttons
        for (int i = m_UIButtons.Count - 1; i >= 0; --i)
        {
            // Clear observation
            m_UIButtons[i].UnregisterObserver(this);
            // DestroyImmediate, so the buttons are gone before the list is cleared and buttons are
            // rebuilt.
            DestroyImmediate(m_UIButtons[i].gameObject);
        }

        m_UIButtons.Clear();
    }
    #endregion
    #endregion
}
