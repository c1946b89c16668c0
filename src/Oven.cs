using UnityEngine;

/// <summary>
/// The temperature ratio stays within 0 to 1. Each tap adds m_TemperatureSpeedUpPerTap, and it
/// cools by m_TemperatureSpeedDownPerUpdate per second. Holding it in [0.5, 0.74) for 0.7 seconds
/// succeeds. Staying at 0.74 or above for 0.7 seconds, or reaching 1, fails.
/// </summary>
public class Oven : ApplianceTool
{
	/// <summary>
	/// Events sent by the oven.
	/// </summary>
	public enum eOvenAction
	{
		TAP,
	}
	
	/// <summary>
	/// Describes the states of the oven.
	/// <para> The NORMAL state is the state where the player has not heated up the oven (did not tap) or just reset the tool. </para>
	/// <para> The OK state is the state where the oven is heated just nicely for success; the temperature icon is yellow. </para>
	/// <para> The SUCCESS state is the state after the oven has been in OK state for a while, meaning that the dessert is considered baked. </para>
	/// <para> The GOING_OVER state is the state where the oven temperature is a bit over OK state, but the player can still reverse the temperature level. </para>
	/// <para> The OVER state is the state where the oven temperature has reached its maximum and thus burns food baked through it (FAIL). </para>
	/// <para> The WAITING_FOR_RESET state is the state where the oven waits for the tool to reset (oven tool that's minis) after an OVER state. </para>
	/// <para> The FINISHED state is the state where the oven has finished all its animations, but is unable to change steps. </para>
	/// <para> The CHANGE_STEP state is the state where the oven has finished everything, including transition from this step view to the next one.</para>
	/// </summary>
	public enum eState
	{
		NORMAL,
		OK,
		SUCCESS,
		GOING_OVER,
		OVER,
		WAITING_FOR_RESET,
		FINISHED,
		CHANGE_STEP
	}
	
	#region Constants
	
	protected const float TEMPERATURE_SPEEDUP_PER_TAP = 0.1f;
	protected const float TEMPERATURE_SPEEDDOWN_PER_UPDATE = 0.17f;
	protected const float OK_STATE_START = 0.5f;
	protected const float FAIL_STATE_START = 0.74f;
	
	/// <summary>
	/// Speed of the temperature inside the oven when it speeds up the heat per tap.
	/// </summary>
	protected float m_TemperatureSpeedUpPerTap = TEMPERATURE_SPEEDUP_PER_TAP;
	
	/// <summary>
	/// Speed of the temperature inside the oven when it slows down the heat per update.
	/// </summary>
	protected float m_TemperatureSpeedDownPerUpdate = TEMPERATURE_SPEEDDOWN_PER_UPDATE;
	
	/// <summary>
	/// Time in second the temperature must be in either OK or GOING_OVER state before the oven can confirm success or fail respectively.
	/// </summary>
	protected float m_TimeToWinOrFail = TIME_TO_WIN_OR_FAIL;
	
	/// <summary>
	/// Threshold where the oven is in OK state.
	/// </summary>
	protected float m_OkStateStart = OK_STATE_START;
	
	/// <summary>
	/// Threshold where the oven is in GOING_OVER state.
	/// </summary>
	protected float m_FailStateStart = FAIL_STATE_START;
	
	/// <summary>
	/// Minimum alpha of the filter texture. Used to keep track so it doesn't overlap and cover the whole dessert.
	/// </summary>
	protected const float MIN_FILTER_ALPHA = .3f;
	
	/// <summary>
	/// Minimum alpha of the smoke texture. Used for the same reason with MIN_FILTER_ALPHA.
	/// </summary>
	protected const float MIN_SMOKE_ALPHA = .15f;
	
	/// <summary>
	/// Success reaction vo path.
	/// </summary>
	protected const string SUCCESS_VO_REACTION_PATH = "General/Reactions/SSCSS_React_Reaction02";
	
	/// <summary>
	/// Name suffix for the mini (oven) checkmark sound.
	/// </summary>
	protected const string CHECKMARK_SUFFIX = "Freezer";
	
	/// <summary>
	/// Mini (oven) checkmark sound when the oven is in OK state.
	/// </summary>
	protected const string MINI_CHECKMARK_DING_SFX = "SSCSS_IG_SFX_Freezerding";
	
	/// <summary>
	/// Bellow animation's name.
	/// </summary>
	protected const string BELLOW_ANIMATION_NAME = "play";
	
