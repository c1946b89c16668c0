/**
 * @file FinalStepView.cs
 * @brief Contains the FinalStepView class definition.
**/
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;
using TelraTia.Extensions;

/**
 * @brief Final step of every recipe.
 * This is where the ingredient and instruction lists are displayed, for the recipe that is made.
**/
public class FinalStepView<T> : RecipeStepView<T>
	where T : FinalRecipeStep
{
	/**
	 *	Enums for buttons with specific behaviour in the FinalStep.
	**/
	public enum eStepButtons
	{
		/// <summary>
		/// The numeric values are matched against UIButton.m_UIButtonID in OnNotify, so reordering
		/// these entries changes which button triggers which action.
		/// </summary>
		EXIT = 0,
		FACEBOOK,
		SAVE,
		PARENTPAGE,
		EMAIL
	}
	
	/**
	 *	Constants
	**/
	const string LOCALIZED_KEY_INGREDIENTS_TITLE			= "INGREDIENTS_TITLE";
	const string LOCALIZED_KEY_INSTRUCTIONS_TITLE			= "INSTRUCTIONS_TITLE";
	const string LOCALIZED_KEY_ATTACHMENT_NAME				= "SHARING_EMAIL_ATTACHMENT_NAME";
	const string LOCALIZED_KEY_EMAIL_SUBJECT				= "SHARING_EMAIL_SUBJECT";
	const string LOCALIZED_KEY_EMAIL_BODY_PART_1			= "SHARING_EMAIL_BODY_PART_1";
	const string LOCALIZED_KEY_EMAIL_BODY_PART_2			= "SHARING_EMAIL_BODY_PART_2";
	const string LOCALIZED_KEY_EMAIL_URL					= "SHARING_EMAIL_URL";
	const string LOCALIZED_KEY_FACEBOOK_TEXT				= "SHARING_FACEBOOK_TEXT";
	const string LOCALIZED_KEY_FACEBOOK_URL					= "SHARING_FACEBOOK_URL";
	/// <summary>
	/// Height in pixels of the shared recipe image on low-end devices; the width is scaled from it
	/// in SaveRecipePhoto.
	/// </summary>
	const int LOW_END_RECIPE_TEXTURE_SIZE					= 512;
	const int REGULAR_RECIPE_TEXTURE_SIZE					= 1024;
	const float SCROLL_BOTTOM_OFFSET						= 15f;
	const string EMAIL_ATTACHMENT_PATH						= "Sharing";
	const string EMAIL_ATTACHMENT_NAME						= "recipe.png";
	const string FLOW_ACTION_PHOTO_LIBRARY_POPUP			= "GO_TO_PHOTO_LIBRARY_POPUP";
	
	/**
	 *	Public members
	**/
	public ScrollableView			m_ScrollableView			= null;	/// The scrollable view, scroll through the instructions and ingredient list
	public BoxCollider				m_RecipeCollider			= null; /// Recipe collider: a box collider generated from recipe objects
	public BoundedText				m_TitleText					= null;	/// Recipe title main text object
	public BoundedText				m_IngredientsTitleText		= null;	/// Ingredients title text object
	public BoundedText				m_InstructionsTitleText		= null;	/// Instructions title text object
	public TextArea					m_IngredientListText		= null;	/// Ingredient list text object
	public TextArea					m_InstructionsListText		= null;	/// Instructions text object
	public GameObject				m_RecipeScreenshotContainer	= null;	/// Recipe screenshot container
	public Renderer					m_RecipeScreenshot			= null;	/// Recipe screenshot taken in the oven stage
	public UIButton					m_ExitButton				= null;	/// Exit button on popup
	public UIButton					m_ParentCornerButton		= null;	/// Parent Corner button on popup
	public UIButton					m_BackButton				= null;	/// Back to menu button on popup
	public UIButton					m_EmailButton				= null;	/// Email button
	public UIButton					m_FacebookButton			= null; /// Facebook button
	public UIButton					m_SaveButton				= null;	/// Save to Camera Roll button
	public float					m_LineHeight				= 0f;	/// The height of each line of text of the instructions and ingredients, used to adjust the position.
	public GameObject				m_BottomLogo				= null;	/// Recipe Bottom logo
	public Camera					m_EmailRenderCamera			= null;	/// Render camera for email and Facebook button
	public GameObject				m_SceneContainer			= null;	/// Object containing all of the recipe objects and menus that need to be turned off when the game is backgrounded.
	
	/**
	 *	Protected members
	**/
	protected CompletedRecipeData	m_CompletedRecipeData		= null;	/// The completed recipe that was just made, its data
	/// <summary>
	/// Set to false only when a "recipe" parameter is passed to OnViewLoaded.
	/// </summary>
	protected bool					m_IsAStep					= true;	/// True if the Final Step is a step of a full recipe, false for the final page of the recipe view review within parent corner
	
	/**
	 *	Private members
	**/
	Texture2D						m_DessertPhoto				= null;	/// Photo of the dessert
	
	/**
	 * @see RecipeStepView#Start
	**/
	protected override void Start()
	{
		// The sharing callback is replaced on every Start, so the most recently started final page
		// receives all sharing results.
		base.Start();
		
		// Sets the callback for when a sharing action (facebook or email) completed
		SharingManager.Instance.m_SharingResult = SharingResult;
		
		// Hides buttons that are not supposed to be visible at first, the buttons will become visible when the page is scrolled down
		if (m_ExitButton != null)
		{
			m_ExitButton.gameObject.SetActive(false);
		}
		
		if (m_ParentCornerButton != null)
		{
			m_ParentCornerButton.gameObject.SetActive(false);
		}
		
		if (m_BackButton != null)
		{
			m_BackButton.gameObject.SetActive(false);
		}
		
		if (m_SaveButton != null)
		{
			m_SaveButton.gameObject.SetActive(false);
		}
		
		if (m_EmailButton != null)
		{
			m_EmailButton.gameObject.SetActive(false);
		}
		
		if (m_FacebookButton != null)
		{
			m_FacebookButton.gameObject.SetActive(false);
		}
		
		// Without a flow manager nothing else calls OnViewLoaded, so the view loads itself one
		// frame later.
		if (FlowManager.IsInstanceNull)
		{
			StartCoroutine(PostStart());
		}
	}

	/**
	 *	Special start function that must be called at the end of the Start function, if there is no Flow manager in the scene.
	**/
	private IEnumerator PostStart()
	{
		// Waiting one frame lets the other objects finish their own Start before localization and
		// loading run.
		yield return null;
		LocalizationManager.Instance.InitWithSavedLanguage();
		OnViewLoaded(new Dictionary<string, object>());
		OnViewOpened();
	}
	
	/**
	 * @see StateView#OnViewLoaded
	**/
	public override void OnViewLoaded(Dictionary<string, object> parameters)
	{
		base.OnViewLoaded(parameters);
		
		// Shows the appropriate buttons
		if (m_ExitButton != null)
		{
			// Exit and parent-page buttons belong to a recipe being played; back, save, e-mail and
			// Facebook only appear when reviewing a recipe, where m_RecipeStep is null.
			m_ExitButton.gameObject.SetActive(m_RecipeStep != null);
		}
		
		if (m_ParentCornerButton != null)
		{
			m_ParentCornerButton.gameObject.SetActive(m_RecipeStep != null);
		}
		
		if (m_BackButton != null)
		{
			m_BackButton.gameObject.SetActive(m_RecipeStep == null);
		}
		
		if (m_SaveButton != null)
		{
			m_SaveButton.gameObject.SetActive(m_RecipeStep == null);
		}
		
		if (m_EmailButton != null)
		{
			// The e-mail button is also hidden when the device cannot send e-mail.
			m_EmailButton.gameObject.SetActive(m_RecipeStep == null && SharingManager.Instance.CanSendEmail());
		}
		
		if (m_FacebookButton != null)
		{
			m_FacebookButton.gameObject.SetActive(m_RecipeStep == null);
		}
		
		// Check if the data to build the final step are waiting to be retrieved in the parameters
		if (parameters.ContainsKey("recipe"))
		{
			// A recipe passed in means it was already built and saved, so LoadRecipeData will not
			// build or save it again.
			m_IsAStep = false;
			m_CompletedRecipeData = (CompletedRecipeData)parameters["recipe"];
		}
		
		if (parameters.ContainsKey("dessertPhoto"))
		{
			m_DessertPhoto = (Texture2D)parameters["dessertPhoto"];
		}
		else
		{
			// Without an explicit photo, the photo taken while the recipe was being made is used.
			m_DessertPhoto = RecipeManager.Instance.DessertPhoto;
		}
		
		LoadRecipeData();
	}

	/**
	 * @see RecipeStepView#StartClosingSequence
	**/
	protected override void StartClosingSequence()
	{
		OnViewClosed();
	}
	
	/**
	 * Builds and saves the completed recipe data if needed, then updates the view.
	**/
	protected virtual void LoadRecipeData()
	{
		EnableButtons(true);
		
		// Build the completed receip data here if not done before, and save it right away
		if (m_CompletedRecipeData == null && RecipeManager.Instance.Recipe != null)
		{
			string title = LocalizationManager.Instance.GetLocalizedString(GameEnums.AssetNameToEnum(RecipeManager.Instance.Recipe.RecipeName));
			string ingredientsTitle = LocalizationManager.Instance.GetLocalizedString(LOCALIZED_KEY_INGREDIENTS_TITLE);
			string instructionsTitle = LocalizationManager.Instance.GetLocalizedString(LOCALIZED_KEY_INSTRUCTIONS_TITLE);
			
			m_CompletedRecipeData = new CompletedRecipeData(title, ingredientsTitle, GetIngredients(), instructionsTitle, GetInstructions(), RecipeManager.Instance.NewlyCompletedSpecialOrder);
			
			SaveRecipe();
		}
		
		// Order matters: texts must be set before the instructions are positioned, and the
		// positions must be final before the collider is fitted and the photo is taken.
		UpdateVisual();
		SetRecipeScreenshot();
		SetInstructionsPosition();
		UpdateScrollableView();
		
		// Save the current render of the recipe w/ all texts and screenshot
		this.StartStoppableCoroutine(SaveRecipePhoto(), false);
	}
	
	/**
	 * @see Observer#OnNotify
	**/
	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);
		
		if (subject is UIButton && args is ButtonComponent.ButtonState &&
			(ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.RELEASED)
		{
			switch(((UIButton)subject).m_UIButtonID)
			{
				case (int)eStepButtons.FACEBOOK:
				{
					// Sharing uses the rendered page from SaveRecipePhoto, not the raw dessert
					// photo.
					SharingController.PostOnFacebook(RecipeManager.Instance.RecipePhoto, EMAIL_ATTACHMENT_NAME,
													 LOCALIZED_KEY_FACEBOOK_TEXT, LOCALIZED_KEY_FACEBOOK_URL);
					break;
				}
				case (int)eStepButtons.EMAIL:
				{
					SharingController.SendEmail(RecipeManager.Instance.RecipePhoto, EMAIL_ATTACHMENT_PATH, EMAIL_ATTACHMENT_NAME,
												LOCALIZED_KEY_ATTACHMENT_NAME, LOCALIZED_KEY_EMAIL_SUBJECT, LOCALIZED_KEY_EMAIL_BODY_PART_1, 
												LOCALIZED_KEY_EMAIL_BODY_PART_2, LOCALIZED_KEY_EMAIL_URL);
					break;
				}
				case (int)eStepButtons.SAVE:
				{
					// Add image to Camera roll
					SharingController.AddToPhotoLibrary(RecipeManager.Instance.RecipePhoto, LOCALIZED_KEY_ATTACHMENT_NAME);
					break;
				}
				case (int)eStepButtons.EXIT:
				{
					OnExitButtonClicked();
					break;
				}
				case (int)eStepButtons.PARENTPAGE:
				{
					if (m_RecipeStep != null)
					{
						// Only a played recipe has a step state to leave; in review mode the view
						// just goes to the parent page.
						m_StepState = eStepState.EXITING;
					}
					GenericFunctions.Instance.GoToParentPage();
					break;
				}
			}
		}
	}
	
	/**
	 * Updates the recipe data and UI
	**/
	protected virtual void UpdateVisual()
	{
		if (m_CompletedRecipeData != null)
		{
			// Updates title text
			if (m_TitleText != null)
			{
				m_TitleText.UpdateText(m_CompletedRecipeData.RecipeTitle);
			}
			
			// Updates ingredient text
			if (m_IngredientsTitleText != null)
			{
				m_IngredientsTitleText.UpdateText(m_CompletedRecipeData.IngredientsTitle);
			}
			
			// Updates instructions text
			if (m_InstructionsTitleText != null)
			{
				m_InstructionsTitleText.UpdateText(m_CompletedRecipeData.InstructionsTitle);
			}
			
			// Updates ingredients list
			if (m_IngredientListText != null)
			{
				m_IngredientListText.SetText(m_CompletedRecipeData.Ingredients);
			}
			
			// Updates instructions list
			if (m_InstructionsListText != null)
			{
				m_InstructionsListText.SetText(m_CompletedRecipeData.Instructions);
			}
		}
	}
	
	/**
	 * @see RecipeStepView#OnStepStarted
	**/
	protected override void OnStepStarted()
	{
		base.OnStepStarted();
		
		EnableButtons(true);
	}
	
	/**
	 * Gets the whole Ingredients text with the placeholders for quantity replaced, but without formatting.
	 * @param exceptionSteps Ingredients from these steps will not be added to the list.
	 * @return The full text.
	**/
	protected virtual string GetIngredients(List<string> exceptionSteps = null)
	{
		string ingredients = string.Empty;
		
		if (!string.IsNullOrEmpty(RecipeManager.Instance.Recipe.IngredientKey))
		{
			ingredients = LocalizationManager.Instance.GetLocalizedString(RecipeManager.Instance.Recipe.IngredientKey);
			
			if (!string.IsNullOrEmpty(ingredients))
			{
				for (int i = 0; i < RecipeManager.Instance.Recipe.NbRecipeSteps; i++)
				{
					RecipeStep step = RecipeManager.Instance.Recipe.GetRecipeStep(i);
					bool exception = false;
					
					if (exceptionSteps != null)
					{
						foreach (string stepTypeName in exceptionSteps)
						{
							Type stepType = Type.GetType(stepTypeName);
							
							if (step.GetType() == stepType)
							{
								exception = true;
							}
						}
					}
					
					// A negative section index means the step adds no ingredient text; an excepted
					// step's placeholder is left in the text.
					if (!exception && step.IngredientSectionIndex >=0)
					{
						// Example: a section index of 2 replaces every "{2}" in the localized text
						// with that step's ingredient text.
						ingredients = ingredients.Replace("{"+step.IngredientSectionIndex+"}", step.GetIngredientText());
					}
				}
				
				// Cleans up the bulleted list and puts some separators for split text
				ingredients = ingredients.Replace("\r\n", "\n");
				ingredients = ingredients.Replace("\r", "\n");
				string[] lines = ingredients.Split('\n');
				ingredients = string.Empty;
				foreach (string line in lines)
				{
					if (!string.IsNullOrEmpty(line.Trim()))
					{
						// The "/" on its own line is the line-break marker that
						// SharingTextArea.Build treats as a forced new line. Blank lines are
						// dropped.
						ingredients += line + "\n/\n";
					}
				}
			}
		}
		
		return ingredients;
	}

	/**
	 * Gets the whole Instructions text with the placeholders for quantity replaced, but without formatting.
	 * @return The full text.
	**/
	protected virtual string GetInstructions()
	{
		string instructions = string.Empty;
		
		if (!string.IsNullOrEmpty(RecipeManager.Instance.Recipe.InstructionKey))
		{
			instructions = LocalizationManager.Instance.GetLocalizedString(RecipeManager.Instance.Recipe.InstructionKey);
			
			if (!string.IsNullOrEmpty(instructions))
			{
				for (int i = 0; i < RecipeManager.Instance.Recipe.NbRecipeSteps; i++)
				{
					RecipeStep step = RecipeManager.Instance.Recipe.GetRecipeStep(i);
					if (step.InstructionSectionIndex >=0)
					{
						instructions = instructions.Replace("{"+step.InstructionSectionIndex+"}", step.GetInstruction());
					}
				}
				
				// Cleans up the numbered list and puts some separators for split text
				instructions = instructions.Replace("\r\n", "\n");
				instructions = instructions.Replace("\r", "\n");
				string[] lines = instructions.Split('\n');
				int index = 1;
				instructions = string.Empty;
				foreach (string line in lines)
				{
					if (!string.IsNullOrEmpty(line.Trim()))
					{
						// Numbering counts only non-blank lines, for example "1. Mix\n/\n2.
						// Bake\n/\n".
						instructions += string.Format("{0}. {1}\n/\n", index++, line);
					}
				}
			}
		}
		
		return instructions;
	}
	
	/**
	 * Saves the recipe in the history.
	**/
	protected void SaveRecipe()
	{
		// Prepare additional gallery info
		Dictionary<string, object> additionalGalleryInfo = new Dictionary<string, object>();			
		additionalGalleryInfo.Add("RECIPE", m_CompletedRecipeData);
		
		// Add custom completed recipe to the gallery, and save it
		if (m_DessertPhoto != null)
		{
			// A copy of the photo goes to the gallery, so the gallery item does not share the
			// texture held by this view.
			GalleryItemManager.Instance.AddToGallery(UnityEngine.Object.Instantiate(m_DessertPhoto) as Texture2D, additionalGalleryInfo);
		}
		SaveManager.Instance.Save();
	}
	
	/**
	 * Set the dessert photo for the recipe screenshot
	**/
	protected void SetRecipeScreenshot()
	{
		if (m_RecipeScreenshot.material != null)
		{
			m_RecipeScreenshot.material.mainTexture = m_DessertPhoto;
		}
	}
	
	/**
	 * Pushes the list of instructions after the dessert screenshot and the ingredients list
	**/
	protected void SetInstructionsPosition()
	{
		// Gets the lowest point of the screenshot, and the lowest point of the ingredients list.
		// Pushes the Instructions list down if it is higher than the list using a snapping method to display an entire line
		// The instructions will therefore be anchored to the bottom of the ingredients lists
		
		float limit = float.MaxValue;
		bool groupedShapes = false;
		// groupedShapes ends true only if a screenshot renderer is the lowest shape, in which case
		// room for the instructions title is added.
		foreach (Renderer rend in m_RecipeScreenshotContainer.GetComponentsInChildren<Renderer>())
		{
			if (rend.bounds.min.y < limit)
			{
				limit = rend.bounds.min.y;
				groupedShapes = true;
			}
		}
		
		foreach (Renderer rend in m_IngredientListText.GetComponentsInChildren<Renderer>())
		{
			if (rend.bounds.min.y < limit)
			{
				limit = rend.bounds.min.y;
				groupedShapes = false;
			}
		}
		
		float marginFromIngredientList = Mathf.Abs(limit - m_IngredientListText.transform.position.y)
										 + (groupedShapes && m_InstructionsTitleText != null ? m_InstructionsTitleText.GetComponent<BoxCollider>().size.y : 0);
		// Rounding up to whole lines keeps the instructions aligned to the text line grid.
		// Example: a margin of 95 with a line height of 40 gives 3 lines, an offset of 120.
		float lineMultiple = Mathf.Ceil(marginFromIngredientList / m_LineHeight);
		float verticalOffset = lineMultiple * m_LineHeight;
		float instructionYPosition = m_IngredientListText.transform.position.y - verticalOffset;
		Vector3 instructionListPosition = m_InstructionsListText.transform.position;
		// The list is only ever pushed down, never raised above its placed position.
		instructionListPosition.y = Math.Min(instructionYPosition, m_InstructionsListText.transform.position.y);
		
		m_InstructionsListText.transform.position = instructionListPosition;
	}

	/**
	 * @see RecipeStepView#BeginPausePanelStep
	**/
	protected override void BeginPausePanelStep(bool showPauseButton)
	{
		PausePanelController.Instance.Hide();
	}
	
	/**
	 * Updates the ScrollableView box collider so that it matches the text size.
	**/
	protected virtual void UpdateScrollableView()
	{
		if (m_RecipeCollider != null && m_ScrollableView != null)
		{
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
			Vector2 max = new Vector2(float.MinValue, float.MinValue);
			
			foreach(Renderer rend in m_TitleText.GetComponentsInChildren<Renderer>())
			{
				if (rend.bounds.min.x < min.x)
				{
					min.x = rend.bounds.min.x;
				}
				if (rend.bounds.min.y < min.y)
				{
					min.y = rend.bounds.min.y;
				}
				if (rend.bounds.max.x > max.x)
				{
					max.x = rend.bounds.max.x;
				}
				if (rend.bounds.max.y > max.y)
				{
					max.y = rend.bounds.max.y;
				}
			}
			// The collider's top is lowered by the title's local Y offset.
			max.y -= m_TitleText.transform.localPosition.y;
			
			float width = max.x - min.x;
			float height = max.y - min.y;
			
			m_RecipeCollider.center = m_RecipeCollider.transform.InverseTransformPoint(new Vector3(min.x + width/2, min.y + height/2, m_RecipeCollider.center.z));
			m_RecipeCollider.size = new Vector3(width, height, m_RecipeCollider.size.z);
			
			BoxCollider coll = m_ScrollableView.GetComponent<BoxCollider>();
			if (coll != null)
			{
				// The scroll collider is as tall as the whole screen (twice the orthographic size)
				// and hangs below its origin.
				coll.size = new Vector3(coll.size.x, CameraManager.Instance.MainCamera.orthographicSize*2, coll.size.z);
				coll.center = new Vector3(coll.center.x, coll.size.y / -2f, coll.center.z);
			}
			
			m_ScrollableView.Refresh();
		}
	}
	
	/**
	 * Enables or disables all the buttons that were hidden during the playing of the recipe steps (back to menu, etc.)
	 * Used to avoid multi-tap to cause issue when already exiting steps.
	 * @param isEnabled Should we turn on or off the buttons?
	**/
	protected virtual void EnableButtons(bool isEnabled)
	{
		// Disabling the colliders stops further taps while the step is exiting.
		foreach(Subject button in m_SubjectsList)
		{
			if (button != null && button.collider != null)
			{
				button.collider.enabled = isEnabled;
			}
		}
		
		if (m_ScrollableView != null)
		{
			m_ScrollableView.collider.enabled = isEnabled;
		}
	}

	/**
	 * Callback when the exit button is pressed
	**/
	protected virtual void OnExitButtonClicked()
	{
		m_StepState = RecipeStepView<T>.eStepState.EXITING;
		
		// Exits the recipe - always destroys any existing recipe
		RecipeManager.Instance.ExitRecipe();
	}

	private void SharingResult(SharingManager.sSharingDelegate result)
	{
		if (result.result == SharingManager.eSharingResult.SUCCESS)
		{
			if (result.description == SharingManager.eSharingDescription.SENT)
			{
				// Nothing to do once the email is sent
			}
			else if (result.description == SharingManager.eSharingDescription.DISCARDED)
			{
				// A discarded result triggers the photo-library popup flow action.
				FlowManager.Instance.TriggerAction(FLOW_ACTION_PHOTO_LIBRARY_POPUP, null, null);
			}
		}
		else if (result.description == SharingManager.eSharingDescription.PHOTOS_RESTRICTED)
		{
			BakingCommonFunctions.Instance.ShowPhotosRestrictedPopup();
		}
	}
	
	/**
	 * Saves the current recipe screen as a texture that will be sent via email.
	**/
	private IEnumerator SaveRecipePhoto()
	{
		yield return new WaitForEndOfFrame();
		
		// Move the bottom log within the camera
		if (m_BottomLogo != null)
		{
			m_BottomLogo.SetActive(true);
		}
		
		// Moves and resizes the camera to take the best photo based on the recipe
		float height = m_RecipeCollider.size.y;
		m_EmailRenderCamera.transform.position = new Vector3(0f,
			 												 m_RecipeCollider.bounds.center.y,
															 m_EmailRenderCamera.transform.position.z);
		// The orthographic size is half the view height, so the camera frames the recipe
		// collider's full height.
		m_EmailRenderCamera.orthographicSize = height/2;
		
		int sizeHeight = HardwareManager.Instance.IsLowEndDevice() ? LOW_END_RECIPE_TEXTURE_SIZE : REGULAR_RECIPE_TEXTURE_SIZE;
		// The width keeps the collider's aspect, scaled by 1024/height. Example: height 2048 on a
		// regular device gives 1024 × 512.
		float sizeWidth = sizeHeight * ((float)REGULAR_RECIPE_TEXTURE_SIZE / height);
		RecipeManager.Instance.RecipePhoto = ImageManager.RenderToTexture(m_EmailRenderCamera, (int)sizeWidth, sizeHeight, TextureFormat.RGB24, RenderTextureFormat.Default, null, true, true);
		
		// Move back the bottom log to be doesn't appear in the screen
		if (m_BottomLogo != null)
		{
			// The logo is shown only while the shared image renders.
			m_BottomLogo.SetActive(false);
		}
	}
}
