// Stand-in for the Unity engine: the host's part. Unity's player loop is not rebuilt; this class keeps the
// scene's objects and runs their life cycle (Awake, OnEnable, Start, FixedUpdate once a frame, Update,
// LateUpdate, OnDisable, OnDestroy, found by name), coroutines and end-of-frame destruction, one frame per
// Step call. The host sets the input, the screen and the folders, and hands over prefabs as the editor would
// have authored them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<Object> s_DestroyQueue = new List<Object>();
		internal static readonly Dictionary<string, Object> s_Prefabs = new Dictionary<string, Object>();
		private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		internal static bool s_CreatingAsset;
		internal static int s_Suppress;
		internal static float s_Time;
		internal static float s_DeltaTime;

		/// <summary>Exceptions thrown by the game's messages and coroutines; the engine logs them and goes on.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static int FrameCount { get; private set; }
		/// <summary>Folder of the data files that Resources.Load reads (default: Resources beside the program).</summary>
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>Folder behind Application.persistentDataPath.</summary>
		public static string PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static int ScreenWidth = 1024;
		public static int ScreenHeight = 768;
		public static Vector3 Acceleration = Vector3.zero;
		public static Vector2 TouchPosition = Vector2.zero;
		public static bool TouchPressed;

		/// <summary>Advances the game by one frame of the given length.</summary>
		public static void Step(float deltaTime)
		{
			FrameCount++;
			s_DeltaTime = deltaTime;
			s_Time += deltaTime;
			List<Component> components = ActiveComponents();
			foreach (Component c in components)
			{
				Wake(c);
			}
			foreach (Component c in components)
			{
				if (c is MonoBehaviour && !c.m_Started && c.IsActiveAndEnabled && !c.m_Destroyed)
				{
					c.m_Started = true;
					Call(c, "Start");
				}
			}
			Message(components, "FixedUpdate");
			Message(components, "Update");
			foreach (Component c in components)
			{
				if (c.IsActiveAndEnabled && !c.m_Destroyed)
				{
					c.Tick(deltaTime);
				}
			}
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (!co.m_Done && !co.m_EndOfFrame && co.m_LastFrame != FrameCount && s_Time >= co.m_ResumeTime
					&& (co.m_WaitFor == null || co.m_WaitFor.m_Done))
				{
					Advance(co);
				}
			}
			Message(components, "LateUpdate");
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (!co.m_Done && co.m_EndOfFrame)
				{
					co.m_EndOfFrame = false;
					Advance(co);
				}
			}
			while (s_DestroyQueue.Count > 0)
			{
				Object o = s_DestroyQueue[0];
				s_DestroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			s_Coroutines.RemoveAll(co => co.m_Done);
		}

		/// <summary>Runs frames of the given length until the given time has passed.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 30f)
		{
			for (float t = 0f; t < seconds - 1e-4f; t += deltaTime)
			{
				Step(deltaTime);
			}
		}

		/// <summary>Empties the scene and the engine's state, as a new start of the program.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_Prefabs.Clear();
			Resources.s_Cache.Clear();
			Exceptions.Clear();
			FrameCount = 0;
			s_Time = 0f;
			s_DeltaTime = 0f;
			Acceleration = Vector3.zero;
			TouchPosition = Vector2.zero;
			TouchPressed = false;
		}

		/// <summary>Hands the engine a prefab under a Resources path; it leaves the scene and is only copied.</summary>
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			MakeAsset(prefab);
			prefab.SetActive(true);
			s_Prefabs[path] = prefab;
		}

		/// <summary>Sets the touch (or mouse) position in screen pixels and whether it is pressed.</summary>
		public static void SetTouch(Vector2 screenPosition, bool pressed)
		{
			TouchPosition = screenPosition;
			TouchPressed = pressed;
		}

		internal static void MakeAsset(GameObject go)
		{
			go.m_IsAsset = true;
			s_Objects.Remove(go);
			foreach (Component c in go.m_Components)
			{
				c.m_EnabledCalled = false;
			}
			foreach (Transform child in go.transform.m_Children)
			{
				MakeAsset(child.gameObject);
			}
		}

		internal static void Register(GameObject go)
		{
			if (!go.m_IsAsset)
			{
				s_Objects.Add(go);
			}
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			return s_Objects.FindAll(go => !go.m_Destroyed);
		}

		private static List<Component> ActiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in s_Objects)
			{
				if (go.activeInHierarchy)
				{
					list.AddRange(go.m_Components);
				}
			}
			return list;
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in s_Objects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					{
						found.Add(c);
					}
				}
			}
			Object[] result = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			found.CopyTo(result);
			return result;
		}

		private static void Message(List<Component> components, string method)
		{
			foreach (Component c in components)
			{
				if (c is MonoBehaviour && c.m_Started && c.IsActiveAndEnabled && !c.m_Destroyed)
				{
					Call(c, method);
				}
			}
		}

		#region Life cycle
		internal static void OnComponentAdded(Component c)
		{
			if (s_Suppress == 0)
			{
				Wake(c);
			}
		}

		private static void Wake(Component c)
		{
			if (c.m_Destroyed || c.m_GameObject == null || !c.m_GameObject.activeInHierarchy)
			{
				return;
			}
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				Call(c, "Awake");
			}
			if (!c.m_EnabledCalled && c.IsActiveAndEnabled && !c.m_Destroyed)
			{
				c.m_EnabledCalled = true;
				Call(c, "OnEnable");
			}
		}

		private static void Sleep(Component c)
		{
			if (c.m_EnabledCalled && !c.IsActiveAndEnabled)
			{
				c.m_EnabledCalled = false;
				Call(c, "OnDisable");
			}
		}

		internal static void RefreshEnabled(Component c)
		{
			if (s_Suppress == 0)
			{
				Wake(c);
				Sleep(c);
			}
		}

		internal static void RefreshActive(GameObject go)
		{
			if (s_Suppress > 0 || go == null)
			{
				return;
			}
			foreach (Component c in go.GetComponentsInChildren<Component>(true))
			{
				Wake(c);
				Sleep(c);
				if (!c.m_GameObject.activeInHierarchy)
				{
					StopCoroutines(c as MonoBehaviour, null);
				}
			}
		}

		internal static void QueueDestroy(Object o)
		{
			if (!s_DestroyQueue.Contains(o))
			{
				s_DestroyQueue.Add(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.m_Destroyed)
			{
				return;
			}
			GameObject go = o as GameObject;
			Component component = o as Component;
			if (go != null)
			{
				Component[] all = go.GetComponentsInChildren<Component>(true);
				foreach (Component c in all)
				{
					Finish(c);
				}
				foreach (Component c in all)
				{
					c.m_Destroyed = true;
					c.m_GameObject.m_Destroyed = true;
					s_Objects.Remove(c.m_GameObject);
				}
				if (go.transform.m_Parent != null)
				{
					go.transform.m_Parent.m_Children.Remove(go.transform);
				}
			}
			else if (component != null && !(component is Transform))
			{
				// A Transform passed alone falls through every branch and is left as it is,
				// whereas Unity refuses to destroy it and logs an error.
				Finish(component);
				component.m_Destroyed = true;
				component.m_GameObject.m_Components.Remove(component);
			}
			else if (component == null)
			{
				o.m_Destroyed = true;
			}
		}

		private static void Finish(Component c)
		{
			if (c.m_EnabledCalled)
			{
				c.m_EnabledCalled = false;
				Call(c, "OnDisable");
			}
			if (c.m_Awoken)
			{
				Call(c, "OnDestroy");
			}
			StopCoroutines(c as MonoBehaviour, null);
		}

		/// <summary>Calls a message method (no parameters, any access) by name, as the engine does.</summary>
		internal static void Call(object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			if (m != null)
			{
				Invoke(m, target, null);
			}
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			MethodInfo found;
			if (!s_Methods.TryGetValue(key, out found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length == parameters)
						{
							found = m;
							break;
						}
					}
				}
				s_Methods[key] = found;
			}
			return found;
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Fail(e.InnerException);
				return null;
			}
		}

		internal static void Fail(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e);
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			if (owner == null)
			{
				return;
			}
			foreach (Coroutine co in s_Coroutines)
			{
				if (ReferenceEquals(co.m_Owner, owner) && (routine == null || co.m_Routine == routine))
				{
					co.m_Done = true;
				}
			}
		}

		private static void Advance(Coroutine co)
		{
			co.m_LastFrame = FrameCount;
			co.m_ResumeTime = 0f;
			co.m_WaitFor = null;
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					co.m_Done = true;
					Fail(e);
					return;
				}
				if (co.m_Done)
				{
					return;
				}
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
					{
						co.m_Done = true;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.m_Stack.Push((IEnumerator)current);
					continue;
				}
				Coroutine other = current as Coroutine;
				if (other != null)
				{
					if (other.m_Done)
					{
						continue;
					}
					co.m_WaitFor = other;
				}
				else if (current is WaitForSeconds)
				{
					co.m_ResumeTime = s_Time + ((WaitForSeconds)current).m_Seconds;
				}
				else if (current is WaitForEndOfFrame)
				{
					co.m_EndOfFrame = true;
				}
				// Any other yielded value, such as null or WaitForFixedUpdate, resumes after
				// Update on a later frame; Unity resumes WaitForFixedUpdate after FixedUpdate
				// instead.
				return;
			}
		}
		#endregion
	}
}
