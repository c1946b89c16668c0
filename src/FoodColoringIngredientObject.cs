using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Food coloring ingredient object.
/// Handles Food coloring states
/// </summary>
public class FoodColoringIngredientObject : TappableIngredientObject
{
	#region Constants
	private const float DROP_DURATION = 0.5f;
	/// <summary>
	/// Horizontal shift from the bowl's add anchor, in world units, where the drop lands.
	/// </summary>
	private const float DROP_OFFSET = -50.0f;
	#endregion

	#region Types

	/// <summary>
	/// All possible events.
	/// </summary>
	/// <value>SplashEnded, AllIngredientsTapped.</value>
	public enum eEvents
	{
		/// <summary>
		/// The splash ended.
		/// </summary>
		SplashEnded,
		/// <summary>
		/// All ingredients have been tapped
		/// </summary>
		AllIngredientsTapped,
	}
	#endregion	
	
	#region Members
	/// <summary>
	/// The m_ drop.
	/// </summary>
	public BudgeSprite m_Drop;
	/// <summary>
	/// The m_ splash.
	/// </summary>
	public BudgeSprite m_Splash;
	
	/// <summary>
	/// The m_ drops.
	/// </summary>
	protected List<GameObject> m_Drops = new List<GameObject>();
	#endregion

	#region Methods
	#region Monobehaviour

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected virtual void Awake()
	{
		if (m_Drop != null)
		{
			// Templates stay hidden; DisplaySplash shows copies instead.
			m_Drop.gameObject.SetActive(false);
		}
		if (m_Splash != null)
		{
			m_Splash.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_Drop = null;
		m_Splash = null;
	}
	#endregion

	/// <summary>
	/// Stops the splash.
	/// </summary>
	public virtual void StopSplash()
	{
		// Goes backwards over the list while destroying its entries.
		for (int i = m_Drops.Count - 1; i >= 0; --i)
		{
			GameObject lGO = m_Drops[i];
			if (lGO != null)
			{
				InterpolationAnimation lAnim = lGO.GetComponentInChildren<InterpolationAnimation>();
				if (lAnim != null)
				{
					// The tween is stopped before destroying its object so its end callback does
					// not run on a destroyed drop.
					lAnim.StopAnimation();
				}
				Destroy(lGO);
			}
		}
		m_Drops.Clear();
	}

	/// <summary>
	/// Raises the item displayed event.
	/// </summary>
	public override void OnItemDisplayed()
	{
		base.OnItemDisplayed();
		m_CurrentState = eIngredientObjectState.ADD_INGREDIENTS;
	}
	#endregion

	#region Callbacks
	/// <summary>
	/// Raises the tap event.
	/// </summary>
	protected override void OnTap()
	{
		base.OnTap();

		// Display the splash on the bowl
		DisplaySplash();
	}

	/// <summary>
	/// Raises the all ingredient tapped event.
	/// </summary>
	protected override void OnAllIngredientTapped()
	{
		// Deactivated before changing state so no further taps are taken during the change.
		IsActive = false;
		UpdateToNextState();
		NotifyObservers(eEvents.AllIngredientsTapped);
	}
	#endregion

	/// <summary>
	/// Displaies the splash.
	/// </summary>
	protected virtual void DisplaySplash()
	{
		// Create a new splash at same position in our tapped position
		BudgeSprite lDrop = Instantiate(m_Drop) as BudgeSprite;
		// Position, rotation and scale are copied from the template, since the instance is not
		// parented to it.
		lDrop.transform.position = m_Drop.transform.position;
		lDrop.transform.eulerAngles = m_Drop.transform.eulerAngles;
		lDrop.transform.localScale = m_Drop.transform.localScale;
		lDrop.gameObject.SetActive(true);

		m_Drops.Add(lDrop.gameObject);

		// Tween it to the tap position and keep what's on the y and z axes
		Bowl lBowl = RecipeManager.Instance.BowlsInRecipe[RecipeManager.Instance.GetCurrentRecipeStep().RecipeStepBowl(string.Empty)] as Bowl;
		Vector3 lBottomPos = lBowl.BowlContentController.CurrentBowlContent.transform.position;
		// x comes from the bowl's add anchor plus DROP_OFFSET, and y and z come from the content.
		lBottomPos = new Vector3(lBowl.m_AddIngredientAnchor.position.x + DROP_OFFSET, lBottomPos.y, lBottomPos.z);
		InterpolationAnimation lAnim = InterpolationAnimation.InterpolateObject(lDrop.gameObject, 
			lBottomPos, 
			lDrop.transform.eulerAngles, 
			lDrop.transform.localScale, 
			DROP_DURATION, 
			InterpolationAnimation.EaseInOutType.Expo, 
			OnDropSplashEnded);
		lAnim._IsLocal = false;
		lAnim.StartAnimation();
	}

	/// <summary>
	/// Raises the drop splash ended event.
	/// </summary>
	/// <param name="drop">Drop.</param>
	protected virtual void OnDropSplashEnded(GameObject drop)
	{
		// The drop may already have been removed and destroyed by StopSplash, so removal is
		// guarded.
		if (m_Drops.Contains(drop))
		{
			m_Drops.Remove(drop);
		}
		Destroy(drop);

		// Sent on every splash end, including after all taps are done.
		NotifyObservers(eEvents.SplashEnded);
	}

	/// <summary>
	/// Raises the step change event.
	/// </summary>
	public override void OnStepChange()
	{
		base.OnStepChange();

		switch (m_CurrentState)
		{
		case eIngredientObjectState.ADD_INGREDIENTS:
			// Leaving the step while still adding turns the object off and moves it on, so it
			// takes no more taps.
			IsActive = false;
			UpdateToNextState();
			break;

		default:
			break;
		}
	}
}
