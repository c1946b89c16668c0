using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Step view where the player drinks the glass: while a finger holds the glass its content goes down, and once it is
/// empty the next button appears. What was drunk is kept as the step's added items and poured back on Reset.
/// </summary>
public class DrinkStepView<T> : RecipeStepView<T> where T : DrinkRecipeStep
{
	/// <summary>
	/// Seconds of holding that empty a full glass.
	/// </summary>
	protected const float DRINK_DURATION = 3f;

	public Transform m_GlassAnchor;

	protected GlassBowl m_Glass;
	protected Dictionary<string, float> m_FullGlass = new Dictionary<string, float>();
	protected float m_DrunkRatio;
	protected bool m_IsDrinking;

	/// <summary>
	/// The step's bowl, found when first needed (Reset may run before LoadStep).
	/// </summary>
	protected GlassBowl Glass
	{
		get
		{
			if (m_Glass == null)
			{
				m_Glass = RecipeManager.Instance.BowlsInRecipe[m_RecipeStep.RecipeStepBowl(string.Empty)] as GlassBowl;
			}
			return m_Glass;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (m_Glass != null && m_Glass.TouchableObject != null)
		{
			m_Glass.TouchableObject.UnregisterObserver(this);
		}
		m_Glass = null;
	}

	protected override void Update()
	{
		base.Update();

		if (m_IsDrinking && !PauseManager.Instance.IsPaused)
		{
			Drink(Time.deltaTime / DRINK_DURATION);
		}
	}

	public override void LoadStep()
	{
		base.LoadStep();

		if (m_RecipeStep != null && m_GlassAnchor != null)
		{
			RegisterRecipeItem(Glass, m_GlassAnchor.position, m_GlassAnchor.localScale, true, true);
		}
	}

	/// <summary>
	/// The glass is full now (Reset poured back anything drunk before); its touch is turned on.
	/// </summary>
	protected override void OnStepStarted()
	{
		base.OnStepStarted();

		if (m_RecipeStep != null)
		{
			m_FullGlass = new Dictionary<string, float>(Glass.CurrentIngredientsInBowl);
			m_DrunkRatio = 0f;

			Glass.TouchableObject.RegisterObserver(this);
			Glass.TouchableObject.IsActive = true;
		}
	}

	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		if (m_Glass != null && (subject as TouchableObject) == m_Glass.TouchableObject && args is TouchableComponent.TouchableComponentState)
		{
			switch ((TouchableComponent.TouchableComponentState)args)
			{
				case TouchableComponent.TouchableComponentState.TouchBegan:
					m_IsDrinking = m_DrunkRatio < 1f;
					break;
				case TouchableComponent.TouchableComponentState.TouchEnded:
					m_IsDrinking = false;
					break;
			}
		}
	}

	/// <summary>
	/// Takes the share of the full glass out of it, each ingredient in proportion.
	/// </summary>
	protected virtual void Drink(float ratio)
	{
		bool isEmpty = ratio >= 1f - m_DrunkRatio;
		if (isEmpty)
		{
			ratio = 1f - m_DrunkRatio;
		}
		m_DrunkRatio = isEmpty ? 1f : m_DrunkRatio + ratio;

		foreach (KeyValuePair<string, float> ingredient in m_FullGlass)
		{
			Glass.AddIngredient(ingredient.Key, -ingredient.Value * ratio);
			m_RecipeStep.AddItem(ingredient.Key, ingredient.Value * ratio);
		}

		if (isEmpty)
		{
			m_IsDrinking = false;
			Glass.TouchableObject.IsActive = false;
			ShowNextButton();
		}
	}

	protected override void OnStepChanged()
	{
		base.OnStepChanged();

		m_IsDrinking = false;
		if (m_Glass != null)
		{
			m_Glass.TouchableObject.IsActive = false;
		}
	}

	/// <summary>
	/// Pours back what was drunk, before the base clears the added items.
	/// </summary>
	protected override void Reset()
	{
		if (m_RecipeStep != null)
		{
			foreach (KeyValuePair<string, float> drunk in m_RecipeStep.AddedItems)
			{
				Glass.AddIngredient(drunk.Key, drunk.Value);
			}
		}
		m_DrunkRatio = 0f;

		base.Reset();
	}
}
