/*
 * Revealing step view for icing. Items are tagged IcingObject, and picking a colour entry sets
 * both colours on every canvas and records the entry's id as the current reveal colour. Touching a
 * canvas sends ICING_START with the tool kind, bag or pen, and lifting sends ICING_STOP.
 */
using UnityEngine;
using FullInspector;
using System.Security;

public class IcingStepView : IcingStepView<IcingRecipeStep>
{
}

public class IcingStepView<T> : RevealingStepView<T>, ITrayListener
    where T: RevealingRecipeStep
{
    public const string EVENT_ICING_START = "ICING_START";
    public const string EVENT_ICING_STOP = "ICING_STOP";
    
    protected override void Start()
    {
        base.Start();

        m_ItemTag = "IcingObject";
    }

    protected override void SetCanvasColor ( ScrollDataItem scrollDataItem )
    {
        base.SetCanvasColor(scrollDataItem);

        // The selected item must be an IcingScrollDataItem for its colours to be read.
        Color innerColor = (scrollDataItem as IcingScrollDataItem).m_InlineColor;
        Color outlineColor = (scrollDataItem as IcingScrollDataItem).m_OutlineColor;

        m_CurrentRevealColor = scrollDataItem.m_ItemId;

        foreach ( RevealingCanvas canvas in m_Canvas )
        {
            canvas.SetColors(innerColor, outlineColor);
        }
    }
    protected override void OnCanvasTouched(RevealingCanvas canvas)
    {
        base.OnCanvasTouched(canvas);
        SendEvent(EVENT_ICING_START, ((IcingTool)m_RevealingTool).m_IcingTool);
    }

    protected override void OnCanvasTouchEnded(RevealingCanvas canvas)
    {
        base.OnCanvasTouchEnded(canvas);
        SendEvent(EVENT_ICING_STOP);
    }
}
