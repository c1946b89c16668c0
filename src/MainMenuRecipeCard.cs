using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuRecipeCard : MonoBehaviour
{
	#region Inspector Members
	public LocalizedText m_Text = null;
	public string m_RecipeType = string.Empty;
	public List<LandanoSprite> m_Stars = new List<LandanoSprite>();
	#endregion

	#region Constants
	private const string COMPLETION_STAR_ON = "star_on";
	private const string COMPLETION_STAR_OFF = "star_off";
	private const float PUNCH_AMOUNT = 1.0f;
	#endregion

	#region Public Members
	public AudioClip m_StarAppearsClip;
	#endregion

	#region Private Members
	private GameObject m_Sparkles;
	private int m_NbStarsCompleted;
	private StarAnimationCompleted m_OnStarAnimationCompleted;
	#endregion

	#region Properties
	/// <summary>
	/// Counts every completed order of this recipe, even past the number of star sprites.
	/// </summary>
	public int NbStarsCompleted
	{
		get { return m_NbStarsCompleted; }
	}
	#endregion
	
	#region MonoBehaviour Methods
	private void Awake()
	{	
		// Need to update the stars from code.
		UpdateStars(true);
	}

	private void OnDestroy ()
	{
		m_Stars.Clear ();
		m_Stars = null;
		m_OnStarAnimationCompleted = null;
		m_StarAppearsClip = null;
	}
	#endregion

	#region Event Handlers
	/// <summary>
	/// 
	/// </summary>
	/// <param name="updateLastStar"></param>
	public void UpdateStars(bool updateLastStar)
	{
		foreach(LandanoSprite star in m_Stars)
		{
			star.SwitchSprite(COMPLETION_STAR_OFF);
		}
		
		m_NbStarsCompleted = 0;
		foreach (SpecialOrder order in SpecialOrderManager.Instance.SpecialOrders)
		{
			if (order.Recipe == m_RecipeType && order.IsCompleted)
			{				
				// Extra completed orders beyond the sprite list keep counting but light no sprite.
				if (m_NbStarsCompleted < m_Stars.Count)
				{					
					m_Stars[m_NbStarsCompleted].SwitchSprite(COMPLETION_STAR_ON);
				}

				m_NbStarsCompleted++;
			}
		}	

		// With false, the newest star stays off so ShowLastStarAnimation can reveal it.
		if(!updateLastStar)
		{
			// Cheating on the last star if trying to display the last star animation.
			if(m_NbStarsCompleted > 0 && m_NbStarsCompleted <= m_Stars.Count)
			{
				// If completed orders exceed the star sprites, the newest one lit no sprite.
				m_Stars[m_NbStarsCompleted-1].SwitchSprite(COMPLETION_STAR_OFF);
			}
		}


		// Only an exact match counts; more completions than stars skip SetSpecialCard.
		if(m_NbStarsCompleted == m_Stars.Count)
		{
			SetSpecialCard();
		}
	}

	public void ShowLastStarAnimation(StarAnimationCompleted onStarAnimationCompleted = null)
	{
		if(m_NbStarsCompleted <= 0)
		{
			// No star to display animation for.
			return;
		}

		// Turns on the star that UpdateStars(false) left off.
		int lastStar = Mathf.Min(m_NbStarsCompleted, m_Stars.Count) - 1;
		m_Stars[lastStar].SwitchSprite(COMPLETION_STAR_ON);

		m_Sparkles = m_Stars[lastStar].GetComponent<StarSparkles>().m_StarSparkle;
		
		// Save the callback for when the animation is completed.
		m_OnStarAnimationCompleted = onStarAnimationCompleted;
		
		// Without sparkles no punch runs, so the completion callback is never called.
		if(m_Sparkles != null)
		{
			m_Sparkles.SetActive(true);
			
			// Duration is five times the punch amount, 5 seconds with an amount of 1.
			PunchScale(PUNCH_AMOUNT * 5);
		}
	}
	
	/// <summary>
	/// 
	/// </summary>
	/// <param name="recipeName"></param>
	public void SetRecipeType(string recipeName)
	{
		m_RecipeType = recipeName;
		m_Text.SetKey(recipeName);	

		UpdateStars(true);
	}

	/// <summary>
	/// Animate
	/// </summary>
	public delegate void StarAnimationCompleted();

	#endregion
	
	#region Private Methods
	private void SetSpecialCard()
	{
		// Nothing happening in this function right now as
		//  the special card is already animating as a part of the step animation in all SO recipe
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="duration"></param>
	private void PunchScale(float duration)
	{
		// Z stays 0 so only the sprite's flat scale punches.
		Vector3 amount = new Vector3(PUNCH_AMOUNT, PUNCH_AMOUNT, 0.0f);

		Hashtable ht = new Hashtable();
		ht.Add("amount", amount);
		ht.Add("time", duration);
		ht.Add("easetype", iTween.EaseType.linear);
		// iTween sends this message to the card itself, which is why OnAnimationCompleted is
		// public.
		ht.Add("oncomplete", "OnAnimationCompleted");
		ht.Add("oncompletetarget", gameObject);
		
		iTween.PunchScale(m_Sparkles, ht);

		// Play star animation sfx.
		AudioManager.Instance.PlaySFX(m_StarAppearsClip);
	}

	/// <summary>
	/// Animation done, clean-up.
	/// </summary>
	public void OnAnimationCompleted()
	{
		if(m_OnStarAnimationCompleted != null)
		{
			m_OnStarAnimationCompleted();
		}
	}
	
	private void HideItems()
	{
		if(m_Sparkles != null)
		{
			if(m_Sparkles.activeInHierarchy)
			{
				m_Sparkles.SetActive(false);
			}
		}
	}
	#endregion
}
