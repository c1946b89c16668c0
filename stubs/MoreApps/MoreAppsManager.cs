// Stand-in for the cross-promotion service (MoreAppsManager, global namespace): the "more apps" button of the
// studio's other games. Nothing is shown; the button is a state, and a tap on it is a call by the host or a test.
// Written from the game's calls, not from the original library.
using System;
using UnityEngine;

/// <summary>
/// The "more apps" button: shown or hidden at a location. A tap (<see cref="TapMoreAppsButton"/>) calls
/// <see cref="moreAppsOpeningCallback"/>, then <see cref="moreAppsFinishedCallback"/> once the page is closed.
/// </summary>
public class MoreAppsManager : MonoBehaviour
{
	private static MoreAppsManager m_Instance = null;

	public Action moreAppsOpeningCallback;
	public Action moreAppsFinishedCallback;

	private bool m_IsButtonShown;
	private string m_ButtonLocation;

	#region Singleton
	/// <summary>
	/// Singleton accessors: the instance is made on first use on a GameObject named after the class.
	/// </summary>
	public static bool IsInstanceNull
	{
		get
		{
			return m_Instance == null;
		}
	}

	public static MoreAppsManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				new GameObject(typeof(MoreAppsManager).Name, new Type[] { typeof(MoreAppsManager) });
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

		m_Instance = this;
	}
	#endregion

	#region Button
	public bool IsButtonShown
	{
		get
		{
			return m_IsButtonShown;
		}
	}

	/// <summary>Location given by the last ShowMoreAppsButton call (null before any).</summary>
	public string ButtonLocation
	{
		get
		{
			return m_ButtonLocation;
		}
	}

	public void ShowMoreAppsButton(string location)
	{
		m_IsButtonShown = true;
		m_ButtonLocation = location;
		Debug.Log("MoreApps: button shown at " + location);
	}

	public void HideMoreAppsButton()
	{
		m_IsButtonShown = false;
		Debug.Log("MoreApps: button hidden");
	}

	/// <summary>
	/// Stands for the player's tap on the button (called by the host or a test): the page opens and is closed
	/// at once. Does nothing while the button is hidden.
	/// </summary>
	public void TapMoreAppsButton()
	{
		if (!m_IsButtonShown)
		{
			return;
		}
		Debug.Log("MoreApps: opened from " + m_ButtonLocation);
		if (moreAppsOpeningCallback != null)
		{
			moreAppsOpeningCallback();
		}
		Debug.Log("MoreApps: closed");
		if (moreAppsFinishedCallback != null)
		{
			moreAppsFinishedCallback();
		}
	}
	#endregion
}
