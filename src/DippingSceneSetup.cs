/*
 * Anchors where the dipping step places dessert, bowl and appliance.
 */
using UnityEngine;

public class DippingSceneSetup : SceneSetup
{
  public Transform m_DessertAnchor;
  public Transform m_BowlAnchor;
  public Transform m_ApplianceAnchor;
  public bool m_MoveBowlIntoScene = true;
}
