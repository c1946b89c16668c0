using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The steps that fill and work the bowl, each played from the start of a recipe as the player
/// does: fruit cut and dropped in, a bowl dragged onto another and tilted to pour, the bellows of the oven
/// and of the freezer tapped, the thermometer held, the pan sliced. Earlier steps of other kinds are passed
/// with Next (or played where the bowl needs their content), with only the prefab parts they need.</summary>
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

	/// <summary>A step view with its Next button (id 100), as Prefabs.RegisterStepViews makes it.</summary>
	private static GameObject StepViewPrefab(Type view)
	{
		GameObject prefab = Prefabs.StepView(view);
		Engine.RegisterPrefab("Views/" + view.Name, prefab);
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

	/// <summary>A tray whose items (ids) sit in a row at y -300 once it is open, from x -300 on.</summary>
	private static void Tray(string name, params string[] items)
	{
		GameObject tray = Prefab("Tray/" + name, typeof(TrayController), typeof(ScrollItemController));
		tray.GetComponent<TrayController>().m_OpenedLocalPosition = new Vector3(0f, -300f, 0f);
		tray.GetComponent<TrayController>().m_ClosedLocalPosition = new Vector3(0f, -600f, 0f);
		tray.GetComponent<ScrollItemController>().m_ItemSpacing = new Vector3(150f, 0f, 0f);
		GameObject list = Child(tray, "List", -300f, 0f, typeof(ScrollData));
		foreach (string id in items)
		{
			GameObject item = Child(list, id, 0f, 0f, typeof(BoxCollider), id.StartsWith("FoodColoring") ? typeof(DraggableScrollDataItem) : typeof(ScrollDataItem));
			item.transform.localScale = new Vector3(90f, 90f, 1f);
			item.GetComponent<ScrollDataItem>().m_ItemId = id;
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
		if (knife.GetComponent<RegularKnife>() != null)
		{
			knife.GetComponent<RegularKnife>().m_ToolObject = Child(knife, "Blade", 0f, 0f, typeof(MeshRenderer)).transform;
		}
	}

	/// <summary>A fruit to cut with two horizontal slices from x -100 to 100 of the fruit, at y 30 and -30,
	/// and the pieces that fall from it.</summary>
	private static void Fruit(string name)
	{
		GameObject fruit = Prefab("IngredientObject/Cuttable/" + name, typeof(SlicingSequence));
		foreach (float y in new float[] { 30f, -30f })
		{
			GameObject section = Child(fruit, "Slice", 0f, y, typeof(SliceSection));
			SliceSection slice = section.GetComponent<SliceSection>();
			slice.m_StartTip = Child(section, "Start", -100f, 0f).transform;
			slice.m_EndTip = Child(section, "End", 100f, 0f).transform;
			slice.m_LineLayer = Child(section, "Line", 0f, 0f, typeof(MeshRenderer)).GetComponent<Renderer>();
			slice.m_DepthTransform = section.transform;
			Set(slice, "m_IsHorizontal", true);
			Child(section, "HintPath", 0f, 0f, typeof(iTweenPath)).GetComponent<iTweenPath>().nodes.AddRange(new Vector3[] { new Vector3(-100f, 0f, 0f), new Vector3(100f, 0f, 0f) });
			fruit.GetComponent<SlicingSequence>().m_SliceSections.Add(slice);
		}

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
		Set(prefab.GetComponent<View>(), "m_SceneSetups", new SceneSetup[] { anchors });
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
	private static BlenderContentController Blending()
	{
		BlenderContentController jar = Bowl("Bowl", typeof(BlenderContentController)).GetComponent<BlenderContentController>();
		jar.m_CrumbsAnimation = Child(jar.gameObject, "Crumbs", 0f, 0f, typeof(Animation)).GetComponent<Animation>();
		jar.m_BlenderLayerController = Child(jar.gameObject, "Layers", 0f, 0f, typeof(BlenderLayerController)).GetComponent<BlenderLayerController>();
		jar.GetComponent<Bowl>().m_AddIngredientAnchor = Child(jar.gameObject, "AddAnchor", 0f, 1f).transform;
		GameObject blender = Prefab("CustomManualBlender", typeof(MeshRenderer), typeof(CustomManualBlender));
		CustomManualBlender blenderBase = blender.GetComponent<CustomManualBlender>();
		blenderBase.m_BlenderAnchor = Child(blender, "JarAnchor", 0f, 100f).transform;
		blenderBase.m_CapAnchor = Child(blender, "CapAnchor", 0f, 200f).transform;
		blenderBase.m_BlenderCap = Child(blender, "Cap", 0f, 250f);
		blenderBase.m_RandomBlendSFX = new AudioClip[0];
		StepViewPrefab(typeof(BlendStepView)).GetComponent<BlendStepView>().m_BlenderBaseAnchor = Child(Resources.Load("Views/BlendStepView") as GameObject, "BaseAnchor", 0f, -100f).transform;
		return jar;
	}

	/// <summary>The cake steps before the bowl transfer, to pass them: the food colouring view's bowl
	/// anchor and tray, the mixing view's anchors and its first tool (a whisk), and the bowls: each can be
	/// stirred (a mixture of three volumes), dragged and poured (a liquid over a two-segment wall).</summary>
	private static void Cake()
	{
		GameObject colouring = StepViewPrefab(typeof(AddFoodColoringStepView));
		colouring.GetComponent<AddFoodColoringStepView>().m_BowlAnchor = Child(colouring, "BowlAnchor", 0f, -100f).transform;
		Tray("FoodColoringTray", "FoodColoringPink", "FoodColoringBlue");

		GameObject mixing = StepViewPrefab(typeof(MixingStepView));
		MixingSceneSetup mixingSetup = Child(mixing, "Setup", 0f, 0f, typeof(MixingSceneSetup)).GetComponent<MixingSceneSetup>();
		mixingSetup.m_BowlAnchor = Child(mixingSetup.gameObject, "BowlAnchor", 0f, -100f).transform;
		mixingSetup.m_MixToolStartAnchor = Child(mixingSetup.gameObject, "ToolAnchor", 350f, 0f).transform;
		mixing.GetComponent<MixingStepView>().m_SceneSetups = new SceneSetup[] { mixingSetup };
		GameObject whisk = Prefab("WhiskMixingTool", typeof(BoxCollider), typeof(TouchableObject), typeof(MeshRenderer), typeof(WhiskMixingTool));
		whisk.transform.localScale = new Vector3(40f, 90f, 1f);
		whisk.GetComponent<MixingTool>().m_TouchableObject = whisk.GetComponent<TouchableObject>();
		whisk.GetComponent<MixingTool>().m_FadingStartAnchor = Child(whisk, "FadeStart", 0f, 0.5f).transform;

		GameObject bowl = Prefab("Bowl", typeof(BoxCollider), typeof(MeshRenderer), typeof(Bowl), typeof(MixingToolController));
		bowl.transform.localScale = new Vector3(90f, 90f, 1f);
		bowl.GetComponent<Bowl>().m_AddIngredientAnchor = Child(bowl, "AddAnchor", 0f, 1f).transform;
		Pourable(bowl);
		ScalableMixture mixture = Child(bowl, "Mixture", 0f, 0f, typeof(ScalableMixture)).GetComponent<ScalableMixture>();
		mixture.m_LiquidVolume = Volume(mixture.gameObject, "Liquid");
		mixture.m_PowderVolume = Volume(mixture.gameObject, "Powder");
		mixture.m_MixedPowderVolume = Volume(mixture.gameObject, "MixedPowder");
		Set(mixture, "m_TransferAnchor", Child(bowl, "TransferAnchor", -1.5f, 1.5f).transform);
		bowl.GetComponent<BowlContentController>().m_BowlContents.Add(mixture);
		Pouring(bowl);
	}

	/// <summary>The liquid a bowl pours with (tilted by its clips), over a wall of two segments from the
	/// bowl's bottom to its right rim; it shows the whole bowl when full.</summary>
	private static DynamicLiquidMixture Pouring(GameObject bowl)
	{
		DynamicLiquidMixture pouring = Child(bowl, "Pouring", 0f, 0f, typeof(DynamicLiquidMixture)).GetComponent<DynamicLiquidMixture>();
		pouring.m_RotationComponent = bowl.transform;
		pouring.m_RefPath = Path(pouring.gameObject, "Wall", new Vector2(0.5f, 0.5f), new Vector2(0.4f, -0.4f), new Vector2(0f, -0.5f));
		pouring.m_FacingPath = Path(pouring.gameObject, "FacingWall", new Vector2(-0.5f, 0.5f), new Vector2(-0.4f, -0.4f), new Vector2(0f, -0.5f));
		pouring.m_LiquidTopObject = Child(pouring.gameObject, "Top", 0f, 0f);
		pouring.m_LiquidTopAsset = Child(pouring.m_LiquidTopObject, "TopSprite", 0f, 0f, typeof(MeshRenderer), typeof(BudgeSprite)).GetComponent<BudgeSprite>();
		pouring.m_LiquidAsset = Child(pouring.gameObject, "Liquid", 0f, 0f, typeof(MeshRenderer), typeof(BudgeSprite)).GetComponent<BudgeSprite>();
		pouring.m_PouringAnimation = Child(bowl, "Tilting", 0f, 0f, typeof(Animation)).GetComponent<Animation>();
		pouring.m_PouringInAnimation = "in";
		pouring.m_PouringOutAnimation = "out";
		pouring.m_PouringTilt = Child(bowl, "Tilt", 0f, 0f, typeof(PouringTilt)).GetComponent<PouringTilt>();
		pouring.m_FullRatio = 1f;
		TiltClips clips = pouring.m_PouringAnimation.gameObject.AddComponent<TiltClips>();
		clips.m_Animation = pouring.m_PouringAnimation;
		clips.m_Bowl = bowl.transform;
		return pouring;
	}

	/// <summary>Makes a bowl prefab draggable to another bowl and able to pour in it.</summary>
	private static void Pourable(GameObject bowl)
	{
		BoxCollider zone = bowl.GetComponent<BoxCollider>() != null ? bowl.GetComponent<BoxCollider>() : bowl.AddComponent<BoxCollider>();
		TouchableObject touchable = bowl.AddComponent<TouchableObject>();
		Set(touchable, "m_IsActive", false);
		bowl.AddComponent<BowlTransferController>().m_TouchableObject = touchable;
		bowl.GetComponent<Bowl>().m_DraggingZone = zone;
	}

	private static Volume Volume(GameObject mixture, string name)
	{
		Volume volume = Child(mixture, name, 0f, 0f, typeof(Volume)).GetComponent<Volume>();
		volume.m_Volume = Child(volume.gameObject, name + "Visual", 0f, 0f, typeof(MeshRenderer)).transform;
		return volume;
	}

	private static EdgeCollider2D Path(GameObject parent, string name, params Vector2[] points)
	{
		EdgeCollider2D path = Child(parent, name, 0f, 0f, typeof(EdgeCollider2D)).GetComponent<EdgeCollider2D>();
		Set(path, "m_Points", points);
		return path;
	}

	/// <summary>The add-ingredients view with its ingredients in a row at y -250 and the bowl above, and
	/// the ingredients, each dropped in the bowl when dragged onto it.</summary>
	private static void Ingredients(params string[] names)
	{
		GameObject view = StepViewPrefab(typeof(AddIngredientsStepView));
		AddIngredientsSceneSetup setup = Child(view, "Setup", 0f, 0f, typeof(AddIngredientsSceneSetup)).GetComponent<AddIngredientsSceneSetup>();
		setup.m_IngredientAnchor = Child(setup.gameObject, "IngredientAnchor", 0f, -250f).transform;
		setup.m_IngredientPositioner = Child(setup.gameObject, "Positioner", 0f, 0f, typeof(IngredientPositioner)).GetComponent<IngredientPositioner>();
		setup.m_BowlAnchor = Child(setup.gameObject, "BowlAnchor", 0f, 100f).transform;
		setup.m_BowlAnchor.localScale = new Vector3(90f, 90f, 1f);
		Set(view.GetComponent<View>(), "m_SceneSetups", new SceneSetup[] { setup });
		foreach (string name in names)
		{
			GameObject ingredient = Prefabs.Ingredient(name);
			ingredient.AddComponent<MeshRenderer>();
			ingredient.AddComponent<Animation>();
			ingredient.AddComponent<GenericDropIngredientAnimation>();
		}
	}

	/// <summary>Drags each ingredient of the open add-ingredients step into its bowl.</summary>
	private static void AddAll()
	{
		View view = StepView;
		Bowl bowl = (Bowl)Field(view, "m_Bowl");
		foreach (IngredientObject ingredient in new List<IngredientObject>((List<IngredientObject>)Field(view, "m_IngredientObjects")))
		{
			Drag(ingredient.transform.position, bowl.transform.position);
			Engine.Run(4f, 0.1f);
		}
	}

	/// <summary>The shake from its start to its pour: the blender jar pours its liquid, the glass of the
	/// glass step receives it; the base is chosen and dragged in the blender, the next steps passed with
	/// Next (the cut fruit, the extras, the blend with the first base, the glass).</summary>
	private void OpenShakeAtTransfer()
	{
		Open("MivilinShake", () =>
		{
			ApplianceButtons();
			Ingredients("Milk", "Yogurt", "OrangeJuice", "AppleJuice");
			CuttingView(typeof(IngredientCuttingStepView));
			Tray("FruitTray", "Banana");
			Tray("SmoothieExtrasTray", "Honey", "Flax");
			GameObject jar = Blending().gameObject;
			jar.GetComponent<BowlContentController>().m_BowlContents.Clear();
			jar.GetComponent<BowlContentController>().m_BowlContents.Add(Pouring(jar));
			Pourable(jar);
			jar.GetComponent<Bowl>().m_Shadow = Child(jar, "Shadow", 0f, -0.5f, typeof(MeshRenderer), typeof(Shadow)).GetComponent<Shadow>();
			Child(jar, "Container", 0f, 0f, typeof(MeshRenderer), typeof(WorldSpaceMask));
			GameObject glassView = StepViewPrefab(typeof(AddGlassStepView));
			Set(Child(glassView, "GlassAnchor", 150f, -100f, typeof(RecipeItemAnchor)).GetComponent<RecipeItemAnchor>(), "m_AnchorType", "Glass");
			Tray("GlassTray", "Glass_1", "Glass_2");
			GameObject glass = Bowl("GlassBowl", typeof(GlassBowl));
			glass.AddComponent<BoxCollider>();
			glass.AddComponent<BowlTransferController>();
			Set(glass.GetComponent<BowlContentController>().m_BowlContents[0], "m_TransferAnchor", Child(glass, "TransferAnchor", -1.5f, 1.5f).transform);
			TransferView(typeof(SmoothieTransferStepView));
		});
		TapAt(0f, 0f);
		Engine.Run(3f, 0.1f);
		AddAll();
		Next();
		Next();
		TapAt(-100f, 0f);
		Next();
		Next();
		Engine.Run(1f, 0.1f);
	}

	/// <summary>The princess cake from its start to its bowl transfer: the batter added, a colour picked and
	/// the batter mixed with the whisk (passed with Next).</summary>
	private void OpenCakeAtTransfer(Action prefabs)
	{
		Open("SmurfettePrincessCake", () =>
		{
			ApplianceButtons();
			Cake();
			Ingredients("Flour", "Sugar", "Egg", "Butter", "Vanilla");
			prefabs();
		});
		AddAll();
		Next();
		TapAt(-300f, -300f);
		Next();
		TapAt(-100f, 0f);
		Next();
	}

	/// <summary>The transfer view: its pour button, the source bowl's anchor at (-250, -100) and the
	/// destination's at (150, -100).</summary>
	private static void TransferView(Type view)
	{
		GameObject prefab = StepViewPrefab(view);
		view.GetField("m_TransferButton").SetValue(prefab.GetComponent<View>(), Child(prefab, "Pour", 450f, 0f, typeof(BoxCollider), typeof(UIButton)).GetComponent<UIButton>());
		BowlTransferSceneSetup setup = Child(prefab, "Setup", 0f, 0f, typeof(BowlTransferSceneSetup)).GetComponent<BowlTransferSceneSetup>();
		setup.m_BowlFromAnchor = Child(setup.gameObject, "FromAnchor", -250f, -100f).transform;
		setup.m_BowlToAnchor = Child(setup.gameObject, "ToAnchor", 150f, -100f).transform;
		setup.m_BowlFromAnchor.localScale = setup.m_BowlToAnchor.localScale = new Vector3(90f, 90f, 1f);
		Set(prefab.GetComponent<View>(), "m_SceneSetups", new SceneSetup[] { setup });
	}

	/// <summary>The clips of a bowl's tilt as authored: "in" turns the bowl to 90 degrees over its length,
	/// "out" turns it back (the engine stand-in plays clips as time only).</summary>
	public class TiltClips : MonoBehaviour
	{
		public Animation m_Animation;
		public Transform m_Bowl;

		private void Update()
		{
			foreach (string clip in new string[] { "in", "out" })
			{
				if (m_Animation.IsPlaying(clip))
				{
					float share = m_Animation[clip].time / m_Animation[clip].length;
					m_Bowl.localEulerAngles = new Vector3(0f, 0f, 90f * (clip == "in" ? share : 1f - share));
				}
			}
		}
	}

	/// <summary>The pan of squares: its slicing sequence of one vertical then one horizontal slice across
	/// it, each with the knife's insertion point above its start.</summary>
	private static void Pan()
	{
		GameObject pan = Prefab("CrispySquaresPan", typeof(MeshRenderer), typeof(CrispySquaresPan));
		GameObject sequence = Child(pan, "Slicing", 0f, 0f, typeof(PanSlicingSequence));
		sequence.GetComponent<PanSlicingSequence>().m_VerticalDessert = Child(pan, "CutDown", 0f, 0f, typeof(MeshRenderer));
		sequence.GetComponent<PanSlicingSequence>().m_HorizontalDessert = Child(pan, "CutAcross", 0f, 0f, typeof(MeshRenderer));
		foreach (bool horizontal in new bool[] { false, true })
		{
			GameObject section = Child(sequence, horizontal ? "Across" : "Down", 0f, 0f, typeof(PanSliceSection));
			PanSliceSection slice = section.GetComponent<PanSliceSection>();
			Vector3 start = horizontal ? new Vector3(-150f, 0f, 0f) : new Vector3(0f, 150f, 0f);
			slice.m_StartTip = Child(section, "Start", start.x, start.y).transform;
			slice.m_EndTip = Child(section, "End", -start.x, -start.y).transform;
			slice.m_InsertionAnchor = Child(section, "Insertion", start.x, start.y + 100f).transform;
			slice.m_LineLayer = Child(section, "Line", 0f, 0f, typeof(MeshRenderer)).GetComponent<Renderer>();
			slice.m_DepthTransform = section.transform;
			Set(slice, "m_IsHorizontal", horizontal);
			Child(section, "HintPath", 0f, 0f, typeof(iTweenPath)).GetComponent<iTweenPath>().nodes.AddRange(new Vector3[] { start, -start });
			sequence.GetComponent<PanSlicingSequence>().m_SliceSections.Add(slice);
		}
		GameObject view = StepViewPrefab(typeof(SlicingStepView));
		view.GetComponent<SlicingStepView>().m_DessertAnchor = Child(view, "DessertAnchor", 0f, 0f).transform;
		view.GetComponent<SlicingStepView>().m_ToolAnchor = Child(view, "ToolAnchor", 350f, 0f).transform;
	}

	/// <summary>Taps the bellows of the open oven step as fast as the player can to bring the heat in the
	/// OK zone, then every half second to hold it there.</summary>
	private static void Bellows(UIButton bellows)
	{
		for (int i = 0; i < 14; i++)
		{
			Tap(bellows);
			Engine.Run(i < 11 ? 0f : 0.3f, 0.1f);
		}
	}
	#endregion

	#region Player
	/// <summary>OpenRecipe with the test's prefabs, the first step given 2 s to open.</summary>
	private void Open(string recipe, Action prefabs)
	{
		OpenRecipe(recipe, prefabs, 2f);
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

	/// <summary>Runs until the flow is given the action, and no further (the next view is not opened).</summary>
	private bool RunUntilFlow(string action)
	{
		for (int i = 0; i < 100 && !Log.Contains("Flow: " + action); i++)
		{
			Engine.Step(0.1f);
		}
		return Log.Contains("Flow: " + action);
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

		TapAt(-300f, -300f);
		TapAt(100f, 0f);
		Assert.Contains("Flow: CLOSE", Log);
		Engine.Run(1f, 0.1f);
		FruitPopMold mold = (FruitPopMold)RecipeManager.Instance.BowlsInRecipe["FruitPopMold"];
		Drag(new Vector3(-100f, 130f, 0f), new Vector3(150f, 130f, 0f));
		Engine.Run(2f, 0.1f);
		Assert.Empty(mold.FruitLayers);
		Drag(new Vector3(-100f, 70f, 0f), new Vector3(150f, 70f, 0f));
		Engine.Run(4f, 0.1f);

		Assert.Equal(new List<string> { "Strawberry" }, mold.FruitLayers);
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

		Bellows(freezing.SelectedOven.m_Tool);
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
		Assert.True(RunUntilFlow("GO_TO_MIVILIN_DIPPING_RECIPE_STEP"));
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
		Bowl blender = (Bowl)RecipeManager.Instance.BowlsInRecipe["Blender"];
		Drag(new Vector3(-100f, 130f, 0f), new Vector3(150f, 130f, 0f));
		Engine.Run(2f, 0.1f);
		Assert.Empty(blender.CurrentIngredientsInBowl);
		Drag(new Vector3(-100f, 70f, 0f), new Vector3(150f, 70f, 0f));
		Engine.Run(5f, 0.1f);

		Assert.Equal(1f, blender.CurrentIngredientsInBowl["Banana"]);
		Assert.True(((UIButton)Field(StepView, "m_NextButton")).gameObject.activeSelf);
		Next();
		Assert.Contains("Flow: GO_TO_SMOOTHIE_DYNAMIC_INGREDIENTS_RECIPE_STEP", Log);
	}

	[Fact]
	public void BowlTransferPoursTheBatterInThePanWhenTheBowlIsTilted()
	{
		OpenCakeAtTransfer(() => TransferView(typeof(BowlTransferStepView)));
		Bowl bowl = (Bowl)RecipeManager.Instance.BowlsInRecipe["MixingBowl"];
		Bowl pan = (Bowl)RecipeManager.Instance.BowlsInRecipe["CakePan"];
		Assert.IsType<BowlTransferStepView>(StepView);
		Assert.Empty(pan.CurrentIngredientsInBowl);

		Drag(bowl.transform.position, pan.transform.position);
		Engine.Run(2f, 0.1f);
		Assert.Empty(pan.CurrentIngredientsInBowl);
		Engine.Acceleration = new Vector3(-0.6f, 0f, 0f);
		Engine.Run(2f, 0.1f);

		Assert.Equal(new Dictionary<string, float> { { "Flour", 2f }, { "Sugar", 1f }, { "Egg", 2f }, { "Butter", 1f }, { "Vanilla", 1f } }, pan.CurrentIngredientsInBowl);
		Assert.Empty(bowl.CurrentIngredientsInBowl);
		Engine.Run(4f, 0.1f);
		Assert.Contains("Flow: GO_TO_BAKE_RECIPE_STEP", Log);
	}

	[Fact]
	public void BakeBakesThePanOnceTheBellowsHoldTheOkZone()
	{
		OpenCakeAtTransfer(() =>
		{
			TransferView(typeof(BowlTransferStepView));
			Oven(typeof(MivilinOven));
		});
		Next();
		BakeStepView baking = (BakeStepView)StepView;
		TapAt(-100f, 0f);
		Assert.IsType<MivilinOven>(baking.SelectedOven);
		Assert.Same(baking.SelectedOven.m_DessertAnchor, RecipeManager.Instance.BowlsInRecipe["CakePan"].transform.parent);

		Bellows(baking.SelectedOven.m_Tool);
		Assert.DoesNotContain("Flow: GO_TO_SLICING_RECIPE_STEP", Log);
		Engine.Run(3f, 0.1f);
		Assert.Contains("Flow: GO_TO_SLICING_RECIPE_STEP", Log);
	}

	[Fact]
	public void BakeOverheatedByTheBellowsExplodesAndTurnsTheSmokeFullyToTheFailureColour()
	{
		OpenCakeAtTransfer(() =>
		{
			TransferView(typeof(BowlTransferStepView));
			Oven(typeof(MivilinOven));
			MivilinOven prefab = ((GameObject)Resources.Load(Prefabs.GAME_SCENE + "MivilinOven")).GetComponent<MivilinOven>();
			prefab.m_FailureExplosionAnimation = Child(prefab.gameObject, "Explosion", 0f, 0f, typeof(MeshRenderer), typeof(LandanoAnimatedSprite)).GetComponent<LandanoAnimatedSprite>();
			prefab.m_FailureSmokeColor = new Color(1f, 0f, 0f, 1f);
			prefab.m_OvenSmoke.m_SmokeCenterAnchor = prefab.m_OvenSmoke.transform;
			prefab.m_OvenSmoke.m_Smokes.Add(Child(prefab.m_OvenSmoke.gameObject, "Puff", 0f, 0f, typeof(MeshRenderer), typeof(BudgeSprite)).GetComponent<BudgeSprite>());
		});
		Next();
		TapAt(-100f, 0f);
		Oven oven = ((BakeStepView)StepView).SelectedOven;
		Vector2 bellows = new Vector2(oven.m_Tool.transform.position.x + 512f, oven.m_Tool.transform.position.y + 384f);
		for (int i = 0; i < 40; i++)
		{
			Engine.SetTouch(bellows, i % 2 == 0);
			Engine.Step(0.02f);
		}
		Engine.Run(1.5f, 0.1f);
		Color smoke = oven.m_OvenSmoke.m_Smokes[0].renderer.material.color;
		Assert.Equal(new[] { 1f, 0f, 0f }, new[] { smoke.r, smoke.g, smoke.b });
		Assert.DoesNotContain("Flow: GO_TO_SLICING_RECIPE_STEP", Log);
	}

	[Fact]
	public void SlicingCutsThePanAlongEachSliceWithTheKnife()
	{
		OpenCakeAtTransfer(() =>
		{
			TransferView(typeof(BowlTransferStepView));
			Oven(typeof(MivilinOven));
			Pan();
			Knife(typeof(RegularKnife));
		});
		Next();
		TapAt(-100f, 0f);
		Next();
		Assert.IsType<SlicingStepView>(StepView);
		Dessert pan = RecipeManager.Instance.GetDessert("CakeSheet");
		CuttingTool knife = (CuttingTool)Field(StepView, "m_CuttingTool");
		Assert.Equal(new Vector3(0f, 150f, 0f), knife.transform.position);

		Drag(knife.transform.position, new Vector3(0f, -250f, 0f));
		Engine.Run(3f, 0.1f);
		Assert.False(pan.transform.Find("CutDown").gameObject.activeSelf);
		Assert.True(pan.transform.Find("CutAcross").gameObject.activeSelf);
		Assert.Equal(new Vector3(-150f, 0f, 0f), knife.transform.position);
		Assert.DoesNotContain("Flow: GO_TO_ASSEMBLING_RECIPE_STEP", Log);

		Drag(knife.transform.position, new Vector3(250f, 0f, 0f));
		Assert.True(RunUntilFlow("GO_TO_ASSEMBLING_RECIPE_STEP"));
	}

	[Fact]
	public void SmoothieTransferPoursTheShakeInTheGlassWhenTheBlenderIsTilted()
	{
		OpenShakeAtTransfer();
		Assert.IsType<SmoothieTransferStepView>(StepView);
		Bowl blender = (Bowl)RecipeManager.Instance.BowlsInRecipe["Blender"];
		Bowl glass = (Bowl)RecipeManager.Instance.BowlsInRecipe["SmoothieBowl"];
		Renderer container = blender.transform.Find("Container").GetComponent<Renderer>();
		Assert.Equal("Landano Studios/Liquid Clip Height", container.material.shader.name);
		Assert.False(container.enabled);

		Drag(blender.transform.position, glass.transform.position);
		Engine.Run(2f, 0.1f);
		Engine.Acceleration = new Vector3(-0.6f, 0f, 0f);
		Engine.Run(2f, 0.1f);
		Assert.Equal(new Dictionary<string, float> { { "Milk", 1f } }, glass.CurrentIngredientsInBowl);
		Assert.True(RunUntilFlow("GO_TO_ADD_STRAW_RECIPE_STEP"));
	}
}
