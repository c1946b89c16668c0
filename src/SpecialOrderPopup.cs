/*
 * Lists every special order in a scroll view that slides down from above the view to open and back
 * up to close. Start builds the rows and parks the container above the view. StartOpeningSequence
 * slides it until its top edge meets y = orthographicSize; when the slide ends, the view opens and
 * the intro voice plays. StartClosingSequence slides it until its bottom edge is there, then
 * closes the view. m_TouchBlockerAll blocks input from the build until the view is open, and again
 * for the whole closing slide.
 */
using UnityEngine;

public class SpecialOrderPopup : View
{
    /// <summary>
    /// Seconds each slide takes, in or out.
    /// </summary>
    private const float TRANSITION_DURATION = 0.6f;

    private const string INTRO_VO_PATH = "SpecialOrders/SSBS_Orders01";
    private const string SPECIAL_ORDER_SEPARATOR_PREFAB_PATH = "Prefabs/GameScene/SpecialOrders/SpecialOrderSeparator";

    public GameObject               m_TouchBlockerAll;
    public GameObject               m_SpecialOrdersContainer;
    public ScrollItemController     m_ScrollItemController;
    public SpecialOrderScrollData   m_ScrollData;
    public ScrollDataItem           m_Header;
    public AudioClip                m_OpenSFX;
    public AudioClip                m_CloseSFX;

    protected override void Start()
    {
        base.Start();

        Initialize();
    }

    public void OnSpecialOrderChosen(SpecialOrder specialOrder)
    {
        // Reached through SpecialOrderListener when an unlocked play button is tapped.
        RecipeManager.Instance.LoadRecipe(specialOrder.Recipe);
    }

    protected override void StartOpeningSequence()
    {
        // Calculate the displayed position based on item's top position.
        float   topPosition = GetTopPosition(m_SpecialOrdersContainer);
        Vector3 displayedPosition = m_SpecialOrdersContainer.transform.position;
        // Example: size 5, pivot y 0, top edge 4 gives a target y of 1, so the top edge stops at
        // 5.
        displayedPosition.y = CameraManager.Instance.MainCamera.orthographicSize - (topPosition - m_SpecialOrdersContainer.transform.position.y);
        
        InterpolationAnimation interpolation = InterpolationAnimation.InterpolateObject(m_SpecialOrdersContainer, displayedPosition, m_SpecialOrdersContainer.transform.eulerAngles, m_SpecialOrdersContainer.transform.localScale, 
                    SpecialOrderPopup.TRANSITION_DURATION, InterpolationAnimation.EaseInOutType.Quad, OpeningTransitionEnded);
        // Targets are world positions, so the interpolation is marked as not local.
        interpolation._IsLocal = false;

        interpolation.StartAnimation();

        if (m_OpenSFX != null)
        {
            AudioManager.Instance.PlaySFXatVolume(m_OpenSFX, 1.0f);
        }
    }

    protected override void OnViewOpened()
    {
        base.OnViewOpened();

        if(m_TouchBlockerAll != null)
        {
            // Input is given back only after the slide-in ends, through OpeningTransitionEnded.
            m_TouchBlockerAll.SetActive(false);
        }
    }

    protected override void StartClosingSequence()
    {
        AudioManager.Instance.StopVOSFX();

        if (m_CloseSFX != null)
        {
            AudioManager.Instance.PlaySFXatVolume(m_CloseSFX, 1.0f);
        }

        if (m_ScrollItemController != null)
        {
            // The scroll controller's running coroutines are stopped before the list slides away.
            m_ScrollItemController.StopAllCoroutines();
        }

        if(m_TouchBlockerAll != null)
        {
            // Blocks input for the whole slide-out, until ClosingTransitionEnded closes the view.
            m_TouchBlockerAll.SetActive(true);
        }

        // Calculate the hidden position based on item's bottom position.
        float   bottomPosition = GetBottomPosition(m_SpecialOrdersContainer);
        Vector3 hiddenPosition = m_SpecialOrdersContainer.transform.position;
        hiddenPosition.y = CameraManager.Instance.MainCamera.orthographicSize + (m_SpecialOrdersContainer.transform.position.y - bottomPosition);

        InterpolationAnimation interpolation = InterpolationAnimation.InterpolateObject(m_SpecialOrdersContainer, hiddenPosition, m_SpecialOrdersContainer.transform.eulerAngles, m_SpecialOrdersContainer.transform.localScale, 
                    SpecialOrderPopup.TRANSITION_DURATION, InterpolationAnimation.EaseInOutType.Quad, ClosingTransitionEnded);
        interpolation._IsLocal = false;

        interpolation.StartAnimation();
    }

