// Stand-in for the Unity engine (UnityEngine): Time, Debug, Resources, Physics, Input, Screen, Application,
// LayerMask and the enums the game names. Values come from the host (Engine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Engine.s_DeltaTime; } }
		public static float time { get { return Engine.s_Time; } }
		public static float realtimeSinceStartup { get { return Engine.s_Time; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		/// <summary>A prefab the host registered, a data file under the Resources folder as a TextAsset,
		/// or else a blank placeholder of the asked type (a prefab placeholder is an empty GameObject).</summary>
		public static Object Load(string path, Type type)
		{
			Object found;
			if (Engine.s_Prefabs.TryGetValue(path, out found))
			{
				return type == null || type.IsInstanceOfType(found) ? found : ((GameObject)found).GetComponent(type);
			}
			string key = path + "|" + type;
			if (s_Cache.TryGetValue(key, out found))
			{
				return found;
			}
			string file = type == null || type == typeof(TextAsset) || type == typeof(Object) ? FindFile(path) : null;
			string assetName = path.Substring(path.LastIndexOf('/') + 1);
			if (file != null)
			{
				found = new TextAsset(File.ReadAllText(file));
			}
			else if (type == null || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				Engine.s_CreatingAsset = true;
				try
				{
					GameObject go = new GameObject(assetName);
					found = type == null || type == typeof(GameObject) ? (Object)go : go.AddComponent(type);
				}
				finally
				{
					Engine.s_CreatingAsset = false;
				}
			}
			else
			{
				found = (Object)Activator.CreateInstance(type, true);
			}
			found.name = assetName;
			s_Cache[key] = found;
			return found;
		}

		private static string FindFile(string path)
		{
			string full = Path.Combine(Engine.ResourcesPath, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
				{
					return f;
				}
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}

	public static class Physics
	{
		public static Vector3 gravity { get { return new Vector3(0f, -9.81f, 0f); } }

		/// <summary>The nearest enabled collider of the scene that the ray meets within the distance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider)))
			{
				RaycastHit h;
				if (c.enabled && c.Raycast(new Ray(origin, direction), out h, distance) && Vector3.Distance(origin, h.point) < best)
				{
					best = Vector3.Distance(origin, h.point);
					hit = h;
				}
			}
			return best < float.MaxValue;
		}
	}

	public static class Input
	{
		public static Vector3 acceleration { get { return Engine.Acceleration; } }
		public static Vector3 mousePosition { get { return Engine.TouchPosition; } }

		public static bool GetMouseButton(int button)
		{
			return button == 0 && Engine.TouchPressed;
		}
	}

	public static class Screen
	{
		public static int width { get { return Engine.ScreenWidth; } }
		public static int height { get { return Engine.ScreenHeight; } }
	}

	public static class Application
	{
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
	}

	public struct LayerMask
	{
		private static readonly List<string> s_Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		/// <summary>The index of a layer, given the first free index the first time a name is asked.</summary>
		public static int NameToLayer(string layerName)
		{
			if (!s_Layers.Contains(layerName))
			{
				s_Layers.Add(layerName);
			}
			return s_Layers.IndexOf(layerName);
		}
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
	}

	public enum Space
	{
		World = 0,
		Self = 1,
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5,
	}

	public enum RenderTextureFormat
	{
		Default = 7,
	}
}
