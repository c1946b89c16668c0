/*
 * Turns dragging of the tool's touchable object into mixing: each move takes the angle GetAngle
 * gives for the object's position and pulls the object back onto a circle of radius
 * m_MaxMixingDistance minus m_OffSetFromBorder when it strays past it. If m_MixOnMovement is set,
 * it passes the angle change, scaled by 1.5, to the mixture.
 */
using UnityEngine;

public class AutomaticMixingTool : MixingTool
{
    #region Members

    protected const float SPEED_MULTIPLIER = 1.5f;

    #endregion

    #region Methods

    protected override void OnToolTouchMoved()
    {
        float mixingAngle = GetAngle(m_TouchableObject.transform.position);

        //calculating teh delta angle
        float deltaAngle = Mathf.DeltaAngle(m_LastAngle, mixingAngle);

        //also move the mixing tool to stay under the mouse
        float convertedMixingAngle = Mathf.Deg2Rad * mixingAngle;
        Vector3 currentDirection = new Vector3(Mathf.Cos(convertedMixingAngle), Mathf.Sin(convertedMixingAngle), 0);

        Vector3 centerMixingVolume = new Vector3(m_MixtureVolume.m_Volume.position.x, m_MixtureVolume.m_Volume.position.y, transform.position.z);

        float distance = Vector3.Distance(centerMixingVolume, m_TouchableObject.transform.position);

        if (distance > m_MaxMixingDistance - m_OffSetFromBorder)
        {

            m_TouchableObject.transform.position = centerMixingVolume + (currentDirection * (m_MaxMixingDistance - m_OffSetFromBorder));
        }

        m_LastAngle = mixingAngle;

        if (m_MixOnMovement)
        {
            OnMixing(deltaAngle, m_TouchableObject.DeltaTime);
        }

        NotifyObservers(MixingToolController.eMixingEvent.Mixing);
    }

    protected override void OnMixing(float deltaAngle, float deltaTime)
    {
        // A 10-degree change over 0.02 s gives (10 × 1.5) / 0.02 = 750.
        float speed = (deltaAngle * SPEED_MULTIPLIER) / deltaTime;

        AddTotalAngle(Mathf.Abs(deltaAngle * SPEED_MULTIPLIER));

        m_Mixture.Mix(speed, deltaAngle * SPEED_MULTIPLIER, MixedRatio);
    }

    #endregion
}
