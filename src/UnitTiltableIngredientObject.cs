/*
 * Tiltable variant that adds the ingredient to the container as soon as the add animation starts,
 * and moves to the next animation before the base handles the end of the add. OnIngredientsAdded
 * only marks the animation complete.
 */
using UnityEngine;

public class UnitTiltableIngredientObject : TiltableIngredientObject
{
	#region protected methods
	protected override void OnIngredientsAdded()
	{
		m_IngredientAnimation.IsAddingCompleted = true;
	}
	
	protected override void OnAddIngredientsAnimationStarted()
	{
		base.OnAddIngredientsAnimationStarted();
		
		AddIngredientToContainer(false);
	}
	
	protected override void OnAddIngredientsAnimationEnded()
	{
		// The next animation is started before the base end handling runs.
		m_IngredientAnimation.StartNextAnimation();
		base.OnAddIngredientsAnimationEnded();
	}
	#endregion
}
