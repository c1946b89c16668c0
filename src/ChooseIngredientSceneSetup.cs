using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The specific elements for this scene
/// </summary>
public class ChooseIngredientSceneSetup : SceneSetup
{
    /// <summary>
    /// Indexed like the ingredient objects, so there must be at least as many anchors as
    /// ingredients.
    /// </summary>
    public List<Transform> m_IngredientAnchors;
    public Transform m_BowlAnchor;
}
