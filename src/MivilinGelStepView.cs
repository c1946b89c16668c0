/*
 * Gel step for a dessert face that adds device-specific framing, tray previews of previously
 * chosen eyes, and an eraser toggle. On load, iPhone and iPod devices move the dessert anchor for
 * the eyebrow or mouth setup, and low-end devices shrink it. SetTrayEyes then copies the eyes
 * chosen in an earlier step onto each tray item. A toggle button switches the icing canvas brush
 * and the eraseable tool between erase and draw. The canvas is picked up from its first
 * notification.
 */
using UnityEngine;
using System.Collections.Generic;

public class MivilinGelStepView : MivilinGelStepView<MivilinGelRecipeStep>
{

}

public class MivilinGelStepView<T> : GelStepView<T> where T : MivilinGelRecipeStep
{
    protected const string BUDGE_SPRITE_EYES_GAMEOBJECT_NAME = "Eyes";
    protected const int EYEBROWS_SCENESETUP_INDEX = 3;
    protected const int MOUTH_SCENESETUP_INDEX = 4;

	public UIToggleButton m_EraserButton;
	
    /// <summary>
    /// Anchor positions used only on iPhone and iPod, for the eyebrow and mouth scene setups.
    /// </summary>
    protected Vector3 EYEBROWS_SCENE_POSITION = new Vector3(0.0f, -670.45f, -11f);
    protected Vector3 MOUTH_SCENE_POSITION = new Vector3(0.0f, -195.58f, -11f);
    protected Vector3 SCENE_LOCALSCALE = new Vector3(3f, 3f, 1f);

    private bool m_EraserIsActive;
    private SmoothieIcingCanvas m_IcingCanvas;
    private EraseableGelTool m_EraseableGelTool;
	
    //Overrides
    protected override void OnStepViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnStepViewLoaded(parameters);

        // Scale factor of 0.8 on low-end devices; for example, SCENE_LOCALSCALE (3, 3, 1) becomes
        // (2.4, 2.4, 0.8).
        float radio = 1f;
        if (HardwareManager.Instance.IsLowEndDevice())
        {
            radio = 0.8f;
        }

        if (HardwareManager.Instance.IsIPhoneOrIPod())
        {
            Dessert dessert = RecipeManager.Instance.DessertsInRecipe[m_RecipeStep.RecipeStepDessert()];
            if (m_RecipeStep.SceneSetupIndex == EYEBROWS_SCENESETUP_INDEX)
            {
                CustomSceneSetup.m_RecipeItemAnchor.position = EYEBROWS_SCENE_POSITION;
                CustomSceneSetup.m_RecipeItemAnchor.localScale = SCENE_LOCALSCALE * radio;
            }
            else if (m_RecipeStep.SceneSetupIndex == MOUTH_SCENESETUP_INDEX)
            {
                CustomSceneSetup.m_RecipeItemAnchor.position = MOUTH_SCENE_POSITION;
                CustomSceneSetup.m_RecipeItemAnchor.localScale = SCENE_LOCALSCALE * radio;
            }
            // The dessert is registered again at the adjusted anchor position and scale.
            RegisterRecipeItem(dessert, CustomSceneSetup.m_RecipeItemAnchor.position, CustomSceneSetup.m_RecipeItemAnchor.localScale, true, true);
        }
        else if (radio != 1f)
        {
            Dessert dessert = RecipeManager.Instance.DessertsInRecipe[m_RecipeStep.RecipeStepDessert()];
            CustomSceneSetup.m_RecipeItemAnchor.localScale *= radio;
            RegisterRecipeItem(dessert, CustomSceneSetup.m_RecipeItemAnchor.position, CustomSceneSetup.m_RecipeItemAnchor.localScale, true, true);
        }
        SetTrayEyes();
    }

    protected virtual void SetTrayEyes()
    {
        string selectedItemId = GetEyesSelected();
        if (selectedItemId != null)
        {
            // Tray items without a child named "Eyes" are skipped.
            foreach (ScrollDataItem item in m_TrayController.TrayDataController.m_ScrollItemController.ScrollData.m_ComponentList)
            {
                Transform budgeSpriteEyesTransform = item.m_ToBeDisplayed.transform.Find(BUDGE_SPRITE_EYES_GAMEOBJECT_NAME);
                if (budgeSpriteEyesTransform != null)
                {
                    BudgeSprite sprite = budgeSpriteEyesTransform.gameObject.GetComponent<BudgeSprite>();
                    // The sprite id is found by the eye item's id used as a sprite name, so each
                    // preview shows the chosen eyes.
                    sprite.SpriteId = sprite.GetSpriteIdFromName(selectedItemId);
                }
            }
        }
    }

    protected virtual string GetEyesSelected()
    {
        RecipeStep item = RecipeManager.Instance.Recipe.GetRecipeStep(m_RecipeStep.AddEyesToAnchorNickName);
        if (item != null)
        {
            // The earlier step's SelectedItem is the eyes item placed there.
            return (item as AddToAnchorsRecipeStep).SelectedItem;
        }
        return null;
    }

	
	protected override void InitAppliance(ApplianceTool revealingTool)
	{
		base.InitAppliance(revealingTool);
		
		if(revealingTool is EraseableGelTool)
		{
			// Stores the tool only when it supports erasing, so ToggleEraser can switch its mode.
			m_EraseableGelTool = revealingTool as EraseableGelTool;
		}
	}

	
    
    private void ToggleEraser(bool active)
    {
        if (active)
        {        
            if(m_IcingCanvas != null)
            {
                // Erase mode sets the canvas to ERASE and the tool to ERASE. Leaving it sets BLEND
                // and DRAW.
                m_IcingCanvas.m_BrushMode = Canvas.eBrushMode.ERASE;
            }
            
			if(m_EraseableGelTool != null)
			{
                m_EraseableGelTool.ChangeMode(EraseableGelTool.eMode.ERASE);
            }
        }
        else
        {
             
			if(m_IcingCanvas != null)
			{
				m_IcingCanvas.m_BrushMode = Canvas.eBrushMode.BLEND;
			}

			if(m_EraseableGelTool != null)
			{
                m_EraseableGelTool.ChangeMode(EraseableGelTool.eMode.DRAW);
            }
        }
        // The flag is flipped rather than set. Since OnNotify always passes its negation, the
        // flipped value ends up equal to active.
        m_EraserIsActive = !m_EraserIsActive;
    }

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        if (subject is UIToggleButton && args is ButtonComponent.ButtonState)
        {
            // Reacts only to the release state, and to any UIToggleButton that notifies this view.
            if((ButtonComponent.ButtonState) args == ButtonComponent.ButtonState.RELEASED)
            {
                ToggleEraser(!m_EraserIsActive);
            }
        }
        else if (m_IcingCanvas == null && subject is SmoothieIcingCanvas)
        {
            m_IcingCanvas = subject as SmoothieIcingCanvas;
            if (m_EraserIsActive)
            {
                m_IcingCanvas.m_BrushMode = Canvas.eBrushMode.ERASE;
            }
        }
    }
}
