using System;
using UnityEngine;

/// <summary>
/// The one object of the game's first scene: it creates the game's managers and hands the flow its first
/// action, the intro.
/// </summary>
public class GameStart : MonoBehaviour
{
	#region Constants
	private const string FIRST_ACTION = "GO_TO_INTRO";
	private static readonly Type[] MANAGERS =
	{
		typeof(SaveManager), typeof(LocalizationManager), typeof(ConfigurationManager), typeof(HardwareManager),
		typeof(CameraManager), typeof(TouchManager), typeof(PauseManager), typeof(InactivityManager),
		typeof(AudioManager), typeof(VOController), typeof(FlowManager),
	};
	#endregion

	#region MonoBehaviour
	protected void Start()
	{
		foreach (Type manager in MANAGERS)
		{
			new GameObject(manager.Name, manager);
		}
		LocalizationManager.Instance.InitWithSavedLanguage();

		FlowManager.Instance.TriggerAction(FIRST_ACTION);
	}
	#endregion
}
