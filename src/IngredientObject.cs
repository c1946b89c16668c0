using UnityEngine;

/// <summary>
/// An ingredient the player drags into the bowl. From IDLE a drag (DRAGGED) that reaches the bowl's
/// dragging zone moves it to the bowl's anchor (MOVE_TO_CONTAINER_ANCHOR), one dropped elsewhere goes
/// back to where the drag began (MOVE_BACK_TO_START_ANCHOR, then IDLE). At the anchor it is added
/// (ADD_INGREDIENTS): its ingredient animation plays and, after m_CurrentAddIngredientDuration seconds
/// of adding, the ingredient goes into the bowl. When the animation sequence ends it is finished
/// (STEP_FINISHED, or PROCESSING_FINISHED while the step is leaving) and out of play (NONE).
/// </summary>
public class IngredientObject : RecipeItem
{
	#region Types
	/// <summary>
	/// What observers of the ingredient are told.
	/// </summary>
	public enum eIngredientObjectEvent
	{
		DRAG_BEGAN,
		BACK_TO_IDLE,
		SEQUENCE_FINISHED,
		DRAG_SUCCESSFUL,
		ADD_INGREDIENTS_START,
	}

	public enum eIngredientObjectState
	{
		NONE,
		IDLE,
		DRAGGED,
		MOVE_TO_CONTAINER_ANCHOR,
		ADD_INGREDIENTS,
		MOVE_BACK_TO_START_ANCHOR,
		PROCESSING_FINISHED,
		STEP_FINISHED,
	}

	/// <summary>
	/// Called when the ingredient has been added and its animation sequence is over.
	/// </summary>
	public delegate void OnAnimationOverDelegate(IngredientObject ingredientObject);
	#endregion

	#region Constants
	protected const float MOVE_DURATION = 0.3f;
	#endregion

	#region Members
	public OnAnimationOverDelegate m_OnAnimationOver;
	public TouchableObject m_TouchableObject;

	protected eIngredientObjectState m_CurrentState = eIngredientObjectState.NONE;
	protected string m_IngredientType = string.Empty;
	protected RecipeIngredient m_RecipeIngredient;
	protected Bowl m_Bowl;
	protected Transform m_BowlAnchor;
	protected AddIngredientsRecipeStep m_RecipeStep;
	protected IngredientAnimation m_IngredientAnimation;
	/// <summary>
	/// Seconds of adding (between the add animation's start and end) before the ingredient goes into
	/// the bowl; 0 adds it as soon as the add animation starts.
	/// </summary>
	protected float m_CurrentAddIngredientDuration;

	/// <summary>
	/// Set for ingredients the recipe does not list (picked from a tray): adding them also records them
	/// in the recipe's totals.
	/// </summary>
	protected bool m_AddToRecipe;
	protected bool m_IsAddingIngredients;
	protected float m_AddingTime;
	protected Vector3 m_StartPosition;
	#endregion

	#region Accessors
	public TouchableObject TouchableObject
	{
		get
		{
			ResolveTouchableObject();
			return m_TouchableObject;
		}
	}

	public eIngredientObjectState CurrentState
	{
		get { return m_CurrentState; }
	}

	public string IngredientType
	{
		get { return m_IngredientType; }
	}

	public RecipeIngredient RecipeIngredient
	{
		get { return m_RecipeIngredient; }
		set
		{
			m_RecipeIngredient = value;
			m_IngredientType = value != null ? value.IngredientType : string.Empty;
		}
	}

	/// <summary>
	/// Whether the player can touch the ingredient.
	/// </summary>
	public bool IsActive
	{
		set
		{
			ResolveTouchableObject();
			if (m_TouchableObject != null)
			{
				m_TouchableObject.IsActive = value;
			}
		}
	}
	#endregion

	#region MonoBehaviour
	protected override void Start()
	{
		base.Start();
		ResolveTouchableObject();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_OnAnimationOver = null;
		m_TouchableObject = null;
		m_IngredientAnimation = null;
		m_Bowl = null;
		m_BowlAnchor = null;
		m_RecipeStep = null;
	}

