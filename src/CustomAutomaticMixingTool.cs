using UnityEngine;

/// <summary>
/// Tap-and-hold mixer: while held it spins at a fixed rate instead of following the finger's angle.
/// </summary>
public class CustomAutomaticMixingTool : AutomaticMixingTool
{
    private const string ANIMATION_TO_LOOP = "play";
    private const string ANIMATION_IDLE = "idle";
    private const float DELTA_ANGLE_MIXER_SPEED = 3000;

    public Animation m_MixerAnimation;
    public bool m_InvertedAnimation;

    public PulseHint m_PulseHint;
    private bool m_Mixing;

    protected override void Awake()
    {
        if(m_InvertedAnimation)
            m_MixerAnimation[ANIMATION_TO_LOOP].speed = -m_MixerAnimation[ANIMATION_TO_LOOP].speed;

        base.Awake();

        // Extra degrees of mixing past completion before the explosion effect, defaulting to 4320
        // (twelve turns).
        m_ExtraDegreesForExplosion = ConfigurationManager.Instance.GetFloatValue("AutomaticMixingExtraAngleForExplosion", 4320f);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_PulseHint = null;
    }
    protected override void LateUpdate()
    {
        if(PauseManager.Instance.IsPaused)
            return;

        if(m_Mixing)
        {
            // 3000 degrees per second; at 60 fps that is 50 degrees per frame.
            OnMixing(DELTA_ANGLE_MIXER_SPEED * Time.deltaTime, Time.deltaTime);
            NotifyObservers(MixingToolController.eMixingEvent.Mixing);
        }

        base.LateUpdate();
    }

    public override void EnableAppliance(bool enabled)
    {
        base.EnableAppliance(enabled);
        if(enabled && m_PulseHint != null)
        {
            m_PulseHint.gameObject.SetActive(true);
            m_PulseHint.StartPulsing(false);
        }
    }
        
    /// <summary>
    /// Callback called when a touch Tap is being triggered on the tool.
    /// </summary>
    protected override void OnToolTouchBegan()
    {
        m_MixerAnimation.Stop(ANIMATION_IDLE);
        m_MixerAnimation[ANIMATION_TO_LOOP].wrapMode = WrapMode.Loop;
        m_MixerAnimation.Play(ANIMATION_TO_LOOP);
        m_Mixing = true;

        if(m_PulseHint != null)
        {
            m_PulseHint.StopPulsing(false,false);
            m_PulseHint.gameObject.SetActive(false);
        }

        base.OnToolTouchBegan();
    }

    /// <summary>
    /// Callback called when a touch Up is being triggered on the tool.
    /// </summary>
    protected override void OnToolTouchEnded()
    {
        m_MixerAnimation.Stop(ANIMATION_TO_LOOP);
        m_MixerAnimation.Play(ANIMATION_IDLE);
        m_Mixing = false;

        // The hint returns on release only while mixing is unfinished.
        if(MixedRatio < 1f && m_PulseHint != null)
        {
            m_PulseHint.gameObject.SetActive(true);
            m_PulseHint.StartPulsing(false);
        }
        base.OnToolTouchEnded();
    }

    /// <summary>
    /// Callback called when a touch drag is being triggered on the tool.
    /// </summary>
    protected override void OnToolTouchMoved()
    {
        float angle = GetAngle(m_TouchableObject.transform.position);
        float angleInRad = Mathf.Deg2Rad * angle;
        Vector3 direction = new Vector3(Mathf.Cos(angleInRad),Mathf.Sin(angleInRad),0);

        Vector3 center = new Vector3(m_MixtureVolume.m_Volume.position.x, m_MixtureVolume.m_Volume.position.y, transform.position.z);
        float distance = Vector3.Distance(center, m_TouchableObject.transform.position);
        // Keeps the tool inside a circle of radius m_MaxMixingDistance minus the border offset
        // around the mixture centre.
        if(distance > m_MaxMixingDistance - m_OffSetFromBorder)
            m_TouchableObject.transform.position = center + direction * (m_MaxMixingDistance - m_OffSetFromBorder);

        m_LastAngle = angle;

        NotifyObservers(MixingToolController.eMixingEvent.Mixing);
    }

    /// <summary>
    /// Callback called when the tool is artificially in "Touch Up" mode.
    /// </summary>
    /// <param name="deltaTime">elapsed time between 2 frames.</param>
    protected override void OnMixing(float deltaAngle, float deltaTime)
    {
        // Degrees per second; at fixed speed this is always 3000, and a zero deltaTime would
        // divide by zero.
        float angleSec = deltaAngle / deltaTime;
        AddTotalAngle(Mathf.Abs(deltaAngle));
        m_Mixture.Mix(angleSec, deltaAngle, MixedRatio);

        // we don't want the mixer to be moving against the side of the bowl so whatever how many ingredientss
        // are in there, give it a min size
        float radius = m_Mixture.GetHighestVolumeSize();
        if(radius < MIN_MIXING_MOVEMENT_THRESHOLD)
            radius = MIN_MIXING_MOVEMENT_THRESHOLD;  // magic number based on google butter radius size

        // With the 100 minimum, the mixing radius is at least 40.
        m_MaxMixingDistance = Mathf.Clamp(radius - MAX_MIXING_MOVEMENT_THRESHOLD, 0, radius);

        if(m_MaxMixingDistance > 0 && m_Tilt)
        {
            float ratio = (m_MixtureVolume.m_Volume.position.x - m_TouchableObject.transform.position.x) / m_MaxMixingDistance;
            // Tilt grows to 20 degrees at the rim, leaning toward the centre on either side.
            float zAngle = Mathf.Lerp(0, MAX_TILTING_ANGLE, Mathf.Abs(ratio)) * (ratio < 0 ? -1 : 1);
            m_TouchableObject.transform.localEulerAngles = new Vector3(m_TouchableObject.transform.localEulerAngles.x, m_TouchableObject.transform.localEulerAngles.y, zAngle);
        }
    }
}
