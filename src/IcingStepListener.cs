/*
 * Plays icing sounds for an icing step view. ICING_START starts a looping start/loop/end sequence
 * under the key "IcingSFX", using the bag clips for IcingBag and the pen clips for every other
 * tool, and ICING_STOP stops that key.
 */
using System.Collections.Generic;//for List<>
using System.Xml.Serialization;
using UnityEngine;

public class IcingStepListener : RecipeStepListener 
{
	public AudioClip m_IcingBagSFXStart;
	public AudioClip m_IcingBagSFXLoop;
	public AudioClip m_IcingBagSFXEnd;

	public AudioClip m_IcingPenSFXStart;
	public AudioClip m_IcingPenSFXLoop;
	public AudioClip m_IcingPenSFXEnd;

	public override void OnRecipeStepEvent<T>( RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null)
	{
		base.OnRecipeStepEvent<T>(stepView, recipeStep, eventName, parameter);
		
		if( stepView != null )
		{
			switch( eventName )
			{
			case "ICING_START"://IcingStep Only
				// A parameter that is not an eIcingTool starts no sound.
				if (parameter is IcingTool.eIcingTool)
				{
					IcingTool.eIcingTool tools = (IcingTool.eIcingTool)parameter;
					if( tools == IcingTool.eIcingTool.IcingBag )
					{
						AudioManager.Instance.PlayLoopingSFX("IcingSFX", m_IcingBagSFXStart, m_IcingBagSFXLoop, m_IcingBagSFXEnd,1, false);
					}
					else
					{
						AudioManager.Instance.PlayLoopingSFX("IcingSFX", m_IcingPenSFXStart, m_IcingPenSFXLoop, m_IcingPenSFXEnd,1, false);
					}
				}
				break;
			case "ICING_STOP":
				// Stops by the same "IcingSFX" key used at start, so the two keys must stay
				// identical.
				AudioManager.Instance.StopLoopingSFX("IcingSFX", false);
				break;
			}
		}
	}
}
