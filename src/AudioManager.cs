using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds through AudioSources on its own GameObject: one music track at a time, one-shot
/// sound effects (by clip or by name, at once or after a delay), looping sound effects held under a key
/// (an optional start clip, then the loop until stopped, then an optional end clip) and one voice-over line
/// at a time, which can call back when it ends. Named clips are loaded from Resources: music from
/// Audio/Music, sound effects from Audio/SFX and voice-overs from Audio/VO.
/// </summary>
public class AudioManager : SingletonBehaviour<AudioManager>
{
	#region Declarations
	private const string MUSIC_FOLDER = "Audio/Music/";
	private const string SFX_FOLDER = "Audio/SFX/";
	private const string VO_FOLDER = "Audio/VO/";
	private const string STEP_PAYOFF_SFX = "SFX_StepPayoff";
	private const string FINAL_PAYOFF_SFX = "SFX_FinalPayoff";
	/// <summary>
	/// Seconds a fading music or loop takes to go from silent to its volume, or back.
	/// </summary>
	private const float FADE_DURATION = 0.5f;

	/// <summary>
	/// A looping sound effect held under a key. While its start clip plays the loop waits; the loop then
	/// plays on the same source until the key is stopped.
	/// </summary>
	private class LoopingSFX
	{
		public AudioSource m_Source;
		public AudioClip m_Loop;
		public AudioClip m_End;
		public float m_Volume;
		public bool m_IsStarting;
	}

	/// <summary>
	/// A volume change of a source over FADE_DURATION; a fade out stops the source at its end.
	/// </summary>
	private class Fade
	{
		public AudioSource m_Source;
		public float m_From;
		public float m_To;
		public float m_Elapsed;
		public bool m_StopAtEnd;
	}

	/// <summary>
	/// A one-shot sound effect waiting for its delay to pass.
	/// </summary>
	private class DelayedSFX
	{
		public AudioClip m_Clip;
		public float m_Volume;
		public bool m_Loop;
		public float m_TimeRemaining;
	}
	#endregion

	#region Members
	public float m_SFXVolume = 1f;
	public float m_MusicVolume = 1f;
	public float m_VOVolume = 1f;
	public bool m_IsVOEnabled = true;
	/// <summary>
	/// The payoff sounds; when none is set the clips SFX_StepPayoff and SFX_FinalPayoff are loaded.
	/// </summary>
	public AudioClip m_StepPayoffSFX = null;
	public AudioClip m_FinalPayoffSFX = null;

	private AudioSource m_MusicSource = null;
	private AudioSource m_VOSource = null;
	private Action m_VOCallback = null;
	/// <summary>
	/// Every sound effect source; one that is not playing and not held by a loop or a fade is free.
	/// </summary>
	private List<AudioSource> m_SFXSources = new List<AudioSource>();
	private HashSet<AudioSource> m_HeldSources = new HashSet<AudioSource>();
	private Dictionary<string, LoopingSFX> m_LoopingSFX = new Dictionary<string, LoopingSFX>();
	private List<DelayedSFX> m_DelayedSFX = new List<DelayedSFX>();
	private List<Fade> m_Fades = new List<Fade>();
	#endregion

	#region Properties
	/// <summary>
	/// True while a music track plays and is not fading out.
	/// </summary>
	public bool IsPlayingMusic
	{
		get
		{
			return m_MusicSource != null && m_MusicSource.isPlaying && !IsFadingOut(m_MusicSource);
		}
	}

	/// <summary>
	/// Whether voice-over lines are played; when off they are skipped and their callbacks run at once.
	/// </summary>
	public bool IsVOEnabled
	{
		get
		{
			return m_IsVOEnabled;
		}
	}

	/// <summary>
	/// The volume of the sound effects (0 to 1).
	/// </summary>
	public float SFXVolume
	{
		get
		{
			return m_SFXVolume;
		}
	}

	private AudioSource MusicSource
	{
		get
		{
			if (m_MusicSource == null)
			{
				m_MusicSource = gameObject.AddComponent<AudioSource>();
				m_MusicSource.loop = true;
			}
			return m_MusicSource;
		}
	}

	private AudioSource VOSource
	{
		get
		{
			if (m_VOSource == null)
			{
				m_VOSource = gameObject.AddComponent<AudioSource>();
			}
			return m_VOSource;
		}
	}
	#endregion

	#region MonoBehaviour
	private void Update()
	{
		float deltaTime = Time.deltaTime;
		UpdateDelayedSFX(deltaTime);
		UpdateLoopingSFX();
		UpdateFades(deltaTime);
		UpdateVO();
	}
	#endregion