	/// <summary>
	/// Counts the adding time while the add animation plays, and adds the ingredient once it reaches
	/// m_CurrentAddIngredientDuration.
	/// </summary>
	protected virtual void Update()
	{
		if (PauseManager.Instance.IsPaused)
		{
			return;
		}

		if (m_IsAddingIngredients && m_CurrentState == eIngredientObjectState.ADD_INGREDIENTS
			&& m_IngredientAnimation != null && !m_IngredientAnimation.IsAddingCompleted)
		{
			m_AddingTime += Time.deltaTime;
			if (m_AddingTime >= m_CurrentAddIngredientDuration)
			{
				OnIngredientsAdded();
			}
		}
	}
	#endregion

	#region Public methods
	/// <summary>
	/// Gives the ingredient its recipe ingredient (shared by the objects of a counted ingredient) and
	/// makes it ready to drag.
	/// </summary>
	public void InitIngredient(RecipeIngredient recipeIngredient)
	{
		RecipeIngredient = recipeIngredient;
		if (string.IsNullOrEmpty(m_ItemID))
		{
			m_ItemID = recipeIngredient.IngredientType;
		}
		ResolveTouchableObject();
		m_CurrentState = eIngredientObjectState.IDLE;
	}

	/// <summary>
	/// The bowl the ingredient goes into and the step that records it; addToRecipe also records it in
	/// the recipe's totals.
	/// </summary>
	public void SetIngredientParameters(Bowl bowl, AddIngredientsRecipeStep recipeStep, bool addToRecipe)
	{
		m_Bowl = bowl;
		m_RecipeStep = recipeStep;
		m_AddToRecipe = addToRecipe;
		if (bowl != null)
		{
			m_BowlAnchor = bowl.m_AddIngredientAnchor;
		}

		if (m_IngredientAnimation == null)
		{
			IngredientAnimation[] animations = gameObject.GetComponentsInChildren<IngredientAnimation>(true);
			if (animations.Length > 0)
			{
				// The ingredient and its animation tell each other their events (taps, add clips).
				m_IngredientAnimation = animations[0];
				m_IngredientAnimation.RegisterObserver(this);
				RegisterObserver(m_IngredientAnimation);
			}
		}
		if (m_IngredientAnimation != null)
		{
			m_IngredientAnimation.InitAnimatedIngredient(bowl);
		}
	}

