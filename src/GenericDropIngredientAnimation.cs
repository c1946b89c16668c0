/*
 * Starts in PREPARE_ADDING, which plays the base in-clip. Both advancing and stopping move ADDING
 * to BACK_TO_IDLE, and both do nothing in any other state.
 */
using UnityEngine;

public class GenericDropIngredientAnimation : IngredientAnimation 
{
	public override void StartAnimation()
	{
		// start animation bowl in
		UpdateToNextState(eAddIngredientState.PREPARE_ADDING);
	}
	
	public override void StartNextAnimation()
	{
		if (m_CurrentState == eAddIngredientState.ADDING)
		{
			UpdateToNextState(eAddIngredientState.BACK_TO_IDLE);
		}
	}
	
	public override void StopAnimation()
	{
		if (m_CurrentState == eAddIngredientState.ADDING)
		{
			StartNextAnimation();
		}
	}
}
