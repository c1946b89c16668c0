/*
 * Single-piece melting ingredient that is poured by tilting. Start freezes its falling clip, and
 * BeginPouring starts that clip along with a looping sound keyed "MeltingTiltable". Update then
 * polls until the clip stops. OnAllPartsFell then adds the ingredient to the container, hands the
 * animation to the last melting special ingredient, advances the state and stops the loop. Pausing
 * is turned off, so tilting back does not halt a pour once it has started.
 */
using UnityEngine;

public class MeltingTiltableIngredientObject : TiltableIngredientObject
{
	public Animation m_FallingAnimation;
	public string m_FallingAnimationName;
	public string m_FellIdleAnimationName;
	public string m_MeltingAnimationName;

	public bool m_IsGreyScale;

	public AudioClip m_LoopSFXStart;
	public AudioClip m_LoopSFXLoop;
	public AudioClip m_LoopSFXEnd;
	
	protected string m_AnimationCurrentlyPlaying;
	protected bool m_CheckForAllPartsFell;
	
	#region init
	protected override void Start()
	{
		base.Start();
		// With m_Pausable false, the inherited PausePouring does nothing, so levelling the device
		// does not stop the fall.
		m_Pausable = false;

		if(m_FallingAnimation != null && !string.IsNullOrEmpty(m_FallingAnimationName))
		{
			m_FallingAnimation.Play(m_FallingAnimationName);
			m_FallingAnimation[m_FallingAnimationName].speed = 0.0f;
		}
		
		if(m_IsGreyScale)
		{
			// Grey-scale recolouring reads renderers from m_FallingAnimation, so that field must
			// be set when m_IsGreyScale is on.
			Color c = RecipeManager.Instance.Ingredients[m_ItemID].Tint;

			Renderer[] rens = m_FallingAnimation.GetComponentsInChildren<Renderer>();
			foreach(Renderer rend in rens)
			{
				rend.material.shader = Shader.Find("Budge Studios/Icing");
				rend.material.SetColor("_BaseColor", c);
				rend.material.SetColor("_HighlightColor",c.Lighten());
				rend.material.SetColor("_OutlineColor",c.Darken());
			}
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_FallingAnimation = null;

		// The loop is removed only when a loop clip was configured and the audio manager still
		// exists during teardown.
		if(null != m_LoopSFXLoop && !AudioManager.IsInstanceNull)
		{
			AudioManager.Instance.RemoveLoopingSFX("MeltingTiltable");
		}
	}
	#endregion
	
	#region update
	protected override void Update ()
	{
		base.Update ();
		if(PauseManager.Instance.IsPaused){ return; }

		if(m_CheckForAllPartsFell && CheckAllPartsAnimationDone(m_FallingAnimationName))
		{
			OnAllPartsFell();
		}
	}
	#endregion
	
	#region protected methods
	public override void BeginPouring()
	{
		base.BeginPouring();
		if(m_FallingAnimation != null)
		{
			if(!string.IsNullOrEmpty(m_FallingAnimationName))
			{
				m_FallingAnimation.Play(m_FallingAnimationName);
				m_FallingAnimation[m_FallingAnimationName].speed = 1.0f;
			}
			if(!string.IsNullOrEmpty(m_FellIdleAnimationName))
			{
				m_FallingAnimation.PlayQueued(m_FellIdleAnimationName);
			}
			// The poll flag is set only when a falling animation exists; without one,
			// OnAllPartsFell is never reached through Update.
			m_CheckForAllPartsFell = true;
		}

		// The loop is keyed "MeltingTiltable" so that OnAllPartsFell and OnDestroy can stop or
		// remove that same entry.
		if(null != m_LoopSFXLoop)
		{
			AudioManager.Instance.PlayLoopingSFX("MeltingTiltable", m_LoopSFXStart, m_LoopSFXLoop, m_LoopSFXEnd);
		}
	}
	
	/// <summary>
	/// This replaces the tilt base's version and skips its ingredient-animation callbacks; it only
	/// shows the hint and turns on the tilt, and completion comes from OnAllPartsFell.
	/// </summary>
	protected override void AddIngredients()
	{
		m_Tilt.ActivateHint();
		m_Tilt.IsActive = true;
	}

	protected virtual bool CheckAllPartsAnimationDone(string animationName)
	{
		// A missing animation counts as finished.
		if(m_FallingAnimation != null && m_FallingAnimation.IsPlaying(animationName))
		{
			return false;
		}
		return true;
	}
	
	protected virtual void OnAllPartsFell()
	{
		m_CheckForAllPartsFell = false;
		// The ingredient is added to the container before the attach step, which looks up the last
		// special ingredient added for this type.
		AddIngredientToContainer(false);
		AttachAnimationsToSpecialIngredient();
		UpdateToNextState(m_IsMarkedAsHiding? eIngredientObjectState.PROCESSING_FINISHED : eIngredientObjectState.STEP_FINISHED);

		if(null != m_LoopSFXLoop)
		{
			AudioManager.Instance.StopLoopingSFX("MeltingTiltable");
		}
	}
	
	protected virtual void AttachAnimationsToSpecialIngredient()
	{
		if(null != m_FallingAnimation)
		{
			SpecialIngredient specialIngredient = m_Bowl.BowlContentController.GetLastAddedSpecialIngredient(m_IngredientType);
			if(null != specialIngredient && specialIngredient is MeltingSpecialIngredient)
			{
				((MeltingSpecialIngredient)specialIngredient).AddMeltingAnimation(m_FallingAnimation);
			}
		}
	}
	#endregion
}
