using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite that plays clips: each clip is a list of its atlas's sprite ids shown in turn at its frame rate,
/// advanced on the frame loop. A clip that was never authored plays as a blank one-second clip of the
/// sprite shown. A clip played once stops on its last frame and calls OnClipCompleted; a looping clip plays
/// until Stop.
/// </summary>
public class BudgeAnimatedSprite : BudgeSprite
{
	#region Declarations
	/// <summary>
	/// One clip: its name, the sprite ids of its frames and its frame rate.
	/// </summary>
	[Serializable]
	public class Clip
	{
		public string name = string.Empty;
		public List<int> m_Frames = new List<int>();
		public float m_FramesPerSecond = 1f;
	}
	#endregion

	#region Members
	[SerializeField]
	protected List<Clip> m_Clips = new List<Clip>();

	private Clip m_CurrentClip = null;
	private int m_CurrentClipId = -1;
	private bool m_IsLooping = false;
	private bool m_IsPlaying = false;
	private float m_ClipTime = 0f;
	#endregion

	#region member variables accessors
	public bool IsPlaying
	{
		get
		{
			return m_IsPlaying;
		}
	}
	#endregion

	#region MonoBehaviour
	private void Update()
	{
		if (!m_IsPlaying)
		{
			return;
		}

		m_ClipTime += Time.deltaTime;
		int frameCount = Math.Max(1, m_CurrentClip.m_Frames.Count);
		int frame = Mathf.FloorToInt(m_ClipTime * m_CurrentClip.m_FramesPerSecond);
		if (frame >= frameCount)
		{
			if (m_IsLooping)
			{
				frame %= frameCount;
				m_ClipTime %= frameCount / m_CurrentClip.m_FramesPerSecond;
			}
			else
			{
				m_IsPlaying = false;
				SetFrame(frameCount - 1);
				OnClipCompleted(m_CurrentClipId);
				return;
			}
		}
		SetFrame(frame);
	}
	#endregion

	#region public methods
	/// <summary>
	/// Plays the clip of that index from its first frame, once or looping.
	/// </summary>
	public void Play(int clipId, bool loop)
	{
		m_CurrentClip = clipId >= 0 && clipId < m_Clips.Count ? m_Clips[clipId] : BlankClip(string.Empty);
		m_CurrentClipId = clipId;
		m_IsLooping = loop;
		m_IsPlaying = true;
		m_ClipTime = 0f;
		SetFrame(0);
	}

	/// <summary>
	/// Stops the clip on the frame shown.
	/// </summary>
	public void Stop()
	{
		m_IsPlaying = false;
	}

	/// <summary>
	/// Shows that frame of the current clip; before any clip, the frames are the atlas's sprites in order.
	/// </summary>
	public void SetFrame(int frame)
	{
		if (m_CurrentClip == null)
		{
			SpriteId = frame;
		}
		else if (m_CurrentClip.m_Frames.Count > 0)
		{
			SpriteId = m_CurrentClip.m_Frames[Math.Max(0, Math.Min(frame, m_CurrentClip.m_Frames.Count - 1))];
		}
	}
	#endregion

	#region protected methods
	/// <summary>
	/// The index of the named clip; a clip never authored is added as a blank one.
	/// </summary>
	protected int GetClipId(string clipName)
	{
		int clipId = m_Clips.FindIndex(clip => clip != null && clip.name == clipName);
		if (clipId < 0)
		{
			m_Clips.Add(BlankClip(clipName));
			clipId = m_Clips.Count - 1;
		}
		return clipId;
	}

	/// <summary>
	/// Called when a clip played once has shown its last frame.
	/// </summary>
	protected virtual void OnClipCompleted(int clipId)
	{
	}
	#endregion

	#region private methods
	private Clip BlankClip(string clipName)
	{
		Clip clip = new Clip();
		clip.name = clipName;
		clip.m_Frames.Add(SpriteId);
		return clip;
	}
	#endregion
}
