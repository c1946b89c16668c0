/*
 * Runs a revealing step in which the player drags a brush tool over RevealingCanvas objects until
 * any one canvas's evaluation reaches the completion threshold, which then shows the next button.
 * Loading registers the target item and reads the threshold. Starting finds the canvases, applies
 * the tool's brush, generates checkpoints, enables painting, lays out one button per appliance and
 * starts hints. Released appliance buttons swap the tool or open the store, and canvas events
 * drive hints, looping sound and the completion check.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security;

public class RevealingStepView<T> : RecipeStepView<T>, ITrayListener where T : RevealingRecipeStep
{
	/** Clips played while looping */
	public AudioClip m_LoopSFXStart;
	public AudioClip m_LoopSFXLoop;
	public AudioClip m_LoopSFXEnd;

	/** Constants */
	protected const float PADDING_BETWEEN_BUTTONS = 50.0f;
	protected const float BUTTON_PLACEMENT_DURATION = 1.0f;
	protected const bool REPEATABLE_HINTS = false;

	/// <summary>
	/// When true, hints restart each time a touch on a canvas ends; otherwise they stay stopped
	/// after the first touch.
	/// </summary>
	public bool m_RepeatableHints;

	protected RevealingCanvas[] m_Canvas;
	protected RevealingTool m_RevealingTool;

	protected RecipeItem m_TargetItem;
	protected string m_ItemTag = "RevealingObject";
	protected string m_CurrentRevealColor = string.Empty;

	protected List<ApplianceButton> m_ApplianceButtons = new List<ApplianceButton>();
	protected List<InterpolationAnimation> m_ApplianceButtonAnimations = new List<InterpolationAnimation>();
	/// <summary>
	/// Compared with each canvas's Evaluation.Percentage; the initial 1 is replaced at load by the
	/// configured value or the step's own threshold.
	/// </summary>
	protected float m_CompletionThreshold = 1;

	protected RevealingSceneSetup CustomSceneSetup
	{
		get { return SceneSetup as RevealingSceneSetup; }
	}

    protected override void OnDestroy()
    {
		base.OnDestroy();

		// Observers are removed before the lists are dropped; after this the button lists are
		// null.
		if(m_Canvas != null)
		{
			foreach(RevealingCanvas canvas in m_Canvas)
			{
                if(canvas != null)
                {
				    canvas.UnregisterObserver(this);
                }
			}

			m_Canvas = null;
		}

		m_ApplianceButtons.Clear();
		m_ApplianceButtons = null;
		m_ApplianceButtonAnimations.Clear();
		m_ApplianceButtonAnimations = null;
    }

	protected override void OnStepStarted()
    {
		base.OnStepStarted();

		// FindCanvas must run first because each following helper iterates m_Canvas;
		// SetRevealingMode also reads m_RevealingTool.
		FindCanvas();
		// Set mode (color or recipeitem)
		SetRevealingMode();
		// Generate Checkpoints
		GenerateCheckpoints();

		// Enable canvas
		SetCanvasEnabled(true);

		// Load & place buttons
		LoadAndPlaceButtons();

		// Start hints
		StartCanvasHint();

		if(m_TrayController != null)
		{
			m_TrayController.OpenTray();
		}
	}

	protected override void OnStepViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnStepViewLoaded(parameters);

		HideNextButton();

		// The configuration key overrides the step's CompletionThreshold, which serves as the
		// default.
		m_CompletionThreshold = ConfigurationManager.Instance.GetFloatValue("completionThreshold", m_RecipeStep.CompletionThreshold);

		// The target item is needed here because FindCanvas searches under it when the step names
		// a canvas parent.
		m_TargetItem = RecipeManager.Instance.GetRecipeItem(RecipeManager.Instance.GetCurrentRecipeStep().RetrieveComponentIDByTag(m_ItemTag));
		if(CustomSceneSetup != null)
		{
			Transform m_Anchor = CustomSceneSetup.m_RecipeItemAnchor;
			RegisterRecipeItem(m_TargetItem, m_Anchor.position, m_Anchor.localScale, true, true);
		}
	}

	protected override void LoadTray()
	{
		base.LoadTray();

		if(m_TrayController != null)
		{
			m_TrayController.TrayListener = this;
		}
	}

	protected override void InitAppliance(ApplianceTool revealingTool)
	{
		m_RevealingTool = revealingTool as RevealingTool;

		PlaceTool();

		base.InitAppliance(revealingTool);
	}

	protected virtual void PlaceTool()
	{
		if(m_RevealingTool != null)
		{
			// The tool object sits at this view's origin with no rotation, and only its visual is
			// moved to the tool anchor.
			m_RevealingTool.transform.parent = transform;
			m_RevealingTool.transform.localPosition = Vector3.zero;
			m_RevealingTool.transform.localEulerAngles = Vector3.zero;

			if(CustomSceneSetup != null)
			{
				m_RevealingTool.m_ToolVisual.transform.position = CustomSceneSetup.m_ToolAnchor.transform.position;
			}
		}
	}

	protected virtual void LoadAndPlaceButtons()
	{
		List<string> appliances = RecipeManager.Instance.GetCurrentRecipeStep().Appliances;
		BoxCollider anchor = CustomSceneSetup.m_ApplianceButtonsAnchor;

		// Splits the anchor's height into equal slots with fixed padding between them: with size.y
		// 400 and 3 appliances, height is (400 - 50 * 2) / 3 = 100.
		float height = (anchor.size.y - PADDING_BETWEEN_BUTTONS * (appliances.Count - 1))/appliances.Count;
		for(int i = 0; i<appliances.Count; i++)
		{
			ApplianceButton button = RecipeAssetsLoader.LoadAssetItem<ApplianceButton>(appliances[i]);

			// store appliance buttons
			if(button != null)
			{
				button.transform.parent = anchor.transform;
				m_ApplianceButtons.Add(button);
				button.RegisterObserver(this);
                
				float newXPosition = anchor.transform.position.x;
				// Buttons stack downward from the anchor's top: in that example the slot centres
				// sit at max.y - 50, max.y - 200 and max.y - 350.
				float newYPosition = anchor.bounds.max.y - height/2.0f - i * (height + PADDING_BETWEEN_BUTTONS);
				float newZPosition = anchor.transform.position.z;
                Vector3 buttonSize = button.GetComponent<BoxCollider>().bounds.size;
				// Both axes use the same height ratio, so the button keeps its aspect while its
				// collider height becomes the slot height.
				float scaleX = button.transform.localScale.x * height/buttonSize.y;
				float scaleY = button.transform.localScale.y * height/buttonSize.y;
				InterpolationAnimation anim = InterpolationAnimation.InterpolateObject(button.gameObject, new Vector3(newXPosition, newYPosition, newZPosition), Vector3.zero, new Vector3(scaleX, scaleY, 1), BUTTON_PLACEMENT_DURATION, InterpolationAnimation.EaseInOutType.Quad, null);
				// _IsLocal is cleared because the target position is computed in world
				// coordinates.
				anim._IsLocal = false;
				anim.StartAnimation();
				m_ApplianceButtonAnimations.Add(anim);
			}
		}

		if(m_ApplianceButtons != null && m_ApplianceButtons.Count >0)
		{
			foreach(ApplianceButton button in m_ApplianceButtons)
			{
				button.SetSelected(button.m_ApplianceName == m_RevealingTool.ItemID);
			}
		}
	}

	protected virtual void ClearCanvas()
	{
		foreach(RevealingCanvas canvas in m_Canvas)
		{
			// Clearing wipes the paint to transparent, resets evaluation progress and disables the
			// canvas; OnStepStarted enables the canvases again.
			canvas.Clear(Color.clear);
			canvas.Evaluation.Reset();
			canvas.IsEnabled = false;
		}
	}

	protected virtual void GenerateCheckpoints()
	{
		foreach(RevealingCanvas canvas in m_Canvas)
		{
			canvas.Evaluation.GenerateCheckpoints();
		}
	}

	protected virtual void StartCanvasHint()
	{
		foreach(RevealingCanvas canvas in m_Canvas)
		{
			canvas.StartHint();
		}
	}

	protected virtual void StopCanvasHint()
	{
		foreach(RevealingCanvas canvas in m_Canvas)
		{
			canvas.StopHint();
		}
	}

	protected virtual void SetCanvasEnabled(bool isEnabled)
	{
		foreach(RevealingCanvas canvas in m_Canvas)
		{
			canvas.IsEnabled = isEnabled;
		}
	}

	protected virtual void FindCanvas()
	{
		// With no named canvas parent, every RevealingCanvas in the scene is used; otherwise only
		// the canvases under that named transform inside the target item. If neither case applies,
		// m_Canvas keeps its previous value.
		if(string.IsNullOrEmpty(m_RecipeStep.CanvasParent))
		{
			m_Canvas = (RevealingCanvas[])FindObjectsOfType(typeof(RevealingCanvas));
			foreach(RevealingCanvas canvas in m_Canvas)
			{
                if(canvas != null)
                {
				    canvas.RegisterObserver(this);
                }
			}
		}
		else if(m_TargetItem != null)
		{
			Transform canvasParent = BakingUtils.FindTransformInHierarchy(m_TargetItem.transform, m_RecipeStep.CanvasParent);
			if(canvasParent != null)
			{
				m_Canvas = canvasParent.gameObject.GetComponentsInChildren<RevealingCanvas>();
				for(int i = 0; i < m_Canvas.Length; i++)
				{
                    if(m_Canvas[i] != null)
                    {
					    m_Canvas[i].RegisterObserver(this);
                    }
				}
			}
		}
	}

	protected virtual void SetCanvasColor(ScrollDataItem scrollDataItem)
	{
	}
	
	protected virtual void OnRevealingCompleted()
	{
		ShowNextButton();
	}

	protected virtual void SetRevealingMode()
	{
		foreach(RevealingCanvas canvas in m_Canvas)
		{
			canvas.SetBrushScale(m_RevealingTool.m_InLineBrushScale, m_RevealingTool.m_OutLineBrushScale);
			canvas.BrushTexture = m_RevealingTool.m_BrushTexture;
		}
	}

	protected override void OnStepChanged()
	{
        base.OnStepChanged();
		StopCanvasHint();
		SetCanvasEnabled(false);
		foreach(InterpolationAnimation anim in m_ApplianceButtonAnimations)
		{
            if(anim != null)
            {
			    anim.StopAnimation();
            }
		}
	}
	
	protected override void OnPreviousStep()
	{
        base.OnPreviousStep();
		ClearCanvas();
	}
	
	protected virtual void SetTool(string applianceName)
	{
	 	// The tool is rebuilt only when the requested appliance differs from the loaded one, and
	 	// the old tool is destroyed immediately before the new one is loaded.
	 	if(m_RevealingTool == null || applianceName != m_RevealingTool.ItemID)
		{
			if(m_RevealingTool != null)
				Object.DestroyImmediate(m_RevealingTool.gameObject);
			
			m_RevealingTool = LoadApplianceTool(applianceName) as RevealingTool;
			
			PlaceTool();
			
			// The new tool's brush scales and texture must be pushed to the canvases again.
			SetRevealingMode();
		}

		if(m_ApplianceButtons != null)
		{
			foreach(ApplianceButton button in m_ApplianceButtons)
			{
				button.SetSelected(button.m_ApplianceName == applianceName);
			}
		}
	}

	protected virtual void CheckCompletion()
	{
		foreach(RevealingCanvas canvas in m_Canvas)
		{
			// Completion fires as soon as any single canvas reaches the threshold, even if the
			// others lag.
			if(canvas.Evaluation.Percentage >= m_CompletionThreshold)
			{
				OnRevealingCompleted();
				break;
			}
		}
	}
	
	protected virtual void OnCanvasTouched(RevealingCanvas canvas)
	{
		// The current reveal colour is recorded once in the step's added items, with count 1.
		if (!m_RecipeStep.AddedItems.ContainsKey(m_CurrentRevealColor))
		{
			m_RecipeStep.AddItem(m_CurrentRevealColor, 1);
		}
		StopCanvasHint();
		// Looping sound plays only when a loop clip is assigned; the start and end clips are
		// passed as they are.
		if(null != m_LoopSFXLoop)
		{
			AudioManager.Instance.PlayLoopingSFX("Revealing", m_LoopSFXStart, m_LoopSFXLoop, m_LoopSFXEnd);
		}
	}

	protected virtual void OnCanvasTouchEnded(RevealingCanvas canvas)
	{
		if(m_RepeatableHints)
		{
			StartCanvasHint();
		}
	}

	protected override void OnItemDisplayStarted ()
	{
        base.OnItemDisplayStarted();

		FindCanvas();

		// FindCanvas runs again before clearing, so the canvases for the displayed item are the
		// ones that get reset.
		ClearCanvas();

		if(m_TrayController != null)
		{
			ScrollItemController itemController = m_TrayController.TrayDataController.m_ScrollItemController;
			// The tray's current selection is reapplied as the canvas colour and highlighted.
			ScrollDataItem currentColor = ((ScrollDataItem) itemController.GetSelectedComponent());
			if(currentColor != null)
			{
				SetCanvasColor(currentColor);
				m_TrayController.HighlightItem(currentColor.m_ItemId);
			}
		}
	}
	
	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);
		
		// Only a button release counts; presses and other states are ignored.
		if(subject is ApplianceButton && args is ButtonComponent.ButtonState && (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.RELEASED)
		{
			if(LockableItem.IsItemUnlocked((subject as ApplianceButton).m_ApplianceName))
			{
				SetTool(((ApplianceButton)subject).m_ApplianceName);
			}
			else
			{
				GenericFunctions.Instance.OpenStore("In_Game", (subject as ApplianceButton).m_ApplianceName, true);
			}
		}
		
		if(subject is RevealingCanvas)
		{
			if(args is CanvasEvaluation)
			{
				CheckCompletion();
			}
			else if(args is TouchableComponent.TouchableComponentState)
			{
				TouchableComponent.TouchableComponentState state = (TouchableComponent.TouchableComponentState)args;
				if(state == TouchableComponent.TouchableComponentState.TouchBegan)
				{
					OnCanvasTouched((RevealingCanvas) subject);
				}
				else if(state == TouchableComponent.TouchableComponentState.TouchEnded)
				{
					if(null != m_LoopSFXLoop)
					{
						AudioManager.Instance.StopLoopingSFX("Revealing", false);
					}
					OnCanvasTouchEnded((RevealingCanvas) subject);
				}
            }
		}
	}

	public virtual void OnItemTouchTap(ItemContainer itemContainer)
	{
		SetCanvasColor(itemContainer.ScrollDataItem);
	}
	
	public virtual void OnItemTouchDrag(ItemContainer itemContainer)
	{
	}
	
	public virtual void OnItemTouchDrop(ItemContainer itemContainer)
	{
	}
}
