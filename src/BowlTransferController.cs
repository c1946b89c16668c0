using UnityEngine;
using System.Collections.Generic;
using TelraTia.Extensions;

/// <summary>
/// UI component to transfer the content of a bowl in to another bowl.
/// </summary>
public class BowlTransferController : SubjectObserver
{
    // Events
    public const string EVENT_READY_FOR_TILT = "READY_FOR_TILT";

    /// <summary>
    /// Lifecycle order when no state is forced: NONE, IDLE, DRAGGED, MOVING_TO_TRANSFER_ANCHOR,
    /// POURING, then either back to MOVING_TO_TRANSFER_ANCHOR or on to MOVING_BACK_TO_ANCHOR, then
    /// IDLE. EXIT is never assigned here.
    /// </summary>
    public enum eBowlTransferState
    {
        NONE,
        IDLE,
        DRAGGED,
        MOVING_TO_TRANSFER_ANCHOR,
        POURING,
        MOVING_BACK_TO_ANCHOR,
        EXIT,
    }

    /// <summary>
    /// Only declared here. This class never raises any of these values.
    /// </summary>
    public enum eBowlObjectEvent
    {
        DRAG_BEGAN,
        DRAG_RELEASE_OUTSIDE_TARGET_ZONE,
        DRAG_SUCCESSFUL,
        BACK_TO_IDLE,
        SEQUENCE_FINISHED,
        ADD_INGREDIENTS_START,
    }

    // SFX
    // Bowl assets components
    public TouchableObject m_TouchableObject;

    /// <summary>
    /// Used only for the trip to the pour anchor. The trip back uses BOWL_MOVEMENT_DURATION, so
    /// editing this field in the inspector does not change the return speed.
    /// </summary>
    public float m_BowlMovementDuration = BOWL_MOVEMENT_DURATION; 	// duration of the movement of the bowl from start anchor -> pour anchor -> start anchor
    protected const float BOWL_MOVEMENT_DURATION		= 0.5f; 	// duration of the movement of the bowl from start anchor -> pour anchor -> start anchor

    public List<AudioClip> m_LiquidSFX;

    public Vector3 m_BowlTransferOffset = Vector3.zero;

    public DynamicMixture m_MixtureController;

    public AudioClip m_PouringLoopSFXStart;
    public AudioClip m_PouringLoopSFXLoop;
    public AudioClip m_PouringLoopSFXEnd;
    public float m_PouringSFXDelay;

    public CurveHint m_CurveHint;

    protected bool m_FirstTransferOnSubContainer = true;

    /// <summary>
    /// Added to z when a drag begins so the held bowl is drawn in front of the other bowl.
    /// </summary>
    public const float BOWL_DEPTH_OFFSET = -20.0f; 	// number of pixels the bowl will be move upward when being moved by hand
    /// <summary>
    /// Used only when the destination bowl has no dragging zone collider. It is a 2D distance in
    /// world units, with z ignored.
    /// </summary>
    public const float TARGET_RADIUS = 200f; 	// When the bowl is dragged inside this radius, it will be snapped in place and start pouring into the other one

    protected Vector3 m_InitialIngredientPosition;
    protected Vector3 m_InitialIngredientAngles;
    protected Vector3 m_TargetPosition;

    protected Bowl m_Bowl;
    protected Bowl m_DestinationBowl;

    protected Transform m_BowlAnchor;
    protected InactivityObject m_BowlInactivityObject;
    protected InterpolationAnimation m_CurrentAnimation;

    protected BowlTransferRecipeStep m_RecipeStep;

    /// <summary>
    /// Snapshot of the source contents taken in InitBowlTransfer. Every pour step scales these
    /// fixed amounts, not the shrinking live contents, so the transferred total stays proportional
    /// to the starting contents.
    /// </summary>
    protected Dictionary<string, float> m_BowlContentCopy = new Dictionary<string, float>();

