/*
 * Holds the anchors whose position and scale PlaceStepView registers items at.
 */
using UnityEngine;

public class PlacingSceneSetup : SceneSetup
{
    public Transform m_DessertAnchor;
    public Transform m_PlateAnchor;
}
