using System;
using UnityEngine;

/// <summary>
/// The three colours of a palette-shaded sprite: base, highlight and outline.
/// </summary>
[Serializable]
public class Palette
{
	public Color m_ColourBase = Color.white;
	public Color m_ColourHighlight = Color.white;
	public Color m_ColourOutline = Color.white;
}