	#region Music
	/// <summary>
	/// Plays the named in-game music in a loop (Audio/Music/name); the same track already playing goes on.
	/// </summary>
	public void PlayBackgroundTheme(string name)
	{
		PlayMusic(name);
	}

	/// <summary>
	/// Plays the named menu music in a loop (Audio/Music/name); the same track already playing goes on.
	/// </summary>
	public void PlayUIMusic(string name)
	{
		PlayMusic(name);
	}

	/// <summary>
	/// Stops the music, fading it out unless told not to.
	/// </summary>
	public void StopMusic(bool fade = true)
	{
		if (m_MusicSource == null || !m_MusicSource.isPlaying)
		{
			return;
		}

		if (fade)
		{
			if (!IsFadingOut(m_MusicSource))
			{
				StartFade(m_MusicSource, 0f, true);
			}
		}
		else
		{
			CancelFade(m_MusicSource);
			m_MusicSource.Stop();
		}
	}

	private void PlayMusic(string name)
	{
		AudioClip clip = LoadClip(MUSIC_FOLDER, name);
		if (clip == null)
		{
			return;
		}

		AudioSource source = MusicSource;
		if (source.clip == clip && IsPlayingMusic)
		{
			return;
		}

		CancelFade(source);
		source.Stop();
		source.clip = clip;
		source.loop = true;
		source.volume = m_MusicVolume;
		source.Play();
	}
	#endregion

	#region Sound effects
	/// <summary>
	/// Plays a sound effect once at the sound effect volume.
	/// </summary>
	public void PlaySFX(AudioClip clip)
	{
		PlaySFX(clip, 0f);
	}

	/// <summary>
	/// Plays a sound effect once at the sound effect volume, after the given delay in seconds.
	/// </summary>
	public void PlaySFX(AudioClip clip, float delay)
	{
		PlayOneShot(clip, m_SFXVolume, false, delay);
	}

	/// <summary>
	/// Plays the named sound effect (Audio/SFX/name) after the delay; a looping one plays until StopSFX.
	/// </summary>
	public void PlaySFX(string sfxName, bool loop, float delay = 0f)
	{
		PlayOneShot(LoadClip(SFX_FOLDER, sfxName), m_SFXVolume, loop, delay);
	}

	/// <summary>
	/// Plays a sound effect once at the given volume (0 to 1).
	/// </summary>
	public void PlaySFXatVolume(AudioClip clip, float volume)
	{
		PlayOneShot(clip, volume, false, 0f);
	}

	/// <summary>
	/// Plays one clip of the array, picked at random; null entries are skipped.
	/// </summary>
	public void PlayRandomSFX(AudioClip[] clips)
	{
		if (clips == null)
		{
			return;
		}

		List<AudioClip> candidates = new List<AudioClip>();
		foreach (AudioClip clip in clips)
		{
			if (clip != null)
			{
				candidates.Add(clip);
			}
		}
		if (candidates.Count > 0)
		{
			PlaySFX(candidates[UnityEngine.Random.Range(0, candidates.Count)]);
		}
	}

	/// <summary>
	/// Plays the payoff sound: the short one of a completed step, or the one of the finished dessert.
	/// </summary>
	public void PlayPayoffSFX(bool isStepPayoff)
	{
		AudioClip clip = isStepPayoff ? m_StepPayoffSFX : m_FinalPayoffSFX;
		if (clip == null)
		{
			clip = LoadClip(SFX_FOLDER, isStepPayoff ? STEP_PAYOFF_SFX : FINAL_PAYOFF_SFX);
		}
		PlaySFX(clip);
	}

	/// <summary>
	/// True while the clip plays as a one-shot sound effect, or waits for its delay.
	/// </summary>
	public bool IsSFXPlaying(AudioClip clip)
	{
		if (clip == null)
		{
			return false;
		}

		foreach (AudioSource source in m_SFXSources)
		{
			if (!m_HeldSources.Contains(source) && source.isPlaying && source.clip == clip)
			{
				return true;
			}
		}
		return m_DelayedSFX.Exists(delayed => delayed.m_Clip == clip);
	}

	/// <summary>
	/// Stops every one-shot sound effect, and those waiting for their delay; looping ones go on.
	/// </summary>
	public void StopSFX()
	{
		foreach (AudioSource source in m_SFXSources)
		{
			if (!m_HeldSources.Contains(source))
			{
				source.Stop();
			}
		}
		m_DelayedSFX.Clear();
	}

	/// <summary>
	/// Stops the one-shot sound effects playing the clip, and those of the clip waiting for their delay.
	/// </summary>
	public void StopSFX(AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}

