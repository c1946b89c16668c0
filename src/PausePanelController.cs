using UnityEngine;

/// <summary>
/// The pause button panel shown during the recipe steps. Kept as a state only: shown or hidden. It starts
/// hidden; the step views show it when their step allows pausing.
/// </summary>
public class PausePanelController : SingletonBehaviour<PausePanelController>
{
	private bool m_IsHidden = true;

	#region public methods
	/// <summary>
	/// Shows the pause button panel.
	/// </summary>
	public void Show()
	{
		m_IsHidden = false;
	}

	/// <summary>
	/// Hides the pause button panel.
	/// </summary>
	public void Hide()
	{
		m_IsHidden = true;
	}

	/// <summary>
	/// Hides the panel at once, as when the recipe ends. With the panel kept as a state only, it is the same as Hide.
	/// </summary>
	public void HideImmediately()
	{
		m_IsHidden = true;
	}

	public bool IsHidden()
	{
		return m_IsHidden;
	}
	#endregion
}
