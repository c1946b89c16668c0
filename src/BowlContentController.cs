/*
 * Tracks the special ingredients placed in a bowl, keyed by ingredient type with each list in
 * insertion order, and relays events to the currently selected BowlContent. OnIngredientAdded
 * turns solid or other ingredients into per-unit add or remove calls. Adding loads an object,
 * positions it, stores it and notifies the content. Removing takes the last object of its type,
 * notifies the content and destroys its game object. Mixing drives every special ingredient,
 * refreshes the bowl tint, forwards to the current content and stops the simmering loop that
 * liquids start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Bowl))]
public class BowlContentController : MonoBehaviour
{
	public AudioClip m_SimmeringSFXLoop;

	/*
	 * Used when there is more than 1 bowl in a recipe item. (cinna-batter)
	 */
	protected int m_CurrentSubContainerIndex = 0;

	protected Dictionary<string, List<SpecialIngredient>> m_SpecialIngredients = new Dictionary<string, List<SpecialIngredient>>();

	public List<BowlContent> m_BowlContents = new List<BowlContent>();

	protected Bowl m_Bowl;

	public Dictionary<string, List<SpecialIngredient>> SpecialIngredients
	{
		get { return m_SpecialIngredients; }
	}

	public Transform TransferAnchor
	{
		// An index past the end falls back to the last content.
		get { return m_BowlContents[m_CurrentSubContainerIndex > m_BowlContents.Count - 1 ? m_BowlContents.Count - 1 : m_CurrentSubContainerIndex].TransferAnchor; }
	}

	public int SubContainerIndex
	{
		get { return m_CurrentSubContainerIndex; }
		set
		{
			// Out-of-range values, negatives included, reset the index to 0 rather than clamping
			// it.
			m_CurrentSubContainerIndex = value >= 0 && value < m_BowlContents.Count ? value : 0;
		}
	}

	public BowlContent CurrentBowlContent
	{
		get { return m_BowlContents[m_CurrentSubContainerIndex > m_BowlContents.Count - 1 ? m_BowlContents.Count - 1 : m_CurrentSubContainerIndex]; }
	}

	protected virtual void Start()
	{
		m_Bowl = GetComponent<Bowl>();
	}

	protected virtual void OnDestroy()
	{
		if (m_SpecialIngredients != null)
		{
			// Destroys each tracked ingredient, then empties and drops both collections.
			foreach (List<SpecialIngredient> specialIngredients in m_SpecialIngredients.Values)
			{
				foreach (SpecialIngredient specialIngredient in specialIngredients)
				{
					Destroy(specialIngredient);
				}
				specialIngredients.Clear();
			}
			m_SpecialIngredients.Clear();
			m_SpecialIngredients = null;
		}

		if (m_BowlContents != null)
		{
			m_BowlContents.Clear();
			m_BowlContents = null;
		}

		// The audio manager is only touched when its instance exists.
		if (null != m_SimmeringSFXLoop && !AudioManager.IsInstanceNull)
		{
			AudioManager.Instance.RemoveLoopingSFX("Simmering");
		}

		m_Bowl = null;
	}

	public virtual void ClearSpecialIngredients()
	{
		// create copy
		List<KeyValuePair<string, List<SpecialIngredient>>> specialIngredients = new List<KeyValuePair<string, List<SpecialIngredient>>>();
		foreach (KeyValuePair<string, List<SpecialIngredient>> item in m_SpecialIngredients)
		{
			specialIngredients.Add(item);
		}

		// delete items
		foreach (KeyValuePair<string, List<SpecialIngredient>> ingredientLayer in specialIngredients)
		{
			List<SpecialIngredient> layers = ingredientLayer.Value;
			// Calls removal once per object of the type. Each call takes the last remaining
			// object.
			for (int i = layers.Count - 1; i >= 0; i--)
			{
				RemoveSpecialIngredient(ingredientLayer.Key);
			}
		}

		specialIngredients.Clear();
		// empy dictionary
		m_SpecialIngredients.Clear();
	}

	#region IRecipeItem Implementation
	public virtual void Reset()
	{
		foreach (BowlContent bowlContent in m_BowlContents)
		{
			bowlContent.Reset();
		}
	}

	public virtual void OnTransfer(bool isTransferEnabled)
	{
		// Only the current sub-container is told.
		CurrentBowlContent.EnableTransfer(isTransferEnabled);
	}
	#endregion

	/*
	 * Tell provider Item to react with mixing action
	 */
	public virtual 
	void OnMixingAction (float ratio)
	{
		// handle ingredients animation
		foreach (SpecialIngredient layer in GetSpecialIngredients())
		{
			if (layer != null)
			{
				// Each ingredient animates to the mix ratio before the bowl tint is recomputed.
				layer.OnMixed(ratio);
			}
		}
		
		if (m_Bowl != null)
		{
			m_Bowl.UpdateAverageTint();
		}

		CurrentBowlContent.OnMixingAction(ratio);

		// Mixing ends any simmering that a liquid addition started.
		StopSimmeringSFXLoop();
	}

	public virtual
	void ResetSpecialIngredient(string ingredientType)
	{
		if (m_SpecialIngredients.ContainsKey(ingredientType))
		{
			foreach (SpecialIngredient special in m_SpecialIngredients[ingredientType])
			{
				special.Reset();
			}
		}
	}

	public virtual 
	void OnIngredientAdded (Ingredient ingredient, float quantity, bool isTransfer = false)
	{
		// special ingredient
		if (! isTransfer)
		{
			// Transfers skip this block, so only direct additions create or remove special
			// objects.
			if (ingredient.IngredientCategory == BakingEnums.eIngredientCategory.OTHER ||
			    ingredient.IngredientCategory == BakingEnums.eIngredientCategory.SOLID)
			{
				// The count is the truncated magnitude: 2.7 adds two objects, -1.5 removes one,
				// and 0.4 does nothing.
				for (int i = 0; i < (int)Mathf.Abs(quantity); i++)
				{
					// put first ingredient at top
					if(quantity > 0)
					{
						// add
						AddSpecialIngredient(ingredient);
					} else {
						// remove
						RemoveSpecialIngredient(ingredient.IngredientType);
					}
				}
			}
		}

		// Liquid starts the simmering loop whether or not it came from a transfer.
		if (ingredient.IngredientCategory == BakingEnums.eIngredientCategory.LIQUID)
		{
			PlaySimmeringSFXLoop();
		}

	}

	public virtual 
	SpecialIngredient GetLastAddedSpecialIngredient (string type)
	{
		if (m_SpecialIngredients != null && m_SpecialIngredients.ContainsKey(type))
		{
			// AddSpecialIngredientObject creates each key with one entry, and
			// RemoveSpecialIngredientObject drops a key when its list empties. So an existing key
			// has a last entry to return.
			return m_SpecialIngredients[type][m_SpecialIngredients[type].Count - 1];
		}

		return null;
	}

	public virtual 
	void ResetSpecialIngredientsFromPreviousStep()
	{
		RecipeStep previousStep = RecipeManager.Instance.GetPreviousRecipeStep();
		// For each type added in the previous step, every object whose m_ID matches resets all
		// objects of that type. A type with several objects is therefore reset several times.
		foreach (string key in previousStep.AddedItems.Keys)
		{
			foreach (SpecialIngredient special in GetSpecialIngredients())
			{
				if (special.m_ID == key)
				{
					ResetSpecialIngredient(special.m_ID);
				}
			}
		}
	}

	public virtual
	bool ContainsMeltingIngredientUnmelt ()
	{
		foreach (SpecialIngredient special in GetSpecialIngredients())
		{
			// True as soon as one melting ingredient has not yet melted.
			if (special is MeltingSpecialIngredient && ! (special as MeltingSpecialIngredient).HasMelt)
			{
				return true;
			}
		}

		return false;
	}

	public virtual
	void UpdateContentAverageTint(float liquidRatio, float solidRatio, Color averageTint)
	{
		if (m_BowlContents.Count > 0)
		{
			// Maps the bowl-wide liquid ratio onto the current sub-container. With 2 contents and
			// index 1, 0.75 becomes (0.75 - 0.5) * 2 = 0.5. Results are not clamped: 0.75 at index
			// 0 gives 1.5.
			liquidRatio = (liquidRatio - (float)m_CurrentSubContainerIndex / (float)m_BowlContents.Count) * (float)m_BowlContents.Count;
			CurrentBowlContent.UpdateContentAverageTint(liquidRatio, solidRatio, averageTint);
		}
	}
	
	public virtual 
	Vector3 GetBottomPosition ()
	{
		return CurrentBowlContent.GetBottomPosition();
	}

	public virtual
	float GetBowlMinWidth ()
	{
		return CurrentBowlContent.GetBowlMinWidth();
	}

	
	public void PlaySimmeringSFXLoop()
	{
		// Only one start call is made while the loop is already playing.
		if(null != m_SimmeringSFXLoop && !AudioManager.Instance.IsLoopingSFXPlaying("Simmering"))
		{
			AudioManager.Instance.PlayLoopingSFX("Simmering", m_SimmeringSFXLoop);
		}
	}
	
	public void StopSimmeringSFXLoop()
	{
		if(null != m_SimmeringSFXLoop && AudioManager.Instance.IsLoopingSFXPlaying("Simmering"))
		{
			AudioManager.Instance.StopLoopingSFX("Simmering");
		}
	}
	
	
	protected virtual
	void AddSpecialIngredientObject (string key, SpecialIngredient specialIngredient)
	{
		if (m_SpecialIngredients.ContainsKey(key))
		{
			// The same object is not stored twice, but the added notification below still fires.
			if (! m_SpecialIngredients[key].Contains(specialIngredient))
			{
				m_SpecialIngredients[key].Add(specialIngredient);
			}
		} else
		{
			m_SpecialIngredients.Add(key, new List<SpecialIngredient>() { specialIngredient });
		}

		OnSpecialIngredientAdded(specialIngredient);
	}

	protected virtual 
	List<SpecialIngredient> GetSpecialIngredients ()
	{
		List<SpecialIngredient> specials = new List<SpecialIngredient>();
		// Builds a fresh flat list in dictionary order, separate from the stored lists.
		foreach (List<SpecialIngredient> specialList in m_SpecialIngredients.Values)
		{
			foreach (SpecialIngredient specialIngredient in specialList)
			{
				specials.Add(specialIngredient);
			}
		}

		return specials;
	}

	protected virtual
	void AddSpecialIngredient (Ingredient ingredient)
	{
		SpecialIngredient specialIngredient = LoadSpecialIngredient(ingredient.IngredientType);
		// A null load skips both positioning and storage.
		if (specialIngredient != null)
		{
			PositionSpecialIngredient(specialIngredient);
			AddSpecialIngredientObject(ingredient.IngredientType, specialIngredient);
		}
	}

	protected virtual 
	void PositionSpecialIngredient (SpecialIngredient specialIngredient)
	{
		// Resets the transform under the bowl. The blender controller overrides this with an empty
		// body and leaves placement to its layer controller.
		specialIngredient.transform.parent = transform;
		specialIngredient.transform.localPosition = Vector3.zero;
		specialIngredient.transform.localEulerAngles = Vector3.zero;
		specialIngredient.transform.localScale = Vector3.one;
	}

	protected virtual 
	SpecialIngredient LoadSpecialIngredient (string ingredientType)
	{
		// The blender controller overrides this to load from its own layer path.
		return RecipeAssetsLoader.LoadAssetItem<SpecialIngredient>(ingredientType, string.Empty);
	}

	protected virtual 
	void OnSpecialIngredientAdded (SpecialIngredient specialIngredient)
	{
		CurrentBowlContent.OnSpecialIngredientAdded(specialIngredient);
	}

	protected virtual 
	void OnSpecialIngredientRemoved (SpecialIngredient specialIngredient)
	{
		CurrentBowlContent.OnSpecialIngredientRemoved(specialIngredient);
	}

	protected virtual 
	void RemoveSpecialIngredient (string ingredientType)
	{
		SpecialIngredient specialLayer = RemoveSpecialIngredientObject(ingredientType);
		if (specialLayer != null)
		{
			// The content is notified while the object still exists. OnRemove runs next, and only
			// then is the game object destroyed.
			OnSpecialIngredientRemoved(specialLayer);
			specialLayer.OnRemove();
			Destroy(specialLayer.gameObject);
		}
	}

	protected virtual
	SpecialIngredient RemoveSpecialIngredientObject (string ingredientType)
	{
		SpecialIngredient specialIngredient = null;
		if (m_SpecialIngredients.ContainsKey(ingredientType))
		{
			List<SpecialIngredient> specialIngredientList = m_SpecialIngredients[ingredientType];
			if (specialIngredientList.Count > 0)
			{
				// Takes the most recently added object of the type, so removal is last-in,
				// first-out.
				specialIngredient = specialIngredientList[specialIngredientList.Count - 1];
				specialIngredientList.Remove(specialIngredient);
			}

			if (specialIngredientList.Count <= 0)
			{
				// Emptied types lose their key, which ClearSpecialIngredients and
				// GetLastAddedSpecialIngredient rely on.
				m_SpecialIngredients.Remove(ingredientType);
			}
		}

		return specialIngredient;
	}
}
