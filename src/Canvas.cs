using UnityEngine;

/// <summary>
/// A surface painted with a brush. Positions are texels of the canvas texture (the texture on its
/// renderer, or one made for it). Nothing is drawn by the engine stand-in: the paint is kept as the
/// colour of each cell of a grid over the texture, which a brush stroke blends its colour into, or
/// erases.
/// </summary>
public class Canvas : SubjectObserver
{
	#region Members
	public enum eBrushMode
	{
		BLEND,
		ERASE
	}

	protected const int DEFAULT_TEXTURE_SIZE = 256;
	/// <summary>
	/// Brush diameter in texels when no brush texture is set.
	/// </summary>
	protected const float DEFAULT_BRUSH_SIZE = 32.0f;
	/// <summary>
	/// Texels per side of a paint cell.
	/// </summary>
	protected const int CELL_SIZE = 4;
	/// <summary>
	/// Pieces of a smooth line's curve.
	/// </summary>
	protected const int SMOOTH_LINE_STEPS = 4;

	public eBrushMode m_BrushMode = eBrushMode.BLEND;

	[SerializeField] protected Renderer m_Renderer;
	[SerializeField] protected bool m_UseSmoothLine = false;
	protected Texture2D m_CanvasTexture;

	protected Color m_BrushColor = Color.white;
	protected float m_BrushScale = 1.0f;
	protected Texture2D m_BrushTexture;

	private bool m_IsCanvasEnabled = true;
	private Color[] m_Cells;
	private int m_Columns;
	private int m_Rows;
	private bool m_HasSmoothPoint = false;
	private Vector2 m_LastSmoothMiddle;
	#endregion

	#region Accessors
	public Color BrushColor
	{
		set { m_BrushColor = value; }
	}

	public float BrushScale
	{
		set { m_BrushScale = value; }
	}

	/// <summary>
	/// The brush's shape; its width sets the brush diameter in texels.
	/// </summary>
	public Texture2D BrushTexture
	{
		set { m_BrushTexture = value; }
	}

	/// <summary>
	/// Whether touches paint the canvas.
	/// </summary>
	public bool IsEnabled
	{
		get { return m_IsCanvasEnabled; }
		set { m_IsCanvasEnabled = value; }
	}
	#endregion

	#region MonoBehaviour
	protected virtual void Awake()
	{
		InitCanvas();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_Renderer = null;
		m_CanvasTexture = null;
		m_BrushTexture = null;
	}
	#endregion

	#region Painting
	public void Clear()
	{
		Clear(Color.clear);
	}

	/// <summary>
	/// Fills the whole canvas with a colour.
	/// </summary>
	public void Clear(Color color)
	{
		InitCanvas();

		for (int i = 0; i < m_Cells.Length; i++)
		{
			m_Cells[i] = color;
		}
	}

	/// <summary>
	/// Strokes the brush from one texel position to another: the cells within the brush radius of
	/// the segment take the brush colour, or lose their paint when erasing.
	/// </summary>
	public virtual void RenderLine(Vector2 start, Vector2 end)
	{
		InitCanvas();

		float radius = (m_BrushTexture != null && m_BrushTexture.width > 0 ? m_BrushTexture.width : DEFAULT_BRUSH_SIZE) * m_BrushScale * 0.5f;
		if (radius <= 0f)
		{
			return;
		}

		int minColumn = System.Math.Max(0, Mathf.FloorToInt((Mathf.Min(start.x, end.x) - radius) / CELL_SIZE));
		int maxColumn = System.Math.Min(m_Columns - 1, Mathf.FloorToInt((System.Math.Max(start.x, end.x) + radius) / CELL_SIZE));
		int minRow = System.Math.Max(0, Mathf.FloorToInt((Mathf.Min(start.y, end.y) - radius) / CELL_SIZE));
		int maxRow = System.Math.Min(m_Rows - 1, Mathf.FloorToInt((System.Math.Max(start.y, end.y) + radius) / CELL_SIZE));

		for (int row = minRow; row <= maxRow; row++)
		{
			for (int column = minColumn; column <= maxColumn; column++)
			{
				Vector2 center = new Vector2((column + 0.5f) * CELL_SIZE, (row + 0.5f) * CELL_SIZE);
				if (DistanceToSegment(center, start, end) <= radius)
				{
					PaintCell(row * m_Columns + column);
				}
			}
		}
	}

