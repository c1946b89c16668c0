using UnityEngine;

/// <summary>
/// Assemble scene setup.
/// </summary>
public class AssembleSceneSetup : SceneSetup
{
	/// <summary>
	/// Where the dessert is placed when the assembling step opens.
	/// </summary>
	public Transform m_DessertAnchor;
}
