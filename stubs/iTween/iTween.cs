// Stand-in for the iTween library (global namespace): a tween is a component added to the moved object,
// advanced in its Update with Time.deltaTime, that removes itself when done and sends its "oncomplete"
// (and each frame its "onupdate") method by name to the MonoBehaviours of the target object.
// Written from the game's calls, not from the original library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
	#region Types
	public enum EaseType
	{
		linear,
		easeInOutQuad
	}

	private enum eKind
	{
		MOVE,
		ROTATE,
		SCALE,
		PUNCH_SCALE,
		SHAKE_POSITION
	}
	#endregion

	#region Fields
	/// <summary>
	/// The names ("name" key) of the running tweens, one entry per named tween.
	/// </summary>
	public static ArrayList tweens = new ArrayList();

	private static readonly List<iTween> s_Running = new List<iTween>();

	private eKind m_Kind;
	private Hashtable m_Args;
	private string m_Name;
	private bool m_IsStarted;
	private bool m_IsStopped;
	private bool m_IsLocal;
	private float m_Elapsed;
	private float m_Duration;
	private Vector3 m_From;
	private Vector3 m_To;
	private Vector3[] m_Path;
	private float m_PathLength;
	#endregion

	#region Public API
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, eKind.MOVE);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, eKind.ROTATE);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, eKind.SCALE);
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, args, eKind.PUNCH_SCALE);
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, eKind.SHAKE_POSITION);
	}

	/// <summary>
	/// Stops every tween on the object where it stands, without its oncomplete.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in Running())
		{
			if (tween.gameObject == target)
			{
				tween.Remove();
			}
		}
	}

	/// <summary>
	/// Stops every tween of that name, on any object, without its oncomplete.
	/// </summary>
	public static void StopByName(string name)
	{
		foreach (iTween tween in Running())
		{
			if (tween.m_Name == name)
			{
				tween.Remove();
			}
		}
	}
	#endregion

	#region Tween
	private static void Launch(GameObject target, Hashtable args, eKind kind)
	{
		// A new tween replaces the one of the same kind already running on the object.
		foreach (iTween running in Running())
		{
			if (running.gameObject == target && running.m_Kind == kind)
			{
				running.Remove();
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween.m_Kind = kind;
		// Copied: callers clear and reuse their table for the next tween.
		tween.m_Args = new Hashtable(args);
		tween.m_Name = args["name"] as string;
		s_Running.Add(tween);
		if (tween.m_Name != null)
		{
			tweens.Add(tween.m_Name);
		}
	}

	private static iTween[] Running()
	{
		// Drops tweens destroyed with their object.
		foreach (iTween tween in s_Running.ToArray())
		{
			if (tween == null)
			{
				tween.Unregister();
			}
		}
		return s_Running.ToArray();
	}

	private void Unregister()
	{
		if (s_Running.Remove(this) && m_Name != null)
		{
			tweens.Remove(m_Name);
		}
	}

	private void Remove()
	{
		m_IsStopped = true;
		Unregister();
		Destroy(this);
	}

	private void OnDestroy()
	{
		m_IsStopped = true;
		Unregister();
	}

	private void Update()
	{
		if (m_IsStopped)
		{
			return;
		}
		if (!m_IsStarted)
		{
			Begin();
		}

		m_Elapsed += Time.deltaTime;
		float percent = (m_Duration > 0.0f) ? Mathf.Clamp01(m_Elapsed / m_Duration) : 1.0f;
		Apply(percent);
		SendCallback("onupdate");

		if (percent >= 1.0f && !m_IsStopped)
		{
			Remove();
			SendCallback("oncomplete");
		}
	}

	/// <summary>
	/// Reads the start values on the first frame; "speed" gives time = distance / speed.
	/// </summary>
	private void Begin()
	{
		m_IsStarted = true;
		m_IsLocal = m_Args.ContainsKey("space") && !Space.World.Equals(m_Args["space"]);
		float distance = 0.0f;

		switch (m_Kind)
		{
			case eKind.MOVE:
				if (m_Args["path"] is Vector3[])
				{
					List<Vector3> path = new List<Vector3>((Vector3[])m_Args["path"]);
					if (!false.Equals(m_Args["movetopath"]))
					{
						path.Insert(0, transform.position);
					}
					m_Path = path.ToArray();
					for (int i = 1; i < m_Path.Length; i++)
					{
						m_PathLength += Vector3.Distance(m_Path[i - 1], m_Path[i]);
					}
					distance = m_PathLength;
				}
				else
				{
					m_From = m_IsLocal ? transform.localPosition : transform.position;
					m_To = (Vector3)m_Args["position"];
					distance = Vector3.Distance(m_From, m_To);
				}
				break;
			case eKind.ROTATE:
				m_From = transform.eulerAngles;
				Vector3 rotation = (Vector3)m_Args["rotation"];
				// Each angle turns the short way round.
				m_To = m_From + new Vector3(Mathf.DeltaAngle(m_From.x, rotation.x), Mathf.DeltaAngle(m_From.y, rotation.y), Mathf.DeltaAngle(m_From.z, rotation.z));
				distance = Vector3.Distance(m_From, m_To);
				break;
			case eKind.SCALE:
				m_From = transform.localScale;
				m_To = (Vector3)m_Args["scale"];
				distance = Vector3.Distance(m_From, m_To);
				break;
			case eKind.PUNCH_SCALE:
				m_From = transform.localScale;
				m_To = (Vector3)m_Args["amount"];
				break;
			case eKind.SHAKE_POSITION:
				m_From = transform.localPosition;
				m_To = (Vector3)m_Args["amount"];
				break;
		}

		if (m_Args.ContainsKey("time"))
		{
			m_Duration = Convert.ToSingle(m_Args["time"]);
		}
		else if (m_Args.ContainsKey("speed"))
		{
			m_Duration = distance / Convert.ToSingle(m_Args["speed"]);
		}
		else
		{
			m_Duration = 1.0f;
		}
	}

	private void Apply(float percent)
	{
		float eased = percent;
		if (EaseType.easeInOutQuad.Equals(m_Args["easetype"]))
		{
			eased = (percent < 0.5f) ? 2.0f * percent * percent : -1.0f + (4.0f - 2.0f * percent) * percent;
		}

		switch (m_Kind)
		{
			case eKind.MOVE:
				if (m_Path != null)
				{
					ApplyPath(eased);
				}
				else if (m_IsLocal)
				{
					transform.localPosition = m_From + (m_To - m_From) * eased;
				}
				else
				{
					transform.position = m_From + (m_To - m_From) * eased;
				}
				break;
			case eKind.ROTATE:
				transform.eulerAngles = m_From + (m_To - m_From) * eased;
				break;
			case eKind.SCALE:
				transform.localScale = m_From + (m_To - m_From) * eased;
				break;
			case eKind.PUNCH_SCALE:
				// A swing that dies out, back to the start scale at the end.
				float punch = Mathf.Sin(percent * 720.0f * Mathf.Deg2Rad) * (1.0f - percent);
				transform.localScale = m_From + m_To * punch;
				break;
			case eKind.SHAKE_POSITION:
				// A random offset within the amount that shrinks to nothing at the end.
				float shake = 1.0f - percent;
				transform.localPosition = m_From + new Vector3(m_To.x * UnityEngine.Random.Range(-1.0f, 1.0f), m_To.y * UnityEngine.Random.Range(-1.0f, 1.0f), m_To.z * UnityEngine.Random.Range(-1.0f, 1.0f)) * shake;
				break;
		}
	}

	/// <summary>
	/// Places the object at that part of the path's length; "orienttopath" turns it along the current
	/// segment, only about the "axis" axis when one is given.
	/// </summary>
	private void ApplyPath(float eased)
	{
		if (m_Path.Length == 0)
		{
			return;
		}

		Vector3 position = m_Path[m_Path.Length - 1];
		Vector3 direction = Vector3.zero;
		float remaining = eased * m_PathLength;
		for (int i = 1; i < m_Path.Length; i++)
		{
			direction = m_Path[i] - m_Path[i - 1];
			float length = direction.magnitude;
			if (remaining <= length)
			{
				position = m_Path[i - 1] + direction * ((length > 0.0f) ? remaining / length : 1.0f);
				break;
			}
			remaining -= length;
		}
		transform.position = position;

		if (true.Equals(m_Args["orienttopath"]) && direction != Vector3.zero)
		{
			Vector3 angles = transform.eulerAngles;
			float pitch = -Mathf.Atan2(direction.y, Mathf.Sqrt(direction.x * direction.x + direction.z * direction.z)) * Mathf.Rad2Deg;
			float yaw = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
			string axis = m_Args["axis"] as string;
			transform.eulerAngles = new Vector3((axis == null || axis == "x") ? pitch : angles.x, (axis == null || axis == "y") ? yaw : angles.y, (axis == null) ? 0.0f : angles.z);
		}
	}
	#endregion

	#region Callbacks
	/// <summary>
	/// Calls the method named by key ("oncomplete", "onupdate") on each MonoBehaviour of key + "target"
	/// (this tween's object by default), with key + "params" when the method takes one parameter.
	/// </summary>
	private void SendCallback(string key)
	{
		string method = m_Args[key] as string;
		if (string.IsNullOrEmpty(method))
		{
			return;
		}

		GameObject target = m_Args.ContainsKey(key + "target") ? m_Args[key + "target"] as GameObject : gameObject;
		if (target == null)
		{
			return;
		}

		object parameter = m_Args[key + "params"];
		foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
		{
			CallMethod(behaviour, method, parameter);
		}
	}

	private static void CallMethod(MonoBehaviour behaviour, string method, object parameter)
	{
		const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type type = behaviour.GetType(); type != null; type = type.BaseType)
		{
			foreach (MethodInfo info in type.GetMethods(FLAGS))
			{
				if (info.Name != method)
				{
					continue;
				}

				ParameterInfo[] parameters = info.GetParameters();
				if (parameters.Length == 0)
				{
					info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
				if (parameters.Length == 1 && (parameter == null || parameters[0].ParameterType.IsInstanceOfType(parameter)))
				{
					info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, new object[] { parameter }, null);
					return;
				}
			}
		}
	}
	#endregion
}
