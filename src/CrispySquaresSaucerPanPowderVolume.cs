/// <summary>
/// The cereal powder of the crispy squares pan: it shrinks as it is stirred into the melted
/// mixture, while its ratio still tells that cereal was added.
/// </summary>
public class CrispySquaresSaucerPanPowderVolume : Volume
{
	/// <summary>
	/// Shows the powder at the given share of its current ratio, leaving the ratio as it is.
	/// </summary>
	public void ScaleDown(float ratio)
	{
		ApplyScale(m_Ratio * UnityEngine.Mathf.Clamp01(ratio));
	}
}
