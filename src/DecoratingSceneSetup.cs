/*
 * Holds scene references for a decorating step and sets the sticker canvas scale from them.
 */
using UnityEngine;

public class DecoratingSceneSetup : SceneSetup
{
	public Transform m_ButtonAnchor;
	public Transform m_DessertAnchor;
	public Transform m_DefaultStickerPosition;
	public StickerOnStageManager m_OnStageManager;
	public Vector3 m_OverrideAnchorScale = Vector3.one;

	public void InitScale()
	{
		if(m_DessertAnchor != null && m_OnStageManager != null)
		{
			// Vector3.one doubles as "no override", so an override of exactly (1,1,1) cannot be
			// forced.
			if(m_OverrideAnchorScale == Vector3.one)
			{
				m_OnStageManager.StickerCanvasScale = m_DessertAnchor.transform.localScale;
			}
			else
			{
				m_OnStageManager.StickerCanvasScale = m_OverrideAnchorScale;
			}
		}
	}
}
