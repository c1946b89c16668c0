using UnityEngine;

/// <summary>
/// A recipe card of the main menu that may be locked; its button presses a locked card with the locked
/// colour (MainMenuUIButton).
/// </summary>
public class MainMenuLockableItem : LockableItem
{
	public Color m_RecipeSpriteLockedColor = Color.gray;
}
