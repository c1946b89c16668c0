/*
 * Moves a draggable item through a dip into a bowl using a state machine. A touch picks the item
 * up. Moving or releasing it inside the bowl's zone sends it to the bowl anchor. From there it
 * moves to the bottom of the bowl content and back up, then returns to where the touch began.
 * Touch notifications from the TouchableObject arrive in OnNotify, and each animation's completion
 * callback advances the state. OnStateChanged then starts the work of the new state. Init supplies
 * the bowl and anchor that the touch and dip steps read, and progress goes to observers as
 * eDippingEvent values.
 */
using System.Security;
using UnityEngine;

public class DippingController : SubjectObserver 
{
  /// <summary>
  /// Without an explicit next state, UpdateToNextState walks NONE, IDLE, DRAGGED,
  /// MOVE_TO_CONTAINER_ANCHOR, DIP_IN, DIP_OUT, MOVE_TO_DROP_ANCHOR and then back to IDLE. EXIT is
  /// reached only by naming it and has no successor.
  /// </summary>
  public enum eDippingState
  {
    NONE,
    IDLE,
    DRAGGED,
    MOVE_TO_DROP_ANCHOR,
    MOVE_TO_CONTAINER_ANCHOR,
    DIP_IN,
    DIP_OUT,
    EXIT
  }


  public enum eDippingEvent
  {
    DRAG_BEGAN,
    DRAG_RELEASE_OUTSIDE_TARGET_ZONE,
    DRAG_SUCCESSFUL,
    BACK_TO_IDLE,
    SEQUENCE_FINISHED,
    DIP_COMPLETED,
    DIP_SEQUENCE_COMPLETED,
    READY_TO_FINISH
  }

  /// <summary>
  /// Added to the item's z when a touch begins, so a start z of 10 becomes -10 while dragged.
  /// OnDipOutCompleted and OnAnimationSequenceFinished restore the original z.
  /// </summary>
  public const float INGREDIENT_POSITIONER_DEPTH_OFFSET = -20.0f;
  /// <summary>
  /// Fallback drop radius, measured in the XY plane from m_TargetPosition. It is used only when the
  /// bowl has no m_DraggingZone.
  /// </summary>
  public const float TARGET_RADIUS = 200.0f;

  /// <summary>
  /// Each move lasts ANIMATION_TIME * distance / ANIMATION_SPEED, so a 600-unit move lasts 0.3 *
  /// 600 / 300 = 0.6. The multi-component return in OnAnimationSequenceFinished uses ANIMATION_TIME
  /// as a fixed duration instead.
  /// </summary>
  protected const float ANIMATION_TIME = 0.3f;
  protected const float ANIMATION_SPEED = 300.0f;
  protected const string DIPPING_SHADER_NAME = "TelraTia/Dipping Clip Height";
  protected const string SPRITE_DEFAULT_SHADER = "BudgeSprite/UnlitBlendColor";

  /// <summary>
  /// Looked up among the children in Awake when left unassigned. Its touch notifications drive the
  /// state machine, and its transform is what every animation moves.
  /// </summary>
  public TouchableObject m_TouchableObject;
  /// <summary>
  /// When set, the drag target's x is taken from the bowl's current content instead of the bowl
  /// anchor.
  /// </summary>
  public bool m_CenterAssetInBowl;
  /// <summary>
  /// Read in OnAnimationSequenceFinished to choose between animating back to the start and going
  /// straight to EXIT.
  /// </summary>
  public bool m_IsMultiComponent;

  public AudioClip m_DippedSFX;
  public AudioClip m_SequenceEndedSFX;

  public CurveHint m_CurveHint;
  public Vector3 m_DippingAngle = Vector3.zero; //Set this to change the angle of the dippable during the dipping

  protected Transform m_BowlAnchor; //Transform up top where the item shoud end up going into the bowl
  /// <summary>
  /// Captured when a touch begins; MoveToDropAnchor returns the item to this position and the
  /// angles below.
  /// </summary>
  protected Vector3 m_InitialPosition;
  protected Vector3 m_InitialAngles;
  /// <summary>
  /// Reused destination. During the drag it is the bowl anchor's x and y at the dragged z, which
  /// also centres the zone test. In DipIn it becomes the bowl bottom, and in DipOut the bowl
  /// anchor. OnValidTouchBegan recomputes it only when m_BowlAnchor is set.
  /// </summary>
  protected Vector3 m_TargetPosition;

