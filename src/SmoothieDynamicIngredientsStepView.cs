/// <summary>
/// Smoothie step view where hiding an added ingredient unloads it. It then finishes the step if the
/// blender layer controller reports that another 70-unit layer would exceed its limit, and shows
/// the tray again otherwise.
/// </summary>
public class SmoothieDynamicIngredientsStepView : SmoothieDynamicIngredientsStepView<SmoothieDynamicIngredientsRecipeStep>
{
}

public class SmoothieDynamicIngredientsStepView<T> : AddDynamicIngredientsStepView<T>, ITrayListener where T : SmoothieDynamicIngredientsRecipeStep
{
    protected const float DEFAULT_LAYER_HEIGHT = 70.0f;

    protected override void OnIngredientHidden()
    {
        UnloadSelectedItem();

		BlenderLayerController layerController = (m_Bowl.BowlContentController as BlenderContentController).m_BlenderLayerController;
        
		if(layerController.IsExceedingOnAdd(DEFAULT_LAYER_HEIGHT))
        {
            OnStepFinish();
        }
        else
        {
            ShowTray();
        }
    }
}