	/// <summary>
	/// Strokes a curve through the successive points instead of straight segments: each call draws
	/// from the middle of the last segment, bent by its end, to the middle of the new one.
	/// </summary>
	public void RenderSmoothLine(Vector2 start, Vector2 end)
	{
		Vector2 middle = new Vector2((start.x + end.x) * 0.5f, (start.y + end.y) * 0.5f);
		if (!m_HasSmoothPoint)
		{
			RenderLine(start, middle);
		}
		else
		{
			Vector2 previous = m_LastSmoothMiddle;
			for (int i = 1; i <= SMOOTH_LINE_STEPS; i++)
			{
				Vector2 point = QuadraticPoint(m_LastSmoothMiddle, start, middle, (float)i / SMOOTH_LINE_STEPS);
				RenderLine(previous, point);
				previous = point;
			}
		}

		m_LastSmoothMiddle = middle;
		m_HasSmoothPoint = true;
	}

	/// <summary>
	/// The next smooth line starts afresh, not joined to the last one.
	/// </summary>
	public void ResetRenderSmoothLine()
	{
		m_HasSmoothPoint = false;
	}
	#endregion

	#region Helpers
	/// <summary>
	/// Takes the renderer's texture (or gives it a new one) and makes the paint grid over it, once.
	/// </summary>
	protected void InitCanvas()
	{
		if (m_Cells != null)
		{
			return;
		}

		if (m_Renderer == null)
		{
			m_Renderer = GetComponent<Renderer>();
		}

		if (m_CanvasTexture == null)
		{
			Texture2D texture = m_Renderer != null ? m_Renderer.material.mainTexture as Texture2D : null;
			m_CanvasTexture = texture != null && texture.width > 0 && texture.height > 0 ? texture : new Texture2D(DEFAULT_TEXTURE_SIZE, DEFAULT_TEXTURE_SIZE, TextureFormat.ARGB32, false);
			if (m_Renderer != null)
			{
				m_Renderer.material.mainTexture = m_CanvasTexture;
			}
		}

		m_Columns = (m_CanvasTexture.width + CELL_SIZE - 1) / CELL_SIZE;
		m_Rows = (m_CanvasTexture.height + CELL_SIZE - 1) / CELL_SIZE;
		m_Cells = new Color[m_Columns * m_Rows];
	}

	private void PaintCell(int index)
	{
		Color cell = m_Cells[index];
		float alpha = m_BrushColor.a;

		if (m_BrushMode == eBrushMode.ERASE)
		{
			cell.a *= 1.0f - alpha;
		}
		else
		{
			// The brush colour goes over the cell's paint by its alpha.
			float outAlpha = alpha + cell.a * (1.0f - alpha);
			if (outAlpha > 0f)
			{
				cell.r = (m_BrushColor.r * alpha + cell.r * cell.a * (1.0f - alpha)) / outAlpha;
				cell.g = (m_BrushColor.g * alpha + cell.g * cell.a * (1.0f - alpha)) / outAlpha;
				cell.b = (m_BrushColor.b * alpha + cell.b * cell.a * (1.0f - alpha)) / outAlpha;
			}
			cell.a = outAlpha;
		}

		m_Cells[index] = cell;
	}

	/// <summary>
	/// The distance from a point to the segment between two others (the canvas and its evaluation
	/// measure strokes alike).
	/// </summary>
	internal static float DistanceToSegment(Vector2 point, Vector2 start, Vector2 end)
	{
		float dx = end.x - start.x, dy = end.y - start.y;
		float lengthSquared = dx * dx + dy * dy;
		float t = lengthSquared > 0f ? Mathf.Clamp01(((point.x - start.x) * dx + (point.y - start.y) * dy) / lengthSquared) : 0f;
		return Vector2.Distance(point, new Vector2(start.x + t * dx, start.y + t * dy));
	}

	private static Vector2 QuadraticPoint(Vector2 from, Vector2 control, Vector2 to, float t)
	{
		float u = 1.0f - t;
		return new Vector2(u * u * from.x + 2.0f * u * t * control.x + t * t * to.x, u * u * from.y + 2.0f * u * t * control.y + t * t * to.y);
	}
	#endregion
}
