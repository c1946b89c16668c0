/*
 * A UI button that carries the special order it starts; the popup sets it.
 */
using UnityEngine;

public class SpecialOrderPlayButton : UIButton
{
    public SpecialOrder m_SpecialOrder;
}
