using UnityEngine;

/// <summary>
/// TappableIngredientParticleAnimation.
/// This class is used as an IngredientAnimation that contains a Unity's Animation component
/// Used mostly for TappableIngredientObject as power shaker does that
/// </summary>
public class TappableIngredientParticleAnimation : ParticleAnimation
{
	public enum eTappableIngredientParticleAnimationAction
	{
		AddAnimationEnded = 0,
	}

	protected bool m_AllTapDone = false;

	#region Events listener
	/// <summary>
	/// Raises the notify event.
	/// Listener for a TappableIngredient object. Handle when it has a tap or all taps have been done
	/// so that we can update the particle accordingly
	/// </summary>
	/// <param name="subject">Subject.</param>
	/// <param name="args">Arguments.</param>
	public override void OnNotify(ISubject subject, object args)
	{
		if (subject is TappableIngredientObject && args is TappableIngredientObject.eTappableIngredientAction)
		{
			// The sequence is OnNotify => Adding => PlayingAnim
			if ((TappableIngredientObject.eTappableIngredientAction)args == TappableIngredientObject.eTappableIngredientAction.Tapped ||
				(TappableIngredientObject.eTappableIngredientAction)args == TappableIngredientObject.eTappableIngredientAction.AllIngredientTapped)
			{
				// Each tap re-enters ADDING; UpdateToNextState replays that state even when the
				// state is already ADDING.
				UpdateToNextState(eAddIngredientState.ADDING);
			}
			if ((TappableIngredientObject.eTappableIngredientAction)args == TappableIngredientObject.eTappableIngredientAction.AllIngredientTapped)
			{
				m_AllTapDone = true;
			}
		}
	}
	#endregion

	/// <summary>
	/// Raises the animation clip end event.
	/// </summary>
	/// <param name="animationClipName">Animation clip name.</param>
	protected override void OnAnimationClipEnd(string animationClipName)
	{
		// Cleared first so a new clip started from the handlers below is not overwritten.
		m_CurrentAnimationName = string.Empty;
		// Moving from Add anim to Back to Idle anim
		if (animationClipName == m_InAnimationName)
		{
			// Do nothing
		}
		else if (animationClipName == m_AddAnimationName)
		{
			NotifyObservers(eTappableIngredientParticleAnimationAction.AddAnimationEnded);
			// After intermediate taps the add clip ends without leaving ADDING, waiting for the
			// next tap.
			if (m_AllTapDone)
			{
				UpdateToNextState(eAddIngredientState.BACK_TO_IDLE);
			}
		}
		// Moving from Back to idle anim to Idle
		else if (animationClipName == m_BackToIdleAnimationName)
		{
			UpdateToNextState(eAddIngredientState.IDLE);
		}
	}

	/// <summary>
	/// Updates to next state.
	/// </summary>
	/// <param name="nextState">Next state.</param>
	protected override void UpdateToNextState(eAddIngredientState nextState)
	{
		eAddIngredientState lPreviousState = m_CurrentState;
		m_CurrentState = nextState;
		// If we go from something different from the current state	
		if (lPreviousState != nextState)
		{
			OnStateChanged(lPreviousState);
		}
		// Reset ADDING state handling multiple tap
		else if (lPreviousState == eAddIngredientState.ADDING)
		{
			// Reporting PREPARE_ADDING as the old state makes OnStateChanged run the ADDING entry
			// again for a repeated tap.
			OnStateChanged(eAddIngredientState.PREPARE_ADDING);
		}
	}
}
