using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Step view where the sprinkles chosen in the tray are shaken onto the dessert's sprinkles canvases; the next button
/// appears once a canvas's evaluation reaches the completion threshold.
/// </summary>
public class SprinklesStepView<T> : RecipeStepView<T>, ITrayListener where T : SprinklesRecipeStep
{
	protected const string COMPLETION_THRESHOLD_KEY = "completionThreshold";

	public Transform m_DessertAnchor;

	protected Dessert m_Dessert;
	protected SprinklesCanvas[] m_Canvas = new SprinklesCanvas[0];
	protected List<CanvasEvaluation> m_Evaluations = new List<CanvasEvaluation>();
	protected string m_CurrentSprinklesItem = string.Empty;
	protected float m_CompletionThreshold = 1;

	protected override void OnDestroy()
	{
		base.OnDestroy();

		UnregisterCanvas();
		m_Dessert = null;
	}

	/// <summary>
	/// The configured threshold overrides the step's, as for the other canvas steps.
	/// </summary>
	public override void LoadStep()
	{
		base.LoadStep();

		if (m_RecipeStep != null)
		{
			m_CompletionThreshold = ConfigurationManager.Instance.GetFloatValue(COMPLETION_THRESHOLD_KEY, m_RecipeStep.CompletionThreshold);

			m_Dessert = RecipeManager.Instance.DessertsInRecipe[m_RecipeStep.RecipeStepDessert(string.Empty)];
			if (m_DessertAnchor != null)
			{
				RegisterRecipeItem(m_Dessert, m_DessertAnchor.position, m_DessertAnchor.localScale, true, true);
			}
		}
	}

	protected override void LoadTray()
	{
		base.LoadTray();

		if (m_TrayController != null)
		{
			m_TrayController.TrayListener = this;
		}
	}

	/// <summary>
	/// The canvases are found and wiped each time the dessert is shown, so a revisited step starts over.
	/// </summary>
	protected override void OnItemDisplayStarted()
	{
		base.OnItemDisplayStarted();

		FindCanvas();
		ClearCanvas();
	}

	protected override void OnStepStarted()
	{
		base.OnStepStarted();

		FindCanvas();
		foreach (CanvasEvaluation evaluation in m_Evaluations)
		{
			evaluation.GenerateCheckpoints();
		}
		SetCanvasEnabled(true);

		if (m_TrayController != null)
		{
			m_TrayController.OpenTray();
		}
	}

	protected override void OnStepChanged()
	{
		base.OnStepChanged();

		SetCanvasEnabled(false);
	}

	protected override void OnPreviousStep()
	{
		base.OnPreviousStep();

		ClearCanvas();
	}

	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		// The evaluation notifies itself, or through the canvas that relays it.
		CanvasEvaluation evaluation = (subject as CanvasEvaluation) ?? (args as CanvasEvaluation);
		if (evaluation != null && evaluation.Percentage >= m_CompletionThreshold)
		{
			ShowNextButton();
		}
		else if (subject is SprinklesCanvas && args is TouchableComponent.TouchableComponentState &&
				 (TouchableComponent.TouchableComponentState)args == TouchableComponent.TouchableComponentState.TouchBegan)
		{
			// The sprinkles in use are recorded once, as the step's added item.
			if (!m_RecipeStep.AddedItems.ContainsKey(m_CurrentSprinklesItem))
			{
				m_RecipeStep.AddItem(m_CurrentSprinklesItem, 1);
			}
		}
	}

	public virtual void OnItemTouchTap(ItemContainer itemContainer)
	{
		SetCurrentSprinklesItem(itemContainer.ScrollDataItem);
	}

	public virtual void OnItemTouchDrag(ItemContainer itemContainer)
	{
	}

	public virtual void OnItemTouchDrop(ItemContainer itemContainer)
	{
	}

	/// <summary>
	/// Makes the tray's item (a ScrollDataItem) the sprinkles shaken from now on.
	/// </summary>
	protected void SetCurrentSprinklesItem(object item)
	{
		ScrollDataItem scrollDataItem = item as ScrollDataItem;
		if (scrollDataItem != null)
		{
			m_CurrentSprinklesItem = scrollDataItem.m_ItemId;

			if (m_TrayController != null)
			{
				m_TrayController.HighlightItem(m_CurrentSprinklesItem);
			}
		}
	}

	/// <summary>
	/// With no canvas parent every sprinkles canvas in the scene is used, otherwise those under that child of the
	/// dessert; each one's evaluation is observed too.
	/// </summary>
	protected virtual void FindCanvas()
	{
		UnregisterCanvas();

		if (string.IsNullOrEmpty(m_RecipeStep.CanvasParent))
		{
			m_Canvas = (SprinklesCanvas[])FindObjectsOfType(typeof(SprinklesCanvas));
		}
		else if (m_Dessert != null)
		{
			Transform canvasParent = BakingUtils.FindTransformInHierarchy(m_Dessert.transform, m_RecipeStep.CanvasParent);
			if (canvasParent != null)
			{
				m_Canvas = canvasParent.gameObject.GetComponentsInChildren<SprinklesCanvas>();
			}
		}

		foreach (SprinklesCanvas canvas in m_Canvas)
		{
			canvas.RegisterObserver(this);

			CanvasEvaluation evaluation = canvas.GetComponentInChildren<CanvasEvaluation>();
			if (evaluation != null)
			{
				evaluation.RegisterObserver(this);
				m_Evaluations.Add(evaluation);
			}
		}
	}

	protected virtual void UnregisterCanvas()
	{
		foreach (SprinklesCanvas canvas in m_Canvas)
		{
			if (canvas != null)
			{
				canvas.UnregisterObserver(this);
			}
		}
		foreach (CanvasEvaluation evaluation in m_Evaluations)
		{
			if (evaluation != null)
			{
				evaluation.UnregisterObserver(this);
			}
		}

		m_Canvas = new SprinklesCanvas[0];
		m_Evaluations.Clear();
	}

	protected virtual void ClearCanvas()
	{
		foreach (SprinklesCanvas canvas in m_Canvas)
		{
			canvas.Clear(Color.clear);
			canvas.IsEnabled = false;
		}
		foreach (CanvasEvaluation evaluation in m_Evaluations)
		{
			evaluation.Reset();
		}
	}

	protected virtual void SetCanvasEnabled(bool isEnabled)
	{
		foreach (SprinklesCanvas canvas in m_Canvas)
		{
			canvas.IsEnabled = isEnabled;
		}
	}
}
