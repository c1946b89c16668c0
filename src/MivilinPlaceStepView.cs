/*
 * Extends the placing step view to play a custom voice prompt when only one part is left to place.
 */
using UnityEngine;
public class MivilinPlaceStepView : MivilinPlaceStepView<PlaceRecipeStep>
{
	public MivilinPlaceStepView()
	{
	}
}
public class MivilinPlaceStepView<T> : PlaceStepView<T> where T : PlaceRecipeStep
{
	public MivilinPlaceStepView()
	{
	}
	
	protected override void OnPlacingSequenceCompleted ()
	{
		base.OnPlacingSequenceCompleted ();
		
		// This check runs after the base handler; with NumberOfParts 5, the prompt plays when
		// m_NumberOfPartsPlaced is 4.
		if (m_NumberOfPartsPlaced == (m_RecipeStep.NumberOfParts - 1))
		{
			PlayCustomVO("PROMPT_LAST_PIECE");
		}
	}
}
