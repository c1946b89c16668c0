using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block of text laid out word by word, one text mesh per word, in lines that wrap at the width of
/// m_TextBounds; each '\n' starts a new line. Lines go down by m_LineHeight; lines wrapped automatically
/// start at GetLineBreakIndentation(). With m_AlignCenter, each line is centred in m_TextBounds. Inline
/// objects (m_TextObjects) and the clipping shaders serve subclasses such as SharingTextArea.
/// </summary>
public class TextArea : MonoBehaviour
{
	#region Members
	[SerializeField]
	protected GameObject m_NormalTextPrefab = null;
	[SerializeField]
	protected GameObject m_BoldTextPrefab = null;
	[SerializeField]
	protected Renderer m_TextBounds = null;
	[SerializeField]
	protected float m_WordSpacing = 0.2f;
	[SerializeField]
	protected float m_LineHeight = 1.0f;
	[SerializeField]
	protected float m_CharacterSize = 1.0f;
	[SerializeField]
	protected bool m_AlignCenter = false;
	[SerializeField]
	protected List<GameObject> m_TextObjects = new List<GameObject>();
	[SerializeField]
	protected float m_TextObjectOffsetY = 0.0f;
	[SerializeField]
	protected Vector3 boldTextOffset = Vector3.zero;
	[SerializeField]
	protected Shader m_ClippingShader = null;
	[SerializeField]
	protected Shader m_TextClippingShader = null;

	protected string m_Text = string.Empty;
	protected List<string> m_Words = null;
	protected List<GameObject> m_TextMeshes = null;
	protected int m_LineCount = 0;

	private List<GameObject> m_Lines = new List<GameObject>();
	#endregion

	#region public methods
	/// <summary>
	/// Replaces the text and lays it out again.
	/// </summary>
	public void SetText(string text)
	{
		// The inline objects are kept for the new layout; the old lines go with their words.
		foreach (GameObject textObject in m_TextObjects)
		{
			if (textObject != null)
			{
				textObject.transform.parent = transform;
			}
		}
		foreach (GameObject line in m_Lines)
		{
			Destroy(line);
		}
		m_Lines.Clear();

		m_Text = text != null ? text : string.Empty;
		m_LineCount = 0;
		Build();
	}
	#endregion

	#region protected methods
	protected virtual void Build()
	{
		if (m_TextMeshes != null)
		{
			foreach (GameObject textMesh in m_TextMeshes)
			{
				Destroy(textMesh);
			}
		}
		m_TextMeshes = new List<GameObject>();
		m_Words = new List<string>();

		float maxWidth = m_TextBounds != null ? m_TextBounds.bounds.size.x : float.MaxValue;
		int currentLine = 0;
		float currentWidth = 0.0f;
		float indentation = 0.0f;
		m_LineCount++;
		GameObject line = NewLine(currentLine);

		string[] textLines = ParseAndReplaceText(m_Text).Split('\n');
		for (int i = 0; i < textLines.Length; i++)
		{
			if (i > 0)
			{
				currentLine--;
				currentWidth = 0.0f;
				indentation = 0.0f;
				m_LineCount++;
				line = NewLine(currentLine);
			}

			foreach (string word in textLines[i].Split(' '))
			{
				if (word.Length == 0)
				{
					continue;
				}
				m_Words.Add(word);

				GameObject textObject = m_NormalTextPrefab != null ? (GameObject)Instantiate(m_NormalTextPrefab) : new GameObject(word, typeof(TextMesh), typeof(MeshRenderer));
				textObject.transform.parent = line.transform;
				textObject.transform.localPosition = new Vector3(currentWidth + indentation, currentLine * m_LineHeight, 0.0f);
				textObject.transform.localScale = Vector3.one * m_CharacterSize;
				textObject.GetComponent<TextMesh>().text = word;

				Renderer textRenderer = textObject.GetComponent<Renderer>();
				float width = textRenderer != null ? textRenderer.bounds.size.x : 0.0f;
				if (currentWidth > 0.0f && currentWidth + indentation + width > maxWidth)
				{
					currentLine--;
					currentWidth = 0.0f;
					m_LineCount++;
					line = NewLine(currentLine);
					indentation = GetLineBreakIndentation();
					textObject.transform.parent = line.transform;
					textObject.transform.localPosition = new Vector3(indentation, currentLine * m_LineHeight, 0.0f);
				}
				currentWidth += width + m_WordSpacing;

				SetClippingShaderOnTextChildren(textObject);
				m_TextMeshes.Add(textObject);
			}
		}

		if (m_AlignCenter)
		{
			AlignCenter();
		}
	}

	/// <summary>
	/// Where lines wrapped automatically start: at the left edge.
	/// </summary>
	protected virtual float GetLineBreakIndentation()
	{
		return 0.0f;
	}

	/// <summary>
	/// A new line object under the text area, at its origin; the words of line n (0, -1, -2...) sit at
	/// y = n * m_LineHeight within it.
	/// </summary>
	protected GameObject NewLine(int lineIndex)
	{
		GameObject line = new GameObject("Line" + (-lineIndex));
		line.transform.parent = transform;
		line.transform.localPosition = Vector3.zero;
		line.transform.localScale = Vector3.one;
		m_Lines.Add(line);
		return line;
	}

	/// <summary>
	/// The text with its line breaks made plain: Windows and old Mac breaks, and the written "\n" of the
	/// localized strings, become '\n'.
	/// </summary>
	protected string ParseAndReplaceText(string text)
	{
		return text.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\\n", "\n");
	}

	/// <summary>
	/// Centres each line on the centre of m_TextBounds.
	/// </summary>
	protected void AlignCenter()
	{
		if (m_TextBounds == null)
		{
			return;
		}

		float center = m_TextBounds.bounds.center.x;
		foreach (GameObject line in m_Lines)
		{
			Renderer[] renderers = line.GetComponentsInChildren<Renderer>();
			if (renderers.Length == 0)
			{
				continue;
			}

			float left = float.MaxValue;
			float right = float.MinValue;
			foreach (Renderer lineRenderer in renderers)
			{
				left = lineRenderer.bounds.min.x < left ? lineRenderer.bounds.min.x : left;
				right = lineRenderer.bounds.max.x > right ? lineRenderer.bounds.max.x : right;
			}

			Vector3 position = line.transform.position;
			position.x += center - (left + right) * 0.5f;
			line.transform.position = position;
		}
	}

	/// <summary>
	/// Gives the renderers of the object and its children the clipping shader, so they are cut at the
	/// edges of the area that shows the text.
	/// </summary>
	protected void SetClippingShaderOnChildren(GameObject obj)
	{
		if (m_ClippingShader == null)
		{
			return;
		}

		foreach (Renderer childRenderer in obj.GetComponentsInChildren<Renderer>())
		{
			childRenderer.material.shader = m_ClippingShader;
		}
	}

	/// <summary>
	/// Gives the text meshes of the object and its children the text clipping shader.
	/// </summary>
	protected void SetClippingShaderOnTextChildren(GameObject obj)
	{
		if (m_TextClippingShader == null)
		{
			return;
		}

		foreach (TextMesh textMesh in obj.GetComponentsInChildren<TextMesh>())
		{
			Renderer textRenderer = textMesh.GetComponent<Renderer>();
			if (textRenderer != null)
			{
				textRenderer.material.shader = m_TextClippingShader;
			}
		}
	}
	#endregion
}
