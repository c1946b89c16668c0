using UnityEngine;

/// <summary>
/// ParticleAnimation.
/// Used when we want to use a particle system as add ingredient animation
/// </summary>
public class ParticleAnimation : IngredientAnimation
{
	#region Member
	public ParticleSystem m_Particles;

	public AudioClip m_AddAnimationSFXStart;
	public AudioClip m_AddAnimationSFXLoop;
	public AudioClip m_AddAnimationSFXEnd;

	protected float m_CurrentRatio = 0.0f;
	#endregion

	#region Methods
	#region Monobehaviour
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_Particles != null)
		{
			m_Particles.Stop();
		}

		// The instance check lets teardown skip the looping sound once the audio manager is
		// already gone, as happens when the scene unloads.
		if (null != m_AddAnimationSFXLoop && !AudioManager.IsInstanceNull)
		{
			// The key "PouringLiquid" must match the one used in PlayLoopingSFX and
			// StopLoopingSFX, or the loop is left playing.
			AudioManager.Instance.RemoveLoopingSFX("PouringLiquid");
		}
	}
	#endregion

	/// <summary>
	/// Starts the animation.
	/// </summary>
	public override void StartAnimation()
	{
		UpdateToNextState(eAddIngredientState.PREPARE_ADDING);
	}

	/// <summary>
	/// Stops the animation.
	/// </summary>
	public override void StopAnimation()
	{
		if (m_Particles != null)
		{
			m_Particles.Stop();
		}
		if (m_CurrentState == eAddIngredientState.ADDING || m_CurrentState == eAddIngredientState.PREPARE_ADDING)
		{
			UpdateToNextState(eAddIngredientState.BACK_TO_IDLE);
		}
	}

	/// <summary>
	/// Starts the next animation. If we are in an interruptible state, when calling this function,
	/// the animation will play that one instead of finishing up the current animation
	/// </summary>
	public override void StartNextAnimation()
	{
		if (m_CurrentState == eAddIngredientState.ADDING || m_CurrentState == eAddIngredientState.PREPARE_ADDING)
		{
			UpdateToNextState(eAddIngredientState.BACK_TO_IDLE);
		}
	}

	/// <summary>
	/// If a function is set to OnStartAddingIngredient in the inspector of the Bowl
	/// will be called when the add animation is started
	/// </summary>
	protected override void OnAddAnimationStarted()
	{
		base.OnAddAnimationStarted();
		if (m_Particles != null)
		{
			// Emission is switched back on explicitly in case an earlier stop turned it off.
			m_Particles.enableEmission = true;
			m_Particles.Play();

			if (null != m_AddAnimationSFXLoop)
			{
				AudioManager.Instance.PlayLoopingSFX("PouringLiquid", m_AddAnimationSFXStart, m_AddAnimationSFXLoop, m_AddAnimationSFXEnd, 1.0f, false);
			}
		}
	}

	/// <summary>
	/// Check for SFX End.
	/// </summary>
	protected override void OnAddAnimationEnded()
	{
		base.OnAddAnimationEnded();
		if (m_Particles != null)
		{
			m_Particles.Stop();
			// The loop is only stopped when particles exist, matching the start, which also only
			// plays it when particles exist.
			if (null != m_AddAnimationSFXLoop)
			{
				AudioManager.Instance.StopLoopingSFX("PouringLiquid", false);
			}
		}
	}

	/// <summary>
	/// This function will calculate and set the particle system time before hiting
	/// the lowest point of the bowl (This is to avoid small particles to fly everywhere in the UI)
	/// </summary>
	protected virtual void CalculateParticleLifeTime()
	{
		Vector3 lLowestPoint = GetLowestPointInBowl();
		// Vector3.zero is the no-bowl result from GetLowestPointInBowl, so a bowl bottom truly at
		// the origin is treated the same and left unchanged.
		if (lLowestPoint != Vector3.zero)
		{
			float lDistance;
			float lIntialSpeed;
			float lGravity;
			float lTime;

			lDistance = Mathf.Abs(m_Particles.transform.position.y - lLowestPoint.y);
			lIntialSpeed = m_Particles.startSpeed;
			lGravity = Physics.gravity.y * m_Particles.gravityModifier;
			// Lifetime is sized so particles die near the bowl bottom instead of falling past it
			// into the interface. Gravity points down (negative), so the fall time solves
			// distance = speed * t - gravity * t * t / 2.
			if (Mathf.Approximately(lGravity, 0.0f))
			{
				lTime = Mathf.Abs(lDistance / lIntialSpeed);
			}
			else
			{
				lTime = Mathf.Abs((Mathf.Sqrt(Mathf.Abs(lIntialSpeed * lIntialSpeed - 2 * lGravity * lDistance)) - lIntialSpeed) / lGravity);
			}
			m_Particles.startLifetime = lTime;

			if (m_Particles.transform.childCount > 0)
			{
				// Child particle systems get the same lifetime, so each child needs a
				// ParticleSystem component or GetComponent returns null here.
				foreach (Transform lTrans in m_Particles.transform)
				{
					lTrans.GetComponent<ParticleSystem>().startLifetime = lTime;
				}
			}
		}
	}

	/// <summary>
	/// Gets the lowest point in bowl.
	/// </summary>
	/// <returns>The lowest point in bowl.</returns>
	protected virtual Vector3 GetLowestPointInBowl()
	{
		// Looks the bowl up through the current recipe step rather than m_Bowl.
		Bowl lBowl = RecipeManager.Instance.BowlsInRecipe[RecipeManager.Instance.GetCurrentRecipeStep().RecipeStepBowl(string.Empty)] as Bowl;
		if (lBowl != null)
		{
			return lBowl.BowlContentController.CurrentBowlContent.GetBottomPosition();
		}

		return Vector3.zero;
	}
	#endregion
}
