/*
 * Holds the scene transform where the anchor item container is placed.
 */
using UnityEngine;

public class AddToAnchorsSceneSetup : SceneSetup
{
    public Transform m_AnchorContainerAnchor;
}