  protected Bowl m_Bowl;
  /// <summary>
  /// Nullable, but every assignment here gives a value. A null state would stay null under an
  /// argument-less UpdateToNextState, and OnStateChanged would do nothing.
  /// </summary>
  protected eDippingState? m_CurrentState = eDippingState.NONE;
  /// <summary>
  /// Holds only the latest animation, so StopInterpolationAnimation can cancel it before its
  /// completion callback runs.
  /// </summary>
  protected InterpolationAnimation m_CurrentAnimation;

#region Properties
  /// <summary>
  /// Reading returns false when there is no TouchableObject. Writing true starts the curve hint and
  /// writing false stops it, before the flag is forwarded to the TouchableObject.
  /// </summary>
  public bool IsActive
  {
    get { return m_TouchableObject != null ? m_TouchableObject.IsActive : false; }

    set
    {
      if (m_CurveHint != null)
      {
        if (value == true)
        {
          m_CurveHint.StartAnimation();
        }
        else
        {
          m_CurveHint.StopAnimation();
        }
      }

      if (m_TouchableObject != null)
      {
        m_TouchableObject.IsActive = value;
      }
    }
  }

  public TouchableObject TouchableObject
  {
    get { return m_TouchableObject; }
  }

  public eDippingState? CurrentState
  {
    get { return m_CurrentState; }
  }
#endregion

#region Unity
  /// <summary>
  /// Observer registration happens only on this lookup branch; a reference set in the inspector is
  /// not registered here. The lookup expects a child TouchableObject to exist.
  /// </summary>
  protected virtual void Awake()
  {
    if (m_TouchableObject == null)
    {
      m_TouchableObject = GetComponentInChildren<TouchableObject>();
      m_TouchableObject.RegisterObserver(this);
    }
  }
  protected override void OnDestroy()
  {
    base.OnDestroy();

    m_Bowl = null;
    m_CurrentAnimation = null;
    m_BowlAnchor = null;
    m_TouchableObject = null;
    m_CurveHint = null;
  }
#endregion

#region Public Methods
  /// <summary>
  /// Needs a non-null bowl. Forcing NONE first guarantees that the advance lands on IDLE and that
  /// OnStateChanged runs, which enables touch and starts the curve hint.
  /// </summary>
  public virtual void Init(Bowl bowl)
  {
    m_Bowl = bowl;
    m_BowlAnchor = bowl.m_AddIngredientAnchor;

    m_CurrentState = eDippingState.NONE;
    UpdateToNextState();
  }

  /// <summary>
  /// Leaves the item inert when the step changes. A drag is cancelled, a move toward the bowl is
  /// stopped without its callback, and in NONE or IDLE touch is switched off. Both resets assign
  /// NONE directly, so OnStateChanged does not run. DIP_IN, DIP_OUT, MOVE_TO_DROP_ANCHOR and EXIT
  /// are not handled here.
  /// </summary>
  public virtual void OnStepChange()
  {
    switch (m_CurrentState)
    {
      case eDippingState.DRAGGED:
        TouchManager.Instance.CancelAllTouches();
        m_CurrentState = eDippingState.NONE;
        break;
      case eDippingState.MOVE_TO_CONTAINER_ANCHOR:
        m_CurrentState = eDippingState.NONE;
        StopInterpolationAnimation();
        break;
      case eDippingState.NONE:
      case eDippingState.IDLE:
        if (m_TouchableObject != null)
        {
          m_TouchableObject.IsActive = false;
        }
        break;
    }
  }

  public virtual bool IsReadyToExit()
  {
    return m_CurrentState == eDippingState.IDLE || m_CurrentState == eDippingState.NONE;
  }

