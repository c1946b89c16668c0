/*
 * Revealing tool that holds the canvases it works on, as set by the grease step view.
 */
using UnityEngine;

public class GreaseTool : RevealingTool
{
    protected RevealingCanvas[] m_Canvas;

    public RevealingCanvas[] Canvas { get { return m_Canvas; } set { m_Canvas = value; } }
}
