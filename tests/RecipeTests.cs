/*
 * Runs the game from its start through the main menu, recipe loading and special orders, with the
 * menu, card and order-book prefabs built in code. Cards and buttons are colliders tapped at their
 * world positions, and a second of frames follows each tap so the flow can move on. Saved order
 * progress is checked across Restart, which keeps the data folder but clears SpecialOrderManager's
 * instance.
 */
using UnityEngine;
using Xunit;

/// <summary>Choosing and loading a recipe: the main menu's cards and order book, the recipe's items and totals,
/// and the special orders.</summary>
public class RecipeTests : GameTest
{
	/// <summary>
	/// Gives one ItemContainer card per recipe, spaced 200 apart from x = -300, so two cards sit at
	/// -300 and -100. It returns the manager so a test can add more children before the start.
	/// </summary>
	private static MainMenuItemManager RegisterMainMenu(params string[] recipes)
	{
		GameObject prefab = new GameObject("MainMenuView");
		prefab.SetActive(false);
		MainMenuView view = prefab.AddComponent<MainMenuView>();
		GameObject list = new GameObject("Recipes");
		list.transform.parent = prefab.transform;
		MainMenuItemManager manager = list.AddComponent<MainMenuItemManager>();
		manager.m_MainMenuView = view;
		for (int i = 0; i < recipes.Length; ++i)
		{
			Touchable(recipes[i], list.transform, -300f + i * 200f, 0f, typeof(ItemContainer)).GetComponent<ItemContainer>().m_ItemId = recipes[i];
		}
		Engine.RegisterPrefab("Views/MainMenuView", prefab);
		return manager;
	}

	private static void TapCard(string recipe)
	{
		Tap(GameObject.Find(recipe).transform);
		Engine.Run(1f, 0.1f);
	}

	[Fact]
	public void MainMenuLoadsAnUnlockedRecipeAndSendsOneForSaleToTheStore()
	{
		RegisterMainMenu("MivilinHouseCake", "SmurfettePrincessCake");
		Prefabs.RegisterStepViews();
		Prefabs.RegisterIngredients();
		StartGame();

		// This card only logs a store request: no recipe loads and the menu stays open.
		TapCard("SmurfettePrincessCake");
		Assert.Contains("Store: open \"SmurfettePrincessCake\" from Main Menu", Log);
		Assert.Null(RecipeManager.Instance.Recipe);
		Assert.Equal(View.eStateId.OPENED, Find<MainMenuView>().State);

		// An unlocked card loads its recipe and sends the flow to the add-ingredients step,
		// closing the menu.
		TapCard("MivilinHouseCake");
		Assert.Equal("MivilinHouseCake", RecipeManager.Instance.Recipe.RecipeName);
		Assert.Contains("Flow: GO_TO_ADD_INGREDIENTS_RECIPE_STEP", Log);
		Assert.Null(Find<MainMenuView>());
	}

	[Fact]
	public void LoadedRecipeHoldsItsBowlsDessertAndIngredientTotals()
	{
		OpenRecipe("MivilinHouseCake");
		RecipeManager recipes = RecipeManager.Instance;
		// Key order is asserted too, so MixingBowl must come before CakePan.
		Assert.Equal(new[] { "MixingBowl", "CakePan" }, recipes.BowlsInRecipe.Keys);
		Assert.Equal(new[] { "HouseCake" }, recipes.DessertsInRecipe.Keys);
		Assert.Equal(2f, recipes.CurrentRecipeIngredients["Flour"].Quantity);
		Assert.Equal(0, recipes.CurrentRecipeStepIndex);
		Assert.Equal(View.eStateId.OPENED, StepView.State);
		Assert.IsType<AddIngredientsStepView>(StepView);
	}

	[Fact]
	public void CompletedOrderIsSavedAndUnlocksTheNextAcrossRuns()
	{
		// Completing order 0 unlocks order 1 at once, with no reload.
		StartGame();
		SpecialOrder first = FindOrder("MivilinHouseCake0");
		Assert.True(FindOrder("MivilinHouseCake1").IsLocked);
		first.IsCompleted = true;
		Assert.False(FindOrder("MivilinHouseCake1").IsLocked);

		// The completion is read back from the saved data. Order 2 stays locked, the completed
		// order is no longer first in the list, and undoing it relocks order 1.
		Restart();
		StartGame();
		Assert.True(FindOrder("MivilinHouseCake0").IsCompleted);
		Assert.False(FindOrder("MivilinHouseCake1").IsLocked);
		Assert.True(FindOrder("MivilinHouseCake2").IsLocked);
		Assert.NotEqual("MivilinHouseCake0", SpecialOrderManager.Instance.SpecialOrders[0].OrderName);
		FindOrder("MivilinHouseCake0").IsCompleted = false;
		Assert.True(FindOrder("MivilinHouseCake1").IsLocked);
	}

