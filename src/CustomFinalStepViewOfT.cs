/*
 * Shows the last screen of a recipe: on Start it sends completion telemetry for five known
 * recipes, and on load or focus it reads the "GalleryVersionKey" parameter to switch between a kid
 * layout (sharing buttons hidden, random voice-over) and an adult one. GetIngredients and
 * GetInstructions dispatch on RecipeManager.Instance.Recipe.RecipeName. The two custom recipes go
 * to helpers that walk every recipe step and merge per-step ingredients through the two
 * CombineIngredients overloads. Button releases are logged to telemetry before the base view
 * handles them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TelraTia.Telemetry;

public class CustomFinalStepView<T> : FinalStepView<T>
	where T : CustomFinalRecipeStep
{
	protected const string VOS_PATH_PREFIX = "General/Instructions/";

	public GameObject m_NextButtonContainer;

	/// <summary>
	/// Voice-over paths relative to VOS_PATH_PREFIX; PlayRandomVO picks one of them on each
	/// kid-mode load or focus, and an empty list plays nothing.
	/// </summary>
	public List<string> m_KidsVersionVOsPath = new List<string>();

	protected const string GENERIC_INGREDIENT_ICING = "GENERIC_INGREDIENT_ICING";

	protected override void Start ()
	{
		base.Start ();
		// Telemetry : Recipe's complete
		if ( !RecipeManager.IsInstanceNull && RecipeManager.Instance.Recipe != null )
		{
			switch ( RecipeManager.Instance.Recipe.RecipeName )
			{
			case "SmurfberryPops":
				Telemetry.InGameRecipe_SmurfberryIcePops_Ingredients(GetIngredients());
				Telemetry.InGameRecipe_SmurfberryIcePops_Complete();
				break;
			case "MivilinHouseCake":
				Telemetry.InGameRecipe_MivilinHouseCake_Ingredients(GetIngredients());
				Telemetry.InGameRecipe_MivilinHouseCake_Complete();
				break;
			case "SmurfettePrincessCake":
				Telemetry.InGameRecipe_PrincessSmurfetteCake_Ingredients(GetIngredients());
				Telemetry.InGameRecipe_PrincessSmurfetteCake_Complete();
				break;
			case "MivilinShake":
				Telemetry.InGameRecipe_SmurfberryShake_Ingredients(GetIngredients());
				Telemetry.InGameRecipe_SmurfberryShake_Complete();
				break;
			case "MivilinHeadCakePops":
				Telemetry.InGameRecipe_MivilinHeadCakePops_Ingredients(GetIngredients());
				Telemetry.InGameRecipe_MivilinHeadCakePops_Complete();
				break;
			}
		}
	}

	public override void OnViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnViewLoaded(parameters);
		// Without the key, the sharing UI and voice-over stay as the base view left them; the kid
		// flag is true only for the exact value "KidGalleryVersion".
		if( parameters.ContainsKey("GalleryVersionKey"))
		{
			string version = (string)parameters["GalleryVersionKey"];
			UpdateSharingUI( version.Equals("KidGalleryVersion"));
			PlayRandomVO(version.Equals("KidGalleryVersion"));
			// The next button is hidden whenever the key is present, in kid and adult mode alike.
			m_NextButtonContainer.SetActive(false);
		}
		// Hidden on every load, including when no gallery key is given.
		m_ParentCornerButton.gameObject.SetActive(false);
	}

	public override void GainFocus(Dictionary<string, object> parameters)
	{
		base.GainFocus(parameters);
		// Re-applies the same mode on focus but leaves the next button alone, since only
		// OnViewLoaded hides it.
		if (parameters.ContainsKey("GalleryVersionKey"))
		{
			string version = (string)parameters["GalleryVersionKey"];
			UpdateSharingUI(version.Equals("KidGalleryVersion"));
			PlayRandomVO(version.Equals("KidGalleryVersion"));
		}
	}


	protected override string GetIngredients(List<string> exceptionSteps = null)
	{
		// Only SmurfberryPops and MivilinHouseCake get custom text; every other recipe falls
		// through to the base text.
		switch( RecipeManager.Instance.Recipe.RecipeName )
		{
		case "SmurfberryPops":
			return GetFruitPopIngredient();
		case "MivilinHouseCake":
			return GetMivilinHouseCakeIngredients();
		default:
			return base.GetIngredients();
		}
	}

	protected override string GetInstructions()
	{
		switch( RecipeManager.Instance.Recipe.RecipeName )
		{
		case "SmurfberryPops":
			return GetFruitPopInstructions();
		case "MivilinHouseCake":
			return GetMivilinHouseCakeInstructions();
		default:
			return base.GetInstructions();
		}
	}

	protected virtual string GetFruitPopIngredient()
	{
		string ingredients = string.Empty;
		// Fruit and icing are gathered into separate dictionaries so each gets its own bullet
		// line.
		var fruitParToAdd = new Dictionary<string, RecipeIngredient>();
		var icingParToAdd = new Dictionary<string, RecipeIngredient>();
		for(int i=0; i < RecipeManager.Instance.Recipe.NbRecipeSteps; ++i)
		{
			RecipeStep step = RecipeManager.Instance.Recipe.GetRecipeStep(i);
			if ( step is FruitPopIngredientCuttingRecipeStep )
				CombineIngredients( (step as FruitPopIngredientCuttingRecipeStep).AddedIngredients ,ref fruitParToAdd);
			else if (step is AddDynamicIngredientsRecipeStep)
			{
				// Dynamic ingredient steps in section 0 are left out, so only later sections count
				// toward the icing line.
				if ( (step as AddDynamicIngredientsRecipeStep).IngredientSectionIndex != 0 )
					CombineIngredients( (step as AddDynamicIngredientsRecipeStep).AddedIngredientsForInstruction ,ref icingParToAdd);
			}
		}
		// The fruit line comes first, then the icing line, each a bullet ending in "\n/\n", and
		// the base ingredient text follows both.
		ingredients += "• " + IngredientCuttingRecipeStep.GetIngredientText(fruitParToAdd) + "\n/\n";
		ingredients += "• " + AddIngredientsRecipeStep.GetIngredientText(icingParToAdd) + "\n/\n";
		return ingredients + base.GetIngredients();
	}

	protected virtual string GetFruitPopInstructions()
	{
		// No extra articles in English
		if ( LocalizationManager.Instance.Language == "FR" ||
			LocalizationManager.Instance.Language == "FR_CA")
		{
			// Holds the ingredient text of the fruit cutting steps in recipe order; slot i fills
			// placeholder {i+7} in the base instructions, so a second fruit step (i = 1) of
			// "@ananas" turns "{8}" into "l'".
			string[] fruitNames = new string[3];
			
			int fruitInstructionIterator = 0;
			for(int i=0; i < RecipeManager.Instance.Recipe.NbRecipeSteps; ++i)
			{
				RecipeStep step = RecipeManager.Instance.Recipe.GetRecipeStep(i);
				if ( step is FruitPopIngredientCuttingRecipeStep )
				{
					fruitNames[fruitInstructionIterator] = step.GetIngredientText();
					fruitInstructionIterator++;
				}
			}
			
			string instr = base.GetInstructions();
			for( int i=0; i < fruitNames.Length; ++i )
			{
				switch(fruitNames[i])
				{
				case "@banane":
					instr = instr.Replace("{"+(i+7)+"}", "la ");
					break;
				case "@ananas":
					instr = instr.Replace("{"+(i+7)+"}", "l'");
					break;
				case "@bleuets":
				case "@fraises":
				case "@cerises":
				case "@myrtilles":
				case "@framboises":
					instr = instr.Replace("{"+(i+7)+"}", "les ");
					break;
				default:
					// Other names take their article from the last letter: a trailing 'e' gives
					// "la ", a trailing 's' gives "les ", and any other ending leaves the
					// placeholder in the text.
					if ( fruitNames[i][fruitNames[i].Length-1] == 'e' )
						instr = instr.Replace("{"+(i+7)+"}", "la ");
					else if ( fruitNames[i][fruitNames[i].Length-1] == 's' )
						instr = instr.Replace("{"+(i+7)+"}", "les ");
					break;
				}
			}
			return instr;
		}
		else
			return base.GetInstructions();
	}
	
	protected virtual string GetMivilinHouseCakeIngredients()
	{
		string ingredients = string.Empty;
		// Values per key are taken from the first icing step that lists them, as the float
		// CombineIngredients keeps the first value.
		var parToAdd = new Dictionary<string, float>();
		for(int i=0; i < RecipeManager.Instance.Recipe.NbRecipeSteps; ++i)
		{
			RecipeStep step = RecipeManager.Instance.Recipe.GetRecipeStep(i);
			if ( step is IcingRecipeStep )
				CombineIngredients( (step as IcingRecipeStep).AddedItems ,ref parToAdd);
		}
		ingredients += "• " + IcingRecipeStep.GetIngredientText(parToAdd);
		List<string> exceptionnalSteps = new List<string>();
		exceptionnalSteps.Add("IcingRecipeStep");
		// IcingRecipeStep is passed as an exception so the base list skips icing steps; the merged
		// icing line, with the localized GENERIC_INGREDIENT_ICING suffix, is appended after it
		// instead.
		return base.GetIngredients(exceptionnalSteps) + ingredients + " " + LocalizationManager.Instance.GetLocalizedString(GENERIC_INGREDIENT_ICING) + "\n/\n";
	}

	protected virtual string GetMivilinHouseCakeInstructions()
	{
		IcingRecipeStep originalStep = null;
		var parToAdd = new Dictionary<string, float>();
		for(int i=0; i < RecipeManager.Instance.Recipe.NbRecipeSteps; ++i)
		{
			RecipeStep step = RecipeManager.Instance.Recipe.GetRecipeStep(i);
			if ( step is IcingRecipeStep )
			{
				// Keeps the first icing step in recipe order as the one that receives the merged
				// items.
				if ( originalStep == null )
					originalStep = step as IcingRecipeStep;
				CombineIngredients( (step as IcingRecipeStep).AddedItems ,ref parToAdd);
			}
		}
		// The first icing step's AddedItems is replaced by the merged dictionary before the base
		// text is built, and that replacement stays on the step after this method returns.
		originalStep.AddedItems = parToAdd;
		return base.GetInstructions();
	}

	/// <summary>
	/// The first occurrence of a key is stored as a copy, so later AddQuantity calls leave the
	/// step's own ingredient object as it is.
	/// </summary>
	protected virtual void CombineIngredients(Dictionary<string, RecipeIngredient> toAddIngredientsList, ref Dictionary<string,RecipeIngredient> addedToDateList)
	{
		foreach(KeyValuePair<string, RecipeIngredient> toAdd in toAddIngredientsList)
		{
			if ( addedToDateList.ContainsKey(toAdd.Key) )
				addedToDateList[toAdd.Key].AddQuantity(toAdd.Value.Quantity);
			else
				addedToDateList.Add(toAdd.Key, new RecipeIngredient(toAdd.Value.IngredientType, toAdd.Value.Quantity, toAdd.Value.QuantityUnit));
		}
	}

	/// <summary>
	/// Keeps the first value seen for each key: merging {a:1} and then {a:3, b:2} leaves {a:1,
	/// b:2}, because later values for an existing key are ignored.
	/// </summary>
	protected virtual void CombineIngredients(Dictionary<string, float> toAddIngredientsList, ref Dictionary<string, float> addedToDateList)
	{
		foreach(KeyValuePair<string, float> toAdd in toAddIngredientsList)
		{
			if ( !addedToDateList.ContainsKey(toAdd.Key) )
				addedToDateList.Add(toAdd.Key, toAdd.Value);
		}
	}


	public override void OnNotify( ISubject subject, object args )
	{
		// Only a released UIButton is handled here; the base OnNotify still runs for every
		// notification.
		if( ( subject is UIButton ) && args is ButtonComponent.ButtonState && (ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.RELEASED )
		{
			switch((eStepButtons)(subject as UIButton).m_UIButtonID)
			{
			case eStepButtons.PARENTPAGE:
				// The parent-corner source is "In_Game" while a recipe is loaded and
				// "Album_Recipe" otherwise, and the recipe-complete report is sent only in the
				// first case.
				if(RecipeManager.Instance.Recipe != null)
				{
					Telemetry.MainMenuParentsCornerButton_Tapped("In_Game");
				}
				else
				{
					Telemetry.MainMenuParentsCornerButton_Tapped("Album_Recipe");
				}
				if (RecipeStepTelemetry.IsTelemetryRecipe())
				{
					Telemetry.InGameRecipe_SmurfberryIcePops_Step28_FinishAction("ParentsCorner");
				}
				
				if (RecipeManager.Instance.Recipe != null)
				{
					RecipeStepTelemetry.OnRecipeComplete(RecipeManager.Instance.Recipe.RecipeName);
				}
				break;
			case eStepButtons.EXIT:
				if (RecipeStepTelemetry.IsTelemetryRecipe())
				{
					Telemetry.InGameRecipe_SmurfberryIcePops_Step28_FinishAction("Home");
				}
				break;
			case eStepButtons.FACEBOOK:
				Telemetry.Album_Picture_Facebook_Tap();
				break;
			case eStepButtons.SAVE:
				Telemetry.Album_Picture_Device_Tap();
				break;
			}
		}
		base.OnNotify(subject, args);
	}
	
	
	// Kids Only.  Play a random VO
	protected void PlayRandomVO(bool isKidVersion)
	{
		if(isKidVersion && m_KidsVersionVOsPath.Count > 0)
		{
			// Stops any current voice-over first so the new one does not play over it.
			VOController.Instance.StopVO();
			// Random.Range with int bounds excludes the maximum, so with three entries the index
			// is 0, 1 or 2.
			string VoPath = VOS_PATH_PREFIX + m_KidsVersionVOsPath[UnityEngine.Random.Range(0, m_KidsVersionVOsPath.Count)];
			VOController.Instance.PlayVO(new VOController.sVOInfo(VoPath, null, false, true));
		}
	}
	
	private void UpdateSharingUI( bool isKidVersion )
	{
		// Kid mode hides all four buttons; adult mode shows Facebook and save, shows email only
		// when SharingManager reports that email can be sent, and keeps the parent corner hidden
		// in both modes.
		if(isKidVersion == true)
		{
			m_EmailButton.gameObject.SetActive(false);
			m_FacebookButton.gameObject.SetActive(false);
			m_SaveButton.gameObject.SetActive(false);
			m_ParentCornerButton.gameObject.SetActive(false);
		}
		else
		{
			if (SharingManager.Instance.CanSendEmail())
			{
				m_EmailButton.gameObject.SetActive(true);
			}
			else
			{
				m_EmailButton.gameObject.SetActive(false);
			}
			m_FacebookButton.gameObject.SetActive(true);
			m_SaveButton.gameObject.SetActive(true);
			m_ParentCornerButton.gameObject.SetActive(false);
		}
	}
	
}
