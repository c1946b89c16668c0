/*
 * Scene anchors for the tool, appliance buttons and recipe items.
 */
using UnityEngine;

public class RevealingSceneSetup : SceneSetup
{
	public Transform m_ToolAnchor;
	public BoxCollider m_ApplianceButtonsAnchor;
    public Transform m_RecipeItemAnchor;
}
