using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using static BakingEnums;
using System.Xml;
using System.Security;
using Mono.Xml;
using System;

/// <summary>
/// Recipe manager, will load the right recipe and steps depending of the circumstances.
/// </summary>
public class RecipeManager : MonoBehaviour
{
	private const string PATH = "XML/Recipes/";
	private const string FOOD_COLORING_PREFIX = "FoodColoring";
	private static RecipeManager m_Instance = null;
	/// <summary>
	/// This is static and shared by every instance. It is filled once by Init and emptied and set
	/// to null when the manager is destroyed.
	/// </summary>
	private static Dictionary<string, Ingredient> m_Ingredients = new Dictionary<string, Ingredient>();

	// Last recipe worked on
	protected Texture2D m_DessertPhoto;
	protected Texture2D m_RecipePhoto;
	private string m_LastRecipe;
	private Recipe m_Recipe;
	
	// List of the Ingredients used in the recipe
	private Dictionary<string, RecipeIngredient> m_RecipeIngredients = new Dictionary<string,RecipeIngredient>();
	
	// List of the bowls of the recipe
	private Dictionary<string, GenericBowl> m_Bowls = new Dictionary<string, GenericBowl>();
	//List of the ingredient that need to be persistent during all the recipe, like Eggs, split in different steps
	private Dictionary<string, IngredientObject> m_PersistantIngredients = new Dictionary<string, IngredientObject>();
	
	// The current step of the the step
	private int m_CurrentRecipeStepIndex = -1;
	
	// The list of mixes in the recipe
	private Dictionary<string, Dessert> m_Desserts = new Dictionary<string, Dessert>();
	
	// The list of appliances in the recipe
	private Dictionary<string, ApplianceTool> m_Tools = new Dictionary<string, ApplianceTool>();
	
	// Stuff used when learning the special orders
	private bool m_IsNewSpecialOrderUnlocked;
	private SpecialOrder m_NewlyCompletedSpecialOrder;
	
	// The default dessert type of the recipe (first one found)
	private string m_DefaultDessertType = string.Empty;
	
	// The current recipe lang (used for caching)
	private string m_RecipeLang = "EN";

	// Used for special effect
	private bool m_IsLoadingRecipe;
	
	/************************
	 * Public properties
	 ***********************/
	
	/// <summary>
	/// Singleton accessors.
	/// </summary>
	public static bool IsInstanceNull
	{
		get
		{
			return m_Instance == null;
		}
	}
	public static RecipeManager Instance
	{
		get
		{
			if( m_Instance == null )
			{
				Init();
			}
			return m_Instance;
		}
	}
	
	public Dictionary<string, GenericBowl> BowlsInRecipe
	{
		get
		{
			return m_Bowls;
		}
	}

	public Dictionary<string, Dessert> DessertsInRecipe
	{
		get
		{
			return m_Desserts;
		}
	}
	
	public Dictionary<string, ApplianceTool> ToolsInRecipe
	{
		get
		{
			return m_Tools;
		}
	}

	public string DefaultDessertType
	{
		get
		{
			return m_DefaultDessertType;
		}
	}
	
	public Dictionary<string, Ingredient> Ingredients
	{
		get
		{
			return m_Ingredients;
		}
	}

	public Dictionary<string, RecipeIngredient> CurrentRecipeIngredients
	{
		get
		{
			return m_RecipeIngredients;
		}
	}

	public Dictionary<string, IngredientObject> PersistantIngredients
	{
		get
		{
			return m_PersistantIngredients;
		}
	}

	public Recipe Recipe
	{
		get
		{
			return m_Recipe;
		}
	}
	
	public Texture2D DessertPhoto
	{
		get
		{
			return m_DessertPhoto;
		}
		
		set
		{
			// The previous texture is destroyed before the new one is stored, so the manager owns
			// every texture assigned here.
			if( m_DessertPhoto != null )
			{
				DestroyImmediate( m_DessertPhoto );
				m_DessertPhoto = null;
			}
			
			m_DessertPhoto = value;
		}
	}