    private void Initialize()
    {
        AudioManager.Instance.StopVOSFX();
        
        if(m_TouchBlockerAll != null)
        {
            m_TouchBlockerAll.SetActive(true);
        }

        // The rows are built first; the park position below is measured from the new layout.
        BuildSpecialOrderList();

        // Recalculate the hidden position as the position and the layout should have changed.
        if(!FlowManager.IsInstanceNull)
        {
            // Calculate the hidden position based on item's bottom position.
            float   bottomPosition = GetBottomPosition(m_SpecialOrdersContainer);
            Vector3 hiddenPosition = m_SpecialOrdersContainer.transform.position;
            hiddenPosition.y = CameraManager.Instance.MainCamera.orthographicSize + (m_SpecialOrdersContainer.transform.position.y - bottomPosition);
            // Moved at once, with no animation, so the opening slide starts from above the view.
            m_SpecialOrdersContainer.transform.position = hiddenPosition;
        }
    }

    private void OpeningTransitionEnded(GameObject animatedObj)
    {
        // The view opens (and the blocker lifts) before the intro voice starts.
        OnViewOpened();
        AudioManager.Instance.PlayVOSFXWithCallback(INTRO_VO_PATH, null);
    }

    private void ClosingTransitionEnded(GameObject animatedObj)
    {
        OnViewClosed();
    }

    /// <summary>
    /// Lowest world-space y among the renderers under obj; float.MaxValue when there are none.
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

    /// <summary>
    /// Highest world-space y among the renderers under obj; float.MinValue when there are none.
    /// </summary>
    private float GetTopPosition(GameObject obj)
    {
        float height = float.MinValue;
        Renderer[] rendererArray = obj.GetComponentsInChildren<Renderer>();
        foreach(Renderer renderer in rendererArray)
        {
            if(renderer.bounds.max.y > height)
            {
                height = renderer.bounds.max.y;
            }
        }
        
        return height;
    }

    private void BuildSpecialOrderList()
    {
        // The header is kept and made active first, because FeedComponentList collects only active
        // children.
        m_Header.transform.parent = m_ScrollData.transform;
        m_Header.gameObject.SetActive(true);

        foreach(ScrollDataItem dataItem in m_ScrollData.m_ComponentList)
        {
            if(dataItem != null && dataItem != m_Header)
            {
                // DestroyImmediate removes old rows at once, so FeedComponentList later in this
                // call no longer finds them; a deferred Destroy would leave them in place until
                // the frame ends.
                DestroyImmediate(dataItem.gameObject);
            }
        }

        // One row per special order, in the manager's order; each play button carries its order and only an
        // unlocked order can be started.
        foreach(SpecialOrder order in SpecialOrderManager.Instance.SpecialOrders)
        {
            SpecialOrderItem item = RecipeAssetsLoader.LoadAssetItem<SpecialOrderItem>("SpecialOrderItem", string.Empty);
            item.transform.parent = m_ScrollData.transform;
            item.UpdateItem(order);
            // Passing true also reaches inactive buttons.
            foreach(SpecialOrderPlayButton button in item.gameObject.GetComponentsInChildren<SpecialOrderPlayButton>(true))
            {
                button.m_SpecialOrder = order;
                // Buttons of locked orders are disabled, so only unlocked orders reach
                // OnUnlockedButtonFire.
                button.SetEnabled(!order.IsLocked);
            }
        }

        // The component list is refilled from the new rows before the controller is reset over it.
        m_ScrollData.FeedComponentList();
        m_ScrollItemController.ResetScrollController();
    }
}
