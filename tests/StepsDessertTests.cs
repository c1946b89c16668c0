/*
 * Builds the prefabs for each dessert step in code: views, scene setups, tools, trays, desserts
 * and canvases. It registers them with Engine, opens a recipe and walks it to the step under test
 * with GoTo. It then plays taps, touches and drags and checks canvas coverage, looping sounds, the
 * Next button and the flow entries written to Log. m_Views is the state shared between building
 * and opening: StepViewPrefab fills it and Open reads it, so the Register methods must run before
 * Open. Paint and Drag touch world points taken from each object's transform, so the positions and
 * scales set on the prefabs decide where a stroke lands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The step kinds that finish the dessert (dip, reveal, ice, grease, gel, sprinkles): each recipe is loaded
/// from the start and moved through its earlier steps as the player does, with the prefabs its steps need; the
/// player's touches then complete the step and its Next hands the flow the next step's action.</summary>
public class StepsDessertTests : GameTest
{
	/// <summary>
	/// Filled only by StepViewPrefab and read only by Open, so a view built after Open has run is
	/// never registered under its Views/ path.
	/// </summary>
	private readonly List<GameObject> m_Views = new List<GameObject>();

	/// <summary>Loads the recipe as OpenRecipe does; the test's step views then stand over the plain ones.</summary>
	private void Open(string recipe)
	{
		// The recipe is loaded first. The test's views are registered afterwards, so they follow
		// any registration OpenRecipe made under the same names.
		OpenRecipe(recipe);
		foreach (GameObject view in m_Views)
		{
			// The key is "Views/" plus the object name that Prefabs.StepView gave the prefab.
			Engine.RegisterPrefab("Views/" + view.name, view);
		}
	}

	#region Prefabs
	/// <summary>An inactive object holding the components: their Awake waits for its copies.</summary>
	private static GameObject Prefab(string name, params Type[] components)
	{
		GameObject prefab = new GameObject(name);
		// This must come before the AddComponent calls below. On an inactive object Unity delays
		// Awake, so the callers can wire every reference before any component runs.
		prefab.SetActive(false);
		foreach (Type component in components)
		{
			prefab.AddComponent(component);
		}
		return prefab;
	}

	/// <summary>
	/// Creates an active named child under parent at local (x, y, 0) with scale (scale, scale, 1),
	/// adds the components, and returns the transform so callers can chain GetComponent or nest
	/// more children. Under an inactive prefab the child is inactive in the hierarchy too.
	/// </summary>
	private static Transform Child(GameObject parent, string name, float x, float y, float scale, params Type[] components)
	{
		Transform child = new GameObject(name).transform;
		// The parent is set first so that the localPosition and localScale below are relative to
		// it. Reparenting afterwards would keep the world values and change the local ones.
		child.parent = parent.transform;
		child.localPosition = new Vector3(x, y, 0f);
		// Depth stays 1 whatever the scale is, so a child scaled 300 is 300 x 300 in the plane.
		child.localScale = new Vector3(scale, scale, 1f);
		foreach (Type component in components)
		{
			child.gameObject.AddComponent(component);
		}
		return child;
	}

	/// <summary>A step view's prefab: its Next button (id 100) and a child at its origin for each anchor field.</summary>
	private GameObject StepViewPrefab(Type type)
	{
		GameObject prefab = Prefabs.StepView(type);
		View view = prefab.GetComponent<View>();
		// Uses reflection over the view type's public fields. Every public field typed exactly
		// Transform that is still null on the View component gets a child named after the field.
		// Fields already wired, and subtypes such as RectTransform, are left as they are.
		foreach (FieldInfo field in type.GetFields())
		{
			// GetValue reads from the View component, so the type passed in must be the runtime
			// type of that component.
			if (field.FieldType == typeof(Transform) && field.GetValue(view) == null)
			{
				field.SetValue(view, Child(prefab, field.Name, 0f, 0f, 1f));
			}
		}
		// Recorded for Open and also returned, so callers can add scene setups and buttons before
		// the prefab is registered.
		m_Views.Add(prefab);
		return prefab;
	}

	/// <summary>The view's scene setup of the given type, made its only one.</summary>
	private static T SceneSetup<T>(GameObject view) where T : SceneSetup
	{
		// The setup sits on its own child at the view's origin.
		T setup = Child(view, "SceneSetup", 0f, 0f, 1f, typeof(T)).GetComponent<T>();
		// Writes the public m_SceneSetups field of the view's runtime type, so any View subclass
		// with that field works. The new one-element array replaces whatever setups the prefab
		// held. If the type has no such field, GetField returns null and the call throws.
		view.GetComponent<View>().GetType().GetField("m_SceneSetups").SetValue(view.GetComponent<View>(), new SceneSetup[] { setup });
		return setup;
	}

	/// <summary>A tray listing an entry of the given kind per id, 120 apart from (-300, -300).</summary>
	private static GameObject Tray(string name, Type itemType, params string[] ids)
	{
		GameObject prefab = Prefab(name, typeof(TrayController));
		prefab.GetComponent<TrayController>().m_OpenedLocalPosition = new Vector3(-300f, -300f, 0f);
		// The list carries both the scroll data and the controller that spaces entries 120 apart
		// along x.
		Transform list = Child(prefab, "List", 0f, 0f, 1f, typeof(ScrollData), typeof(ScrollItemController));
		list.GetComponent<ScrollItemController>().m_ItemSpacing = new Vector3(120f, 0f, 0f);
		foreach (string id in ids)
		{
			// Each entry is a 90-unit child with a BoxCollider and the given item component. Its
			// m_ItemId is the id, which TrayItem later uses to find the live entry. itemType is
			// read back as a ScrollDataItem, so it must be one.
			Child(list.gameObject, id, 0f, 0f, 90f, typeof(BoxCollider), itemType).GetComponent<ScrollDataItem>().m_ItemId = id;
		}
		// Trays are registered as soon as they are built, under GAME_SCENE + "Tray/", not through
		// m_Views.
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + "Tray/" + name, prefab);
		return prefab;
	}

	/// <summary>A painted canvas of the given kind with its evaluation, under the item, its box in the item's units.</summary>
	private static T Canvas<T>(GameObject item, string name, float y, float height) where T : RevealingCanvas
	{
		// The canvas is centred at (0, y) in the item's units. In Paint's terms its box runs from
		// -0.5 to 0.5 locally. For example, y 0.25 with height 0.5 covers item y from 0 to 0.5,
		// the upper half of a 1 x 1 dessert.
		Transform canvas = Child(item, name, 0f, y, 1f, typeof(MeshRenderer), typeof(T), typeof(CanvasEvaluation));
		// Replaces the uniform scale set by Child. Only the height shrinks, and the width stays
		// the item's full width.
		canvas.localScale = new Vector3(1f, height, 1f);
		// Wires the sibling CanvasEvaluation so the tests can read Evaluation.Percentage.
		canvas.GetComponent<T>().m_Evaluation = canvas.GetComponent<CanvasEvaluation>();
		return canvas.GetComponent<T>();
	}

	/// <summary>A dessert drawn as a 1 x 1 box, scaled where the step shows it.</summary>
	private static GameObject Dessert(string name)
	{
		GameObject prefab = Prefab(name, typeof(MeshRenderer), typeof(Dessert));
		// Registered at once under GAME_SCENE + name. Calling it again with the same name
		// registers a second prefab for that key; the coating-less apple test relies on this.
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + name, prefab);
		return prefab;
	}

	/// <summary>A revealing tool (bag, pen, butter, spatula) whose visual follows the finger.</summary>
	private static RevealingTool RevealingTool(string name, Type type)
	{
		GameObject prefab = Prefab(name);
		// The cast fails for a type outside RevealingTool's hierarchy.
		RevealingTool tool = (RevealingTool)prefab.AddComponent(type);
		// The visual starts at scale 80. The grease test checks that the butter's x scale falls
		// below this after three rows of painting.
		tool.m_ToolVisual = Child(prefab, "Visual", 0f, 0f, 80f, typeof(MeshRenderer));
		tool.m_InLineBrushScale = 1f;
		tool.m_OutLineBrushScale = 1f;
		// The tool's id is its prefab name, for example IcingPen.
		tool.ItemID = name;
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + name, prefab);
		return tool;
	}

	/// <summary>A revealing step's view: its item shown 300 wide at the centre, the tool's visual at the right.</summary>
	private GameObject RevealingView<TSetup>(Type view) where TSetup : RevealingSceneSetup
	{
		GameObject prefab = StepViewPrefab(view);
		TSetup setup = SceneSetup<TSetup>(prefab);
		setup.m_RecipeItemAnchor = Child(setup.gameObject, "RecipeItemAnchor", 0f, 0f, 300f);
		setup.m_ToolAnchor = Child(setup.gameObject, "ToolAnchor", 350f, 0f, 1f);
		// Only revealing views get this zone: a BoxCollider 420 units left of centre for the
		// appliance buttons.
		setup.m_ApplianceButtonsAnchor = Child(setup.gameObject, "ApplianceButtonsAnchor", -420f, 0f, 1f, typeof(BoxCollider)).GetComponent<BoxCollider>();
		return prefab;
	}

	/// <summary>The appliance menu, its buttons in a row above the scene.</summary>
	private static void RegisterApplianceMenu()
	{
		foreach (string name in new[] { "ApplianceButton", "ApplianceButtonEnhanced" })
		{
			// Builds the plain and the enhanced button the same way.
			GameObject button = Prefab(name, typeof(BoxCollider), typeof(ApplianceButton));
			// At 90 x 90, each button's collider has a face large enough for Tap to hit.
			button.transform.localScale = new Vector3(90f, 90f, 1f);
			Engine.RegisterPrefab(Prefabs.GAME_SCENE + name, button);
		}
		// Registered directly under Views/ApplianceMenu rather than through m_Views, so it is in
		// place even before Open. GoTo taps the first button of any open menu.
		GameObject menu = Prefab("ApplianceMenu", typeof(ApplianceMenu));
		menu.GetComponent<ApplianceMenu>().m_OffSet = new Vector3(0f, 300f, 0f);
		Engine.RegisterPrefab("Views/ApplianceMenu", menu);
	}

	/// <summary>The kitchen of the cakes: a bowl (a pan too, greased on its canvas) with its mixture, its pouring and
	/// its mixing controller; the mixing tools and the butter; the scenes of colouring, mixing, greasing and pouring;
	/// the appliance menu's buttons above the scene.</summary>
	private void RegisterKitchen()
	{
		GameObject bowl = Prefab("Bowl", typeof(MeshRenderer), typeof(BoxCollider), typeof(Bowl));
		// The bowl's own collider is its dragging zone, so the whole 1 x 1 box accepts a drag.
		bowl.GetComponent<Bowl>().m_DraggingZone = bowl.GetComponent<BoxCollider>();
		// The anchor for added ingredients sits on the bowl's top edge, 0.5 up.
		bowl.GetComponent<Bowl>().m_AddIngredientAnchor = Child(bowl, "AddIngredientAnchor", 0f, 0.5f, 1f);
		ScalableMixture mixture = Child(bowl, "Mixture", 0f, 0f, 1f, typeof(ScalableMixture)).GetComponent<ScalableMixture>();
		mixture.m_LiquidVolume = Child(mixture.gameObject, "Liquid", 0f, 0f, 1f, typeof(Volume)).GetComponent<Volume>();
		mixture.m_PowderVolume = Child(mixture.gameObject, "Powder", 0f, 0f, 1f, typeof(Volume)).GetComponent<Volume>();
		mixture.m_MixedPowderVolume = Child(mixture.gameObject, "MixedPowder", 0f, 0f, 1f, typeof(Volume)).GetComponent<Volume>();
		foreach (Volume volume in mixture.GetComponentsInChildren<Volume>())
		{
			volume.m_Volume = Child(volume.gameObject, "Visual", 0f, 0f, 1f, typeof(MeshRenderer));
		}
		bowl.GetComponent<BowlContentController>().m_BowlContents.Add(mixture);
		bowl.AddComponent<MixingToolController>();
		DynamicMixture pour = Child(bowl, "Pour", 0f, 0f, 1f, typeof(DynamicMixture)).GetComponent<DynamicMixture>();
		// Both paths are empty EdgeCollider2D children at the pour's origin.
		pour.m_RefPath = Child(pour.gameObject, "RefPath", 0f, 0f, 1f, typeof(EdgeCollider2D)).GetComponent<EdgeCollider2D>();
		pour.m_FacingPath = Child(pour.gameObject, "FacingPath", 0f, 0f, 1f, typeof(EdgeCollider2D)).GetComponent<EdgeCollider2D>();
		// The pour rotates its own transform, so any tilt turns the pour object itself.
		pour.m_RotationComponent = pour.transform;
		bowl.AddComponent<BowlTransferController>();
		// The grease canvas spans the whole bowl (y 0, height 1). This is why the grease test
		// finds it on the prefab used for BowlsInRecipe["CakePan"].
		Canvas<GreaseCanvas>(bowl, "GreaseCanvas", 0f, 1f);
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + "Bowl", bowl);

		foreach (string name in new[] { "WhiskMixingTool", "CustomAutomaticMixingTool" })
		{
			GameObject tool = Prefab(name, typeof(BoxCollider), typeof(TouchableObject), typeof(MixingTool));
			// Each tool is 60 x 200. Its fading start sits at the top edge, 0.5 up in the tool's
			// own units.
			tool.transform.localScale = new Vector3(60f, 200f, 1f);
			tool.GetComponent<MixingTool>().m_TouchableObject = tool.GetComponent<TouchableObject>();
			tool.GetComponent<MixingTool>().m_ToolSprite = Child(tool, "Sprite", 0f, 0f, 1f, typeof(MeshRenderer), typeof(BudgeSprite)).GetComponent<BudgeSprite>();
			tool.GetComponent<MixingTool>().m_FadingStartAnchor = Child(tool, "FadingStart", 0f, 0.5f, 1f);
			Engine.RegisterPrefab(Prefabs.GAME_SCENE + name, tool);
		}
		RegisterApplianceMenu();

		// Views and setups follow, for the steps that come before greasing on the cake's path:
		// colouring with its tray, mixing, transfer and bake.
		StepViewPrefab(typeof(AddFoodColoringStepView));
		Tray("FoodColoringTray", typeof(DraggableScrollDataItem), "FoodColoringPink", "FoodColoringBlue");
		GameObject mixing = StepViewPrefab(typeof(MixingStepView));
		MixingSceneSetup mixingSetup = SceneSetup<MixingSceneSetup>(mixing);
		mixingSetup.m_BowlAnchor = Child(mixingSetup.gameObject, "BowlAnchor", 0f, 0f, 300f);
		mixingSetup.m_MixToolStartAnchor = Child(mixingSetup.gameObject, "MixToolStartAnchor", 350f, 0f, 1f);
		GameObject transfer = StepViewPrefab(typeof(BowlTransferStepView));
		// The transfer button is a 90-unit collider 300 below the view's centre.
		transfer.GetComponent<BowlTransferStepView>().m_TransferButton = Child(transfer, "Transfer", 0f, -300f, 90f, typeof(BoxCollider), typeof(UIButton)).GetComponent<UIButton>();
		BowlTransferSceneSetup transferSetup = SceneSetup<BowlTransferSceneSetup>(transfer);
		// The source bowl sits upper left and the target bowl lower right, both at scale 250.
		transferSetup.m_BowlFromAnchor = Child(transferSetup.gameObject, "BowlFromAnchor", -250f, 100f, 250f);
		transferSetup.m_BowlToAnchor = Child(transferSetup.gameObject, "BowlToAnchor", 200f, -100f, 250f);
		StepViewPrefab(typeof(BakeStepView));
		RevealingView<GreaseSceneSetup>(typeof(GreaseStepView));
		((GreaseButter)RevealingTool("GreaseButter", typeof(GreaseButter))).m_MinLocalScale = 0.2f;
	}
	#endregion

	#region Player
	/// <summary>Moves on through the recipe as the player does (the first appliance chosen where a menu opens) until
	/// the step of that view (and nickname) is open.</summary>
	private static void GoTo(Type view, string nickName = null)
	{
		// Tries at most 20 rounds. Each round taps the first appliance button of an open menu and
		// runs 2 s of engine time in 0.1 s ticks. It then checks the current view and otherwise
		// presses Next. A recipe that needs more presses than that, or never opens this view, ends
		// in the exception below.
		for (int steps = 0; steps < 20; ++steps)
		{
			ApplianceMenu menu = Find<ApplianceMenu>();
			if (menu != null)
			{
				Tap(menu.GetComponentInChildren<ApplianceButton>());
				Engine.Run(2f, 0.1f);
			}
			View step = StepView;
			// The match needs the exact runtime type, so a subclass of the view does not count.
			// The view must be OPENED. When a nickname is given, it must match too, which tells
			// apart steps that share one view, such as the eyes step among the
			// AddToAnchorsStepView steps.
			if (step.GetType() == view && step.State == View.eStateId.OPENED && (nickName == null || nickName == RecipeManager.Instance.GetCurrentRecipeStep().StepNickName))
			{
				return;
			}
			Next();
		}
		throw new InvalidOperationException("The recipe did not reach " + view.Name);
	}

	/// <summary>Strokes the canvas's box from its bottom, a row of tenths at a time, as a finger does.</summary>
	private static void Paint(Component canvas, int rows = 10)
	{
		for (int row = 0; row < rows; ++row)
		{
			// Rows are always tenths of the box, whatever rows is. Row 0 is at y = -0.45 and row 9
			// at 0.45, so rows = 3 strokes only y -0.45 to -0.25, the bottom 30%.
			float y = (row + 0.5f) / 10f - 0.5f;
			for (int column = 0; column < 10; ++column)
			{
				// Ten touches per row, at local x = -0.45, -0.35 and so on up to 0.45.
				// TransformPoint applies the canvas's scale and position, so the same loop fits
				// any canvas.
				Touch(canvas.transform.TransformPoint(new Vector3((column + 0.5f) / 10f - 0.5f, y, 0f)));
			}
			// Lifts at the row's last point, so each row is a separate stroke and no segment joins
			// one row's end to the next row's start.
			Touch(canvas.transform.TransformPoint(new Vector3(0.45f, y, 0f)), false);
		}
	}

	/// <summary>A finger pressed on a point, moved to another in ten steps and lifted there.</summary>
	private static void Drag(Vector3 from, Vector3 to)
	{
		// Eleven touches at fractions 0, 0.1 and so on up to 1 of the way, then a release at the
		// target.
		for (int i = 0; i <= 10; ++i)
		{
			Touch(Vector3.Lerp(from, to, i / 10f));
		}
		Touch(to, false);
	}

	private static ItemContainer TrayItem(string id)
	{
		// A linear search over the live ItemContainers. It returns the first whose id matches, or
		// null if none does.
		foreach (ItemContainer container in UnityEngine.Object.FindObjectsOfType(typeof(ItemContainer)))
		{
			if (container.m_ItemId == id)
			{
				return container;
			}
		}
		return null;
	}

	private static bool IsNextShown
	{
		// Reads the public m_NextButton of the current view by reflection, so any view type with
		// that field works. activeSelf ignores the parents' state and reports only whether the
		// button itself is switched on.
		get { return ((UIButton)StepView.GetType().GetField("m_NextButton").GetValue(StepView)).gameObject.activeSelf; }
	}

	private int Count(string text)
	{
		// Splitting on the text gives one more piece than there are matches, so a log holding an
		// entry twice splits into three and the result is 2.
		return Log.Split(new[] { text }, StringSplitOptions.None).Length - 1;
	}
	#endregion

	[Fact]
	public void GreaseCoversThePanShrinkingTheButterAndMovesOnByItself()
	{
		// The kitchen prefabs must be registered before Open so the recipe's earlier steps can be
		// played through.
		RegisterKitchen();
		Open("MivilinHouseCake");
		GoTo(typeof(GreaseStepView));
		GreaseCanvas canvas = RecipeManager.Instance.BowlsInRecipe["CakePan"].GetComponentInChildren<GreaseCanvas>();
		Transform butter = Find<GreaseButter>().m_ToolVisual;

		// Three rows cover the bottom 30% of the pan: enough to shrink the butter but below the
		// 0.8 ratio, so the step must not move on yet.
		Paint(canvas, 3);
		Assert.True(butter.localScale.x < 80f);
		Assert.True(canvas.Evaluation.Percentage < 0.8f);
		Assert.DoesNotContain("Flow: GO_TO_BOWL_TRANSFER_RECIPE_STEP", Log);
		// The full ten rows, then 6 s of engine time, let the step move on to the bowl transfer by
		// itself, with no Next press.
		Paint(canvas);
		Engine.Run(6f, 0.1f);
		Assert.Contains("Flow: GO_TO_BOWL_TRANSFER_RECIPE_STEP", Log);
	}

	[Fact]
	public void IcingPaintsTheRoofInTheTrayColourWithTheBagSoundAndShowsNextAtItsThreshold()
	{
		RegisterKitchen();
		RegisterIcing();
		Open("MivilinHouseCake");
		GoTo(typeof(IcingStepView));
		IcingRecipeStep step = (IcingRecipeStep)RecipeManager.Instance.GetCurrentRecipeStep();
		IcingCanvas roof = GameObject.Find("RoofCanvas").GetComponent<IcingCanvas>();

		// Choosing IcingBlue sets the colour. RegisterIcing gave that tray entry pure blue, which
		// the roof's inline colour must then equal.
		Tap(TrayItem("IcingBlue"));
		// The bag's loop plays only while a finger is down on the canvas and stops when it lifts.
		Touch(roof.transform.position);
		Assert.True(AudioManager.Instance.IsLoopingSFXPlaying("IcingSFX"));
		Touch(roof.transform.position, false);
		Assert.False(AudioManager.Instance.IsLoopingSFXPlaying("IcingSFX"));
		Assert.Equal(new[] { "IcingBlue" }, step.AddedItems.Keys);
		Assert.Equal(new Color(0f, 0f, 1f, 1f), (Color)Field(roof, "m_InlineColor"));
		// Next stays hidden until painting reaches the 0.7 ratio, which only the full ten rows
		// achieve.
		Assert.False(IsNextShown);
		Paint(roof);
		Assert.True(roof.Evaluation.Percentage >= 0.7f);
		Assert.True(IsNextShown);

		// Taps every ApplianceButton named IcingPen. The pen prefab carries its own button, so the
		// tap swaps the step's tool to the pen. Touching with the pen starts no bag sound.
		foreach (ApplianceButton button in UnityEngine.Object.FindObjectsOfType(typeof(ApplianceButton)))
		{
			if (button.m_ApplianceName == "IcingPen")
			{
				Tap(button);
			}
		}
		Assert.Equal(IcingTool.eIcingTool.IcingPen, ((IcingTool)Field(StepView, "m_RevealingTool")).m_IcingTool);
		Touch(roof.transform.position);
		Assert.False(AudioManager.Instance.IsLoopingSFXPlaying("IcingSFX"));
		Touch(roof.transform.position, false);

		// Next opens the icing view again, now for the IcingWalls step, so the icing flow entry
		// appears twice.
		Next();
		Assert.Equal(2, Count("Flow: GO_TO_ICING_RECIPE_STEP"));
		Assert.Equal("IcingWalls", RecipeManager.Instance.GetCurrentRecipeStep().StepNickName);
	}

	/// <summary>The house cake with its roof and walls canvases, the icing tools (the pen one its own appliance
	/// button too; the bag's loop sound on the step's listener) and the tray of icing colours.</summary>
	private void RegisterIcing()
	{
		GameObject cake = Dessert("MivilinHouseCake");
		// The roof covers item y from 0 to 0.5 and the walls from -0.5 to 0. The two meet at the
		// middle without overlapping.
		Canvas<IcingCanvas>(cake, "RoofCanvas", 0.25f, 0.5f);
		Canvas<IcingCanvas>(cake, "WallsCanvas", -0.25f, 0.5f);
		GameObject view = RevealingView<IcingSceneSetup>(typeof(IcingStepView));
		IcingStepListener listener = view.AddComponent<IcingStepListener>();
		// The listener needs a clip for the bag's loop so that IsLoopingSFXPlaying has something
		// to report.
		listener.m_IcingBagSFXLoop = new AudioClip();
		view.GetComponent<IcingStepView>().m_RecipeStepListener = listener;
		RevealingTool("IcingBag", typeof(IcingTool));
		IcingTool pen = (IcingTool)RevealingTool("IcingPen", typeof(IcingTool));
		pen.m_IcingTool = IcingTool.eIcingTool.IcingPen;
		// A collider and an ApplianceButton named IcingPen let the icing test find and tap the
		// pen.
		pen.gameObject.AddComponent<BoxCollider>();
		pen.gameObject.AddComponent<ApplianceButton>().m_ApplianceName = "IcingPen";
		GameObject tray = Tray("IcingTray", typeof(IcingScrollDataItem), "IcingPink", "IcingBlue");
		// Index 1 is the second id, IcingBlue. Only that entry is given pure blue.
		tray.GetComponentsInChildren<IcingScrollDataItem>()[1].m_InlineColor = new Color(0f, 0f, 1f, 1f);
	}

	[Fact]
	public void RevealingFrostsThePrincessCakeWithTheSpatulaAndShowsNextAtItsThreshold()
	{
		// On a device whose decimal separator is a comma, the data's threshold "0.75" still reads as 0.75.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		RegisterKitchen();
		RegisterPrincessCake();
		Open("SmurfettePrincessCake");
		GoTo(typeof(RevealingStepView));
		RevealingCanvas frosting = GameObject.Find("FrostingCanvas").GetComponent<RevealingCanvas>();
		// The frosting hint is visible when the step opens.
		Assert.True(frosting.m_Hint.material.color.a > 0f);

		Paint(frosting, 3);
		// The first strokes hide the hint, well before the ratio is reached.
		Assert.Equal(0f, frosting.m_Hint.material.color.a);
		Assert.False(IsNextShown);
		Paint(frosting);
		// Ten rows reach the 0.75 ratio read from the recipe data, which is the moment Next
		// appears.
		Assert.True(frosting.Evaluation.Percentage >= 0.75f);
		Assert.True(IsNextShown);

		Next();
		Assert.Contains("Flow: GO_TO_GEL_RECIPE_STEP", Log);
	}

	[Fact]
	public void GelPlacesTheTappedPatternOnTheCakeGlidesTheToolToItAndShowsNext()
	{
		RegisterKitchen();
		RegisterPrincessCake();
		Open("SmurfettePrincessCake");
		GoTo(typeof(GelStepView));
		GelRecipeStep step = (GelRecipeStep)RecipeManager.Instance.GetCurrentRecipeStep();
		RecipeItemAnchor anchor = GameObject.Find("PatternAnchor").GetComponent<RecipeItemAnchor>();
		Assert.False(IsNextShown);

		// Tapping DressStars puts that pattern on the cake's PatternAnchor and glides the tool.
		// The 2 s run lets the glide finish, so the tool visual sits exactly on the pattern's
		// start anchor.
		Tap(TrayItem("DressStars"));
		Engine.Run(2f, 0.1f);
		Assert.Equal("DressStars", anchor.ItemId);
		GameObject pattern = (GameObject)anchor.Item;
		Assert.Equal(anchor.transform.position, pattern.transform.position);
		Assert.Equal("DressStars", step.SelectedItem);
		Assert.Equal(pattern.GetComponent<GelPattern>().m_ApplianceStartAnchor.position, ((RevealingTool)Field(StepView, "m_RevealingTool")).m_ToolVisual.position);
		// Next shows as soon as a pattern is chosen, before any gel is painted.
		Assert.True(IsNextShown);
		GelCanvas canvas = GameObject.Find("GelCanvas").GetComponent<GelCanvas>();
		Paint(canvas);
		Assert.True(canvas.Evaluation.Percentage >= 0.6f);

		Next();
		Assert.Contains("Flow: GO_TO_ADD_STICK_CANDY_APPLE_RECIPE_STEP", Log);
	}

	[Fact]
	public void DippingTheCandyAppleInTheBowlGlazesItInTheBowlsColourAndMovesOn()
	{
		RegisterKitchen();
		RegisterPrincessCake();
		Open("SmurfettePrincessCake");
		GoTo(typeof(DippingStepView));
		CandyApple apple = Find<CandyApple>();
		Bowl bowl = RecipeManager.Instance.BowlsInRecipe["CandyBowl"] as Bowl;
		Assert.False(apple.IsDipped());
		Assert.DoesNotContain("Flow: GO_TO_DECORATING_RECIPE_STEP", Log);

		// Drags the apple from its own position onto the bowl's. The 5 s run lets the dip finish
		// and the step move on to decorating.
		Drag(apple.transform.position, bowl.transform.position);
		Engine.Run(5f, 0.1f);
		Assert.True(apple.IsDipped());
		// The first glaze layer takes the bowl's average tint as its _BaseColor.
		Assert.Equal(bowl.GetAverageTint(), apple.m_AppleGlazedLayers[0].material.GetColor("_BaseColor"));
		Assert.Contains("Flow: GO_TO_DECORATING_RECIPE_STEP", Log);
	}

	[Fact]
	public void DippingAnAppleThatTakesNoCoatingOpensTheStepWithoutADippableItem()
	{
		RegisterKitchen();
		RegisterPrincessCake();
		// Registers a plain CandyApple dessert after the full one, so the step opens with no
		// dippable item.
		Dessert("CandyApple");
		Open("SmurfettePrincessCake");
		GoTo(typeof(DippingStepView));
		Assert.Null(Field(StepView, "m_DippableObject"));
	}

	/// <summary>The princess cake's desserts (the cake with its layers to assemble, its frosting and gel canvases and its
	/// pattern anchor; the candy apple with its glaze, leaf and stick anchor, dipped by dragging it), the tools, the
	/// trays of patterns and sticks, and the scenes of its steps.</summary>
	private void RegisterPrincessCake()
	{
		Dessert("CrispySquaresPan");
		GameObject cake = Dessert("MivilinPrincessCake");
		// The frosting covers item y from -0.5 to 0.1. The gel canvas below covers 0.1 to 0.5, so
		// the two split the cake at 0.1.
		RevealingCanvas frosting = Canvas<RevealingCanvas>(cake, "FrostingCanvas", -0.2f, 0.6f);
		frosting.m_Hint = Child(frosting.gameObject, "Hint", 0f, 0f, 1f, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		Canvas<GelCanvas>(cake, "GelCanvas", 0.3f, 0.4f);
		Anchor(cake, "PatternAnchor", "GelPattern", -0.2f, 0.25f);
		AssembleController layers = Child(cake, "Layers", 0f, 0f, 1f, typeof(AssembleController)).GetComponent<AssembleController>();
		// The top layer is a 1 x 0.2 touchable slab that starts at the separated height 0.7 and is
		// assembled down to 0.55.
		layers.m_TopLayer = Child(layers.gameObject, "TopLayer", 0f, 0.7f, 1f, typeof(BoxCollider), typeof(TouchableObject), typeof(Assemblable)).gameObject;
		layers.m_TopLayer.transform.localScale = new Vector3(1f, 0.2f, 1f);
		layers.m_TopLayer.GetComponent<Assemblable>().m_touchableObject = layers.m_TopLayer.GetComponent<TouchableObject>();
		layers.m_TopLayerSeparatedAnchor = Child(layers.gameObject, "Separated", 0f, 0.7f, 1f).gameObject;
		layers.m_TopLayerAssembledAnchor = Child(layers.gameObject, "Assembled", 0f, 0.55f, 1f).gameObject;
		GameObject assembling = StepViewPrefab(typeof(AssemblingStepView));
		assembling.GetComponent<AssemblingStepView>().m_Hint = Child(assembling, "Hint", 0f, 0f, 1f, typeof(LineHintAnimation)).GetComponent<LineHintAnimation>();
		// The assembled dessert is shown at scale 300 at the view's centre.
		SceneSetup<AssembleSceneSetup>(assembling).m_DessertAnchor = Child(assembling, "DessertAnchor", 0f, 0f, 300f);
		RevealingView<RevealingSceneSetup>(typeof(RevealingStepView));
		RevealingTool("IcingSpatula", typeof(RevealingTool));

		GameObject gel = RevealingView<GelSceneSetup>(typeof(GelStepView));
		// The container anchor is the very transform the gel setup uses as its item anchor, so
		// patterns are placed where the dessert is shown.
		gel.GetComponent<GelStepView>().m_ContainerAnchor = ((GelSceneSetup)gel.GetComponent<GelStepView>().m_SceneSetups[0]).m_RecipeItemAnchor;
		RevealingTool("GelTool", typeof(GelTool));
		Tray("GelPatternTray", typeof(GelScrollDataItem), "DressHearts", "DressStars");
		foreach (string pattern in new[] { "DressHearts", "DressStars" })
		{
			GameObject prefab = Prefab(pattern, typeof(MeshRenderer), typeof(GelPattern));
			// Each pattern's start anchor sits 0.1 right of its centre. The gel test checks the
			// tool ends on it.
			prefab.GetComponent<GelPattern>().m_ApplianceStartAnchor = Child(prefab, "Start", 0.1f, 0f, 1f);
			// Registered under GelPatterns/Dress/ plus the id.
			Engine.RegisterPrefab(Prefabs.GAME_SCENE + "GelPatterns/Dress/" + pattern, prefab);
		}

		// The collider and TouchableObject let the apple be dragged. The DippingController on the
		// same object handles the dip.
		GameObject apple = Prefab("CandyApple", typeof(MeshRenderer), typeof(BoxCollider), typeof(TouchableObject), typeof(CandyApple), typeof(DippingController));
		CandyApple candyApple = apple.GetComponent<CandyApple>();
		// A single glaze layer. The dipping test checks index 0.
		candyApple.m_AppleGlazedLayers.Add(Child(apple, "Glaze", 0f, 0f, 1f, typeof(MeshRenderer)).GetComponent<MeshRenderer>());
		candyApple.m_ReflectionLayer = Child(apple, "Reflection", 0f, 0f, 1f, typeof(MeshRenderer), typeof(BudgeSprite)).GetComponent<BudgeSprite>();
		candyApple.m_AppleLeaf = Child(apple, "Leaf", 0f, 0.5f, 0.3f, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		// The stick anchor sits on the apple's top edge.
		Anchor(apple, "StickAnchor", "CandyAppleStick", 0f, 0.5f);
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + "CandyApple", apple);
		GameObject stick = StepViewPrefab(typeof(AddStickCandyAppleStepView));
		SceneSetup<AddToAnchorsSceneSetup>(stick).m_AnchorContainerAnchor = Child(stick, "AppleAnchor", 0f, 0f, 200f);
		Tray("StickTray", typeof(DraggableScrollDataItem), "WoodStick");
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + "Sticks/WoodStick", Prefab("WoodStick", typeof(MeshRenderer)));
		// Decorations are placed on this child at the cake's origin.
		cake.GetComponent<Dessert>().DecorativeAnchor = Child(cake, "Decorations", 0f, 0f, 1f).gameObject;
		DecoratingSceneSetup decorating = SceneSetup<DecoratingSceneSetup>(StepViewPrefab(typeof(DecoratingStepView)));
		decorating.m_DessertAnchor = Child(decorating.gameObject, "DessertAnchor", 0f, 0f, 300f);
		decorating.m_OnStageManager = Child(decorating.gameObject, "Stage", 0f, 0f, 1f, typeof(StickerOnStageManager)).GetComponent<StickerOnStageManager>();
		Tray("DecorationsTray", typeof(DraggableScrollDataItem), "Crown");
		DippingSceneSetup dipping = SceneSetup<DippingSceneSetup>(StepViewPrefab(typeof(DippingStepView)));
		// The dessert is placed left at scale 150 and the bowl lower right at scale 250.
		dipping.m_DessertAnchor = Child(dipping.gameObject, "DessertAnchor", -250f, 0f, 150f);
		dipping.m_BowlAnchor = Child(dipping.gameObject, "BowlAnchor", 200f, -100f, 250f);
	}

	/// <summary>An anchor of the given type, a tenth of the item, at a point of its box.</summary>
	private static void Anchor(GameObject item, string name, string type, float x, float y)
	{
		// The anchor is a tenth of the item's size. Set writes its m_AnchorType by name. The same
		// type string GelPattern goes to both the princess cake's PatternAnchor and the cake pop's
		// EyebrowsAnchor.
		RecipeItemAnchor anchor = Child(item, name, x, y, 0.1f, typeof(RecipeItemAnchor)).GetComponent<RecipeItemAnchor>();
		Set(anchor, "m_AnchorType", type);
	}

	[Fact]
	public void MivilinDippingDipsTheBallWithTheSpoonDropsItAsTheHeadAndKeepsTheSpoonForTheHat()
	{
		RegisterCakePops();
		Open("MivilinHeadCakePops");
		GoTo(typeof(MivilinDippingStepView));
		CakePop cakePop = (CakePop)RecipeManager.Instance.DessertsInRecipe["CakePop"];
		DippingTool spoon = Find<DippingTool>();
		GameObject head = cakePop.m_PartsContainer.Find("Head").gameObject;
		// Parts start hidden. Dipping the ball is what shows the head.
		Assert.False(head.activeSelf);

		// Drags the spoon onto the blender bowl. The 8 s run lets the dip finish and the second
		// dipping step open.
		Drag(spoon.transform.position, RecipeManager.Instance.BowlsInRecipe["Blender"].transform.position);
		Engine.Run(8f, 0.1f);
		Assert.True(head.activeSelf);
		// The hat is left for the DipHat step.
		Assert.False(cakePop.m_PartsContainer.Find("Hat").gameObject.activeSelf);
		Assert.Equal(2, Count("Flow: GO_TO_MIVILIN_DIPPING_RECIPE_STEP"));
		Assert.Equal("DipHat", RecipeManager.Instance.GetCurrentRecipeStep().StepNickName);
		// The same spoon object survives into the next step and is now a child of the current step
		// view.
		Assert.Same(spoon, Find<DippingTool>());
		Assert.Same(StepView.transform, spoon.transform.parent);
	}

	[Fact]
	public void MivilinGelShowsTheChosenEyesOnItsTrayPlacesEyebrowsAndErasesWithItsToggle()
	{
		RegisterCakePops();
		Open("MivilinHeadCakePops");
		// Picks small eyes on the eyes step, found by its nickname, before moving on to the gel
		// step.
		GoTo(typeof(AddToAnchorsStepView), "CakePopAddEyesStep");
		Tap(TrayItem("EyesSmall"));
		GoTo(typeof(MivilinGelStepView));
		UnityEngine.Object[] trayItems = UnityEngine.Object.FindObjectsOfType(typeof(GelScrollDataItem));
		// Only the open tray's two items are alive. Each shows the chosen eyes on its Eyes sprite.
		Assert.Equal(2, trayItems.Length);
		foreach (GelScrollDataItem item in trayItems)
		{
			Assert.Equal("EyesSmall", item.m_ToBeDisplayed.transform.Find("Eyes").GetComponent<BudgeSprite>().SpriteName);
		}
		RecipeItemAnchor anchor = GameObject.Find("EyebrowsAnchor").GetComponent<RecipeItemAnchor>();
		SmoothieIcingCanvas canvas = GameObject.Find("GelCanvas").GetComponent<SmoothieIcingCanvas>();
		Assert.False(IsNextShown);

		// Tapping a pattern puts it on the EyebrowsAnchor and shows Next straight away.
		Tap(TrayItem("EyebrowsSad"));
		Assert.Equal("EyebrowsSad", anchor.ItemId);
		Assert.True(IsNextShown);
		Paint(canvas);
		// Painting uses BLEND until the eraser toggle is tapped. The tap switches the mode to
		// ERASE and the tool sprite to its erasing name.
		Assert.Equal(global::Canvas.eBrushMode.BLEND, canvas.m_BrushMode);
		Tap(((MivilinGelStepView)StepView).m_EraserButton);
		Assert.Equal(global::Canvas.eBrushMode.ERASE, canvas.m_BrushMode);
		Assert.Equal("gel_eraser", Find<EraseableGelTool>().m_ToolSprite.SpriteName);

		// Next reopens the gel view for the GelMouth step, so its flow entry appears twice.
		Next();
		Assert.Equal(2, Count("Flow: GO_TO_MIVILIN_GEL_RECIPE_STEP"));
		Assert.Equal("GelMouth", RecipeManager.Instance.GetCurrentRecipeStep().StepNickName);
	}

	[Fact]
	public void SprinklesShakenOnTheCakePopRecordTheTraysSprinklesLoopTheirSoundWhileHeldAndShowNext()
	{
		RegisterCakePops();
		Open("MivilinHeadCakePops");
		GoTo(typeof(MivilinSprinklesStepView));
		SprinklesCanvas canvas = Find<SprinklesCanvas>();
		Assert.False(IsNextShown);

		Tap(TrayItem("SprinklesChocolate"));
		Touch(canvas.transform.position);
		// After 0.3 s of holding, the loop is not yet playing.
		Engine.Run(0.3f, 0.1f);
		Assert.False(AudioManager.Instance.IsLoopingSFXPlaying("SprinklesLoop"));
		// After 0.8 s in all, it is.
		Engine.Run(0.5f, 0.1f);
		Assert.True(AudioManager.Instance.IsLoopingSFXPlaying("SprinklesLoop"));
		Touch(canvas.transform.position, false);
		// Lifting the finger stops the loop within a second.
		Engine.Run(1f, 0.1f);
		Assert.False(AudioManager.Instance.IsLoopingSFXPlaying("SprinklesLoop"));
		// The tray's chosen sprinkles are recorded on the step, and the canvas shows some
		// coverage.
		Assert.Equal(new[] { "SprinklesChocolate" }, RecipeManager.Instance.GetCurrentRecipeStep().AddedItems.Keys);
		Assert.True(canvas.GetComponent<CanvasEvaluation>().Percentage > 0f);
		Assert.True(IsNextShown);

		Next();
		Assert.Contains("Flow: GO_TO_PAYOFF_RECIPE_STEP", Log);
	}

	/// <summary>The cake pops' kitchen: the blender (its spoon anchor under its crumbs' animation) and its bases; the cake
	/// pop with its hidden parts and the spoon that dips its ball; the close-up pop with its anchors (eyes, eyebrows),
	/// its gel and sprinkles canvases and the targets of its ears and nose, and the plate they are placed from; the
	/// trays, the confetti and the scenes of the steps.</summary>
	private void RegisterCakePops()
	{
		// Registered under the same GAME_SCENE "Bowl" key as the kitchen's bowl. Each test
		// registers only one of the two.
		GameObject blender = Prefab("Bowl", typeof(MeshRenderer), typeof(BoxCollider), typeof(CakePopsBlenderContentController), typeof(Bowl));
		CakePopsBlenderContentController content = blender.GetComponent<CakePopsBlenderContentController>();
		blender.GetComponent<Bowl>().m_DraggingZone = blender.GetComponent<BoxCollider>();
		blender.GetComponent<Bowl>().m_AddIngredientAnchor = Child(blender, "AddIngredientAnchor", 0f, 0.5f, 1f);
		content.m_BlenderLayerController = Child(blender, "Layers", 0f, 0f, 1f, typeof(BlenderLayerController)).GetComponent<BlenderLayerController>();
		content.m_CrumbsAnimation = Child(blender, "Crumbs", 0f, 0f, 1f, typeof(Animation)).GetComponent<Animation>();
		// A three-level chain of children under the crumbs animation, built with exactly these
		// names. The deepest child is 0.2 up.
		Child(Child(Child(content.m_CrumbsAnimation.gameObject, "ROOT", 0f, 0f, 1f).gameObject, "ROOT_child", 0f, 0f, 1f).gameObject, "nul_cuillere", 0f, 0.2f, 1f);
		content.m_SpoonAnchor = Child(blender, "SpoonAnchor", 0f, 0.6f, 1f);
		// Names of the clips played at the start and end of blending.
		content.m_BlendingStartAnimationName = "blending_start";
		content.m_BlendingEndAnimationName = "blending_end";
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + "Bowl", blender);
		RegisterApplianceMenu();
		// Manual and automatic bases are built the same way: blender anchor at height 1, cap and
		// its anchor at height 2.
		foreach (Type type in new[] { typeof(CustomManualBlender), typeof(CustomAutomaticBlender) })
		{
			GameObject prefab = Prefab(type.Name, typeof(MeshRenderer));
			BlenderBase blenderBase = (BlenderBase)prefab.AddComponent(type);
			blenderBase.m_BlenderAnchor = Child(prefab, "BlenderAnchor", 0f, 1f, 1f);
			blenderBase.m_CapAnchor = Child(prefab, "CapAnchor", 0f, 2f, 1f);
			blenderBase.m_BlenderCap = Child(prefab, "Cap", 0f, 2f, 1f, typeof(MeshRenderer)).gameObject;
			Engine.RegisterPrefab(Prefabs.GAME_SCENE + type.Name, prefab);
		}
		StepViewPrefab(typeof(BlendStepView));
		AddToAnchorsSceneSetup anchors = SceneSetup<AddToAnchorsSceneSetup>(StepViewPrefab(typeof(AddToAnchorsStepView)));
		// Anchored items are shown at scale 300 at the view's centre.
		anchors.m_AnchorContainerAnchor = Child(anchors.gameObject, "AnchorContainerAnchor", 0f, 0f, 300f);

		CakePop cakePop = Prefab("CakePop", typeof(MeshRenderer), typeof(CakePop)).GetComponent<CakePop>();
		cakePop.m_CakeBall = Child(cakePop.gameObject, "CakeBall", 0f, 0.2f, 0.6f, typeof(MeshRenderer)).gameObject;
		cakePop.m_PartsContainer = Child(cakePop.gameObject, "Parts", 0f, 0f, 1f);
		// Head and hat start inactive. The dipping test expects the head to appear after the first
		// dip and the hat to stay hidden.
		Child(cakePop.m_PartsContainer.gameObject, "Head", 0f, 0.2f, 0.6f, typeof(MeshRenderer)).gameObject.SetActive(false);
		Child(cakePop.m_PartsContainer.gameObject, "Hat", 0f, 0.45f, 0.4f, typeof(MeshRenderer)).gameObject.SetActive(false);
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + "CakePop", cakePop.gameObject);
		GameObject spoon = Prefab("CakePopSmallSpoon", typeof(MeshRenderer), typeof(BoxCollider), typeof(TouchableObject), typeof(DippingTool), typeof(CakePopDippingController));
		// The spoon carries a chunk sprite and a ball anchor, both half size and 0.5 up.
		spoon.GetComponent<DippingTool>().m_Chunk = Child(spoon, "Chunk", 0f, 0.5f, 0.5f, typeof(MeshRenderer), typeof(BudgeSprite)).GetComponent<BudgeSprite>();
		spoon.GetComponent<CakePopDippingController>().m_CakePopBall = Child(spoon, "Ball", 0f, 0.5f, 0.5f);
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + "CakePopSmallSpoon", spoon);
		DippingSceneSetup dipping = SceneSetup<DippingSceneSetup>(StepViewPrefab(typeof(MivilinDippingStepView)));
		dipping.m_DessertAnchor = Child(dipping.gameObject, "DessertAnchor", -250f, 0f, 200f);
		dipping.m_BowlAnchor = Child(dipping.gameObject, "BowlAnchor", 200f, -50f, 250f);
		// Appliance goes lower left, dessert left, and bowl lower right.
		dipping.m_ApplianceAnchor = Child(dipping.gameObject, "ApplianceAnchor", -250f, -250f, 100f);

		CakePopZoomIn zoomIn = Prefab("CakePopZoomIn", typeof(MeshRenderer), typeof(CakePopZoomIn)).GetComponent<CakePopZoomIn>();
		// An empty chocolate layer array, so there is no layer to colour.
		zoomIn.m_ChocolateLayer = new BudgeSprite[0];
		Anchor(zoomIn.gameObject, "EyesAnchor", "Eyes", 0f, 0.05f);
		Anchor(zoomIn.gameObject, "EyebrowsAnchor", "GelPattern", 0f, 0.2f);
		Canvas<SmoothieIcingCanvas>(zoomIn.gameObject, "GelCanvas", 0.1f, 0.4f);
		// Unlike Canvas<T>, this canvas keeps a uniform scale of 0.6 and no field points at its
		// evaluation. The sprinkles test reads the CanvasEvaluation component directly.
		zoomIn.m_SprinkleRenderer = Child(zoomIn.gameObject, "SprinklesCanvas", 0f, 0.2f, 0.6f, typeof(MeshRenderer), typeof(SprinklesCanvas), typeof(CanvasEvaluation)).GetComponent<MeshRenderer>();
		foreach (string part in new[] { "LeftEarTarget", "RightEarTarget", "NoseTarget" })
		{
			// The ear and nose targets are bare children at the zoom-in's origin, a tenth of its
			// size.
			Child(zoomIn.gameObject, part, 0f, 0f, 0.1f);
		}
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + "CakePopZoomIn", zoomIn.gameObject);
		Tray("EyesTray", typeof(DraggableScrollDataItem), "EyesBig", "EyesSmall");
		// One atlas holds both eye names. The gel trays' Eyes sprites use it, so either chosen eye
		// can be shown there.
		BudgeSpriteAtlasData eyes = new BudgeSpriteAtlasData();
		foreach (string name in new[] { "EyesBig", "EyesSmall" })
		{
			eyes.SpriteDataList.Add(new BudgeSpriteData { name = name });
			Engine.RegisterPrefab(Prefabs.GAME_SCENE + "Eyes/" + name, Prefab(name, typeof(MeshRenderer)));
		}
		CakePopForPlacing plate = Prefab("CakePopForPlacing", typeof(MeshRenderer), typeof(CakePopForPlacing)).GetComponent<CakePopForPlacing>();
		// Left ear, right ear and nose sit 0.3 apart on the plate. Each is touchable and has its
		// own placing controller.
		plate.m_LeftEar = Child(plate.gameObject, "LeftEar", -0.3f, 0f, 0.2f, typeof(MeshRenderer), typeof(BoxCollider), typeof(TouchableObject), typeof(PlacingController)).GetComponent<PlacingController>();
		plate.m_RightEar = Child(plate.gameObject, "RightEar", 0f, 0f, 0.2f, typeof(MeshRenderer), typeof(BoxCollider), typeof(TouchableObject), typeof(PlacingController)).GetComponent<PlacingController>();
		plate.m_Nose = Child(plate.gameObject, "Nose", 0.3f, 0f, 0.2f, typeof(MeshRenderer), typeof(BoxCollider), typeof(TouchableObject), typeof(PlacingController)).GetComponent<PlacingController>();
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + "CakePopForPlacing", plate.gameObject);
		PlacingSceneSetup placing = SceneSetup<PlacingSceneSetup>(StepViewPrefab(typeof(MivilinPlaceStepView)));
		// The dessert is 50 above centre and the plate 250 below, both at scale 300.
		placing.m_DessertAnchor = Child(placing.gameObject, "DessertAnchor", 0f, 50f, 300f);
		placing.m_PlateAnchor = Child(placing.gameObject, "PlateAnchor", 0f, -250f, 300f);

		GameObject gel = StepViewPrefab(typeof(MivilinGelStepView));
		// Five gel setups replace the single one SceneSetup<T> would make. Each item anchor is at
		// scale 400: the first four are 100 below centre and the fifth is 100 above.
		SceneSetup[] setups = new SceneSetup[5];
		for (int i = 0; i < setups.Length; ++i)
		{
			GelSceneSetup setup = Child(gel, "SceneSetup" + i, 0f, 0f, 1f, typeof(GelSceneSetup)).GetComponent<GelSceneSetup>();
			setup.m_RecipeItemAnchor = Child(setup.gameObject, "RecipeItemAnchor", 0f, i == 4 ? 100f : -100f, 400f);
			setup.m_ToolAnchor = Child(setup.gameObject, "ToolAnchor", 350f, 0f, 1f);
			setups[i] = setup;
		}
		gel.GetComponent<MivilinGelStepView>().m_SceneSetups = setups;
		// The eraser is a toggle button at the upper left. The gel test taps it to switch to
		// erasing.
		gel.GetComponent<MivilinGelStepView>().m_EraserButton = Child(gel, "Eraser", -420f, 200f, 90f, typeof(BoxCollider), typeof(UIToggleButton)).GetComponent<UIToggleButton>();
		EraseableGelTool gelTool = (EraseableGelTool)RevealingTool("EraseableGelTool", typeof(EraseableGelTool));
		gelTool.m_ToolSprite = Child(gelTool.gameObject, "Sprite", 0f, 0f, 1f, typeof(MeshRenderer), typeof(BudgeSprite)).GetComponent<BudgeSprite>();
		// The tool's sprite switches between these two names as the eraser toggle changes.
		gelTool.m_NormalSpriteName = "gel_pen";
		gelTool.m_ErasingSpriteName = "gel_eraser";
		foreach (string tray in new[] { "Eyebrows", "Mouth" })
		{
			// Builds the Eyebrows and Mouth trays, each with Happy and Sad entries.
			foreach (GelScrollDataItem item in Tray(tray + "Tray", typeof(GelScrollDataItem), tray + "Happy", tray + "Sad").GetComponentsInChildren<GelScrollDataItem>())
			{
				item.m_ToBeDisplayed = Child(item.gameObject, "Display", 0f, 0f, 1f, typeof(MeshRenderer)).gameObject;
				BudgeSprite trayEyes = Child(item.m_ToBeDisplayed, "Eyes", 0f, 0.3f, 0.5f, typeof(MeshRenderer), typeof(BudgeSprite)).GetComponent<BudgeSprite>();
				// Binds the private atlas field so that each display's Eyes sprite can take the
				// name of either eye sprite.
				typeof(BudgeSprite).GetField("m_AtlasData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(trayEyes, eyes);
				GameObject pattern = Prefab(item.m_ItemId, typeof(MeshRenderer), typeof(GelPattern));
				// Each pattern's start anchor is at its left edge, and the prefab is registered
				// under GelPatterns/<tray>/<id>.
				pattern.GetComponent<GelPattern>().m_ApplianceStartAnchor = Child(pattern, "Start", -0.5f, 0f, 1f);
				Engine.RegisterPrefab(Prefabs.GAME_SCENE + "GelPatterns/" + tray + "/" + item.m_ItemId, pattern);
			}
		}

		MivilinSprinklesStepView sprinkles = StepViewPrefab(typeof(MivilinSprinklesStepView)).GetComponent<MivilinSprinklesStepView>();
		// The dessert is shown at scale 400 on this view's anchor.
		sprinkles.m_DessertAnchor.localScale = new Vector3(400f, 400f, 1f);
		// One touch clip and one loop clip. The sprinkles test checks the loop, which starts only
		// after a touch has been held for a while.
		sprinkles.m_SprinkleTouchSFX = new[] { new AudioClip() };
		sprinkles.m_SprinkleLoopSFX = new AudioClip();
		Tray("SprinklesTray", typeof(ScrollDataItem), "SprinklesRainbow", "SprinklesChocolate");
		GameObject confetti = Prefab("ConfettiMaker", typeof(ConfettiMaker));
		// The confetti maker has no confetti prefabs to spawn.
		confetti.GetComponent<ConfettiMaker>().m_ConfettiPrefabs = new Confetti[0];
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + "Confetti/ConfettiMaker", confetti);
	}
}
