/*
 * Drives one recipe step on screen, from loading its data to leaving it. OnViewLoaded takes the
 * step from the "STEP" parameter and loads the tray, scene setups and VO frame.
 * StepItemPositionner then displays the items, and its ItemsDisplayed event opens the view, which
 * picks an appliance or starts the step. While the step plays, Update counts down a repeating
 * custom VO prompt and a confetti timer. Finishing runs END actions and any outro VOs, then
 * OnNextStep sets m_StepState and asks RecipeManager to move on. The closing sequence and
 * OnDestroy branch on that state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static BakingEnums;
using TelraTia.Extensions;

/// <summary>
/// Awake fetches this component, and every display, hide and step-change path goes through it, so
/// it must be on the same GameObject.
/// </summary>
[RequireComponent(typeof(StepItemPositionner))]
public class RecipeStepView<T> : View where T : RecipeStep
{
    /// <summary>
    /// Matched against the button's m_UIButtonID in OnNotify, so the Next button must be given ID
    /// 100.
    /// </summary>
    public enum eButtonId
    {
        NEXT_STEP = 100,
    }

    /// <summary>
    /// LOADING is the default (value 0) until OnStepStarted sets PLAYING. OnNextStep,
    /// OnPreviousStep and OnQuit set the leaving states, which StartClosingSequence,
    /// OnHideCompleted and OnDestroy read.
    /// </summary>
    public enum eStepState
    {
        LOADING,
        PLAYING,
        GOING_TO_PREVIOUS,
        GOING_TO_NEXT,
        EXITING
    }

    /// <summary>
    /// Resources path loaded by DisplaySpecialOrderHint; if nothing loads there, no hint appears
    /// and the intro VOs are not played from that path.
    /// </summary>
    private const string SPECIAL_ORDER_PREFAB_PATH = "Prefabs/GameScene/SpecialOrders/SpecialOrderHint";

    /// <summary>
    /// Action name handed to FlowManager.TriggerAction when a step lets the player choose among
    /// several appliances.
    /// </summary>
    protected const string APPLIANCE_MENU_ACTION = "OPEN_APPLIANCE_MENU";
	public const string MORE_APPS_LOCATION = "InGame";
    
	
    public UIButton m_NextButton;
    public RecipeStepListener m_RecipeStepListener;
	public bool m_DisplayVOAnimation = true;
	public SceneSetup[] m_SceneSetups;

    protected TrayController m_TrayController;
    protected StepItemPositionner m_ItemPositionner;

    /// <summary>
    /// Seconds left before the custom VO prompt plays; any value of 0 or less means no prompt is
    /// pending and Update skips the countdown.
    /// </summary>
    protected float m_CurrentTimeRemainingToPlayCustomVOPrompt;

    /// <summary>
    /// When false, OnViewOpened skips appliance loading and starts the step directly.
    /// </summary>
    protected bool m_LoadApplianceOnViewOpened = true;
    
    protected T m_RecipeStep;
    protected SpecialOrderHint m_SpecialOrderHint;

    protected bool m_IsSpecialOrderRequestHintOn;
    
    /// <summary>
    /// Filled from the "FROM" load parameter and read only by IsPreviousViewMainMenu.
    /// </summary>
    protected string m_FromView;

    /// <summary>
    /// Kept in sync by the MoreAppsManager open and finish callbacks that OnViewLoaded subscribes.
    /// </summary>
    protected bool m_MoreAppsOpened;

    protected eStepState m_StepState;
	
	/// <summary>
	/// Returns the setup at the step's SceneSetupIndex, which is the same one LoadSceneSetups
	/// leaves active; null when there are no setups or no step yet.
	/// </summary>
	protected SceneSetup SceneSetup
	{
		get
		{
			if(m_SceneSetups == null || m_SceneSetups.Length == 0)
				return null;
			if(m_RecipeStep == null)
				return null;
			return m_SceneSetups[m_RecipeStep.SceneSetupIndex];
		}
	}

    /// <summary>
    /// Tells RecipeManager the recipe is loaded, then caches the required positionner that later
    /// sequences use.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
		
		RecipeManager.Instance.RecipeLoaded();
		
		m_ItemPositionner = GetComponent<StepItemPositionner>();
    }

    /// <summary>
    /// Stops the pending wait coroutine so it cannot call OnNextStep on a destroyed view. It
    /// unhooks the MoreApps callbacks only if that manager still exists, and destroys the confetti
    /// immediately.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
		
        if(m_WaitingForFlowCoroutine != null)
        {
            m_WaitingForFlowCoroutine.Stop();
        }

        if(!MoreAppsManager.IsInstanceNull)
        {
            MoreAppsManager.Instance.moreAppsOpeningCallback -= MoreAppsOpening;
            MoreAppsManager.Instance.moreAppsFinishedCallback -= MoreAppsClosed;
        }

        m_ItemPositionner.UnregisterObserver(this);
        
        m_ItemPositionner = null;

        m_RecipeStep = null;
        m_SpecialOrderHint = null;
        
        m_TrayController = null;
		
		if(m_Confetti != null)
        {
            m_Confetti.End();
			
            DestroyImmediate(m_Confetti.gameObject);
			m_Confetti = null;
        }

        // EXITING is set only when the last step was finished or the player quit, so the recipe is
        // ended only when this view is torn down on the way out.
        if(m_StepState == eStepState.EXITING)
        {
            if(!RecipeManager.IsInstanceNull)
            {
                RecipeManager.EndRecipe();
            }
        }
    }

    protected virtual void Update()
    {
        if(PauseManager.Instance.IsPaused)
        {
            return;
        }
        
        // The prompt counts down only while the view is open and no special order hint is on
        // screen.
        if(State == eStateId.OPENED)
        {
            if(m_SpecialOrderHint == null)
            {
                if(m_CurrentTimeRemainingToPlayCustomVOPrompt > 0)
                {
                    // While VO cannot play, the timer is refilled, so the prompt needs a full
                    // CustomVOPromptTime of playable time. For example, with 8 s and VO busy after
                    // 5 s, the timer goes back to 8.
                    if(VOController.Instance.CanPlayVO)
                    {
                        m_CurrentTimeRemainingToPlayCustomVOPrompt -= Time.deltaTime;
                        if(m_CurrentTimeRemainingToPlayCustomVOPrompt <= 0)
                        {
                            // Setting 0 ends the countdown, because the > 0 check above fails from
                            // then on; otherwise the timer is refilled and the prompt repeats
                            // every CustomVOPromptTime seconds.
                            if(m_RecipeStep.CustomVOPromptOnceOnly)
                                m_CurrentTimeRemainingToPlayCustomVOPrompt = 0;
                            else
                                m_CurrentTimeRemainingToPlayCustomVOPrompt = m_RecipeStep.CustomVOPromptTime;
							
                            PlayCustomVO(m_RecipeStep.CustomVOPromptKey);
                        }
                    }
                    else
                    {
                        m_CurrentTimeRemainingToPlayCustomVOPrompt = m_RecipeStep.CustomVOPromptTime;
                    }
                }
            }
        }
		
		// Counts confetti time once PlayConfetti starts it; after CONFETTI_DURATION (4 s),
		// OnPayoffEnded clears m_IsPlayingConfetti so this fires once.
		if(m_IsPlayingConfetti && PauseManager.Instance.IsPaused == false)
		{
			m_ConfettiElapsedTime += Time.deltaTime;
            if (m_ConfettiElapsedTime >= CONFETTI_DURATION)
			{
			    OnPayoffEnded();
			}
		}
    }

    /// <summary>
    /// Subscribes to MoreApps before the base load. OnStepViewLoaded assigns m_RecipeStep, so the
    /// CanShowMoreApps check must come after it.
    /// </summary>
    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        MoreAppsManager.Instance.moreAppsOpeningCallback += MoreAppsOpening;
        MoreAppsManager.Instance.moreAppsFinishedCallback += MoreAppsClosed;

        if(parameters != null && parameters.ContainsKey("FROM"))
        {
            m_FromView = (string)parameters["FROM"];
        }

        base.OnViewLoaded(parameters);
        
        OnStepViewLoaded(parameters);

        if(m_RecipeStep != null && m_RecipeStep.CanShowMoreApps)
            MoreAppsManager.Instance.ShowMoreAppsButton(MORE_APPS_LOCATION);
        else
            MoreAppsManager.Instance.HideMoreAppsButton();
		
    }

    /// <summary>
    /// Resumes the game, then either carries out a pending step navigation (next, previous or quit)
    /// or, on a plain return, applies an appliance chosen in the menu and restores music and the VO
    /// prompt.
    /// </summary>
    protected override void OnFocusGain()
    {
        base.OnFocusGain();

        PauseManager.Instance.Resume();
        
        if(m_Parameters.ContainsKey("STEP_NAVIGATION_KEY"))
        {
            switch((string)m_Parameters["STEP_NAVIGATION_KEY"])
            {
                case "NEXT_STEP":
                {
                    OnNextStep();
                }
                break;

                case "PREVIOUS_STEP":
                {
                    OnPreviousStep();
                }
                break;

                case "QUIT_STEP":
                {
                    OnQuit();
                }
                break;
            }
        }
        else
        {
            if (m_Parameters.ContainsKey("SelectedAppliance"))
            {
                InitAppliance(LoadApplianceTool((string)m_Parameters["SelectedAppliance"]));
            }
            
            if(!AudioManager.Instance.IsPlayingMusic)
            {
                AudioManager.Instance.PlayBackgroundTheme("Music_IG_Music");
            }

            // The prompt timer is restarted only if the step actually has VOs under its prompt
            // key.
            if(m_RecipeStep != null && m_RecipeStep.CustomVOs.ContainsKey(m_RecipeStep.CustomVOPromptKey))
            {
                ResumePrompt();
            }
        }
    }

    /// <summary>
    /// Stops any voice line so it does not keep playing over the view that took focus.
    /// </summary>
    protected override void OnFocusLost()
    {
        base.OnFocusLost();
        VOController.Instance.StopVO();
    }

    /// <summary>
    /// Besides showing and pulsing the Next button, this turns off the tray's random pulse so only
    /// the button draws attention.
    /// </summary>
    public virtual void ShowNextButton()
    {
        if(m_NextButton != null)
        {
            m_NextButton.gameObject.SetActive(true);
            
            PulseHint pulseHint = m_NextButton.gameObject.GetComponent<PulseHint>();
            if(pulseHint != null)
            {
                pulseHint.StartPulsing(true);
            }
        }

        if(m_TrayController != null)
        {
            m_TrayController.m_ShouldRandomPulse = false;
        }
    }

    public virtual void HideNextButton()
    {
        if(m_NextButton != null)
        {
            m_NextButton.gameObject.SetActive(false);

            PulseHint pulseHint = m_NextButton.gameObject.GetComponent<PulseHint>();
            if(pulseHint != null)
            {
                pulseHint.StopPulsing();
            }
        }
    }

    /// <summary>
    /// Order matters: the VO window is created or removed before OnLoadStep sets its frame; the
    /// tray and scene setups need m_RecipeStep to be set already.
    /// </summary>
    public virtual void LoadStep()
    {
        // Setup the VO Animation
        SetupVOAnimation();
		
		LoadTray();
        
		LoadSceneSetups();
		
		OnLoadStep();
    }
    
    /// <summary>
    /// A fired Next button finishes the step and returns early. An ApplianceMenu passes the chosen
    /// appliance name as args. StepItemPositionner events map to display, hide and display-start
    /// handlers.
    /// </summary>
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        if(m_NextButton != null && m_NextButton.IsFired(subject, args))
        {
            UIButton button = subject as UIButton;
            eButtonId eButton = (eButtonId)button.m_UIButtonID;
            switch(eButton)
            {
                case eButtonId.NEXT_STEP:
                {
                    OnStepFinish();
                }
                break;
            }

            return;
        }

        if(subject is ApplianceMenu)
        {
            InitAppliance(LoadApplianceTool((string)args));
        }
        
        if(subject is StepItemPositionner)
        {
            if(args is StepItemPositionner.eEvents)
            {
                switch((StepItemPositionner.eEvents)args)
                {
                    case StepItemPositionner.eEvents.ItemsDisplayed:
                    {
                        OnDisplayCompleted();
                    }
                    break;
    
                    case StepItemPositionner.eEvents.ItemsHidden:
                    {
                        OnHideCompleted();
                    }
                    break;
                    
                    case StepItemPositionner.eEvents.ItemDisplayStarted:
                    {
                        OnItemDisplayStarted();
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Leaving the view drops this step's persistent ingredient from RecipeManager.
    /// </summary>
    protected override void OnViewClosed()
    {
        base.OnViewClosed();
        
        DestroyPersistantIngredients();
    }

    /// <summary>
    /// With 2 or more appliances a menu is shown, with exactly 1 it is loaded directly, and with
    /// none (or no step) the step starts at once. Each appliance path ends in OnStepStarted through
    /// InitAppliance.
    /// </summary>
    protected override void OnViewOpened()
    {
        base.OnViewOpened();

        if(m_LoadApplianceOnViewOpened)
        {
            if(m_RecipeStep != null && m_RecipeStep.Appliances.Count >= 2)
            {
                LoadApplianceMenu();
            }
            else if(m_RecipeStep != null && m_RecipeStep.Appliances.Count == 1)
            {
                InitAppliance(LoadApplianceTool(m_RecipeStep.Appliances[0]));
            }
            else
            {
                OnStepStarted();
            }
        }
        else
        {
            OnStepStarted();
        }
    }

    /// <summary>
    /// Silences the prompt until OnStepStarted restarts it. DisplayItems leads to the
    /// ItemsDisplayed event, which calls OnDisplayCompleted and then OnViewOpened.
    /// </summary>
    protected override void StartOpeningSequence()
    {
        PausePrompt();
        
        m_ItemPositionner.DisplayItems();
    }
    
    /// <summary>
    /// Only EXITING uses the base closing. Going forward plays confetti (or skips straight to
    /// OnPayoffEnded), which calls OnStepChange(true); going back calls OnStepChange(false).
    /// LOADING and PLAYING only close the tray.
    /// </summary>
    protected override void StartClosingSequence()
    {
        if(m_TrayController != null)
        {
            m_TrayController.CloseTray();
        }
        
        switch(m_StepState)
        {
            case eStepState.EXITING:
            {
                base.StartClosingSequence();
            }
            break;
            
            case eStepState.GOING_TO_NEXT:
            {
				if(m_RecipeStep.PlayConfettiOnSuccess)
					PlayConfetti();
				else
					OnPayoffEnded();
            }
            break;
            
            case eStepState.GOING_TO_PREVIOUS:
            {
                m_ItemPositionner.OnStepChange(false);
            }
            break;
        }
    }

    /// <summary>
    /// Pauses the Next button's pulse animation while another view has focus.
    /// </summary>
    protected override void StartFocusLosingSequence()
    {
        base.StartFocusLosingSequence();
        
        // Pause Animation Of Next Button
        if(m_NextButton != null)
        {
            PulseNextButtonAnimation nextButtonPulse = m_NextButton.GetComponent<PulseNextButtonAnimation>();
            if(nextButtonPulse != null)
            {
                nextButtonPulse.PausePrompt();
            }
        }
    }

    /// <summary>
    /// The base ignores the appliance and just starts the step; subclasses override this to set it
    /// up first.
    /// </summary>
    protected virtual void InitAppliance(ApplianceTool appliance)
    {
        OnStepStarted();
    }
    
    /// <summary>
    /// Shows a special order hint when the first incomplete order has requests this step can
    /// accomplish and the earlier requests are done; otherwise it plays the intro VOs. Either way
    /// it arms the prompt timer.
    /// </summary>
    protected virtual void OnStepStarted()
    {
        if(m_RecipeStep != null)
        {
            m_StepState = eStepState.PLAYING;
            
            SpecialOrder specialOrder = SpecialOrderManager.Instance.FindFirstIncompleteSpecialOrder();
            
            // Starting with an empty list keeps requests.Count usable when there is no special
            // order.
            List<SpecialOrderRequest> requests = new List<SpecialOrderRequest>();
            if(specialOrder != null)
            {
                specialOrder.UpdateRequestAccomplishment();
                
                requests = specialOrder.FindRequestsAccomplishable(m_RecipeStep);
            }
            
            bool pastRequestsAccomplished = false;
            if(specialOrder != null && requests != null && specialOrder.IsPastRequestsAccomplished(requests) && requests.Count > 0)
            {
                pastRequestsAccomplished = true;
            }
            
            if(specialOrder != null && pastRequestsAccomplished == true && requests.Count > 0)
            {
                DisplaySpecialOrderHint(specialOrder, requests);
            }
            else
            {
                PlayIntroVOs();
            }
            
            m_CurrentTimeRemainingToPlayCustomVOPrompt = m_RecipeStep.CustomVOPromptTime;
            
			if(m_RecipeStep.ShowPausePanel())
			{
                BeginPausePanelStep(true);
			}
        }
    }
    
    /// <summary>
    /// Holds the coroutine that retries OnNextStep while FlowManager is busy; the null check in
    /// OnNextStep keeps it from being started more than once.
    /// </summary>
    StoppableCoroutine m_WaitingForFlowCoroutine;

    /// <summary>
    /// Defers while FlowManager is busy. It advances only from PLAYING, so a second call made after
    /// the state changes does nothing. The state is set before GoToNextStep because the closing
    /// sequence reads it.
    /// </summary>
    protected virtual void OnNextStep()
    {
        if(FlowManager.Instance.IsBusy)
        {
            Debug.LogWarning("Recipe wanted to proceed to next step but Flow Manager was busy. Waiting For Flow Manager.");

            if(m_WaitingForFlowCoroutine == null)
                m_WaitingForFlowCoroutine = this.StartStoppableCoroutine(WaitForFlowManager(), true);

            return;
        }
        
        if(m_StepState == eStepState.PLAYING)
        {
            OnStepChanged();
            
            if(RecipeManager.Instance.IsLastStep())
            {
                m_StepState = eStepState.EXITING;
            }
            else
            {
                m_StepState = eStepState.GOING_TO_NEXT;
            }
            
            RecipeManager.Instance.GoToNextStep();
        }
    }

    /// <summary>
    /// Polls once per frame until the flow is idle and the game is unpaused, then retries the
    /// advance.
    /// </summary>
    protected IEnumerator WaitForFlowManager()
    {
        while(FlowManager.Instance.IsBusy || PauseManager.Instance.IsPaused)
        {
            yield return null;
        }

        OnNextStep();
    }
    
    /// <summary>
    /// Clears inactivity hints and runs END actions before advancing.
    /// </summary>
    protected virtual void OnStepFinish()
    {
		InactivityManager.Instance.StopAllInactivityObjects();
		InactivityManager.Instance.ClearList();
			
		if(m_RecipeStep != null)
        {
            ExecuteActions(RecipeAction.eActionTime.END);
        }
            
        // When there are outro VOs, advancing waits for OnOutroVOsEnded instead of happening here.
        if(m_RecipeStep != null && m_RecipeStep.OutroVOs != null && m_RecipeStep.OutroVOs.Count > 0)
        {
            PlayOutroVOs();
        }
        else
        {
            OnNextStep();
        }
    }

    /// <summary>
    /// START actions run as soon as the positionner begins showing items, not after the display
    /// finishes.
    /// </summary>
    protected virtual void OnItemDisplayStarted()
    {
        if(m_RecipeStep != null)
        {
            ExecuteActions(RecipeAction.eActionTime.START);
        }
    }
    
    /// <summary>
    /// The state is set before GoToPreviousStep so that StartClosingSequence and OnHideCompleted
    /// take the backward branch.
    /// </summary>
    protected virtual void OnPreviousStep()
    {
        m_StepState = eStepState.GOING_TO_PREVIOUS;
        RecipeManager.Instance.GoToPreviousStep();
        OnStepChanged();
    }
    
    /// <summary>
    /// Marks EXITING before ExitRecipe so OnDestroy later ends the recipe.
    /// </summary>
    protected virtual void OnQuit()
    {
        if(!AudioManager.IsInstanceNull)
        {
            AudioManager.Instance.StopMusic(false);
        }
        
        m_StepState = eStepState.EXITING;
        
        RecipeManager.Instance.ExitRecipe();
    }
    
    /// <summary>
    /// Common cleanup for leaving a step in either direction: it hides the Next button, clears
    /// inactivity objects and hides the pause panel.
    /// </summary>
    protected virtual void OnStepChanged()
    {
        HideNextButton();
		
		InactivityManager.Instance.StopAllInactivityObjects();
		InactivityManager.Instance.ClearList();
        
		if(m_RecipeStep.ShowPausePanel())
		{
            BeginPausePanelStep(false);
		}
    }
    
    /// <summary>
    /// With SelectAppliance, the menu gets the appliance and promo VO lists, and the choice comes
    /// back through OnNotify or the SelectedAppliance parameter. Otherwise it reuses the appliance
    /// stored for this ApplianceType by an earlier LoadApplianceTool call.
    /// </summary>
    protected virtual void LoadApplianceMenu()
    {
        if(m_RecipeStep.SelectAppliance)
        {
            // Load the selection menu
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("ApplianceList", m_RecipeStep.Appliances);
			parameters.Add("ApplianceVOList", m_RecipeStep.PromoVOs);
            FlowManager.Instance.TriggerAction(APPLIANCE_MENU_ACTION, parameters);
        }
        else
        {
            if(RecipeManager.Instance.Recipe.SelectedAppliances.ContainsKey(m_RecipeStep.ApplianceType))
            {
                InitAppliance(LoadApplianceTool(RecipeManager.Instance.Recipe.SelectedAppliances[m_RecipeStep.ApplianceType]));
            }
            else
            {
                Debug.LogError("No appliance selected");
            }
        }
    }
    
    /// <summary>
    /// Registers for the Next button and hides it, hides components this step does not use, then
    /// takes the step from "STEP". Arriving with PREVIOUS_STEP resets the step so it replays from a
    /// clean state before LoadStep.
    /// </summary>
    protected virtual void OnStepViewLoaded(Dictionary<string, object> parameters)
    {
        // Observe Next Button
        if(m_NextButton != null)
        {
            m_NextButton.RegisterObserver(this);

            HideNextButton();
        }
        
        DeactivateUnusedComponentForStep();
        
        if(parameters.ContainsKey("STEP"))
        {
            m_RecipeStep = (T)parameters["STEP"];

            if(parameters.ContainsKey("STEP_NAVIGATION_KEY") &&
               (string)parameters["STEP_NAVIGATION_KEY"] == "PREVIOUS_STEP")
            {
                Reset();
            }
			
            LoadStep();
        }
        else
        {
            Debug.LogError(" Step key not found ");
        }
    }

    /// <summary>
    /// Clears items added in an earlier pass and drops persistent ingredients; it does nothing when
    /// no step is set.
    /// </summary>
    protected virtual void Reset()
    {
        if(m_RecipeStep != null)
        {
            m_RecipeStep.ClearAddedItems();
            
            DestroyPersistantIngredients();
        }
    }

    /// <summary>
    /// An item is marked for destruction on hide or on next unless the neighbouring step uses it.
    /// For example, if the next step uses this ItemID, destroyOnNext is false and the item stays;
    /// with no next step it is true.
    /// </summary>
    protected virtual void RegisterRecipeItem(RecipeItem recipeItem, Vector3 displayPosition, Vector3 displayScale, bool fromLeftSide = true, bool shouldMove = true)
    {
        bool destroyOnHide = RecipeManager.Instance.GetPreviousRecipeStep() == null ? true : !RecipeManager.Instance.GetPreviousRecipeStep().IsUsingComponent(recipeItem.ItemID);
        bool destroyOnNext = RecipeManager.Instance.GetNextRecipeStep() == null ? true : !RecipeManager.Instance.GetNextRecipeStep().IsUsingComponent(recipeItem.ItemID);
        
        recipeItem.SetupRecipeItem(displayPosition, displayScale, fromLeftSide, destroyOnHide, destroyOnNext, shouldMove);
        m_ItemPositionner.RegisterItem(recipeItem);
    }

	/// <summary>
	/// true shows the pause panel at step start, and false hides it on step change.
	/// </summary>
	protected virtual void BeginPausePanelStep(bool showPauseButton)
	{
        if(showPauseButton)
            PausePanelController.Instance.Show();
        else
            PausePanelController.Instance.Hide();

	}

    /// <summary>
    /// Items finishing their display is what opens the view.
    /// </summary>
    protected virtual void OnDisplayCompleted()
    {
        OnViewOpened();
    }
    
    /// <summary>
    /// Only a backward move resets the step, so its added items do not carry over when the player
    /// replays it.
    /// </summary>
    protected virtual void OnHideCompleted()
    {
        if(m_StepState == eStepState.GOING_TO_PREVIOUS)
        {
            Reset();
        }
        
        OnViewClosed();
    }
    
    /// <summary>
    /// Parents the hint under this view. While m_SpecialOrderHint is set, Update holds back the VO
    /// prompt; OnSpecialOrderHintHidden is called when the hint closes.
    /// </summary>
    protected virtual void DisplaySpecialOrderHint(SpecialOrder specialOrder, List<SpecialOrderRequest> requests)
    {
        m_SpecialOrderHint = null;
        
        GameObject soHint = Resources.Load(SPECIAL_ORDER_PREFAB_PATH) as GameObject;
        if(soHint != null)
        {
            GameObject specialOrderInstance = Instantiate(soHint) as GameObject;
            specialOrderInstance.transform.parent = transform;
            
            m_SpecialOrderHint = specialOrderInstance.GetComponent<SpecialOrderHint>();
            if(m_SpecialOrderHint != null)
            {
                m_SpecialOrderHint.DisplayHint(specialOrder, requests, OnSpecialOrderHintHidden);
            }   
        }
    }
    
    /// <summary>
    /// Intro VOs play only after the hint is gone, so they do not overlap it.
    /// </summary>
    protected virtual void OnSpecialOrderHintHidden(GameObject specialOrderItemObj)
    {
        if(m_SpecialOrderHint != null)
        {
            Destroy(m_SpecialOrderHint.gameObject);
            m_SpecialOrderHint = null;
        }
        
        PlayIntroVOs();
    }

    /// <summary>
    /// The tray is optional; without TrayData, m_TrayController stays null and tray calls elsewhere
    /// are skipped.
    /// </summary>
    protected virtual void LoadTray()
    {
        if(m_RecipeStep.TrayData != null)
        {
            m_TrayController = RecipeAssetsLoader.LoadAssetItem<TrayController>(m_RecipeStep.TrayData.TrayPrefabName,"Tray");
            
            InitTray();
        }
    }
    
    protected virtual void InitTray()
    {
        m_TrayController.transform.parent = transform;
    }

    /// <summary>
    /// Only records the MoreApps open state.
    /// </summary>
    protected void MoreAppsOpening()
    {
        m_MoreAppsOpened = true;
    }

    protected void MoreAppsClosed()
    {
        m_MoreAppsOpened = false;
    }

    /// <summary>
    /// Loads and parents the appliance. When the step lets the player choose and has an
    /// ApplianceType, it stores the name by type, adding or overwriting it, for steps that reuse it
    /// without a menu. The name is stored even if loading returned null.
    /// </summary>
    protected virtual ApplianceTool LoadApplianceTool(string applianceName)
    {
        ApplianceTool applianceTool = RecipeAssetsLoader.LoadAssetItem<ApplianceTool>(applianceName);
        if(applianceTool != null)
        {
            applianceTool.transform.parent = transform;
        }

        if(m_RecipeStep.SelectAppliance && !string.IsNullOrEmpty(m_RecipeStep.ApplianceType))
        {
            if(!RecipeManager.Instance.Recipe.SelectedAppliances.ContainsKey(m_RecipeStep.ApplianceType))
            {
                RecipeManager.Instance.Recipe.SelectedAppliances.Add(m_RecipeStep.ApplianceType, applianceName);
            }
            else
            {
                RecipeManager.Instance.Recipe.SelectedAppliances[m_RecipeStep.ApplianceType] = applianceName;
            }
        }

        return applianceTool;
    }
    
    /// <summary>
    /// True only when the view was loaded with "FROM" set to "MAIN_MENU".
    /// </summary>
    protected bool IsPreviousViewMainMenu()
    {
        return !string.IsNullOrEmpty(m_FromView) && m_FromView.Equals("MAIN_MENU");
    }

    /// <summary>
    /// Only the "Ingredient" step parameter is looked at; its IngredientType key is removed from
    /// RecipeManager if present.
    /// </summary>
    protected virtual void DestroyPersistantIngredients()
    {
        if(m_RecipeStep != null && m_RecipeStep.StepParameters != null)
        {
            foreach(string paramKey in m_RecipeStep.StepParameters.Keys)
            {
                if(paramKey == "Ingredient")
                {
                    string ingredientType = ((RecipeIngredient)(m_RecipeStep.StepParameters[paramKey])).IngredientType;
                    if(RecipeManager.Instance.PersistantIngredients.ContainsKey(ingredientType))
                    {
                        RecipeManager.Instance.PersistantIngredients.Remove(ingredientType);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Any recipe component missing from the current step's StepComponents is deactivated. Bowls
    /// must also be found in BowlsInRecipe, and other component types are left alone.
    /// </summary>
    protected virtual void DeactivateUnusedComponentForStep()
    {
        if(!RecipeManager.IsInstanceNull && RecipeManager.Instance.Recipe != null)
        {
            foreach( KeyValuePair<eComponentTypes, Dictionary<string, RecipeComponent>> componentsByType in RecipeManager.Instance.Recipe.Components)
            {
                foreach(KeyValuePair<string, RecipeComponent> keyValue in componentsByType.Value)
                {
                    if(!RecipeManager.Instance.GetCurrentRecipeStep().StepComponents.ContainsKey(keyValue.Key))
                    {
                        if(componentsByType.Key == eComponentTypes.BOWL && RecipeManager.Instance.BowlsInRecipe.ContainsKey(keyValue.Key))
                        {
                            RecipeManager.Instance.BowlsInRecipe[keyValue.Key].gameObject.SetActive(false);
                        }
                        else if(componentsByType.Key == eComponentTypes.DESSERT)
                        {
                            RecipeManager.Instance.GetDessert(keyValue.Key).gameObject.SetActive(false);
                        }
                        else if(componentsByType.Key == eComponentTypes.TOOL)
                        {
                            RecipeManager.Instance.GetTool(keyValue.Key).gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Runs, in list order, only the actions whose ActionTime matches the requested time.
    /// </summary>
    protected virtual void ExecuteActions(RecipeAction.eActionTime actionTime)
    {
        if(m_RecipeStep != null && m_RecipeStep.Actions != null)
        {
            foreach(RecipeAction action in m_RecipeStep.Actions)
            {
                if(action.ActionTime == actionTime)
                {
                    ExecuteAction(action);
                }
            }
        }
    }

    /// <summary>
    /// Recognises only "Copy" and "Reset"; other action types, and IDs with no RecipeItem, are
    /// ignored.
    /// </summary>
    protected virtual void ExecuteAction(RecipeAction action)
    {
        RecipeItem recipeItem = RecipeManager.Instance.GetRecipeItem(action.ItemID);
        if(recipeItem != null)
        {
            if(action.ActionType == "Copy")
            {
                recipeItem.Copy();
            }
            else if(action.ActionType == "Reset")
            {
                recipeItem.Reset();
            }
        }
    }

    /// <summary>
    /// Forwards to the listener with this view and its step; nothing happens without a listener.
    /// </summary>
    protected void SendEvent(string eventName, object parameter = null)
    {
        if(m_RecipeStepListener != null)
        {
            m_RecipeStepListener.OnRecipeStepEvent(this, m_RecipeStep, eventName, parameter);
        }
    }

    /// <summary>
    /// m_DisplayVOAnimation decides whether the VO window is created or removed for this step.
    /// </summary>
    protected virtual void SetupVOAnimation()
    {
       if(m_DisplayVOAnimation == true)
            VOController.Instance.CreateWindow(true);
        else
            VOController.Instance.RemoveWindow();
    }
    
    /// <summary>
    /// Zero stops the countdown in Update until ResumePrompt or OnStepStarted refills it.
    /// </summary>
    public virtual void PausePrompt()
    {
        m_CurrentTimeRemainingToPlayCustomVOPrompt = 0;
    }

    public virtual void ResumePrompt()
    {
        m_CurrentTimeRemainingToPlayCustomVOPrompt = m_RecipeStep.CustomVOPromptTime;
    }
    
    /// <summary>
    /// Picks one variant at random; Random.Range with ints excludes its upper bound, so with 3
    /// variants the index is 0, 1 or 2. Returns false if the key is not found.
    /// </summary>
    public virtual bool PlayCustomVO(string customVOKey)
    {
        if(m_RecipeStep.CustomVOs.ContainsKey(customVOKey))
        {
            List<VOController.sVOInfo> voInfos = m_RecipeStep.CustomVOs[customVOKey];
            
            int index = Random.Range(0, voInfos.Count);
            
            VOController.Instance.PlayVO(voInfos[index]);
            
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Plays one random variant from each group in order and skips empty groups; for groups of
    /// sizes 3 and 0, one VO is played.
    /// </summary>
    protected virtual void PlayIntroVOs()
    {
        foreach(List<VOController.sVOInfo> voInfos in m_RecipeStep.IntroVOs)
        {
            if(voInfos.Count > 0)
            {
                int index = Random.Range(0, voInfos.Count);
                
                VOController.Instance.PlayVO(voInfos[index]);
            }
        }
    }

    /// <summary>
    /// Subscribes before queueing so the end of the queue is not missed, then plays one random
    /// variant per non-empty group.
    /// </summary>
    protected virtual void PlayOutroVOs()
    {
        VOController.Instance.m_OnQueuedVOsEnded += OnOutroVOsEnded;
        
        foreach(List<VOController.sVOInfo> voInfos in m_RecipeStep.OutroVOs)
        {
            if(voInfos.Count > 0)
            {
                int index = Random.Range(0, voInfos.Count);
                
                VOController.Instance.PlayVO(voInfos[index]);
            }
        }
    }

    /// <summary>
    /// Unsubscribes first so a later queue ending does not advance again, then continues to the
    /// next step.
    /// </summary>
    protected virtual void OnOutroVOsEnded()
    {
        VOController.Instance.m_OnQueuedVOsEnded -= OnOutroVOsEnded;
        
        OnNextStep();
    }

    /// <summary>
    /// Starts the 4 s payoff with SFX; if the confetti asset does not load, the payoff ends at once
    /// so the step change still happens.
    /// </summary>
    protected virtual void PlayConfetti()
    {
        m_Confetti = RecipeAssetsLoader.LoadAssetItem<ConfettiMaker>("ConfettiMaker", "Confetti");
        if(m_Confetti != null)
        {
            m_Confetti.transform.parent = transform;

            m_Confetti.Begin();
            
			AudioManager.Instance.PlayPayoffSFX(true);
			
			m_ConfettiElapsedTime = 0;
            m_IsPlayingConfetti = true;
        }
        else
        {
            OnPayoffEnded();
        }
    }
    
    /// <summary>
    /// Stops the confetti and the Update timer, then lets the positionner carry out the forward
    /// step change.
    /// </summary>
    protected virtual void OnPayoffEnded()
    {
        if(m_Confetti != null)
        {
            m_Confetti.End();
        }
        
		m_IsPlayingConfetti = false;
		
        m_ItemPositionner.OnStepChange(true);
    }
	
	/// <summary>
	/// Activates only the setup at SceneSetupIndex and deactivates the others; null entries are
	/// skipped.
	/// </summary>
	protected virtual void LoadSceneSetups()
	{
		if(m_SceneSetups != null && m_RecipeStep != null)
		{
			for(int i = 0; i < m_SceneSetups.Length; ++i)
			{
				if(m_SceneSetups[i] != null)
				{
					m_SceneSetups[i].gameObject.SetActive( i == m_RecipeStep.SceneSetupIndex );
				}
			}
		}
	}
	
	#region VO Frame
    
	private void OnLoadStep()
	{
		LoadVOFrame();
	}
	
	/// <summary>
	/// Sets the VO window frame for this step; nothing happens without a step or a VO animation.
	/// </summary>
	protected virtual void LoadVOFrame()
	{
		
		if(m_RecipeStep != null && VOController.Instance.VOAnimation != null)
		{
			VOController.Instance.VOAnimation.SetFrame(m_RecipeStep.VOFrameIndex);
		}
	}
	#endregion
	
	#region Confetti
	/// <summary>
	/// Created by PlayConfetti and destroyed only in OnDestroy, so one instance is kept per view.
	/// </summary>
	protected ConfettiMaker m_Confetti;
	protected float m_ConfettiElapsedTime;
	/// <summary>
	/// Seconds the confetti runs before OnPayoffEnded is called from Update.
	/// </summary>
	protected const float CONFETTI_DURATION = 4f;
	protected bool m_IsPlayingConfetti = false;
	#endregion
}
