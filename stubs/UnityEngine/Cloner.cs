// Stand-in for the Unity engine: Object.Instantiate. Copies a hierarchy with its components and their
// serialized fields (public or [SerializeField], not [NonSerialized]), pointing references inside the copied
// hierarchy at the copies, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		private sealed class RefComparer : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		private static readonly object Skip = new object();

		internal static Object Clone(Object original)
		{
			GameObject go = original as GameObject;
			Component component = original as Component;
			if (go == null && component == null)
			{
				Material material = original as Material;
				// Any asset other than a Material is copied with MemberwiseClone, which is a
				// shallow copy. Its list, array and class fields stay shared with the original.
				// Unity's Instantiate copies the serialized data instead, so the copy and the
				// original share no list.
				Object copy = material != null ? new Material(material)
					: (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.m_Destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go ?? component.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(new RefComparer());
			GameObject root;
			Engine.s_Suppress++;
			try
			{
				root = Create(source, map);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
				root.transform.localPosition = source.transform.position;
				root.transform.localRotation = source.transform.rotation;
				root.name = source.name + "(Clone)";
			}
			finally
			{
				Engine.s_Suppress--;
			}
			Engine.RefreshActive(root);
			return go != null ? (Object)root : (Object)map[component];
		}

		private static GameObject Create(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.m_Components)
			{
				if (!(c is Transform) && !c.m_Destroyed)
				{
					Component added = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.Attach(added);
					map[c] = added;
				}
			}
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject childCopy = Create(child.gameObject, map);
				childCopy.transform.m_Parent = copy.transform;
				copy.transform.m_Children.Add(childCopy.transform);
			}
			return copy;
		}

		private static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
					{
						continue;
					}
					object value = Copy(f.GetValue(source), map, 0);
					if (value != Skip)
					{
						f.SetValue(target, value);
					}
				}
			}
		}

		private static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			Type type = value.GetType();
			object mapped;
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (type.IsValueType || value is string)
			{
				return value;
			}
			if (value is Delegate || depth > 8)
			{
				return Skip;
			}
			if (type.IsArray)
			{
				Array array = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object element = Copy(array.GetValue(i), map, depth + 1);
					copy.SetValue(element == Skip ? null : element, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object element in (IList)value)
				{
					object e = Copy(element, map, depth + 1);
					copy.Add(e == Skip ? null : e);
				}
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is IEnumerable))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map);
				return copy;
			}
			return Skip;
		}
	}
}
