/// <summary>
/// Turns recipe gameplay events into per-step telemetry calls, choosing the event by recipe name
/// and by the step's nickname. OnRecipeComplete matches the name it is given against five recipes.
/// The step-level methods first require the RecipeManager's current recipe to be SmurfberryPops,
/// then match the step nickname. A trailing 1, 2 or 3 in a nickname selects one of three rounds,
/// whose events are numbered Step1 through Step18. Names or nicknames not listed send nothing.
/// </summary>
public class RecipeStepTelemetry
{
	/// <summary>
	/// Holds the same text as the literals the methods compare against, but they use the literal
	/// directly, so editing only this value does not change which recipe gets step events.
	/// </summary>
	public const string RECIPE_NAME_TELEMETRY = "SmurfberryPops";

	public static void OnRecipeComplete(string recipe)
	{
		// Matches on the passed name, not the manager's recipe, and several case labels differ
		// from the event names they send. Example: "MivilinShake" with step index 7 sends the
		// SmurfberryShake End event, then StepsComplete with "7".
		switch (recipe)
		{
		case "SmurfberryPops":
			Telemetry.InGameRecipe_SmurfberryIcePops_End();
			// The count sent is whatever step index the manager holds at completion, as a decimal
			// string.
			Telemetry.InGameRecipe_SmurfberryIcePops_StepsComplete(RecipeManager.Instance.CurrentRecipeStepIndex.ToString());
			break;
		case "MivilinHouseCake":
			Telemetry.InGameRecipe_MivilinHouseCake_End();
			Telemetry.InGameRecipe_MivilinHouseCake_StepsComplete(RecipeManager.Instance.CurrentRecipeStepIndex.ToString());
			break;
		case "SmurfettePrincessCake":
			Telemetry.InGameRecipe_PrincessSmurfetteCake_End();
			Telemetry.InGameRecipe_PrincessSmurfetteCake_StepsComplete(RecipeManager.Instance.CurrentRecipeStepIndex.ToString());
			break;
		case "MivilinShake":
			Telemetry.InGameRecipe_SmurfberryShake_End();
			Telemetry.InGameRecipe_SmurfberryShake_StepsComplete(RecipeManager.Instance.CurrentRecipeStepIndex.ToString());
			break;
		case "MivilinHeadCakePops":
			Telemetry.InGameRecipe_MivilinHeadCakePops_End();
			Telemetry.InGameRecipe_MivilinHeadCakePops_StepsComplete(RecipeManager.Instance.CurrentRecipeStepIndex.ToString());
			break;
		}
	}

	public static void SelectFruitTelemetry(RecipeStep recipeStep, string fruitName)
	{
		// Expects a recipe to be loaded: unlike IsRecipe, this reads RecipeName without a null
		// test.
		if (RecipeManager.Instance.Recipe.RecipeName == "SmurfberryPops")
		{
			switch (recipeStep.StepNickName)
			{
			// Cutting rounds 1, 2 and 3 report fruit choice at steps 1, 7 and 13.
			case "FruitPopIngredientCutting1":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step1_FruitSelect(fruitName);
				break;
			case "FruitPopIngredientCutting2":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step7_FruitSelect(fruitName);
				break;
			case "FruitPopIngredientCutting3":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step13_FruitSelect(fruitName);
				break;
			}
		}
	}

	public static void SelectJuiceTelemetry(RecipeStep recipeStep, string juiceName)
	{
		if (RecipeManager.Instance.Recipe.RecipeName == "SmurfberryPops")
		{
			switch (recipeStep.StepNickName)
			{
			// Juice choice is steps 4, 9 and 15. PourJuiceTelemetry uses the following numbers 5,
			// 10 and 16 for the same nicknames.
			case "FruitPopJuice1":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step4_JuiceSelect(juiceName);
				break;
			case "FruitPopJuice2":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step9_JuiceSelect(juiceName);
				break;
			case "FruitPopJuice3":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step15_JuiceSelect(juiceName);
				break;
			}
		}
	}

	public static void PourJuiceTelemetry(RecipeStep recipeStep)
	{
		if (RecipeManager.Instance.Recipe.RecipeName == "SmurfberryPops")
		{
			switch (recipeStep.StepNickName)
			{
			case "FruitPopJuice1":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step5_JuicePour();
				break;
			case "FruitPopJuice2":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step10_JuicePour();
				break;
			case "FruitPopJuice3":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step16_JuicePour();
				break;
			}
		}
	}

	public static void SelectApplianceTelemetry(RecipeStep recipeStep, string applianceName)
	{
		if (RecipeManager.Instance.Recipe.RecipeName == "SmurfberryPops")
		{
			switch (recipeStep.StepNickName)
			{
			// Only the first cutting round reports a tool choice, as step 2. The freezing rounds
			// report bellows choice at steps 5, 11 and 17.
			case "FruitPopIngredientCutting1":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step2_ToolSelect(applianceName);
				break;
			case "IcePopFreezingStep1":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step5_BellowsSelection(applianceName);
				break;
			case "IcePopFreezingStep2":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step11_BellowsSelection(applianceName);
				break;
			case "IcePopFreezingStep3":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step17_BellowsSelection(applianceName);
				break;
			}
		}
	}

	public static void FruitActionCutTelemetry(RecipeStep recipeStep)
	{
		if (RecipeManager.Instance.Recipe.RecipeName == "SmurfberryPops")
		{
			switch (recipeStep.StepNickName)
			{
			// Cutting actions follow each fruit choice: steps 3, 8 and 14.
			case "FruitPopIngredientCutting1":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step3_FruitAction();
				break;
			case "FruitPopIngredientCutting2":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step8_FruitAction();
				break;
			case "FruitPopIngredientCutting3":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step14_FruitAction();
				break;
			}
		}
	}

	public static void BellowsActionTelemetry(RecipeStep recipeStep)
	{
		if (RecipeManager.Instance.Recipe.RecipeName == "SmurfberryPops")
		{
			switch (recipeStep.StepNickName)
			{
			// Bellows actions follow each bellows choice: steps 6, 12 and 18.
			case "IcePopFreezingStep1":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step6_BellowsAction();
				break;
			case "IcePopFreezingStep2":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step12_BellowsAction();
				break;
			case "IcePopFreezingStep3":
				Telemetry.InGameRecipe_SmurfberryIcePops_Step18_BellowsAction();
				break;
			}
		}
	}

	public static bool IsTelemetryRecipe()
	{
		// True only while the loaded recipe is the one the step-level methods report on.
		return IsRecipe("SmurfberryPops");
	}

	private static bool IsRecipe(string recipeName)
	{
		// With no recipe loaded this returns false instead of reading a name.
		if (RecipeManager.Instance.Recipe == null)
		{
			return false;
		}
		return RecipeManager.Instance.Recipe.RecipeName == recipeName;
	}
}
