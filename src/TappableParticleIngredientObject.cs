/*
 * Tapping variant that accepts only one tap at a time. Each tap turns tapping off until a
 * TappableIngredientParticleAnimation reports AddAnimationEnded. At that point the state advances
 * if every tap is done, and tapping is turned back on otherwise. The all-tapped override leaves
 * out the base state change, because the notification advances the state instead.
 */
using UnityEngine;

public class TappableParticleIngredientObject : TappableIngredientObject
{
	#region Protected members
	protected bool m_TapEnabled = true;
	#endregion
	
	#region Observer/Subject 
	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify (subject, args);
		
		if(subject is TappableIngredientParticleAnimation && 
		   args is TappableIngredientParticleAnimation.eTappableIngredientParticleAnimationAction &&
		   (TappableIngredientParticleAnimation.eTappableIngredientParticleAnimationAction)args == TappableIngredientParticleAnimation.eTappableIngredientParticleAnimationAction.AddAnimationEnded)
		{
			if(IsAllTapDone())
			{
				UpdateToNextState(m_IsMarkedAsHiding? eIngredientObjectState.PROCESSING_FINISHED : eIngredientObjectState.STEP_FINISHED);
			}
			else
			{
				m_TapEnabled = true;
			}
		}
	}
	#endregion
	
	#region TappableIngredientObject overrides
	protected override void OnIngredientTapped()
	{
		if(m_TapEnabled)
		{
			// The flag is cleared before the base call, so further touches are ignored until the
			// particle animation ends.
			m_TapEnabled = false;
			base.OnIngredientTapped();
		}
	}
	
	protected override void OnIngredientsAdded()
	{
		if(null != m_IngredientAnimation)
		{
			// This replaces the base behaviour and only marks the ingredient animation as
			// complete.
			m_IngredientAnimation.IsAddingCompleted = true;
		}
	}
	
	protected override void OnAllIngredientTapped()
	{
		IsActive = false;
		AddIngredientToContainer(false);
		StopPulsing();
	}
	#endregion
}
