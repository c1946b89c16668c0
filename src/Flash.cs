/*
 * Fades a renderer's colour alpha from 0 to 1 over the flash-in time, then back to 0 over the
 * flash-out time, stepped frame by frame in Update. Play starts the cycle and stores two optional
 * callbacks: one fires at full opacity and the other when the fade-out ends. Stop cancels both
 * callbacks and disables the renderer. A phase is running only while the timer is positive.
 */
using UnityEngine;

/// <summary>
/// Class: Flash
/// </summary>
public class Flash : MonoBehaviour 
{
    #region Members

    // Flashes are shared between manual and automatic blender
    public Renderer m_FlashAsset;
    /// <summary>
    /// The defaults come from the constants below and can be changed on each instance.
    /// </summary>
    public float m_TimeFlashIn = TIME_FLASH_IN;
    public float m_TimeFlashOut = TIME_FLASH_OUT;

    protected const float TIME_FLASH_IN = 0.5f;
    protected const float TIME_FLASH_OUT = 1.0f;

    protected OnStateCompleted m_OnFlashInCompleted;
    protected OnStateCompleted m_OnFlashOutCompleted;

    protected float m_Timer = 0;
    protected eState m_CurrentState = eState.IDLE;

    #endregion
    
	#region Monobehaviour

    protected virtual void OnDestroy()
    {
        // clean internal references
        m_FlashAsset = null;
        m_OnFlashInCompleted = null;
        m_OnFlashOutCompleted = null;
    }

    protected virtual void Update()
    {
        if (m_Timer > 0)
        {
            m_Timer -= Time.deltaTime;

            if (m_Timer <= 0)
            {
                if (m_CurrentState == eState.FLASH_IN)
                {
                    OnFlashInCompleted();
                }
                else if (m_CurrentState == eState.FLASH_OUT)
                {
                    OnFlashOutCompleted();
                }
            }
            else
            {
                if (m_CurrentState == eState.FLASH_IN)
                {
                    // Example: with a 0.5 s fade-in and 0.2 s left, alpha is 1 - 0.4 = 0.6, and it
                    // rises as the timer falls.
                    SetAlpha(1f - (m_Timer / m_TimeFlashIn));
                }
                else if (m_CurrentState == eState.FLASH_OUT)
                {
                    // The fade-out uses the remaining fraction directly: 0.25 s left of 1 s gives
                    // alpha 0.25.
                    SetAlpha(m_Timer / m_TimeFlashOut);
                }
            }
        }
    }

	#endregion
	
	#region Public functions

    public delegate void OnStateCompleted();
    
	public virtual void Play(OnStateCompleted onFlashInComplete = null, OnStateCompleted onFlashOutComplete = null)
	{
		m_Timer = m_TimeFlashIn;
		m_CurrentState = eState.FLASH_IN;
        // Starting again from alpha 0 also restarts a flash that is already running.
        SetAlpha(0f);

		if (m_FlashAsset != null)
        { 
            m_FlashAsset.enabled = true;
        }

        m_OnFlashInCompleted = onFlashInComplete;
        m_OnFlashOutCompleted = onFlashOutComplete;
	}
	
	public virtual void Stop()
	{
		// A zero timer keeps Update idle until Play runs again.
		m_Timer = 0;
		m_CurrentState = eState.IDLE;
		
		if (m_FlashAsset != null)
        {
            m_FlashAsset.enabled = false;
        }

        m_OnFlashInCompleted = null;
        m_OnFlashOutCompleted = null;
    }
    #endregion

    #region Protected functions

    protected virtual void SetAlpha(float alpha)
    {
		// A material without a _Color property is left unchanged.
		if(m_FlashAsset != null && m_FlashAsset.material != null && m_FlashAsset.material.HasProperty("_Color"))
		{
			m_FlashAsset.material.color = new Color(m_FlashAsset.material.color.r, m_FlashAsset.material.color.g, m_FlashAsset.material.color.b, alpha);
		}
   }
    
    protected virtual void OnFlashInCompleted()
    {
        SetAlpha(1f);
        // The state switches to fade-out before the callback runs, so the callback sees the flash
        // already fading.
        m_CurrentState = eState.FLASH_OUT;
        m_Timer = m_TimeFlashOut;

        
        // Cleared before the call so it fires once and a Play made inside the callback keeps its
        // new fade-in callback.
        OnStateCompleted onFlashInCompleted = m_OnFlashInCompleted;
        m_OnFlashInCompleted = null;

        if (onFlashInCompleted != null)
        {
            onFlashInCompleted();
        }
    }
    
    protected virtual void OnFlashOutCompleted()
    {
        SetAlpha(0f);

        m_CurrentState = eState.IDLE;
        
        // The state is IDLE before this callback runs, so the callback can call Play again.
        OnStateCompleted onFlashOutCompleted = m_OnFlashOutCompleted;
        m_OnFlashOutCompleted = null;

        if (onFlashOutCompleted != null)
        {
            onFlashOutCompleted();
        }
    }

    #endregion

    #region Enum

    public enum eState
    { 
        IDLE,
        FLASH_IN,
        FLASH_OUT
    }

    #endregion
}