	public Texture2D RecipePhoto
	{
		get
		{
			return m_RecipePhoto;
		}
		
		set
		{
			if( m_RecipePhoto != null )
			{
				DestroyImmediate( m_RecipePhoto );
				m_RecipePhoto = null;
			}
			
			m_RecipePhoto = value;
		}
	}

	public bool IsNewSpecialOrderUnlocked
	{
		get
		{
			return m_IsNewSpecialOrderUnlocked;
		}
		
		set
		{
			m_IsNewSpecialOrderUnlocked = value;
		}
	}
	
	public SpecialOrder NewlyCompletedSpecialOrder
	{
		get
		{
			return m_NewlyCompletedSpecialOrder;
		}
	
		set
		{
			m_NewlyCompletedSpecialOrder = value;
		}
	}
	
	public string RecipeLang
	{
		get
		{
			return m_RecipeLang;
		}
		set
		{
			m_RecipeLang = value;
		}
	}
	
	/***********************
	 *  Public methods
	 **********************/
	
	/// <summary>
	/// Create or load the current instance of recipe manager
	/// </summary>
	protected void Awake()
	{
		// A second manager destroys itself, so the first one created stays the singleton.
		if( m_Instance != null)
		{
			DestroyImmediate( gameObject );
			return;
		}
		
		m_Instance = this;
	}

	/// <summary>
	/// Destroy the current instance, if not already done
	/// </summary>
	protected void OnDestroy()
	{
		// Recipe data is released first, then the shared ingredient catalogue. The bowl dictionary
		// is set to null last.
		if( m_Instance != this )
			return;
		Dispose();
		UnloadIngredients();
		if( m_Bowls != null )
		{
			m_Bowls.Clear();
			m_Bowls = null;
		}
	}
	
	/// <summary>
	/// Create or load the current instance of recipe manager, then load the list of ingredients
	/// </summary>
	public static void Init()
	{
		if( m_Instance == null )
		{
			// Create the instance
			GameObject gameObject = new GameObject( "RecipeManager", new Type[] {typeof( RecipeManager )} );
			gameObject.transform.position = Vector3.zero;
			LoadIngredients();
		}
	}

	/// <summary>
	/// Clean the RecipeManager from the current recipe data.
	/// </summary>
	public void Dispose()
	{
		UnloadBowls();
		UnloadDessert();
		UnloadRecipe();
	}

	/// <summary>
	/// Load a recipe, setup the steps and the slate.
	/// </summary>
	/// <param name="recipeName">recipe name.</param>
	public void LoadRecipe( string recipeName )
	{
		// Load the recipe and set the first step
		string pathToRecipes = PATH + recipeName;
		// The language at load time is recorded alongside the recipe.
		RecipeLang = LocalizationManager.Instance.Language;
		m_Recipe = new Recipe( recipeName, pathToRecipes );

		// A recipe with no steps loads nothing else and does not move the step index. Bowls,
		// desserts and tools from before are kept.
		if( m_Recipe.NbRecipeSteps > 0 )
		{
			m_IsLoadingRecipe = true;
			// Bowls are created before the ingredient totals, desserts and tools. The index is set
			// to 0 before GoToStep, so the first step is loaded as a forward move.
			LoadBowls();
			PrepareRecipeIngredients();
			LoadDessert();
			LoadTools();
			OnRecipeBegin();
			m_CurrentRecipeStepIndex = 0;
			GoToStep( m_CurrentRecipeStepIndex );
		}
	}
	
	public void RecipeLoaded()
	{
		// The flag makes the music switch happen once per load. Later calls do nothing until the
		// next LoadRecipe.
		if(m_IsLoadingRecipe && !AudioManager.IsInstanceNull)
		{
			m_IsLoadingRecipe = false;
			AudioManager.Instance.StopMusic(false);
			AudioManager.Instance.PlayBackgroundTheme("Music_IG_Music");
			AudioManager.Instance.StopVOSFX();
		}
	}
	
	/// <summary>
	/// Clean the recipe data  (current step / mixings / bakings ...)
	/// </summary>
	public void UnloadRecipe()
	{
		m_Recipe = null;
		if( m_RecipeIngredients != null )
			m_RecipeIngredients.Clear();
		if( m_PersistantIngredients != null )
		{
			foreach( IngredientObject persistantIngredient in m_PersistantIngredients.Values )
			{
				if( persistantIngredient != null )
					Destroy( persistantIngredient.gameObject );				
			}
			m_PersistantIngredients.Clear();
		}
	}

