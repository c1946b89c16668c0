/*
 * Holds the display settings and lifecycle state of one recipe item, which the step item
 * positioner reads and drives. SetupRecipeItem stores where the item appears, how large it is,
 * which screen side it enters from, whether it hides on forward or backward step changes, and
 * whether it moves at all. When a display or hide tween ends, OnItemDisplayed or OnItemHidden
 * updates ItemState and notifies observers with the new state. The item also toggles an optional
 * shadow and an inactivity animation on a sibling component.
 */
using UnityEngine;

public class RecipeItem : SubjectObserver
{   
    /// <summary>
    /// Properties of items when they appears
    /// </summary>
    protected string m_DisplaySFX = string.Empty;
    protected const string DEFAULT_DISPLAY_SFX =  "";
    protected bool m_ShouldHideOnPreviousStep =  true;
	protected bool m_ShouldHideOnNextStep = true;
    /// <summary>
    /// When false, the positioner snaps the item to its display position and scale and hides it in
    /// place.
    /// </summary>
    protected bool m_ShouldMove =  true;
    protected Vector3 m_DisplayPosition = Vector3.zero;
    /// <summary>
    /// Chooses the screen edge the item enters from and leaves toward: true uses the left edge of
    /// the main camera view, false the right.
    /// </summary>
    protected bool m_DisplayedFromLeftSide = true; 
    protected Vector3 m_DisplayScale = Vector3.one;
    public Shadow m_Shadow = null;
    /// <summary>
    /// Items with this set are skipped by the positioner's group display, and their shadow is not
    /// activated when a display tween completes.
    /// </summary>
    public bool m_MoveToAnchorOnStart = false;
	
    /// <summary>
    /// Set by the positioner when it queues the item to hide on a step change, and cleared again in
    /// OnItemHidden.
    /// </summary>
    protected bool m_IsMarkedAsHiding = false;  

    public string DisplaySFX
    {
        set { m_DisplaySFX = value; }
    }

    public bool DisplayFromLeftSide
    {
        get { return m_DisplayedFromLeftSide; }
        set { m_DisplayedFromLeftSide = value; }
    }

    public Vector3 DisplayPosition
    {
        get { return m_DisplayPosition; }
        set { m_DisplayPosition = value; }
    }

    public Vector3 DisplayScale
    {
        get { return m_DisplayScale; }
        set { m_DisplayScale = value; }
    }

    public bool ShouldHideOnPrevious
    {
        get { return m_ShouldHideOnPreviousStep; }
    }

    public bool ShouldHideOnNextStep
    {
        get { return m_ShouldHideOnNextStep; }
    }

    public bool ShouldMove
    {
        get { return m_ShouldMove; }
    }

    public bool MarkedAsHiding
    {
        get { return m_IsMarkedAsHiding; }
        set { m_IsMarkedAsHiding = value; }
    }

    /// <summary>
    /// Properties of the item
    /// </summary>
    public enum eItemState
    { 
        INACTIVE, 
        DISPLAYED, 
        HIDDEN 
    }
    /// <summary>
    /// Starts INACTIVE; the positioner plays its shared appear or disappear sound only when the
    /// item is not already DISPLAYED or HIDDEN respectively.
    /// </summary>
    protected eItemState m_ItemState = eItemState.INACTIVE;

    public eItemState ItemState
    {
        get { return m_ItemState; }
    }

    [SerializeField]
    protected string m_ItemID = string.Empty;

    public string ItemID
    {
        set { m_ItemID = value; }
        get { return m_ItemID; }
    }

    protected string m_CopyFromID = string.Empty;

    public string CopyFromID
    {
        set { m_CopyFromID = value; }
        get { return m_CopyFromID; }
    }

    [SerializeField]
    protected GameObject m_DecoratingAnchor = null;

    public GameObject DecorativeAnchor
    {
        get { return m_DecoratingAnchor; }
        set { m_DecoratingAnchor = value; }
    }

    public virtual void DisableInactivityAnimation()
    {
        // Without an InactivityObject on the same object this does nothing; with one, the
        // animation type is set to NONE and the running animation is stopped.
        InactivityObject inactivityObject = GetComponent<InactivityObject>();

        if (inactivityObject != null)
        {
            inactivityObject.m_InactivityAnimation = InactivityObject.InactivityAnimation.NONE;
            inactivityObject.StopAnimation();
        }
    }

    public virtual void EnableInactivityAnimation(InactivityObject.InactivityAnimation inactivityAnimation = InactivityObject.InactivityAnimation.SHAKE_ANIMATION)
    {
        InactivityObject inactivityObject = GetComponent<InactivityObject>();
        
        if (inactivityObject != null)
        {
            inactivityObject.m_InactivityAnimation = inactivityAnimation;
            inactivityObject.StartInactivityAnimation();
        }
    }

    public virtual void SetupRecipeItem(Vector3 displayPosition, Vector3 displayScale, bool displayFromLeftSide, bool shouldHideOnPrevious = true, bool shouldHideOnNext = true, bool shouldMove = true)
    {
        m_DisplayPosition = displayPosition;
        m_DisplayScale = displayScale;
        
        m_ShouldHideOnPreviousStep = shouldHideOnPrevious;
        m_ShouldHideOnNextStep = shouldHideOnNext;
        m_DisplayedFromLeftSide = displayFromLeftSide;
        m_ShouldMove = shouldMove;
    }

    /// <summary>
    /// Called when the step change and affected to the items storer
    /// </summary>
    public virtual void OnStepChange()
    {
    }

    /// <summary>
    /// The positioner polls this every unpaused frame while hiding is pending; the base returns
    /// true, so hiding starts at the next poll.
    /// </summary>
    public virtual bool IsReadyToExit()
    {
        return true;
    }

    public virtual void OnItemDisplayed()
    {
        // An empty DisplaySFX, the default, skips the sound; the state change and the observer
        // notification still happen.
        if(!string.IsNullOrEmpty(m_DisplaySFX))
        {
            AudioManager.Instance.PlaySFX(m_DisplaySFX, false, 0f);
        }

        m_ItemState = eItemState.DISPLAYED;
        NotifyObservers(m_ItemState);
    }

    public virtual void OnItemHidden()
    {
        m_ItemState = eItemState.HIDDEN;
        m_IsMarkedAsHiding = false;
        NotifyObservers(m_ItemState);
    }

    public virtual void Copy()
    {

    }

    public virtual void Reset()
    {

    }

    public virtual void ActivateShadow()
    {
        // Resets the drag and move flags and expands the shadow; DesactivateShadow below marks it
        // moving and collapses it. Both do nothing when there is no shadow.
        if(m_Shadow != null)
        {
            m_Shadow.IsDragged = false;
            m_Shadow.IsMoving = false;
            
            m_Shadow.ExpandShadow = true;
        }
    }

    public virtual void DesactivateShadow()
    {
        if(m_Shadow != null)
        {
            m_Shadow.IsMoving = true;
            m_Shadow.ExpandShadow = false;
        }
    }
}
