using System;
using UnityEngine;

/// <summary>
/// Base of the game's managers: one instance, made on first use on a GameObject named after the class, as
/// RecipeManager makes its own. A second instance destroys itself, so the first one stays the singleton.
/// </summary>
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
	private static T m_Instance = null;

	/// <summary>
	/// Singleton accessors.
	/// </summary>
	public static bool IsInstanceNull
	{
		get
		{
			return m_Instance == null;
		}
	}

	public static T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				new GameObject(typeof(T).Name, new Type[] { typeof(T) });
			}
			return m_Instance;
		}
	}

	protected virtual void Awake()
	{
		if (m_Instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}

		m_Instance = (T)this;
	}
}
