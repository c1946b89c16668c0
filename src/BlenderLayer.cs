using UnityEngine;

/// <summary>
/// A layer of ingredient dropped into the blender jar. It is shown whole until the blending crumbs
/// cover it, fades out as they fade in, and stays hidden until shown again; blending mixes it as
/// any special ingredient. A layer past the top of the jar has its content removed and is never
/// shown.
/// </summary>
public class BlenderLayer : SpecialIngredient
{
	#region Members
	protected float m_HiddenRatio = 0f;
	protected bool m_IsContentRemoved = false;
	#endregion

	#region Accessors
	/// <summary>
	/// How far the layer is blended into the mix, from 0 (a whole layer) to 1 (gone into the mix), as
	/// mixing the ingredient does.
	/// </summary>
	public float MixedRatio
	{
		set { OnMixed(value); }
	}
	#endregion

	#region Methods
	public void Show()
	{
		m_HiddenRatio = 0f;
		UpdateVisibility();
	}

	/// <summary>
	/// Fades the layer out by the share of the crumbs' fade-in done; 0 means the crumbs fully cover
	/// it. The layer never comes back before Show.
	/// </summary>
	public void Hide(float ratio)
	{
		m_HiddenRatio = System.Math.Max(m_HiddenRatio, ratio > 0f ? Mathf.Clamp01(ratio) : 1f);
		UpdateVisibility();
	}

	public void RemoveContent()
	{
		m_IsContentRemoved = true;
		UpdateVisibility();
	}

	protected void UpdateVisibility()
	{
		float alpha = m_IsContentRemoved ? 0f : 1f - m_HiddenRatio;

		foreach (Renderer layerRenderer in gameObject.GetComponentsInChildren<Renderer>(true))
		{
			layerRenderer.enabled = alpha > 0f;
			Color color = layerRenderer.material.color;
			color.a = alpha;
			layerRenderer.material.color = color;
		}
	}
	#endregion
}
