/*
 * Paints a canvas texture along the path of a handle Transform while enabled. Each frame, Update
 * maps the handle to texture pixels, has the CanvasEvaluation test hits along the movement, and
 * draws a line from the last painted point when OnMoved or OnIdle allow it. When the evaluation
 * notifies, the canvas is filled white, marked filled and its own observers are told.
 */
using UnityEngine;

public class HandleCanvas : Canvas
{
	/// <summary>
	/// World units between handle positions; smaller steps count as idle.
	/// </summary>
	public const float MIN_MOVEMENT_DISTANCE = 5.0f;

	[SerializeField] protected Transform m_Handle;
	[SerializeField] protected CanvasEvaluation m_Evaluation;

	protected bool m_IsEnabled = false;
	protected bool m_IsFilled = false;
	protected Vector2 m_TexturePosition = Vector3.zero;
	protected Vector2 m_LastCanvasPosition = Vector2.zero;
	protected Vector3 m_LastHandlePosition = Vector3.zero;

	public Transform Handle
	{
		get 
		{
			return m_Handle; 
		}
	}

	public CanvasEvaluation Evaluation
	{
		get
		{
			return m_Evaluation;
		}
	}

	public bool IsFilled
	{
		get
		{
			return m_IsFilled;
		}
	}

	protected override void Start()
	{
		base.Start();

		if(m_Evaluation != null)
		{
			m_Evaluation.RegisterObserver(this);
		}

		Clear();
	}

	protected virtual void Update()
	{
		if(m_Handle != null && m_IsEnabled)
		{
			bool isInsideHandle = true;
			Vector2 texturePosition = ToTexturePosition(m_Handle.position, ref isInsideHandle);

			bool render = true;

			if(m_Evaluation != null)
			{
				// Tested from the last recorded handle position, which advances only after a move
				// of MIN_MOVEMENT_DISTANCE, so short steps add up into one tested segment.
				m_Evaluation.TestHits(m_Handle.position, m_LastHandlePosition);
			}

			float distance = Vector3.Distance(m_LastHandlePosition, m_Handle.position);

			if (distance >= MIN_MOVEMENT_DISTANCE)
			{
				render = OnMoved();
				m_LastHandlePosition = m_Handle.position;
			}
			else
			{
				render = OnIdle();
			}

			if(render)
			{
				if(m_UseSmoothLine)
				{
					RenderSmoothLine(m_LastCanvasPosition, texturePosition);
					
					if(!isInsideHandle)
					{
						ResetRenderSmoothLine();
					}
				}
				else
				{
					RenderLine(m_LastCanvasPosition, texturePosition);
				}

                // Updated only when something was drawn, so after idle frames the next line starts
                // from the last drawn point.
                m_LastCanvasPosition = texturePosition;
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_Evaluation != null)
		{
			m_Evaluation.UnregisterObserver(this);
		}

		m_Handle = null;
	}

	public virtual void SetHandle(Transform handle)
	{
		m_Handle = handle;
		// A new handle stays disabled until Enable, and the evaluation's checkpoints are generated
		// again.
		m_IsEnabled = false;
		if(m_Evaluation != null)
		{
			m_Evaluation.GenerateCheckpoints();
		}
	}

	public void Enable()
	{
		if(m_Handle == null || m_IsEnabled)
			return;

		m_IsEnabled = true;
		OnBegan();

		bool isInsideHandle = true;
		m_LastCanvasPosition = ToTexturePosition(m_Handle.position, ref isInsideHandle);
		// A zero-length line marks the starting point at once, and the hit test gets a single
		// point.
		RenderLine(m_LastCanvasPosition, m_LastCanvasPosition);

		if(m_Evaluation != null)
		{
			m_Evaluation.TestHits(m_Handle.position, m_Handle.position);
		}

		ResetRenderSmoothLine();

		m_LastHandlePosition = m_Handle.position;
	}

	public void Disable()
	{
		m_IsEnabled = false;
		OnEnded();
	}

	public Vector2 ToTexturePosition(Vector3 worldPosition, ref bool isInsideTexture)
	{
		isInsideTexture = true;

		if (m_Renderer != null && m_CanvasTexture != null)
		{
			// Puts the point at the renderer's depth so the bounds test depends only on x and y.
			worldPosition.z = m_Renderer.bounds.center.z; // align handle to collider plane

			if (!m_Renderer.bounds.Contains(worldPosition))
			{
				isInsideTexture = false;
			}

			// Example: bounds min x -2 and width 4 put world x 0 at 0.5; on a 256-pixel texture
			// with scale 1 that is pixel 128. Outside points are clamped to the edge but flagged.
			float x = Mathf.Clamp01((worldPosition.x - m_Renderer.bounds.min.x) / m_Renderer.bounds.size.x); // "- m_Renderer.bounds.min.x" In case the object (Bowl_Center) placed on vendor machine.
			float y = Mathf.Clamp01((worldPosition.y - m_Renderer.bounds.min.y) / m_Renderer.bounds.size.y);

			m_TexturePosition.x = Mathf.FloorToInt(x * m_CanvasTexture.width * m_Renderer.material.mainTextureScale.x);
			m_TexturePosition.y = Mathf.FloorToInt(y * m_CanvasTexture.height * m_Renderer.material.mainTextureScale.y);
		}
		
		// With no renderer or texture, the previous position is returned and the flag stays true.
		return m_TexturePosition;
	}

	public void Reset()
	{
		m_IsFilled = false;
		// Transparent white, unlike the opaque white used when the canvas is filled.
		Clear(new Color(1, 1, 1, 0));
		m_Evaluation.Reset();
	}

	protected virtual void OnBegan()
	{
	}

	/// <summary>
	/// Called when handle is not moved.
	/// </summary>
	/// <returns><c>true</c> if texture should be updated.</returns>
	protected virtual bool OnIdle()
	{
		return false;
	}

	/// <summary>
	/// Called when handle has moved.
	/// </summary>
	/// <returns><c>true</c> if texture should be updated.</returns>
	protected virtual bool OnMoved()
	{
		return true;
	}

	protected virtual void OnEnded()
	{
	}

	public override void OnNotify(ISubject subject, object args) 
	{
		base.OnNotify(subject, args);

		if ((subject as CanvasEvaluation) == m_Evaluation)
		{
			Clear(Color.white);
			m_IsFilled = true;
            NotifyObservers(null);
		}
	}
}
