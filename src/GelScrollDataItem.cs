/*
 * Tray entry for a gel, holding an inline and an outline colour.
 */
using UnityEngine;

public class GelScrollDataItem : DraggableScrollDataItem
{
	public Color m_InlineColor;
	public Color m_OutlineColor;
}