	protected const float BELLOW_ANIMATION_MULTIPLIER = 4f;
	
	/// <summary>
	/// Multiplier for the bellow animation's speed.
	/// </summary>
	protected float m_BellowAnimationMultiplier = BELLOW_ANIMATION_MULTIPLIER;
	
	/// <summary>
	/// Time when the oven is both in OK and GOING_OVER states for the oven to consider the step to be a success or fail respectively.
	/// </summary>
	protected const float TIME_TO_WIN_OR_FAIL = .7f;
	
	#endregion // Constants
	
	#region Prefab variables
	
	public Collider m_DessertSpace;
	
	/// <summary>
	/// Tool used to fan the oven's fire.
	/// </summary>
	public UIButton m_Tool;
	
	/// <summary>
	/// Transform that holds top transform of the meter.
	/// </summary>
	public Transform m_MeterTop;
	
	/// <summary>
	/// Transform that holds bottom transform of the meter.
	/// </summary>
	public Transform m_MeterBottom;
	
	/// <summary>
	/// Shader is attached to this renderer for the mask of the temperature icon.
	/// </summary>
	public MeshRenderer m_FrontRenderer;
	
	/// <summary>
	/// Mini checkmark.
	/// </summary>
	public MeshRenderer m_MiniCheckmark_On;
	
	/// <summary>
	/// Transform where the dessert will be anchored.
	/// </summary>
	public Transform m_DessertAnchor;

	/// <summary>
	/// Animation of the bellow tool.
	/// </summary>
	public Animation m_BellowAnimation;
	
	/// <summary>
	/// Constant particle system for the fire of the oven.
	/// </summary>
	public ParticleSystem m_ParticleSystem;
	
	/// <summary>
	/// An additional particle system for the fire when the tool is tapped.
	/// </summary>
	public ParticleSystem m_BurstParticleSystem;
	
	/// <summary>
	/// Filter texture the covers the fire.
	/// </summary>
	public BudgeSprite m_Filter;
	
	/// <summary>
	/// Smoke above the fire.
	/// </summary>
	public OvenSmoke m_OvenSmoke;
	
	/// <summary>
	/// SFX for when the oven heats up faster as fast as the bellow is tapped.
	/// </summary>
	public AudioClip m_SpeedUpSFX;
	
	/// <summary>
	/// SFX for when the oven heats down at a constant speed.
	/// </summary>
	public AudioClip m_SpeedDownSFX;
	
	/// <summary>
	/// SFX for when the oven fails.
	/// </summary>
	public AudioClip m_FailSFX;
	
	/// <summary>
	/// Clock beat sound when the oven is heated enough for the OK state.
	/// </summary>
	public AudioClip m_TimerLoopSFX;

	#endregion // Prefab variables
	
	#region Others private properties
	protected RecipeItem m_Dessert;
	protected eState m_State;
	protected float m_CurrentTemperatureRatio;
	protected float m_CurrentTimeInOKState;
	protected float m_CurrentTimeInFailState;
	protected float m_BellowAnimationCurrentTime;
	protected bool m_IsTapped;
	protected bool m_IsAnimationPlaying;
	protected bool m_EndCalled;
	protected bool m_SpeedUpSFXIsPlaying;
	protected bool m_FailSFXPlayed;
	protected bool m_BellowEventAdded;
	
	protected bool m_IsCheckmarkDisappeared;
	protected bool m_IsReactionVOCompleted;
	
	protected bool m_MiniCheckmarkDingSFXPlayed;
	
	private float m_TopBottomDifference;
	private bool m_InitCalled;
	private eState m_InternalState;
	#endregion
	
	#region MonoBehaviour Functions
	
