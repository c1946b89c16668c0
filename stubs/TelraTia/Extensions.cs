// Stand-in for the studio's TelraTia.Extensions helpers: stoppable coroutines and the dictionary value test.
// Written from the game's calls, not from the original library.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.Extensions
{
	/// <summary>
	/// A routine that its MonoBehaviour runs with StartCoroutine; after Stop() it ends at its next step.
	/// It is itself the IEnumerator the engine runs, so StopCoroutine can be given it too.
	/// </summary>
	public class StoppableCoroutine : IEnumerator
	{
		private readonly IEnumerator m_Routine;
		private bool m_IsStopped;

		public StoppableCoroutine(IEnumerator routine)
		{
			m_Routine = routine;
		}

		public object Current
		{
			get { return m_Routine.Current; }
		}

		public bool MoveNext()
		{
			return !m_IsStopped && m_Routine.MoveNext();
		}

		public void Reset()
		{
			m_Routine.Reset();
		}

		public void Stop()
		{
			m_IsStopped = true;
		}
	}

	public static class MonoBehaviourExtensions
	{
		/// <summary>
		/// Starts the routine on the owner at once. The game passes true or false for the flag, but every
		/// caller expects its routine to run either way and none shows what false would change, so the
		/// flag has no effect here.
		/// </summary>
		public static StoppableCoroutine StartStoppableCoroutine(this MonoBehaviour owner, IEnumerator routine, bool flag)
		{
			return Start(owner, new StoppableCoroutine(routine));
		}

		internal static T Start<T>(MonoBehaviour owner, T coroutine) where T : StoppableCoroutine
		{
			owner.StartCoroutine(coroutine);
			return coroutine;
		}
	}

	public static class DictionaryExtensions
	{
		/// <summary>
		/// True when the key is present and its value Equals the given one (false for a null dictionary).
		/// </summary>
		public static bool ValueEquals(this Dictionary<string, object> dictionary, string key, object value)
		{
			object stored;
			return dictionary != null && dictionary.TryGetValue(key, out stored) && Equals(stored, value);
		}
	}
}