	/// <summary>
	/// Unload the bowls.
	/// </summary>
	public void UnloadBowls()
	{
		if( m_Bowls != null )
		{
			foreach( KeyValuePair <string, GenericBowl> bowl in m_Bowls )
			{
				if( bowl.Value != null && bowl.Value.gameObject != null )
				{
					DestroyImmediate( bowl.Value.gameObject );
				}
			}
			m_Bowls.Clear();
		}
	}
	
	/// <summary>
	/// Unload unused bowl from the scene, based on hardware capacity of the device.
	/// </summary>
	public void UnloadUnusedBowls()
	{
		// This only runs on low-end devices. On other devices every bowl stays loaded for the
		// whole recipe.
		if( HardwareManager.Instance.IsLowEndDevice() )
		{
			// Walking from the last entry backwards means removing the current bowl does not shift
			// the index of any entry still to be visited. Keys and Values are read at the same
			// index, so they keep the same order.
			for( int i = m_Bowls.Keys.Count - 1;  i >= 0; i-- )
			{
				string bowlKey = m_Bowls.Keys.ElementAt( i );
				bool isUsedInFollowingSteps = false;
				// Only steps from the current one to the end are checked, so a bowl used solely in
				// earlier steps counts as unused and is destroyed.
				for( int j = m_CurrentRecipeStepIndex; j < m_Recipe.NbRecipeSteps; j++ )
				{
					if( m_Recipe.GetRecipeStep( j ).IsUsingComponent( bowlKey ) )
					{
						isUsedInFollowingSteps = true;
						break;
					}
				}
				
				if( !isUsedInFollowingSteps )
				{
					DestroyImmediate( m_Bowls.Values.ElementAt( i ).gameObject );
					m_Bowls.Remove( bowlKey );
				}
			}
		}
	}
	
	/// <summary>
	/// Gets the current recipe step.
	/// </summary>
	/// <returns>The current recipe step.</returns>
	public RecipeStep GetCurrentRecipeStep()
	{
		if( m_Recipe != null && m_CurrentRecipeStepIndex >= 0 )
		{
			return m_Recipe.GetRecipeStep( m_CurrentRecipeStepIndex );
		}
		
		return null;
	}

	/// <summary>
	/// Gets the previous recipe step.
	/// </summary>
	/// <returns>The previous recipe step.</returns>
	public RecipeStep GetPreviousRecipeStep()
	{
		if( m_CurrentRecipeStepIndex >= 1 )
		{
			return m_Recipe.GetRecipeStep( m_CurrentRecipeStepIndex - 1 );
		}
		return null;
	}
	
	/// <summary>
	/// Gets the next recipe step.
	/// </summary>
	/// <returns>The next recipe step.</returns>
	public RecipeStep GetNextRecipeStep()
	{
		// This needs a loaded recipe. It returns null once the current step is the last one.
		if( m_CurrentRecipeStepIndex + 1 < m_Recipe.NbRecipeSteps )
		{
			return m_Recipe.GetRecipeStep( m_CurrentRecipeStepIndex + 1 );
		}
		return null;
	}
	
	/// <summary>
	/// Unload ingredients generated form the XML file.
	/// </summary>
	public void UnloadIngredients()
	{
		if( m_Ingredients != null )
		{
			m_Ingredients.Clear();
			m_Ingredients = null;
		}
	}
	
	/// <summary>
	/// Go to the Next Step of current recipe
	/// </summary>
	public void GoToNextStep()
	{
		GoToStep( m_CurrentRecipeStepIndex + 1 );
	}

	/// <summary>
	/// Go to the Next Step of current recipe, this function contains different parameter such as
	/// event that should be trigerred once the display of the new step is finished.
	/// </summary>
	public void GoToNextStep( Dictionary<string, object> parametersStep )
	{
		GoToStep( m_CurrentRecipeStepIndex + 1, true, parametersStep );
	}

	/// <summary>
	/// Go to the previous Step of current recipe
	/// </summary>
	public void GoToPreviousStep()
	{
		GoToStep( m_CurrentRecipeStepIndex - 1, false);
	}
	
