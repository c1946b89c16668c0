/*
 * Improved oven variant that replaces its base tuning with its own thresholds and tap speeds,
 * plays a shared looping fire sound while active, and turns a failed bake into an explosion
 * animation. On failure, End plays the explosion, tints the smoke and mold, and shows the fail
 * sprite. It hands off to the base End only when the explosion's completion callback fires. Reset
 * restores the fire loop and the colors.
 */
using UnityEngine;

public class MivilinImprovedOven : ImprovedOven
{
    protected const float MIVILIN_TEMPERATURE_SPEEDUP_PER_TAP = 0.17f;
    protected const float MIVILIN_TEMPERATURE_SPEEDDOWN_PER_UPDATE = 0.17f;
    protected const float MIVILIN_TIME_TO_WIN_OR_FAIL = 0.7f;
    protected const float MIVILIN_OK_STATE_START = 0.6f;
    protected const float MIVILIN_FAIL_STATE_START = 0.91f;
    protected const float MIVILIN_BELLOW_ANIMATION_MULTIPLIER = 6.0f;
    protected const string FAILURE_EXPLOSION_ANIMATION = "Explosion";
    protected const float COLOR_CHANGE_TIME = 1.0f;

    public GameObject[] m_AnimationToHide;

    public float m_EventTime;
    
    public LandanoAnimatedSprite m_FailureExplosionAnimation;
    public Color m_FailureSmokeColor;
    public Color m_FailureCookedItemColor;
    public LandanoSprite m_FailSprite;

    public AudioClip m_FireSFX;

    protected override void Start()
    {
        base.Start();
        // Assigned after base.Start so these values replace whatever the base set up there.
        m_OkStateStart = MIVILIN_OK_STATE_START;
        m_FailStateStart = MIVILIN_FAIL_STATE_START;
        m_TimeToWinOrFail = MIVILIN_TIME_TO_WIN_OR_FAIL;
        m_TemperatureSpeedUpPerTap = MIVILIN_TEMPERATURE_SPEEDUP_PER_TAP;
        m_TemperatureSpeedDownPerUpdate = MIVILIN_TEMPERATURE_SPEEDDOWN_PER_UPDATE;
        m_BellowAnimationMultiplier = MIVILIN_BELLOW_ANIMATION_MULTIPLIER;

        if(m_FailureExplosionAnimation != null)
        {
            m_FailureExplosionAnimation.gameObject.SetActive(false);
        }

        // m_AnimationToHide must be assigned, even if empty, or this loop throws.
        for(int i = 0; i < m_AnimationToHide.Length; ++i)
        {
            m_AnimationToHide[i].SetActive(false);
        }

        // The loop is keyed "FireAmbience" and only started when that key is not already playing,
        // so several ovens share one loop.
        if(m_FireSFX != null && !AudioManager.Instance.IsLoopingSFXPlaying("FireAmbience"))
        {
            AudioManager.Instance.PlayLoopingSFX("FireAmbience", m_FireSFX, AudioManager.Instance.SFXVolume, true);
        }
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();

        // IsInstanceNull is tested first so Instance is not touched when the manager is absent.
        if (!AudioManager.IsInstanceNull && AudioManager.Instance.IsLoopingSFXPlaying("FireAmbience"))
        {
            AudioManager.Instance.StopLoopingSFX("FireAmbience", false);
        }

		m_AnimationToHide = null;
	}
	
    public override void Init(RecipeItem dessert)
    {
        base.Init(dessert);
        AddBellowEvent(m_EventTime);
    }

    public override void End(bool success)
    {
        // The fire loop stops for either outcome; Reset starts it again.
        if(AudioManager.Instance.IsLoopingSFXPlaying("FireAmbience"))
        {
            AudioManager.Instance.StopLoopingSFX("FireAmbience", false);
        }

        if(!success)
        {
            if(m_FailureExplosionAnimation != null)
            {
                // If the explosion is already playing, this call does nothing, and the pending
                // callback alone finishes the failed bake.
                if(!m_FailureExplosionAnimation.IsPlaying)
                {
                    m_FailureExplosionAnimation.gameObject.SetActive(true);
                    // The handler subscribes for each failure and unsubscribes itself in
                    // FailureAnimationCompleted, so each explosion finishes the bake once.
                    m_FailureExplosionAnimation.m_AnimationCompleteDelegate += FailureAnimationCompleted;
                    m_FailureExplosionAnimation.Play(FAILURE_EXPLOSION_ANIMATION, false);

                    m_OvenSmoke.SetColor(m_FailureSmokeColor, COLOR_CHANGE_TIME);

                    MoldInOven moldInOven = m_Dessert.GetComponent<MoldInOven>();
                    if(moldInOven != null)
                    {
                        moldInOven.SetColor(m_FailureCookedItemColor, COLOR_CHANGE_TIME);
                    }

                    if(m_FailSprite != null)
                    {
                        m_FailSprite.renderer.enabled = true;
                    }
                }
            }
            else
            {
                // Without an explosion animation, a failure ends at once through the base.
                base.End(success);
            }
        }
        else
        {
            base.End(success);
        }

    }

    public override void Reset()
    {
        base.Reset();

        if(m_FireSFX != null && !AudioManager.Instance.IsLoopingSFXPlaying("FireAmbience"))
        {
            AudioManager.Instance.PlayLoopingSFX("FireAmbience", m_FireSFX, AudioManager.Instance.SFXVolume, true);
        }

        m_OvenSmoke.ResetColor();

        MoldInOven moldInOven = m_Dessert.GetComponent<MoldInOven>();

        if(moldInOven != null)
        {
            moldInOven.ResetColor();
        }

        if(m_FailSprite != null)
        {
            m_FailSprite.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Hides the explosion, drops its own subscription, and completes the failed bake through the
    /// base End, skipping this override's fire and explosion handling.
    /// </summary>
    private void FailureAnimationCompleted(LandanoAnimatedSprite animatedSprite, int clipID)
    {
        animatedSprite.gameObject.SetActive(false);
        animatedSprite.m_AnimationCompleteDelegate -= FailureAnimationCompleted;

        base.End(false);
    }
}
