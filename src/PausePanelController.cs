using UnityEngine;

/// <summary>
/// The pause button panel shown during the recipe steps. It starts hidden; the step views show it when their
/// step allows pausing. A tap on its button pauses the game and opens the pause menu over the step.
/// </summary>
public class PausePanelController : SingletonBehaviour<PausePanelController>, IObserver
{
	private const string PAUSE_MENU_ACTION = "OPEN_PAUSE_MENU";

	public UIButton m_PauseButton = null;

	private bool m_IsHidden = true;

	#region MonoBehaviour
	protected void Start()
	{
		if (m_PauseButton != null)
		{
			m_PauseButton.RegisterObserver(this);
		}
		SetHidden(m_IsHidden);
	}
	#endregion

	#region public methods
	/// <summary>
	/// Shows the pause button panel.
	/// </summary>
	public void Show()
	{
		SetHidden(false);
	}

	/// <summary>
	/// Hides the pause button panel.
	/// </summary>
	public void Hide()
	{
		SetHidden(true);
	}

	/// <summary>
	/// Hides the panel at once, as when the recipe ends. The button has no hiding animation, so it is the same as Hide.
	/// </summary>
	public void HideImmediately()
	{
		SetHidden(true);
	}

	public bool IsHidden()
	{
		return m_IsHidden;
	}

	/// <summary>
	/// The pause button fired: the game pauses and the pause menu opens, once until the game resumes.
	/// </summary>
	public void OnNotify(ISubject subject, object args)
	{
		if (m_PauseButton.IsFired(subject, args) && !PauseManager.Instance.IsPaused)
		{
			PauseManager.Instance.Pause();
			FlowManager.Instance.TriggerAction(PAUSE_MENU_ACTION);
		}
	}
	#endregion

	private void SetHidden(bool isHidden)
	{
		m_IsHidden = isHidden;
		if (m_PauseButton != null)
		{
			m_PauseButton.SetActive(!isHidden);
		}
	}
}