	/// <summary>
	/// Gets the dessert.
	/// </summary>
	/// <returns>The dessert.</returns>
	/// <param name="dessertType">Dessert type.</param>
	public Dessert GetDessert( string dessertType )
	{
		if( m_Desserts.ContainsKey( dessertType ) )
		{
			return m_Desserts[ dessertType ];
		}
		return null;
	}
	
	/// <summary>
	/// Gets the appliance.
	/// </summary>
	/// <returns>The appliance.</returns>
	/// <param name="toolType">Type.</param>
	public ApplianceTool GetTool( string toolType )
	{
		if( m_Tools.ContainsKey( toolType ) )
		{
			return m_Tools[ toolType ];
		}
		return null;
	}
	
	/// <summary>
	/// Exits the recipe.
	/// </summary>
	public void ExitRecipe()
	{
		FlowManager.Instance.TriggerAction( "GO_TO_MAIN_MENU");
	}
	
	/// <summary>
	/// Ends the recipe.
	/// </summary>
	public static void EndRecipe()
	{
		// Unload the recipe
		if( !RecipeManager.IsInstanceNull )
			RecipeManager.Instance.Dispose();
		
		// Callback after the the recipe is ended
		m_Instance.OnRecipeEnded();
		
		if( !PausePanelController.IsInstanceNull )
			PausePanelController.Instance.HideImmediately();
		if( !AudioManager.IsInstanceNull && AudioManager.Instance.IsPlayingMusic)
			AudioManager.Instance.StopMusic();
	}
	
	/// <summary>
	/// Gets the ingredient unit to millimeter convertion.
	/// </summary>
	/// <returns>The ingredient unit to millimeter.</returns>
	/// <param name="ingredient">Ingredient.</param>
	public float GetIngredientUnitToMillimeter( string ingredient )
	{
		if( m_Ingredients.ContainsKey( ingredient ) )
		{
			return m_Ingredients[ ingredient ].UnitToMl;
		}
		
		// Unknown ingredients fall back to 50 per unit.
		return 50.0f;
	}

	/// <summary>
	/// Adds an ingredient to the recipe at runtime, if already exists, increment it's quantity.
	/// </summary>
	/// <param name="ingredientType">Ingredient type.</param>
	/// <param name="quantity">Quantity.</param>
	/// <param name="unit">Quantity unit.</param>
	public void AddIngredientToRecipe( string ingredientType, float quantity, eIngredientUnit unit )
	{
		// Quantities for the same ingredient accumulate. For example, two steps adding 2 and 3 of
		// the same type give one entry of 5.
		if( !m_RecipeIngredients.ContainsKey( ingredientType ) )
		{
			m_RecipeIngredients.Add( ingredientType, new RecipeIngredient( ingredientType, quantity, unit ) );
		}
		else 
		{
			RecipeIngredient currentRecipeIngredient = m_RecipeIngredients[ ingredientType ];
			currentRecipeIngredient.AddQuantity( quantity );
			// Writing the entry back keeps the dictionary current whether RecipeIngredient is a
			// class or a value type.
			m_RecipeIngredients[ ingredientType ] = currentRecipeIngredient;
		}
	}
	
	/// <summary>
	/// Removes the ingredient from the current recipe.
	/// </summary>
	/// <param name="ingredientType">Ingredient type.</param>
	/// <param name="quantity">Quantity.</param>
	public void RemoveIngredientFromRecipe( string ingredientType, float quantity )
	{
		if( m_RecipeIngredients.ContainsKey( ingredientType ) )
		{
			m_RecipeIngredients[ ingredientType ].Quantity -= quantity;
			
			// An entry is dropped once it reaches zero or below. For example, 5 minus 5 removes
			// it, so lookups no longer find the type.
			if( m_RecipeIngredients[ ingredientType ].Quantity <= 0 )
			{
				m_RecipeIngredients.Remove( ingredientType );
			}
		}
	}
	
	/// <summary>
	/// Gets the maximum quantity of a category from the recipe.
	/// </summary>
	/// <returns>The recipe category max quantity.</returns>
	/// <param name="category">Category.</param>
	public float GetRecipeCategoryMaxQuantity( eIngredientCategory category )
	{
		return BakingUtils.GetQuantity( m_RecipeIngredients, category, true);
	}
	