	/// <summary>
	/// Moves the ingredient to the anchor without a drag and adds it there. An ingredient not shown yet
	/// appears at its display position first.
	/// </summary>
	public void MoveToAnchorPosition(Transform anchor)
	{
		m_BowlAnchor = anchor;
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			transform.position = m_DisplayPosition;
			transform.localScale = m_DisplayScale;
		}
		m_StartPosition = transform.position;
		UpdateToNextState(eIngredientObjectState.MOVE_TO_CONTAINER_ANCHOR);
	}
	#endregion

	#region Protected methods
	/// <summary>
	/// Starts adding: the animation sequence is followed and started.
	/// </summary>
	protected virtual void AddIngredients()
	{
		if (m_IngredientAnimation != null)
		{
			DisableInactivityAnimation();
			m_IngredientAnimation.m_OnAnimationSequenceEnded += OnAnimationSequenceFinished;
			m_IngredientAnimation.m_OnAddAnimationStarted += OnAddIngredientsAnimationStarted;
			m_IngredientAnimation.m_OnAddAnimationEnded += OnAddIngredientsAnimationEnded;
			m_IngredientAnimation.StartAnimation();
		}

		NotifyObservers(eIngredientObjectEvent.ADD_INGREDIENTS_START);
	}

	/// <summary>
	/// Puts the ingredient into the bowl and records it in the step (and in the recipe's totals for an
	/// ingredient the recipe does not list). A counted ingredient gives one unit per call, as the step
	/// makes one object per unit; any other gives what is left of its quantity.
	/// </summary>
	protected virtual void AddIngredientToContainer(bool isTransfer = false)
	{
		float quantity = m_RecipeIngredient.QuantityUnit == BakingEnums.eIngredientUnit.UNIT
			? Mathf.Min(1f, m_RecipeIngredient.Quantity)
			: m_RecipeIngredient.Quantity;
		if (quantity <= 0f)
		{
			return;
		}

		m_Bowl.AddIngredient(m_IngredientType, quantity, isTransfer);
		m_RecipeStep.AddIngredientsForStep(m_IngredientType, quantity, m_RecipeIngredient.QuantityUnit);
		if (m_AddToRecipe)
		{
			RecipeManager.Instance.AddIngredientToRecipe(m_IngredientType, quantity, m_RecipeIngredient.QuantityUnit);
		}
		m_RecipeIngredient.RemoveQuantity(quantity);
	}

	/// <summary>
	/// Goes to the given state, or with NONE to the state that follows the current one; entering a
	/// state starts what it does.
	/// </summary>
	protected void UpdateToNextState(eIngredientObjectState state = eIngredientObjectState.NONE)
	{
		if (state == eIngredientObjectState.NONE)
		{
			state = GetNextState();
		}
		if (state == m_CurrentState)
		{
			return;
		}

		eIngredientObjectState previousState = m_CurrentState;
		m_CurrentState = state;
		switch (state)
		{
		case eIngredientObjectState.IDLE:
			if (previousState == eIngredientObjectState.MOVE_BACK_TO_START_ANCHOR)
			{
				if (!m_IsMarkedAsHiding)
				{
					IsActive = true;
				}
				NotifyObservers(eIngredientObjectEvent.BACK_TO_IDLE);
			}
			break;
		case eIngredientObjectState.DRAGGED:
			m_StartPosition = transform.position;
			NotifyObservers(eIngredientObjectEvent.DRAG_BEGAN);
			break;
		case eIngredientObjectState.MOVE_TO_CONTAINER_ANCHOR:
			MoveTo(new Vector3(m_BowlAnchor.position.x, m_BowlAnchor.position.y, transform.position.z), OnMovedToContainerAnchor);
			break;
		case eIngredientObjectState.ADD_INGREDIENTS:
			m_IsAddingIngredients = false;
			m_AddingTime = 0f;
			if (m_IngredientAnimation != null)
			{
				m_IngredientAnimation.IsAddingCompleted = false;
			}
			AddIngredients();
			break;
		case eIngredientObjectState.MOVE_BACK_TO_START_ANCHOR:
			MoveBackToStartAnchor();
			break;
		case eIngredientObjectState.STEP_FINISHED:
		case eIngredientObjectState.PROCESSING_FINISHED:
			OnFinished(state == eIngredientObjectState.STEP_FINISHED);
			break;
		}
	}

	/// <summary>
	/// Whether the ingredient is over the bowl's dragging zone (depth left out).
	/// </summary>
	protected bool IsInDraggingZone()
	{
		if (m_Bowl == null || m_Bowl.m_DraggingZone == null)
		{
			return false;
		}
		Bounds zone = m_Bowl.m_DraggingZone.bounds;
		Vector3 position = transform.position;
		position.z = zone.center.z;
		return zone.Contains(position);
	}

	protected void MoveBackToStartAnchor()
	{
		IsActive = false;
		MoveTo(m_StartPosition, OnMovedBackToStartAnchor);
	}

	protected virtual void OnValidTouchBegan()
	{
		if (m_CurrentState == eIngredientObjectState.IDLE)
		{
			UpdateToNextState(eIngredientObjectState.DRAGGED);
		}
	}

	/// <summary>
	/// The bowl takes the ingredient as soon as it is dragged over it.
	/// </summary>
	protected virtual void OnTouchMoved()
	{
		if (m_CurrentState == eIngredientObjectState.DRAGGED && IsInDraggingZone())
		{
			OnDraggedInsideZone();
		}
	}

	protected virtual void OnTouchEnd()
	{
		if (m_CurrentState == eIngredientObjectState.DRAGGED)
		{
			if (IsInDraggingZone())
			{
				OnDraggedInsideZone();
			}
			else
			{
				OnDraggedOutsideZone();
			}
		}
	}

	/// <summary>
	/// Ends the drag and sends the ingredient to the bowl's anchor.
	/// </summary>
	protected virtual void OnDraggedInsideZone()
	{
		DisableInactivityAnimation();
		IsActive = false;
		TouchManager.Instance.CancelAllTouches();
		UpdateToNextState(eIngredientObjectState.MOVE_TO_CONTAINER_ANCHOR);
	}

	protected void OnDraggedOutsideZone()
	{
		UpdateToNextState(eIngredientObjectState.MOVE_BACK_TO_START_ANCHOR);
	}

	protected virtual void OnMovedToContainerAnchor(GameObject ingredientObject)
	{
		UpdateToNextState(eIngredientObjectState.ADD_INGREDIENTS);
	}

	/// <summary>
	/// The adding time is over: the ingredient goes into the bowl and the animation may end its
	/// sequence.
	/// </summary>
	protected virtual void OnIngredientsAdded()
	{
		AddIngredientToContainer(false);
		if (m_IngredientAnimation != null)
		{
			m_IngredientAnimation.IsAddingCompleted = true;
		}
	}

	protected virtual void OnAddIngredientsAnimationStarted()
	{
		m_IsAddingIngredients = true;
	}

	protected virtual void OnAddIngredientsAnimationEnded()
	{
		m_IsAddingIngredients = false;
	}

	/// <summary>
	/// The animation is back to idle after the ingredient was added: the ingredient is finished.
	/// </summary>
	protected void OnAnimationSequenceFinished()
	{
		m_IngredientAnimation.m_OnAnimationSequenceEnded -= OnAnimationSequenceFinished;
		m_IngredientAnimation.m_OnAddAnimationStarted -= OnAddIngredientsAnimationStarted;
		m_IngredientAnimation.m_OnAddAnimationEnded -= OnAddIngredientsAnimationEnded;
		if (m_CurrentState == eIngredientObjectState.ADD_INGREDIENTS)
		{
			UpdateToNextState();
		}
	}
	#endregion

	#region Observer
	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		if (subject is TouchableObject && args is TouchableComponent.TouchableComponentState)
		{
			switch ((TouchableComponent.TouchableComponentState)args)
			{
			case TouchableComponent.TouchableComponentState.TouchBegan:
				OnValidTouchBegan();
				break;
			case TouchableComponent.TouchableComponentState.TouchMoved:
				OnTouchMoved();
				break;
			case TouchableComponent.TouchableComponentState.TouchEnded:
				OnTouchEnd();
				break;
			}
		}
	}
	#endregion

	#region Private methods
	private void ResolveTouchableObject()
	{
		if (m_TouchableObject == null)
		{
			TouchableObject[] touchables = gameObject.GetComponentsInChildren<TouchableObject>(true);
			if (touchables.Length > 0)
			{
				m_TouchableObject = touchables[0];
			}
		}
	}

	private eIngredientObjectState GetNextState()
	{
		switch (m_CurrentState)
		{
		case eIngredientObjectState.IDLE:
			return eIngredientObjectState.DRAGGED;
		case eIngredientObjectState.DRAGGED:
			return eIngredientObjectState.MOVE_TO_CONTAINER_ANCHOR;
		case eIngredientObjectState.MOVE_TO_CONTAINER_ANCHOR:
			return eIngredientObjectState.ADD_INGREDIENTS;
		case eIngredientObjectState.ADD_INGREDIENTS:
			return m_IsMarkedAsHiding ? eIngredientObjectState.PROCESSING_FINISHED : eIngredientObjectState.STEP_FINISHED;
		case eIngredientObjectState.MOVE_BACK_TO_START_ANCHOR:
			return eIngredientObjectState.IDLE;
		default:
			return m_CurrentState;
		}
	}

	private void MoveTo(Vector3 position, InterpolationAnimation.InterpolationCompleteDelegate onArrived)
	{
		InterpolationAnimation animation = InterpolationAnimation.InterpolateObject(gameObject, position, transform.eulerAngles, transform.localScale,
			MOVE_DURATION, InterpolationAnimation.EaseInOutType.Quad, onArrived);
		animation._IsLocal = false;
		animation.StartAnimation();
	}

	private void OnMovedBackToStartAnchor(GameObject ingredientObject)
	{
		UpdateToNextState(eIngredientObjectState.IDLE);
	}

	/// <summary>
	/// A finished ingredient is told over first (the step counts it) unless the step is leaving, then
	/// observers hear SEQUENCE_FINISHED, and it is out of play.
	/// </summary>
	private void OnFinished(bool isStepFinished)
	{
		IsActive = false;
		if (isStepFinished && m_OnAnimationOver != null)
		{
			m_OnAnimationOver(this);
		}
		NotifyObservers(eIngredientObjectEvent.SEQUENCE_FINISHED);
		m_CurrentState = eIngredientObjectState.NONE;
	}
	#endregion
}
