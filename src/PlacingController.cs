using System;
using UnityEngine;

/// <summary>
/// Generic Item which can be interpolated to it's destination
/// which can be used to dip it in.
/// </summary>
public class PlacingController : SubjectObserver
{
    /// <summary>
    /// Enum for the states of lifecycle.
    /// </summary>
    public enum ePlacingState
    {
        /// <summary>
        /// Cycle: NONE to IDLE to DRAGGED to MOVE_TO_CONTAINER_ANCHOR to PLACING to STEPBACK to
        /// MOVE_BACK_TO_START_ANCHOR to IDLE. EXIT is reached only by an explicit request.
        /// </summary>
        NONE = 0,
        IDLE = 1,
        DRAGGED = 2,
        MOVE_BACK_TO_START_ANCHOR = 3,
        MOVE_TO_CONTAINER_ANCHOR = 4,
        PLACING = 5,
        STEPBACK = 6,
        EXIT = 7
    }
    
    /// <summary>
    /// Events that the controller passes to observers.
    /// </summary>
    public enum ePlacingEvent
    {
        DRAG_BEGAN = 0,
        DRAG_RELEASE_OUTSIDE_TARGET_ZONE = 1,
        DRAG_SUCCESSFUL = 2,
        BACK_TO_IDLE = 3,
        SEQUENCE_FINISHED = 4,
        PLACING_COMPLETED = 5,
        PLACING_SEQUENCE_COMPLETED = 6
    }
    
    /// <summary>
    /// The dipping tool.
    /// </summary>
    public DippingTool m_DippingTool;

    /// <summary>
    /// The touchable object.
    /// </summary>
    public TouchableObject m_TouchableObject;

    /// <summary>
    /// The placed sfx.
    /// </summary>
    public AudioClip[] m_PlacedSFX;

    /// <summary>
    /// The fail place sfx.
    /// </summary>
    public AudioClip m_FailPlaceSFX;

    /// <summary>
    /// The sequence ended sfx.
    /// </summary>
    public AudioClip m_SequenceEndedSFX;

    /// <summary>
    /// The recipe item.
    /// </summary>
    public RecipeItem m_RecipeItem;

    /// <summary>
    /// The target radius if the dipping item is outside this zone then the action will fail.
    /// </summary>
    public const float TARGET_RADIUS = 85f;

    /// <summary>
    /// Animation timing.
    /// </summary>
    protected const float ANIMATION_TIME = 0.3f;

    /// <summary>
    /// In speed of the animation.
    /// </summary>
    protected const float ANIMATION_SPEED_IN = 25.0f;

    /// <summary>
    /// Out speed of the animation.
    /// </summary>
    protected const float ANIMATION_SPEED_OUT = 150.0f;

    /// <summary>
    /// The dipping target string suffix.
    /// </summary>
    protected const string TARGET_SUFFIX = "Target";

    /// <summary>
    /// True when the ingredient has been placed.
    /// </summary>
    protected bool m_IsPlaced;

    /// <summary>
    /// The initial position.
    /// </summary>
    protected Vector3 m_InitialPosition;

    /// <summary>
    /// The initial angles.
    /// </summary>
    protected Vector3 m_InitialAngles;

    /// <summary>
    /// The angle of the dessert.
    /// </summary>
    public Vector3 m_PlacingAngle = Vector3.zero;

    /// <summary>
    /// The target where the dessert is.
    /// </summary>
    protected Transform m_Target;

    /// <summary>
    /// The name of the target part.
    /// </summary>
    protected string m_TargetPartName;

    /// <summary>
    /// The dessert.
    /// </summary>
    protected Transform m_Dessert;

    /// <summary>
    /// The current animation when interpolating.
    /// </summary>
    protected InterpolationAnimation m_CurrentAnimation;
    
    /// <summary>
    /// The current state of dipping.
    /// </summary>
    protected ePlacingState? m_CurrentState = ePlacingState.NONE;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="PlacingController"/> is active.
    /// </summary>
    /// <value><c>true</c> if is active; otherwise, <c>false</c>.</value>
    public bool IsActive
    {
        get
        {
            return m_TouchableObject != null ? m_TouchableObject.IsActive : false;
        }
        set
        {
            if (m_TouchableObject != null)
            {
                m_TouchableObject.IsActive = value;
            }
        }
    }

    /// <summary>
    /// Gets the touchable object.
    /// </summary>
    /// <value>The touchable object.</value>
    public TouchableObject TouchableObject
    {
        get
        {
            return m_TouchableObject;
        }
    }