	/// <summary>
	/// Registers a bowl into the recipe.
	/// </summary>
	/// <param name="itemName">Item name.</param>
	/// <param name="item">Item.</param>
	public virtual void RegisterRecipeItem( string itemName, object item )
	{
		if( item is GenericBowl )
		{
			if( !m_Bowls.ContainsKey( itemName ) )
			{
				m_Bowls.Add( itemName, item as GenericBowl );
			}
			else
			{
				m_Bowls[ itemName ] = item as GenericBowl;
			}

		}
	}
	
	/// <summary>
	/// Unregisters a bowl from the recipe
	/// </summary>
	/// <param name="itemName">Item name.</param>
	/// <param name="item">Item.</param>
	public virtual void UnregisterRecipeItem( string itemName, object item )
	{
		if( item is GenericBowl && m_Bowls.ContainsKey( itemName ) )
		{
			m_Bowls.Remove( itemName );
		}
	}
	
	/// <summary>
	/// Gets a recipe item (dessert, bowl or tool) from the recipe.
	/// </summary>
	/// <returns>The recipe item.</returns>
	/// <param name="componentID">Component identifier.</param>
	public virtual RecipeItem GetRecipeItem( string componentID )
	{
		// If an ID exists in more than one collection, desserts win over bowls, and bowls win over
		// tools.
		if( m_Desserts.ContainsKey( componentID ) )
		{
			return m_Desserts[ componentID ];
		}
		else if( m_Bowls.ContainsKey( componentID ) )
		{
			return m_Bowls[ componentID ];
		}
		else if( m_Tools.ContainsKey( componentID ) )
		{
			return m_Tools[ componentID ];
		}
		
		return null;
	}
	
	/// <summary>
	/// Determines whether this instance is last step
	/// </summary>
	/// <returns><c>true</c> if this instance is last step; otherwise, <c>false</c>.</returns>
	public virtual bool IsLastStep()
	{
		// With no recipe loaded, this reports true.
		return m_Recipe == null || !(m_CurrentRecipeStepIndex + 1 < m_Recipe.NbRecipeSteps);
	}
	
	/// <summary>
	/// Determines whether the current recipe contains food coloring.
	/// </summary>
	/// <returns><c>true</c> if this instance contains food coloring; otherwise, <c>false</c>.</returns>
	public virtual bool ContainsFoodColoring()
	{
		foreach( RecipeIngredient recipeIngredient in CurrentRecipeIngredients.Values )
		{
			// This is a substring match, so any ingredient type containing the prefix anywhere
			// counts.
			if( recipeIngredient.IngredientType.Contains( FOOD_COLORING_PREFIX ) )
			{
				return true;
			}
		}
		return false;
	}
	
	/***********************
	 *  Private  methods
	 **********************/
	
	/// <summary>
	/// Go to a specific Step in the recipe
	/// </summary>
	/// <param name="index">recipe step index.</param>
	private void GoToStep( int index, bool isGoToNext = true, Dictionary<string, object> parameters = null)
	{
		Dictionary<string, object> parametersStep = new Dictionary<string, object>();
		RecipeStep step = m_Recipe.GetRecipeStep( index );

		if(!isGoToNext && step != null)
		{
			// When going back, steps that ask to be skipped are passed over. The search stops at
			// index 0, so the first step is shown even if it asks to be skipped.
			while(step.ShouldSkipStepOnPrevious() && index > 0)
			{
				step = m_Recipe.GetRecipeStep(--index);
			}
		}

		// When no step comes back for the index, for example going next from the last step, the
		// recipe is left instead of loading a scene.
		if( step != null)
		{
			string sceneToLoad = step.StepSceneName;
			// The index is stored only once a step is found, so a failed move leaves the current
			// index unchanged.
			m_CurrentRecipeStepIndex = index;
			parametersStep.Add( "STEP", step );
			if( isGoToNext )
			{
				parametersStep.Add( "STEP_NAVIGATION_KEY", "NEXT_STEP" );
				// Parameters are attached to the step only when moving forward. Going back leaves
				// whatever the step received on its last forward visit.
				step.StepParameters = parameters;
			}
			else
			{
				parametersStep.Add( "STEP_NAVIGATION_KEY", "PREVIOUS_STEP" );
			}

			FlowManager.Instance.TriggerAction( sceneToLoad, parametersStep );
		}
		else
		{
			// Stop the music, except if we are exiting the recipe
			if( !AudioManager.IsInstanceNull )
				AudioManager.Instance.StopMusic(false);

			ExitRecipe();
		}
	}
	
