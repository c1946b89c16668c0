// Stand-in for the studio's LandanoStudios.Extensions, the renamed twin of TelraTia.Extensions: the same
// helpers, forwarded to the TelraTia stand-in.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LandanoStudios.Extensions
{
	public class StoppableCoroutine : TelraTia.Extensions.StoppableCoroutine
	{
		public StoppableCoroutine(IEnumerator routine) : base(routine)
		{
		}
	}

	public static class ForwardedExtensions
	{
		public static StoppableCoroutine StartStoppableCoroutine(this MonoBehaviour owner, IEnumerator routine, bool flag)
		{
			return TelraTia.Extensions.MonoBehaviourExtensions.Start(owner, new StoppableCoroutine(routine));
		}

		public static bool ValueEquals(this Dictionary<string, object> dictionary, string key, object value)
		{
			return TelraTia.Extensions.DictionaryExtensions.ValueEquals(dictionary, key, value);
		}
	}
}
