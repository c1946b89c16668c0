/*
 * Plays an Animation on a UIButton when the configured trigger happens: looping while the button
 * is held down, or once on press or once on fire. The input handlers pass each trigger that occurs
 * to StartAnimation, which plays only when the trigger matches m_ActivationMethod and nothing has
 * started yet. A stoppable coroutine resets the state after one clip length, and the held-down
 * mode is also reset on button up or fire.
 */
using System.Collections;
using UnityEngine;
using TelraTia.Extensions;

public class AnimateUIButton : UIButton
{
    public Animation	m_AnimationToPlay		 = null;
    public eAnimationPlayState m_ActivationMethod	 = eAnimationPlayState.buttonHeldDown;
    public bool			m_ResetAnimationAfterPlay = false;

    /// <summary>
    /// Cleared only by ResetAnimation, so at most one start happens between resets.
    /// </summary>
    private bool	m_AnimationStarted		= false;
    private bool	m_ButtonPressActivated	= false;
    private StoppableCoroutine	m_AnimationCoroutine	= null;

    public enum eAnimationPlayState
    {
        buttonHeldDown,
        buttonPress,
        buttonRelease,
    }
    
    // Use this for initialization
    protected override void Start () 
    {
        base.Start();
        ResetAnimation(true);
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        ResetAnimation(true);
    }
    
    public override bool OnButtonDown() 
    {
        if (base.OnButtonDown())
        {
            StartAnimation(eAnimationPlayState.buttonHeldDown);
            // Both triggers are offered on every accepted press, and StartAnimation keeps only the
            // one that equals m_ActivationMethod.
            StartAnimation(eAnimationPlayState.buttonPress);
            return true;
        }
        
        return false;
    }
    
    public override void OnButtonUp()
    {
        base.OnButtonUp();
        StopAnimation();
    }
    
    public override void OnButtonFire()
    {
        base.OnButtonFire();
        // StopAnimation runs before the release trigger, so in held-down mode the loop is reset
        // first, and in release mode the animation is started here.
        StopAnimation();
        
        StartAnimation(eAnimationPlayState.buttonRelease);
    }
    
    private void StartAnimation(eAnimationPlayState activationMethod)
    {
        if (m_AnimationToPlay != null &&
            m_AnimationStarted == false &&
            activationMethod == m_ActivationMethod &&
            m_ButtonPressActivated == false)
        {
            m_AnimationStarted = true;
            
            switch (activationMethod)
            {
            case eAnimationPlayState.buttonHeldDown:
                m_AnimationToPlay.wrapMode = WrapMode.Loop;
                break;
                
            case eAnimationPlayState.buttonPress:
                m_ButtonPressActivated = true;
                m_AnimationToPlay.wrapMode = WrapMode.Once;
                break;
                
            case eAnimationPlayState.buttonRelease:
                m_AnimationToPlay.wrapMode = WrapMode.Once;
                break;
            }
            
            // The coroutine is started before Play, and after one clip length it clears the flags
            // so the next trigger can play the animation again.
            m_AnimationCoroutine = this.StartStoppableCoroutine(WaitForAnimationEnd(m_AnimationToPlay.clip.length), true);
            
            m_AnimationToPlay.Play();
        }
    }
    
    private void StopAnimation()
    {
        // Only the held-down mode is cut short by the button; the press and release modes run
        // until their coroutine resets them.
        if (m_ActivationMethod == eAnimationPlayState.buttonHeldDown)
        {
            ResetAnimation(m_ResetAnimationAfterPlay);
        }
    }
    
    private void ResetAnimation(bool resetAnimationFrame)
    {
        m_AnimationStarted		= false;
        m_ButtonPressActivated	= false;
        
        if (m_AnimationCoroutine != null)
        {
            m_AnimationCoroutine.Stop();
            m_AnimationCoroutine = null;
        }
        
        if(m_AnimationToPlay != null)
        {
            m_AnimationToPlay.Stop();
            
            if (resetAnimationFrame == true)
            {
                // Sampling the clip at time 0 puts the object back on the first frame. Start and
                // OnDestroy always do this, while button up and the coroutine do it only when
                // m_ResetAnimationAfterPlay is set.
                m_AnimationToPlay.gameObject.SampleAnimation(m_AnimationToPlay.clip, 0.0f);
            }
        }
    }
    
    private IEnumerator WaitForAnimationEnd(float animationLength)
    {
        yield return new WaitForSeconds(animationLength);
        
        ResetAnimation(m_ResetAnimationAfterPlay);
    }
}