		foreach (AudioSource source in m_SFXSources)
		{
			if (!m_HeldSources.Contains(source) && source.clip == clip)
			{
				source.Stop();
			}
		}
		m_DelayedSFX.RemoveAll(delayed => delayed.m_Clip == clip);
	}

	private void PlayOneShot(AudioClip clip, float volume, bool loop, float delay)
	{
		if (clip == null)
		{
			return;
		}

		if (delay > 0f)
		{
			DelayedSFX delayed = new DelayedSFX();
			delayed.m_Clip = clip;
			delayed.m_Volume = volume;
			delayed.m_Loop = loop;
			delayed.m_TimeRemaining = delay;
			m_DelayedSFX.Add(delayed);
			return;
		}

		AudioSource source = GetFreeSource();
		source.clip = clip;
		source.loop = loop;
		source.volume = volume;
		source.Play();
	}

	private void UpdateDelayedSFX(float deltaTime)
	{
		if (m_DelayedSFX.Count == 0)
		{
			return;
		}

		foreach (DelayedSFX delayed in m_DelayedSFX.ToArray())
		{
			delayed.m_TimeRemaining -= deltaTime;
			if (delayed.m_TimeRemaining <= 0f)
			{
				m_DelayedSFX.Remove(delayed);
				PlayOneShot(delayed.m_Clip, delayed.m_Volume, delayed.m_Loop, 0f);
			}
		}
	}

	/// <summary>
	/// A sound effect source that is neither playing nor held, made when all are busy.
	/// </summary>
	private AudioSource GetFreeSource()
	{
		foreach (AudioSource source in m_SFXSources)
		{
			if (source != null && !source.isPlaying && !m_HeldSources.Contains(source))
			{
				return source;
			}
		}

		AudioSource added = gameObject.AddComponent<AudioSource>();
		m_SFXSources.Add(added);
		return added;
	}
	#endregion

	#region Looping sound effects
	/// <summary>
	/// Loops the clip under the key at the sound effect volume until StopLoopingSFX.
	/// </summary>
	public void PlayLoopingSFX(string key, AudioClip loop)
	{
		PlayLoopingSFX(key, null, loop, null, m_SFXVolume, false);
	}

	/// <summary>
	/// Loops the clip under the key at the volume until StopLoopingSFX, fading it in when asked.
	/// </summary>
	public void PlayLoopingSFX(string key, AudioClip loop, float volume, bool fadeIn)
	{
		PlayLoopingSFX(key, null, loop, null, volume, fadeIn);
	}

	/// <summary>
	/// Plays the start clip, then loops the loop clip under the key until StopLoopingSFX plays the end
	/// clip; each clip but the loop may be null.
	/// </summary>
	public void PlayLoopingSFX(string key, AudioClip start, AudioClip loop, AudioClip end)
	{
		PlayLoopingSFX(key, start, loop, end, m_SFXVolume, false);
	}

	/// <summary>
	/// As the four-clip call, at the given volume, fading in when asked. A key already looping the same
	/// clip goes on (at the new volume); a key looping another clip is replaced without its end clip.
	/// </summary>
	public void PlayLoopingSFX(string key, AudioClip start, AudioClip loop, AudioClip end, float volume, bool fadeIn = false)
	{
		if (key == null || loop == null)
		{
			return;
		}

		LoopingSFX current;
		if (m_LoopingSFX.TryGetValue(key, out current))
		{
			if (current.m_Loop == loop)
			{
				current.m_End = end;
				current.m_Volume = volume;
				CancelFade(current.m_Source);
				current.m_Source.volume = volume;
				return;
			}
			RemoveLoopingSFX(key);
		}

		LoopingSFX looping = new LoopingSFX();
		looping.m_Source = GetFreeSource();
		looping.m_Loop = loop;
		looping.m_End = end;
		looping.m_Volume = volume;
		looping.m_IsStarting = start != null;
		m_HeldSources.Add(looping.m_Source);
		m_LoopingSFX.Add(key, looping);

		AudioSource source = looping.m_Source;
		source.clip = start != null ? start : loop;
		source.loop = start == null;
		source.volume = fadeIn ? 0f : volume;
		source.Play();
		if (fadeIn)
		{
			StartFade(source, volume, false);
		}
	}

	/// <summary>
	/// True from PlayLoopingSFX until the key is stopped or removed.
	/// </summary>
	public bool IsLoopingSFXPlaying(string key)
	{
		return key != null && m_LoopingSFX.ContainsKey(key);
	}

	/// <summary>
	/// Stops the loop of the key and plays its end clip.
	/// </summary>
	public void StopLoopingSFX(string key)
	{
		StopLoopingSFX(key, false);
	}

	/// <summary>
	/// Stops the loop of the key: at once with its end clip, or, when fading out, by fading the loop out
	/// without the end clip.
	/// </summary>
	public void StopLoopingSFX(string key, bool fadeOut)
	{
		LoopingSFX looping;
		if (key == null || !m_LoopingSFX.TryGetValue(key, out looping))
		{
			return;
		}
		m_LoopingSFX.Remove(key);

		if (fadeOut && looping.m_Source.isPlaying)
		{
			// The source stays held until its fade ends.
			StartFade(looping.m_Source, 0f, true);
			return;
		}

		ReleaseSource(looping.m_Source);
		if (looping.m_End != null)
		{
			PlayOneShot(looping.m_End, looping.m_Volume, false, 0f);
		}
	}

	/// <summary>
	/// Stops the loop of the key at once, without its end clip, and forgets it.
	/// </summary>
	public void RemoveLoopingSFX(string key)
	{
		LoopingSFX looping;
		if (key == null || !m_LoopingSFX.TryGetValue(key, out looping))
		{
			return;
		}
		m_LoopingSFX.Remove(key);
		ReleaseSource(looping.m_Source);
	}

	/// <summary>
	/// A loop whose start clip has ended goes on with its loop clip.
	/// </summary>
	private void UpdateLoopingSFX()
	{
		foreach (LoopingSFX looping in m_LoopingSFX.Values)
		{
			if (looping.m_IsStarting && !looping.m_Source.isPlaying)
			{
				looping.m_IsStarting = false;
				looping.m_Source.clip = looping.m_Loop;
				looping.m_Source.loop = true;
				looping.m_Source.Play();
			}
		}
	}

	private void ReleaseSource(AudioSource source)
	{
		CancelFade(source);
		source.Stop();
		source.loop = false;
		m_HeldSources.Remove(source);
	}
	#endregion

	#region Voice-overs
	/// <summary>
	/// Plays the voice-over line (Audio/VO/path) in place of the one playing, whose callback is dropped;
	/// the callback runs when the line ends, or at once when voice-overs are off or the path is empty.
	/// </summary>
	public void PlayVOSFXWithCallback(string path, Action callback)
	{
		StopVOSFX();

		AudioClip clip = string.IsNullOrEmpty(path) ? null : LoadClip(VO_FOLDER, path);
		if (!m_IsVOEnabled || clip == null)
		{
			if (callback != null)
			{
				callback();
			}
			return;
		}

		AudioSource source = VOSource;
		source.clip = clip;
		source.loop = false;
		source.volume = m_VOVolume;
		source.Play();
		m_VOCallback = callback;
	}

	/// <summary>
	/// True while a voice-over line plays.
	/// </summary>
	public bool IsVOSFXPlaying()
	{
		return m_VOSource != null && m_VOSource.isPlaying;
	}

	/// <summary>
	/// Stops the voice-over line; its callback is dropped.
	/// </summary>
	public void StopVOSFX()
	{
		m_VOCallback = null;
		if (m_VOSource != null)
		{
			m_VOSource.Stop();
		}
	}

	private void UpdateVO()
	{
		if (m_VOCallback != null && !IsVOSFXPlaying())
		{
			Action callback = m_VOCallback;
			m_VOCallback = null;
			callback();
		}
	}
	#endregion

	#region Fades
	private void StartFade(AudioSource source, float to, bool stopAtEnd)
	{
		CancelFade(source);

		Fade fade = new Fade();
		fade.m_Source = source;
		fade.m_From = source.volume;
		fade.m_To = to;
		fade.m_StopAtEnd = stopAtEnd;
		m_Fades.Add(fade);
	}

	private void CancelFade(AudioSource source)
	{
		m_Fades.RemoveAll(fade => fade.m_Source == source);
	}

	private bool IsFadingOut(AudioSource source)
	{
		return m_Fades.Exists(fade => fade.m_Source == source && fade.m_StopAtEnd);
	}

	private void UpdateFades(float deltaTime)
	{
		if (m_Fades.Count == 0)
		{
			return;
		}

		foreach (Fade fade in m_Fades.ToArray())
		{
			fade.m_Elapsed += deltaTime;
			float ratio = fade.m_Elapsed / FADE_DURATION;
			fade.m_Source.volume = Mathf.Lerp(fade.m_From, fade.m_To, ratio);
			if (ratio >= 1f)
			{
				m_Fades.Remove(fade);
				if (fade.m_StopAtEnd)
				{
					fade.m_Source.Stop();
					// A faded-out loop gives its source back to the pool.
					fade.m_Source.loop = false;
					m_HeldSources.Remove(fade.m_Source);
				}
			}
		}
	}
	#endregion

	#region Loading
	private static AudioClip LoadClip(string folder, string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}

		AudioClip clip = Resources.Load(folder + name, typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			Debug.LogWarning("AudioManager: no clip at " + folder + name);
		}
		return clip;
	}
	#endregion
}
