using UnityEngine;

/// <summary>
/// One entry of a scroll list (a tray item, a recipe card, a special order row): its id and the object
/// displayed for it.
/// </summary>
public class ScrollDataItem : MonoBehaviour
{
	public string m_ItemId = string.Empty;
	public GameObject m_ToBeDisplayed = null;
}