    protected bool m_MarkedForExit;

    /// <summary>
    /// Ratio at the start of the transfer, capped at the mixture's full ratio. It is the
    /// denominator that turns ratio drops into fractions of the snapshot.
    /// </summary>
    protected float m_StartMixtureRatio;
    protected float m_LastMixtureRatio;
    protected float m_MinimumMixtureRatio;

    /// <summary>
    /// Nullable so that GetReadyToExit can test for null. UpdateToNextState and OnStateChanged read
    /// .Value, so it must hold a value whenever they run.
    /// </summary>
    protected eBowlTransferState? m_BowlTransferState = eBowlTransferState.IDLE;

    private TelraTia.Extensions.StoppableCoroutine m_PouringDelay;

    public bool IsTransferCompleted
    {
        // Becomes true once the live ratio falls to the threshold set through TransferPercentage.
        get{ return m_MixtureController.CurrentMixtureRatio <= m_MinimumMixtureRatio; }
    }

    public float TransferPercentage
    {
        get
        {
            // Inverse of the setter. A minimum ratio of 0.25 reads back as 0.75.
            return Mathf.Abs(m_MinimumMixtureRatio - 1.0f);
        }
        set
        {
            // Updating the minimum mixture ratio will alter the way the transfer is completed
            m_MinimumMixtureRatio = 1.0f - value;
            // The mixture gets the same floor, so pouring stops there as well. For example, a
            // value of 0.75 gives a floor of 0.25.
            m_MixtureController.MinimumMixtureRatio = m_MinimumMixtureRatio;
        }
    }

    public bool IsActive
    {
        get { return m_TouchableObject != null ? m_TouchableObject.IsActive : false; }
        set
        {
            if(m_CurveHint != null)
            {
                if(value)
                {
                    m_CurveHint.StartAnimation();
                }
                else
                {
                    m_CurveHint.StopAnimation();
                }
            }

            if(m_TouchableObject != null)
            {
                m_TouchableObject.IsActive = value;
            }

            // Making the object active starts it's life cycle
            if(value)
            {
                // Activating only starts the lifecycle from NONE. In any other state it just
                // toggles touch and the hint.
                if(m_BowlTransferState == eBowlTransferState.NONE)
                {
                    UpdateToNextState();
                }
            }
        }
    }

