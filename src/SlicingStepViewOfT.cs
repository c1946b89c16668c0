using UnityEngine;

/// <summary>
/// Step view where the dessert is cut with the knife along the sections of its slicing sequence; the step finishes
/// when the sequence is done. With useFlippedKnifes the knife is mirrored.
/// </summary>
public class SlicingStepView<T> : RecipeStepView<T> where T : SlicingRecipeStep
{
	public Transform m_DessertAnchor;
	public Transform m_ToolAnchor;

	protected Dessert m_Dessert;
	protected SlicingSequence m_SlicingSequence;
	protected CuttingTool m_CuttingTool;

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (m_SlicingSequence != null)
		{
			m_SlicingSequence.UnregisterObserver(this);
			m_SlicingSequence = null;
		}
		m_Dessert = null;
		m_CuttingTool = null;
	}

	public override void LoadStep()
	{
		base.LoadStep();

		if (m_RecipeStep != null)
		{
			m_Dessert = RecipeManager.Instance.DessertsInRecipe[m_RecipeStep.RecipeStepDessert(string.Empty)];
			// The dessert is still hidden here, so its sequence is looked for among inactive children too.
			SlicingSequence[] sequences = m_Dessert.gameObject.GetComponentsInChildren<SlicingSequence>(true);
			m_SlicingSequence = sequences.Length > 0 ? sequences[0] : null;
			if (m_SlicingSequence != null)
			{
				m_SlicingSequence.RegisterObserver(this);
			}

			if (m_DessertAnchor != null)
			{
				RegisterRecipeItem(m_Dessert, m_DessertAnchor.position, m_DessertAnchor.localScale, true, true);
			}
		}
	}

	/// <summary>
	/// The knife waits at its anchor, untouchable until the sequence brings it to the first section.
	/// </summary>
	protected override void InitAppliance(ApplianceTool appliance)
	{
		m_CuttingTool = appliance as CuttingTool;

		if (m_CuttingTool != null)
		{
			if (m_ToolAnchor != null)
			{
				m_CuttingTool.transform.parent = m_ToolAnchor;
				m_CuttingTool.transform.localPosition = Vector3.zero;
			}

			if (m_RecipeStep.UseFlippedKnifes)
			{
				Vector3 scale = m_CuttingTool.transform.localScale;
				m_CuttingTool.transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
			}

			m_CuttingTool.m_TouchableObject.IsActive = false;
		}

		base.InitAppliance(appliance);
	}

	protected override void OnStepStarted()
	{
		base.OnStepStarted();

		if (m_SlicingSequence != null)
		{
			m_SlicingSequence.Reset();
			m_SlicingSequence.SetTool(m_CuttingTool);
		}
	}

	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		if (subject is SlicingSequence && args is SlicingSequence.eSlicingEvent &&
			(SlicingSequence.eSlicingEvent)args == SlicingSequence.eSlicingEvent.SEQUENCE_FINISHED)
		{
			OnStepFinish();
		}
	}

	/// <summary>
	/// The sequence parents the knife to the dessert's sections; it is taken back so it leaves with this view.
	/// </summary>
	protected override void OnStepChanged()
	{
		base.OnStepChanged();

		if (m_CuttingTool != null)
		{
			m_CuttingTool.EnableAppliance(false);
			m_CuttingTool.transform.parent = m_ToolAnchor != null ? m_ToolAnchor : transform;
		}
	}
}
