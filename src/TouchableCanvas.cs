using UnityEngine;

/// <summary>
/// A canvas painted by touch: a touch that begins on the enabled canvas paints a dot and then a
/// line along its moves. Observers receive TouchableComponentState.TouchBegan and TouchEnded.
/// </summary>
public class TouchableCanvas : Canvas, ITouchable
{
	#region Members
	public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.Lowest;

	protected TouchableComponent m_TouchableComponent;
	protected Vector2 m_LastTexturePosition = Vector2.zero;
	#endregion

	#region MonoBehaviour
	protected override void Start()
	{
		base.Start();

		m_TouchableComponent = new TouchableComponent(this);
		m_TouchableComponent.RegisterTouchComponent(m_TouchPriority);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (m_TouchableComponent != null)
		{
			m_TouchableComponent.UnregisterTouchComponent();
			m_TouchableComponent = null;
		}
	}
	#endregion

	#region ITouchable
	/// <summary>
	/// Claims a touch that begins on the enabled canvas, and paints where it landed.
	/// </summary>
	public virtual bool OnTouchBegan(TouchEvent evt)
	{
		bool isInside;
		Vector2 texturePosition = ToTexturePosition(evt.position, out isInside);
		if (!IsEnabled || !isInside)
		{
			return false;
		}

		RenderLine(texturePosition, texturePosition);
		m_LastTexturePosition = texturePosition;
		NotifyObservers(TouchableComponent.TouchableComponentState.TouchBegan);
		return true;
	}

	public virtual void OnTouchMoved(TouchEvent evt)
	{
		if (!IsEnabled)
		{
			return;
		}

		bool isInside;
		Vector2 texturePosition = ToTexturePosition(evt.position, out isInside);
		RenderLine(m_LastTexturePosition, texturePosition);
		m_LastTexturePosition = texturePosition;
	}

	public virtual void OnTouchEnded(TouchEvent evt)
	{
		NotifyObservers(TouchableComponent.TouchableComponentState.TouchEnded);
	}
	#endregion

	#region Helpers
	/// <summary>
	/// A screen position in the world, through the main camera.
	/// </summary>
	protected Vector3 ToWorldPosition(Vector2 screenPosition)
	{
		Camera camera = CameraManager.Instance.MainCamera;
		return camera != null ? camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f)) : new Vector3(screenPosition.x, screenPosition.y, 0f);
	}

	/// <summary>
	/// The texel under a screen position, through the main camera onto the canvas's renderer (or its
	/// own scaled unit square); positions off the canvas are clamped to its edge.
	/// </summary>
	private Vector2 ToTexturePosition(Vector2 screenPosition, out bool isInside)
	{
		InitCanvas();

		Vector3 worldPosition = ToWorldPosition(screenPosition);
		Bounds bounds = m_Renderer != null ? m_Renderer.bounds : new Bounds(transform.position, transform.lossyScale);

		isInside = worldPosition.x >= bounds.min.x && worldPosition.x <= bounds.max.x && worldPosition.y >= bounds.min.y && worldPosition.y <= bounds.max.y;

		float x = bounds.size.x > 0f ? Mathf.Clamp01((worldPosition.x - bounds.min.x) / bounds.size.x) : 0f;
		float y = bounds.size.y > 0f ? Mathf.Clamp01((worldPosition.y - bounds.min.y) / bounds.size.y) : 0f;
		Vector2 textureScale = m_Renderer != null ? m_Renderer.material.mainTextureScale : new Vector2(1f, 1f);
		return new Vector2(x * m_CanvasTexture.width * textureScale.x, y * m_CanvasTexture.height * textureScale.y);
	}
	#endregion
}
