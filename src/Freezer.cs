/*
 * Runs a hold-to-freeze minigame. While the thermometer button is held, a freeze ratio climbs from
 * 0 toward 1, and while it is released the ratio falls at twice that rate; the ratio drives an
 * inside animation's time and a shader mask height. Releasing with the ratio in [0.5, 0.74) wins,
 * while reaching 0.74 locks the freezer into over-freezing until release or 1, which plays an ice
 * block and ends in failure. Button states arrive through OnNotify, Update advances a state
 * machine, and End reports the outcome to observers as a bool. Init starts a round and Reset
 * prepares the next one.
 */
using UnityEngine;

public class Freezer : ApplianceTool
{
    /// <summary>
    /// A win runs NORMAL, SUCCESS, FINISHED, CHANGE_STEP; a loss runs through OVERFREEZING and
    /// OVERFROZEN to WAITING_FOR_RESET. Only Reset sets NORMAL again.
    /// </summary>
    public enum FreezerState
    {
        NORMAL,
        SUCCESS,
        OVERFREEZING,
        OVERFROZEN,             // Shows icing block appearing
        WAITING_FOR_RESET,
        FINISHED,
        CHANGE_STEP
    }

    public Collider m_DessertSpace;
    public UIButton m_Thermometer;
    public Transform m_Top;
    public Transform m_Bottom;
    public MeshRenderer m_FrontRenderer;
    public MeshRenderer m_MiniCheckmark_On;
    public Animation m_InsideAnimation;
    public Animation m_IceBlockAnimation;
    public Transform m_DessertAnchor;
    public AudioClip m_FreezeUpSFX;
    public AudioClip m_FreezeDownSFX;
    public AudioClip m_FreezeFailSFX;
    public AudioClip m_TimerLoopSFX;

    protected const string FREEZE_ANIMATION_NAME = "freeze";
    protected const string INSIDE_ANIMATION_NAME = "freeze";
    protected const float ICE_BLOCK_SCALING_SPEED = 3f;
    protected const float ICE_BLOCK_MAX_SCALE = 0.75f;
    /// <summary>
    /// Ratio gained per second of holding; from zero the OK zone at 0.5 takes 2 s, the fail zone at
    /// 0.74 takes 2.96 s and a full freeze takes 4 s.
    /// </summary>
    protected const float FREEZE_SPEED_PER_UPDATE = 0.25f;
    protected const float OK_STATE_START = 0.5f;
    protected const float FAIL_STATE_START = 0.74f;

    protected GameObject m_Dessert;
    protected FreezerState m_State;
    protected float m_FreezeSpeedPerUpdate = FREEZE_SPEED_PER_UPDATE;
    /// <summary>
    /// Freeze progress, kept between 0 and 1 by SpeedUp and SpeedDown; it drives the animation
    /// time, the mask height and the outcome.
    /// </summary>
    protected float m_CurrentFreezeRatio;
    protected bool m_IsPressing;
    protected bool m_EndCalled = false;
    protected float m_OkStateStart = OK_STATE_START;                          // value where it is considered OK to freeze
    protected float m_FailStateStart = FAIL_STATE_START;                       // value where it is considered too cold to freeze
    /// <summary>
    /// Records which of the up and down sounds was last started, so they swap once per change of
    /// direction rather than every frame.
    /// </summary>
    protected bool m_FreezeUpSFXIsPlaying = false;
    protected bool m_FreezeFailSFXPlayed = false;
    protected bool m_IsCheckmarkDisappeared;
    protected const string SUCCESS_VO_REACTION_PATH = "General/Reactions/SSCSS_React_Reaction02";
    protected bool m_IsReactionVOCompleted;

    protected const string CHECKMARK_SUFFIX = "Freezer";

    protected const string MINI_CHECKMARK_DING_SFX = "SSCSS_IG_SFX_Freezerding";
    protected bool m_MiniCheckmarkDingSFXPlayed = false;

    /// <summary>
    /// World-space height of the meter from bottom to top, cached in Start and used by UpdateMask.
    /// </summary>
    private float m_TopBottomDifference;
    /// <summary>
    /// Set by Init and cleared by Reset, so Start knows whether Init already ran.
    /// </summary>
    private bool m_InitCalled = false;

