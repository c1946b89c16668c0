/*
 * Scene setup exposing an anchor transform for the dessert.
 */
using UnityEngine;

public class PayoffSceneSetup : SceneSetup {
    public Transform m_DessertAnchor;
}
