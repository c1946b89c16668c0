/// <summary>
/// A scroll list entry that can be dragged out of its list: its ScrollItemController gives it a
/// DraggableItemContainer.
/// </summary>
public class DraggableScrollDataItem : ScrollDataItem
{
}
