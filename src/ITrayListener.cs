/// <summary>
/// Told by a TrayController of the touches on its items.
/// </summary>
public interface ITrayListener
{
	/// <summary>
	/// An item was tapped.
	/// </summary>
	void OnItemTouchTap(ItemContainer itemContainer);

	/// <summary>
	/// An item started being dragged out of the tray.
	/// </summary>
	void OnItemTouchDrag(ItemContainer itemContainer);

	/// <summary>
	/// A dragged item was dropped; the container is still where it was dropped.
	/// </summary>
	void OnItemTouchDrop(ItemContainer itemContainer);
}
