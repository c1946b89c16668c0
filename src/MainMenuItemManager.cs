using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Item manager class to handle logic unique to Main Menu
/// </summary>
public class MainMenuItemManager : ItemManager
{
	#region Constants
	private const string INTRO_VO_PATH = "SpecialOrders/SSBS_Orders01";
	private const string LANDANO_ANNOUNCEMENT_KEY = "LandanoAnnouncement";
	#endregion Constants

	#region Exposed members
	public MainMenuView m_MainMenuView = null;
	public AudioClip[] m_RandomSwipeSFX = null;
	public AudioClip m_ScrollClip = null;
	public AudioClip m_ScrollEndClip = null;
	#endregion Exposed members
	
	#region Protected members
	private bool m_TouchStarted = false;
	private List<UIButton> m_DownButtons = new List<UIButton>();
	#endregion Protected members

	#region Main Methods
	protected override void Start()
	{
		base.Start();

		// Entering the menu resumes in case a previous scene left the game paused.
		PauseManager.Instance.Resume();

		// Play VO
		AudioManager.Instance.PlayVOSFXWithCallback(INTRO_VO_PATH, null);
	}
	
	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject,args);

		if(m_MainMenuView != null && m_MainMenuView.State != View.eStateId.OPENED)
		{
			return;
		}	
	}
	#endregion Main Methods 

	#region Event Handlers
	/// <summary>
	/// Handles button up events.
	/// </summary>
	/// <param name="button">Button.</param>
	protected override void OnButtonUp(UIButton button)
	{
		base.OnButtonUp(button);

		// Remembered buttons are cancelled on the next scroll move, so a drag does not leave a
		// button in a pressed state.
		if(!m_DownButtons.Contains(button))
		{
			m_DownButtons.Add(button);
		}
	}

	/// <summary>
	/// Handles item touch taps.
	/// </summary>
	/// <param name="itemContainer">Item container.</param>
	protected override void OnItemTouchTap(ItemContainer itemContainer)
	{
		base.OnItemTouchTap(itemContainer);

		// The announcement card is not a recipe and takes only the base tap handling.
		if(itemContainer.m_ItemId == LANDANO_ANNOUNCEMENT_KEY)
		{
			return;
		}

		// Try to load a recipe scene only if nothing else is displayed.
		string name = itemContainer.m_ItemId;
		// Only item ids that map to a defined dessert type load a recipe or open the store;
		// anything else is ignored.
		if(Enum.IsDefined(typeof(BakingEnums.eDessertTypes), BakingEnums.AssetNameToEnum(name)))
		{
			if(LockableItem.IsItemUnlocked(name))
			{
				// Load recipe.
				RecipeManager.Instance.LoadRecipe(name);
			}
			else
			{
				// Main Menu hack, need to force the OnButtonPress event of the UIButton associated 
				// to the item selected by the user.
				if(m_MainMenuView != null)
				{
					// Forcing the OnButtonUp.
					m_MainMenuView.SetLockedItemClicked(true);
				}
				
				// Load store.
				GenericFunctions.Instance.OpenStore("Main Menu", name, false);
			}
		}
	}

	protected override void OnItemSnap(ScrollDataItem dataItem)
	{
		AudioManager.Instance.PlaySFX(m_ScrollEndClip);

		base.OnItemSnap(dataItem);
	}

	protected override void OnScrollTouchBegin(ScrollTouchController scrollTouchController)
	{
		m_TouchStarted = true;

		base.OnScrollTouchBegin(scrollTouchController);
	}

	protected override void OnScrollTouchMove (ScrollTouchController scrollTouchController)
	{
		base.OnScrollTouchMove (scrollTouchController);

		// Plays at most one random swipe sound per touch; the flag is set again only on the next
		// touch begin.
		if(m_RandomSwipeSFX != null && m_TouchStarted && m_RandomSwipeSFX.Length > 0)
		{
			int index = UnityEngine.Random.Range(0,m_RandomSwipeSFX.Length);

			// Empty slots in the clip array are skipped silently.
			if (null != m_RandomSwipeSFX[index])
			{
				AudioManager.Instance.PlaySFX(m_RandomSwipeSFX[index]);
			}

			m_TouchStarted = false;
		}

		foreach(UIButton button in m_DownButtons)
		{
			if(button != null)
			{
				button.CancelButton();
			}
		}

		// Buttons are cancelled only once per move, then forgotten.
		m_DownButtons.Clear();
	}
	#endregion Event Handlers
}
