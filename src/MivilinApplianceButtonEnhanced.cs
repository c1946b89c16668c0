/*
 * Appliance button that plays a frame-by-frame animation chosen by appliance type, replaying it
 * with a pause between runs. Init picks the animation, and Update restarts it whenever it is idle
 * and the delay has run out.
 */
using UnityEngine;

public class MivilinApplianceButtonEnhanced : ApplianceButtonEnhanced
{
    public BudgeAnimatedSprite m_AnimationByFrame;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_AnimationByFrame != null)
        {
            m_AnimationByFrame.Stop();
            m_AnimationByFrame = null;
        }
    }

    protected override void Start()
    {
        base.Start();
        // A zero delay makes the first run start as soon as the animation is idle.
        m_DelayBetweenAnimation = 0f;
    }

    protected override void Update()
    {
        if (PauseManager.Instance.IsPaused)
        {
            return;
        }

        if (m_AnimationByFrame != null && !m_AnimationByFrame.IsPlaying)
        {
            // After each run ends, Update waits DELAY_BETWEEN_ANIMATION seconds of unpaused time
            // before the next run.
            if (m_DelayBetweenAnimation <= 0f)
            {
                m_DelayBetweenAnimation = DELAY_BETWEEN_ANIMATION;
                m_AnimationByFrame.Play(0, false);
            }
            else
            {
                m_DelayBetweenAnimation -= Time.deltaTime;
            }
        }
    }

    public override void Init(string applianceType)
    {
        m_ApplianceName = applianceType;

        if (m_AnimationsContainer != null)
        {
            foreach (Transform animation in m_AnimationsContainer)
            {
                // Matches by substring. If several children match, each is activated and only the
                // last one is kept.
                if (animation.name.Contains(applianceType))
                {
                    animation.GetChild(0).gameObject.SetActive(true);
                    m_AnimationByFrame = animation.GetChild(0).gameObject.GetComponent<BudgeAnimatedSprite>();
                }
            }
        }
    }
}
