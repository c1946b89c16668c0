/*
 * Registers minimal prefabs and step views in the test engine, opens a recipe, and plays its
 * earlier steps frame by frame so that each test reaches and drives one finishing step. Item,
 * Child, Visible and Tray build inactive prefabs registered under the game scene path, and
 * StepViewPrefab with RegisterView builds and registers each step's view and its scene setup. Each
 * test registers the recipe's items before OpenRecipe and the step views before PassUntil, then
 * plays through taps, touches and swipes. The player helpers advance the engine in 0.1 second
 * frames and read the shared StepView and Log from GameTest. The assertions check positions, the
 * Next button's visibility and the flow actions written to the log.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The step kinds that finish the dessert: decorating with stickers, assembling the layers, placing
/// parts and drinking. Each recipe is loaded from the start and the steps before are passed as the player
/// does, with the prefabs that they and the tested step read.</summary>
public class StepsFinishTests : GameTest
{
	#region Prefabs
	/// <summary>A prefab of the recipe's items under Prefabs/GameScene/[folder/]name, holding the components.</summary>
	private static GameObject Item(string path, params Type[] components)
	{
		// The object takes the last path segment as its name, so "Tray/FoodColoringTray" gives
		// "FoodColoringTray"; a path with no '/' gives LastIndexOf -1, and Substring(0) keeps the
		// whole path.
		GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		// The object is deactivated before any component is added, so in Unity the components'
		// Awake does not run on the template itself.
		prefab.SetActive(false);
		foreach (Type component in components)
		{
			prefab.AddComponent(component);
		}
		// RegisterCommon registers the confetti under this same key, and the payoff view later
		// reads it back through Resources.Load, so RegisterCommon has to run before
		// RegisterEarlierViews.
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + path, prefab);
		return prefab;
	}

	/// <summary>A child of a prefab at a world position; with components, it also holds a collider and is 90 x 90.</summary>
	private static GameObject Child(GameObject parent, string name, float x, float y, params Type[] components)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		// The position is set after parenting, so it is a world position whatever the parent's
		// place; the parent's scale still applies to the child's size.
		child.transform.position = new Vector3(x, y, 0f);
		// Only children given components get a collider and a size. Bare children serve as anchors
		// and containers and keep unit scale, so nothing they hold is scaled up.
		if (components.Length > 0)
		{
			// A unit box collider scaled to 90 x 90 gives a hit area centred on the child's
			// position, which the taps and touches in the tests aim at.
			child.AddComponent<BoxCollider>();
			child.transform.localScale = new Vector3(90f, 90f, 1f);
		}
		foreach (Type component in components)
		{
			child.AddComponent(component);
		}
		return child;
	}

	/// <summary>A step view's prefab (its class and its Next button, id 100) with a scene setup of the given type.</summary>
	private static GameObject StepViewPrefab(Type viewType, Type setupType = null)
	{
		GameObject prefab = Prefabs.StepView(viewType);
		if (setupType != null)
		{
			// The setup lives on a child at the view's origin and becomes the view's only scene
			// setup. m_SceneSetups is looked up by name on the concrete view type, so that type
			// needs a public field of that name, or GetField returns null.
			SceneSetup setup = (SceneSetup)Child(prefab, setupType.Name, 0f, 0f).AddComponent(setupType);
			viewType.GetField("m_SceneSetups").SetValue(prefab.GetComponent<View>(), new SceneSetup[] { setup });
		}
		return prefab;
	}

	/// <summary>A tray prefab under Prefabs/GameScene/Tray: a row of items of the given ids, 100 apart from
	/// (-200, -300), over its 600 x 100 scrolling area.</summary>
	private static GameObject Tray(string name, params string[] ids)
	{
		GameObject tray = Item("Tray/" + name, typeof(TrayController), typeof(ScrollItemController));
		// The spacing is the only layout given here, since every item below is created at its
		// parent's origin.
		tray.GetComponent<ScrollItemController>().m_ItemSpacing = new Vector3(100f, 0f, 0f);
		// Child first gives the area 90 x 90; this then widens it to 600 x 100 around (0, -300),
		// so the unit collider covers x from -300 to 300 and y from -350 to -250.
		Child(tray, "Scroll", 0f, -300f, typeof(ScrollTouchController)).transform.localScale = new Vector3(600f, 100f, 1f);
		// The list has no components, so it gets no collider and stays at unit scale as the anchor
		// of the row.
		GameObject list = Child(tray, "List", -200f, -300f);
		list.AddComponent<ScrollData>();
		foreach (string id in ids)
		{
			// Each item gets its own 90 x 90 collider and carries its id as m_ItemId; the
			// decorating test's sticker prefabs use the same names as these ids.
			Child(list, id, 0f, 0f, typeof(ScrollDataItem)).GetComponent<ScrollDataItem>().m_ItemId = id;
		}
		return tray;
	}

	/// <summary>
	/// Registers a step view's prefab under "Views/" followed by the prefab's name.
	/// </summary>
	private static void RegisterView(GameObject prefab)
	{
		Engine.RegisterPrefab("Views/" + prefab.name, prefab);
	}

	/// <summary>The appliance menu's buttons, the confetti a step may end with and the food colouring tray.</summary>
	private static void RegisterCommon()
	{
		// The food colouring tray offers two ids, and PassUntil does not choose among them; it
		// only taps through the steps.
		Tray("FoodColoringTray", "FoodColoringRed", "FoodColoringBlue");
		ConfettiMaker confetti = Item("Confetti/ConfettiMaker", typeof(ConfettiMaker)).GetComponent<ConfettiMaker>();
		confetti.transform.localScale = new Vector3(1024f, 100f, 1f);
		// The confetti maker gets exactly one confetti prefab and one white colour, so the prefab
		// and the colour it can pick are fixed.
		confetti.m_ConfettiPrefabs = new Confetti[] { Visible("Confetti/Confetti", typeof(Confetti)).GetComponent<Confetti>() };
		confetti.m_RandomColors = new Color[] { Color.white };
		foreach (string name in new string[] { "ApplianceButton", "ApplianceButtonEnhanced" })
		{
			// Both button kinds are 90 x 90 and hit-testable; WaitOpened taps the first
			// ApplianceButton of any menu that is open.
			Item(name, typeof(BoxCollider), typeof(ApplianceButton)).transform.localScale = new Vector3(90f, 90f, 1f);
		}
	}
	#endregion

	#region The recipes' items and the earlier steps' views
	/// <summary>A visible item (a unit renderer, 100 x 100) of the given components.</summary>
	private static GameObject Visible(string path, params Type[] components)
	{
		GameObject item = Item(path, components);
		// The renderer is added after the given components, and the 100 x 100 scale replaces the
		// unit scale that Item leaves.
		item.AddComponent<MeshRenderer>();
		item.transform.localScale = new Vector3(100f, 100f, 1f);
		return item;
	}

	/// <summary>The bowl: a mixture of three volumes stirred through its mixing tool controller, that pours through
	/// its transfer controller; as a blender jar, its content controller stacks and blends layers, on the blenders' bases.</summary>
	private static void RegisterBowl(bool isBlender = false)
	{
		GameObject bowl = Item("Bowl");
		if (isBlender)
		{
			// With isBlender, the blender's content controller and its children come before the
			// components every bowl gets below. The spoon anchor sits 150 above the bowl.
			CakePopsBlenderContentController blender = bowl.AddComponent<CakePopsBlenderContentController>();
			blender.m_BlendingStartAnimationName = "start";
			blender.m_BlendingEndAnimationName = "end";
			blender.m_SpoonAnchor = Child(bowl, "SpoonAnchor", 0f, 150f).transform;
			blender.m_BlenderLayerController = Child(bowl, "Layers", 0f, 0f).AddComponent<BlenderLayerController>();
			blender.m_CrumbsAnimation = Child(bowl, "Crumbs", 0f, 0f).AddComponent<Animation>();
			// A chain of three nested children under the crumbs animation, the innermost 100 above
			// the origin, named exactly as given.
			Child(Child(Child(blender.m_CrumbsAnimation.gameObject, "ROOT", 0f, 0f), "ROOT_child", 0f, 0f), "nul_cuillere", 0f, 100f);
			foreach (string name in new string[] { "CustomManualBlender", "CustomAutomaticBlender" })
			{
				// The prefab name picks the blender class: CustomManualBlender for the manual one,
				// CustomAutomaticBlender otherwise. Each base puts the jar anchor 100 up and the
				// cap and its anchor 200 up.
				BlenderBase blenderBase = Visible(name, name == "CustomManualBlender" ? typeof(CustomManualBlender) : typeof(CustomAutomaticBlender)).GetComponent<BlenderBase>();
				blenderBase.m_BlenderAnchor = Child(blenderBase.gameObject, "JarAnchor", 0f, 100f).transform;
				blenderBase.m_CapAnchor = Child(blenderBase.gameObject, "CapAnchor", 0f, 200f).transform;
				blenderBase.m_BlenderCap = Child(blenderBase.gameObject, "Cap", 0f, 200f);
			}
		}
		foreach (Type component in new Type[] { typeof(Bowl), typeof(MixingToolController), typeof(BowlTransferController), typeof(MeshRenderer), typeof(BoxCollider), typeof(TouchableObject) })
		{
			bowl.AddComponent(component);
		}
		// The shadow child gets a renderer and a collider, since Child adds one to every child
		// given components.
		bowl.GetComponent<Bowl>().m_Shadow = Child(bowl, "Shadow", 0f, 0f, typeof(MeshRenderer), typeof(Shadow)).GetComponent<Shadow>();
		bowl.transform.localScale = new Vector3(100f, 100f, 1f);
		bowl.GetComponent<Bowl>().m_AddIngredientAnchor = Child(bowl, "AddIngredientAnchor", 0f, 100f).transform;
		ScalableMixture mixture = Child(bowl, "Mixture", 0f, 0f).AddComponent<ScalableMixture>();
		// Each name is both the child's name and the ScalableMixture field set by reflection, so
		// it must match a public field there. Each volume's m_Volume is its own transform.
		foreach (string name in new string[] { "m_LiquidVolume", "m_PowderVolume", "m_MixedPowderVolume" })
		{
			Volume volume = Child(mixture.gameObject, name, 0f, 0f).AddComponent<Volume>();
			volume.m_Volume = volume.transform;
			typeof(ScalableMixture).GetField(name).SetValue(mixture, volume);
		}
		// The mixture is appended to m_BowlContents of whichever BowlContentController
		// GetComponent finds on the bowl.
		bowl.GetComponent<BowlContentController>().m_BowlContents.Add(mixture);
		AddPouring(bowl);
		foreach (string tool in new string[] { "WhiskMixingTool", "CustomAutomaticMixingTool" })
		{
			GameObject mixingTool = Visible(tool, typeof(BoxCollider), typeof(TouchableObject), typeof(MixingTool));
			// Each tool's MixingTool is wired to its own TouchableObject, and fading is turned off
			// for it.
			mixingTool.GetComponent<MixingTool>().m_TouchableObject = mixingTool.GetComponent<TouchableObject>();
			mixingTool.GetComponent<MixingTool>().m_UseFading = false;
		}
	}

	/// <summary>The content that pours out of a bowl as it tilts.</summary>
	private static void AddPouring(GameObject bowl)
	{
		DynamicMixture pouring = Child(bowl, "Pouring", 0f, 0f).AddComponent<DynamicMixture>();
		// The pouring content rotates through its own transform, and its two paths are edge
		// colliders with default points.
		pouring.m_RotationComponent = pouring.transform;
		pouring.m_RefPath = Child(pouring.gameObject, "RefPath", 0f, 0f).AddComponent<EdgeCollider2D>();
		pouring.m_FacingPath = Child(pouring.gameObject, "FacingPath", 0f, 0f).AddComponent<EdgeCollider2D>();
	}

	/// <summary>The cake pop, whose head and hat are dipped with the small spoon from the blender jar.</summary>
	private static void RegisterCakePop()
	{
		CakePop cakePop = Item("CakePop", typeof(CakePop)).GetComponent<CakePop>();
		cakePop.m_CakeBall = Child(cakePop.gameObject, "CakeBall", 0f, 0f, typeof(MeshRenderer));
		cakePop.m_PartsContainer = Child(cakePop.gameObject, "Parts", 0f, 0f).transform;
		Child(cakePop.m_PartsContainer.gameObject, "Head", 0f, 0f, typeof(MeshRenderer));
		// The hat part sits 60 above the head part inside the parts container, and both are
		// hit-testable renderers.
		Child(cakePop.m_PartsContainer.gameObject, "Hat", 0f, 60f, typeof(MeshRenderer));
		GameObject spoon = Visible("CakePopSmallSpoon", typeof(BoxCollider), typeof(TouchableObject), typeof(DippingTool), typeof(CakePopDippingController));
		// The spoon's ball position is a child 50 above the spoon.
		spoon.GetComponent<CakePopDippingController>().m_CakePopBall = Child(spoon, "Ball", 0f, 50f).transform;
	}

	/// <summary>A revealing step's view (icing, greasing, frosting) and its tools, each also the button that picks it.</summary>
	private static void RegisterRevealing(Type viewType, Type toolType, params string[] tools)
	{
		GameObject view = StepViewPrefab(viewType, typeof(RevealingSceneSetup));
		// StepViewPrefab put the setup on a child, which may be inactive, so it is found with
		// includeInactive set to true.
		RevealingSceneSetup setup = view.GetComponentsInChildren<RevealingSceneSetup>(true)[0];
		setup.m_ToolAnchor = Child(view, "ToolAnchor", 300f, 0f).transform;
		setup.m_RecipeItemAnchor = Child(view, "RecipeItemAnchor", 0f, 0f).transform;
		// Child gave the buttons anchor a BoxCollider along with its renderer, and GetComponent
		// returns that collider.
		setup.m_ApplianceButtonsAnchor = Child(view, "ButtonsAnchor", -400f, 0f, typeof(MeshRenderer)).GetComponent<BoxCollider>();
		RegisterView(view);
		foreach (string name in tools)
		{
			// Each tool prefab is at once the tool and an ApplianceButton, so the menu that opens
			// for a revealing step shows the tools themselves. toolType has to be a RevealingTool,
			// since the visual is set through that type.
			GameObject tool = Item(name, typeof(BoxCollider), toolType, typeof(ApplianceButton));
			tool.GetComponent<RevealingTool>().m_ToolVisual = Child(tool, "Visual", 0f, 0f).transform;
		}
	}

	/// <summary>The views of the steps before, with the anchors their scene setups name.</summary>
	private static void RegisterEarlierViews()
	{
		// The food colouring view has no scene setup; its bowl anchor is set on the view itself.
		GameObject view = StepViewPrefab(typeof(AddFoodColoringStepView));
		view.GetComponent<AddFoodColoringStepView>().m_BowlAnchor = Child(view, "BowlAnchor", 0f, 0f).transform;
		RegisterView(view);

		view = StepViewPrefab(typeof(MixingStepView), typeof(MixingSceneSetup));
		MixingSceneSetup mixing = view.GetComponentsInChildren<MixingSceneSetup>(true)[0];
		mixing.m_BowlAnchor = Child(view, "BowlAnchor", 0f, 0f).transform;
		mixing.m_MixToolStartAnchor = Child(view, "MixToolStartAnchor", 300f, 0f).transform;
		RegisterView(view);

		view = StepViewPrefab(typeof(BlendStepView));
		view.GetComponent<BlendStepView>().m_BlenderBaseAnchor = Child(view, "BlenderBaseAnchor", 0f, -100f).transform;
		RegisterView(view);

		// The dessert anchor is 250 to the right and the bowl anchor 250 to the left, with the
		// appliance 200 above the middle.
		view = StepViewPrefab(typeof(MivilinDippingStepView), typeof(DippingSceneSetup));
		DippingSceneSetup dipping = view.GetComponentsInChildren<DippingSceneSetup>(true)[0];
		dipping.m_DessertAnchor = Child(view, "DessertAnchor", 250f, 0f).transform;
		dipping.m_BowlAnchor = Child(view, "BowlAnchor", -250f, 0f).transform;
		dipping.m_ApplianceAnchor = Child(view, "ApplianceAnchor", 0f, 200f).transform;
		RegisterView(view);

		view = StepViewPrefab(typeof(IngredientCuttingStepView), typeof(IngredientCuttingSceneSetup));
		IngredientCuttingSceneSetup cutting = view.GetComponentsInChildren<IngredientCuttingSceneSetup>(true)[0];
		// The cutting board is a RecipeItem with its own renderer and collider, built straight
		// into the view.
		cutting.m_CuttingBoard = Child(view, "CuttingBoard", 0f, 0f, typeof(MeshRenderer), typeof(RecipeItem)).GetComponent<RecipeItem>();
		cutting.m_BowlAnchor = Child(view, "BowlAnchor", 0f, 0f).transform;
		cutting.m_CuttingBoardAnchor = Child(view, "CuttingBoardAnchor", 0f, 0f).transform;
		cutting.m_ToolAnchor = Child(view, "ToolAnchor", 300f, 0f).transform;
		cutting.m_IngredientAnchor = Child(view, "IngredientAnchor", 0f, 0f).transform;
		RegisterView(view);

		view = StepViewPrefab(typeof(AddGlassStepView), typeof(AddToAnchorsSceneSetup));
		RecipeItemAnchor glassAnchor = Child(view, "GlassAnchor", 0f, 0f, typeof(RecipeItemAnchor)).GetComponent<RecipeItemAnchor>();
		// The glass anchor is typed "Glass" through Set, which sets the field by its name.
		Set(glassAnchor, "m_AnchorType", "Glass");
		RegisterView(view);

		view = StepViewPrefab(typeof(PayoffStepView), typeof(PayoffSceneSetup));
		view.GetComponentsInChildren<PayoffSceneSetup>(true)[0].m_DessertAnchor = Child(view, "DessertAnchor", 0f, 0f).transform;
		PayoffStepView payoff = view.GetComponent<PayoffStepView>();
		payoff.m_SpecialOrderAnchor = Child(view, "SpecialOrderAnchor", 0f, -200f).transform;
		payoff.m_ConfettiMaker = Child(view, "Confetti", 0f, 400f, typeof(ConfettiMaker)).GetComponent<ConfettiMaker>();
		// This reads back the confetti that RegisterCommon registered, so the payoff view's maker
		// uses the same prefab.
		payoff.m_ConfettiMaker.m_ConfettiPrefabs = new Confetti[] { (Confetti)Resources.Load(Prefabs.GAME_SCENE + "Confetti/Confetti", typeof(Confetti)) };
		payoff.m_ConfettiMaker.m_RandomColors = new Color[] { Color.white };
		RegisterView(view);
		// The special order item and its star renderer are the prefab that the payoff step reads.
		SpecialOrderItem order = Item("SpecialOrderItem", typeof(SpecialOrderItem)).GetComponent<SpecialOrderItem>();
		order.m_Star = Child(order.gameObject, "Star", 0f, 0f, typeof(MeshRenderer));

		foreach (Type transferView in new Type[] { typeof(BowlTransferStepView), typeof(SmoothieTransferStepView) })
		{
			view = StepViewPrefab(transferView, typeof(BowlTransferSceneSetup));
			// Each transfer view type declares its own m_TransferButton, so the field is set by
			// reflection on the concrete type; the button sits at (300, -300).
			transferView.GetField("m_TransferButton").SetValue(view.GetComponent<View>(), Child(view, "Transfer", 300f, -300f, typeof(UIButton)).GetComponent<UIButton>());
			BowlTransferSceneSetup transfer = view.GetComponentsInChildren<BowlTransferSceneSetup>(true)[0];
			transfer.m_BowlFromAnchor = Child(view, "BowlFromAnchor", -200f, 0f).transform;
			transfer.m_BowlToAnchor = Child(view, "BowlToAnchor", 200f, 0f).transform;
			RegisterView(view);
		}
	}
	#endregion

	#region The player
	/// <summary>Runs the game until the open step's view is opened, picking the first appliance of the menu it opens.</summary>
	private static void WaitOpened()
	{
		// Runs at most 100 frames of 0.1 seconds, about ten seconds of game time. It returns
		// without failing if the view never opens, and PassUntil's final assertion catches that.
		for (int frame = 0; frame < 100 && StepView.State != View.eStateId.OPENED; frame++)
		{
			ApplianceMenu menu = Find<ApplianceMenu>();
			if (menu != null && menu.State == View.eStateId.OPENED)
			{
				// The menu's first button is tapped on every frame in which the menu is open.
				Tap(menu.GetComponentInChildren<ApplianceButton>());
			}
			Engine.Step(0.1f);
		}
	}

	/// <summary>Passes the steps as the player does until the view of the given class is open: in each, picks the
	/// first ingredient of a choice, else shows and taps Next.</summary>
	private static void PassUntil<T>() where T : View
	{
		// Passes at most 20 steps and stops early once the engine has recorded an exception, so an
		// error does not repeat down the recipe. The final Assert.IsType fails if the wanted view
		// was not reached.
		for (int step = 0; step < 20 && !(StepView is T) && Engine.Exceptions.Count == 0; step++)
		{
			WaitOpened();
			if (StepView is ChooseIngredientStepView)
			{
				// The choice's buttons are read from its m_UIButtons field through Field, and the
				// first one is tapped. The game then runs six seconds in 60 frames.
				Tap(((List<UIButton>)Field(StepView, "m_UIButtons"))[0]);
				Engine.Run(6f, 0.1f);
			}
			else
			{
				Next();
			}
		}
		// Waits once more so that the view reached is open before its type is checked.
		WaitOpened();
		Assert.IsType<T>(StepView);
	}

	/// <summary>A swipe of the finger from a world position by an offset, in ten moves.</summary>
	private static void Swipe(Vector3 from, Vector3 by)
	{
		for (int move = 0; move <= 10; move++)
		{
			// Eleven touches run from the start to the end inclusive. From (100, 100) by (0,
			// -400), the fingers land at y 100, 60, 20 and so on down to -300.
			Touch(from + by * (move / 10f));
		}
		// The release happens at the end point.
		Touch(from + by, false);
	}

	/// <summary>Runs the game until the flow is given the action (at most ten seconds), and not a frame more.</summary>
	private void RunUntilFlow(string action)
	{
		for (int frame = 0; frame < 100 && !Log.Contains("Flow: " + action); frame++)
		{
			Engine.Step(0.1f);
		}
	}
	#endregion

	[Fact]
	public void DecoratingPutsTappedStickersOnTheStageThenOnTheDessert()
	{
		RegisterCommon();
		RegisterBowl();
		// The tray's ids Flower and Window match the sticker prefabs under Stickers/, which the
		// tapped items become.
		Tray("DecorationsTray", "Flower", "Window");
		Item("Stickers/Flower", typeof(MeshRenderer));
		Item("Stickers/Window", typeof(MeshRenderer));
		GameObject cake = Item("MivilinHouseCake", typeof(MivilinHouseCake));
		Child(cake, "House", 0f, 0f, typeof(MeshRenderer));
		Child(cake, "RoofCanvas", 0f, 50f);
		Child(cake, "WallsCanvas", 0f, -50f);
		// The decorative anchor is where the finished stickers are asserted to end up as
		// DroppedItem children.
		cake.GetComponent<MivilinHouseCake>().DecorativeAnchor = Child(cake, "DecorativeAnchor", 0f, 0f);
		OpenRecipe("MivilinHouseCake");
		RegisterEarlierViews();
		RegisterRevealing(typeof(GreaseStepView), typeof(GreaseTool), "GreaseButter");
		RegisterRevealing(typeof(IcingStepView), typeof(IcingTool), "IcingBag", "IcingPen");
		GameObject view = StepViewPrefab(typeof(DecoratingStepView), typeof(DecoratingSceneSetup));
		DecoratingSceneSetup decorating = view.GetComponentsInChildren<DecoratingSceneSetup>(true)[0];
		decorating.m_DessertAnchor = Child(view, "DessertAnchor", 0f, 50f).transform;
		decorating.m_DefaultStickerPosition = Child(view, "StickerPosition", 100f, 100f).transform;
		decorating.m_OnStageManager = Child(view, "Stage", 0f, 0f).AddComponent<StickerOnStageManager>();
		RegisterView(view);

		PassUntil<DecoratingStepView>();
		DecoratingStepView step = (DecoratingStepView)StepView;
		ItemContainer[] items = step.GetComponentsInChildren<ItemContainer>();
		StickerOnStageManager stage = Find<StickerOnStageManager>();
		// Next stays hidden until a sticker is on the stage.
		Assert.False(step.m_NextButton.gameObject.activeSelf);
		Tap(items[0]);
		Tap(items[1]);
		Tap(items[0]);
		// Stickers are kept in tap order, and tapping the same item twice gives two stickers.
		Assert.Equal(new string[] { "Flower", "Window", "Flower" }, stage.StickersOnStage.ConvertAll(sticker => sticker.name));
		// A new sticker appears at the default sticker position, (100, 100).
		Assert.Equal(new Vector3(100f, 100f, 0f), stage.StickersOnStage[2].transform.position);
		Assert.True(step.m_NextButton.gameObject.activeSelf);

		// Dragging from (100, 100) down by 400 ends at (100, -300), inside the tray's scroll area
		// (x -300 to 300, y -350 to -250). One sticker is removed, and Next is hidden again even
		// though two remain.
		Swipe(new Vector3(100f, 100f, 0f), new Vector3(0f, -400f, 0f));
		Assert.Equal(2, stage.StickersOnStage.Count);
		Assert.False(step.m_NextButton.gameObject.activeSelf);
		Tap(items[1]);
		// The new Window sticker starts at (100, 100); dragging by -150 on x moves it to (-50,
		// 100), the same offset as the finger.
		Swipe(new Vector3(100f, 100f, 0f), new Vector3(-150f, 0f, 0f));
		Assert.Equal(new Vector3(-50f, 100f, 0f), stage.StickersOnStage[2].transform.position);

		Next();
		Transform onCake = Find<MivilinHouseCake>().DecorativeAnchor.transform;
		// All three stickers left on the stage move onto the cake when Next is pressed.
		Assert.Equal(3, onCake.GetComponentsInChildren<DroppedItem>().Length);
		Assert.Contains("Flow: GO_TO_PAYOFF_RECIPE_STEP", Log);
	}

	[Fact]
	public void AssemblingSwipesTheTopLayerDownOntoTheBase()
	{
		RegisterCommon();
		RegisterBowl();
		GameObject cake = Item("MivilinPrincessCake", typeof(MivilinPrincessCake));
		Child(cake, "Base", 0f, 0f, typeof(MeshRenderer));
		AssembleController controller = Child(cake, "Layers", 0f, 0f).AddComponent<AssembleController>();
		// The top layer begins at its separated anchor's height, 200 in the prefab, with the
		// assembled anchor at 60.
		controller.m_TopLayer = Child(cake, "TopLayer", 0f, 200f, typeof(MeshRenderer), typeof(TouchableObject), typeof(Assemblable));
		controller.m_TopLayer.GetComponent<Assemblable>().m_touchableObject = controller.m_TopLayer.GetComponent<TouchableObject>();
		controller.m_TopLayerSeparatedAnchor = Child(cake, "Separated", 0f, 200f);
		controller.m_TopLayerAssembledAnchor = Child(cake, "Assembled", 0f, 60f);
		OpenRecipe("SmurfettePrincessCake");
		RegisterEarlierViews();
		GameObject view = StepViewPrefab(typeof(AssemblingStepView), typeof(AssembleSceneSetup));
		view.GetComponentsInChildren<AssembleSceneSetup>(true)[0].m_DessertAnchor = Child(view, "DessertAnchor", 0f, -100f).transform;
		view.GetComponent<AssemblingStepView>().m_Hint = Child(view, "Hint", 0f, 0f, typeof(MeshRenderer), typeof(LineHintAnimation)).GetComponent<LineHintAnimation>();
		RegisterView(view);

		PassUntil<AssemblingStepView>();
		AssembleController layers = Find<AssembleController>();
		GameObject top = layers.m_TopLayer;
		// The dessert anchor sits at y -100, so the top layer's 200 becomes 100 in the world, as
		// checked here.
		Assert.Equal(new Vector3(0f, 100f, 0f), top.transform.position);
		LineHintAnimation hint = ((AssemblingStepView)StepView).m_Hint;
		Assert.True(hint.GetComponent<MeshRenderer>().enabled);

		// A swipe upward by 150 must not assemble the cake; two seconds later the flow has still
		// not moved on.
		Swipe(top.transform.position, new Vector3(0f, 150f, 0f));
		Engine.Run(2f, 0.1f);
		Assert.DoesNotContain("GO_TO_REVEALING_RECIPE_STEP", Log);
		// Dragging down by 250 from y 100 ends at -150, past the assembled anchor at 60 - 100 =
		// -40. This swipe hides the hint.
		Swipe(top.transform.position, new Vector3(0f, -250f, 0f));
		Assert.False(hint.gameObject.activeSelf);
		RunUntilFlow("GO_TO_REVEALING_RECIPE_STEP");
		// After the flow arrives, the top layer rests exactly on the assembled anchor.
		Assert.Equal(layers.m_TopLayerAssembledAnchor.transform.position, top.transform.position);
		Assert.Contains("Flow: GO_TO_REVEALING_RECIPE_STEP", Log);
	}

	/// <summary>
	/// Each part name is at once the plate's child name, the close-up's target name with "Target"
	/// appended, and the CakePopForPlacing field "m_" plus the name.
	/// </summary>
	private static readonly string[] PARTS = { "LeftEar", "RightEar", "Nose" };

	/// <summary>The head cake pops up to the place step: the close-up pop holds a target for each part, the
	/// plate the parts themselves.</summary>
	private void OpenHeadCakePopsToPlace()
	{
		string[] parts = PARTS;
		RegisterCommon();
		RegisterBowl(true);
		RegisterCakePop();
		GameObject head = Item("CakePopZoomIn", typeof(CakePopZoomIn));
		Child(head, "Ball", 0f, 0f, typeof(MeshRenderer));
		CakePopForPlacing plate = Item("CakePopForPlacing", typeof(CakePopForPlacing)).GetComponent<CakePopForPlacing>();
		for (int part = 0; part < parts.Length; part++)
		{
			// Targets are spaced 100 apart from x -100, so LeftEar is at -100, RightEar at 0 and
			// Nose at 100, all at y 100. Their renderers start hidden.
			PlaceTarget target = Child(head, parts[part] + "Target", -100f + part * 100f, 100f, typeof(MeshRenderer), typeof(PlaceTarget)).GetComponent<PlaceTarget>();
			target.Renderer = target.GetComponent<MeshRenderer>();
			target.Renderer.enabled = false;
			// Each piece sits 250 below its target, at y -150.
			PlacingController piece = Child(plate.gameObject, parts[part], -100f + part * 100f, -150f, typeof(MeshRenderer), typeof(TouchableObject), typeof(PlacingController)).GetComponent<PlacingController>();
			// The field is set by reflection, so CakePopForPlacing needs a public field named
			// m_LeftEar, m_RightEar or m_Nose.
			typeof(CakePopForPlacing).GetField("m_" + parts[part]).SetValue(plate, piece);
		}
		OpenRecipe("MivilinHeadCakePops");
		RegisterEarlierViews();
		GameObject view = StepViewPrefab(typeof(MivilinPlaceStepView), typeof(PlacingSceneSetup));
		PlacingSceneSetup placing = view.GetComponentsInChildren<PlacingSceneSetup>(true)[0];
		placing.m_DessertAnchor = Child(view, "DessertAnchor", -200f, 0f).transform;
		placing.m_PlateAnchor = Child(view, "PlateAnchor", 250f, 0f).transform;
		RegisterView(view);
	}

	[Fact]
	public void CloseUpCakePopCopiesTheDipOfTheDippedPop()
	{
		OpenHeadCakePopsToPlace();
		Color dip = new Color(0.6f, 0.2f, 0.4f, 1f);
		CakePop cakePop = (CakePop)RecipeManager.Instance.DessertsInRecipe["CakePop"];
		Dessert closeUp = RecipeManager.Instance.DessertsInRecipe["CakePopZoomIn"];
		cakePop.m_ChocolateDip = new BudgeSprite[] { Child(cakePop.gameObject, "Dip", 0f, 0f, typeof(MeshRenderer), typeof(BudgeSprite)).GetComponent<BudgeSprite>() };
		// The dip colour is written to the dip's material as _BaseColor, which is where the
		// close-up's colour is expected to come from.
		cakePop.m_ChocolateDip[0].renderer.material.SetColor("_BaseColor", dip);
		((CakePopZoomIn)closeUp).m_ChocolateLayer = new BudgeSprite[0];
		GameObject view = StepViewPrefab(typeof(AddToAnchorsStepView), typeof(AddToAnchorsSceneSetup));
		view.GetComponentsInChildren<AddToAnchorsSceneSetup>(true)[0].m_AnchorContainerAnchor = Child(view, "AnchorContainerAnchor", 0f, 50f).transform;
		RegisterView(view);
		// Before the steps are played, the close-up's main colour differs from the dip.
		Assert.NotEqual(dip, closeUp.DessertMainColor);

		PassUntil<AddToAnchorsStepView>();
		Next();
		// The Next in between leaves the first add-to-anchors step; the second one reached is the
		// eyes step, where the colour has been copied.
		PassUntil<AddToAnchorsStepView>();
		Assert.Equal("CakePopAddEyesStep", RecipeManager.Instance.GetCurrentRecipeStep().StepNickName);
		Assert.Equal(dip, closeUp.DessertMainColor);
	}

	[Fact]
	public void PlaceDragsTheEarsAndNoseOntoTheirTargetsAndEndsTheStep()
	{
		string[] parts = PARTS;
		OpenHeadCakePopsToPlace();
		PassUntil<MivilinPlaceStepView>();
		CakePopZoomIn dessert = Find<CakePopZoomIn>();
		foreach (string part in parts)
		{
			Assert.DoesNotContain("GO_TO_MIVILIN_GEL_RECIPE_STEP", Log);
			Transform piece = Find<CakePopForPlacing>().transform.Find(part);
			// Each piece is dragged by the offset from its own position to its target's, so the
			// swipe ends on the target.
			Swipe(piece.position, dessert.transform.Find(part + "Target").position - piece.position);
			Engine.Run(3f, 0.1f);
			// Once placed, a piece hides and its target shows. The flow must not have moved on
			// before the last part is placed.
			Assert.False(piece.GetComponent<MeshRenderer>().enabled);
			Assert.True(dessert.transform.Find(part + "Target").GetComponent<MeshRenderer>().enabled);
		}
		RunUntilFlow("GO_TO_MIVILIN_GEL_RECIPE_STEP");
		Assert.Contains("Flow: GO_TO_MIVILIN_GEL_RECIPE_STEP", Log);
	}

	[Fact]
	public void DrinkEmptiesTheGlassWhileItIsHeldThenShowsNext()
	{
		RegisterCommon();
		RegisterBowl(true);
		GameObject glassPrefab = Visible("GlassBowl", typeof(BoxCollider), typeof(TouchableObject), typeof(GlassBowl), typeof(BowlTransferController));
		glassPrefab.GetComponent<GlassBowl>().m_TouchableObject = glassPrefab.GetComponent<TouchableObject>();
		AddPouring(glassPrefab);
		OpenRecipe("MivilinShake");
		RegisterEarlierViews();
		GameObject view = StepViewPrefab(typeof(DrinkStepView));
		view.GetComponent<DrinkStepView>().m_GlassAnchor = Child(view, "GlassAnchor", 0f, -50f).transform;
		RegisterView(view);
		// Stops at the payoff view, where the glass is already in BowlsInRecipe, so its contents
		// can be set before the drink step opens.
		PassUntil<PayoffStepView>();
		// The shake that the transfer step pours into the glass when it is played, not passed.
		GlassBowl glass = (GlassBowl)RecipeManager.Instance.BowlsInRecipe["SmoothieBowl"];
		glass.AddIngredient("Milk", 2f);
		glass.AddIngredient("Strawberry", 1f);

		PassUntil<DrinkStepView>();
		DrinkStepView drink = (DrinkStepView)StepView;
		// The drink step moves the glass to the glass anchor.
		Assert.Equal(drink.m_GlassAnchor.position, glass.transform.position);
		Assert.False(drink.m_NextButton.gameObject.activeSelf);
		Touch(glass.transform.position);
		// Holding the glass for 1.5 seconds and then letting go.
		Engine.Run(1.5f, 0.1f);
		Touch(glass.transform.position, false);
		Engine.Run(1f, 0.1f);
		// Both ingredients drop by half: Milk from 2 to about 1, and Strawberry from 1 to about
		// 0.5, each within 0.1.
		Assert.Equal(1.0, glass.CurrentIngredientsInBowl["Milk"], 0.1);
		Assert.Equal(0.5, glass.CurrentIngredientsInBowl["Strawberry"], 0.1);
		// Next stays hidden while any of the drink remains.
		Assert.False(drink.m_NextButton.gameObject.activeSelf);

		Touch(glass.transform.position);
		Engine.Run(2f, 0.1f);
		Touch(glass.transform.position, false);
		// After two more seconds of holding, the glass is empty: the ingredients are removed from
		// the dictionary, not just left at zero. Only then does Next appear.
		Assert.Empty(glass.CurrentIngredientsInBowl);
		Assert.True(drink.m_NextButton.gameObject.activeSelf);
		Tap(drink.m_NextButton);
		RunUntilFlow("GO_TO_FINAL_RECIPE_STEP");
		Assert.Contains("Flow: GO_TO_FINAL_RECIPE_STEP", Log);
	}
}
