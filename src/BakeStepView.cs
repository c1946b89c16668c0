using UnityEngine;
using System.Collections.Generic;

public class BakeStepView : BakeStepView<BakeRecipeStep> 
{
	
}

/// <summary>
/// Step view that places the dessert in the selected oven and forwards oven states as events. After
/// an overheat it waits WAIT_TIME_BEFORE_SHOWING_RESET_BUTTON seconds, plays the flash, then
/// resets.
/// </summary>
public class BakeStepView<T> : RecipeStepView<T> where T : BakeRecipeStep
{
	protected const float WAIT_TIME_BEFORE_SHOWING_RESET_BUTTON = 1f;
	
	#region Constants
	
	/// <summary>
	/// Sends an event that describes the correctness of the oven's temperature in its heating state.
	/// </summary>
	public const string EVENT_OVEN_HEATING = "OVEN_HEATING";
	/// <summary>
	/// Sends an event that describes the correctness of the oven's temperature when it fails.
	/// </summary>
	public const string EVENT_OVEN_FAIL = "OVEN_FAIL";
	/// <summary>
	/// Sends an event that describes the correctness of the oven's temperature when it succeeds.
	/// </summary>
	public const string EVENT_OVEN_SUCCESS = "OVEN_SUCCESS";
	
	/// <summary>
	/// Sends an event when temperature immediately goes up.
	/// </summary>
	public const string EVENT_OVEN_IMMEDIATE_FAIL = "OVEN_IMMEDIATE_FAIL";
	/// <summary>
	/// Sends an event when temperature immediately goes down.
	/// </summary>
	public const string EVENT_OVEN_IMMEDIATE_SUCCESS = "OVEN_IMMEDIATE_SUCCESS";
	
	/// <summary>
	/// Sends an event when the user taps the oven tool.
	/// </summary>
	public const string EVENT_OVEN_TAP = "OVEN_TAP";
	
	/// <summary>
	/// Threshold for when the dessert is too big and needs to be rescaled.
	/// </summary>
	protected const float DESSERT_RESCALING_THRESHOLD = .9f;
	
	/// <summary>
	/// Tag used to retrieve the corresponding component ID from the Desser(T) parsed recipe found in the current recipe params.
	/// </summary>
	protected const string ITEM_TAG = "BakingObject";
	
	#endregion
	
	#region Variable properties

	/// <summary>
	/// Currently selected oven.
	/// </summary>
	public Oven m_SelectedOven;
	
	/// <summary>
	/// Flash animation when a game ends.
	/// </summary>
	public Flash m_FlashAnimation;
	
	/// <summary>
	/// Local dessert from the Dessert(T) parsed recipe in the current recipe params.
	/// </summary>
	protected RecipeItem m_Dessert;
	
	/// <summary>
	/// When an oven fails, it starts counting down until the tool shows up again.
	/// </summary>
	protected float m_ResetTimer = 0;
	#endregion
	
	#region Others private properties
	/// <summary>
	/// Keeps EVENT_OVEN_FAIL to one send per attempt, even though OnFail runs on every fail notice.
	/// Reset clears it.
	/// </summary>
	private bool m_HeatEventSent = false;
	#endregion
	
	public Oven SelectedOven {get {return m_SelectedOven;}}
	
