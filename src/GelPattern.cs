/*
 * Exposes a single Transform, m_ApplianceStartAnchor, for other components.
 */
using UnityEngine;

public class GelPattern : MonoBehaviour
{
	public Transform m_ApplianceStartAnchor;
}
