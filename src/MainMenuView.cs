/// <summary>
/// The main menu, opened by GO_TO_MAIN_MENU: the recipe carousel (MainMenuItemManager) and the special order
/// book, which its prefab holds.
/// </summary>
public class MainMenuView : View
{
	/// <summary>
	/// A locked recipe was tapped and the store opens over the menu: the menu's buttons are forced back up,
	/// without firing, so the tapped card does not stay pressed.
	/// </summary>
	public void SetLockedItemClicked(bool clicked)
	{
		if (!clicked)
		{
			return;
		}

		foreach (UIButton button in GetComponentsInChildren<UIButton>())
		{
			button.CancelButton();
		}
	}
}