  public virtual void Reset()
  {

  }
#endregion

#region Observer
  /// <summary>
  /// Ignored while the component is disabled. Only the three touch states from a TouchableObject
  /// are routed; OnMoved and OnTouchEnd act only in DRAGGED.
  /// </summary>
  public override void OnNotify(ISubject subject, object args)
  {
    if (enabled == true)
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
  /// Entering the zone mid-drag completes the drag at once. The state advances before
  /// CancelAllTouches, so any TouchEnded that follows no longer sees DRAGGED and is ignored.
  /// </summary>
  protected virtual void OnMoved()
  {
    if (IsInDraggingZone() == true)
    {
      if (m_CurrentState == eDippingState.DRAGGED)
      {
        OnDraggedInsideZone();
        TouchManager.Instance.CancelAllTouches();
      }
    }
  }

  /// <summary>
  /// A release while still in DRAGGED either completes the drop or sends the item back to its start
  /// through MOVE_TO_DROP_ANCHOR.
  /// </summary>
  protected virtual void OnTouchEnd()
  {
    if (m_CurrentState == eDippingState.DRAGGED)
    {
      if (IsInDraggingZone() == true)
      {
        OnDraggedInsideZone();
      }
      else
      {
        OnDraggedOutsideZone();
      }
    }
  }
#endregion

#region State Management
  protected virtual void StopInterpolationAnimation()
  {
    if (m_CurrentAnimation != null)
    {
      //We always clear the interpolation's complete delegate before stopping it, so that
      //the state callbacks waiting on it are not triggered
      m_CurrentAnimation.m_InterpolationCompleteDelegate = null;
      m_CurrentAnimation.StopAnimation();
      m_CurrentAnimation = null;
    }
  }

  /// <summary>
  /// An explicit nextState wins; otherwise the current state's fixed successor is used.
  /// OnStateChanged runs only when the value changes, so requesting the current state, or advancing
  /// from EXIT, does nothing.
  /// </summary>
  protected virtual void UpdateToNextState(eDippingState? nextState = null)
  {
    eDippingState? previousState = m_CurrentState;

    if (nextState != null && nextState.HasValue == true)
    {
      m_CurrentState = nextState;
    }
    else if (m_CurrentState != null && m_CurrentState.HasValue == true)
    {
      switch (m_CurrentState.Value)
      {
        case eDippingState.NONE:
          m_CurrentState = eDippingState.IDLE;
          break;
        case eDippingState.IDLE:
          m_CurrentState = eDippingState.DRAGGED;
          break;
        case eDippingState.DRAGGED:
          m_CurrentState = eDippingState.MOVE_TO_CONTAINER_ANCHOR;
          break;
        case eDippingState.MOVE_TO_CONTAINER_ANCHOR:
          m_CurrentState = eDippingState.DIP_IN;
          break;
        case eDippingState.DIP_IN:
          m_CurrentState = eDippingState.DIP_OUT;
          break;
        case eDippingState.DIP_OUT:
          m_CurrentState = eDippingState.MOVE_TO_DROP_ANCHOR;
          break;
        case eDippingState.MOVE_TO_DROP_ANCHOR:
          m_CurrentState = eDippingState.IDLE;
          break;
      }
    }

    if (previousState != m_CurrentState)
    {
      OnStateChanged(previousState);
    }
  }

  /// <summary>
  /// Starts the work of the state just entered. NONE and DRAGGED disable touch and IDLE enables it.
  /// Each move or dip state starts one animation whose callback advances again. EXIT drops straight
  /// to NONE without another OnStateChanged.
  /// </summary>
  protected virtual void OnStateChanged(eDippingState? previousState)
  {
    if (m_CurrentState != null && m_CurrentState.HasValue == true)
    {
      switch (m_CurrentState.Value)
      {
        case eDippingState.NONE:
          IsActive = false;
          break;
        case eDippingState.IDLE:
          IsActive = true;
          break;
        case eDippingState.DRAGGED:
          IsActive = false;
          break;
        case eDippingState.MOVE_TO_CONTAINER_ANCHOR:
          MoveToContainerAnchor();
          break;
        case eDippingState.MOVE_TO_DROP_ANCHOR:
          MoveToDropAnchor();
          break;
        case eDippingState.DIP_IN:
          DipIn();
          break;
        case eDippingState.DIP_OUT:
          DipOut();
          break;
        case eDippingState.EXIT:
          OnAnimationSequenceCompleted();
          break;
      }
    }
  }
#endregion

#region State helper methods
  /// <summary>
  /// Observers hear DRAG_SUCCESSFUL before the move toward the bowl starts.
  /// </summary>
  protected virtual void OnDraggedInsideZone()
  {
    NotifyObservers(eDippingEvent.DRAG_SUCCESSFUL);
    UpdateToNextState();
  }

  /// <summary>
  /// Skips the dip entirely. OnMovedToDropAnchor then returns the item to IDLE unless it is hiding
  /// or already dipped.
  /// </summary>
  protected virtual void OnDraggedOutsideZone()
  {
    NotifyObservers(eDippingEvent.DRAG_RELEASE_OUTSIDE_TARGET_ZONE);
    UpdateToNextState(eDippingState.MOVE_TO_DROP_ANCHOR);
  }

  /// <summary>
  /// Turns the item to m_DippingAngle and keeps its scale. Example: 450 units away gives 0.3 * 450
  /// / 300 = 0.45, and a zero distance gives a zero duration.
  /// </summary>
  protected virtual void MoveToContainerAnchor()
  {
    float distance = Vector3.Distance(m_TouchableObject.transform.position, m_TargetPosition);
    float animationTime = ANIMATION_TIME * distance / ANIMATION_SPEED;

    m_CurrentAnimation = InterpolationAnimation.InterpolateObject(
                                                      m_TouchableObject.gameObject,
                                                      m_TargetPosition,
                                                      m_DippingAngle,
                                                      m_TouchableObject.transform.localScale,
                                                      animationTime,
                                                      InterpolationAnimation.EaseInOutType.Quad,
                                                      OnMovedToContainerAnchor);
    m_CurrentAnimation._IsLocal = false;
    m_CurrentAnimation.StartAnimation();
  }

  protected virtual void OnMovedToContainerAnchor(GameObject touchableObject)
  {
    UpdateToNextState();
  }

  /// <summary>
  /// Returns the item to the position and angles saved at touch begin, with the same distance-based
  /// duration as the other moves.
  /// </summary>
  protected virtual void MoveToDropAnchor()
  {
    float distance = Vector3.Distance(m_TouchableObject.transform.position, m_InitialPosition);
    float animationTime = ANIMATION_TIME * distance / ANIMATION_SPEED;

    m_CurrentAnimation = InterpolationAnimation.InterpolateObject(
                                                      m_TouchableObject.gameObject,
                                                      m_InitialPosition,
                                                      m_InitialAngles,
                                                      m_TouchableObject.transform.localScale,
                                                      animationTime,
                                                      InterpolationAnimation.EaseInOutType.Quad,
                                                      OnMovedToDropAnchor);
    m_CurrentAnimation._IsLocal = false;
    m_CurrentAnimation.StartAnimation();
  }

  /// <summary>
  /// Snaps exactly to m_InitialPosition, then picks one of three outcomes. A hiding item is set to
  /// NONE directly, leaving touch disabled since DRAGGED. An already dipped item ends the sequence.
  /// Otherwise touch is re-enabled, BACK_TO_IDLE is sent, the state becomes IDLE and
  /// StartInactivityObject is called. A RecipeItem must be on this object, and for the dipped check
  /// it must implement IDippable.
  /// </summary>
  protected virtual void OnMovedToDropAnchor(GameObject movingObject)
  {
    m_TouchableObject.transform.position = m_InitialPosition;

    if (GetComponent<RecipeItem>().MarkedAsHiding == true)
    {
      m_CurrentState = eDippingState.NONE;
    }
    else if ((GetComponent<RecipeItem>() as IDippable).IsDipped() == true)
    {
      OnDippingSequenceCompleted();
    }
    else
    {
      m_TouchableObject.IsActive = true;
      NotifyObservers(eDippingEvent.BACK_TO_IDLE);
      UpdateToNextState();

      InactivityManager.Instance.StartInactivityObject();
    }
  }

  /// <summary>
  /// Entering NONE through UpdateToNextState turns touch and the curve hint off before
  /// DIP_SEQUENCE_COMPLETED is sent.
  /// </summary>
  protected virtual void OnDippingSequenceCompleted()
  {
    UpdateToNextState(eDippingState.NONE);
    NotifyObservers(eDippingEvent.DIP_SEQUENCE_COMPLETED);

    //Play SFX
    if(null != m_SequenceEndedSFX)
    {
      AudioManager.Instance.PlaySFX(m_SequenceEndedSFX);
    }
  }

  /// <summary>
  /// The item first jumps to the bowl anchor's z. It then moves to the bottom position reported by
  /// the bowl content, keeping m_DippingAngle.
  /// </summary>
  protected virtual void DipIn()
  {
    m_TouchableObject.transform.position = new Vector3(m_TouchableObject.transform.position.x,
                                               m_TouchableObject.transform.position.y,
                                               m_BowlAnchor.position.z);

    m_TargetPosition = m_Bowl.BowlContentController.GetBottomPosition();

    float distance = Vector3.Distance(m_TouchableObject.transform.position, m_TargetPosition);
    float animationTime = ANIMATION_TIME * distance / ANIMATION_SPEED;

    m_CurrentAnimation = InterpolationAnimation.InterpolateObject(
                                                      m_TouchableObject.gameObject,
                                                      m_TargetPosition,
                                                      m_DippingAngle,
                                                      m_TouchableObject.transform.localScale,
                                                      animationTime,
                                                      InterpolationAnimation.EaseInOutType.Quad,
                                                      OnDipInCompleted);
    m_CurrentAnimation._IsLocal = false;
    m_CurrentAnimation.StartAnimation();
  }

  /// <summary>
  /// DIP_COMPLETED is sent when the item reaches the bowl bottom position, before DIP_OUT starts
  /// and the optional dip sound plays.
  /// </summary>
  protected virtual void OnDipInCompleted(GameObject dippedObject)
  {
    NotifyObservers(eDippingEvent.DIP_COMPLETED);
    UpdateToNextState();
    
    if(null != m_DippedSFX)
    {
      AudioManager.Instance.PlaySFX(m_DippedSFX);
    }
  }

  /// <summary>
  /// Moves back to the bowl anchor, still at m_DippingAngle. The z set in DipIn is kept until
  /// OnDipOutCompleted.
  /// </summary>
  protected virtual void DipOut()
  {
    m_TargetPosition = m_BowlAnchor.position;

    float distance = Vector3.Distance(m_TouchableObject.transform.position, m_TargetPosition);
    float animationTime = ANIMATION_TIME * distance / ANIMATION_SPEED;

    m_CurrentAnimation = InterpolationAnimation.InterpolateObject(
                                                      m_TouchableObject.gameObject,
                                                      m_TargetPosition,
                                                      m_DippingAngle,
                                                      m_TouchableObject.transform.localScale,
                                                      animationTime,
                                                      InterpolationAnimation.EaseInOutType.Quad,
                                                      OnDipOutCompleted);
    m_CurrentAnimation._IsLocal = false;
    m_CurrentAnimation.StartAnimation();
  }

  /// <summary>
  /// Restores the z captured at touch begin, so the return move toward m_InitialPosition only
  /// covers x, y and rotation.
  /// </summary>
  protected virtual void OnDipOutCompleted(GameObject dippedObject)
  {
    m_TouchableObject.transform.position = new Vector3(m_TouchableObject.transform.position.x,
                                                       m_TouchableObject.transform.position.y,
                                                       m_InitialPosition.z);

    UpdateToNextState();
  }

  /// <summary>
  /// A multi-component item gets its start z back and moves to the start position and angles over a
  /// fixed ANIMATION_TIME, continuing in OnTransitionEnded. Any other item jumps to NONE if hiding,
  /// or to EXIT, which OnStateChanged turns straight into NONE.
  /// </summary>
  protected virtual void OnAnimationSequenceFinished()
  {
    if (m_IsMultiComponent == true)
    {
      m_TouchableObject.transform.position = new Vector3(m_TouchableObject.transform.position.x,
                                                 m_TouchableObject.transform.position.y,
                                                 m_InitialPosition.z);

      m_CurrentAnimation = InterpolationAnimation.InterpolateObject(
                                                        m_TouchableObject.gameObject,
                                                        m_InitialPosition,
                                                        m_InitialAngles,
                                                        m_TouchableObject.transform.localScale,
                                                        ANIMATION_TIME,
                                                        InterpolationAnimation.EaseInOutType.Quad,
                                                        OnTransitionEnded);
      m_CurrentAnimation._IsLocal = false;
      m_CurrentAnimation.StartAnimation();
    }
    else
    {
      UpdateToNextState((GetComponent<RecipeItem>().MarkedAsHiding == true) ? eDippingState.NONE : eDippingState.EXIT);
    }
  }

  /// <summary>
  /// A hiding item stops in NONE; any other item advances from its current state.
  /// </summary>
  protected virtual void OnTransitionEnded(GameObject transitionObject)
  {
    if (GetComponent<RecipeItem>().MarkedAsHiding == true)
    {
      UpdateToNextState(eDippingState.NONE);
    }
    else
    {
      UpdateToNextState();
    }
  }

  /// <summary>
  /// Assigns NONE directly without OnStateChanged, so the touch flag is left as it was.
  /// </summary>
  protected virtual void OnAnimationSequenceCompleted()
  {
    m_CurrentState = eDippingState.NONE;
  }
#endregion

#region Touch
  /// <summary>
  /// Starts a drag. It stops inactivity objects, saves the start transform and moves the item by
  /// INGREDIENT_POSITIONER_DEPTH_OFFSET in z. It then aims at the bowl anchor at that new z, so the
  /// move toward the bowl keeps the dragged depth.
  /// </summary>
  protected virtual void OnValidTouchBegan()
  {
    InactivityManager.Instance.StopAllInactivityObjects();

    m_InitialPosition = m_TouchableObject.transform.position;
    m_InitialAngles = m_TouchableObject.transform.eulerAngles;

    m_TouchableObject.transform.position = new Vector3(m_TouchableObject.transform.position.x,
                                                       m_TouchableObject.transform.position.y,
                                                       m_InitialPosition.z + INGREDIENT_POSITIONER_DEPTH_OFFSET);

    if (m_BowlAnchor != null)
    {
      m_TargetPosition = new Vector3(m_BowlAnchor.position.x, m_BowlAnchor.position.y, m_TouchableObject.transform.position.z);

      // Only x follows the bowl content; y comes from the anchor and z from the dragged item.
      if (m_CenterAssetInBowl == true)
      {
        m_TargetPosition.x = m_Bowl.BowlContentController.CurrentBowlContent.transform.position.x;
      }
    }

    if (m_CurveHint != null)
    {
      m_CurveHint.StopAnimation();
    }

    NotifyObservers(eDippingEvent.DRAG_BEGAN);
    UpdateToNextState();
  }

  /// <summary>
  /// Tests only x and y. With no bowl the result is false. With no dragging zone the test is a
  /// circle of TARGET_RADIUS, so an offset of (120, 160) is exactly 200 and counts as inside.
  /// </summary>
  protected virtual bool IsInDraggingZone()
  {
    Vector2 objectPosition = new Vector2(m_TouchableObject.transform.position.x, m_TouchableObject.transform.position.y);
    Vector2 targetObjectPosition = new Vector2(m_TargetPosition.x, m_TargetPosition.y);

    if (m_Bowl != null)
    {
      if (m_Bowl.m_DraggingZone == null)
      {
        return Vector2.Distance(objectPosition, targetObjectPosition) <= TARGET_RADIUS;
      }
      else
      {
        // The point takes the zone's centre z, so depth never places it outside the bounds.
        Vector3 touchZonePosition = new Vector3(objectPosition.x, objectPosition.y, m_Bowl.m_DraggingZone.bounds.center.z);
        return m_Bowl.m_DraggingZone.bounds.Contains(touchZonePosition);
      }
    }
    return false;
  }
#endregion
}
