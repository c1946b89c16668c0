using UnityEngine;

public class MixingHint : HintAnimationOld 
{
    private Vector3 m_StartingArrowRotation;

    protected override void Start()
    {
        if(m_ArrowObject != null)
        {
            // turn off the arrow since we dont want it to show initially
            m_ArrowObject.SetActive(false);
            // The world position is saved before moving the arrow to its local origin, so Reset
            // can put it back.
            m_StartingArrowPos = m_ArrowObject.transform.position;
            m_ArrowObject.transform.localPosition = Vector3.zero;
        }

        base.Start();
    }

    public override void HintAdjuster(float fullPercent, bool arrowRequired = true)
    {
        float tempPercent = fullPercent;

        // Clamped to at least 0.012 so the hint never drops to nothing.
        if(tempPercent < 0.012f)
            tempPercent = 0.012f;

        base.HintAdjuster(tempPercent, arrowRequired);
    }

    public override void SetDirection(RotateDirection direction)
    {
        base.SetDirection(direction);

        // Changing direction halts the animation until Reset turns it back on.
        m_StartAnimation = false;
    }

    /// <summary>
    /// Starts the animation.
    /// </summary>
    public override void StartAnimation()
    {
        // save off the arrow position since we need to reset it when we do our animation because mixing messes with it
        m_StartingArrowPos = m_ArrowObject.transform.position;

        base.StartAnimation();
    }

    /// <summary>
    /// Prepare the animation by resetting the articles
    /// </summary>
    public override void Reset()
    {
        HideItems();

        // reset rotation
        m_CenterObject.transform.localEulerAngles = Vector3.zero;
        
        if(m_ArrowObject != null)
            m_ArrowObject.transform.position = m_StartingArrowPos;

        m_Angle = 0;
        m_StartAnimation = true;

        // Next idle prompt is due three seconds after reset.
        m_NextInactivityPrompt = Time.time + 3f;
    }

    protected override void OnAnimationComplete()
    {
        SetDirection(RotateDirection.RIGHT);
        // Each completed animation restarts rightward from a clean state.
        Reset();
    }
}
