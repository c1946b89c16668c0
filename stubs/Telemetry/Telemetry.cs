// Stand-in for the studio's analytics service (Telemetry, global namespace): each event is written to the log
// with its name and value, nothing is sent anywhere. Written from the game's calls, not from the original.
using UnityEngine;

/// <summary>
/// Analytics events of the game. Each call writes one line "Telemetry: <event>[ = <value>]" to the log.
/// </summary>
public static class Telemetry
{
	private static void Log(string eventName, string value = null)
	{
		Debug.Log(value == null ? "Telemetry: " + eventName : "Telemetry: " + eventName + " = " + value);
	}

	public static void Album_Picture_Device_Tap() { Log("Album_Picture_Device_Tap"); }
	public static void Album_Picture_Facebook_Tap() { Log("Album_Picture_Facebook_Tap"); }
	public static void CrossPromotionmoreapps_Button_Tapped(string value) { Log("CrossPromotionmoreapps_Button_Tapped", value); }
	public static void InGameRecipe_MivilinHeadCakePops_Complete() { Log("InGameRecipe_MivilinHeadCakePops_Complete"); }
	public static void InGameRecipe_MivilinHeadCakePops_End() { Log("InGameRecipe_MivilinHeadCakePops_End"); }
	public static void InGameRecipe_MivilinHeadCakePops_Ingredients(string value) { Log("InGameRecipe_MivilinHeadCakePops_Ingredients", value); }
	public static void InGameRecipe_MivilinHeadCakePops_OrderCompleted(string value) { Log("InGameRecipe_MivilinHeadCakePops_OrderCompleted", value); }
	public static void InGameRecipe_MivilinHeadCakePops_Stars(string value) { Log("InGameRecipe_MivilinHeadCakePops_Stars", value); }
	public static void InGameRecipe_MivilinHeadCakePops_StepsComplete(string value) { Log("InGameRecipe_MivilinHeadCakePops_StepsComplete", value); }
	public static void InGameRecipe_MivilinHouseCake_Complete() { Log("InGameRecipe_MivilinHouseCake_Complete"); }
	public static void InGameRecipe_MivilinHouseCake_End() { Log("InGameRecipe_MivilinHouseCake_End"); }
	public static void InGameRecipe_MivilinHouseCake_Ingredients(string value) { Log("InGameRecipe_MivilinHouseCake_Ingredients", value); }
	public static void InGameRecipe_MivilinHouseCake_OrderCompleted(string value) { Log("InGameRecipe_MivilinHouseCake_OrderCompleted", value); }
	public static void InGameRecipe_MivilinHouseCake_Stars(string value) { Log("InGameRecipe_MivilinHouseCake_Stars", value); }
	public static void InGameRecipe_MivilinHouseCake_StepsComplete(string value) { Log("InGameRecipe_MivilinHouseCake_StepsComplete", value); }
	public static void InGameRecipe_PrincessSmurfetteCake_Complete() { Log("InGameRecipe_PrincessSmurfetteCake_Complete"); }
	public static void InGameRecipe_PrincessSmurfetteCake_End() { Log("InGameRecipe_PrincessSmurfetteCake_End"); }
	public static void InGameRecipe_PrincessSmurfetteCake_Ingredients(string value) { Log("InGameRecipe_PrincessSmurfetteCake_Ingredients", value); }
	public static void InGameRecipe_PrincessSmurfetteCake_OrderCompleted(string value) { Log("InGameRecipe_PrincessSmurfetteCake_OrderCompleted", value); }
	public static void InGameRecipe_PrincessSmurfetteCake_Stars(string value) { Log("InGameRecipe_PrincessSmurfetteCake_Stars", value); }
	public static void InGameRecipe_PrincessSmurfetteCake_StepsComplete(string value) { Log("InGameRecipe_PrincessSmurfetteCake_StepsComplete", value); }
	public static void InGameRecipe_SmurfberryIcePops_Complete() { Log("InGameRecipe_SmurfberryIcePops_Complete"); }
	public static void InGameRecipe_SmurfberryIcePops_End() { Log("InGameRecipe_SmurfberryIcePops_End"); }
	public static void InGameRecipe_SmurfberryIcePops_Ingredients(string value) { Log("InGameRecipe_SmurfberryIcePops_Ingredients", value); }
	public static void InGameRecipe_SmurfberryIcePops_OrderCompleted(string value) { Log("InGameRecipe_SmurfberryIcePops_OrderCompleted", value); }
	public static void InGameRecipe_SmurfberryIcePops_Stars(string value) { Log("InGameRecipe_SmurfberryIcePops_Stars", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step10_JuicePour() { Log("InGameRecipe_SmurfberryIcePops_Step10_JuicePour"); }
	public static void InGameRecipe_SmurfberryIcePops_Step11_BellowsSelection(string value) { Log("InGameRecipe_SmurfberryIcePops_Step11_BellowsSelection", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step12_BellowsAction() { Log("InGameRecipe_SmurfberryIcePops_Step12_BellowsAction"); }
	public static void InGameRecipe_SmurfberryIcePops_Step13_FruitSelect(string value) { Log("InGameRecipe_SmurfberryIcePops_Step13_FruitSelect", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step14_FruitAction() { Log("InGameRecipe_SmurfberryIcePops_Step14_FruitAction"); }
	public static void InGameRecipe_SmurfberryIcePops_Step15_JuiceSelect(string value) { Log("InGameRecipe_SmurfberryIcePops_Step15_JuiceSelect", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step16_JuicePour() { Log("InGameRecipe_SmurfberryIcePops_Step16_JuicePour"); }
	public static void InGameRecipe_SmurfberryIcePops_Step17_BellowsSelection(string value) { Log("InGameRecipe_SmurfberryIcePops_Step17_BellowsSelection", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step18_BellowsAction() { Log("InGameRecipe_SmurfberryIcePops_Step18_BellowsAction"); }
	public static void InGameRecipe_SmurfberryIcePops_Step19_ChocolateSelect(string value) { Log("InGameRecipe_SmurfberryIcePops_Step19_ChocolateSelect", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step1_FruitSelect(string value) { Log("InGameRecipe_SmurfberryIcePops_Step1_FruitSelect", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step20_ChocolateAction() { Log("InGameRecipe_SmurfberryIcePops_Step20_ChocolateAction"); }
	public static void InGameRecipe_SmurfberryIcePops_Step21_ChocolateStir() { Log("InGameRecipe_SmurfberryIcePops_Step21_ChocolateStir"); }
	public static void InGameRecipe_SmurfberryIcePops_Step22_Dip() { Log("InGameRecipe_SmurfberryIcePops_Step22_Dip"); }
	public static void InGameRecipe_SmurfberryIcePops_Step23_SprinkleSelect(string value) { Log("InGameRecipe_SmurfberryIcePops_Step23_SprinkleSelect", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step24_SprinkleAction() { Log("InGameRecipe_SmurfberryIcePops_Step24_SprinkleAction"); }
	public static void InGameRecipe_SmurfberryIcePops_Step25_ToppingSelect(string value) { Log("InGameRecipe_SmurfberryIcePops_Step25_ToppingSelect", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step26_DecorationSelect(string value) { Log("InGameRecipe_SmurfberryIcePops_Step26_DecorationSelect", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step27_Eat() { Log("InGameRecipe_SmurfberryIcePops_Step27_Eat"); }
	public static void InGameRecipe_SmurfberryIcePops_Step28_FinishAction(string value) { Log("InGameRecipe_SmurfberryIcePops_Step28_FinishAction", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step2_ToolSelect(string value) { Log("InGameRecipe_SmurfberryIcePops_Step2_ToolSelect", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step3_FruitAction() { Log("InGameRecipe_SmurfberryIcePops_Step3_FruitAction"); }
	public static void InGameRecipe_SmurfberryIcePops_Step4_JuiceSelect(string value) { Log("InGameRecipe_SmurfberryIcePops_Step4_JuiceSelect", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step5_BellowsSelection(string value) { Log("InGameRecipe_SmurfberryIcePops_Step5_BellowsSelection", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step5_JuicePour() { Log("InGameRecipe_SmurfberryIcePops_Step5_JuicePour"); }
	public static void InGameRecipe_SmurfberryIcePops_Step6_BellowsAction() { Log("InGameRecipe_SmurfberryIcePops_Step6_BellowsAction"); }
	public static void InGameRecipe_SmurfberryIcePops_Step6_StickSelect(string value) { Log("InGameRecipe_SmurfberryIcePops_Step6_StickSelect", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step7_FruitSelect(string value) { Log("InGameRecipe_SmurfberryIcePops_Step7_FruitSelect", value); }
	public static void InGameRecipe_SmurfberryIcePops_Step8_FruitAction() { Log("InGameRecipe_SmurfberryIcePops_Step8_FruitAction"); }
	public static void InGameRecipe_SmurfberryIcePops_Step9_JuiceSelect(string value) { Log("InGameRecipe_SmurfberryIcePops_Step9_JuiceSelect", value); }
	public static void InGameRecipe_SmurfberryIcePops_StepsComplete(string value) { Log("InGameRecipe_SmurfberryIcePops_StepsComplete", value); }
	public static void InGameRecipe_SmurfberryShake_Complete() { Log("InGameRecipe_SmurfberryShake_Complete"); }
	public static void InGameRecipe_SmurfberryShake_End() { Log("InGameRecipe_SmurfberryShake_End"); }
	public static void InGameRecipe_SmurfberryShake_Ingredients(string value) { Log("InGameRecipe_SmurfberryShake_Ingredients", value); }
	public static void InGameRecipe_SmurfberryShake_OrderCompleted(string value) { Log("InGameRecipe_SmurfberryShake_OrderCompleted", value); }
	public static void InGameRecipe_SmurfberryShake_Stars(string value) { Log("InGameRecipe_SmurfberryShake_Stars", value); }
	public static void InGameRecipe_SmurfberryShake_StepsComplete(string value) { Log("InGameRecipe_SmurfberryShake_StepsComplete", value); }
	public static void MainMenuParentsCornerButton_Tapped(string value) { Log("MainMenuParentsCornerButton_Tapped", value); }
}
