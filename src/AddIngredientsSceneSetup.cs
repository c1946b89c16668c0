/*
 * Scene references for the ingredient anchor, positioner and bowl anchor.
 */
using UnityEngine;

public class AddIngredientsSceneSetup : SceneSetup
{
    public Transform m_IngredientAnchor;
    public IngredientPositioner m_IngredientPositioner;

    public Transform m_BowlAnchor;
    public bool m_SlideBowlInOut = true;
}
