/*
 * Revealing tool tagged with which icing tool it is, a bag or a pen.
 */
using UnityEngine;

public class IcingTool : RevealingTool
{
    public enum eIcingTool
    {
        IcingBag = 0,
        IcingPen = 1
    }

    public eIcingTool m_IcingTool;
}