	#region MonoBehaviour functions
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_Dessert = null;
		if(m_SelectedOven != null)
		{
			m_SelectedOven.UnregisterObserver(this);
		}
		m_SelectedOven = null;
	}
	
	protected override void Update()
	{
		base.Update();
		if(PauseManager.Instance.IsPaused)
		{
			return;
		}
		// Counts down only while positive and not paused, so StartReset fires once per OnFail.
		if(m_ResetTimer > 0)
		{
			m_ResetTimer -= Time.deltaTime;
			if(m_ResetTimer <= 0)
			{
				StartReset();
			}
		}
	}
	
	#endregion // MonoBehaviour functions
	
	#region Observer methods
	
	public override void OnNotify (ISubject subject, object args)
	{
		base.OnNotify (subject, args);
		// Bool args come from Oven.End (true on success, false on fail), eState args on each oven
		// state change, and eOvenAction on taps.
		if (subject == m_SelectedOven)
		{
			if(args is bool)
			{
				if((bool)args)
				{
					OnSuccess();
				}
				else
				{
					OnFail();
				}
			}
			else if(args is Oven.eState)
			{
				switch((Oven.eState)args)
				{
					case Oven.eState.SUCCESS:
						SendEvent(EVENT_OVEN_IMMEDIATE_SUCCESS);
						break;
					case Oven.eState.OVER:
						SendEvent(EVENT_OVEN_IMMEDIATE_FAIL);
						break;
					default:
						break;
				}
			}
			else if(args is Oven.eOvenAction)
			{
				switch((Oven.eOvenAction)args)
				{
					case Oven.eOvenAction.TAP:
						SendEvent(EVENT_OVEN_TAP, m_SelectedOven);
						break;
					default:
						break;
				}
			}
		}
	}
	
	#endregion
	
	#region Override methods
	
	public override void OnViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnViewLoaded(parameters);
		
		// Loaded only once; later view loads keep the same dessert.
		if(m_Dessert == null)
		{
			LoadDessert();
		}
	}

	protected override void OnDisplayCompleted ()
	{
		base.OnDisplayCompleted ();
		if (m_Dessert!=null)
		{
			m_Dessert.gameObject.SetActive(false);
		}
	}

	protected override void InitAppliance (ApplianceTool appliance)
	{
		if (appliance != null && appliance is Oven)
		{
			// A previous oven is unregistered and destroyed, so only one oven notifies this view.
			if(m_SelectedOven != null)
			{
				m_SelectedOven.UnregisterObserver(this);
				GameObject.Destroy(m_SelectedOven.gameObject);
			}
			
			m_SelectedOven = appliance as Oven;
			if(m_SelectedOven != null)
			{
				m_SelectedOven.RegisterObserver(this);
				m_SelectedOven.transform.parent = this.transform;
				// The dessert must be parented and scaled before Init, because the oven keeps it
				// and reads its MoldInOven on Reset.
				SetDessert();
				m_SelectedOven.Init(m_Dessert);
				
				SendEvent(EVENT_OVEN_HEATING);
			}
		}
		base.InitAppliance (appliance);
	}
	
	protected override void OnHideCompleted ()
	{
		base.OnHideCompleted ();
		// Detached so the dessert is not destroyed along with this view's children.
		m_Dessert.transform.parent = null;
	}
	
	#endregion // Override methods
	
	
	#region Resetting
	
	protected virtual void OnFail()
	{
		m_ResetTimer = WAIT_TIME_BEFORE_SHOWING_RESET_BUTTON;
		
		if(!m_HeatEventSent)
		{
			SendEvent(EVENT_OVEN_FAIL);
			m_HeatEventSent = true;
		}
	}
	
	#endregion // Resetting
	
	protected virtual void LoadDessert()
	{
		m_Dessert = RecipeManager.Instance.GetRecipeItem(RecipeManager.Instance.GetCurrentRecipeStep().RetrieveComponentIDByTag(
			ITEM_TAG));
		if (m_Dessert != null)
		{
			// Includes inactive children, so every touchable on the dessert is switched off while
			// it sits in the oven.
			TouchableObject[] touchables = m_Dessert.gameObject.GetComponentsInChildren<TouchableObject>(true);
			foreach (TouchableObject touchable in touchables)
			{
				touchable.IsActive = false;
			}
		}
	}
	
	protected virtual void SetDessert()
	{
		m_Dessert.gameObject.SetActive(true);
		m_Dessert.transform.parent = m_SelectedOven.m_DessertAnchor;
		m_Dessert.transform.localPosition = Vector3.zero;
		m_Dessert.transform.localEulerAngles = Vector3.zero;
		m_Dessert.transform.localScale = Vector3.one;

		RescaleDessert();
		if (m_Dessert != null)
		{
			RegisterRecipeItem(m_Dessert, m_SelectedOven.m_DessertAnchor.position, 
				m_Dessert.transform.localScale, true, false);
		}
	}
	
	/// <summary>
	/// Shrinks the dessert to fit 90% of the oven's dessert space, using the smaller of the x and y
	/// factors. Example: zone 10 wide and space 8 wide gives 8 * 0.9 / 10 = 0.72; if y gives 0.8,
	/// then 0.72 is used. A factor of 0 means the dessert fits and is left as is.
	/// </summary>
	protected virtual void RescaleDessert()
	{
		Transform touchableZone = m_Dessert.transform.Find("DraggingZone");
		if (touchableZone!=null)
		{
			float rescalingFactor = 0;
			if (touchableZone.collider.bounds.size.x > m_SelectedOven.m_DessertSpace.bounds.size.x * DESSERT_RESCALING_THRESHOLD)
			{
				rescalingFactor = m_SelectedOven.m_DessertSpace.bounds.size.x * DESSERT_RESCALING_THRESHOLD / touchableZone.collider.bounds.size.x;
			}
			if (touchableZone.collider.bounds.size.y > m_SelectedOven.m_DessertSpace.bounds.size.y * DESSERT_RESCALING_THRESHOLD)
			{
				float yRescalingFactor = m_SelectedOven.m_DessertSpace.bounds.size.y * DESSERT_RESCALING_THRESHOLD / touchableZone.collider.bounds.size.y;
				if (yRescalingFactor < rescalingFactor || rescalingFactor == 0)
				{
					rescalingFactor = yRescalingFactor;
				}
			}
			if (rescalingFactor != 0)
			{
				m_Dessert.transform.localScale *= rescalingFactor;
				// Shifts the dessert down by the gap between its zone's bottom and the space's
				// bottom, so the two bottoms line up.
				float yDelta = touchableZone.collider.bounds.min.y - m_SelectedOven.m_DessertSpace.bounds.min.y;
				m_Dessert.transform.localPosition = new Vector3(m_Dessert.transform.localPosition.x,
					m_Dessert.transform.localPosition.y - yDelta, m_Dessert.transform.localPosition.z);
			}
		}
	}
	
	protected override void Reset()
	{
		base.Reset();
		if(m_SelectedOven != null)
		{
			m_SelectedOven.Reset();
			// Init runs again because Oven.Reset clears its init flag and End unregistered it from
			// the tool.
			m_SelectedOven.Init(m_Dessert);
		}
		
		m_HeatEventSent = false;
	}

	/// <summary>
	/// Plays the flash animation, then resets the step.
	/// </summary>
	virtual protected void StartReset()
	{
		if(m_FlashAnimation != null)
		{
			// Reset runs as the flash animation's callback, and only when a flash animation is
			// assigned.
			m_FlashAnimation.Play(Reset);
		}
	}
	
	protected virtual void OnSuccess()
	{
		SendEvent(EVENT_OVEN_SUCCESS);
		OnNextStep();
	}
}
