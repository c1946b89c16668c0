/*
 * Builds minimal view prefabs in code, registers them under view paths, starts the game and drives
 * the views with flow actions, touches and taps. Each test then checks view states, texts, log
 * lines or the parameters handed back to the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Views over the main menu: the parental age gate, the photo-library popup, and the more-apps
/// button's telemetry.</summary>
public class UITests : GameTest
{
	/// <summary>
	/// The gate's panel holds ten keys placed 100 apart, from key 0 at x -450 to key 9 at 450. Each
	/// key's button ID equals its digit, and two text meshes show the question and the typed
	/// answer. Registering the prefab means opening the gate builds this object.
	/// </summary>
	private static AgeVerificationPopupView RegisterAgeGate()
	{
		GameObject prefab = new GameObject("AgeVerificationPopupView", typeof(AgeVerificationPopupView));
		AgeVerificationPopupView gate = prefab.GetComponent<AgeVerificationPopupView>();
		gate.m_Panel = new GameObject("Panel", typeof(SidePanel)).GetComponent<SidePanel>();
		gate.m_Panel.transform.parent = prefab.transform;
		gate.m_InputText = new GameObject("Input", typeof(TextMesh)).GetComponent<TextMesh>();
		gate.m_CodeText = new GameObject("Code", typeof(TextMesh)).GetComponent<TextMesh>();
		gate.m_NumPadBtns = new UIButton[10];
		for (int digit = 0; digit < 10; ++digit)
		{
			gate.m_NumPadBtns[digit] = Touchable("Key" + digit, gate.m_Panel.transform, -450f + digit * 100f, 0f, typeof(UIButton)).GetComponent<UIButton>();
			gate.m_NumPadBtns[digit].m_UIButtonID = digit;
		}
		Engine.RegisterPrefab("Views/AgeVerificationPopupView", prefab);
		return gate;
	}

	/// <summary>
	/// Maps each character to its key by subtracting '0', so "12" taps key 1 and then key 2. It
	/// then runs 3 s so the gate can judge the answer and settle.
	/// </summary>
	private static void Answer(AgeVerificationPopupView gate, string answer)
	{
		foreach (char digit in answer)
		{
			Tap(gate.m_NumPadBtns[digit - '0']);
		}
		Engine.Run(3f, 0.1f);
	}

	[Fact]
	public void AgeGateFailsAWrongAnswerThenPassesARightOneWithItsParameter()
	{
		RegisterAgeGate();
		StartGame();
		MainMenuView menu = Find<MainMenuView>();
		Assert.Equal(View.eStateId.OPENED, menu.State);
		FlowManager.Instance.TriggerAction("OPEN_AGE_GATE", new Dictionary<string, object> { { "PARAMETER", "ParentsPage" } });
		Engine.Run(1f, 0.1f);
		AgeVerificationPopupView gate = Find<AgeVerificationPopupView>();
		// Tokens 0 and 2 of the question are the factors; for "3 x 4" the right answer is "12".
		string[] question = gate.m_CodeText.text.Split(' ');
		string right = (int.Parse(question[0]) * int.Parse(question[2])).ToString();

		// Types 1 or 11 to match the right answer's digit count, for example "11" when the right
		// answer is "12".
		Answer(gate, right.Length == 1 ? "1" : "11");
		Assert.Equal("Wrong answer. Try again.", gate.m_InputText.text);
		Assert.NotNull(Find<AgeVerificationPopupView>());
		// A wrong answer keeps the gate open with a new question whose product differs.
		question = gate.m_CodeText.text.Split(' ');
		Assert.NotEqual(right, (int.Parse(question[0]) * int.Parse(question[2])).ToString());
		right = (int.Parse(question[0]) * int.Parse(question[2])).ToString();

		// The right answer ends the flow, closes the gate and reopens the menu. The menu receives
		// the PARAMETER that was given when the gate was triggered.
		Answer(gate, right);
		Assert.Contains("Flow: SUCCESS", Log);
		Assert.Null(Find<AgeVerificationPopupView>());
		Assert.Equal(View.eStateId.OPENED, menu.State);
		Assert.Equal("ParentsPage", ((Dictionary<string, object>)Field(menu, "m_Parameters"))["PARAMETER"]);
	}

	[Fact]
	public void PhotoLibraryPopupClosesOnItsButton()
	{
		// Builds a popup whose only touchable is a close button at (300, 200).
		GameObject prefab = new GameObject("PhotoLibraryPopup", typeof(PhotoLibraryPopup));
		Touchable("Close", prefab.transform, 300f, 200f, typeof(UIButton));
		Engine.RegisterPrefab("Views/PhotoLibraryPopup", prefab);
		StartGame();
		FlowManager.Instance.TriggerAction("GO_TO_PHOTO_LIBRARY_POPUP");
		Engine.Step(0.1f);
		PhotoLibraryPopup popup = Find<PhotoLibraryPopup>();
		// The popup takes focus from the menu beneath it.
		Assert.Equal(View.eStateId.FOCUS_LOST, Find<MainMenuView>().State);

		// A press and release at the origin, off the button, leaves the popup open. Only a tap on
		// the button closes it and gives focus back to the menu.
		Touch(new Vector3(0f, 0f, 0f));
		Touch(new Vector3(0f, 0f, 0f), false);
		Assert.NotNull(Find<PhotoLibraryPopup>());
		Tap(popup.GetComponentInChildren<UIButton>());
		Assert.Null(Find<PhotoLibraryPopup>());
		Assert.Equal(View.eStateId.OPENED, Find<MainMenuView>().State);
	}

	[Fact]
	public void MoreAppsButtonSendsItsTelemetryWhenItFires()
	{
		// Replaces the main-menu prefab with one that carries the telemetry component, tagged
		// MainMenu, with its button at (400, 300).
		GameObject prefab = new GameObject("MainMenuView", typeof(MainMenuView), typeof(MoreAppsTelemetry));
		MoreAppsTelemetry telemetry = prefab.GetComponent<MoreAppsTelemetry>();
		telemetry.m_TelemetryLocation = "MainMenu";
		telemetry.m_MoreAppsButton = Touchable("MoreApps", prefab.transform, 400f, 300f, typeof(UIButton)).GetComponent<UIButton>();
		Engine.RegisterPrefab("Views/MainMenuView", prefab);
		StartGame();
		UIButton button = Find<MoreAppsTelemetry>().m_MoreAppsButton;

		// Pressing on the button, sliding to the origin and releasing there logs no telemetry. A
		// plain tap on the button logs the event tagged with its location.
		Touch(button.transform.position);
		Touch(new Vector3(0f, 0f, 0f));
		Touch(new Vector3(0f, 0f, 0f), false);
		Assert.DoesNotContain("CrossPromotionmoreapps_Button_Tapped", Log);
		Tap(button);
		Assert.Contains("Telemetry: CrossPromotionmoreapps_Button_Tapped = MainMenu", Log);
	}
}