	private static SpecialOrder FindOrder(string name)
	{
		foreach (SpecialOrder order in SpecialOrderManager.Instance.SpecialOrders)
		{
			if (order.OrderName == name)
			{
				return order;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a row prefab holding a star and a Play button, and a popup nesting container, scroll
	/// list, scroll controller and header, with an item spacing of -100 on y.
	/// </summary>
	private static void RegisterOrderBook()
	{
		GameObject row = new GameObject("SpecialOrderItem");
		row.SetActive(false);
		row.AddComponent<MeshRenderer>();
		SpecialOrderItem item = row.AddComponent<SpecialOrderItem>();
		item.m_Star = new GameObject("Star");
		item.m_Star.transform.parent = row.transform;
		Touchable("Play", row.transform, 0f, 0f, typeof(SpecialOrderPlayButton));
		Engine.RegisterPrefab(Prefabs.GAME_SCENE + "SpecialOrderItem", row);

		GameObject book = new GameObject("SpecialOrderPopup");
		book.SetActive(false);
		SpecialOrderPopup popup = book.AddComponent<SpecialOrderPopup>();
		book.AddComponent<SpecialOrderListener>().m_Popup = popup;
		popup.m_SpecialOrdersContainer = new GameObject("Orders", typeof(MeshRenderer));
		popup.m_SpecialOrdersContainer.transform.parent = book.transform;
		popup.m_ScrollData = new GameObject("List", typeof(SpecialOrderScrollData)).GetComponent<SpecialOrderScrollData>();
		popup.m_ScrollData.transform.parent = popup.m_SpecialOrdersContainer.transform;
		popup.m_ScrollItemController = popup.m_ScrollData.gameObject.AddComponent<ScrollItemController>();
		popup.m_ScrollItemController.m_ScrollData = popup.m_ScrollData;
		popup.m_ScrollItemController.m_ItemSpacing = new Vector3(0f, -100f, 0f);
		popup.m_Header = new GameObject("Header", typeof(ScrollDataItem)).GetComponent<ScrollDataItem>();
		popup.m_Header.transform.parent = popup.m_ScrollData.transform;
		Engine.RegisterPrefab("Views/SpecialOrderPopup", book);
	}

	[Fact]
	public void OrderBookOpensFromItsTabAndStartsTheChosenUnlockedOrder()
	{
		MainMenuItemManager menu = RegisterMainMenu();
		Touchable("OrdersTab", menu.transform, 400f, 300f, typeof(MainMenuOrderButton)).GetComponent<MainMenuOrderButton>().m_FlowAction = "OPEN_SPECIAL_ORDERS";
		RegisterOrderBook();
		Prefabs.RegisterStepViews();
		Prefabs.RegisterIngredients();
		StartGame();
		Tap(GameObject.Find("OrdersTab").transform);
		Engine.Run(1f, 0.1f);
		Assert.Equal(View.eStateId.OPENED, Find<SpecialOrderPopup>().State);

		SpecialOrderPlayButton locked = null;
		SpecialOrderPlayButton open = null;
		// Keeps the Play button of order 1 (locked) and that of order 0 (unlocked), chosen by the
		// order each one carries.
		foreach (SpecialOrderPlayButton button in UnityEngine.Object.FindObjectsOfType(typeof(SpecialOrderPlayButton)))
		{
			locked = button.m_SpecialOrder.OrderName == "MivilinHouseCake1" ? button : locked;
			open = button.m_SpecialOrder.OrderName == "MivilinHouseCake0" ? button : open;
		}
		// The locked order loads nothing; only the unlocked one starts its recipe.
		Tap(locked);
		Engine.Run(1f, 0.1f);
		Assert.Null(RecipeManager.Instance.Recipe);
		Tap(open);
		Engine.Run(1f, 0.1f);
		Assert.Equal("MivilinHouseCake", RecipeManager.Instance.Recipe.RecipeName);
		Assert.Contains("Flow: GO_TO_ADD_INGREDIENTS_RECIPE_STEP", Log);
	}

	[Fact]
	public void RecipeCardLightsAStarPerCompletedOrderOfItsRecipe()
	{
		// Two orders of different recipes are completed before Restart, so the card's single star
		// has to come from saved data for its own recipe only.
		FindOrder("MivilinHouseCake0").IsCompleted = true;
		FindOrder("SmurfberryPops0").IsCompleted = true;
		Restart();
		MainMenuItemManager menu = RegisterMainMenu();
		MainMenuRecipeCard card = new GameObject("Card", typeof(MainMenuRecipeCard)).GetComponent<MainMenuRecipeCard>();
		card.transform.parent = menu.transform;
		card.m_RecipeType = "MivilinHouseCake";
		for (int i = 0; i < 3; ++i)
		{
			card.m_Stars.Add(new GameObject("Star" + i, typeof(LandanoSprite)).GetComponent<LandanoSprite>());
			card.m_Stars[i].transform.parent = card.transform;
		}
		StartGame();

		// The card was added under the menu prefab, so it is looked up again to get the copy the
		// game actually shows.
		card = Find<MainMenuRecipeCard>();
		Assert.Equal(1, card.NbStarsCompleted);
		Assert.Equal(new[] { "star_on", "star_off", "star_off" }, card.m_Stars.ConvertAll(star => star.SpriteName));
	}
}
