/*
 * Reacts to blend outcome events from a recipe step view: a failed blend plays the fail voice
 * line, and a successful one plays the success sound effect followed by the success voice line.
 */
using UnityEngine;

/// <summary>
/// Class: BlendStepListener
/// </summary>
public class BlendStepListener : RecipeStepListener
{
	public AudioClip m_SuccessClip;

	#region RecipeStepListener

	public override void OnRecipeStepEvent<T>(RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null)
	{
		base.OnRecipeStepEvent(stepView, recipeStep, eventName);
		
		// A null view, or any other event name, gets only the base handling.
		if (stepView != null)
		{
			switch (eventName)
			{
			case "BlendFailed":
				{
					stepView.PlayCustomVO("BLENDER_FAIL");
                }
				break;
			case "BlendSuccess":
				{
					AudioManager.Instance.PlaySFX(m_SuccessClip);
					stepView.PlayCustomVO("BLENDER_SUCCESS");
                }
				break;
			}
		}
	}

	#endregion
}
