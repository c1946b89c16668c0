using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage that stickers are put on while decorating: it adds them from tray taps and drops, up to
/// m_MaxNbSticker, lets them be dragged around, and removes those dropped on a deletion area.
/// Observers receive the sticker id (a string) for each sticker added, and StickerRemoved or
/// StickerLimitHit. There is one at a time: Instance.
/// </summary>
public class StickerOnStageManager : Subject, ITouchable
{
	#region Members
	public enum eStickerOnStageEvents
	{
		StickerRemoved,
		StickerLimitHit
	}

	protected const int DEFAULT_MAX_NB_STICKER = 25;

	public int m_MaxNbSticker = DEFAULT_MAX_NB_STICKER;
	/// <summary>
	/// Where a tapped sticker appears; the stage itself when not set.
	/// </summary>
	public Transform m_StickerOnStageFromTapPosition;
	/// <summary>
	/// Sub-folder of the sticker prefabs, each named by its sticker id.
	/// </summary>
	public string m_StickerPrefabPath = "Stickers";
	public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Medium;

	private static StickerOnStageManager s_Instance;

	protected List<GameObject> m_StickersOnStage = new List<GameObject>();
	protected TouchableComponent m_TouchableComponent;
	protected GameObject m_DraggedSticker;
	protected Vector3 m_DragOffset;
	#endregion

