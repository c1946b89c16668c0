using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The narrator: plays voice-over lines one at a time through the AudioManager. A forced line cuts the
/// one playing; a queued line waits behind the one playing and those queued before it; any other line
/// plays only when no line is playing, and is dropped otherwise. m_OnQueuedVOsEnded is called when a line
/// ends and none is left in the queue. The narrator's window is a GameObject shown or removed; it holds
/// the narrator's sprite, VOAnimation, whose frame each step sets.
/// </summary>
public class VOController : SingletonBehaviour<VOController>
{
	#region Declarations
	private const string WINDOW_NAME = "VOWindow";

	/// <summary>
	/// One voice-over line: its clip path under Audio/VO (folder and clip name, no extension), the
	/// narrator's animation type, and whether it waits in the queue or cuts the line playing.
	/// </summary>
	public struct sVOInfo
	{
		public string m_Path;
		public string m_AnimationType;
		public bool m_IsQueued;
		public bool m_IsForced;

		public sVOInfo(string path, string animationType, bool addToQueue, bool forcePlay)
		{
			m_Path = path;
			m_AnimationType = animationType;
			m_IsQueued = addToQueue;
			m_IsForced = forcePlay;
		}
	}
	#endregion

	#region Members
	/// <summary>
	/// Called when a line ends and the queue is empty.
	/// </summary>
	public Action m_OnQueuedVOsEnded = null;

	private Queue<sVOInfo> m_Queue = new Queue<sVOInfo>();
	private bool m_IsPlaying = false;
	/// <summary>
	/// Counts the lines played, so that the end of a line that was cut is not taken for the end of the
	/// line that replaced it.
	/// </summary>
	private int m_PlayCount = 0;
	private GameObject m_Window = null;
	#endregion

	#region member variables accessors
	/// <summary>
	/// True when no voice-over line is playing.
	/// </summary>
	public bool CanPlayVO
	{
		get
		{
			return !m_IsPlaying && !IsAudioPlayingVO();
		}
	}

	/// <summary>
	/// The narrator's sprite, on the window; null while there is no window.
	/// </summary>
	public BudgeAnimatedSprite VOAnimation { get; private set; }
	#endregion

	#region MonoBehaviour
	private void Update()
	{
		if (m_IsPlaying)
		{
			// A line cut from outside (AudioManager.StopVOSFX) ends here as one that ended.
			if (!IsAudioPlayingVO())
			{
				OnVOEnded(m_PlayCount);
			}
		}
		else if (m_Queue.Count > 0 && !IsAudioPlayingVO())
		{
			// Lines queued behind a line that the AudioManager played for another caller.
			PlayNext();
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// Plays the line as its flags say; an empty path (VOData.NULL_VO) plays nothing.
	/// </summary>
	public void PlayVO(sVOInfo info)
	{
		if (string.IsNullOrEmpty(info.m_Path))
		{
			return;
		}

		if (info.m_IsForced)
		{
			// The queue is kept: it goes on once the forced line ends.
			StopCurrent();
			Play(info);
		}
		else if (CanPlayVO)
		{
			Play(info);
		}
		else if (info.m_IsQueued)
		{
			m_Queue.Enqueue(info);
		}
	}

	/// <summary>
	/// Stops the line playing and empties the queue; m_OnQueuedVOsEnded is not called.
	/// </summary>
	public void StopVO()
	{
		m_Queue.Clear();
		StopCurrent();
	}

	/// <summary>
	/// Puts the narrator's window on screen, creating it the first time.
	/// </summary>
	public void CreateWindow(bool show)
	{
		if (m_Window == null)
		{
			m_Window = new GameObject(WINDOW_NAME);
			VOAnimation = m_Window.AddComponent<BudgeAnimatedSprite>();
			m_Window.transform.parent = transform;
		}
		m_Window.SetActive(show);
	}

	/// <summary>
	/// Takes the narrator's window off screen; destroying it also forgets it, so the next CreateWindow
	/// makes a new one. The window has no animation here, so animated and not are the same.
	/// </summary>
	public void RemoveWindow(bool animated = false, bool destroy = false)
	{
		if (m_Window == null)
		{
			return;
		}

		if (destroy)
		{
			Destroy(m_Window);
			m_Window = null;
		}
		else
		{
			m_Window.SetActive(false);
		}
	}
	#endregion

	#region private methods
	private void Play(sVOInfo info)
	{
		m_IsPlaying = true;
		int playCount = ++m_PlayCount;
		// With voice-overs off the AudioManager calls back at once, and the queue moves on at once.
		AudioManager.Instance.PlayVOSFXWithCallback(info.m_Path, () => OnVOEnded(playCount));
	}

	private void PlayNext()
	{
		if (m_Queue.Count > 0)
		{
			Play(m_Queue.Dequeue());
		}
	}

	private void StopCurrent()
	{
		if (m_IsPlaying)
		{
			m_IsPlaying = false;
			m_PlayCount++;
			if (!AudioManager.IsInstanceNull)
			{
				AudioManager.Instance.StopVOSFX();
			}
		}
	}

	private void OnVOEnded(int playCount)
	{
		if (!m_IsPlaying || playCount != m_PlayCount)
		{
			return;
		}
		m_IsPlaying = false;

		if (m_Queue.Count > 0)
		{
			PlayNext();
		}
		else if (m_OnQueuedVOsEnded != null)
		{
			m_OnQueuedVOsEnded();
		}
	}

	private static bool IsAudioPlayingVO()
	{
		return !AudioManager.IsInstanceNull && AudioManager.Instance.IsVOSFXPlaying();
	}
	#endregion
}
