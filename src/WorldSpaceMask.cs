using UnityEngine;

/// <summary>
/// A container drawn through a world-space mask: m_MaskTexture is the mask its shader takes. The container
/// is rendered while this component is enabled and hidden while it is disabled.
/// </summary>
public class WorldSpaceMask : MonoBehaviour
{
	public Texture2D m_MaskTexture;

	#region MonoBehaviour
	private void OnEnable()
	{
		SetRendered(true);
	}

	private void OnDisable()
	{
		SetRendered(false);
	}
	#endregion

	#region private methods
	private void SetRendered(bool rendered)
	{
		if (renderer != null)
		{
			renderer.enabled = rendered;
		}
	}
	#endregion
}
