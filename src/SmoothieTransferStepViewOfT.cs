/*
 * Switches the source bowl's liquid containers between two shaders during a smoothie transfer.
 * When item display starts, it captures the bowl's WorldSpaceMask components plus the first mask's
 * texture and liquid height. It then applies the clip shader and hides them. Going back a step
 * restores the mask shader with those captured values.
 */
using UnityEngine;

public class SmoothieTransferStepView<T> : BowlTransferStepView<T> where T : SmoothieTransferRecipeStep
{
	protected const string CLIP_SHADER = "Landano Studios/Liquid Clip Height";
	protected const string MASK_SHADER = "Landano Studios/Blender Mask";
	protected Texture2D m_Texture = null;
	protected float m_LiquidHeight = 0.0f;
	protected WorldSpaceMask[] m_WorldMasks = null;

	#region Public Methods
	public override void LoadStep()
	{
		base.LoadStep();

		// The original bowl shadow needs to be visible for the duration
		MeshRenderer renderer = m_BowlFrom.GetComponent<Bowl>().m_Shadow.GetComponent<MeshRenderer>();
		renderer.enabled = true;

		m_BowlFrom.GetComponent<TouchableObject>().IsDraggable = true;
	}
	#endregion Public Methods

	#region Protected Methods
	protected override void OnItemDisplayStarted()
	{
		base.OnItemDisplayStarted();

		RetrieveMasks();
		SetClipShader();
	}

	protected override void OnPreviousStep()
	{
		base.OnPreviousStep();

		SetWorldSpaceShader();
	}

	protected virtual void SetWorldSpaceShader()
	{
		// Relies on RetrieveMasks having filled m_WorldMasks during an earlier item display.
		foreach (WorldSpaceMask mask in m_WorldMasks)
		{
			// Make sure that the containers are rendered.
			mask.enabled = true;

			// Apply mask shader.
			mask.renderer.material.shader = Shader.Find(MASK_SHADER);
			mask.renderer.material.SetTexture("_MaskTex", m_Texture);
			mask.renderer.material.SetFloat("_PositionMax", m_LiquidHeight);
		}
	}

	protected virtual void SetClipShader()
	{
		foreach (WorldSpaceMask mask in m_WorldMasks)
		{
			// Apply clip shader.
			mask.renderer.material.shader = Shader.Find(CLIP_SHADER);
			// Every mask receives the height captured from the first mask.
			mask.renderer.material.SetFloat("_PositionMax", m_LiquidHeight);

			// Make sure that the containers are not rendered.
			mask.enabled = false;
		}
	}

	protected virtual void RetrieveMasks()
	{
		m_WorldMasks = m_BowlFrom.GetComponentsInChildren<WorldSpaceMask>();

		if (null != m_WorldMasks && 0 < m_WorldMasks.Length)
		{
			m_Texture = m_WorldMasks[0].m_MaskTexture;
			// Read from the material before SetClipShader runs, so it is the height already set on
			// the bowl's first container.
			m_LiquidHeight = m_WorldMasks[0].renderer.material.GetFloat("_PositionMax");
		}
	}
	#endregion Protected Methods
}
