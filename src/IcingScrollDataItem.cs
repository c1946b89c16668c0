/*
 * Scroll list entry for an icing colour, carrying the inner and outline colours used to paint.
 */
using UnityEngine;

public class IcingScrollDataItem : DraggableScrollDataItem
{
    public Color m_InlineColor;
    public Color m_OutlineColor;
}