    /// <summary>
    /// Gets the current state.
    /// </summary>
    /// <value>The current state.</value>
    public ePlacingState? CurrentState
    {
        get
        {
            return m_CurrentState;
        }
    }
    
    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected virtual void Awake()
    {
        // The observer is registered only when the touchable is found here. If it is assigned in
        // the inspector, someone else must register this controller. GetComponentInChildren
        // returning null makes this line throw.
        if (m_TouchableObject == null)
        {
            m_TouchableObject = GetComponentInChildren<TouchableObject>();
            m_TouchableObject.RegisterObserver(this);
        }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_Dessert = null;
        m_CurrentAnimation = null;
        m_TouchableObject = null;
    }

    /// <summary>
    /// Set the target using the specified dessert and targetPartName.
    /// </summary>
    /// <param name="dessert">The dessert prefab.</param>
    /// <param name="targetPartName">The target part name of prefab.</param>
    public virtual void SetTarget(Transform dessert, string targetPartName = null)
    {
        m_Dessert = dessert;
        // With no part name given, the target defaults to the object name plus "Target". For
        // example, "Ear" looks for "EarTarget".
        m_TargetPartName = string.IsNullOrEmpty(targetPartName)
                         ? this.gameObject.name + TARGET_SUFFIX
                         : targetPartName;

        m_Target = BakingUtils.FindTransformInHierarchy(m_Dessert, m_TargetPartName);

        // m_Target is used without a null check, so the named part must exist under the dessert.
        PlaceTarget placeTarget = m_Target.GetComponent<PlaceTarget>();

        if (placeTarget != null && placeTarget.Hint != null)
            placeTarget.Hint.StartHint();
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public virtual void Init()
    {
        this.m_CurrentState = ePlacingState.NONE;
        // Let's move out from NONE state
        UpdateToNextState();
    }

    /// <summary>
    /// Raises the step change event.
    /// </summary>
    public virtual void OnStepChange()
    {
        switch (m_CurrentState)
        {
            // Drags are cancelled and the state is forced to NONE without animating back.
            case ePlacingState.DRAGGED:
                TouchManager.Instance.CancelAllTouches();
                m_CurrentState = ePlacingState.NONE;
                break;
            case ePlacingState.MOVE_TO_CONTAINER_ANCHOR:
                // The state is set before the animation stops. Clearing the delegate also keeps
                // the completion callback from advancing the state.
                m_CurrentState = ePlacingState.NONE;
                StopInterpolationAnimation();
                break;
            case ePlacingState.NONE:
            case ePlacingState.IDLE:
                if (m_TouchableObject != null)
                {
                    m_TouchableObject.IsActive = false;
                }
                break;
        }
    }

    /// <summary>
    /// Determines whether this instance is ready to exit.
    /// </summary>
    /// <returns><c>true</c> if this instance is ready to exit; otherwise, <c>false</c>.</returns>
    public virtual bool IsReadyToExit()
    {
        // Only the resting states count as ready. A piece in mid-animation blocks the exit.
        return m_CurrentState == ePlacingState.IDLE || m_CurrentState == ePlacingState.NONE;
    }

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public virtual void Reset()
    {
        renderer.enabled = true;
        m_IsPlaced = false;
    }

    /// <summary>
    /// Raises the notify event.
    /// </summary>
    /// <param name="subject">The subject sending notifications.</param>
    /// <param name="args">The provided arguments by the subject.</param>
    public override void OnNotify(ISubject subject, object args)
    {
        // A disabled controller ignores all notifications, including touches.
        if (enabled)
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
                        OnMoved();
                        break;
                    case TouchableComponent.TouchableComponentState.TouchEnded:
                        OnTouchEnd();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Raises the dragging event.
    /// </summary>
    protected virtual void OnMoved()
    {
        // Entering the zone mid-drag completes the drop at once. Touches are then cancelled so the
        // TouchEnded that follows does not process the drop a second time.
        if (IsInDraggingZone() && m_CurrentState == ePlacingState.DRAGGED)
        {
            OnDraggedInsideZone();
            TouchManager.Instance.CancelAllTouches();
        }
    }

    /// <summary>
    /// Raises the touch end event.
    /// </summary>
    protected virtual void OnTouchEnd()
    {
        // The state check makes a second end-of-touch a no-op once the drop is already handled.
        if (m_CurrentState == ePlacingState.DRAGGED)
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
    /// Stops the interpolation animation when stopped.
    /// </summary>
    protected virtual void StopInterpolationAnimation()
    {
        if (m_CurrentAnimation != null)
        {
            m_CurrentAnimation.m_InterpolationCompleteDelegate = null;
            m_CurrentAnimation.StopAnimation();
            m_CurrentAnimation = null;
        }
    }

    /// <summary>
    /// Updates to the state of the next in placing cycle.
    /// </summary>
    protected virtual void UpdateToNextState(ePlacingState? nextState = null)
    {
        var previousState = m_CurrentState;

        if (nextState != null)
        {
            // Update to specified state
            m_CurrentState = nextState;
        }
        else if (m_CurrentState != null)
        {
            // Update automatically
            switch (m_CurrentState)
            {
                case ePlacingState.NONE:
                    m_CurrentState = ePlacingState.IDLE;
                    break;
                case ePlacingState.IDLE:
                    m_CurrentState = ePlacingState.DRAGGED;
                    break;
                case ePlacingState.DRAGGED:
                    m_CurrentState = ePlacingState.MOVE_TO_CONTAINER_ANCHOR;
                    break;
                case ePlacingState.MOVE_TO_CONTAINER_ANCHOR:
                    m_CurrentState = ePlacingState.PLACING;
                    break;
                case ePlacingState.PLACING:
                    m_CurrentState = ePlacingState.STEPBACK;
                    break;
                case ePlacingState.STEPBACK:
                    m_CurrentState = ePlacingState.MOVE_BACK_TO_START_ANCHOR;
                    break;
                case ePlacingState.MOVE_BACK_TO_START_ANCHOR:
                    m_CurrentState = ePlacingState.IDLE;
                    break;
            }
        }

        // Handlers run only on a real change, so requesting the current state does nothing.
        if (previousState != m_CurrentState)
        {
            OnStateChanged(previousState);
        }
    }

    /// <summary>
    /// Raises the state changed event.
    /// </summary>
    /// <param name="previousState">The previous state prior the change.</param>
    protected virtual void OnStateChanged(ePlacingState? previousState)
    {
        switch (m_CurrentState)
        {
            case ePlacingState.NONE:
                this.IsActive = false;
                break;
            case ePlacingState.IDLE:
                this.IsActive = true;
                break;
            case ePlacingState.DRAGGED:
                this.IsActive = false;
                break;
            // Moving states start animations whose callbacks call UpdateToNextState, which drives
            // the cycle forward.
            case ePlacingState.MOVE_TO_CONTAINER_ANCHOR:
                MoveToContainerAnchor();
                break;
            case ePlacingState.MOVE_BACK_TO_START_ANCHOR:
                MoveBackToStartAnchor();
                break;
            case ePlacingState.PLACING:
                Placing();
                break;
            case ePlacingState.STEPBACK:
                StepBack();
                break;
            case ePlacingState.EXIT:
                OnAnimationSequenceCompleted();
                break;
        }
    }

    /// <summary>
    /// Raises the dragged inside zone event.
    /// </summary>
    protected virtual void OnDraggedInsideZone()
    {
        NotifyObservers(ePlacingEvent.DRAG_SUCCESSFUL);
        UpdateToNextState();
    }

    /// <summary>
    /// Raises the dragged outside zone event.
    /// </summary>
    protected virtual void OnDraggedOutsideZone()
    {
        // A miss skips straight back to the start anchor instead of advancing to the next state in
        // order.
        AudioManager.Instance.PlaySFX(m_FailPlaceSFX);
        NotifyObservers(ePlacingEvent.DRAG_RELEASE_OUTSIDE_TARGET_ZONE);
        UpdateToNextState(ePlacingState.MOVE_BACK_TO_START_ANCHOR);
    }

    /// <summary>
    /// Moves to container anchor.
    /// </summary>
    protected virtual void MoveToContainerAnchor()
    {
        // The animation uses world positions (_IsLocal false) because the target sits in the
        // dessert's hierarchy, not this one.
        float distance = Vector3.Distance(m_TouchableObject.transform.position, m_Target.position);
        float duration = ANIMATION_TIME * distance / ANIMATION_SPEED_IN;

        m_CurrentAnimation = InterpolationAnimation.InterpolateObject(
                                                        m_TouchableObject.gameObject,
                                                        m_Target.position,
                                                        m_PlacingAngle,
                                                        m_TouchableObject.transform.localScale,
                                                        duration,
                                                        InterpolationAnimation.EaseInOutType.Quad,
                                                        OnMovedToContainerAnchor
                                                        );
        m_CurrentAnimation._IsLocal = false;
        m_CurrentAnimation.StartAnimation();
    }

    /// <summary>
    /// Raises the moved to container anchor event.
    /// </summary>
    /// <param name="touchableObject">Touchable object which was moved.</param>
    protected virtual void OnMovedToContainerAnchor(GameObject touchableObject)
    {
        UpdateToNextState();
    }

    /// <summary>
    /// Moves animator back to the starting anchor.
    /// </summary>
    protected virtual void MoveBackToStartAnchor()
    {
        float distance = Vector3.Distance(m_TouchableObject.transform.position, m_InitialPosition);
        float duration = ANIMATION_TIME * distance / ANIMATION_SPEED_OUT;

        m_CurrentAnimation = InterpolationAnimation.InterpolateObject(
                                                    m_TouchableObject.gameObject,
                                                    m_InitialPosition,
                                                    m_InitialAngles,
                                                    m_TouchableObject.transform.localScale,
                                                    duration,
                                                    InterpolationAnimation.EaseInOutType.Quad,
                                                    OnMovedBackToStartAnchor
                                                    );
        m_CurrentAnimation._IsLocal = false;
        m_CurrentAnimation.StartAnimation();
    }

    /// <summary>
    /// Raises the moved back to starting anchor event.
    /// </summary>
    /// <param name="movingObject">Animated object.</param>
    protected virtual void OnMovedBackToStartAnchor(GameObject movingObject)
    {
        // Snaps to the exact start position so easing leaves no drift.
        m_TouchableObject.transform.position = m_InitialPosition;

        if (m_RecipeItem == null)
        {
            m_RecipeItem = GetComponent<RecipeItem>();
        }

        // A hiding item stops in NONE directly and notifies nobody. A placed item ends its
        // sequence. Any other item returns to IDLE for a retry.
        if (m_RecipeItem != null && m_RecipeItem.MarkedAsHiding)
        {
            m_CurrentState = ePlacingState.NONE;
        }
        else if (m_IsPlaced)
        {
            OnPlacingSequenceCompleted();
        }
        else
        {
            m_TouchableObject.IsActive = true;
            NotifyObservers(ePlacingEvent.BACK_TO_IDLE);
            UpdateToNextState();
            InactivityManager.Instance.StartInactivityObject();
        }
    }

    protected virtual void OnPlacingSequenceCompleted()
    {
        // NONE deactivates the touchable, so a placed piece cannot be dragged again.
        UpdateToNextState(ePlacingState.NONE);
        NotifyObservers(ePlacingEvent.PLACING_SEQUENCE_COMPLETED);

        if (null != m_SequenceEndedSFX)
        {
            AudioManager.Instance.PlaySFX(m_SequenceEndedSFX);
        }
    }

    /// <summary>
    /// Moves the animator object to the target position
    /// and tilts it to the final angle.
    /// </summary>
    protected virtual void Placing()
    {
        // Z is aligned first so the distance and animation cover only the XY gap left after the
        // drag.
        m_TouchableObject.transform.position = new Vector3(
                                        m_TouchableObject.transform.position.x,
                                        m_TouchableObject.transform.position.y,
                                        m_Target.position.z);

        float distance = Vector3.Distance(m_TouchableObject.transform.position, m_Target.position);
        float duration = ANIMATION_TIME * distance / ANIMATION_SPEED_IN;

        m_CurrentAnimation = InterpolationAnimation.InterpolateObject(
                                                        m_TouchableObject.gameObject,
                                                        m_Target.position,
                                                        m_PlacingAngle,
                                                        m_TouchableObject.transform.localScale,
                                                        duration,
                                                        InterpolationAnimation.EaseInOutType.Quad,
                                                        OnPlacingCompleted
                                                        );
        m_CurrentAnimation._IsLocal = false;
        m_CurrentAnimation.StartAnimation();
    }

    /// <summary>
    /// Raises the placing completed event.
    /// </summary>
    /// <param name="dippedObject">Dipped object.</param>
    protected virtual void OnPlacingCompleted(GameObject dippedObject)
    {
        // m_IsPlaced must be set before the return trip, because OnMovedBackToStartAnchor checks
        // it to end the sequence.
        m_IsPlaced = true;
        // The piece hides itself while the target renderer is shown. The step view enables that
        // renderer in response to the part-name notification.
        renderer.enabled = false;

        PlaceTarget placeTarget = m_Target.GetComponent<PlaceTarget>();

        if (placeTarget != null && placeTarget.Hint != null)
            placeTarget.Hint.StopHint();

        // The part name is sent before PLACING_COMPLETED so the target is revealed first.
        NotifyObservers(m_TargetPartName);
        NotifyObservers(ePlacingEvent.PLACING_COMPLETED);
        UpdateToNextState();
        AudioManager.Instance.PlayRandomSFX(m_PlacedSFX);
    }

    /// <summary>
    /// Steps the back after placing.
    /// </summary>
    protected virtual void StepBack()
    {
        float distance = Vector3.Distance(m_TouchableObject.transform.position, m_Target.position);
        float duration = ANIMATION_TIME * distance / ANIMATION_SPEED_IN;

        m_CurrentAnimation = InterpolationAnimation.InterpolateObject(
                                                        m_TouchableObject.gameObject,
                                                        m_Target.position,
                                                        m_PlacingAngle,
                                                        m_TouchableObject.transform.localScale,
                                                        duration,
                                                        InterpolationAnimation.EaseInOutType.Quad,
                                                        OnStepBackCompleted
                                                        );
        m_CurrentAnimation._IsLocal = false;
        m_CurrentAnimation.StartAnimation();
    }

	/// <summary>
	/// Raises the step back completed event.
	/// </summary>
	/// <param name="dippedObject">Dipped object.</param>
	protected virtual void OnStepBackCompleted(GameObject dippedObject)
    {
        // Restores the starting depth and undoes the drag's Z offset before moving back.
        m_TouchableObject.transform.position = new Vector3(
                                        m_TouchableObject.transform.position.x,
                                        m_TouchableObject.transform.position.y,
                                        m_InitialPosition.z);
        UpdateToNextState();
    }

    protected virtual void OnAnimationSequenceFinished()
    {
        // GetComponent<RecipeItem> is used without a null check, as in OnTransitionEnded.
        UpdateToNextState(GetComponent<RecipeItem>().MarkedAsHiding ? ePlacingState.NONE : ePlacingState.EXIT);
    }

    protected virtual void OnTransitionEnded(GameObject transitionObject)
    {
        if (GetComponent<RecipeItem>().MarkedAsHiding)
        {
            UpdateToNextState(ePlacingState.NONE);
        }
        else
        {
            UpdateToNextState();
        }
    }

    protected virtual void OnAnimationSequenceCompleted()
    {
        m_CurrentState = ePlacingState.NONE;
    }

    /// <summary>
    /// Raises the valid touch began event.
    /// </summary>
    protected virtual void OnValidTouchBegan()
    {
        InactivityManager.Instance.StopAllInactivityObjects();

        // The start pose is captured on every touch and is the destination of every return
        // animation.
        m_InitialPosition = m_TouchableObject.transform.position;
        m_InitialAngles = m_TouchableObject.transform.eulerAngles;

        // The piece is pulled toward the camera by 20 units while dragged so it renders above the
        // dessert.
        m_TouchableObject.transform.position = new Vector3(
                        m_TouchableObject.transform.position.x,
                        m_TouchableObject.transform.position.y,
                        m_InitialPosition.z + INGREDIENT_POSITIONER_DEPTH_OFFSET);

        NotifyObservers(ePlacingEvent.DRAG_BEGAN);
        UpdateToNextState();
    }

    /// <summary>
    /// The position offset when object is located on top of dipping tool.
    /// </summary>
    public const float INGREDIENT_POSITIONER_DEPTH_OFFSET = -20.0f;

    /// <summary>
    /// Determines whether this instance is in dragging zone.
    /// </summary>
    /// <returns><c>true</c> if this instance is in dragging zone; otherwise, <c>false</c>.</returns>
    protected virtual bool IsInDraggingZone()
    {
        // The hit test uses the chunk container of the dipping tool when one is set, otherwise
        // this object's own position.
        Vector2 lhs = Vector2.zero;
        if (m_DippingTool != null)
        {
            lhs = new Vector2(m_DippingTool.m_ChunkContainer.position.x,
                              m_DippingTool.m_ChunkContainer.position.y);
        }
        else
        {
            lhs = new Vector2(transform.position.x, transform.position.y);
        }

        Vector2 rhs = new Vector2(m_Target.position.x, m_Target.position.y);
        return Vector2.Distance(lhs, rhs) <= TARGET_RADIUS;
    }
}
