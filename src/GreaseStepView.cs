/*
 * Revealing step view for greasing. Items are tagged GreaseObject, the step's canvases are handed
 * to the grease tool when the step starts and painting uses plain white. When revealing completes,
 * the canvases are cleared to white before the step moves on.
 */
using FullInspector;
using UnityEngine;

public class GreaseStepView : GreaseStepView<GreaseRecipeStep>
{
}

public class GreaseStepView<T> : RevealingStepView<T>
    where T : RevealingRecipeStep
{
    protected override void Start()
    {
        base.Start();

        m_ItemTag = "GreaseObject";
    }

    protected override void OnStepStarted()
    {
        base.OnStepStarted();

        GreaseTool butter = m_RevealingTool as GreaseTool;
        // m_RevealingTool must be a GreaseTool, since a failed cast leaves butter null.
        butter.Canvas = m_Canvas;
    }

    protected override void LoadAndPlaceButtons()
    {
        // We are not doing any place buttons for this step.
    }

    protected override void OnItemDisplayStarted()
    {
        base.OnItemDisplayStarted();

        foreach (RevealingCanvas canvas in m_Canvas)
        {
            canvas.SetColors(Color.white, Color.white);
        }
    }

    protected override void OnRevealingCompleted()
    {
        foreach (RevealingCanvas canvas in m_Canvas)
        {
            canvas.Clear(Color.white);
        }

        // Notify all observers & move to next step
        OnNextStep();
    }
}
