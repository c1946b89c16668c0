using UnityEngine;
using BELLALINInitialization;

/// <summary>
/// Controler script for the blender.
/// The automatic blender either has a regular blend, or enough blend
/// </summary>
public class AutomaticBlender : BlenderBase
{
    #region Public members
    /// <summary>
    /// The blending button.
    /// </summary>
    public UIButton m_BlendingButton;
    /// <summary>
    /// Start, loop and end parts for AudioManager's looping effect. Sound only plays if the loop
    /// clip is set.
    /// </summary>
    public AudioClip m_LoopSFXStart;
    public AudioClip m_LoopSFXLoop;
    public AudioClip m_LoopSFXEnd;
    #endregion

    #region Protected members
    /// <summary>
    /// Makes sure the loop is started once per press and stopped only if it was started, so
    /// repeated down events don't stack.
    /// </summary>
    protected bool m_LoopSFXStarted = false;
    #endregion

    #region MVCS Methods
    #region Life Cycle Methods
    /// <summary>
    /// Update this instance.
    /// </summary>
	protected override void Update ()
    {
        base.Update();

        if (PauseManager.Instance.IsPaused)
        {
            return;
        }

        // While blending, blend the accelation toward 1 
        if (m_CurrentState == eState.BLENDING || m_CurrentState == eState.BLENDING_ENOUGH)
        {
            // (accelerate the appearing of the smoke)
            m_BlendingSpeed = Mathf.Lerp(m_BlendingSpeed, 1, ACCERATING_LOW_PASS_FILTER_FACTOR);
        }
	}

    /// <summary>
    /// Called when views are about to be destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_BlendingButton = null;
    }
    #endregion

    #region Methods Overrides
    /// <summary>
    /// Enables/disables appliance tool
    /// </summary>
    /// <param name="enabled">If set to <c>true</c> enables.</param>
    public override void EnableAppliance(bool enabled)
    {
        base.EnableAppliance(enabled);

        m_BlendingButton.SetEnabled(enabled);
    }

    /// <summary>
    /// Called on blending.
    /// </summary>
    protected override void OnBlend()
    {
        base.OnBlend();

        if (null != m_LoopSFXLoop)
        {
            if (!m_LoopSFXStarted)
            {
                // "AutomaticBlender" is the key that StopLoopingSFX uses later; both calls must
                // use the same key.
                AudioManager.Instance.PlayLoopingSFX("AutomaticBlender", m_LoopSFXStart, m_LoopSFXLoop, m_LoopSFXEnd);
                m_LoopSFXStarted = true;
            }
        }
    }

    /// <summary>
    /// Called when user lets go of blender.
    /// </summary>
    protected override void OnStopBlend()
    {
        base.OnStopBlend();

        if (null != m_LoopSFXLoop)
        {
            if (m_LoopSFXStarted)
            {
                AudioManager.Instance.StopLoopingSFX("AutomaticBlender");
                m_LoopSFXStarted = false;
            }
        }
    }

    /// <summary>
    /// Called when blend request is invalid.
    /// </summary>
    protected override void OnBlendFailed()
    {
        base.OnBlendFailed();

        if (null != m_LoopSFXLoop)
        {
            if (m_LoopSFXStarted)
            {
                AudioManager.Instance.StopLoopingSFX("AutomaticBlender");
                m_LoopSFXStarted = false;
            }
        }
    }
    #endregion

    #region Notifications methods observer
    /// <summary>
    /// Called when observed subject receive a change from others observers
    /// </summary>
    /// <param name="aSubject">observed subject</param>
    /// <param name="aArgs">argument sends by subject</param>
    public override void OnNotify(ISubject aSubject, object aArgs)
    {
        base.OnNotify(aSubject, aArgs);

        // Is it the blending button ?
        if (m_BlendingButton.IsDown(aSubject, aArgs))
        {
            OnBlend();
        }
        else if (m_BlendingButton.IsFired(aSubject, aArgs) ||
                 m_BlendingButton.IsCanceled(aSubject, aArgs) ||
                 m_BlendingButton.IsUp(aSubject, aArgs))
        {
            OnStopBlend();
        }
    }
    #endregion
    #endregion
}
