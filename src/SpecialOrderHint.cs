/*
 * Slides one special order card down from above the view to an anchor, pulses the given requests
 * on it, and slides it back up after a set time or on a tap of the touch blocker. DisplayHint
 * starts the slide-in. OnHintDisplayed then starts the countdown that Update runs. HideHint,
 * reached from the countdown or from OnNotify, starts the slide-out. OnHintHidden finally hides
 * the blocker and calls the caller's delegate. The countdown does not run while the game is
 * paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialOrderHint : Observer
{
    /// <summary>
    /// Seconds each slide takes, in or out.
    /// </summary>
    private const float SPECIAL_ORDER_DISPLAY_DURATION = 0.5f;
    /// <summary>
    /// Seconds the card stays after the slide-in ends, unless a tap hides it sooner.
    /// </summary>
    private const float MIN_DISPLAYED_DURATION = 3f;

    public UIButton     m_TouchBlocker;
    public Transform    m_DisplayedAnchor;

    private SpecialOrderItem    m_SpecialOrderItem;
    private List<SpecialOrderRequest> m_Requests;
    private InterpolationAnimation.InterpolationCompleteDelegate m_OnHiddenDelegate;
    /// <summary>
    /// Set only when the slide-in finishes, so taps and the countdown do nothing while the card is
    /// moving. HideHint clears it first, so a second tap or an expired timer can't start a second
    /// slide-out.
    /// </summary>
    private bool    m_IsHintDisplayed;
    private float   m_CurrentDisplayedDuration;
    
    // Monobehaviour's functions.
    private void Awake()
    {
        if(m_TouchBlocker != null)
        {
            // The blocker stays hidden until a hint is shown, and it is observed so its taps reach
            // OnNotify; OnDestroy unregisters it.
            m_TouchBlocker.gameObject.SetActive(false);
            m_TouchBlocker.RegisterObserver(this);
        }
    }

    private void Update()
    {
        if(PauseManager.Instance.IsPaused)
        {
            return;
        }

        if(m_IsHintDisplayed)
        {
            m_CurrentDisplayedDuration -= Time.deltaTime;
            if(m_CurrentDisplayedDuration <= 0f)
            {
                HideHint();
            }
        }
    }

    protected override void OnDestroy()
    {
        if(m_TouchBlocker != null)
        {
            m_TouchBlocker.UnregisterObserver(this);
        }

        base.OnDestroy();
    }

    // Class's functions.
    public virtual void DisplayHint(SpecialOrder specialOrder, List<SpecialOrderRequest> requests, InterpolationAnimation.InterpolationCompleteDelegate onHiddenDelegate)
    {
        if(m_TouchBlocker != null)
        {
            m_TouchBlocker.gameObject.SetActive(true);
        }
        // A copy, so later changes to the caller's list don't change which requests pulse.
        m_Requests = new List<SpecialOrderRequest>(requests);
        m_OnHiddenDelegate = onHiddenDelegate;
        m_SpecialOrderItem = RecipeAssetsLoader.LoadAssetItem<SpecialOrderItem>("SpecialOrderItem", string.Empty);
        // updateStar false leaves the card's star as the loaded asset has it.
        m_SpecialOrderItem.UpdateItem(specialOrder, false);

        m_SpecialOrderItem.transform.parent = this.transform;
        m_SpecialOrderItem.transform.localScale = Vector3.one;

        // Calculate the hidden position based on item's bottom position.
        float   bottomPosition = GetBottomPosition(m_SpecialOrderItem.gameObject);
        Vector3 hiddenPosition = m_SpecialOrderItem.transform.position;
        // Puts the lowest renderer edge at y = orthographicSize. Example: size 5, pivot y 1,
        // bottom 0.2 gives 5 + 0.8 = 5.8, so the bottom edge sits at 5.
        hiddenPosition.y = CameraManager.Instance.MainCamera.orthographicSize + (m_SpecialOrderItem.transform.position.y - bottomPosition);
        // Depth comes from the anchor, so the slide only moves the card in x and y.
        hiddenPosition.z = m_DisplayedAnchor.position.z;
        m_SpecialOrderItem.transform.position = hiddenPosition;

        InterpolationAnimation interpolation = InterpolationAnimation.InterpolateObject(m_SpecialOrderItem.gameObject, m_DisplayedAnchor.position, m_SpecialOrderItem.transform.eulerAngles, m_SpecialOrderItem.transform.localScale, 
                    SpecialOrderHint.SPECIAL_ORDER_DISPLAY_DURATION, InterpolationAnimation.EaseInOutType.Quad, OnHintDisplayed);
        // The targets are world positions (transform.position), so the interpolation is marked as
        // not local.
        interpolation._IsLocal = false;

        interpolation.StartAnimation();
    }

    public override void OnNotify(ISubject aSubject, object aArgs) 
    {
        base.OnNotify(aSubject, aArgs);

        // IsFired lets only this blocker's taps through; other subjects notifying this observer
        // are ignored.
        if(m_IsHintDisplayed && m_TouchBlocker.IsFired(aSubject, aArgs))
        {
            HideHint();
        }
    }

    private void OnHintDisplayed(GameObject animatedObj)
    {
        StartPulseRequest();

        // The countdown starts only once the card has arrived.
        m_CurrentDisplayedDuration = SpecialOrderHint.MIN_DISPLAYED_DURATION;
        m_IsHintDisplayed = true;
    }

    private void HideHint()
    {
        m_IsHintDisplayed = false;
        m_CurrentDisplayedDuration = 0f;
        StopPulsingRequest();

        // Calculate the hidden position based on item's bottom position.
        float   bottomPosition = GetBottomPosition(m_SpecialOrderItem.gameObject);
        Vector3 hiddenPosition = m_SpecialOrderItem.transform.position;
        // Same formula as in DisplayHint, measured from where the card is now.
        hiddenPosition.y = CameraManager.Instance.MainCamera.orthographicSize + (m_SpecialOrderItem.transform.position.y - bottomPosition);
        hiddenPosition.z = m_DisplayedAnchor.position.z;

        InterpolationAnimation interpolation = InterpolationAnimation.InterpolateObject(m_SpecialOrderItem.gameObject, hiddenPosition, m_SpecialOrderItem.transform.eulerAngles, m_SpecialOrderItem.transform.localScale, 
                    SpecialOrderHint.SPECIAL_ORDER_DISPLAY_DURATION, InterpolationAnimation.EaseInOutType.Quad, OnHintHidden);
        interpolation._IsLocal = false;

        interpolation.StartAnimation();
    }

    /// <summary>
    /// Runs when the slide-out ends; only then is input unblocked and the caller told, with the
    /// card's object.
    /// </summary>
    private void OnHintHidden(GameObject animatedObj)
    {
        if(m_TouchBlocker != null)
        {
            m_TouchBlocker.gameObject.SetActive(false);
        }

        if(m_OnHiddenDelegate != null)
        {
            m_OnHiddenDelegate(animatedObj);
        }
    }

    private void StartPulseRequest()
    {
        if(m_SpecialOrderItem != null && m_Requests != null)
        {
            // Each request pulses the first container whose type and value match it.
            foreach(SpecialOrderRequest request in m_Requests)
            {
                m_SpecialOrderItem.StartPulsingRequest(request);
            }
        }
    }

    private void StopPulsingRequest()
    {
        if(m_SpecialOrderItem != null)
        {
            m_SpecialOrderItem.StopPulsingRequest();
        }
    }

    /// <summary>
    /// Lowest world-space y among all renderers on obj and its children; float.MaxValue when there
    /// are none.
    /// </summary>
    private float GetBottomPosition(GameObject obj)
    {
        float height = float.MaxValue;
        Renderer[] rendererArray = obj.GetComponentsInChildren<Renderer>();
        foreach(Renderer renderer in rendererArray)
        {
            if(renderer.bounds.min.y < height)
            {
                height = renderer.bounds.min.y;
            }
        }

        return height;
    }
}
