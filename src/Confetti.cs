/*
 * Per-piece motion state for a confetti object; ConfettiMaker sets these velocities on spawn and
 * applies them each frame, while the class itself moves nothing.
 */
using UnityEngine;

public class Confetti : MonoBehaviour {    
    public bool m_UseRotation = true;
    
    private float m_RotationVelocity;
    private Vector3 m_PositionVelocity;
    
    public float RotationVelocity {
        get {
            return m_RotationVelocity;
        }
        set {
            m_RotationVelocity = value;
        }
    }
    
    public Vector3 PositionVelocity {
        get {
            return m_PositionVelocity;
        }
        set {
            m_PositionVelocity = value;
        }
    }
}
