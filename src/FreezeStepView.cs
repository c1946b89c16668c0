/*
 * Runs the freezing step. On load it hides the recipe item tagged as the target. When a Freezer
 * appliance is chosen, it seats that item on the freezer's dessert anchor, shrinks it to fit and
 * starts the freezer. The freezer notifies a bool. True sends the success event and advances.
 * False sends the fail event once per attempt and arms a countdown that Update runs, except while
 * paused. A flash then calls Reset, which restarts the freezer on the same item.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreezeStepView : FreezeStepView<FreezeRecipeStep>
{
}

public class FreezeStepView<T> : RecipeStepView<T> where T : FreezeRecipeStep
{
    //--------------------
    // protected
    //--------------------

    protected const float WAIT_TIME_BEFORE_SHOWING_RESET_BUTTON = 1f;
	/// <summary>
	/// Event names passed to SendEvent: freezing when a freezer is set up, fail at most once until
	/// Reset clears m_FreezeEventSent, success just before advancing.
	/// </summary>
	public const string EVENT_FREEZER_FREEZING = "FREEZER_FREEZING";
	public const string EVENT_FREEZER_FAIL = "FREEZE_FAIL";
	public const string EVENT_FREEZER_SUCCESS = "FREEZE_SUCCESS";
	/// <summary>
	/// Share of the freezer's dessert space that the item's DraggingZone collider may fill on one
	/// axis before RescaleDessert shrinks it.
	/// </summary>
	protected const float DESSERT_RESCALING_THRESHOLD = 0.9f;
	protected const string DEFAULT_TARGET_TAG = "TargetItem";

    //--------------------
    // public
    //--------------------

    public Freezer m_SelectedFreezer;

    public Flash m_FlashAnimation;

    //--------------------
    // private
    //--------------------

    protected RecipeItem m_FreezingItem;
    
    /// <summary>
    /// Seconds left before StartReset runs; zero or below means no countdown is active.
    /// </summary>
    protected float m_ResetTimer = 0;

	private bool m_FreezeEventSent = false;

    //--------------------
    // Getter/Setter
    //--------------------

    /// <summary>
    /// Gets the selected freezer.
    /// </summary>
    /// <value>The selected freezer.</value>
    public Freezer SelectedFreezer
    {
        get { return m_SelectedFreezer; }
    }

    //--------------------
    // MonoBehaviour methods
    //--------------------

    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_FreezingItem = null;

        if (m_SelectedFreezer != null)
        {
            m_SelectedFreezer.UnregisterObserver(this);
        }
        m_SelectedFreezer = null;
    }

    protected override void Update()
    {
        base.Update();

        // Ignore when game is paused
        if (PauseManager.Instance.IsPaused)
        {
            return;
        }

        if (m_ResetTimer > 0.0f)
        {
            m_ResetTimer -= Time.deltaTime;
            if (m_ResetTimer <= 0)
            {
                StartReset();
            }
        }
    }

    //--------------------
    // ISubject interface
    //--------------------

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // Only notifications from the selected freezer are handled, and their args are cast to
        // bool, so that freezer must notify with a bool.
        if (subject == m_SelectedFreezer)
        {
            if ((bool)args)
            {
                OnSuccess();
            }
            else
            {
                OnFail();
            }
        }
    }

    protected override void OnStepViewLoaded(Dictionary<string, object> parameters)
	{
        base.OnStepViewLoaded(parameters);

		// The item to freeze is looked up through the component ID that the current step holds
		// under the target tag, then kept hidden until a freezer shows it.
		m_FreezingItem = RecipeManager.Instance.GetRecipeItem(RecipeManager.Instance.GetCurrentRecipeStep().RetrieveComponentIDByTag(DEFAULT_TARGET_TAG));
        if (m_FreezingItem != null)
        {
            m_FreezingItem.gameObject.SetActive(false);
        }
	}

	//--------------------
	// Appliance Management methods
	//--------------------
	
	protected override void InitAppliance(ApplianceTool appliance)
	{
		if(appliance != null && appliance is Freezer)
        {
            if (m_FreezingItem != null)
            {
                // The item is moved back under this view first, so destroying an old freezer it
                // sits in does not destroy the item too.
                m_FreezingItem.transform.parent = transform;
            }
            
            // The old freezer is unregistered before it is destroyed, so it no longer notifies
            // this view.
            if (m_SelectedFreezer != null)
            {
                m_SelectedFreezer.UnregisterObserver(this);
                Destroy(m_SelectedFreezer.gameObject);
            }
            m_SelectedFreezer = appliance as Freezer;

            if (m_SelectedFreezer != null)
            {
                m_SelectedFreezer.RegisterObserver(this);
                m_SelectedFreezer.transform.parent = transform;
                SetDessert();

                m_SelectedFreezer.Init(m_FreezingItem.gameObject);
				SendEvent(EVENT_FREEZER_FREEZING);
			}
        }

		base.InitAppliance(appliance);
	}

    protected override void OnHideCompleted()
    {
        base.OnHideCompleted();
        // Detaching the item keeps it out of this view's hierarchy once the view has hidden.
        m_FreezingItem.transform.parent = null;
    }

    protected virtual void OnFail()
	{
		// Each failure restarts the countdown, so the reset comes one second after the latest
		// failure.
		m_ResetTimer = WAIT_TIME_BEFORE_SHOWING_RESET_BUTTON;

		if(!m_FreezeEventSent)
		{
			SendEvent(EVENT_FREEZER_FAIL);
			m_FreezeEventSent = true;
		}
	}

    protected virtual void SetDessert()
	{
		if (m_FreezingItem != null)
		{
			m_FreezingItem.transform.parent = m_SelectedFreezer.m_DessertAnchor;
			m_FreezingItem.transform.localPosition = Vector3.zero;
			m_FreezingItem.transform.localEulerAngles = Vector3.zero;
			m_FreezingItem.transform.localScale = Vector3.one;
			m_FreezingItem.gameObject.SetActive(true);
			m_FreezingItem.DesactivateShadow();

			RescaleDessert();
		}		
	}

    protected virtual void RescaleDessert()
	{
		Transform itemCollider = m_FreezingItem.transform.Find("DraggingZone");
		if(itemCollider != null)
		{
			// Width is checked first and height only if width fits. Example: space width 2 gives a
			// limit of 1.8, and a collider 3 wide gives ratio 0.6, so the scale is multiplied by
			// 0.6.
			float ratio = 0.0f;
			
			// Rescale Item if needed
			if(itemCollider.collider.bounds.size.x > m_SelectedFreezer.m_DessertSpace.bounds.size.x * DESSERT_RESCALING_THRESHOLD) 
			{
				ratio = (m_SelectedFreezer.m_DessertSpace.bounds.size.x * DESSERT_RESCALING_THRESHOLD) / itemCollider.collider.bounds.size.x;
			}
			else if(itemCollider.collider.bounds.size.y > m_SelectedFreezer.m_DessertSpace.bounds.size.y * DESSERT_RESCALING_THRESHOLD)
			{
				ratio = (m_SelectedFreezer.m_DessertSpace.bounds.size.y * DESSERT_RESCALING_THRESHOLD) / itemCollider.collider.bounds.size.y;
			}
			
			if(ratio != 0.0f)
			{
				m_FreezingItem.transform.localScale *= ratio;
				// After shrinking, the item moves down by the gap between its collider's bottom
				// and the space's bottom, so the two bottoms line up.
				float delta = itemCollider.collider.bounds.min.y - m_SelectedFreezer.m_DessertSpace.bounds.min.y;
				m_FreezingItem.transform.localPosition = new Vector3(m_FreezingItem.transform.localPosition.x,
				                                          		m_FreezingItem.transform.localPosition.y - delta,
				                                         		m_FreezingItem.transform.localPosition.z );	
			}
		}
	}

	protected override void Reset()
	{
		base.Reset();

        if (m_SelectedFreezer != null)
        {
            // The same freezer is reset and started again on the same item for a new attempt.
            m_SelectedFreezer.Reset();
            m_SelectedFreezer.Init(m_FreezingItem.gameObject);
        }

		m_FreezeEventSent = false;
	}

	protected virtual void StartReset()
	{
        if (m_FlashAnimation != null)
        {
            // Reset runs as the flash's callback, so with no flash set no reset happens.
            m_FlashAnimation.Play(Reset);
        }
	}

	protected virtual void OnSuccess()
	{
		SendEvent(EVENT_FREEZER_SUCCESS);

		OnNextStep();
	}
	
}
