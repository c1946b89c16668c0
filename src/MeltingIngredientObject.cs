/*
 * Drives an ingredient that drops into the bowl in separate pieces, one piece per tap. Start holds
 * each piece's falling clip still, and each tap then starts the next piece falling, can queue an
 * idle clip after it, plays a tap sound and starts the bowl's simmering loop. When the last tap
 * lands, the ingredient is added to the recipe and a flag is set. Update polls that flag each
 * frame until no piece is still falling. The pieces left in the idle clip are then handed to the
 * bowl's last melting special ingredient, and the state advances. If the step changes before every
 * tap is done, ExitOnPrevious commits what was tapped and sends the object back.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeltingIngredientObject : TappableIngredientObject
{
	public List<Animation> m_FallingAnimations = new List<Animation>();
	public string m_FallingAnimationName;
	public string m_FellIdleAnimationName;
	public string m_MeltingAnimationName;
	public bool m_IsGreyScale;
	public AudioClip[] m_SequentialTappedSFX;
	protected string m_AnimationCurrentlyPlaying;
	protected bool m_CheckForAllPartsFell;
	
	#region init
	protected override void Start()
	{
		base.Start();
		if(m_FallingAnimations != null && m_FallingAnimations.Count > 0 && !string.IsNullOrEmpty(m_FallingAnimationName))
		{
			foreach(Animation falling in m_FallingAnimations)
			{
				// Playing the clip and then setting its speed to zero leaves each piece posed on
				// the falling clip but not moving until its tap sets the speed back to 1.
				falling.Play(m_FallingAnimationName);
				falling[m_FallingAnimationName].speed = 0.0f;
			}
		}
		
		if(m_IsGreyScale)
		{
			// Grey-scale pieces are recoloured from the ingredient's tint: the base colour is the
			// tint, the highlight a lighter shade and the outline a darker one, applied to every
			// child renderer of every piece.
			Color c = RecipeManager.Instance.Ingredients[m_ItemID].Tint;
			foreach(Animation falling in m_FallingAnimations)
			{
				Renderer[] rens = falling.GetComponentsInChildren<Renderer>();
				foreach(Renderer rend in rens)
				{
					rend.material.shader = Shader.Find("Budge Studios/Icing");
					rend.material.SetColor("_BaseColor", c);
					rend.material.SetColor("_HighlightColor",c.Lighten());
					rend.material.SetColor("_OutlineColor",c.Darken());
				}
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_FallingAnimations.Clear();
		m_FallingAnimations = null;
	}
	#endregion
	
	#region update
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
		if(PauseManager.Instance.IsPaused){ return; }
		
		// The check runs every unpaused frame until OnAllPartsFell clears the flag, so paused
		// frames only delay it.
		if(m_CheckForAllPartsFell && CheckAllPartsAnimationDone(m_FallingAnimationName))
		{
			OnAllPartsFell();
		}
		// For a hidden object that is still adding, the object leaves as soon as no piece is
		// falling.
		if(m_IsMarkedAsHiding && m_CurrentState == IngredientObject.eIngredientObjectState.ADD_INGREDIENTS && CheckAllPartsAnimationDone(m_FallingAnimationName))
		{
			ExitOnPrevious();
		}
	}
	#endregion
	
	#region protected methods
	protected override void OnTap()
	{
		base.OnTap();
		
		if(m_FallingAnimations != null && m_FallingAnimations.Count > 0)
		{
			if(!string.IsNullOrEmpty(m_FallingAnimationName))
			{
				// The base class raises m_TapCount before calling OnTap, so tap 1 drives piece 0
				// and tap 3 drives piece 2; the list needs one piece per tap.
				m_FallingAnimations[m_TapCount-1].Play(m_FallingAnimationName);
				m_FallingAnimations[m_TapCount-1][m_FallingAnimationName].speed = 1.0f;
			}
			if(!string.IsNullOrEmpty(m_FellIdleAnimationName))
			{
				// PlayQueued starts the idle clip only after the falling clip ends.
				m_FallingAnimations[m_TapCount-1].PlayQueued(m_FellIdleAnimationName);
			}
		}
		
		if(m_SequentialTappedSFX.Length > 0)
		{
			// The index is clamped to the last clip, so with three clips the fourth and fifth taps
			// both play clip 2 again.
			int audioIndex = m_TapCount-1;
			if(audioIndex >= m_SequentialTappedSFX.Length)
			{
				audioIndex = m_SequentialTappedSFX.Length-1;
			}
			if(null != m_SequentialTappedSFX[audioIndex])
			{
				AudioManager.Instance.PlaySFX(m_SequentialTappedSFX[audioIndex]);
			}
		}

		m_Bowl.BowlContentController.PlaySimmeringSFXLoop();
	}
	
	protected override void OnAllIngredientTapped()
	{
		// Unlike the base version, this override does not change state here; OnAllPartsFell
		// advances it once the fall animations finish.
		m_CheckForAllPartsFell = true;
		RecipeManager.Instance.AddIngredientToRecipe(m_RecipeIngredient.IngredientType, m_RecipeIngredient.Quantity, m_RecipeIngredient.QuantityUnit);
		AddIngredientToContainer(false);
		StopPulsing();
	}
	
	protected virtual bool CheckAllPartsAnimationDone(string animationName)
	{
		// A null or empty list counts as done, so with no pieces the next polled frame finishes at
		// once.
		if(m_FallingAnimations != null && m_FallingAnimations.Count > 0)
		{
			foreach(Animation falling in m_FallingAnimations)
			{
				if(falling.IsPlaying(animationName))
				{
					return false;
				}
			}
		}
		return true;
	}
	
	protected virtual void OnAllPartsFell()
	{
		// The flag is cleared first so this runs only once per fall.
		m_CheckForAllPartsFell = false;
		AttachAnimationsToSpecialIngredient();
		UpdateToNextState(m_IsMarkedAsHiding? eIngredientObjectState.PROCESSING_FINISHED : eIngredientObjectState.STEP_FINISHED);
	}
	
	protected virtual void AttachAnimationsToSpecialIngredient()
	{
		if(m_FallingAnimations != null && m_FallingAnimations.Count > 0)
		{
			foreach(Animation falling in m_FallingAnimations)
			{
				// Only pieces already in the idle clip, meaning they finished falling, are passed
				// to the special ingredient; a piece that is still falling or stopped is skipped.
				if(falling.IsPlaying(m_FellIdleAnimationName))
				{
					SpecialIngredient specialIngredient = m_Bowl.BowlContentController.GetLastAddedSpecialIngredient(m_IngredientType);
					if(null != specialIngredient && specialIngredient is MeltingSpecialIngredient)
					{
						((MeltingSpecialIngredient)specialIngredient).AddMeltingAnimation(falling);
					}
				}
			}
		}
	}
	#endregion
	
	#region public methods
	public override void OnStepChange()
	{
		base.OnStepChange();
		// This only applies when the step changes while taps are still left during adding.
		if(m_CurrentState == eIngredientObjectState.ADD_INGREDIENTS && m_TapCount != m_NumberOfTap)
		{
			// Pieces from index m_TapCount on were never tapped, so they are stopped; tapped
			// pieces keep playing.
			for(int i = m_TapCount ; i < m_FallingAnimations.Count ; ++i)
			{
				m_FallingAnimations[i].Stop();
			}
			// If a tapped piece is still falling, nothing exits here; Update calls ExitOnPrevious
			// later, but only when the object is marked as hiding.
			if(CheckAllPartsAnimationDone(m_FallingAnimationName))
			{
				ExitOnPrevious();
			}
			IsActive = false;
		}
	}
	
	public virtual void ExitOnPrevious()
	{
		// With zero taps nothing is added to the recipe, bowl or step; the object just stops
		// pulsing and returns.
		if(m_TapCount>0)
		{
			RecipeManager.Instance.AddIngredientToRecipe(m_RecipeIngredient.IngredientType, m_RecipeIngredient.Quantity, m_RecipeIngredient.QuantityUnit);
			m_Bowl.AddIngredient(m_RecipeIngredient.IngredientType,m_RecipeIngredient.Quantity, false);
			m_RecipeStep.AddIngredientsForStep(m_RecipeIngredient.IngredientType,m_RecipeIngredient.Quantity, m_RecipeIngredient.QuantityUnit);
			// The same quantity that was just added to the recipe, bowl and step is then removed
			// from the recipe ingredient.
			m_RecipeIngredient.RemoveQuantity(m_RecipeIngredient.Quantity);
			AttachAnimationsToSpecialIngredient();
		}
		StopPulsing();
		// The state is set before the move starts.
		m_CurrentState = eIngredientObjectState.MOVE_BACK_TO_START_ANCHOR;
		MoveBackToStartAnchor();
	}
	#endregion
}
