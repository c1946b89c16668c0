using UnityEngine;

/// <summary>
/// Added beside an Animation to hear the AnimationEvents whose function is "OnEvent": each one is passed
/// on to the registered observers.
/// </summary>
public class AnimationEventListener : Subject
{
	#region Animation events
	private void OnEvent(AnimationEvent animationEvent)
	{
		NotifyObservers(animationEvent);
	}
	#endregion
}
