/*
 * Shows a looping preview of the button's appliance and a small icon sheet for it. Init enables
 * the ROOT child of the one container entry whose name contains the appliance type and disables
 * the others. It keeps that entry's Animation, and sets the mini-icon sprite. Update then replays
 * the animation each time it ends, after a pause. Until Init finds a matching entry, m_Animation
 * stays null and Update does nothing.
 */
using UnityEngine;
using BELLALINInitialization;

/// <summary>
/// Appliance button that replays the animation of its appliance
/// after a delay and shows the appliance's mini icons.
/// </summary>
public class ApplianceButtonEnhanced : ApplianceButton
{
    #region Constants
    protected const float DELAY_BETWEEN_ANIMATION = 1.1f;
    protected const string ANIMATION_FIRST_CHILD = "ROOT";
    protected const string MINI_ICONS_SUFFIX = "_MiniIcons";
    #endregion

    #region Public Members
    public Transform m_AnimationsContainer;
    public Animation m_Animation;
    public LandanoSprite m_MiniIcons;
    #endregion

    #region Protected Members
    /// <summary>
    /// Countdown in seconds, since Update subtracts Time.deltaTime from it. It only runs down while
    /// the animation is idle and is reset to 1.1 at each replay, so even the first play waits 1.1
    /// s.
    /// </summary>
    protected float m_DelayBetweenAnimation = DELAY_BETWEEN_ANIMATION;
    #endregion

    #region MVCS Methods
    #region Life Cycle Methods
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_Animation != null)
        {
            m_Animation.Stop();
            m_Animation = null;
        }
    }

    protected virtual void Update()
    {
        // Animation isn't playing for whatever reason -> play it
        if (m_Animation != null && !m_Animation.isPlaying)
        {
            // At 60 fps the 1.1 s countdown passes zero after about 66 idle frames. The animation
            // then plays and the countdown restarts.
            if (m_DelayBetweenAnimation <= 0)
            {
                m_DelayBetweenAnimation = DELAY_BETWEEN_ANIMATION;
                m_Animation.Play();
            }
            else
            {
                m_DelayBetweenAnimation -= Time.deltaTime;
            }
        }
    }
    #endregion

    #region Methods
    public override void Init(string applianceType)
    {
        base.Init(applianceType);

        // Finding and turning on the animation we want. 
        if (m_AnimationsContainer != null)
        {
            // Enumerating a Transform visits only its direct children.
            foreach (Transform animation in m_AnimationsContainer)
            {
                Transform rooChild  = animation.Find(ANIMATION_FIRST_CHILD);

                // Activate object and save animation
                if (animation.name.Contains(applianceType))
                {
                    if (rooChild != null)
                    {
                        rooChild.gameObject.SetActive(true);
                    }

                    // If the matched child has no Animation component, this stores null and Update
                    // never replays anything.
                    m_Animation = animation.gameObject.GetComponent<Animation>();
                }
                // Deactivating other objects
                else if (rooChild != null)
                {
                    rooChild.gameObject.SetActive(false);
                }
            }
        }

        // Setup Mini icons
        if (m_MiniIcons != null)
        {
            // With type "X" the sprite looked up is "X_MiniIcons".
            m_MiniIcons.SpriteId = m_MiniIcons.GetSpriteIdFromName(applianceType + MINI_ICONS_SUFFIX);
        }
    }
    #endregion
    #endregion
}
