using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The steps that fill and work the bowl: each recipe is loaded from the start, moved to the step,
/// and the step is played through the engine stand-in with the prefabs it needs.</summary>
public class StepsBowlWorkTests : GameTest
{
	#region Prefabs
	/// <summary>An inactive prefab under a Resources path (under Prefabs/GameScene/ unless it starts with
	/// Views/), holding the components.</summary>
	private static GameObject Prefab(string path, params Type[] components)
	{
		GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		prefab.SetActive(false);
		foreach (Type type in components)
		{
			prefab.AddComponent(type);
		}
		Engine.RegisterPrefab(path.StartsWith("Views/") ? path : Prefabs.GAME_SCENE + path, prefab);
		return prefab;
	}

	/// <summary>A child of a prefab at a local position, holding the components.</summary>
	private static GameObject Child(GameObject parent, string name, float x, float y, params Type[] components)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = new Vector3(x, y, 0f);
		foreach (Type type in components)
		{
			child.AddComponent(type);
		}
		return child;
	}

	private static void Set(object target, string field, object value)
	{
		Type type = target.GetType();
		while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
		{
			type = type.BaseType;
		}
		type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>A step view with its Next button (id 100), as Prefabs.RegisterStepViews makes it.</summary>
	private static GameObject StepViewPrefab(Type view)
	{
		GameObject prefab = Prefab("Views/" + view.Name, view);
		GameObject next = Child(prefab, "Next", 450f, -330f, typeof(BoxCollider), typeof(UIButton));
		next.transform.localScale = new Vector3(90f, 90f, 1f);
		next.GetComponent<UIButton>().m_UIButtonID = 100;
		view.GetField("m_NextButton").SetValue(prefab.GetComponent<View>(), next.GetComponent<UIButton>());
		return prefab;
	}

	/// <summary>A bowl with one content part whose bottom is its position.</summary>
	private static GameObject Bowl(string name, Type type)
	{
		GameObject bowl = Prefab(name, type, typeof(MeshRenderer));
		bowl.transform.localScale = new Vector3(90f, 90f, 1f);
		GameObject content = Child(bowl, "Content", 0f, 0f, typeof(BowlContent));
		bowl.GetComponent<BowlContentController>().m_BowlContents.Add(content.GetComponent<BowlContent>());
		return bowl;
	}

	/// <summary>A tray whose items (ids) sit in a row at y -300 once it is open.</summary>
	private static void Tray(string name, params string[] items)
	{
		GameObject tray = Prefab("Tray/" + name, typeof(TrayController));
		tray.GetComponent<TrayController>().m_OpenedLocalPosition = new Vector3(0f, -300f, 0f);
		tray.GetComponent<TrayController>().m_ClosedLocalPosition = new Vector3(0f, -600f, 0f);
		for (int i = 0; i < items.Length; i++)
		{
			GameObject item = Child(tray, items[i], -300f + 150f * i, 0f, typeof(BoxCollider), typeof(ItemContainer));
			item.transform.localScale = new Vector3(90f, 90f, 1f);
			item.GetComponent<ItemContainer>().m_ItemId = items[i];
		}
	}

	/// <summary>The appliance menu's buttons: the first appliance at x -100, the next ones at 100.</summary>
	private static void ApplianceButtons()
	{
		foreach (string name in new string[] { "ApplianceButton", "ApplianceButtonEnhanced" })
		{
			Prefab(name, typeof(BoxCollider), typeof(ApplianceButton)).transform.localScale = new Vector3(90f, 90f, 1f);
		}
	}

	/// <summary>A knife held by its touchable.</summary>
	private static void Knife(Type type)
	{
		GameObject knife = Prefab(type.Name, typeof(BoxCollider), typeof(TouchableObject), type);
		knife.transform.localScale = new Vector3(90f, 90f, 1f);
		knife.GetComponent<CuttingTool>().m_TouchableObject = knife.GetComponent<TouchableObject>();
	}

	/// <summary>A fruit to cut with one horizontal slice from x -100 to 100 of the fruit, and the pieces that
	/// fall from it.</summary>
	private static void Fruit(string name)
	{
		GameObject fruit = Prefab("IngredientObject/Cuttable/" + name, typeof(SlicingSequence));
		GameObject section = Child(fruit, "Slice", 0f, 0f, typeof(SliceSection));
		SliceSection slice = section.GetComponent<SliceSection>();
		slice.m_StartTip = Child(section, "Start", -100f, 0f).transform;
		slice.m_EndTip = Child(section, "End", 100f, 0f).transform;
		slice.m_LineLayer = Child(section, "Line", 0f, 0f, typeof(MeshRenderer)).GetComponent<Renderer>();
		slice.m_DepthTransform = section.transform;
		Set(slice, "m_IsHorizontal", true);
		Child(section, "HintPath", 0f, 0f, typeof(iTweenPath)).GetComponent<iTweenPath>().nodes.AddRange(new Vector3[] { new Vector3(-100f, 0f, 0f), new Vector3(100f, 0f, 0f) });
		fruit.GetComponent<SlicingSequence>().m_SliceSections.Add(slice);

		GameObject pieces = Prefab("IngredientObject/Droppable/" + name, typeof(DroppableIngredient));
		pieces.GetComponent<DroppableIngredient>().m_ParticleSystems = new List<ParticleSystem> { Child(pieces, "Pieces", 0f, 0f, typeof(ParticleSystem)).GetComponent<ParticleSystem>() };
	}

	/// <summary>The cutting step's view with its board, bowl, tool and fruit anchors.</summary>
	private static void CuttingView(Type view)
	{
		GameObject prefab = StepViewPrefab(view);
		GameObject setup = Child(prefab, "Setup", 0f, 0f, typeof(IngredientCuttingSceneSetup));
		IngredientCuttingSceneSetup anchors = setup.GetComponent<IngredientCuttingSceneSetup>();
		anchors.m_CuttingBoard = Child(setup, "Board", 0f, 0f, typeof(MeshRenderer), typeof(RecipeItem)).GetComponent<RecipeItem>();
		anchors.m_BowlAnchor = Child(setup, "BowlAnchor", 0f, -100f).transform;
		anchors.m_CuttingBoardAnchor = Child(setup, "BoardAnchor", 0f, 0f).transform;
		anchors.m_ToolAnchor = Child(setup, "ToolAnchor", 300f, 0f).transform;
		anchors.m_IngredientAnchor = Child(setup, "FruitAnchor", 0f, 100f).transform;
		prefab.GetComponent<View>().GetType().GetField("m_SceneSetups").SetValue(prefab.GetComponent<View>(), new SceneSetup[] { anchors });
	}

	/// <summary>An oven or bellows freezer: its bellows button at (0, -200), its meter and dessert anchor.</summary>
	private static void Oven(Type type)
	{
		GameObject oven = Prefab(type.Name, type);
		Oven bellows = oven.GetComponent<Oven>();
		bellows.m_Tool = Child(oven, "Bellows", 0f, -200f, typeof(BoxCollider), typeof(UIButton)).GetComponent<UIButton>();
		bellows.m_Tool.transform.localScale = new Vector3(90f, 90f, 1f);
		bellows.m_BellowAnimation = Child(oven, "BellowsAnimation", 0f, 0f, typeof(Animation)).GetComponent<Animation>();
		bellows.m_MeterBottom = Child(oven, "MeterBottom", 300f, -100f).transform;
		bellows.m_MeterTop = Child(oven, "MeterTop", 300f, 100f).transform;
		bellows.m_FrontRenderer = Child(oven, "Meter", 300f, 0f, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		bellows.m_DessertAnchor = Child(oven, "DessertAnchor", 0f, 50f).transform;
		bellows.m_BurstParticleSystem = Child(oven, "Fire", 0f, -100f, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		bellows.m_OvenSmoke = Child(oven, "Smoke", 0f, 150f, typeof(OvenSmoke)).GetComponent<OvenSmoke>();
		if (type.GetField("m_AnimationToHide") != null)
		{
			type.GetField("m_AnimationToHide").SetValue(bellows, new GameObject[0]);
		}
	}

	/// <summary>The blend step's prefabs, to pass it: the blender jar, the first base of the menu and the
	/// view's base anchor.</summary>
	private static void Blending()
	{
		BlenderContentController jar = Bowl("Bowl", typeof(BlenderContentController)).GetComponent<BlenderContentController>();
		jar.m_CrumbsAnimation = Child(jar.gameObject, "Crumbs", 0f, 0f, typeof(Animation)).GetComponent<Animation>();
		jar.m_BlenderLayerController = Child(jar.gameObject, "Layers", 0f, 0f, typeof(BlenderLayerController)).GetComponent<BlenderLayerController>();
		GameObject blender = Prefab("CustomManualBlender", typeof(MeshRenderer), typeof(CustomManualBlender));
		CustomManualBlender blenderBase = blender.GetComponent<CustomManualBlender>();
		blenderBase.m_BlenderAnchor = Child(blender, "JarAnchor", 0f, 100f).transform;
		blenderBase.m_CapAnchor = Child(blender, "CapAnchor", 0f, 200f).transform;
		blenderBase.m_BlenderCap = Child(blender, "Cap", 0f, 250f);
		blenderBase.m_RandomBlendSFX = new AudioClip[0];
		StepViewPrefab(typeof(BlendStepView)).GetComponent<BlendStepView>().m_BlenderBaseAnchor = Child(Resources.Load("Views/BlendStepView") as GameObject, "BaseAnchor", 0f, -100f).transform;
	}
	#endregion

	#region Player
	/// <summary>Starts the game with the step views, the catalogue and the given prefabs, and loads the
	/// recipe: its first step opens.</summary>
	private void Open(string recipe, Action prefabs)
	{
		Prefabs.RegisterStepViews();
		Prefabs.RegisterIngredients();
		prefabs();
		StartGame();
		RecipeManager.Instance.LoadRecipe(recipe);
		Engine.Run(2f, 0.1f);
	}

	private static void TapAt(float x, float y)
	{
		Touch(new Vector3(x, y, 0f));
		Touch(new Vector3(x, y, 0f), false);
		Engine.Run(1f, 0.1f);
	}

	/// <summary>A drag from one world point to another in steps of a tenth, then the release.</summary>
	private static void Drag(Vector3 from, Vector3 to)
	{
		for (int i = 0; i <= 10; i++)
		{
			Touch(Vector3.Lerp(from, to, i / 10f));
		}
		Touch(to, false);
	}
	#endregion

	[Fact]
	public void FruitPopCuttingDropsTheCutFruitInTheMoldThenOffersNext()
	{
		Open("SmurfberryPops", () =>
		{
			CuttingView(typeof(FruitPopIngredientCuttingStepView));
			Bowl("FruitPopMold", typeof(FruitPopMold));
			Tray("FruitTray", "Strawberry", "Banana");
			ApplianceButtons();
			Knife(typeof(FineKnife));
			Fruit("Strawberry");
		});
		Assert.IsType<FruitPopIngredientCuttingStepView>(StepView);

		System.IO.File.WriteAllText("/tmp/s8b0.log", StepView.State + " " + Field(StepView, "m_CurrentState") + " tray " + ((Component)Field(StepView, "m_TrayController")).transform.position+ " " + Field(StepView, "m_StepState"));
		TapAt(-300f, -300f);
		TapAt(100f, 0f);
		System.IO.File.WriteAllText("/tmp/s8b.log", Log);
		Assert.Contains("Flow: CLOSE", Log);
		Engine.Run(1f, 0.1f);
		Drag(new Vector3(-100f, 100f, 0f), new Vector3(150f, 100f, 0f));
		Engine.Run(4f, 0.1f);

		FruitPopMold mold = (FruitPopMold)RecipeManager.Instance.BowlsInRecipe["FruitPopMold"];
		Assert.Equal(new List<string> { "Strawberry" }, mold.FruitLayers);
		System.IO.File.WriteAllText("/tmp/s8b0.log", "" + Field(StepView, "m_CurrentState"));
		Assert.True(((UIButton)Field(StepView, "m_NextButton")).gameObject.activeSelf);
		Next();
		Assert.Contains("Flow: GO_TO_ADD_DYNAMIC_INGREDIENTS_RECIPE_STEP", Log);
	}

	[Fact]
	public void FreezeRusticFreezesTheMoldOnceTheBellowsHoldTheOkZone()
	{
		Open("SmurfberryPops", () =>
		{
			CuttingView(typeof(FruitPopIngredientCuttingStepView));
			Bowl("FruitPopMold", typeof(FruitPopMold));
			Tray("FruitTray", "Strawberry");
			Tray("JuiceTray", "OrangeJuice");
			ApplianceButtons();
			Oven(typeof(MivilinFreezerRustic));
			GameObject view = StepViewPrefab(typeof(FreezeRusticStepView));
			view.GetComponent<FreezeRusticStepView>().m_RecipeStepListener = view.AddComponent<FreezeStepListener>();
		});
		Next();
		Next();
		FreezeRusticStepView freezing = (FreezeRusticStepView)StepView;
		TapAt(-100f, 0f);
		Assert.IsType<MivilinFreezerRustic>(freezing.SelectedOven);

		for (int i = 0; i < 14; i++)
		{
			Tap(freezing.SelectedOven.m_Tool);
			Engine.Run(i < 11 ? 0f : 0.3f, 0.1f);
		}
		Assert.DoesNotContain("Flow: GO_TO_ADD_TO_ANCHORS_RECIPE_STEP", Log);
		Engine.Run(3f, 0.1f);
		Assert.Contains("Telemetry: InGameRecipe_SmurfberryIcePops_Step6_BellowsAction", Log);
		Assert.Contains("Flow: GO_TO_ADD_TO_ANCHORS_RECIPE_STEP", Log);
	}

	[Fact]
	public void FreezeSucceedsWhenTheThermometerIsReleasedInTheOkBand()
	{
		AudioClip success = new AudioClip();
		Open("MivilinHeadCakePops", () =>
		{
			ApplianceButtons();
			Blending();
			GameObject freezer = Prefab("Freezer", typeof(Freezer));
			Freezer cold = freezer.GetComponent<Freezer>();
			cold.m_Thermometer = Child(freezer, "Thermometer", 0f, -200f, typeof(BoxCollider), typeof(UIButton)).GetComponent<UIButton>();
			cold.m_Thermometer.transform.localScale = new Vector3(90f, 90f, 1f);
			cold.m_Bottom = Child(freezer, "Bottom", 300f, -100f).transform;
			cold.m_Top = Child(freezer, "Top", 300f, 100f).transform;
			cold.m_FrontRenderer = Child(freezer, "Meter", 300f, 0f, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			cold.m_MiniCheckmark_On = Child(freezer, "Checkmark", 300f, 150f, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			cold.m_DessertAnchor = Child(freezer, "DessertAnchor", 0f, 50f).transform;
			GameObject view = StepViewPrefab(typeof(FreezeStepView));
			FreezeStepListener listener = view.AddComponent<FreezeStepListener>();
			listener.m_SuccessClip = success;
			view.GetComponent<FreezeStepView>().m_RecipeStepListener = listener;
		});
		Next();
		TapAt(-100f, 0f);
		Next();
		Next();
		FreezeStepView freezing = (FreezeStepView)StepView;
		TapAt(-100f, 0f);
		Assert.IsType<Freezer>(freezing.SelectedFreezer);
		Assert.Same(RecipeManager.Instance.GetDessert("CakePop").transform.parent, freezing.SelectedFreezer.m_DessertAnchor);

		Touch(freezing.SelectedFreezer.m_Thermometer.transform.position);
		Engine.Run(2.4f, 0.1f);
		Touch(freezing.SelectedFreezer.m_Thermometer.transform.position, false);
		for (int i = 0; i < 50 && !Log.Contains("Flow: GO_TO_MIVILIN_DIPPING_RECIPE_STEP"); i++)
		{
			Engine.Step(0.1f);
		}
		Assert.Contains("Flow: GO_TO_MIVILIN_DIPPING_RECIPE_STEP", Log);
		Assert.True(AudioManager.Instance.IsSFXPlaying(success));
	}

	[Fact]
	public void IngredientCuttingDropsTheCutFruitInTheBlenderThenOffersNext()
	{
		Open("MivilinShake", () =>
		{
			CuttingView(typeof(IngredientCuttingStepView));
			Bowl("Bowl", typeof(Bowl));
			Tray("FruitTray", "Banana");
			ApplianceButtons();
			Knife(typeof(FineKnife));
			Fruit("Banana");
		});
		TapAt(0f, 0f);
		Next();
		Assert.IsType<IngredientCuttingStepView>(StepView);

		TapAt(-300f, -300f);
		TapAt(100f, 0f);
		Engine.Run(1f, 0.1f);
		Drag(new Vector3(-100f, 100f, 0f), new Vector3(150f, 100f, 0f));
		Engine.Run(5f, 0.1f);

		Bowl blender = (Bowl)RecipeManager.Instance.BowlsInRecipe["Blender"];
		Assert.Equal(1f, blender.CurrentIngredientsInBowl["Banana"]);
		Assert.True(((UIButton)Field(StepView, "m_NextButton")).gameObject.activeSelf);
		Next();
		Assert.Contains("Flow: GO_TO_SMOOTHIE_DYNAMIC_INGREDIENTS_RECIPE_STEP", Log);
	}
}
