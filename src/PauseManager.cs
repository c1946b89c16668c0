using UnityEngine;

/// <summary>
/// Game pause state. The game's timed objects read IsPaused and hold still while it is set; the pause panel
/// pauses the game and the views resume it when they get the focus back.
/// </summary>
public class PauseManager : SingletonBehaviour<PauseManager>
{
	private bool m_IsPaused = false;

	#region member variables accessors
	public bool IsPaused
	{
		get
		{
			return m_IsPaused;
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// Pauses the game; calling it again while paused does nothing.
	/// </summary>
	public void Pause()
	{
		m_IsPaused = true;
	}

	/// <summary>
	/// Resumes the game; calling it while not paused does nothing.
	/// </summary>
	public void Resume()
	{
		m_IsPaused = false;
	}
	#endregion
}
