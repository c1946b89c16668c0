// Stand-in for the Unity engine (UnityEngine): AudioSource, a component that plays an audio clip. Nothing is
// heard: a source keeps its clip, volume and loop state and "plays" for its clip's length on the frame loop.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[SerializeField]
		private AudioClip m_Clip;
		[SerializeField]
		private float m_Volume = 1f;
		[SerializeField]
		private bool m_Loop;
		[NonSerialized]
		private bool m_Playing;
		[NonSerialized]
		private float m_Time;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool isPlaying { get { return m_Playing; } }

		/// <summary>The play position in seconds within the clip.</summary>
		public float time { get { return m_Time; } set { m_Time = value; } }

		/// <summary>Plays the clip from the start; without a clip nothing plays.</summary>
		public void Play()
		{
			m_Time = 0f;
			m_Playing = m_Clip != null;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Time = 0f;
		}

		internal override void Tick(float deltaTime)
		{
			if (!m_Playing)
			{
				return;
			}
			if (m_Clip == null)
			{
				Stop();
				return;
			}
			m_Time += deltaTime;
			if (m_Time >= m_Clip.length)
			{
				if (m_Loop && m_Clip.length > 0f)
				{
					m_Time %= m_Clip.length;
				}
				else
				{
					Stop();
				}
			}
		}
	}
}
