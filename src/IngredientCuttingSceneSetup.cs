/*
 * Scene setup for ingredient cutting. It holds the cutting board item and the anchors for the
 * bowl, board, tool and ingredient, all grouped under one inspector category.
 */
using FullInspector;
using FullSerializer;
using UnityEngine;

public class IngredientCuttingSceneSetup : SceneSetup
{
    [InspectorCategory("Ingredient Cutting")]
    public RecipeItem m_CuttingBoard;

    [InspectorCategory("Ingredient Cutting")]
    public Transform m_BowlAnchor = null;

    [InspectorCategory("Ingredient Cutting")]
    public Transform m_CuttingBoardAnchor = null;

    [InspectorCategory("Ingredient Cutting")]
    public Transform m_ToolAnchor = null;

    [InspectorCategory("Ingredient Cutting")]
    public Transform m_IngredientAnchor = null;
}
