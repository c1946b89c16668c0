using UnityEngine;

/// <summary>
/// Tints an object drawn with the palette shader: SetupColours puts the palette's base, highlight and
/// outline colours into the materials of the object's renderers and of their children.
/// </summary>
public class Colouring : MonoBehaviour
{
	#region Declarations
	private const string BASE_COLOR_PROPERTY = "_BaseColor";
	private const string HIGHLIGHT_COLOR_PROPERTY = "_HighlightColor";
	private const string OUTLINE_COLOR_PROPERTY = "_OutlineColor";
	#endregion

	#region Members
	public Palette m_Palette = new Palette();
	#endregion

	#region MonoBehaviour
	private void Start()
	{
		SetupColours();
	}
	#endregion

	#region public methods
	public void SetupColours()
	{
		foreach (Renderer colouredRenderer in GetComponentsInChildren<Renderer>())
		{
			colouredRenderer.material.SetColor(BASE_COLOR_PROPERTY, m_Palette.m_ColourBase);
			colouredRenderer.material.SetColor(HIGHLIGHT_COLOR_PROPERTY, m_Palette.m_ColourHighlight);
			colouredRenderer.material.SetColor(OUTLINE_COLOR_PROPERTY, m_Palette.m_ColourOutline);
		}
	}
	#endregion
}
