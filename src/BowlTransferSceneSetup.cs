using UnityEngine;

/// <summary>
/// Serialize data related to a BowlTransferSceneSetup.
/// </summary>
public class BowlTransferSceneSetup : SceneSetup
{
    /// <summary>
    /// Scene positions where the source and destination bowls rest.
    /// </summary>
    public Transform m_BowlFromAnchor;
    public Transform m_BowlToAnchor;
}