	// Important to do it before loading the recipe
	private void LoadBowls()
	{
		if( m_Bowls == null )
			m_Bowls = new Dictionary<string, GenericBowl>();
		if( m_Recipe.Bowls != null )
		{
			foreach( KeyValuePair< string, RecipeComponent > bowlComponent in m_Recipe.Bowls )
			{
				// Bowls are not parented to the manager and are only released through UnloadBowls
				// or UnloadUnusedBowls.
				GenericBowl bowl = RecipeAssetsLoader.LoadAssetItem<GenericBowl>( bowlComponent.Value.PrefabName, string.Empty);
				bowl.ItemID = bowlComponent.Key;
				bowl.CopyFromID = bowlComponent.Value.CopyFrom;
				bowl.gameObject.SetActive( false );
				// If the key is already registered, the existing bowl stays in the dictionary.
				if( !m_Bowls.ContainsKey( bowlComponent.Key ) )
					m_Bowls.Add( bowlComponent.Key, bowl);
			}
		}
	}

	/// <summary>
	/// Prepares the recipe ingredients list.
	/// </summary>
	private void PrepareRecipeIngredients()
	{
		// This sums every ingredient from all add-ingredient steps up front, so the recipe totals
		// exist before the first step is shown.
		for( int i = 0; i < m_Recipe.NbRecipeSteps; i++ )
		{
			if( m_Recipe.GetRecipeStep( i ) is AddIngredientsRecipeStep )
			{
				AddIngredientsRecipeStep step = m_Recipe.GetRecipeStep( i )  as AddIngredientsRecipeStep;
				foreach( RecipeIngredient recipeIngredient in step.ToAddIngredientsList.Values )
				{
					// Add it to the list
					AddIngredientToRecipe( recipeIngredient.IngredientType, recipeIngredient.Quantity, recipeIngredient.QuantityUnit  );
				}
			}
		}
	}
	
	/// <summary>
	/// Loads the desserts.
	/// </summary>
	private void LoadDessert()
	{
		UnloadDessert();
		
		if( m_Recipe.Desserts != null )
		{
			foreach( KeyValuePair<string, RecipeComponent> dessert in m_Recipe.Desserts )
			{
				Dessert dessertPrefab = RecipeAssetsLoader.LoadAssetItem<Dessert>( dessert.Value.PrefabName, string.Empty );
				if( dessertPrefab != null )
				{
					dessertPrefab.ItemID = dessert.Key;
					dessertPrefab.CopyFromID = dessert.Value.CopyFrom;
					// Desserts are parented to the manager, placed at z 0 and kept inactive until
					// a step uses them. Destroying the manager takes them with it.
					dessertPrefab.transform.parent = this.transform;
					dessertPrefab.transform.position = new Vector3( dessertPrefab.transform.position.x, dessertPrefab.transform.position.y, 0f );
					dessertPrefab.gameObject.SetActive( false );
					m_Desserts.Add( dessert.Key, dessertPrefab );
				}
				else
				{
					Debug.LogError( "Dessert named " + dessert.Key + "could not be loaded" );
				}
				// Load the first one from the recipe
				if( m_DefaultDessertType == null )
				{
					m_DefaultDessertType = dessert.Key;
				}
			}
		}
	}
	
	/// <summary>
	/// Unloads the desserts.
	/// </summary>
	private void UnloadDessert()
	{
		m_DefaultDessertType = null;
		foreach(KeyValuePair< string, Dessert > dessert in m_Desserts )
		{
			if( dessert.Value != null && dessert.Value.gameObject != null )
			{
				DestroyImmediate( dessert.Value.gameObject );
			}
		}
		m_Desserts.Clear();
	}
	
