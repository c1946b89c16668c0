/*
 * Anchors the mixing view uses for the bowl and tool, plus whether the bowl moves in.
 */
using UnityEngine;

public class MixingSceneSetup : SceneSetup
{
	#region Members

	public Transform m_BowlAnchor = null;

	public Transform m_MixToolStartAnchor = null;

	public Transform m_MixToolFadeAnchor = null;

    public bool m_MoveBowlIntoScene = true;

	#endregion
}
