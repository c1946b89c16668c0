/*
 * Stage manager that confines stickers to the polygon collider of the current decorating step's
 * bounding object. Drops outside the collider are refused, a sticker dragged outside it is drawn
 * at half alpha, and one released outside it is removed. The collider is looked up lazily by the
 * bounding object's name plus "(Clone)" and cached once found; until then every position counts as
 * outside.
 */
using UnityEngine;

public class StickerOnColliderManager : StickerOnStageManager
{
	MeshRenderer[] m_CurrentMeshRenderers;
	PolygonCollider2D m_Collider;
	bool m_IsItemDragged = false;
	float m_InvalidPlacementAlpha = 0.5f;
	float m_ValidPlacementAlpha = 1f;
	
	public override DroppedItem AddStickerDragged (ItemContainer itemContainer)
	{
		if (IsStickerInCollider (itemContainer.gameObject))
		{			
			return AddSticker (itemContainer.m_ItemId, itemContainer.transform.position, itemContainer.transform.eulerAngles, itemContainer.transform.lossyScale);
		}
		return null;
	}
	
	#region Touch
	protected override void OnStickerTouchMove(GameObject stickerObj, Vector3 touchPosition)
	{
		base.OnStickerTouchMove(stickerObj, touchPosition);
		// Renderers are gathered on the first move of a drag and reused until the end of the touch
		// clears them.
		if(!m_IsItemDragged)
		{
			m_IsItemDragged = true;
			m_CurrentMeshRenderers = stickerObj.GetComponentsInChildren<MeshRenderer>();
		}
		
		if(IsStickerInCollider(stickerObj))
		{
			SetMeshRenderersAlpha(m_ValidPlacementAlpha);
		}
		else
		{
			SetMeshRenderersAlpha(m_InvalidPlacementAlpha);
		}
	}
	
	protected override void OnStickerTouchEnded(GameObject stickerObj, Vector3 touchPosition)
	{
		base.OnStickerTouchEnded(stickerObj, touchPosition);
		
		if(!IsStickerInCollider(stickerObj))
		{
			RemoveSticker(stickerObj);
		}
		
		m_IsItemDragged = false;
		m_CurrentMeshRenderers = null;
	}
	
	#endregion
	
	protected virtual void RetrieveStickerCollider()
	{
		GameObject stickerBoundingObject = GameObject.Find(((DecoratingRecipeStep)RecipeManager.Instance.GetCurrentRecipeStep()).BoundingObject+"(Clone)");
		if(stickerBoundingObject != null)
		{
			m_Collider = stickerBoundingObject.GetComponentInChildren<PolygonCollider2D>();
		}
	}
	
	private bool IsStickerInCollider(GameObject stickerObj)
	{
		if(m_Collider == null)
		{
			RetrieveStickerCollider();
		}
		
		if(m_Collider != null)
		{
			// OverlapPoint takes the sticker's position as a 2D point, so its z is ignored.
			return m_Collider.OverlapPoint(stickerObj.transform.position);
		}
		return false;
	}
	
	private void SetMeshRenderersAlpha(float alpha)
	{
		foreach(MeshRenderer renderer in m_CurrentMeshRenderers)
		{
			// Only alpha changes; the rest of the material colour is kept.
			Color color = renderer.material.color;
			color.a = alpha;
			renderer.material.color = color;
		}
	}
}
