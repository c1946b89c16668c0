// Stand-in for the device's native movie player plug-in. No movie is shown: a movie "plays" for
// MovieLength seconds of the frame loop, or until Skip() (the skip button); then its back action is sent to
// the game's FlowManager object, as a native plug-in sends a message to a named object of the scene.
using System.Reflection;
using UnityEngine;

public static class NativeMoviePlayer
{
	public enum eScaleType
	{
		FIT_HEIGHT,
	}

	public enum eAudioFileType
	{
		MP3,
	}

	private const string BACK_ACTION_RECEIVER = "FlowManager";
	private const string BACK_ACTION_METHOD = "TriggerAction";

	/// <summary>How long a movie plays here, in seconds.</summary>
	public static float MovieLength = 5f;
	private static Playback s_Playback;

	public static eAudioFileType AudioFileType { private get; set; }

	/// <summary>The movie playing now, or null.</summary>
	public static string PlayingMovie
	{
		get { return s_Playback != null ? s_Playback.m_Movie : null; }
	}

	public static void Play(string movieName, bool a, bool useSkipButton, string backActionTrigger, eScaleType scaleType, int x, int y, bool showSkipButtonAtStart)
	{
		Debug.Log("Movie: playing " + movieName);
		s_Playback = new GameObject("NativeMoviePlayer").AddComponent<Playback>();
		s_Playback.m_Movie = movieName;
		s_Playback.m_BackAction = backActionTrigger;
		s_Playback.m_TimeLeft = MovieLength;
	}

	/// <summary>The skip button: ends the movie now.</summary>
	public static void Skip()
	{
		if (s_Playback != null)
		{
			s_Playback.End();
		}
	}

	private class Playback : MonoBehaviour
	{
		internal string m_Movie;
		internal string m_BackAction;
		internal float m_TimeLeft;

		private void Update()
		{
			m_TimeLeft -= Time.deltaTime;
			if (m_TimeLeft <= 0f)
			{
				End();
			}
		}

		internal void End()
		{
			Debug.Log("Movie: " + m_Movie + " ended");
			s_Playback = null;
			Destroy(gameObject);
			GameObject receiver = GameObject.Find(BACK_ACTION_RECEIVER);
			if (string.IsNullOrEmpty(m_BackAction) || receiver == null)
			{
				return;
			}
			foreach (MonoBehaviour behaviour in receiver.GetComponents<MonoBehaviour>())
			{
				MethodInfo method = behaviour.GetType().GetMethod(BACK_ACTION_METHOD);
				if (method != null)
				{
					ParameterInfo[] parameters = method.GetParameters();
					object[] args = new object[parameters.Length];
					args[0] = m_BackAction;
					for (int i = 1; i < args.Length; i++)
					{
						args[i] = parameters[i].DefaultValue;
					}
					method.Invoke(behaviour, args);
				}
			}
		}
	}
}
