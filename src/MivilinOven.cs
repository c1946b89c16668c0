/*
 * Plain oven variant that sets its own OK and fail thresholds, plays a shared looping fire sound,
 * and turns a failed bake into an explosion. A failing End defers the base End to the explosion's
 * completion callback. Reset restarts the fire loop and clears the failure tints and sprite.
 */
using UnityEngine;

public class MivilinOven : Oven
{
    private const float MIVILIN_OK_STATE_START = 0.68f;
    private const float MIVILIN_FAIL_STATE_START = 0.91f;
    private const string FAILURE_EXPLOSION_ANIMATION = "Explosion";
    private const float COLOR_CHANGE_TIME = 1.0f;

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
        // Set after base.Start so they override the base values; only these two thresholds change,
        // and tap and cooling speeds stay as the base has them.
        m_OkStateStart = MIVILIN_OK_STATE_START;
        m_FailStateStart = MIVILIN_FAIL_STATE_START;

        if(m_FailureExplosionAnimation != null)
        {
            m_FailureExplosionAnimation.gameObject.SetActive(false);
        }

        // m_AnimationToHide must be assigned, even if empty, or this loop throws.
        for(int i = 0; i < m_AnimationToHide.Length; ++i)
        {
            m_AnimationToHide[i].SetActive(false);
        }

        // Uses the shared "FireAmbience" key, so an already playing loop is left alone rather than
        // doubled.
        if(m_FireSFX != null && !AudioManager.Instance.IsLoopingSFXPlaying("FireAmbience"))
        {
            AudioManager.Instance.PlayLoopingSFX("FireAmbience", m_FireSFX, AudioManager.Instance.SFXVolume, true);
        }
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();

        if (!AudioManager.IsInstanceNull && AudioManager.Instance.IsLoopingSFXPlaying("FireAmbience"))
        {
            AudioManager.Instance.StopLoopingSFX("FireAmbience", false);
        }

		m_AnimationToHide = null;

        if(m_FailureExplosionAnimation != null)
        {
            // Clearing the whole delegate drops any pending FailureAnimationCompleted, so the base
            // End is not called on a destroyed oven.
            m_FailureExplosionAnimation.m_AnimationCompleteDelegate = null;
        }
	}
	
    public override void Init(RecipeItem dessert)
    {
        base.Init(dessert);
        AddBellowEvent(m_EventTime);
    }

    public override void End(bool success)
    {
        if(AudioManager.Instance.IsLoopingSFXPlaying("FireAmbience"))
        {
            AudioManager.Instance.StopLoopingSFX("FireAmbience", false);
        }

        if(!success)
        {
            if(m_FailureExplosionAnimation != null)
            {
                // A second failing End while the explosion plays is ignored; the pending callback
                // finishes the bake.
                if(!m_FailureExplosionAnimation.IsPlaying)
                {
                    m_FailureExplosionAnimation.gameObject.SetActive(true);
                    m_FailureExplosionAnimation.m_AnimationCompleteDelegate += FailureAnimationCompleted;
                    m_FailureExplosionAnimation.Play(FAILURE_EXPLOSION_ANIMATION, false);

                    // The smoke and the mold in the oven fade to the failure colors over
                    // COLOR_CHANGE_TIME (1.0).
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
                // With no explosion animation, the failure goes straight to the base End.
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
        // Reset undoes the failure visuals of End: the fire loop is back on, the smoke and mold
        // colors are restored, and the fail sprite is hidden.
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
    /// Runs when the explosion clip completes. It hides the clip, unsubscribes, then calls the base
    /// End directly, skipping this class's End.
    /// </summary>
    private void FailureAnimationCompleted(LandanoAnimatedSprite animatedSprite, int clipID)
    {
        animatedSprite.gameObject.SetActive(false);
        animatedSprite.m_AnimationCompleteDelegate -= FailureAnimationCompleted;

        base.End(false);
    }
}
