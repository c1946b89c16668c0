using UnityEngine;

/// <summary>
/// Shades of a colour, as the tinted materials use them for highlights and outlines.
/// </summary>
public static class ColorExtensions
{
	/// <summary>
	/// The colour moved towards black by the ratio (0.1 takes a tenth off each channel); alpha is
	/// kept.
	/// </summary>
	public static Color Darken(this Color color, float ratio = 0.1f)
	{
		return new Color(color.r * (1f - ratio), color.g * (1f - ratio), color.b * (1f - ratio), color.a);
	}

	/// <summary>
	/// The colour moved towards white by the ratio (0.1 closes a tenth of the gap to 1 on each
	/// channel); alpha is kept.
	/// </summary>
	public static Color Lighten(this Color color, float ratio = 0.1f)
	{
		return new Color(color.r + (1f - color.r) * ratio, color.g + (1f - color.g) * ratio, color.b + (1f - color.b) * ratio, color.a);
	}
}