	/// <summary>
	/// Loads the tools needed for the recipe.
	/// </summary>
	private void LoadTools()
	{
		UnloadTools();

		if( m_Recipe.Tools != null )
		{
			foreach( KeyValuePair<string, RecipeComponent> tool in m_Recipe.Tools )
			{
				ApplianceTool toolPrefab = RecipeAssetsLoader.LoadAssetItem<ApplianceTool>( tool.Value.PrefabName, string.Empty);
				if( toolPrefab != null )
				{
					toolPrefab.ItemID = tool.Key;
					toolPrefab.CopyFromID = tool.Value.CopyFrom;
					// Tools follow the same rules as desserts: parented to the manager, placed at
					// z 0 and kept inactive until needed.
					toolPrefab.transform.parent = this.transform;
					toolPrefab.transform.position = new Vector3( toolPrefab.transform.position.x, toolPrefab.transform.position.y, 0f );
					toolPrefab.gameObject.SetActive( false );
					m_Tools.Add( tool.Key, toolPrefab );
				}
				else
				{
					Debug.LogError( "Tool named " + tool.Key + "could not be loaded" );
				}
			}
		}
	}
	
	/// <summary>
	/// Unload the tools.
	/// </summary>
	private void UnloadTools()
	{
		foreach( ApplianceTool tool in m_Tools.Values )
		{
			if( tool != null && tool.gameObject != null )
			{
				DestroyImmediate( tool.gameObject );
			}
		}
		m_Tools.Clear();
	}

	/// <summary>
	/// Loads the ingredients from the XML file.
	/// </summary>
	private static void LoadIngredients()
	{
		// Relative path inside the resources directory
		string path = PATH + "Ingredients";
		
		// The file is read from Resources, so it must sit under a Resources folder at
		// XML/Recipes/Ingredients.
		TextAsset recipeXML = Resources.Load( path ) as TextAsset;
		
		if( recipeXML == null )
		{
			Debug.LogError( " The path of the current recipe doesn't exist " );
			return;
		}
				
		//XML deserialisation
		SecurityParser sp = new SecurityParser();
		sp.LoadXml( recipeXML.text );
		
		var xml = sp.ToXml();
		if (xml == null)
			return;

		if( m_Ingredients == null )
			m_Ingredients = new Dictionary<string, Ingredient>();
				
		var ingredientElements = xml.GetElementsByTagName("ingredient");
		
		// Creates a new XmlElement for every Element in the XML file
		foreach(var element in ingredientElements)
		{
			var ingredient = element as SecurityElement;
			string name = ingredient.Attribute("name");
			var attributesElements = ingredient.GetElementsByTagName("attributes");

			Dictionary<string, string> attributes = new Dictionary<string, string>();
			foreach( var attributesElement in attributesElements )
			{
				var attributesElementAsXmlElement = attributesElement as SecurityElement;
				// Attribute names must be unique within one ingredient, because Dictionary.Add
				// throws on a repeat.
				attributes.Add( attributesElementAsXmlElement.Attribute( "name" ) , attributesElementAsXmlElement.Attribute( "value" ) );
			}
			
			// Add the ingredient to the list (it's a kind of cache)
			if( !m_Ingredients.ContainsKey( name ) )
			{
				m_Ingredients.Add( name, new Ingredient( name, attributes ) );
			}
			else
			{
				Debug.LogError( "****** RecipeManager, LoadIngredients: " + name + " is not a valid ingredient as another ingredient has the same ID.");
			}
		}
	}
	
	public string LastRecipe
	{
	    get 
		{
		    return m_LastRecipe;
	    }
	}
	
	public int CurrentRecipeStepIndex
	{
		get
		{
			return m_CurrentRecipeStepIndex;
		}
	}
	
	// The event that we can get from the outside to add some specific modification at the end of a recipe
	private void OnRecipeEnded()
	{
		if( !VOController.IsInstanceNull )
		{
			VOController.Instance.StopVO();
			VOController.Instance.RemoveWindow(false, true);
		}
	}
	
	private void OnRecipeBegin()
	{
		m_LastRecipe = m_Recipe.RecipeName;
	}
}
