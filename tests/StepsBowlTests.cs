/*
 * Plays the recipe steps that fill and work a bowl through the game's own flow, with every prefab
 * those steps load built in code. The static Register helpers create inactive template objects
 * through Prefab, which files them with the engine under the game-scene path. They also attach
 * scene setups and anchors to view prefabs fetched by Registered, and write fields by name with
 * Set. Each test gives its registrations to Open as a callback, then plays input through Tap,
 * Touch, Drag and Stir and advances time with Engine.Run or Engine.Step. It then checks fields
 * read with Field, RecipeManager state and the "Flow: " entries of Log. RegisterTransfer changes
 * bowl prefabs that an earlier helper returned, so within a callback it comes after the helper
 * that made them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The steps that fill and work the bowl, each played from the start of a recipe as the player
/// does: ingredients dragged, tapped and poured in, food colouring dropped, an ingredient chosen, items put
/// on anchors (stick, glass, straw), the bowl mixed and the blender run. The scenes put the ingredients in
/// a row at the bottom (y -250), the bowl above them and the trays at the bottom left; earlier steps of
/// other kinds are passed with Next, with only the prefab parts they need to open and close. Also the pause
/// menu over a step and the idle hints of the first steps.</summary>
public class StepsBowlTests : GameTest
{
	#region Prefabs

	/// <summary>OpenRecipe with the test's prefabs, the first step given 4 s to open.</summary>
	private void Open(string recipe, Action prefabs)
	{
		// Every test in this class opens its recipe through here, so each one gets the same 4 s
		// for the first step.
		OpenRecipe(recipe, prefabs, 4f);
	}

	/// <summary>
	/// The object is named after the last path segment, so
	/// "SpecialIngredient/IngredientLayer/Blender/Hazelnut" gives "Hazelnut". A path with no '/'
	/// gives LastIndexOf -1, so Substring(0) keeps the whole path.
	/// </summary>
	private static GameObject Prefab(string path, params Type[] components)
	{
		GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), components);
		// Kept inactive as a template rather than a live object in the scene. A live copy is found
		// by its own name, as the "Flour(Clone)" lookup in the pause test does.
		prefab.SetActive(false);
		// The path given to Prefab is put after the game-scene prefix, so callers pass only the
		// part under it, such as "Tray/" + name.
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + path, prefab);
		return prefab;
	}

	private static GameObject Registered(string path)
	{
		// Views come back through Resources.Load. A path that resolves to nothing gives null,
		// which shows up as a NullReferenceException at the caller's first use.
		return (GameObject)Resources.Load(path);
	}

	private static Transform Child(GameObject parent, string name, float x, float y, float scale)
	{
		Transform child = new GameObject(name).transform;
		// The parent is set before the local position and scale, so both are taken in the parent's
		// space. Setting them first would let the reparenting change them.
		child.parent = parent.transform;
		child.localPosition = new Vector3(x, y, 0f);
		child.localScale = new Vector3(scale, scale, 1f);
		return child;
	}

	/// <summary>The view's scene setup (its anchors are set by the caller).</summary>
	private static T Scene<T>(string view) where T : SceneSetup
	{
		GameObject prefab = Registered("Views/" + view);
		// The setup object is new on each call. Because the array is replaced whole, a second
		// Scene call for the same view leaves only the newer setup listed.
		T scene = new GameObject("SceneSetup", typeof(T)).GetComponent<T>();
		scene.transform.parent = prefab.transform;
		Set(prefab.GetComponent<View>(), "m_SceneSetups", new SceneSetup[] { scene });
		return scene;
	}

	/// <summary>A bowl: its dragging zone is its own box, its content a mixture the whisk can stir.</summary>
	private static GameObject RegisterBowl(string name)
	{
		GameObject prefab = Prefab(name, typeof(MeshRenderer));
		Bowl bowl = prefab.AddComponent<Bowl>();
		bowl.m_DraggingZone = prefab.AddComponent<BoxCollider>();
		bowl.m_AddIngredientAnchor = Child(prefab, "AddIngredientAnchor", 0f, 0.5f, 1f);
		// The mixture sits slightly below the bowl's centre and has three volumes. The mixing
		// tests read IsMixedVolume on the powder one.
		ScalableMixture mixture = Child(prefab, "Mixture", 0f, -0.2f, 1f).gameObject.AddComponent<ScalableMixture>();
		mixture.m_LiquidVolume = Volume(mixture.gameObject, "Liquid");
		mixture.m_PowderVolume = Volume(mixture.gameObject, "Powder");
		mixture.m_MixedPowderVolume = Volume(mixture.gameObject, "MixedPowder");
		// The content controller is fetched, not added, so this line depends on it already being
		// on the prefab once Bowl is added.
		prefab.GetComponent<BowlContentController>().m_BowlContents.Add(mixture);
		// The explosion test fetches this controller from the returned prefab to switch on
		// m_ExplosionOnFail.
		prefab.AddComponent<MixingToolController>();
		return prefab;
	}

	private static Volume Volume(GameObject mixture, string name)
	{
		// Each volume has a "Visual" child at 0.8 scale that carries the MeshRenderer, kept apart
		// from the volume's own transform.
		Volume volume = Child(mixture, name, 0f, 0f, 1f).gameObject.AddComponent<Volume>();
		volume.m_Volume = Child(volume.gameObject, "Visual", 0f, 0f, 0.8f);
		volume.m_Volume.gameObject.AddComponent<MeshRenderer>();
		return volume;
	}

	/// <summary>A blender jar: its layers stack from near its bottom up to near its top.</summary>
	private static GameObject RegisterBlender(string name)
	{
		GameObject prefab = Prefab(name, typeof(MeshRenderer));
		BlenderContentController content = prefab.AddComponent<BlenderContentController>();
		// Bowl is fetched rather than added, so this line relies on it being present after
		// BlenderContentController is added.
		Bowl bowl = prefab.GetComponent<Bowl>();
		bowl.m_DraggingZone = prefab.AddComponent<BoxCollider>();
		bowl.m_AddIngredientAnchor = Child(prefab, "AddIngredientAnchor", 0f, 0.5f, 1f);
		content.m_BowlContents.Add(Child(prefab, "Content", 0f, 0f, 1f).gameObject.AddComponent<BowlContent>());
		content.m_BlenderLayerController = Child(prefab, "Layers", 0f, 0f, 1f).gameObject.AddComponent<BlenderLayerController>();
		// The bounds are -0.4 and 0.4 in the jar's local units, so layers fill a band 0.8 high
		// around the jar's centre.
		content.m_BlenderLayerController.m_MinLayer = Child(prefab, "MinLayer", 0f, -0.4f, 1f);
		content.m_BlenderLayerController.m_MaxLayer = Child(prefab, "MaxLayer", 0f, 0.4f, 1f);
		content.m_CrumbsAnimation = Child(prefab, "Crumbs", 0f, 0f, 1f).gameObject.AddComponent<Animation>();
		return prefab;
	}

	/// <summary>The layer an ingredient makes in the blender jar, 80 high.</summary>
	private static void RegisterBlenderLayer(string ingredient)
	{
		// The layer's m_ID is the ingredient's own name, one layer prefab for each extra that the
		// smoothie test pours.
		GameObject prefab = Prefab("SpecialIngredient/IngredientLayer/Blender/" + ingredient, typeof(MeshRenderer), typeof(BoxCollider));
		prefab.AddComponent<BlenderLayer>().m_ID = ingredient;
		// The collider is 200 wide, and its 80 height is the layer's thickness in the stack.
		prefab.GetComponent<BoxCollider>().size = new Vector3(200f, 80f, 1f);
	}

	/// <summary>An ingredient poured with the generic tool animation (its clips are blank one-second clips).</summary>
	private static GameObject RegisterPouredIngredient(string name, Type type = null)
	{
		// The type is passed on as given, including null for a plain ingredient.
		GameObject prefab = Prefabs.Ingredient(name, type);
		prefab.AddComponent<MeshRenderer>();
		prefab.AddComponent<Animation>();
		// Only TappableParticleIngredientObject gets the tap-particle animation. Every other type,
		// and null, gets the generic drop; for example, Salt is tapped while Flour is dropped.
		prefab.AddComponent(type == typeof(TappableParticleIngredientObject) ? typeof(TappableIngredientParticleAnimation) : typeof(GenericDropIngredientAnimation));
		return prefab;
	}

	/// <summary>The add-ingredients scene of the view: the ingredients in a row at the bottom, the bowl above.</summary>
	private static void RegisterAddIngredientsScene(string view)
	{
		AddIngredientsSceneSetup scene = Scene<AddIngredientsSceneSetup>(view);
		// The row of ingredients starts from y -250. The choose-ingredient test finds the chosen
		// base at exactly (0, -250, 0) once it is carried into this scene.
		scene.m_IngredientAnchor = Child(scene.gameObject, "IngredientAnchor", 0f, -250f, 1f);
		scene.m_IngredientPositioner = Child(scene.gameObject, "IngredientPositioner", 0f, 0f, 1f).gameObject.AddComponent<IngredientPositioner>();
		// The bowl anchor is 350 above the ingredient row, and its scale of 250 sizes the bowl
		// placed on it.
		scene.m_BowlAnchor = Child(scene.gameObject, "BowlAnchor", 0f, 100f, 250f);
	}

	/// <summary>A tray of items, its list opened at the bottom left of the screen.</summary>
	private static void RegisterTray(string name, params string[] items)
	{
		GameObject prefab = Prefab("Tray/" + name, typeof(TrayController));
		// Opening moves the tray from y -600 up to -300, with x -300 in both states.
		prefab.GetComponent<TrayController>().m_OpenedLocalPosition = new Vector3(-300f, -300f, 0f);
		prefab.GetComponent<TrayController>().m_ClosedLocalPosition = new Vector3(-300f, -600f, 0f);
		Transform list = Child(prefab, "List", 0f, 0f, 1f);
		list.gameObject.AddComponent<ScrollData>();
		// Items are laid out 150 apart along x.
		list.gameObject.AddComponent<ScrollItemController>().m_ItemSpacing = new Vector3(150f, 0f, 0f);
		foreach (string item in items)
		{
			// Each item's m_ItemId is the name passed in, which is the id TrayItem searches for.
			Child(list.gameObject, item, 0f, 0f, 90f).gameObject.AddComponent<DraggableScrollDataItem>().m_ItemId = item;
		}
	}

	private static ItemContainer TrayItem(string id)
	{
		// FindObjectsOfType returns only active objects, so the inactive templates are skipped and
		// only items live in the scene are matched. The first match wins, and no match gives null.
		foreach (ItemContainer container in UnityEngine.Object.FindObjectsOfType(typeof(ItemContainer)))
		{
			if (container.m_ItemId == id)
			{
				return container;
			}
		}
		return null;
	}

	/// <summary>The appliance menu's buttons.</summary>
	private static void RegisterApplianceButtons()
	{
		foreach (string name in new[] { "ApplianceButton", "ApplianceButtonEnhanced" })
		{
			// Both button kinds are 90 by 90 with a collider, so a Tap at their position hits
			// them.
			Prefab(name, typeof(BoxCollider), typeof(ApplianceButton)).transform.localScale = new Vector3(90f, 90f, 1f);
		}
	}

	/// <summary>Taps the appliance of that name in the open appliance menu; it comes into the step.</summary>
	private static void ChooseAppliance(string name)
	{
		// Every button with that name is tapped. With none it taps nothing, but the 5 s below
		// still pass.
		foreach (ApplianceButton button in UnityEngine.Object.FindObjectsOfType(typeof(ApplianceButton)))
		{
			if (button.m_ApplianceName == name)
			{
				Tap(button);
			}
		}
		// The 5 s at 0.1 s steps let the menu close and the chosen appliance come into the step
		// before the caller looks for it.
		Engine.Run(5f, 0.1f);
	}

	/// <summary>The mixing scene (the bowl in the middle, the tool coming from the right), its listener playing
	/// the stirring loop, and the whisk.</summary>
	private static void RegisterMixingScene()
	{
		MixingSceneSetup scene = Scene<MixingSceneSetup>("MixingStepView");
		scene.m_BowlAnchor = Child(scene.gameObject, "BowlAnchor", 0f, 0f, 250f);
		// The tool starts 350 to the right of the bowl's centre.
		scene.m_MixToolStartAnchor = Child(scene.gameObject, "MixToolStartAnchor", 350f, 0f, 90f);
		MixingStepListener listener = scene.gameObject.AddComponent<MixingStepListener>();
		// The mixing test checks this loop through IsLoopingSFXPlaying("Mixing") while the whisk
		// moves and after it stops.
		listener.m_LoopSFXLoop = (AudioClip)Resources.Load("Audio/SFX/MixingLoop", typeof(AudioClip));
		Registered("Views/MixingStepView").GetComponent<MixingStepView>().m_RecipeStepListener = listener;
		GameObject whisk = Prefab("WhiskMixingTool", typeof(MeshRenderer), typeof(BoxCollider), typeof(TouchableObject));
		// The whisk's TouchableObject is wired in by hand, so touches on its collider reach the
		// mixing tool.
		whisk.AddComponent<WhiskMixingTool>().m_TouchableObject = whisk.GetComponent<TouchableObject>();
		RegisterApplianceButtons();
	}

	/// <summary>The food colouring step: the view's bowl anchor, the tray of colours and their droppers.</summary>
	private static void RegisterFoodColoring()
	{
		GameObject view = Registered("Views/AddFoodColoringStepView");
		view.GetComponent<AddFoodColoringStepView>().m_BowlAnchor = Child(view, "BowlAnchor", 0f, 100f, 250f);
		RegisterTray("FoodColoringTray", "FoodColoringPink", "FoodColoringBlue");
		foreach (string colour in new[] { "FoodColoringPink", "FoodColoringBlue" })
		{
			GameObject dropper = Prefabs.Ingredient(colour, typeof(FoodColoringIngredientObject));
			dropper.AddComponent<MeshRenderer>();
			// Three taps empty a dropper, which is why the test's three taps on blue leave 3 in
			// the bowl.
			dropper.GetComponent<FoodColoringIngredientObject>().m_NumberOfTap = 3;
			// The drop sits half a unit below the dropper.
			dropper.GetComponent<FoodColoringIngredientObject>().m_Drop = Child(dropper, "Drop", 0f, -0.5f, 1f).gameObject.AddComponent<BudgeSprite>();
		}
	}

	/// <summary>The blend scene and the two bases: the jar goes on the base, the cap on the jar, and the
	/// automatic base blends while its button (on the right) is held.</summary>
	private static void RegisterBlendScene()
	{
		GameObject view = Registered("Views/BlendStepView");
		// The base sits 200 below the view's centre.
		view.GetComponent<BlendStepView>().m_BlenderBaseAnchor = Child(view, "BlenderBaseAnchor", 0f, -200f, 1f);
		foreach (Type type in new[] { typeof(CustomAutomaticBlender), typeof(CustomManualBlender) })
		{
			GameObject prefab = Prefab(type.Name, typeof(MeshRenderer));
			BlenderBase blender = (BlenderBase)prefab.AddComponent(type);
			// The jar anchor is 200 above the base. The blend test checks that the jar ends up
			// parented to it.
			blender.m_BlenderAnchor = Child(prefab, "BlenderAnchor", 0f, 200f, 1f);
			blender.m_CapAnchor = Child(prefab, "CapAnchor", 0f, 350f, 1f);
			// The cap starts on its anchor, both 350 up, which the blend test asserts before
			// blending.
			blender.m_BlenderCap = Child(prefab, "Cap", 0f, 350f, 1f).gameObject;
			if (blender is CustomAutomaticBlender)
			{
				// The button is 300 to the right at 90 scale, where Blend touches it.
				Transform button = Child(prefab, "BlendButton", 300f, 0f, 90f);
				button.gameObject.AddComponent<BoxCollider>();
				((CustomAutomaticBlender)blender).m_BlendingButton = button.gameObject.AddComponent<UIButton>();
			}
		}
		RegisterApplianceButtons();
	}

	/// <summary>Chooses the automatic blender and holds its button for the frames given, then lets go.</summary>
	private static CustomAutomaticBlender Blend(int frames)
	{
		// An automatic blender already in the scene is reused, so a second Blend call goes
		// straight to the button. Otherwise it is first chosen from the appliance menu.
		CustomAutomaticBlender blender = Find<CustomAutomaticBlender>();
		if (blender == null)
		{
			ChooseAppliance("CustomAutomaticBlender");
			blender = Find<CustomAutomaticBlender>();
		}
		for (int i = 0; i < frames; ++i)
		{
			// One Touch per loop pass keeps the button pressed. The blend test uses 10 passes,
			// which leaves the blender IDLE, and 35 more to reach SUCCESS.
			Touch(blender.m_BlendingButton.transform.position);
		}
		Touch(blender.m_BlendingButton.transform.position, false);
		return blender;
	}

	/// <summary>A recipe item (dessert or bowl) with anchors of the type in a row on its top.</summary>
	private static GameObject RegisterAnchorHolder(string name, Type type, string anchorType, int anchors)
	{
		GameObject prefab = Prefab(name, typeof(MeshRenderer), type);
		for (int i = 0; i < anchors; ++i)
		{
			// Anchors are spaced 0.4 apart and centred on x = 0: one anchor sits at 0, and three
			// sit at -0.4, 0 and 0.4. All sit at y 0.3 and scale 0.3, named by type and index,
			// such as "PopStick2".
			Set(Child(prefab, anchorType + i, (i - (anchors - 1) * 0.5f) * 0.4f, 0.3f, 0.3f).gameObject.AddComponent<RecipeItemAnchor>(), "m_AnchorType", anchorType);
		}
		return prefab;
	}

	/// <summary>An anchors step: where the item holding the anchors shows, the tray and the items it loads.</summary>
	private static void RegisterAnchorsStep(string view, string tray, string folder, Type itemType, params string[] items)
	{
		// The container anchor goes on the view prefab itself, 50 up at scale 300, while the scene
		// setup is only created for it.
		Scene<AddToAnchorsSceneSetup>(view).m_AnchorContainerAnchor = Child(Registered("Views/" + view), "AnchorContainerAnchor", 0f, 50f, 300f);
		RegisterTray(tray, items);
		foreach (string item in items)
		{
			GameObject prefab = Prefab(folder + "/" + item, typeof(MeshRenderer));
			// With no item type given, as for sticks and straws, the item prefab has only its
			// renderer.
			if (itemType != null)
			{
				prefab.AddComponent(itemType);
			}
		}
	}

	private static List<RecipeItemAnchor> Anchors(View view)
	{
		return (List<RecipeItemAnchor>)Field(view, "m_Anchors");
	}

	private static bool NextShown(View view)
	{
		// True once the step has shown its Next button.
		return ((UIButton)Field(view, "m_NextButton")).gameObject.activeSelf;
	}

	/// <summary>The cutting scene, only as far as passing it needs: the board and its anchors.</summary>
	private static void RegisterCuttingScene(string view)
	{
		IngredientCuttingSceneSetup scene = Scene<IngredientCuttingSceneSetup>(view);
		// The board is a plain RecipeItem with a renderer, enough for the step to place it and be
		// passed with Next.
		scene.m_CuttingBoard = Child(scene.gameObject, "CuttingBoard", 0f, 0f, 1f).gameObject.AddComponent<RecipeItem>();
		scene.m_CuttingBoard.gameObject.AddComponent<MeshRenderer>();
		scene.m_CuttingBoardAnchor = Child(scene.gameObject, "CuttingBoardAnchor", -100f, 0f, 300f);
		scene.m_BowlAnchor = Child(scene.gameObject, "BowlAnchor", 300f, 0f, 250f);
		scene.m_ToolAnchor = Child(scene.gameObject, "ToolAnchor", 300f, -250f, 90f);
		scene.m_IngredientAnchor = Child(scene.gameObject, "IngredientAnchor", -100f, 0f, 1f);
	}

	/// <summary>A bowl transfer, only as far as passing it needs: the pour button, and bowls that can pour
	/// (draggable when the transfer asks, with a shadow and a pouring content).</summary>
	private static void RegisterTransfer(string view, params GameObject[] bowls)
	{
		GameObject prefab = Registered("Views/" + view);
		// The transfer button sits 300 to the right of the view, at 90 scale.
		Set(prefab.GetComponent<View>(), "m_TransferButton", Child(prefab, "Transfer", 300f, 0f, 90f).gameObject.AddComponent<UIButton>());
		foreach (GameObject bowl in bowls)
		{
			TouchableObject touchable = bowl.AddComponent<TouchableObject>();
			// The bowl's touchable starts switched off, and the transfer step turns it on when it
			// asks for a drag.
			Set(touchable, "m_IsActive", false);
			bowl.AddComponent<BowlTransferController>().m_TouchableObject = touchable;
			bowl.GetComponent<Bowl>().m_Shadow = Child(bowl, "Shadow", 0f, -0.5f, 1f).gameObject.AddComponent<Shadow>();
			bowl.GetComponent<Bowl>().m_Shadow.gameObject.AddComponent<MeshRenderer>();
			DynamicMixture pouring = Child(bowl, "Pouring", 0f, 0f, 1f).gameObject.AddComponent<DynamicMixture>();
			// The pouring mixture follows the bowl's own rotation.
			pouring.m_RotationComponent = bowl.transform;
			pouring.m_RefPath = pouring.gameObject.AddComponent<EdgeCollider2D>();
			// One EdgeCollider2D serves as both the reference path and the facing path.
			pouring.m_FacingPath = pouring.m_RefPath;
		}
	}

	/// <summary>The shake up to its glass: the blender, the cutting and blend scenes, the glass (with a
	/// straw anchor) on the anchor of the glass step, and the transfer that follows.</summary>
	private static void RegisterShakeToGlass()
	{
		// The jar is registered under "Bowl", the name the blend and transfer steps use for the
		// shake's container.
		GameObject blender = RegisterBlender("Bowl");
		RegisterCuttingScene("IngredientCuttingStepView");
		RegisterBlendScene();
		GameObject glass = RegisterAnchorHolder("GlassBowl", typeof(GlassBowl), "Straw", 1);
		// The glass step's anchor takes items of type "Glass", at 250 scale like the bowl anchors.
		Set(Child(Registered("Views/AddGlassStepView"), "GlassAnchor", 0f, 0f, 250f).gameObject.AddComponent<RecipeItemAnchor>(), "m_AnchorType", "Glass");
		RegisterTray("GlassTray", "Glass_1", "Glass_2");
		foreach (string item in new[] { "Glass_1", "Glass_2" })
		{
			// The tray glasses get GlassBowl and BowlTransferController straight away, unlike the
			// "GlassBowl" prefab, which RegisterTransfer fits out below.
			Prefab("Glasses/" + item, typeof(MeshRenderer), typeof(GlassBowl), typeof(BowlTransferController));
		}
		RegisterTransfer("SmoothieTransferStepView", blender, glass);
	}

	/// <summary>From the shake's start to its glass step: a base chosen, the next steps passed, the blender run.</summary>
	private void PlayShakeToGlass()
	{
		// The first base in the choose step's list is tapped, whichever ingredient it is.
		Tap(((List<IngredientObject>)Field(StepView, "m_IngredientObjects"))[0]);
		Engine.Run(6f, 0.1f);
		Next();
		Next();
		Next();
		// The Next calls pass the steps between that choice and the blend step. The 45 presses are
		// enough to reach SUCCESS, since 35 do in the blend test.
		Blend(45);
		Engine.Run(6f, 0.1f);
	}

	/// <summary>The princess cake up to its candy apple: the steps before it with only the parts they need to
	/// open and close (the bowl's transfer, the cake's top layer to assemble, the frosting tool), the apple
	/// with its stick anchor, leaf and dipping, and the stick step.</summary>
	private static void RegisterPrincessCakeToApple()
	{
		// The bowl returned by RegisterBowl goes straight into RegisterTransfer, so that bowl
		// prefab is the one given a touchable, shadow and pouring content.
		RegisterTransfer("BowlTransferStepView", RegisterBowl("Bowl"));
		RegisterFoodColoring();
		RegisterMixingScene();
		GameObject cake = Prefab("MivilinPrincessCake", typeof(MeshRenderer), typeof(Dessert));
		AssembleController assemble = Child(cake, "Assemble", 0f, 0f, 1f).gameObject.AddComponent<AssembleController>();
		assemble.m_TopLayer = Child(cake, "TopLayer", 0f, 1f, 1f).gameObject;
		assemble.m_TopLayer.AddComponent<BoxCollider>();
		assemble.m_TopLayer.AddComponent<Assemblable>().m_touchableObject = assemble.m_TopLayer.AddComponent<TouchableObject>();
		// The top layer moves between the separated anchor at y 1 and the assembled anchor at y
		// 0.2.
		assemble.m_TopLayerSeparatedAnchor = Child(cake, "Separated", 0f, 1f, 1f).gameObject;
		assemble.m_TopLayerAssembledAnchor = Child(cake, "Assembled", 0f, 0.2f, 1f).gameObject;
		GameObject assembling = Registered("Views/AssemblingStepView");
		assembling.GetComponent<AssemblingStepView>().m_Hint = Child(assembling, "Hint", 0f, 0f, 1f).gameObject.AddComponent<LineHintAnimation>();
		RevealingSceneSetup revealing = Scene<RevealingSceneSetup>("RevealingStepView");
		revealing.m_ToolAnchor = Child(revealing.gameObject, "ToolAnchor", 300f, 0f, 1f);
		revealing.m_RecipeItemAnchor = Child(revealing.gameObject, "ItemAnchor", 0f, 0f, 300f);
		// The appliance buttons are placed against a collider 400 to the left of the revealing
		// scene.
		revealing.m_ApplianceButtonsAnchor = Child(revealing.gameObject, "ButtonsAnchor", -400f, 0f, 1f).gameObject.AddComponent<BoxCollider>();
		GameObject spatula = Prefab("IcingSpatula", typeof(MeshRenderer));
		spatula.AddComponent<RevealingTool>().m_ToolVisual = Child(spatula, "Visual", 0f, 0f, 1f);
		GameObject apple = RegisterAnchorHolder("CandyApple", typeof(CandyApple), "CandyAppleStick", 1);
		// The leaf is the renderer the stick test expects to be enabled before a stick is placed
		// and disabled after.
		apple.GetComponent<CandyApple>().m_AppleLeaf = Child(apple, "Leaf", 0.2f, 0.5f, 0.3f).gameObject.AddComponent<MeshRenderer>();
		apple.GetComponent<CandyApple>().m_ReflectionLayer = Child(apple, "Reflection", 0f, 0f, 1f).gameObject.AddComponent<BudgeSprite>();
		Child(apple, "Handle", 0f, 0f, 1f).gameObject.AddComponent<BoxCollider>().gameObject.AddComponent<TouchableObject>();
		apple.AddComponent<DippingController>();
		// The sticks are given no extra component, since itemType is null.
		RegisterAnchorsStep("AddStickCandyAppleStepView", "StickTray", "Sticks", null, "RedStick", "GreenStick");
	}

	private static void Drag(Vector3 from, Vector3 to)
	{
		// Press, five moves and release. From (0,-250) to (0,100), the moves land at y -180, -110,
		// -40, 30 and 100, so the last move is already on the target.
		Touch(from);
		for (int i = 1; i <= 5; ++i)
		{
			Touch(Vector3.Lerp(from, to, i / 5f));
		}
		Touch(to, false);
	}

	/// <summary>Circles with the finger around the point, starting on its left, for the given turns.</summary>
	private static void Stir(Vector3 centre, float turns)
	{
		// Each step advances 30 degrees (π/6), so one turn is 12 touches. The bound compares with
		// turns * 12, so 2.5 turns would give 30 touches. The circle has radius 40 and its middle
		// 40 to the left of the point: i = 1 lands at centre + (-5.4, 20), i = 6 at centre + (-80,
		// 0), and i = 12 back on the point. Stir neither presses nor releases, so callers Touch
		// before and release after.
		for (int i = 1; i <= turns * 12; ++i)
		{
			double angle = i * Math.PI / 6.0;
			Touch(centre + new Vector3((float)Math.Cos(angle) * 40f - 40f, (float)Math.Sin(angle) * 40f, 0f));
		}
	}

	/// <summary>Runs until the flow is given the action (and no further: the next view is not opened).</summary>
	private bool RunUntilFlow(string action)
	{
		// At most 100 steps of 0.1 s, so 10 s of game time. Stepping stops as soon as the entry
		// shows up.
		for (int i = 0; i < 100 && !Log.Contains("Flow: " + action); ++i)
		{
			Engine.Step(0.1f);
		}
		// The final Contains check makes the result false when the 10 s run out. It also matches a
		// longer action that starts with the given text.
		return Log.Contains("Flow: " + action);
	}

	private int FlowCount(string action)
	{
		// Splitting on the entry plus a newline counts only whole lines, so a longer action
		// sharing the prefix is not counted. A log holding two such lines splits into 3 pieces,
		// giving 2.
		return Log.Split(new[] { "Flow: " + action + Environment.NewLine }, StringSplitOptions.None).Length - 1;
	}
	#endregion

	[Fact]
	public void AddIngredientsTakesEachIngredientDraggedIntoTheBowlThenMovesOn()
	{
		Open("MivilinHouseCake", () =>
		{
			RegisterBowl("Bowl");
			RegisterAddIngredientsScene("AddIngredientsStepView");
			foreach (string name in new[] { "Flour", "Sugar", "BakingPowder" })
			{
				RegisterPouredIngredient(name);
			}
			RegisterPouredIngredient("Salt", typeof(TappableParticleIngredientObject)).GetComponent<TappableIngredientObject>().m_NumberOfTap = 3;
		});
		View view = StepView;
		Bowl bowl = (Bowl)Field(view, "m_Bowl");
		// A copy of the view's list is taken while all five objects are in it. Flour ends at 2 in
		// the bowl, so the recipe lists five ingredients for the four prefabs.
		List<IngredientObject> ingredients = new List<IngredientObject>((List<IngredientObject>)Field(view, "m_IngredientObjects"));
		Assert.Equal(5, ingredients.Count);

		Vector3 start = ingredients[0].transform.position;
		// Dropped far from the bowl, the ingredient goes back to where it started and nothing is
		// added.
		Drag(start, new Vector3(-400f, 100f, 0f));
		Engine.Run(1f, 0.1f);
		Assert.Equal(start, ingredients[0].transform.position);
		Assert.Empty(bowl.CurrentIngredientsInBowl);

		// Each one is dragged onto the bowl, salt included; the asserts below show that dragging
		// alone does not add salt.
		foreach (IngredientObject ingredient in ingredients)
		{
			Drag(ingredient.transform.position, bowl.transform.position);
			Engine.Run(4f, 0.1f);
		}
		// Salt is taken as the fifth object in the list.
		IngredientObject salt = ingredients[4];
		Tap(salt);
		Engine.Run(2f, 0.1f);
		Tap(salt);
		Engine.Run(2f, 0.1f);
		// Two of the three taps set by m_NumberOfTap are not enough to add it. The only flow entry
		// so far is the one that opened this step.
		Assert.False(bowl.CurrentIngredientsInBowl.ContainsKey("Salt"));
		Assert.Equal(1, FlowCount("GO_TO_ADD_INGREDIENTS_RECIPE_STEP"));

		Tap(salt);
		Engine.Run(3f, 0.1f);
		Assert.Equal(new Dictionary<string, float> { { "Flour", 2f }, { "Sugar", 1f }, { "BakingPowder", 1f }, { "Salt", 1f } }, bowl.CurrentIngredientsInBowl);
		// The third tap finishes the step, and the flow goes to an add-ingredients step again, the
		// wet one the pause test reaches.
		Assert.Equal(2, FlowCount("GO_TO_ADD_INGREDIENTS_RECIPE_STEP"));
	}

	/// <summary>Taps the pause panel's button, then the pause menu's button of that id (resume, back, quit).</summary>
	private static void Pause(int choice = -1)
	{
		Tap(PausePanelController.Instance.m_PauseButton);
		Engine.Run(0.5f, 0.1f);
		if (choice >= 0)
		{
			// The id picks the button: the pause test uses 1 to go back a step and 2 to quit. The
			// default -1 only opens the menu. After a choice, 6 s run so that whatever it starts
			// can finish.
			Tap(Array.Find(Find<PauseMenu>().GetComponentsInChildren<UIButton>(), button => button.m_UIButtonID == choice));
			Engine.Run(6f, 0.1f);
		}
	}

	[Fact]
	public void StepsGoNextBackAndQuitToTheMainMenu()
	{
		Open("MivilinHouseCake", () =>
		{
			Prefabs.RegisterPauseMenu();
			RegisterBowl("Bowl");
			RegisterAddIngredientsScene("AddIngredientsStepView");
			RegisterPouredIngredient("Flour");
		});
		View view = StepView;
		Bowl bowl = (Bowl)Field(view, "m_Bowl");
		Assert.True(PausePanelController.Instance.m_PauseButton.gameObject.activeInHierarchy);

		// The live copy is found by its clone name. The drag is released just before pausing, so
		// its drop has not happened yet.
		Drag(GameObject.Find("Flour(Clone)").transform.position, bowl.transform.position);
		Pause();
		Assert.True(PauseManager.Instance.IsPaused);
		Assert.Equal(View.eStateId.FOCUS_LOST, view.State);
		Engine.Run(4f, 0.1f);
		// While paused, even 4 s do not let the dragged flour land in the bowl.
		Assert.Empty(bowl.CurrentIngredientsInBowl);

		// The first button in the pause menu resumes. After it, the pending drop lands and the
		// flour is in the bowl.
		Tap(Find<PauseMenu>().GetComponentInChildren<UIButton>());
		Engine.Run(4f, 0.1f);
		Assert.False(PauseManager.Instance.IsPaused);
		Assert.Null(Find<PauseMenu>());
		Assert.Equal(View.eStateId.OPENED, view.State);
		Assert.Equal(new[] { "Flour" }, bowl.CurrentIngredientsInBowl.Keys);

		Next();
		Assert.Equal("AddWetIngredients", RecipeManager.Instance.GetCurrentRecipeStep().StepNickName);
		// Going back from the wet step returns to step index 0 and opens it again.
		Pause(1);
		Assert.Equal(0, RecipeManager.Instance.CurrentRecipeStepIndex);
		Assert.Equal(View.eStateId.OPENED, StepView.State);

		Pause(2);
		// The search starts at the first add-ingredients entry, so the main-menu entry has to come
		// after it in the log.
		Assert.Contains("Flow: GO_TO_MAIN_MENU", Log.Substring(Log.IndexOf("GO_TO_ADD_INGREDIENTS")));
		Assert.Equal(View.eStateId.OPENED, Find<MainMenuView>().State);
		Assert.Null(RecipeManager.Instance.Recipe);
		Assert.Null(StepView);
		Assert.False(PausePanelController.Instance.m_PauseButton.gameObject.activeInHierarchy);
	}

	[Fact]
	public void FoodColoringDropsTheLastChosenColourIntoTheBowl()
	{
		Open("MivilinHouseCake", () =>
		{
			RegisterBowl("Bowl");
			RegisterFoodColoring();
			RegisterMixingScene();
		});
		// These two Next calls pass the add-ingredient steps before food colouring.
		Next();
		Next();
		AddFoodColoringStepView view = (AddFoodColoringStepView)StepView;
		Bowl bowl = (Bowl)Field(view, "m_Bowl");

		Tap(TrayItem("FoodColoringPink"));
		Engine.Run(2f, 0.1f);
		// The dropper chosen from the tray becomes the step's selected ingredient, and one tap
		// drops one unit of pink.
		Tap(view.SelectedFoodColoringIngredient);
		Engine.Run(1f, 0.1f);
		Assert.Equal(new Dictionary<string, float> { { "FoodColoringPink", 1f } }, bowl.FoodColoringIngredients);

		Tap(TrayItem("FoodColoringBlue"));
		Engine.Run(2f, 0.1f);
		FoodColoringIngredientObject dropper = view.SelectedFoodColoringIngredient;
		Assert.Equal("FoodColoringBlue", dropper.IngredientType);
		for (int i = 0; i < 3; ++i)
		{
			Tap(dropper);
			Engine.Run(1f, 0.1f);
		}
		Engine.Run(2f, 0.1f);
		// Choosing blue replaces pink altogether, so only blue's 3 drops remain in the bowl.
		Assert.Equal(new Dictionary<string, float> { { "FoodColoringBlue", 3f } }, bowl.FoodColoringIngredients);
		// The step also records the 3 drops under the colour's id.
		Assert.Equal(3f, RecipeManager.Instance.GetCurrentRecipeStep().AddedItems["FoodColoringBlue"]);

		Next();
		Assert.Contains("Flow: GO_TO_MIXING_RECIPE_STEP", Log);
	}

	/// <summary>The pending order's card that slides in over a step able to meet one of its requests.</summary>
	private static void RegisterOrderHint()
	{
		GameObject hint = Prefab("SpecialOrders/SpecialOrderHint", typeof(SpecialOrderHint));
		// When shown, the card moves to 200 above its own origin, and the blocker takes touches
		// meant for the step below.
		hint.GetComponent<SpecialOrderHint>().m_DisplayedAnchor = Child(hint, "Anchor", 0f, 200f, 1f);
		hint.GetComponent<SpecialOrderHint>().m_TouchBlocker = Child(hint, "Blocker", 0f, 0f, 1f).gameObject.AddComponent<UIButton>();
		Prefab("SpecialOrderItem", typeof(MeshRenderer), typeof(SpecialOrderItem));
	}

	[Fact]
	public void FoodColoringShowsThePendingOrdersHintBeforeItsIntroLine()
	{
		Open("MivilinHouseCake", () =>
		{
			RegisterBowl("Bowl");
			RegisterFoodColoring();
			RegisterOrderHint();
		});
		Next();
		View previous = StepView;
		// The previous step's Next button is shown and tapped directly, instead of through Next,
		// so the frames after it can be stepped one at a time.
		previous.GetType().GetMethod("ShowNextButton").Invoke(previous, null);
		Tap((UIButton)Field(previous, "m_NextButton"));
		// At most 60 steps of 0.1 s, stopping at the first frame an order item exists.
		for (int frame = 0; frame < 60 && Find<SpecialOrderItem>() == null; ++frame)
		{
			Engine.Step(0.1f);
		}
		Assert.IsType<AddFoodColoringStepView>(StepView);
		// The hint card is parented to the newly opened food colouring view.
		Assert.Same(StepView.transform, Find<SpecialOrderHint>().transform.parent);
		Engine.Run(2f, 0.1f);
		// Two seconds later, the step's voice line still has not started while the card is up.
		Assert.False(AudioManager.Instance.IsVOSFXPlaying());

		// Up to 4 s more until the voice line starts. By then the card has gone.
		for (int frame = 0; frame < 40 && !AudioManager.Instance.IsVOSFXPlaying(); ++frame)
		{
			Engine.Step(0.1f);
		}
		Assert.True(AudioManager.Instance.IsVOSFXPlaying());
		Assert.Null(Find<SpecialOrderHint>());
	}

	[Fact]
	public void MixingWithTheWhiskChosenFromTheMenuUntilMixedMovesOn()
	{
		Open("MivilinHouseCake", () =>
		{
			RegisterBowl("Bowl");
			RegisterFoodColoring();
			RegisterMixingScene();
		});
		Next();
		Next();
		Next();
		// The mixing step opens the appliance menu first, before any tool is in the scene.
		Assert.Contains("Flow: OPEN_APPLIANCE_MENU", Log);
		ChooseAppliance("WhiskMixingTool");
		MixingTool whisk = Find<MixingTool>();
		Assert.Equal("WhiskMixingTool", RecipeManager.Instance.Recipe.SelectedAppliances["Mixer"]);
		Assert.Null(Find<ApplianceMenu>());
		ScalableMixture mixture = Find<ScalableMixture>();
		Vector3 centre = whisk.transform.position;
		// The whisk comes in already inside the bowl, so its position can serve as the stirring
		// centre.
		Assert.True(whisk.IsInsideBowl);

		// The press at the centre holds through Stir's 36 moves for 3 turns.
		Touch(centre);
		Stir(centre, 3f);
		Assert.True(AudioManager.Instance.IsLoopingSFXPlaying("Mixing"));
		Touch(centre, false);
		Engine.Run(1f, 0.1f);
		Assert.False(AudioManager.Instance.IsLoopingSFXPlaying("Mixing"));
		// Three turns leave the mixture partly mixed and the step open.
		Assert.True(whisk.MixedRatio < 1f);
		Assert.False(mixture.m_PowderVolume.IsMixedVolume);
		Assert.DoesNotContain("Flow: GO_TO_GREASE_RECIPE_STEP", Log);

		Touch(whisk.transform.position);
		// A new press, then 8 more turns (11 in all) bring MixedRatio to 1 and mark the powder as
		// mixed.
		Stir(centre, 8f);
		Assert.Equal(1f, whisk.MixedRatio);
		Assert.True(mixture.m_PowderVolume.IsMixedVolume);
		Touch(whisk.transform.position, false);
		// The step moves on to greasing once the whisk is released.
		Assert.True(RunUntilFlow("GO_TO_GREASE_RECIPE_STEP"));
	}

	[Fact]
	public void MixingPastTheExplosionShakesTheBowlThenResetsTheMixtureAndTheBowl()
	{
		Open("MivilinHouseCake", () =>
		{
			MixingToolController controller = RegisterBowl("Bowl").GetComponent<MixingToolController>();
			// With explosion on, stirring too long makes the bowl fail rather than only finishing
			// the mix.
			controller.m_ExplosionOnFail = true;
			controller.m_FlashAnimation = controller.gameObject.AddComponent<Flash>();
			RegisterFoodColoring();
			RegisterMixingScene();
		});
		Next();
		Next();
		Next();
		ChooseAppliance("WhiskMixingTool");
		MixingTool whisk = Find<MixingTool>();
		ScalableMixture mixture = Find<ScalableMixture>();
		Transform bowl = RecipeManager.Instance.BowlsInRecipe["MixingBowl"].transform;
		Vector3 bowlPosition = bowl.position;
		Vector3 centre = whisk.transform.position;

		Touch(centre);
		// Twelve turns in one press, beyond the 11 that finish the plain mix, set the bowl shaking
		// away from its place.
		Stir(centre, 12f);
		Assert.NotEqual(bowlPosition, bowl.position);
		Stir(centre, 5f);
		Touch(centre, false);
		Engine.Run(2f, 0.1f);
		// After release and 2 s, the bowl is back where it was, and the mixture starts over
		// unmixed with a ratio below 1.
		Assert.Equal(bowlPosition, bowl.position);
		Assert.False(mixture.m_PowderVolume.IsMixedVolume);
		Assert.True(whisk.MixedRatio < 1f);
		Assert.DoesNotContain("Flow: GO_TO_GREASE_RECIPE_STEP", Log);
	}

	/// <summary>The shake's first two steps: the blender, the four bases to choose from in a row, the scene where
	/// the chosen one is added.</summary>
	private static void RegisterChooseIngredientScenes()
	{
		RegisterBlender("Bowl");
		ChooseIngredientSceneSetup scene = Scene<ChooseIngredientSceneSetup>("ChooseIngredientStepView");
		scene.m_IngredientAnchors = new List<Transform>();
		for (int i = 0; i < 4; ++i)
		{
			// Four anchors at x -300, -100, 100 and 300, all at y -200 and scale 90.
			scene.m_IngredientAnchors.Add(Child(scene.gameObject, "IngredientAnchor" + i, -300f + i * 200f, -200f, 90f));
		}
		scene.m_BowlAnchor = Child(scene.gameObject, "BowlAnchor", 0f, 150f, 250f);
		// The add-ingredients scene is registered too, because the chosen base is carried into
		// that step.
		RegisterAddIngredientsScene("AddIngredientsStepView");
		foreach (string name in new[] { "Milk", "Yogurt", "OrangeJuice", "AppleJuice" })
		{
			RegisterPouredIngredient(name);
		}
	}

	private static IngredientObject ChooseIngredient(string name)
	{
		// The first object of that ingredient type in the step, or null when none matches.
		return ((List<IngredientObject>)Field(StepView, "m_IngredientObjects")).Find(ingredient => ingredient.IngredientType == name);
	}

	/// <summary>Whether an idle hint shakes an object within the given seconds.</summary>
	private static bool Shakes(float seconds)
	{
		// Time advances only until an "Inactivity" tween exists, so a true result may take less
		// than the full seconds.
		for (float time = 0f; time < seconds && !iTween.tweens.Contains("Inactivity"); time += 0.1f)
		{
			Engine.Step(0.1f);
		}
		return iTween.tweens.Contains("Inactivity");
	}

	[Fact]
	public void ChooseIngredientCarriesTheTappedOneIntoTheNextStep()
	{
		Open("MivilinShake", RegisterChooseIngredientScenes);
		IngredientObject yogurt = ChooseIngredient("Yogurt");

		Tap(yogurt);
		Engine.Run(6f, 0.1f);
		Assert.Contains("Flow: GO_TO_ADD_INGREDIENTS_RECIPE_STEP", Log);
		// The tapped object itself is kept and reused, not a new copy.
		Assert.Same(yogurt, RecipeManager.Instance.PersistantIngredients["Yogurt"]);
		View view = StepView;
		Assert.IsType<AddIngredientsStepView>(view);
		Assert.Equal("Yogurt", ((RecipeIngredient)RecipeManager.Instance.GetCurrentRecipeStep().StepParameters["Ingredient"]).IngredientType);
		// The add step's list holds only the carried base.
		Assert.Equal(new List<IngredientObject> { yogurt }, (List<IngredientObject>)Field(view, "m_IngredientObjects"));
		Assert.Equal(new Vector3(0f, -250f, 0f), yogurt.transform.position);
	}

	[Fact]
	public void IdleHintsStartWithTheChooseAndAddIngredientsStepsUntilADrag()
	{
		Open("MivilinShake", RegisterChooseIngredientScenes);
		// Left idle, the choose step starts its hint within 6 s.
		Assert.True(Shakes(6f));
		IngredientObject yogurt = ChooseIngredient("Yogurt");
		Tap(yogurt);
		Engine.Run(6f, 0.1f);
		Assert.IsType<AddIngredientsStepView>(StepView);

		Assert.True(Shakes(6f));
		// A press and a 100 move without release counts as the start of a drag, and after it no
		// hint comes within 6 s.
		Touch(yogurt.transform.position);
		Touch(yogurt.transform.position + new Vector3(0f, 100f, 0f));
		Assert.False(Shakes(6f));
	}

	[Fact]
	public void SmoothieExtrasGoInTheBlenderUntilItIsFull()
	{
		Open("MivilinShake", () =>
		{
			RegisterBlender("Bowl");
			RegisterCuttingScene("IngredientCuttingStepView");
			RegisterAddIngredientsScene("SmoothieDynamicIngredientsStepView");
			// DarkChocolate is only a tray entry with no prefab of its own and is never tapped.
			// Only the two extras below get a poured prefab and a blender layer.
			RegisterTray("SmoothieExtrasTray", "PeanutButter", "Hazelnut", "DarkChocolate");
			foreach (string extra in new[] { "PeanutButter", "Hazelnut" })
			{
				RegisterPouredIngredient(extra);
				RegisterBlenderLayer(extra);
			}
		});
		// The first base is tapped, and the two Next calls below pass the steps up to the extras
		// step.
		Tap(((List<IngredientObject>)Field(StepView, "m_IngredientObjects"))[0]);
		Engine.Run(6f, 0.1f);
		Next();
		Next();
		View view = StepView;
		Bowl blender = (Bowl)Field(view, "m_Bowl");

		foreach (string extra in new[] { "PeanutButter", "Hazelnut" })
		{
			// Checked before each extra, so the step does not move on after the first one alone.
			Assert.DoesNotContain("Flow: GO_TO_BLEND_RECIPE_STEP", Log);
			Tap(TrayItem(extra));
			Engine.Run(2f, 0.1f);
			IngredientObject picked = (IngredientObject)Field(view, "m_SelectedIngredientObject");
			Assert.Equal(extra, picked.IngredientType);
			Drag(picked.transform.position, blender.transform.position);
			Engine.Run(6f, 0.1f);
		}
		Assert.Equal(new Dictionary<string, float> { { "PeanutButter", 1f }, { "Hazelnut", 1f } }, blender.CurrentIngredientsInBowl);
		// Each extra adds one layer to the jar's stack.
		Assert.Equal(2, ((BlenderContentController)blender.BowlContentController).m_BlenderLayerController.Layers.Count);
		Assert.Contains("Flow: GO_TO_BLEND_RECIPE_STEP", Log);
	}

	[Fact]
	public void BlendingLongEnoughWithTheButtonHeldMovesOn()
	{
		Open("MivilinHeadCakePops", () =>
		{
			RegisterBlender("Bowl");
			RegisterBlendScene();
		});
		// Next passes the step before the blend step, and the automatic blender is then chosen
		// from its menu.
		Next();
		ChooseAppliance("CustomAutomaticBlender");
		CustomAutomaticBlender blender = Find<CustomAutomaticBlender>();
		Bowl jar = (Bowl)Field(StepView, "m_Blender");
		Assert.Same(blender.m_BlenderAnchor, jar.transform.parent);
		Assert.Equal(blender.m_CapAnchor.position, blender.m_BlenderCap.transform.position);

		Blend(10);
		// Ten presses end with the blender back in IDLE and no move to the anchors step.
		Engine.Run(1f, 0.1f);
		Assert.Equal(BlenderBase.eState.IDLE, Field(blender, "m_CurrentState"));
		Assert.DoesNotContain("Flow: GO_TO_ADD_TO_ANCHORS_RECIPE_STEP", Log);

		Blend(35);
		// SUCCESS is already set when Blend returns. The flow entry follows within the next 6 s.
		Assert.Equal(BlenderBase.eState.SUCCESS, Field(blender, "m_CurrentState"));
		Engine.Run(6f, 0.1f);
		Assert.Contains("Flow: GO_TO_ADD_TO_ANCHORS_RECIPE_STEP", Log);
	}

	[Fact]
	public void AddToAnchorsPutsTheTappedStickOnThePop()
	{
		Open("MivilinHeadCakePops", () =>
		{
			RegisterBlender("Bowl");
			RegisterBlendScene();
			RegisterAnchorHolder("CakePop", typeof(CakePop), "CakePopStick", 1);
			RegisterAnchorsStep("AddToAnchorsStepView", "CakePopStickTray", "Sticks", null, "PinkStick", "BlueStick");
		});
		Next();
		Blend(45);
		Engine.Run(6f, 0.1f);
		View view = StepView;
		RecipeItemAnchor anchor = Anchors(view)[0];
		// The Next button stays hidden until a stick is on the pop.
		Assert.False(NextShown(view));

		Tap(TrayItem("BlueStick"));
		// The stick placed by the first tap, read before the second tap replaces it.
		GameObject blue = (GameObject)anchor.Item;
		Tap(TrayItem("PinkStick"));
		Engine.Run(1f, 0.1f);
		// Unity's == reports a destroyed object as null, which is why this is compared with ==
		// rather than passed to Assert.Null.
		Assert.True(blue == null);
		Assert.Equal("PinkStick", anchor.ItemId);
		Assert.Same(anchor.transform, ((GameObject)anchor.Item).transform.parent);
		// The step records the id of the stick now on the anchor.
		Assert.Equal("PinkStick", ((AddToAnchorsRecipeStep)RecipeManager.Instance.GetCurrentRecipeStep()).SelectedItem);
		Assert.True(NextShown(view));

		Next();
		Assert.Contains("Flow: GO_TO_FREEZE_RECIPE_STEP", Log);
	}

	[Fact]
	public void AddDynamicIngredientsPoursTheJuicePickedFromTheTray()
	{
		Open("SmurfberryPops", () =>
		{
			// The mold holds three stick anchors and also has a Bowl configured below, so juice
			// can be poured into it.
			GameObject prefab = RegisterAnchorHolder("FruitPopMold", typeof(FruitPopMold), "PopStick", 3);
			prefab.GetComponent<Bowl>().m_DraggingZone = prefab.AddComponent<BoxCollider>();
			prefab.GetComponent<Bowl>().m_AddIngredientAnchor = Child(prefab, "AddIngredientAnchor", 0f, 0.5f, 1f);
			prefab.GetComponent<BowlContentController>().m_BowlContents.Add(Child(prefab, "Content", 0f, 0f, 1f).gameObject.AddComponent<BowlContent>());
			RegisterCuttingScene("FruitPopIngredientCuttingStepView");
			RegisterAddIngredientsScene("AddDynamicIngredientsStepView");
			// OrangeJuice is only a tray entry, and the test pours grape.
			RegisterTray("JuiceTray", "OrangeJuice", "GrapeJuice");
			RegisterPouredIngredient("GrapeJuice");
		});
		// Next passes the cutting step that comes first in this recipe.
		Next();
		View view = StepView;
		Bowl mold = (Bowl)Field(view, "m_Bowl");

		Tap(TrayItem("GrapeJuice"));
		Engine.Run(2f, 0.1f);
		IngredientObject juice = (IngredientObject)Field(view, "m_SelectedIngredientObject");
		Assert.Equal("GrapeJuice", juice.IngredientType);
		Drag(juice.transform.position, mold.transform.position);
		Engine.Run(6f, 0.1f);
		Assert.Equal(new Dictionary<string, float> { { "GrapeJuice", 1f } }, mold.CurrentIngredientsInBowl);
		Assert.Contains("Flow: GO_TO_FREEZE_RUSTIC_RECIPE_STEP", Log);
	}

	[Fact]
	public void AddGlassSwapsTheGlassForTheOneTapped()
	{
		Open("MivilinShake", RegisterShakeToGlass);
		PlayShakeToGlass();
		View view = StepView;
		Assert.IsType<AddGlassStepView>(view);
		RecipeItemAnchor anchor = Anchors(view)[0];
		// The glass step opens with the recipe's smoothie bowl already on its anchor, which is why
		// Next is shown before any tap.
		Assert.Same(RecipeManager.Instance.BowlsInRecipe["SmoothieBowl"], anchor.Item);
		Assert.True(NextShown(view));

		Tap(TrayItem("Glass_2"));
		Engine.Run(1f, 0.1f);
		Assert.Equal("Glass_2", anchor.ItemId);
		// After the swap, the recipe's "SmoothieBowl" entry refers to the newly placed glass.
		Assert.Same(anchor.Item, RecipeManager.Instance.BowlsInRecipe["SmoothieBowl"]);
		Assert.Same(anchor.transform, ((GlassBowl)anchor.Item).transform.parent);

		Next();
		Assert.Contains("Flow: GO_TO_SMOOTHIE_TRANSFER_RECIPE_STEP", Log);
	}

	[Fact]
	public void AddStrawPutsTheTappedStrawInTheGlass()
	{
		Open("MivilinShake", () =>
		{
			RegisterShakeToGlass();
			RegisterAnchorsStep("AddStrawStepView", "StrawTray", "Straws", null, "PinkStraw", "BlueStraw");
			// An empty confetti list gives the maker nothing to spawn.
			Prefab("Confetti/ConfettiMaker", typeof(BoxCollider), typeof(ConfettiMaker)).GetComponent<ConfettiMaker>().m_ConfettiPrefabs = new Confetti[0];
		});
		PlayShakeToGlass();
		// These two Next calls pass the glass step and the transfer step.
		Next();
		Next();
		View view = StepView;
		Assert.IsType<AddStrawStepView>(view);
		RecipeItemAnchor anchor = Anchors(view)[0];
		// The straw anchor sits on the glass itself.
		Assert.Same(RecipeManager.Instance.BowlsInRecipe["SmoothieBowl"].transform, anchor.transform.parent);
		Assert.False(NextShown(view));

		Tap(TrayItem("BlueStraw"));
		Engine.Run(1f, 0.1f);
		Assert.Equal("BlueStraw", anchor.ItemId);
		Assert.Same(anchor.transform, ((GameObject)anchor.Item).transform.parent);
		Assert.True(NextShown(view));

		// The Next button is tapped directly, and RunUntilFlow stops before the payoff view opens.
		Tap((UIButton)Field(view, "m_NextButton"));
		Assert.True(RunUntilFlow("GO_TO_PAYOFF_RECIPE_STEP"));
	}

	[Fact]
	public void AddStickCandyAppleSticksTheAppleAndHidesItsLeaf()
	{
		Open("SmurfettePrincessCake", RegisterPrincessCakeToApple);
		Next();
		Next();
		// The whisk answers the mixing step's appliance menu, and the oven further on answers the
		// baking step's menu.
		ChooseAppliance("WhiskMixingTool");
		Next();
		Next();
		ChooseAppliance("MivilinOven");
		// Five more steps are passed before the stick step.
		for (int step = 0; step < 5; ++step)
		{
			Next();
		}
		View view = StepView;
		Assert.IsType<AddStickCandyAppleStepView>(view);
		CandyApple candyApple = (CandyApple)RecipeManager.Instance.GetDessert("CandyApple");
		RecipeItemAnchor anchor = Anchors(view)[0];
		Assert.True(candyApple.m_AppleLeaf.enabled);
		Assert.False(NextShown(view));

		Tap(TrayItem("GreenStick"));
		Engine.Run(1f, 0.1f);
		Assert.Equal("GreenStick", anchor.ItemId);
		Assert.Same(candyApple.transform, anchor.transform.parent);
		// Placing the stick hides the apple's leaf, and the stick's anchor stays on the apple.
		Assert.False(candyApple.m_AppleLeaf.enabled);
		Assert.True(NextShown(view));

		Next();
		Assert.Contains("Flow: GO_TO_DIPPING_RECIPE_STEP", Log);
	}
}