    protected virtual void Awake()
    {
        m_BowlInactivityObject  = GetComponentInChildren<InactivityObject>();
        // This overwrites any inspector assignment with the child component.
        m_MixtureController     = GetComponentInChildren<DynamicMixture>();

        if(m_MixtureController != null)
        {
            m_MixtureController.RegisterObserver(this);
        }

        m_Bowl = GetComponent<Bowl>();

        if(m_TouchableObject != null)
        {
            m_TouchableObject.RegisterObserver(this);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if(m_BowlContentCopy != null)
        {
            m_BowlContentCopy.Clear();
            m_BowlContentCopy = null;
        }

        StopInterpolationAnimation();

        m_Bowl              = null;
        m_DestinationBowl   = null;

        m_BowlAnchor        = null;
        m_RecipeStep        = null;

        m_BowlInactivityObject  = null;
        m_CurveHint             = null;

        if(m_PouringDelay != null)
        {
            m_PouringDelay.Stop();
            m_PouringDelay = null;
        }

        m_MixtureController = null;

        //AudioManager
        if(null != m_PouringLoopSFXLoop && false == AudioManager.IsInstanceNull)
        {
            AudioManager.Instance.RemoveLoopingSFX("BowlTransfer");
        }
    }

    /// <summary>
    /// Responding to touch events
    /// </summary>
    /// <param name="subject"></param>
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // Touch events from the draggable bowl
        if(subject is TouchableObject && args is TouchableComponent.TouchableComponentState && m_DestinationBowl != null)
        {
            switch((TouchableComponent.TouchableComponentState)args)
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
        // Transfer events from the dynamic mixture (content of the bowl that moves according to the container tilt)
        else if(subject is DynamicMixture)
        {
            // Any args from DynamicMixture are cast directly, so it must only send ePouringEvent
            // values.
            switch((DynamicMixture.ePouringEvent)args)
            {

            // Mixture ratio has changed during the previous frame
            case DynamicMixture.ePouringEvent.POURING_MIXTURE_RATIO_CHANGED:

                // Only drops in the ratio count. A rise from the liquid sloshing back is ignored,
                // and m_LastMixtureRatio is left unchanged, so the next drop is measured from the
                // last counted level.
                var diff = ( m_LastMixtureRatio - m_MixtureController.CurrentMixtureRatio );
                if(diff > 0f){

                    if(m_BowlTransferState == eBowlTransferState.POURING){

                        // Fraction of the snapshot to move this frame. For example, with start
                        // 0.8, last 0.6 and current 0.5, 0.1 / 0.8 = 0.125 of each snapshot amount
                        // moves. A zero start ratio would divide by zero.
                        Transfer(( m_LastMixtureRatio - m_MixtureController.CurrentMixtureRatio ) / m_StartMixtureRatio);
                    }
                }
                break;

            // Started transfer from a bowl in to another
            case DynamicMixture.ePouringEvent.POURING_IN_STARTED:
                // Restarts the sound delay so that repeated pour-in events do not stack delayed
                // starts.
                if(m_PouringDelay != null)
                {
                    m_PouringDelay.Stop();
                    m_PouringDelay = null;
                }

                m_PouringDelay = this.StartStoppableCoroutine(DelaySFXStart(m_PouringSFXDelay), true);
                break;

            // Start pouring from the source bowl
            case DynamicMixture.ePouringEvent.POURING_OUT_STARTED:
                // Cancels a pending delayed start as well as any loop already playing.
                if(m_PouringDelay != null)
                {
                    m_PouringDelay.Stop();
                    m_PouringDelay = null;
                }

                if(null != m_PouringLoopSFXLoop)
                {
                    AudioManager.Instance.StopLoopingSFX("BowlTransfer", false);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Let's the sequence controller that the bowl transfer sequence is over and that no inactivity animation should be played anymore.
    /// </summary>
    /// <returns></returns>
    public virtual bool IsReadyToExit()
    {
        // Both resting states count as exitable. Any motion or pouring blocks the exit.
        return m_BowlTransferState == eBowlTransferState.IDLE || m_BowlTransferState == eBowlTransferState.NONE;
    }

    /// <summary>
    /// Marks the object as ready for exit
    /// </summary>
    public virtual void GetReadyToExit()
    {
        // OnTransferStopped reads this flag.
        m_MarkedForExit = true;

        if(m_BowlTransferState != null)
        {
            switch(m_BowlTransferState.Value)
            {
            // Allow the bowl to exit anytime
            case eBowlTransferState.MOVING_TO_TRANSFER_ANCHOR:
            case eBowlTransferState.MOVING_BACK_TO_ANCHOR:
                // Dropping the animation also drops its completion callback, so
                // OnTransitionFinished will not run. The state is forced to NONE directly, without
                // OnStateChanged.
                StopInterpolationAnimation();
                m_BowlTransferState = eBowlTransferState.NONE;
                break;

            // Let the player pour as much as possible
            case eBowlTransferState.POURING:
                // The state stays POURING, so IsReadyToExit keeps returning false until something
                // else changes the state.
                EnableBowlTransfer(false);
                break;
            }
        }
    }

    /// <summary>
    /// Configure the current bowl in order to perform the complete bowl transfer sequence and allows the player to interact with it.
    /// </summary>
    /// <param name="bowlSceneAnchor">The anchor that will serve as the starting point for the bowl transfer from</param>
    /// <param name="destinationBowl">The bowl that will receive the ingredients from the current bowl.<br></br>Optional (can be null)</param>
    public virtual void InitBowlTransfer(Transform bowlSceneAnchor, Bowl destinationBowl)
    {
        // The cast yields null if the current step is not a bowl transfer. The ingredient
        // recording methods then do nothing, and OnTransferToBowlStarted would throw.
        m_RecipeStep = RecipeManager.Instance.GetCurrentRecipeStep() as BowlTransferRecipeStep;
        m_BowlAnchor = bowlSceneAnchor;

        // Allows/Disallow the current bowl from beeing draggable when the scene starts
        if(m_TouchableObject != null)
        {
            // With no destination the bowl cannot be dragged. This matches the null guard in
            // OnNotify.
            m_TouchableObject.IsActive = destinationBowl != null;
        }

        m_DestinationBowl = destinationBowl;

        if(m_BowlContentCopy == null)
        {
            m_BowlContentCopy = new Dictionary<string, float>();
        }

        // Overwrites existing keys but keeps keys left from an earlier call that are absent now.
        // Those keys would still be transferred.
        foreach(var kvp in m_Bowl.CurrentIngredientsInBowl)
        {
            if(!m_BowlContentCopy.ContainsKey(kvp.Key))
            {
                m_BowlContentCopy.Add(kvp.Key, kvp.Value);
            }
            else
            {
                m_BowlContentCopy[kvp.Key] = kvp.Value;
            }
        }

        // Lets food colouring be copied again at the first pour into the next destination.
        m_FirstTransferOnSubContainer = true;

        if(m_MixtureController != null)
        {
            m_StartMixtureRatio = m_MixtureController.CurrentMixtureRatio;

            // Caps overfilled bowls so the per-frame fractions are measured against a full bowl.
            if(m_StartMixtureRatio > m_MixtureController.m_FullRatio)
            {
                m_StartMixtureRatio = m_MixtureController.m_FullRatio;
            }

            m_LastMixtureRatio  = m_StartMixtureRatio;
        }

        if(m_DestinationBowl != null)
        {
            // Starts the lifecycle through the IsActive setter when the state is NONE.
            IsActive = true;
        }
    }

    /// <summary>
    /// Let's the player pour from the current bowl in to the destination bowl. By calling EnableBowlTransfer(false), the bowl transfer will stop and the bowl will move back to its anchor
    /// </summary>
    /// <param name="enable">When true the bowl will be able to transfer to the destination bowl, when false the transfer will stop and the bowl will be sent back to it's original anchor</param>
    public virtual void EnableBowlTransfer(bool enable)
    {
        if(enable)
        {
            if(m_BowlTransferState == eBowlTransferState.NONE)
            {
                UpdateToNextState();
            }
        }
        else
        {
            if(m_BowlInactivityObject != null)
            {
                m_BowlInactivityObject.StopAnimation();
            }

            // The bowl is not moved here. The state is left as is, so the caller or a later state
            // change returns it.
            m_MixtureController.EnablePouring(false);
            m_Bowl.IsTransfering = false;
        }
    }

    /// <summary>
    /// Starts the bowl transfer sequence. The user interacts with the bowl in order to complete its part of the sequence.
    /// </summary>
    public virtual void StartTransferSequence()
    {
        if(m_BowlTransferState == eBowlTransferState.IDLE)
        {
            UpdateToNextState();
        }
    }

    /// <summary>
    /// Moves back the bowl at its initial anchor and replaces the content of the bowl with ingredients and food coloring proposed in parameters
    /// </summary>
    /// <param name="bowlAnchor">New position of the bowl</param>
    /// <param name="ingredients">Ingredients that need to be added to the bowl</param>
    /// <param name="foodColoring">Food coloring ingredient that need to be added to the bowl</param>
    public virtual void ResetBowl(Transform bowlAnchor, Dictionary<string, float> ingredients, Dictionary<string, float> foodColoring = null)
    {
        // Snaps the transform in one frame, with no animation, and then stops any running
        // animation so no callback fires afterwards.
        m_Bowl.IsTransfering        = false;
        m_Bowl.transform.position   = bowlAnchor.position;
        m_Bowl.transform.eulerAngles= bowlAnchor.eulerAngles;
        m_Bowl.transform.localScale = bowlAnchor.localScale;

        m_BowlTransferState         = eBowlTransferState.NONE;
        StopInterpolationAnimation();

        if(m_BowlContentCopy != null)
        {
            m_BowlContentCopy.Clear();
        }

        m_FirstTransferOnSubContainer = true;

        if(ingredients != null)
        {
            foreach(KeyValuePair<string, float> ingredient in ingredients)
            {
                // Negative quantities remove the given amounts from this bowl.
                m_Bowl.AddIngredient(ingredient.Key, -ingredient.Value, true);
            }

            // The caller's dictionaries are emptied after use, so they cannot be removed twice.
            ingredients.Clear();
        }

        if(foodColoring != null)
        {
            foreach(KeyValuePair<string, float> ingredient in foodColoring)
            {
                m_Bowl.AddFoodColoring(ingredient.Key, -ingredient.Value);
            }

            foodColoring.Clear();
        }

        if(m_MixtureController != null)
        {
            // Restores the ratio captured at init. That value is zero if the init never ran with a
            // mixture controller.
            m_MixtureController.Reset(m_StartMixtureRatio);
        }
    }

    /// <summary>
    /// Stops the active InterpolationAnimation and detach the lestener from it.
    /// </summary>
    protected virtual void StopInterpolationAnimation()
    {
        if(m_CurrentAnimation != null)
        {
            // The delegate is cleared before stopping, in case stopping would otherwise report
            // completion and advance the state.
            m_CurrentAnimation.m_InterpolationCompleteDelegate = null;
            m_CurrentAnimation.StopAnimation();
            m_CurrentAnimation = null;
        }
    }

    /// <summary>
    /// Starts/or continues to transfer ingredients through the destination bowl.<br></br>
    /// Ingredients are distributed according to the transferedRatio parameter.<br></br>
    /// Updates the progression of the transfer and advances to the next state when the transfer are completed.
    /// </summary>
    /// <param name="transferedRatio">The quantity of ingredient that need to be "transfered" in this update of the transfer progression.</param>
    protected virtual void Transfer(float transferedRatio)
    {
        // Runs every pour frame. Only the first call does the one-time colouring copy.
        OnTransferStarted();
        TransferIngredients(transferedRatio);

        // The baseline must move after each counted step, or the same drop would be transferred
        // again the next frame.
        m_LastMixtureRatio = m_MixtureController.CurrentMixtureRatio;

        NotifyObservers();

        // Completion can fire on the same frame as the last transfer. OnTransferFinished then
        // advances POURING to MOVING_BACK_TO_ANCHOR.
        if(m_MixtureController.CurrentMixtureRatio <= m_MinimumMixtureRatio)
        {
            OnTransferFinished();
        }
    }

    /// <summary>
    /// Update the state of the bowl in order to advance to the next state in its life cycle.
    /// </summary>
    protected virtual void UpdateToNextState(eBowlTransferState? nextState = null)
    {
        var previousState = m_BowlTransferState;

        // No next state specified
        if(nextState == null)
        {
            switch(m_BowlTransferState.Value)
            {
            case eBowlTransferState.NONE:
                m_BowlTransferState = eBowlTransferState.IDLE;
                break;

            case eBowlTransferState.IDLE:
                m_BowlTransferState = eBowlTransferState.DRAGGED;
                break;

            case eBowlTransferState.DRAGGED:
                m_BowlTransferState = eBowlTransferState.MOVING_TO_TRANSFER_ANCHOR;
                break;

            case eBowlTransferState.MOVING_TO_TRANSFER_ANCHOR:
                m_BowlTransferState = eBowlTransferState.POURING;
                break;

            case eBowlTransferState.POURING:
                if(IsTransferCompleted)
                {
                    m_BowlTransferState = eBowlTransferState.MOVING_BACK_TO_ANCHOR;
                }
                else
                {
                    m_BowlTransferState = eBowlTransferState.MOVING_TO_TRANSFER_ANCHOR;
                }

                break;

            case eBowlTransferState.MOVING_BACK_TO_ANCHOR:
                m_BowlTransferState = eBowlTransferState.IDLE;
                break;
            }
        }
        else
        {
            m_BowlTransferState = nextState;
        }

        // Forcing the current state is a no-op, with no side effects run.
        if(previousState != m_BowlTransferState)
        {
            OnStateChanged(previousState);
        }
    }

    protected virtual void OnStateChanged(eBowlTransferState? previousState)
    {
        switch(m_BowlTransferState.Value)
        {
        case eBowlTransferState.NONE:
            // The IsActive setter does not re-enter here, because it only advances from NONE when
            // the value is true.
            IsActive = false;
            EnableBowlTransfer(false);
            break;

        case eBowlTransferState.IDLE:
            IsActive = true;

            if(m_BowlInactivityObject != null)
            {
                m_BowlInactivityObject.StartInactivityAnimation();
            }
            break;

        case eBowlTransferState.MOVING_TO_TRANSFER_ANCHOR:
            MoveBowlToPourAnchor();
            break;

        case eBowlTransferState.POURING:
            // Dragging stays off while pouring, so the tilt input owns the bowl.
            IsActive = false;

            if(m_MixtureController != null)
            {
                // Resets the baseline so the drop counted is only from pouring in this state.
                m_LastMixtureRatio = m_MixtureController.CurrentMixtureRatio;
                m_MixtureController.EnablePouring(true);
            }

            break;

        case eBowlTransferState.MOVING_BACK_TO_ANCHOR:
            MoveBowlBackToStartAnchor();
            break;
        }
    }

    protected virtual void OnValidTouchBegan()
    {
        // Hide inactivity objects if needed (e.g.: bowl if the case m_bowlTransferState is already in the idle state)
        // Doing this here prevents instantaneous reactivation of the inactivity object
        InactivityManager.Instance.StopAllInactivityObjects();

        m_InitialIngredientPosition = m_TouchableObject.transform.position;
        m_InitialIngredientAngles = m_TouchableObject.transform.eulerAngles;

        // Only z changes here. The drag system moves x and y.
        m_TouchableObject.transform.position = new Vector3(m_TouchableObject.transform.position.x, m_TouchableObject.transform.position.y, m_InitialIngredientPosition.z + BOWL_DEPTH_OFFSET);

        if(m_DestinationBowl.TransferAnchor != null)
        {
            // Keeps the dragged bowl's z so the distance check compares the plane only. Without a
            // TransferAnchor, the target from the previous drag, or zero, is used.
            m_TargetPosition = new Vector3(m_DestinationBowl.TransferAnchor.position.x
                                         , m_DestinationBowl.TransferAnchor.position.y
                                         , m_TouchableObject.transform.position.z);
        }

        if(m_Bowl.m_Shadow != null)
        {
            m_Bowl.m_Shadow.IsDragged = true;
            m_Bowl.DesactivateShadow();
        }

        if(m_CurveHint != null)
        {
            m_CurveHint.StopAnimation();
        }

        UpdateToNextState();
    }

    protected virtual void OnTouchMoved()
    {
        if(m_BowlTransferState == eBowlTransferState.DRAGGED && IsInDraggingZone())
        {
            OnDraggedInsideZone();

            // Once snapped in, the remaining touch input is dropped so the drag cannot keep moving
            // the bowl or end in a second release.
            TouchManager.Instance.CancelAllTouches();
        }
    }

    protected virtual void OnTouchEnd()
    {
        if(m_BowlTransferState == eBowlTransferState.DRAGGED)
        {
            if(IsInDraggingZone())
            {
                OnDraggedInsideZone();
            }
            else
            {
                OnDraggedOutsideZone();
            }
        }
    }

    protected virtual bool IsInDraggingZone()
    {
        var currentPosition = new Vector2(m_TouchableObject.transform.position.x, m_TouchableObject.transform.position.y);
        var targetPosition  = new Vector2(m_TargetPosition.x, m_TargetPosition.y);

        if(m_DestinationBowl != null)
        {
            if(m_DestinationBowl.m_DraggingZone == null)
            {
                return Vector2.Distance(currentPosition, targetPosition) <= TARGET_RADIUS;
            }
            else
            {
                // z is set to the zone's own centre, so Contains effectively tests only x and y.
                var draggingZonePosition = new Vector3(currentPosition.x
                                                     , currentPosition.y
                                                     , m_DestinationBowl.m_DraggingZone.bounds.center.z);

                return m_DestinationBowl.m_DraggingZone.bounds.Contains(draggingZonePosition);
            }
        }

        return false;
    }

    protected virtual void OnDraggedInsideZone()
    {
        UpdateToNextState();
    }

    protected virtual void OnDraggedOutsideZone()
    {
        // Skips the pour states and returns the bowl home.
        UpdateToNextState(eBowlTransferState.MOVING_BACK_TO_ANCHOR);
    }

    //! To be override by subclass
    protected virtual void OnTransferStarted()
    {
        m_Bowl.IsTransfering = true;

        // Advanced transition if this is the first time we actually start to transfer ingredients
        if(m_FirstTransferOnSubContainer)
        {
            OnTransferToBowlStarted();

            // Make sure the state is not advanced every frame
            m_FirstTransferOnSubContainer = false;
        }
    }

    //! To be override by subclass
    protected virtual void OnTransferStopped()
    {
        // Only acts once the step has been marked for exit, by stopping pouring and parking in
        // NONE.
        if(m_MarkedForExit)
        {
            if(m_MixtureController != null)
            {
                m_MixtureController.EnablePouring(false);
            }

            m_Bowl.IsTransfering        = false;
            m_BowlTransferState         = eBowlTransferState.NONE;
        }
    }

    protected virtual void OnTransferFinished()
    {
        m_Bowl.IsTransfering = false;

        // Prepare the bowl for the next transfer (if any)
        m_DestinationBowl.SubContainerIndex++;

        UpdateToNextState();
    }

    protected virtual void MoveBowlToPourAnchor()
    {
        IsActive = false;

        if(m_BowlInactivityObject != null)
        {
            m_BowlInactivityObject.StopAnimation();
        }

        if(m_DestinationBowl != null && m_DestinationBowl.TransferAnchor != null)
        {
            // Keeps this object's own rotation and scale, so only position interpolates toward the
            // anchor.
            m_CurrentAnimation = InterpolationAnimation.InterpolateObject(m_Bowl.gameObject, m_DestinationBowl.TransferAnchor.position, transform.eulerAngles, transform.localScale, m_BowlMovementDuration, InterpolationAnimation.EaseInOutType.Quad, new InterpolationAnimation.InterpolationCompleteDelegate(OnTransitionFinished));
            m_CurrentAnimation._IsLocal = false;
            m_CurrentAnimation.StartAnimation();
        }

        if(m_Bowl.m_Shadow != null)
        {
            m_Bowl.m_Shadow.IsDragged = true;
            m_Bowl.DesactivateShadow();
        }
    }

    /// <summary>
    /// Shared completion callback for both moves. The current state tells which trip has ended.
    /// </summary>
    protected virtual void OnTransitionFinished(GameObject movingObject)
    {
        if(m_BowlTransferState == eBowlTransferState.MOVING_BACK_TO_ANCHOR)
        {
            // A hiding bowl parks in NONE, with no inactivity or next state.
            if(m_Bowl.MarkedAsHiding)
            {
                m_BowlTransferState = eBowlTransferState.NONE;
            }
            else
            {
                m_TouchableObject.IsActive = true;
                InactivityManager.Instance.StartInactivityObject();
                UpdateToNextState();
            }

            NotifyObservers();
            m_Bowl.ActivateShadow();
        }
        else
        {
            // Arriving at the pour anchor advances to POURING, and observers are told that tilting
            // may begin.
            UpdateToNextState();

            NotifyObservers(EVENT_READY_FOR_TILT);
        }
    }

    protected virtual void MoveBowlBackToStartAnchor()
    {
        IsActive = false;

        if(m_MixtureController != null)
        {
            m_MixtureController.EnablePouring(false);
        }

        if(m_Bowl != null)
        {
            // Returns to the anchor's rotation, which undoes any tilt, over the fixed constant
            // duration.
            m_CurrentAnimation = InterpolationAnimation.InterpolateObject(m_Bowl.gameObject, m_BowlAnchor.position, m_BowlAnchor.eulerAngles, transform.localScale, BOWL_MOVEMENT_DURATION, InterpolationAnimation.EaseInOutType.Quad, new InterpolationAnimation.InterpolationCompleteDelegate(OnTransitionFinished));
            m_CurrentAnimation._IsLocal = false;
            m_CurrentAnimation.StartAnimation();
        }

        if(m_Bowl.m_Shadow != null)
        {
            m_Bowl.ActivateShadow();
            m_Bowl.m_Shadow.IsDragged = true;
        }
    }

    protected virtual void OnTransferToBowlStarted()
    {
        // Copy food coloring to the receptacle bowl
        foreach(KeyValuePair<string, float> foodColoring in m_Bowl.FoodColoringIngredients)
        {
            m_DestinationBowl.AddFoodColoring(foodColoring.Key, foodColoring.Value);
            // The recipe step records the same amounts that were added to the destination.
            m_RecipeStep.AddIngredient(m_RecipeStep.AddedFoodColoringToBowl, foodColoring.Key, foodColoring.Value);
        }
    }

    protected virtual void TransferIngredients(float ratio)
    {
        foreach(var ingredient in m_BowlContentCopy)
        {
            // Each ingredient moves in equal measure. The destination gains what the source loses,
            // and the step records both.
            AddIngredientToDestinationBowl(ingredient.Key, ingredient.Value * ratio);
            RemoveIngredientFromBowl(ingredient.Key, ingredient.Value * ratio);
        }
    }

    protected virtual void AddIngredientToDestinationBowl(string ingredientType, float quantity)
    {
        if(m_DestinationBowl != null && m_RecipeStep != null)
        {
            m_DestinationBowl.AddIngredient(ingredientType, quantity, true);
            m_RecipeStep.AddIngredient(m_RecipeStep.AddedIngredientsToBowl, ingredientType, quantity);
        }
    }

    protected virtual void RemoveIngredientFromBowl(string ingredientType, float quantity)
    {
        if(m_Bowl != null && m_RecipeStep != null)
        {
            m_Bowl.AddIngredient(ingredientType, -quantity, true);
            // Removals are recorded as negative amounts, so summing them gives the net change.
            m_RecipeStep.AddIngredient(m_RecipeStep.RemovedIngredientsFromBowl, ingredientType, -quantity);
        }
    }

    private System.Collections.IEnumerator DelaySFXStart(float delay)
    {
        // Re-checks the clip after the wait, because it can be unassigned by then.
        yield return new WaitForSeconds(delay);

        //AudioManager
        if(null != m_PouringLoopSFXLoop)
        {
            AudioManager.Instance.PlayLoopingSFX("BowlTransfer", m_PouringLoopSFXStart, m_PouringLoopSFXLoop, m_PouringLoopSFXEnd ,1.0f,false);
        }
    }
}