    protected override void Start()
    {
        base.Start();

        m_TopBottomDifference = m_Top.position.y - m_Bottom.position.y;
        // Both shader values start at the bottom's y; only _PositionTop moves afterwards, in
        // UpdateMask.
        m_FrontRenderer.material.SetFloat("_PositionTop", m_Bottom.position.y);
        m_FrontRenderer.material.SetFloat("_PositionBottom", m_Bottom.position.y);

        // Init can run before Start, and the thermometer is enabled here only in that case, since
        // Init itself does not enable it.
        if (m_InitCalled)
        {
            m_Thermometer.m_IsEnabled = true;
        }
        else
        {
            m_Thermometer.m_IsEnabled = false;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_Thermometer = null;
    }

    protected virtual void Update()
    {
        // Paused frames skip the whole state machine, so the ratio and the animations hold still.
        if (PauseManager.Instance.IsPaused)
        {
            return;
        }

        switch(m_State)
        {
            case FreezerState.NORMAL:
                // While the button is held the ratio climbs and the timer loop is kept playing;
                // while it is released the ratio drains and the loop is stopped.
                if(m_IsPressing)
                {
                    SpeedUp();

                    if (m_TimerLoopSFX != null && !AudioManager.Instance.IsLoopingSFXPlaying(m_TimerLoopSFX.name))
                    {
                        AudioManager.Instance.PlayLoopingSFX(m_TimerLoopSFX.name, m_TimerLoopSFX);
                    }
                }
                else
                {
                    SpeedDown();

                    if (m_TimerLoopSFX != null && AudioManager.Instance.IsLoopingSFXPlaying(m_TimerLoopSFX.name))
                    {
                        AudioManager.Instance.StopLoopingSFX(m_TimerLoopSFX.name);
                    }
                }
                UpdateAnimations();
                UpdateMask();
                break;

            // Past the fail start the ratio keeps climbing whether or not the button is held; only
            // a release in OnNotify or reaching 1 leaves this state.
            case FreezerState.OVERFREEZING:
                SpeedUp();
                UpdateAnimations();
                UpdateMask();
                break;

            case FreezerState.OVERFROZEN:
                // Waits for the ice block animation to end. End(false) moves the state to
                // WAITING_FOR_RESET, so it is called once.
                if (!m_IceBlockAnimation.isPlaying)
                {
                    End(false);
                }
                UpdateAnimations();
                UpdateMask();
                break;

            case FreezerState.SUCCESS:
                // SUCCESS lasts one frame. The state moves to FINISHED before the sounds stop and
                // the reaction VO and checkmark start, and their callbacks later let FINISHED move
                // on.
                m_State = FreezerState.FINISHED;
                
                if (m_TimerLoopSFX != null && AudioManager.Instance.IsLoopingSFXPlaying(m_TimerLoopSFX.name))
                {
                    AudioManager.Instance.StopLoopingSFX(m_TimerLoopSFX.name);
                }

                if (m_FreezeUpSFX != null && AudioManager.Instance.IsSFXPlaying(m_FreezeUpSFX))
                {
                    AudioManager.Instance.StopSFX(m_FreezeUpSFX);
                }
                VOController.Instance.StopVO();
                AudioManager.Instance.PlayVOSFXWithCallback(SUCCESS_VO_REACTION_PATH, OnVoReactionCompleted);

                BakingCommonFunctions.Instance.ShowCheckmark(Vector3.zero, OnCheckmarkDisappeared, CHECKMARK_SUFFIX);
                break;

            case FreezerState.FINISHED:
                UpdateFinishedState();
                break;

            case FreezerState.CHANGE_STEP:
                // End(true) leaves the state at CHANGE_STEP, so this flag keeps End from running
                // every frame.
                if (!m_EndCalled)
                {
                    m_EndCalled = true;
                    End(true);
                }
                break;
        }
    }

    /// <summary>
    /// Starts a round: it observes the thermometer button, stores the dessert and poses the inside
    /// animation at speed 0, so that UpdateAnimations can scrub it by hand.
    /// </summary>
    public virtual void Init(GameObject dessert)
    {
        m_InitCalled = true;
        m_Thermometer.RegisterObserver(this);
        m_Dessert = dessert;
        m_IsPressing = false;

        if(m_InsideAnimation != null)
        {
            m_InsideAnimation.gameObject.SetActive(true);
            m_InsideAnimation.Play(INSIDE_ANIMATION_NAME);
            m_InsideAnimation[INSIDE_ANIMATION_NAME].speed = 0;
        }

        if ( m_MiniCheckmark_On != null )
        {
            m_MiniCheckmark_On.enabled = false;
        }
    }

    public virtual void End(bool success)
    {
        if(m_InsideAnimation != null)
        {
            m_InsideAnimation.Stop();
        }
        m_Thermometer.UnregisterObserver(this);

        // Observers receive the outcome as a bool before any sound changes.
        NotifyObservers(success);
        // The fail sound plays at most once until Reset clears the flag.
        if ( !m_FreezeFailSFXPlayed && !success )
        {
            if (null != m_FreezeFailSFX) 
            {
                AudioManager.Instance.PlaySFX(m_FreezeFailSFX);
            }

            m_FreezeFailSFXPlayed = true;
        }

        if (null != m_FreezeUpSFX)
        {
            AudioManager.Instance.StopSFX(m_FreezeUpSFX);
        }

        // A win keeps the current state, which is CHANGE_STEP when End is called from Update.
        if (!success)
        {
            m_State = FreezerState.WAITING_FOR_RESET;
        }
    }

    public override void OnNotify ( ISubject subject, object args )
    {
        base.OnNotify(subject, args);

        // Button changes are ignored while in SUCCESS; the outcome is decided at release.
        if ( m_State != FreezerState.SUCCESS )
        {
            if ( subject is UIButton && args is ButtonComponent.ButtonState )
            {
                if ( (ButtonComponent.ButtonState) args == ButtonComponent.ButtonState.ON )
                {
                    m_IsPressing = true;
                }
                else if ( (ButtonComponent.ButtonState) args == ButtonComponent.ButtonState.CANCELLED || (ButtonComponent.ButtonState) args == ButtonComponent.ButtonState.RELEASED || (ButtonComponent.ButtonState) args == ButtonComponent.ButtonState.OUTSIDE )
                {
                    m_IsPressing = false;

                    // A release while over-freezing fails and shows the ice block. A release in
                    // the OK zone, e.g. at 0.6, wins. Below 0.5 the state stays NORMAL and the
                    // ratio drains back.
                    if ( m_State == FreezerState.OVERFREEZING )
                    {
                        m_State = FreezerState.OVERFROZEN;
                        CreateIceBlock();
                        m_Thermometer.m_IsEnabled = false;
                    }
                    else if ( m_CurrentFreezeRatio >= m_OkStateStart && m_CurrentFreezeRatio < m_FailStateStart )
                    {
                        m_State = FreezerState.SUCCESS;
                        m_Thermometer.m_IsEnabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Prepares a fresh NORMAL round: ratio at zero, thermometer enabled, sound and checkmark flags
    /// cleared, ice block hidden, and m_InitCalled cleared as well.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        m_Thermometer.m_IsEnabled = true;
        m_InitCalled = false;
        m_EndCalled = false;
        m_State = FreezerState.NORMAL;
        m_CurrentFreezeRatio = 0f;
        m_FreezeUpSFXIsPlaying = false;
        m_FreezeFailSFXPlayed = false;

        if( m_IceBlockAnimation != null )
        {
            m_IceBlockAnimation.Stop();
            m_IceBlockAnimation.gameObject.SetActive(false);
        }

        m_IsCheckmarkDisappeared = false;

        if ( m_MiniCheckmark_On != null )
        {
            m_MiniCheckmark_On.enabled = false;
        }

        m_IsReactionVOCompleted = false;
        m_MiniCheckmarkDingSFXPlayed = false;
    }

    protected virtual void SpeedUp()
    {
        // Rises at m_FreezeSpeedPerUpdate per second, e.g. 0.25 × 0.02 s = 0.005 per frame, then
        // is clamped to 1.
        m_CurrentFreezeRatio += m_FreezeSpeedPerUpdate * Time.deltaTime;

        if (m_CurrentFreezeRatio > 1)
        {
            m_CurrentFreezeRatio = 1;
        }

        // Checked from the top down. A full freeze fails at once, even while the button is held;
        // the fail zone hides the mini checkmark; the OK zone shows it and plays the ding once per
        // round.
        if(m_CurrentFreezeRatio >= 1)
        {
            m_State = FreezerState.OVERFROZEN;
            CreateIceBlock();
            m_IsPressing = false;
            m_Thermometer.m_IsEnabled = false;
        }
        else if(m_CurrentFreezeRatio >= m_FailStateStart)
        {
            m_MiniCheckmark_On.enabled = false;
            m_State = FreezerState.OVERFREEZING;
        }
        else if ( m_CurrentFreezeRatio >= m_OkStateStart && m_CurrentFreezeRatio < m_FailStateStart )
        {
            m_MiniCheckmark_On.enabled = true;

            if ( !m_MiniCheckmarkDingSFXPlayed )
            {
                m_MiniCheckmarkDingSFXPlayed = true;
                AudioManager.Instance.PlaySFX(MINI_CHECKMARK_DING_SFX, false);
            }
        }

        if (!m_FreezeUpSFXIsPlaying)
        {
            if (null != m_FreezeDownSFX)
            {
                AudioManager.Instance.StopSFX(m_FreezeDownSFX);
            }

            if (null != m_FreezeUpSFX)
            {
                AudioManager.Instance.PlaySFX(m_FreezeUpSFX);
            }
            m_FreezeUpSFXIsPlaying = true;
        }
    }

    protected virtual void SpeedDown()
    {
        // Drains at twice the rise rate, 0.5 per second, so a ratio of 0.74 empties in 1.48 s.
        m_CurrentFreezeRatio -= m_FreezeSpeedPerUpdate * 2f * Time.deltaTime;

        if (m_CurrentFreezeRatio < 0)
        {
            m_CurrentFreezeRatio = 0;
        }

        if (m_FreezeUpSFXIsPlaying)
        {
            if (null != m_FreezeUpSFX)
            {
                AudioManager.Instance.StopSFX(m_FreezeUpSFX);
            }

            if (null != m_FreezeDownSFX)
            {
                AudioManager.Instance.PlaySFX(m_FreezeDownSFX);
            }
            m_FreezeUpSFXIsPlaying = false;
        }

        // At zero the down sound is cut instead of being left to finish.
        if (m_CurrentFreezeRatio <= 0)
        {
            if (AudioManager.Instance.IsSFXPlaying(m_FreezeDownSFX))
            {
                AudioManager.Instance.StopSFX(m_FreezeDownSFX);
            }
        }
    }

    protected virtual void UpdateAnimations()
    {
        if(m_InsideAnimation != null)
        {
            // Maps the ratio onto the clip: a 2 s clip at ratio 0.5 sits at 1 s.
            m_InsideAnimation[INSIDE_ANIMATION_NAME].time = m_InsideAnimation[INSIDE_ANIMATION_NAME].length * m_CurrentFreezeRatio;
        }
    }

    protected virtual void UpdateMask()
    {
        // Raises the mask linearly from bottom to top: a bottom y of 1 and a height of 2 at ratio
        // 0.25 give 1.5.
        float position = (m_Bottom.position.y) + (m_CurrentFreezeRatio * m_TopBottomDifference);
        m_FrontRenderer.material.SetFloat("_PositionTop", position);
    }

    protected virtual void CreateIceBlock()
    {
        if(m_IceBlockAnimation != null)
        {
            m_IceBlockAnimation.gameObject.SetActive(true);
            m_IceBlockAnimation.Play("ice_block");
        }
    }
    
    /// <summary>
    /// Waits for the checkmark to disappear and, when VO is on, for the reaction VO to finish. It
    /// then moves to CHANGE_STEP with m_EndCalled cleared, so End(true) runs once.
    /// </summary>
    protected virtual void UpdateFinishedState()
    {
        if (m_IsCheckmarkDisappeared)
        {
            if (AudioManager.Instance.IsVOEnabled && !m_IsReactionVOCompleted)
            {
                return;
            }

            m_State = FreezerState.CHANGE_STEP;
            m_EndCalled = false;
        }
    }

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
        // Finds Top and Bottom under Meter/MeterVisual and recomputes the cached meter height.
        Transform meterVisual = transform.Find("Meter").Find("MeterVisual");
        m_Bottom = meterVisual.Find("Bottom");
        m_Top = meterVisual.Find("Top");

        m_TopBottomDifference = m_Top.position.y - m_Bottom.position.y;
    }
}
