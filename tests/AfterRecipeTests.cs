/*
 * Plays recipes through the game's flow on the host engine and checks what follows a recipe: the
 * payoff, the final card, the album, sharing and low-end devices. The static builders make each
 * prefab the game loads and author its inspector references by reflection, then register it with
 * the host. Play must register these prefabs before StartGame, and PlayTo then drives the open
 * step view until the wanted one opens. The tests read what the game left behind: views' states
 * and texts, files under the persistent data path, and the Log lines. Registered prefabs and the
 * SystemInfo statics are shared state, so the low-end test restores SystemInfo itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security;
using UnityEngine;
using Xunit;

/// <summary>The end of a recipe and what follows it, played through the flow: the payoff's photo and special order,
/// the final recipe card and the album, sharing, telemetry and low-end devices.</summary>
public class AfterRecipeTests : GameTest
{
	#region prefabs
	/// <summary>Authors a component's inspector references as the editor would: each empty public field of a component
	/// type gets a child holding that component (a touchable one with its collider; its own fields authored in turn),
	/// a GameObject field a child, a list of transforms four anchors in a row, any other list or array none.</summary>
	private static void Author(Component target, int depth = 2)
	{
		foreach (FieldInfo field in target.GetType().GetFields())
		{
			// Static fields, and fields that already hold an engine object, are left alone, so
			// references set by Item or AuthorFinalView before authoring are kept.
			if (field.IsStatic || field.GetValue(target) is UnityEngine.Object)
			{
				continue;
			}
			// Tested before the general list case, which would otherwise give this field an empty
			// list. A non-null List<Transform> is replaced too, because a list is not an engine
			// object.
			if (field.FieldType == typeof(List<Transform>))
			{
				List<Transform> anchors = new List<Transform>();
				for (int i = 0; i < 4; i++)
				{
					// With i from 0 to 3 the anchors sit at x = -300, -100, 100 and 300 under the
					// target.
					anchors.Add(Part(field.Name + i, target.transform, -300f + 200f * i, 0f).transform);
				}
				field.SetValue(target, anchors);
			}
			else if (field.GetValue(target) == null && (field.FieldType.IsArray || (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))))
			{
				// Only null collections are filled: an array gets length 0 and a list a new empty
				// instance, and a collection that is already set is kept.
				field.SetValue(target, field.FieldType.IsArray ? Array.CreateInstance(field.FieldType.GetElementType(), 0) : Activator.CreateInstance(field.FieldType));
			}
			else if (field.FieldType == typeof(GameObject))
			{
				field.SetValue(target, Part(field.Name, target.transform, 0f, 0f));
			}
			else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && !field.FieldType.ContainsGenericParameters)
			{
				// A field whose type implements ITouchable gets its part from Touchable, any other
				// component type a bare Part.
				GameObject part = typeof(ITouchable).IsAssignableFrom(field.FieldType) ? Touchable(field.Name, target.transform, 0f, 0f) : Part(field.Name, target.transform, 0f, 0f);
				// A GameObject always has a Transform, so a Transform field takes the part's own
				// transform rather than adding a second one.
				Component added = field.FieldType == typeof(Transform) ? part.transform : part.AddComponent(field.FieldType);
				field.SetValue(target, added);
				// Depth bounds the recursion: Item authors with depth 2, so a created component is
				// authored once with depth 1, and the components that pass creates are left
				// unauthored. Transforms are skipped.
				if (depth > 1 && added != part.transform)
				{
					Author(added, depth - 1);
				}
			}
		}
	}

	private static GameObject Part(string name, Transform parent, float x, float y, params Type[] components)
	{
		GameObject part = new GameObject(name, components);
		// The parent is set before localPosition, so x and y are relative to the parent.
		part.transform.parent = parent;
		part.transform.localPosition = new Vector3(x, y, 0f);
		return part;
	}

	/// <summary>A recipe item's prefab, seen (a renderer) with a shadow; a bowl has a dragging zone; a bowl with a
	/// transfer controller and an ingredient are dragged by their own touchable.</summary>
	private static GameObject Item(string name, params Type[] components)
	{
		return Item(null, name, components);
	}

	private static GameObject Item(Action<GameObject> edit, string name, params Type[] components)
	{
		// Every item is seen, through its MeshRenderer, even when none of the given types adds a
		// renderer.
		GameObject prefab = new GameObject(name, typeof(MeshRenderer));
		prefab.SetActive(false);
		foreach (Type type in components)
		{
			prefab.AddComponent(type);
		}
		// The type-specific wiring below looks components up with GetComponent, so it runs only
		// after all the given types have been added.
		RecipeItem item = prefab.GetComponent<RecipeItem>();
		if (item != null)
		{
			// Set before the authoring loop, so Author sees an engine object in m_Shadow and
			// leaves it alone; the same holds for the dragging zone and the touchable references
			// below.
			item.m_Shadow = Part("Shadow", prefab.transform, 0f, 0f, typeof(MeshRenderer), typeof(Shadow)).GetComponent<Shadow>();
		}
		Bowl bowl = prefab.GetComponent<Bowl>();
		if (bowl != null)
		{
			bowl.m_DraggingZone = Part("DraggingZone", prefab.transform, 0f, 0f, typeof(BoxCollider)).GetComponent<BoxCollider>();
			bowl.m_DraggingZone.transform.localScale = new Vector3(200f, 200f, 1f);
		}
		if (prefab.GetComponent<BowlTransferController>() != null)
		{
			prefab.GetComponent<BowlTransferController>().m_TouchableObject = prefab.GetComponent<TouchableObject>();
		}
		if (prefab.GetComponent<IngredientObject>() != null)
		{
			prefab.GetComponent<IngredientObject>().m_TouchableObject = prefab.GetComponent<TouchableObject>();
			// Ingredients are scaled to 90 by 90 units.
			prefab.transform.localScale = new Vector3(90f, 90f, 1f);
		}
		// Every component is authored, including the Transform and the MeshRenderer, whose public
		// fields then go through the same rules.
		foreach (Component component in prefab.GetComponents<Component>())
		{
			Author(component);
		}
		if (edit != null)
		{
			// The edit runs after authoring, so it can use authored references, such as the
			// blender's m_CrumbsAnimation in RegisterRecipeItems.
			edit(prefab);
		}
		// Resources.Load looks in the host's prefabs first, so a load of this path can return this
		// prefab instead of a blank placeholder.
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + name, prefab);
		return prefab;
	}

	/// <summary>A spot of the given type where a step puts a recipe item.</summary>
	private static void Anchor(Transform parent, string type)
	{
		// For the type "Glass" this is a child named "GlassAnchor" at the parent's origin.
		RecipeItemAnchor anchor = Part(type + "Anchor", parent, 0f, 0f, typeof(RecipeItemAnchor)).GetComponent<RecipeItemAnchor>();
		Set(anchor, "m_AnchorType", type);
	}

	/// <summary>A confetti maker over the screen, with one confetti piece and one colour.</summary>
	private static ConfettiMaker Confetti(Transform parent)
	{
		GameObject maker = new GameObject("ConfettiMaker");
		// A maker with no parent stays inactive, so the registered copy used as a template does
		// not run. One made for a payoff view is active under it.
		maker.SetActive(parent != null);
		maker.transform.parent = parent;
		maker.transform.localScale = new Vector3(1024f, 768f, 1f);
		ConfettiMaker confetti = maker.AddComponent<ConfettiMaker>();
		GameObject piece = Part("Confetti", maker.transform, 0f, 0f, typeof(MeshRenderer), typeof(Confetti));
		// The piece's scale undoes the maker's, so 1024 × 10 / 1024 gives a piece 10 units wide
		// and 768 × 10 / 768 gives it 10 units high.
		piece.transform.localScale = new Vector3(10f / 1024f, 10f / 768f, 1f);
		// The piece is kept inactive as the template the maker copies.
		piece.SetActive(false);
		confetti.m_ConfettiPrefabs = new Confetti[] { piece.GetComponent<Confetti>() };
		confetti.m_RandomColors = new Color[] { new Color(1f, 0f, 0f, 1f) };
		return confetti;
	}

	/// <summary>The final card's parts: title and list texts, the dessert's screenshot and the buttons along the bottom
	/// (exit 0, Facebook 1, save 2, parent page 3, e-mail 4, back 0); the kid version's voice-over.</summary>
	private static void AuthorFinalView(View view)
	{
		Type type = view.GetType();
		// Each of the three title texts is a collider-bounded text whose TextMesh is on a child,
		// filled by field name through reflection.
		foreach (string text in new[] { "m_TitleText", "m_IngredientsTitleText", "m_InstructionsTitleText" })
		{
			BoundedText bounded = Part(text, view.transform, 0f, 0f, typeof(BoxCollider), typeof(BoundedText)).GetComponent<BoundedText>();
			bounded.m_TextMesh = Part("Text", bounded.transform, 0f, 0f, typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
			type.GetField(text).SetValue(view, bounded);
		}
		// The card below the title, 2048 high: its height is what the card's render frames.
		Part("Card", ((Component)type.GetField("m_TitleText").GetValue(view)).transform, 0f, -1024f, typeof(MeshRenderer)).transform.localScale = new Vector3(600f, 2048f, 1f);
		// Both list texts get this one word prefab, 20 units per glyph scale, and it is also
		// registered under "Prefabs/Word".
		GameObject word = new GameObject("Word", typeof(TextMesh), typeof(MeshRenderer));
		word.transform.localScale = new Vector3(20f, 20f, 1f);
		Engine.RegisterPrefab("Prefabs/Word", word);
		foreach (string list in new[] { "m_IngredientListText", "m_InstructionsListText" })
		{
			// Ingredients sit at y = 100 and instructions at y = -100, both at x = -200.
			TextArea text = Part(list, view.transform, -200f, list == "m_IngredientListText" ? 100f : -100f, typeof(SharingTextArea)).GetComponent<TextArea>();
			Part("Bounds", text.transform, 0f, 0f, typeof(MeshRenderer)).transform.localScale = new Vector3(400f, 400f, 1f);
			foreach (string field in new[] { "m_NormalTextPrefab", "m_BoldTextPrefab", "m_TextBounds" })
			{
				FieldInfo info = typeof(TextArea).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
				// The SharingTextArea object has no renderer of its own, so GetComponentInChildren
				// finds the 400 by 400 "Bounds" child just made. The normal and bold prefabs are
				// the same word object.
				info.SetValue(text, field == "m_TextBounds" ? (object)text.GetComponentInChildren<Renderer>() : word);
			}
			type.GetField(list).SetValue(view, text);
		}
		GameObject screenshot = Part("Screenshot", view.transform, 200f, 100f);
		type.GetField("m_RecipeScreenshotContainer").SetValue(view, screenshot);
		type.GetField("m_RecipeScreenshot").SetValue(view, Part("Photo", screenshot.transform, 0f, 0f, typeof(MeshRenderer)).GetComponent<Renderer>());
		type.GetField("m_LineHeight").SetValue(view, 40f);
		string[] buttons = { "m_ExitButton", "m_FacebookButton", "m_SaveButton", "m_ParentCornerButton", "m_EmailButton", "m_BackButton" };
		for (int i = 0; i < buttons.Length; i++)
		{
			// Buttons run along y = -250 from x = -400 in steps of 160: -400, -240, -80, 80, 240
			// and 400.
			UIButton button = Touchable(buttons[i], view.transform, -400f + 160f * i, -250f, typeof(UIButton)).GetComponent<UIButton>();
			// i % 5 gives ids 0 to 4 in order, and the sixth button, back, wraps round to id 0
			// like exit.
			button.m_UIButtonID = i % 5;
			type.GetField(buttons[i]).SetValue(view, button);
		}
		// Only views that declare the kid voice-over field get its clip name.
		if (type.GetField("m_KidsVersionVOsPath") != null)
		{
			type.GetField("m_KidsVersionVOsPath").SetValue(view, new List<string> { "SBAKERY_Instruction_Album" });
		}
	}

	/// <summary>Each step view of the flow file as Prefabs.RegisterStepViews makes it (its Next button id 100), with a
	/// scene setup of the kind the view reads and its inspector's references authored.</summary>
	private static void RegisterStepViews()
	{
		Mono.Xml.SecurityParser parser = new Mono.Xml.SecurityParser();
		parser.LoadXml(File.ReadAllText(Path.Combine(Engine.ResourcesPath, "XML/Flow.xml")));
		foreach (SecurityElement element in parser.ToXml().Children)
		{
			// The class name is resolved in the game's own assembly. Elements with no class
			// attribute, a class not found there, or a view without an m_NextButton field are
			// skipped.
			Type type = element.Attribute("class") == null ? null : typeof(FlowManager).Assembly.GetType(element.Attribute("class"));
			if (type == null || type.GetField("m_NextButton") == null)
			{
				continue;
			}
			GameObject prefab = Prefabs.StepView(type);
			View view = prefab.GetComponent<View>();
			// The non-public CustomSceneSetup property's declared type decides which SceneSetup
			// component each setup gets.
			PropertyInfo setupProperty = type.GetProperty("CustomSceneSetup", BindingFlags.Instance | BindingFlags.NonPublic);
			if (setupProperty != null)
			{
				// One setup for each scene setup index a recipe gives (the gel steps use 3 and 4).
				SceneSetup[] setups = new SceneSetup[5];
				for (int i = 0; i < setups.Length; i++)
				{
					setups[i] = (SceneSetup)Part("Setup" + i, prefab.transform, 0f, 0f, setupProperty.PropertyType).GetComponent<SceneSetup>();
					Author(setups[i]);
					// Moves the authored bowl anchor to world x = 200, away from the origin where
					// the other authored parts sit.
					if (setups[i] is AddIngredientsSceneSetup)
					{
						((AddIngredientsSceneSetup)setups[i]).m_BowlAnchor.position = new Vector3(200f, 0f, 0f);
					}
				}
				type.GetField("m_SceneSetups").SetValue(view, setups);
			}
			// Step-view-specific parts are added before Author(view), so the authoring loop keeps
			// them.
			if (view is AddGlassStepView)
			{
				Anchor(prefab.transform, "Glass");
			}
			if (view is PayoffStepView)
			{
				((PayoffStepView)view).m_ConfettiMaker = Confetti(prefab.transform);
			}
			// A view with an e-mail render camera field is treated as a final card.
			if (type.GetField("m_EmailRenderCamera") != null)
			{
				AuthorFinalView(view);
			}
			Author(view);
			// Registered as "Views/" plus the class name, for example "Views/PayoffStepView".
			Engine.RegisterPrefab("Views/" + type.Name, prefab);
		}
	}

	/// <summary>The recipe items of the shake and the head cake pops and what the end of a recipe shows: the step
	/// views, the catalogue's ingredients (each poured by its animation), the blender and the glass, the appliance
	/// menu's buttons, the manual blender and the dipping spoon, the cake pops, the confetti, the special order's
	/// card, the photo-library popup.</summary>
	private static void RegisterRecipeItems()
	{
		// Step views are registered first, ahead of the items they use.
		RegisterStepViews();
		Mono.Xml.SecurityParser parser = new Mono.Xml.SecurityParser();
		parser.LoadXml(File.ReadAllText(Path.Combine(Engine.ResourcesPath, "XML/Recipes/Ingredients.xml")));
		foreach (SecurityElement element in parser.ToXml().Children)
		{
			// One touchable ingredient per entry of the catalogue, named by its "name" attribute,
			// each with a "Pour" child carrying the drop animation.
			Item(ingredient => Part("Pour", ingredient.transform, 0f, 0f, typeof(Animation), typeof(GenericDropIngredientAnimation)), element.Attribute("name"), typeof(BoxCollider), typeof(TouchableObject), typeof(IngredientObject));
		}
		Item(blender =>
		{
			CakePopsBlenderContentController content = blender.GetComponent<CakePopsBlenderContentController>();
			content.m_BlendingStartAnimationName = "BlendStart";
			content.m_BlendingEndAnimationName = "BlendEnd";
			// Builds the chain ROOT, ROOT_child and nul_cuillere under the authored crumbs
			// animation's object.
			Part("nul_cuillere", Part("ROOT_child", Part("ROOT", content.m_CrumbsAnimation.transform, 0f, 0f).transform, 0f, 0f).transform, 0f, 0f);
			// m_BowlContents is a list Author leaves empty, so the blender gets exactly this one
			// content.
			content.m_BowlContents.Add(Part("Content", blender.transform, 0f, 0f, typeof(BowlContent)).GetComponent<BowlContent>());
		}, "Bowl", typeof(BoxCollider), typeof(TouchableObject), typeof(CakePopsBlenderContentController), typeof(BowlTransferController), typeof(Bowl));
		Item(glass => Anchor(glass.transform, "Straw"), "GlassBowl", typeof(BoxCollider), typeof(TouchableObject), typeof(BowlTransferController), typeof(GlassBowl));
		foreach (string button in new[] { "ApplianceButton", "ApplianceButtonEnhanced" })
		{
			// Both appliance buttons share one builder and differ only in their registered name.
			Item(prefab => prefab.transform.localScale = new Vector3(90f, 90f, 1f), button, typeof(BoxCollider), typeof(ApplianceButton));
		}
		Item("CustomManualBlender", typeof(CustomManualBlender));
		Item("CakePopSmallSpoon", typeof(BoxCollider), typeof(TouchableObject), typeof(CakePopDippingController), typeof(DippingTool));
		Item("CakePop", typeof(BoxCollider), typeof(TouchableObject), typeof(CakePopDippingController), typeof(CakePop));
		Item(zoom =>
		{
			foreach (string part in new[] { "m_LeftEar", "m_RightEar", "m_Nose" })
			{
				Part(part + "Target", zoom.transform, 0f, 0f);
			}
		}, "CakePopZoomIn", typeof(BoxCollider), typeof(TouchableObject), typeof(CakePopZoomIn));
		Item("CakePopForPlacing", typeof(BoxCollider), typeof(TouchableObject), typeof(CakePopForPlacing));
		Item("CakePopBouquet", typeof(BoxCollider), typeof(TouchableObject), typeof(CakePopBouquet));
		Item("SpecialOrderItem", typeof(SpecialOrderItem));
		// Made with no parent, so this registered maker stays inactive.
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + "Confetti/ConfettiMaker", Confetti(null).gameObject);
		GameObject popup = new GameObject("PhotoLibraryPopup", typeof(PhotoLibraryPopup));
		// The popup's only UIButton is its close button, which the sharing test finds with
		// GetComponentInChildren.
		Touchable("Close", popup.transform, 300f, 200f, typeof(UIButton));
		Engine.RegisterPrefab("Views/PhotoLibraryPopup", popup);
	}
	#endregion

	#region playing
	/// <summary>Starts the game with the recipe items registered and loads the recipe as the main menu does.</summary>
	private void Play(string recipe)
	{
		// Prefabs have to be registered before StartGame, so that what the game loads at start
		// finds them.
		RegisterRecipeItems();
		StartGame();
		RecipeManager.Instance.LoadRecipe(recipe);
		Engine.Run(3f, 0.1f);
	}

	/// <summary>Plays the recipe up to the given step's view, open: the player picks the orange juice, pours each
	/// ingredient into the bowl and picks the first appliance offered; the other steps are passed with Next().</summary>
	private static void PlayTo(Type stepView)
	{
		// Each pass handles one step view, then waits for the next, until a view of the asked type
		// is current.
		while (!stepView.IsInstanceOfType(StepView))
		{
			View view = StepView;
			// Waits at most 100 steps of 0.1 for the view to leave CLOSED and OPENING.
			for (int i = 0; i < 100 && (view.State == View.eStateId.CLOSED || view.State == View.eStateId.OPENING); i++)
			{
				Engine.Step(0.1f);
			}
			Engine.Run(1f, 0.1f);
			// Whatever the step, the first appliance button offered is tapped.
			ApplianceButton appliance = Find<ApplianceButton>();
			if (appliance != null)
			{
				Tap(appliance);
				Engine.Run(3f, 0.1f);
			}
			if (view is ChooseIngredientStepView)
			{
				foreach (IngredientObject ingredient in UnityEngine.Object.FindObjectsOfType(typeof(IngredientObject)))
				{
					// Only the orange juice is picked, so the shake's card lists orange juice.
					if (ingredient.RecipeIngredient.IngredientType == "OrangeJuice")
					{
						Tap(ingredient.GetComponentInChildren<UIButton>());
					}
				}
			}
			else if (view is AddIngredientsStepView)
			{
				// The bowl is found through the index the current step gives with an empty name.
				Bowl bowl = (Bowl)RecipeManager.Instance.BowlsInRecipe[RecipeManager.Instance.GetCurrentRecipeStep().RecipeStepBowl(string.Empty)];
				foreach (IngredientObject ingredient in UnityEngine.Object.FindObjectsOfType(typeof(IngredientObject)))
				{
					Vector3 from = ingredient.transform.position;
					// Five touches at fractions 0, 0.25, 0.5, 0.75 and 1 of the way drag the
					// ingredient onto the zone, and the touch passed false at the end lets it go
					// there.
					for (int i = 0; i <= 4; i++)
					{
						Touch(from + (bowl.m_DraggingZone.transform.position - from) * (i / 4f));
					}
					Touch(bowl.m_DraggingZone.transform.position, false);
					Engine.Run(3f, 0.1f);
				}
			}
			else
			{
				Next();
			}
			// Waits at most 100 steps for another view to replace this one. The assert then names
			// the stuck view instead of looping for ever.
			for (int i = 0; i < 100 && (StepView == null || StepView == view); i++)
			{
				Engine.Step(0.1f);
			}
			Assert.True(StepView != null && view != StepView, view.GetType().Name + " did not move on");
		}
		// After the loop the asked view is current, and this waits for it to finish opening.
		for (int i = 0; i < 100 && (StepView.State == View.eStateId.CLOSED || StepView.State == View.eStateId.OPENING); i++)
		{
			Engine.Step(0.1f);
		}
	}
	#endregion

	#region reading, the album
	/// <summary>The special order of the given name.</summary>
	private static SpecialOrder Order(string name)
	{
		foreach (SpecialOrder order in SpecialOrderManager.Instance.SpecialOrders)
		{
			if (order.OrderName == name)
			{
				return order;
			}
		}
		// Null when no order has that name.
		return null;
	}

	/// <summary>The words of a text as the player reads them, in order.</summary>
	private static string Words(Component text)
	{
		List<string> words = new List<string>();
		// Each word is its own TextMesh, so joining the children in order with spaces gives the
		// text as read.
		foreach (TextMesh mesh in text.GetComponentsInChildren<TextMesh>())
		{
			words.Add(mesh.text);
		}
		return string.Join(" ", words);
	}

	/// <summary>Opens the first card of the album as the album does: the card read back from its file, the dessert's
	/// photo, the kid or parent version.</summary>
	private static CustomFinalStepView OpenAlbumCard(string version, Texture2D photo)
	{
		// Reads the first card the album saved, GalleryItem_0.xml, as a fresh CompletedRecipeData.
		CompletedRecipeData card = new CompletedRecipeData(Path.Combine(Application.persistentDataPath, "Gallery", "GalleryItem_0.xml"));
		// The version key picks the kid or parent card, and the photo is handed over as is.
		FlowManager.Instance.TriggerAction("GO_TO_CUSTOM_FINAL_RECIPE_STEP", new Dictionary<string, object> { { "recipe", card }, { "dessertPhoto", photo }, { "GalleryVersionKey", version } });
		Engine.Run(3f, 0.1f);
		return Find<CustomFinalStepView>();
	}

	/// <summary>Plays the shake and leaves it from its card, its last step: the recipe ends, the main menu is open
	/// and the card is in the album.</summary>
	private void PlayShakeAndLeave()
	{
		Play("MivilinShake");
		PlayTo(typeof(FinalStepView));
		Tap(((FinalStepView)StepView).m_ExitButton);
		Engine.Run(3f, 0.1f);
		Assert.Equal(View.eStateId.OPENED, Find<MainMenuView>().State);
		// Leaving the card ends the recipe: it clears the recipe and its desserts and reopens the
		// main menu.
		Assert.Null(RecipeManager.Instance.Recipe);
		Assert.Empty(RecipeManager.Instance.DessertsInRecipe);
	}
	#endregion

	[Fact]
	public void PayoffPhotographsTheDessertAndCompletesTheOrderWhoseRequestsWereMet()
	{
		Play("MivilinShake");
		PlayTo(typeof(PayoffStepView));
		Assert.Equal("Brainy's Order", Find<SpecialOrderItem>().m_OrderName.m_TextMesh.text);
		// The star shows because the order's requests were met.
		Assert.True(Find<SpecialOrderItem>().m_Star.activeSelf);
		Assert.Equal(512, RecipeManager.Instance.DessertPhoto.width);
		byte[] png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "SpecialOrders", "MivilinShake0.PNG"));
		Assert.Equal(new byte[] { 137, 80, 78, 71, 2, 0, 2, 0 }, new[] { png[0], png[1], png[2], png[3], png[18], png[19], png[22], png[23] });
		Assert.True(Order("MivilinShake0").IsCompleted);
		// Completing the first order unlocks the second, and both changes are written to save.xml.
		Assert.False(Order("MivilinShake1").IsLocked);
		string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.xml"));
		Assert.Contains("SPECIAL_ORDER_COMPLETED_MivilinShake0", saved);
		Assert.Contains("SPECIAL_ORDER_LOCKED_MivilinShake1", saved);
		Assert.Contains("Telemetry: InGameRecipe_SmurfberryShake_OrderCompleted = MivilinShake0", Log);
		Assert.Contains("Telemetry: InGameRecipe_SmurfberryShake_Stars = 1", Log);

		// Ten more seconds on the payoff let the flow move on by itself.
		Engine.Run(10f, 0.1f);
		Assert.Contains("Flow: GO_TO_DRINK_RECIPE_STEP", Log);
	}

	[Fact]
	public void FinalCardShowsWhatThePlayerMadeAndIsSavedToTheAlbum()
	{
		Play("MivilinShake");
		PlayTo(typeof(FinalStepView));
		Engine.Run(1f, 0.1f);
		FinalStepView card = (FinalStepView)StepView;

		Assert.Equal("Smurf Shake", card.m_TitleText.m_TextMesh.text);
		Assert.Contains("• orange juice", Words(card.m_IngredientListText));
		Assert.StartsWith("1. Pour the orange juice into the blender. 2.", Words(card.m_InstructionsListText));
		Assert.Contains("6. Put a straw in the glass and drink!", Words(card.m_InstructionsListText));
		// On the default machine the card renders 1024 high; the low-end test expects 512.
		Assert.Equal(1024, RecipeManager.Instance.RecipePhoto.height);
		Assert.True(card.m_ExitButton.gameObject.activeSelf);
		// The card played through the recipe shows exit but not Facebook.
		Assert.False(card.m_FacebookButton.gameObject.activeSelf);
		Assert.True(PausePanelController.Instance.IsHidden());

		string album = Path.Combine(Application.persistentDataPath, "Gallery");
		Assert.True(File.Exists(Path.Combine(album, "GalleryItem_0.png")));
		CompletedRecipeData saved = new CompletedRecipeData(Path.Combine(album, "GalleryItem_0.xml"));
		Assert.Equal("Smurf Shake", saved.RecipeTitle);
		// The saved instructions keep the @ marks that the card shows without them.
		Assert.StartsWith("1. Pour the @orange @juice into the blender.", saved.Instructions);
		Assert.Equal("brainy", saved.SpecialOrderFriend);
	}

	[Fact]
	public void AlbumCardOpensInKidAndParentVersions()
	{
		PlayShakeAndLeave();
		Texture2D photo = new Texture2D(512, 512, TextureFormat.RGB24, false);
		CustomFinalStepView card = OpenAlbumCard("KidGalleryVersion", photo);
		Assert.Equal(View.eStateId.OPENED, card.State);
		Assert.Equal("Smurf Shake", card.m_TitleText.m_TextMesh.text);
		Assert.StartsWith("1. Pour the orange juice into the blender.", Words(card.m_InstructionsListText));
		// The card shows the very texture passed in, not a copy.
		Assert.Same(photo, card.m_RecipeScreenshot.material.mainTexture);
		Assert.True(card.m_BackButton.gameObject.activeSelf);
		// The kid version shows only the back button; the voice-over clip comes from
		// m_KidsVersionVOsPath, set in AuthorFinalView.
		Assert.False(card.m_FacebookButton.gameObject.activeSelf || card.m_EmailButton.gameObject.activeSelf || card.m_SaveButton.gameObject.activeSelf || card.m_ParentCornerButton.gameObject.activeSelf);
		Assert.Equal("SBAKERY_Instruction_Album", ((AudioSource)Field(AudioManager.Instance, "m_VOSource")).clip.name);

		Tap(card.m_BackButton);
		Engine.Run(3f, 0.1f);
		Assert.Equal(View.eStateId.OPENED, Find<MainMenuView>().State);
		card = OpenAlbumCard("ParentGalleryVersion", photo);
		// The parent version shows the sharing buttons but not the parent corner.
		Assert.True(card.m_FacebookButton.gameObject.activeSelf && card.m_EmailButton.gameObject.activeSelf && card.m_SaveButton.gameObject.activeSelf);
		Assert.False(card.m_ParentCornerButton.gameObject.activeSelf);
	}

	[Fact]
	public void SharingTheAlbumCardReportsEachResult()
	{
		PlayShakeAndLeave();
		CustomFinalStepView card = OpenAlbumCard("ParentGalleryVersion", new Texture2D(512, 512, TextureFormat.RGB24, false));

		Tap(card.m_FacebookButton);
		Assert.Contains("Telemetry: Album_Picture_Facebook_Tap", Log);
		Assert.Contains("Sharing: posted recipe.png (511x1024) with SHARING_FACEBOOK_TEXT and SHARING_FACEBOOK_URL", Log);
		Tap(card.m_EmailButton);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Sharing", "recipe.png")));
		// E-mail writes the shared image to Sharing/recipe.png and leaves the card open.
		Assert.Equal(View.eStateId.OPENED, card.State);

		Tap(card.m_SaveButton);
		Assert.Contains("Telemetry: Album_Picture_Device_Tap", Log);
		Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "PhotoLibrary")));
		Engine.Run(1f, 0.1f);
		PhotoLibraryPopup popup = Find<PhotoLibraryPopup>();
		// While the photo-library popup is up the card loses focus, and closing the popup gives it
		// back.
		Assert.Equal(View.eStateId.FOCUS_LOST, card.State);
		Tap(popup.GetComponentInChildren<UIButton>());
		Engine.Run(1f, 0.1f);
		Assert.Null(Find<PhotoLibraryPopup>());
		Assert.Equal(View.eStateId.OPENED, card.State);
	}

	[Fact]
	public void CustomFinalCardShowsWhatThePlayerMadeAndSendsTheCompletion()
	{
		Play("MivilinHeadCakePops");
		PlayTo(typeof(CustomFinalStepView));
		Engine.Run(1f, 0.1f);
		CustomFinalStepView card = (CustomFinalStepView)StepView;

		Assert.Equal("Smurf Head Cake Pops", card.m_TitleText.m_TextMesh.text);
		Assert.StartsWith("• cake crumbs, frosting • candy melts", Words(card.m_IngredientListText));
		Assert.StartsWith("1. Put the cake crumbs, frosting in the blender. 2. Blend", Words(card.m_InstructionsListText));
		Assert.Contains("9. Shake some sprinkles on top.", Words(card.m_InstructionsListText));
		Assert.Equal("Smurf Head Cake Pops", new CompletedRecipeData(Path.Combine(Application.persistentDataPath, "Gallery", "GalleryItem_0.xml")).RecipeTitle);
		Assert.Contains("Telemetry: InGameRecipe_MivilinHeadCakePops_Ingredients = • @cake @crumbs, @frosting", Log);
		Assert.Contains("Telemetry: InGameRecipe_MivilinHeadCakePops_Complete", Log);
	}

	[Fact]
	public void FruitPopCardListsTheFruitOfBothLayersAndLeavesTheirQuantitiesAsCut()
	{
		// The mold is not among the items Play registers, so it is registered here before Play
		// starts the game.
		Item("FruitPopMold", typeof(BoxCollider), typeof(TouchableObject), typeof(FruitPopMold));
		Play("SmurfberryPops");
		Recipe recipe = RecipeManager.Instance.Recipe;
		FruitPopIngredientCuttingRecipeStep first = (FruitPopIngredientCuttingRecipeStep)recipe.GetRecipeStep("FruitPopIngredientCutting1");
		FruitPopIngredientCuttingRecipeStep second = (FruitPopIngredientCuttingRecipeStep)recipe.GetRecipeStep("FruitPopIngredientCutting2");
		// One strawberry is added in each cutting step, one per layer.
		first.AddIngredientsForStep("Strawberry", 1f, BakingEnums.eIngredientUnit.UNIT);
		second.AddIngredientsForStep("Strawberry", 1f, BakingEnums.eIngredientUnit.UNIT);
		// The step index is set two before the end, so Next() moves to the last step and its card.
		Set(RecipeManager.Instance, "m_CurrentRecipeStepIndex", recipe.NbRecipeSteps - 2);
		Next();
		Engine.Run(1f, 0.1f);

		Assert.StartsWith("• strawberries • ", Words(((CustomFinalStepView)StepView).m_IngredientListText));
		Assert.Contains("Telemetry: InGameRecipe_SmurfberryIcePops_Complete", Log);
		// Each step keeps its own quantity of 1; listing the fruit does not merge them.
		Assert.Equal(1f, first.AddedIngredients["Strawberry"].Quantity);
		Assert.Equal(1f, second.AddedIngredients["Strawberry"].Quantity);
	}

	[Fact]
	public void LowEndDeviceDrawsTheGelFaceSmallerAndRendersTheCardSmaller()
	{
		// A low-end model with 512 MB of memory is set before the game starts.
		SystemInfo.DeviceModel = "iPhone3,1";
		SystemInfo.SystemMemorySize = 512;
		try
		{
			Play("MivilinHeadCakePops");
			PlayTo(typeof(MivilinGelStepView));
			// On this device the gel face's scale is 2.4, checked to 3 decimal places.
			Assert.Equal(2.4f, RecipeManager.Instance.DessertsInRecipe["CakePopZoomIn"].transform.localScale.x, 3);
			PlayTo(typeof(CustomFinalStepView));
			Engine.Run(1f, 0.1f);
			// The card renders 512 high here, against 1024 on the default machine.
			Assert.Equal(512, RecipeManager.Instance.RecipePhoto.height);
		}
		finally
		{
			// SystemInfo's fields are static and shared by every test, so the defaults are
			// restored even when an assert fails.
			SystemInfo.DeviceModel = "PC";
			SystemInfo.SystemMemorySize = 4096;
		}
	}
}
