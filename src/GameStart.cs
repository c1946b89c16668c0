using System;
using UnityEngine;

/// <summary>
/// The one object of the game's first scene: it creates the game's managers, each from its prefab
/// (Managers/ClassName) when the host registered one, and hands the flow its first action, the intro.
/// </summary>
public class GameStart : MonoBehaviour
{
	#region Constants
	private const string FIRST_ACTION = "GO_TO_INTRO";
	private const string MANAGER_PREFAB_PATH = "Managers/";
	private static readonly Type[] MANAGERS =
	{
		typeof(SaveManager), typeof(LocalizationManager), typeof(ConfigurationManager), typeof(HardwareManager),
		typeof(CameraManager), typeof(TouchManager), typeof(PauseManager), typeof(InactivityManager),
		typeof(AudioManager), typeof(VOController), typeof(FlowManager),
		typeof(PausePanelController),
	};
	#endregion

	#region MonoBehaviour
	protected void Start()
	{
		foreach (Type manager in MANAGERS)
		{
			GameObject prefab = Resources.Load(MANAGER_PREFAB_PATH + manager.Name) as GameObject;
			if (prefab != null && prefab.GetComponent(manager) != null)
			{
				Instantiate(prefab);
			}
			else
			{
				new GameObject(manager.Name, manager);
			}
		}
		LocalizationManager.Instance.InitWithSavedLanguage();

		FlowManager.Instance.TriggerAction(FIRST_ACTION);
	}
	#endregion
}