	protected override void Start ()
	{
		base.Start();
		// Scales the bellows clip speed; done in Start only, so it is applied once per instance.
		m_BellowAnimation[BELLOW_ANIMATION_NAME].speed *= m_BellowAnimationMultiplier;
		
		m_TopBottomDifference = m_MeterTop.position.y - m_MeterBottom.position.y;
		// Both shader bounds start at the meter bottom, so the meter shows empty until UpdateMask
		// raises the top.
		m_FrontRenderer.material.SetFloat("_PositionTop", m_MeterBottom.position.y);
		m_FrontRenderer.material.SetFloat("_PositionBottom", m_MeterBottom.position.y);
		
		// The tool is tappable at start only if Init already ran before Start.
		if(m_InitCalled)
		{
			m_Tool.m_IsEnabled = true;
		}
		else
		{
			m_Tool.m_IsEnabled = false;
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_Tool = null;
	}
	
	/// <summary>
	/// Updates the oven state.
	/// </summary>
	protected virtual void Update()
	{
		if(PauseManager.Instance.IsPaused)
		{
			return;
		}
		
		switch(m_State)
		{
			case eState.NORMAL:
			case eState.OK:
			case eState.GOING_OVER:
				//Play Timer SFX
				if (!m_IsAnimationPlaying)
				{
					// Stop playing the OK state sound since the oven is not tapped and counts as NORMAL oven state from now on.
					if (m_TimerLoopSFX!=null && AudioManager.Instance.IsLoopingSFXPlaying(m_TimerLoopSFX.name))
					{
						AudioManager.Instance.StopLoopingSFX(m_TimerLoopSFX.name);
					}
				}
				else
				{
					if (!m_BellowAnimation.isPlaying)
					{
						m_IsAnimationPlaying = false;
					}
					if (m_IsAnimationPlaying && m_TimerLoopSFX!=null && !AudioManager.Instance.IsLoopingSFXPlaying(m_TimerLoopSFX.name))
					{
						AudioManager.Instance.PlayLoopingSFX(m_TimerLoopSFX.name, m_TimerLoopSFX);
					}
				}
			
				UpdateMask();
				SetMiniCheckMarkOnAlpha();
				// Order matters. UpdateState sets the band, UpdateTimer may then override it to
				// SUCCESS or OVER, and SpeedDown cools last, so the next frame reads the cooled
				// value.
				UpdateState();
				UpdateTimer();
				UpdateMoldRising();
				// Called every frames to slow down the oven.
				SpeedDown();
				break;
			case eState.OVER:
				StopTimerAndCoolingSounds();
				// End(false) switches to WAITING_FOR_RESET, so this branch runs for a single
				// frame. That state does nothing until Reset.
				End(false);
				UpdateMask();
				break;
			case eState.SUCCESS:
				
				// Moved to FINISHED at once, so the checkmark and reaction VO start only once.
				m_State = eState.FINISHED;
				StopTimerAndCoolingSounds();

				VOController.Instance.StopVO();

				// Start a reaction VO and check mark.
				AudioManager.Instance.PlayVOSFXWithCallback(SUCCESS_VO_REACTION_PATH, OnVoReactionCompleted);
				BakingCommonFunctions.Instance.ShowCheckmark(Vector3.zero, OnCheckmarkDisappeared, CHECKMARK_SUFFIX);
				break;
			case eState.FINISHED:
				UpdateFinishedState();
				break;
			case eState.CHANGE_STEP:
				// m_EndCalled keeps End(true) to one call; otherwise success would be sent every
				// frame.
				if(!m_EndCalled)
				{
					m_EndCalled = true;
					End(true);
				}
				break;
		}
		
		// Observers hear a state once, when a frame ends in a state different from the last one
		// sent.
		if(m_InternalState != m_State)
		{
			m_InternalState = m_State;
			NotifyObservers(m_State);
		}
	}
	#endregion
	
	#region API Functions
	
	/// <summary>
	/// Registers on the tool, and End unregisters it, so each attempt needs Init again. m_State is
	/// not touched here; Reset sets it to NORMAL.
	/// </summary>
	public virtual void Init(RecipeItem dessert)
	{
		m_InitCalled = true;
		m_Tool.RegisterObserver(this);
		m_Dessert = dessert;
		m_IsTapped = false;
		m_IsAnimationPlaying = false;
		
		m_CurrentTimeInFailState = 0;
		m_CurrentTimeInOKState = 0;
		
		if(m_MiniCheckmark_On != null)
		{
			m_MiniCheckmark_On.enabled = true;
			SetMiniCheckMarkOnAlpha();
		}
		
		m_BurstParticleSystem.Play();
		// Playing and then stopping emission keeps the system alive, so bellows events only toggle
		// emission.
		m_BurstParticleSystem.enableEmission = false;
		
		SetFilterAlpha();
	}
	
	public virtual void End(bool success)
	{
		m_Tool.UnregisterObserver(this);
		
		// Observers get true or false before the fail sound plays and the state changes.
		NotifyObservers(success);
		
		// If it is failed
		if(!m_FailSFXPlayed && !success)
		{
			// Play burnt sound.
			if(null != m_FailSFX)
			{
				AudioManager.Instance.PlaySFX(m_FailSFX);
			}
			m_FailSFXPlayed = true;
		}

		if(null != m_SpeedUpSFX)
		{
			AudioManager.Instance.StopSFX(m_SpeedUpSFX);
		}

		if(!success)
		{
			m_State = eState.WAITING_FOR_RESET;
		}
	}
	
	/// <summary>
	/// Stops the OK state's clock loop and the (oven) SpeedDown sound once the oven has succeeded
	/// or failed, since the temperature is put on hold until the next step or the reset.
	/// </summary>
	protected void StopTimerAndCoolingSounds()
	{
		if (m_TimerLoopSFX!=null && AudioManager.Instance.IsLoopingSFXPlaying(m_TimerLoopSFX.name))
		{
			AudioManager.Instance.StopLoopingSFX(m_TimerLoopSFX.name);
		}
		if (m_SpeedDownSFX!=null && AudioManager.Instance.IsSFXPlaying(m_SpeedDownSFX))
		{
			AudioManager.Instance.StopSFX(m_SpeedDownSFX);
		}
	}
	
	/// <summary>
	/// Adds an animation event at eventTime on the bellow clip, calling OnEvent on this observer.
	/// The step's Reset calls Init again, so the listener and clip event are added once only.
	/// </summary>
	protected void AddBellowEvent(float eventTime)
	{
		if(m_BellowEventAdded)
			return;
		m_BellowEventAdded = true;
		AnimationEventListener eventListener = m_BellowAnimation.gameObject.AddComponent<AnimationEventListener>();
		eventListener.RegisterObserver(this);
		AnimationEvent animationEvent = new AnimationEvent();
		animationEvent.time = eventTime;
		animationEvent.functionName = "OnEvent";
		m_BellowAnimation.clip.AddEvent(animationEvent);
	}
	
	#endregion
	
	#region Observer methods
	
	public override void OnNotify (ISubject subject, object args)
	{
		base.OnNotify (subject, args);
	
		if(m_State != eState.SUCCESS)
		{
			if(subject is AnimationEventListener)
			{
				m_BurstParticleSystem.Play();
				m_BurstParticleSystem.time = 0;
				m_BurstParticleSystem.enableEmission = true;
			}
			else if(subject is UIButton && args is ButtonComponent.ButtonState)
			{
				if((ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.ON)
				{
					// m_IsTapped makes one press count once. An OUTSIDE, RELEASED or CANCELLED
					// state must arrive before the next tap counts.
					if(!m_IsTapped)
					{
						m_BellowAnimation.Play(BELLOW_ANIMATION_NAME);
						m_IsTapped = true;
						m_IsAnimationPlaying = true;
						NotifyObservers(eOvenAction.TAP);
						SpeedUp();
					}
				}
				
				else if((ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.OUTSIDE
					|| (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.RELEASED
					|| (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.CANCELLED)
				{
					m_IsTapped = false;
				}
			}
		}
	}
	
	#endregion // Observer methods
	
	#region Reset
	
	public override void Reset()
	{
		base.Reset();
		m_Tool.m_IsEnabled = true;
		m_InitCalled = false;
		m_EndCalled = false;
		
		m_State = eState.NORMAL;
		m_CurrentTemperatureRatio = 0;
		
		m_CurrentTimeInFailState = 0;
		m_CurrentTimeInOKState = 0;
		
		m_SpeedUpSFXIsPlaying = false;
		m_FailSFXPlayed = false;
		
		m_IsCheckmarkDisappeared = false;
		
		if(m_MiniCheckmark_On != null)
		{
			m_MiniCheckmark_On.enabled = true;
			SetMiniCheckMarkOnAlpha();
		}
		
		m_IsReactionVOCompleted = false;
		m_MiniCheckmarkDingSFXPlayed = false;

		SetFilterAlpha();
		
		//Stop bellows function
		m_BellowAnimation[BELLOW_ANIMATION_NAME].time = 0;
		m_BellowAnimation.Stop();
		m_BellowAnimationCurrentTime = 0;

		m_BurstParticleSystem.enableEmission = false;

		// Relies on m_Dessert set by an earlier Init.
		MoldInOven moldInOven = m_Dessert.GetComponent<MoldInOven>();
		if(moldInOven != null)
		{
			moldInOven.Reset();
		}
	}
	#endregion
	
	#region Speed Methods 
	
	/// <summary>
	/// Speeds up the oven's temperature up.
	/// </summary>
	protected virtual void SpeedUp()
	{	
		// Example with 0.1 per tap from cold: about five taps reach OK (0.5), eight reach
		// GOING_OVER, and ten reach 1, which is OVER.
		m_CurrentTemperatureRatio += m_TemperatureSpeedUpPerTap;
		if(m_CurrentTemperatureRatio > 1)
		{
			m_CurrentTemperatureRatio = 1;
		}
		
		SetFilterAlpha();
		SetSmokeAlpha();
		
		if(!m_SpeedUpSFXIsPlaying)
		{
			if(null != m_SpeedDownSFX)
			{
				AudioManager.Instance.StopSFX(m_SpeedDownSFX);
			}

			if(null != m_SpeedUpSFX)
			{
				AudioManager.Instance.PlaySFX(m_SpeedUpSFX);
			}
			
			m_SpeedUpSFXIsPlaying = true;
		}
	}
	
	/// <summary>
	/// Speeds up the oven's temperature down.
	/// </summary>
	protected virtual void SpeedDown()
	{
		// Cooling is per second, independent of frame rate. At 0.17 per second, falling from 0.74
		// to 0.5 takes about 1.4 seconds without taps.
		m_CurrentTemperatureRatio -= m_TemperatureSpeedDownPerUpdate * Time.deltaTime;
		if(m_CurrentTemperatureRatio < 0)
		{
			m_CurrentTemperatureRatio = 0;
		}
		
		SetFilterAlpha();
		SetSmokeAlpha();

		if(m_SpeedUpSFXIsPlaying && (null == m_SpeedUpSFX || !AudioManager.Instance.IsSFXPlaying(m_SpeedUpSFX)))
		{
			if(null != m_SpeedUpSFX)
			{
				AudioManager.Instance.StopSFX(m_SpeedUpSFX);
			}

			if(null != m_SpeedDownSFX)
			{
				AudioManager.Instance.PlaySFX(m_SpeedDownSFX);
			}
			
			m_SpeedUpSFXIsPlaying = false;
		}
		
		// Stops the cooling sound once the oven is fully cold.
		if (m_CurrentTemperatureRatio <= 0 && AudioManager.Instance.IsSFXPlaying(m_SpeedDownSFX))
		{
			AudioManager.Instance.StopSFX(m_SpeedDownSFX);
		}
	}
	
	#endregion // Temperature Methods
	
	#region Update related functions
	
	/// <summary>
	/// Updates the state.
	/// </summary>
	protected virtual void UpdateState()
	{
		if(m_CurrentTemperatureRatio >= 1)	
		{
			m_BellowAnimation.Stop();
			m_State = eState.OVER;
			m_IsTapped = false;
			m_IsAnimationPlaying = false;
			m_Tool.m_IsEnabled = false;
		}
		else if(m_CurrentTemperatureRatio >= m_FailStateStart)
		{
			m_State = eState.GOING_OVER;
		}
		else if(m_CurrentTemperatureRatio >= m_OkStateStart && m_CurrentTemperatureRatio < m_FailStateStart)
		{
			m_State = eState.OK;
			
			// The ding plays once per attempt; Reset clears the flag.
			if(!m_MiniCheckmarkDingSFXPlayed)
			{
				m_MiniCheckmarkDingSFXPlayed = true;
				AudioManager.Instance.PlaySFX(MINI_CHECKMARK_DING_SFX, false);
			}
		}
		else if(m_CurrentTemperatureRatio < m_OkStateStart)
		{
			m_State = eState.NORMAL;
		}
	}
	
	/// <summary>
	/// Updates the timer.
	/// </summary>
	protected virtual void UpdateTimer()
	{
		switch(m_State)
		{
			case eState.NORMAL:
				m_CurrentTimeInFailState -= Time.deltaTime;
				m_CurrentTimeInOKState -= Time.deltaTime;
				break;
			case eState.OK:
				m_CurrentTimeInFailState -= Time.deltaTime;
				m_CurrentTimeInOKState += Time.deltaTime;
				break;
			case eState.GOING_OVER:
				m_CurrentTimeInFailState += Time.deltaTime;
				m_CurrentTimeInOKState -= Time.deltaTime;
				break;
		}
		
		//set lower bounds
		m_CurrentTimeInFailState = m_CurrentTimeInFailState > 0 ? m_CurrentTimeInFailState : 0;
		m_CurrentTimeInOKState = m_CurrentTimeInOKState > 0 ? m_CurrentTimeInOKState : 0;
		

		// SUCCESS and OVER both disable the tool, so no tap lands during the end sequence.
		if(m_CurrentTimeInOKState >= m_TimeToWinOrFail)
		{
			m_State = eState.SUCCESS;
			m_Tool.m_IsEnabled = false;
		}
		else if(m_CurrentTimeInFailState >= m_TimeToWinOrFail)
		{
			m_State = eState.OVER;
			m_Tool.m_IsEnabled = false;
		}
	}
	
	/// <summary>
	/// Updates the mold rising animation.
	/// </summary>
	protected virtual void UpdateMoldRising()
	{
		MoldInOven moldInOven = m_Dessert.GetComponent<MoldInOven>();
		if(moldInOven != null && m_State == eState.OK)
		{
			// Rise goes from 0 to 1 as OK time nears m_TimeToWinOrFail; 0.35 s of 0.7 gives 0.5.
			moldInOven.UpdateRise(m_CurrentTimeInOKState/m_TimeToWinOrFail);
		}
	}
	
	/// <summary>
	/// Sets the filter alpha.
	/// </summary>
	protected virtual void SetFilterAlpha()
	{
		// Ranges from 0.3 when cold to 1.0 at full heat.
		float alpha = MIN_FILTER_ALPHA + .7f * m_CurrentTemperatureRatio;
		if(m_Filter != null)
		{
			Color originalColor = m_Filter.renderer.material.color;
			m_Filter.renderer.material.color = new Color(originalColor.r, originalColor.g, originalColor.b, alpha);
		}
	}
	
	/// <summary>
	/// Sets the smoke alpha.
	/// </summary>
	protected virtual void SetSmokeAlpha()
	{
		// Ranges from 0.15 when cold to 1.0 at full heat.
		float alpha = MIN_SMOKE_ALPHA + .85f * m_CurrentTemperatureRatio;
		if(m_OvenSmoke != null)
		{
			m_OvenSmoke.SetAlpha(alpha);
		}
	}
	
	/// <summary>
	/// Sets the mini check mark on alpha.
	/// </summary>
	protected virtual void SetMiniCheckMarkOnAlpha()
	{
		if(m_MiniCheckmark_On != null)
		{
			Color originalColor = m_MiniCheckmark_On.material.color;
		 	// Follows OK progress; 0.35 s of 0.7 gives alpha 0.5.
		 	m_MiniCheckmark_On.material.color = new Color(originalColor.r, originalColor.g, originalColor.b, m_CurrentTimeInOKState/m_TimeToWinOrFail);
		}
	}
	
	/// <summary>
	/// Updates the temperature mask.
	/// </summary>
	protected virtual void UpdateMask()
	{
		// Example: bottom y 0, top y 2, ratio 0.5 puts the top at 1.
		float positionTop = m_MeterBottom.position.y + m_CurrentTemperatureRatio * m_TopBottomDifference;
		m_FrontRenderer.material.SetFloat("_PositionTop", positionTop);
	}
	#endregion // Update related functions

	#region Update State
	protected virtual void UpdateFinishedState()
	{
		// Waits for the checkmark to disappear and, when VO is enabled, for the reaction VO to
		// finish.
		if(m_IsCheckmarkDisappeared)
		{
			if(AudioManager.Instance.IsVOEnabled)
			{
				if(!m_IsReactionVOCompleted)
				{
					return;
				}
			}
			m_State = eState.CHANGE_STEP;
			// Cleared so that CHANGE_STEP calls End(true) exactly once.
			m_EndCalled = false;
		}
	}
	#endregion

	#region Private methods
	protected virtual void OnCheckmarkDisappeared()
	{
		m_IsCheckmarkDisappeared = true;
	}

	protected virtual void OnVoReactionCompleted()
	{
		m_IsReactionVOCompleted = true;
	}
	
	private void GetTopAndBottom()
	{
		Transform meter = this.transform.Find("Meter").Find("MeterVisual");
		m_MeterBottom = meter.Find("Bottom");
		m_MeterTop = meter.Find("Top");
		m_TopBottomDifference = m_MeterTop.position.y - m_MeterBottom.position.y;
	}
	#endregion
}