	#region Accessors
	/// <summary>
	/// The stage of the scene, made if there is none.
	/// </summary>
	public static StickerOnStageManager Instance
	{
		get
		{
			if (s_Instance == null)
			{
				Object[] managers = FindObjectsOfType(typeof(StickerOnStageManager));
				s_Instance = managers.Length > 0 ? (StickerOnStageManager)managers[0] : new GameObject("StickerOnStageManager", typeof(StickerOnStageManager)).GetComponent<StickerOnStageManager>();
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// The scale of the stage, as the dessert the stickers go on.
	/// </summary>
	public Vector3 StickerCanvasScale
	{
		set { transform.localScale = value; }
	}

	/// <summary>
	/// The stickers on the stage, oldest first; those destroyed or moved off the stage are dropped
	/// from it, and each counts once.
	/// </summary>
	public List<GameObject> StickersOnStage
	{
		get
		{
			List<GameObject> stickers = new List<GameObject>();
			foreach (GameObject sticker in m_StickersOnStage)
			{
				if (sticker != null && IsOnStage(sticker) && !stickers.Contains(sticker))
				{
					stickers.Add(sticker);
				}
			}

			m_StickersOnStage.Clear();
			m_StickersOnStage.AddRange(stickers);
			return m_StickersOnStage;
		}
	}
	#endregion

	#region MonoBehaviour
	protected virtual void Awake()
	{
		if (s_Instance == null)
		{
			s_Instance = this;
		}
	}

	protected virtual void Start()
	{
		m_TouchableComponent = new TouchableComponent(this);
		m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
		m_TouchableComponent.getTouchHandler().m_swallowsTouches = true;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (m_TouchableComponent != null)
		{
			m_TouchableComponent.UnregisterTouchComponent();
			m_TouchableComponent = null;
		}

		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}
	#endregion

	#region Stickers
	/// <summary>
	/// Whether one more sticker fits; when not, observers hear StickerLimitHit.
	/// </summary>
	public bool CanAddStickers()
	{
		if (StickersOnStage.Count < m_MaxNbSticker)
		{
			return true;
		}

		NotifyObservers(eStickerOnStageEvents.StickerLimitHit);
		return false;
	}

	public void AddStickerFromTap(ItemContainer itemContainer)
	{
		Transform anchor = m_StickerOnStageFromTapPosition != null ? m_StickerOnStageFromTapPosition : transform;
		AddSticker(itemContainer.m_ItemId, anchor.position, Vector3.zero, itemContainer.transform.lossyScale);
	}

	/// <summary>
	/// A tray item dropped on the stage becomes a sticker where it was dropped.
	/// </summary>
	public virtual DroppedItem AddStickerDragged(ItemContainer itemContainer)
	{
		return AddSticker(itemContainer.m_ItemId, itemContainer.transform.position, itemContainer.transform.eulerAngles, itemContainer.transform.lossyScale);
	}

	/// <summary>
	/// Makes a sticker on the stage: a DroppedItem whose first child is the sticker's prefab, put on
	/// the layer of the decorating step's decorative type, at the world position (in the stage's
	/// depth), rotation and scale given.
	/// </summary>
	protected DroppedItem AddSticker(string id, Vector3 position, Vector3 eulerAngles, Vector3 scale)
	{
		DroppedItem sticker = new GameObject(id, typeof(DroppedItem)).GetComponent<DroppedItem>();

		MeshRenderer stickerPrefab = RecipeAssetsLoader.LoadAssetItem<MeshRenderer>(id, m_StickerPrefabPath);
		GameObject visual = stickerPrefab != null ? stickerPrefab.gameObject : new GameObject(id);
		visual.SetActive(true);
		visual.transform.parent = sticker.transform;
		visual.transform.localPosition = Vector3.zero;
		visual.transform.localEulerAngles = Vector3.zero;

		DecoratingRecipeStep step = RecipeManager.IsInstanceNull ? null : RecipeManager.Instance.GetCurrentRecipeStep() as DecoratingRecipeStep;
		if (step != null)
		{
			visual.layer = LayerMask.NameToLayer(step.DecorativeType);
		}

		sticker.transform.parent = transform;
		sticker.transform.position = new Vector3(position.x, position.y, transform.position.z);
		sticker.transform.eulerAngles = eulerAngles;
		Vector3 stageScale = transform.lossyScale;
		sticker.transform.localScale = new Vector3(stageScale.x != 0f ? scale.x / stageScale.x : scale.x,
		                                           stageScale.y != 0f ? scale.y / stageScale.y : scale.y,
		                                           stageScale.z != 0f ? scale.z / stageScale.z : scale.z);

		m_StickersOnStage.Add(sticker.gameObject);
		NotifyObservers(id);
		return sticker;
	}

	protected void RemoveSticker(GameObject sticker)
	{
		if (sticker == null || m_StickersOnStage.RemoveAll(item => item == sticker) == 0)
		{
			return;
		}

		if (m_DraggedSticker == sticker)
		{
			m_DraggedSticker = null;
		}

		Destroy(sticker);
		NotifyObservers(eStickerOnStageEvents.StickerRemoved);
	}

	/// <summary>
	/// The dragged sticker follows the touch, in its own depth.
	/// </summary>
	protected virtual void OnStickerTouchMove(GameObject stickerObj, Vector3 touchPosition)
	{
		stickerObj.transform.position = new Vector3(touchPosition.x + m_DragOffset.x, touchPosition.y + m_DragOffset.y, stickerObj.transform.position.z);
	}

	/// <summary>
	/// A sticker let go over a deletion area is removed.
	/// </summary>
	protected virtual void OnStickerTouchEnded(GameObject stickerObj, Vector3 touchPosition)
	{
		foreach (Collider area in StickerGameManager.Instance.m_DeletionAreaColliders)
		{
			if (area != null && IsInside(area.bounds, touchPosition))
			{
				RemoveSticker(stickerObj);
				return;
			}
		}
	}
	#endregion

	#region ITouchable
	/// <summary>
	/// Claims a touch that begins on a sticker of the stage (the top one), unless its
	/// TransformableController is disabled.
	/// </summary>
	public virtual bool OnTouchBegan(TouchEvent evt)
	{
		Vector3 touchPosition = ToWorldPosition(evt);
		List<GameObject> stickers = StickersOnStage;

		for (int i = stickers.Count - 1; i >= 0; i--)
		{
			TransformableController controller = stickers[i].GetComponentInChildren<TransformableController>();
			if ((controller == null || controller.m_IsEnabled) && IsInside(GetStickerBounds(stickers[i]), touchPosition))
			{
				m_DraggedSticker = stickers[i];
				m_DragOffset = m_DraggedSticker.transform.position - touchPosition;
				return true;
			}
		}

		return false;
	}

	public virtual void OnTouchMoved(TouchEvent evt)
	{
		if (m_DraggedSticker != null)
		{
			OnStickerTouchMove(m_DraggedSticker, ToWorldPosition(evt));
		}
	}

	public virtual void OnTouchEnded(TouchEvent evt)
	{
		GameObject sticker = m_DraggedSticker;
		m_DraggedSticker = null;

		if (sticker != null)
		{
			OnStickerTouchEnded(sticker, ToWorldPosition(evt));
		}
	}
	#endregion

	#region Helpers
	private bool IsOnStage(GameObject sticker)
	{
		for (Transform parent = sticker.transform.parent; parent != null; parent = parent.parent)
		{
			if (parent == transform)
			{
				return true;
			}
		}
		return false;
	}

	private static Vector3 ToWorldPosition(TouchEvent evt)
	{
		Camera camera = CameraManager.Instance.MainCamera;
		return camera != null ? camera.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, 0f)) : new Vector3(evt.position.x, evt.position.y, 0f);
	}

	/// <summary>
	/// The sticker's collider, else its renderer, else its own scaled unit square.
	/// </summary>
	private static Bounds GetStickerBounds(GameObject sticker)
	{
		Collider stickerCollider = sticker.GetComponentInChildren<Collider>();
		if (stickerCollider != null)
		{
			return stickerCollider.bounds;
		}

		Renderer stickerRenderer = sticker.GetComponentInChildren<Renderer>();
		return stickerRenderer != null ? stickerRenderer.bounds : new Bounds(sticker.transform.position, sticker.transform.lossyScale);
	}

	private static bool IsInside(Bounds bounds, Vector3 position)
	{
		return position.x >= bounds.min.x && position.x <= bounds.max.x && position.y >= bounds.min.y && position.y <= bounds.max.y;
	}
	#endregion
}
