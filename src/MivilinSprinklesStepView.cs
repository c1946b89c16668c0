/*
 * Adds sound and telemetry to the sprinkles step. Canvas touch notifications play one touch sound
 * per press, start a looping sprinkle sound half a second into a drag, and stop it when the touch
 * ends. m_TouchSFXHasPlayed and m_SFXCoroutine carry state between these notifications and the
 * delayed coroutine.
 */
using UnityEngine;
using System.Collections;
using LandanoStudios.Extensions;

/// <summary>
/// Generic sprinkles view class
/// </summary>
public class MivilinSprinklesStepView : MivilinSprinklesStepView<SprinklesRecipeStep>
{}

public class MivilinSprinklesStepView<T> : SprinklesStepView<T> where T : SprinklesRecipeStep
{
	private const string SPRINKLES_LOOP_SFX = "SprinklesLoop";

	public AudioClip[] m_SprinkleTouchSFX = null;
	public AudioClip m_SprinkleLoopSFX = null;

	private bool m_TouchSFXHasPlayed = false;
	private LandanoStudios.Extensions.StoppableCoroutine m_SFXCoroutine = null;

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Checking IsInstanceNull first keeps teardown from reaching Instance when no audio
		// manager exists. A loop still playing at destroy is stopped here.
		if(!AudioManager.IsInstanceNull)
		{
			if(AudioManager.Instance.IsLoopingSFXPlaying(SPRINKLES_LOOP_SFX))
			{
				AudioManager.Instance.StopLoopingSFX(SPRINKLES_LOOP_SFX,false);
			}
		}
	}

	public override void OnItemTouchTap(ItemContainer itemContainer)
	{
		base.OnItemTouchTap(itemContainer);

		//MIVILIN&NINJA TELEMETRY
		if(RecipeStepTelemetry.IsTelemetryRecipe())
		{
			Telemetry.InGameRecipe_SmurfberryIcePops_Step23_SprinkleSelect(itemContainer.ScrollDataItem.m_ItemId);
		}
	}

	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		if (subject is SprinklesCanvas && args is TouchableComponent.TouchableComponentState)
		{

			if (((TouchableComponent.TouchableComponentState)args) == TouchableComponent.TouchableComponentState.TouchBegan)
			{
				// One touch sound per press; the flag is cleared only when the canvas touch
				// ends (TouchEnded).
				if(!m_TouchSFXHasPlayed)
				{
					// Integer Random.Range excludes the upper bound, so with 3 clips the index is
					// 0, 1 or 2.
					AudioManager.Instance.PlaySFX(m_SprinkleTouchSFX[Random.Range(0, m_SprinkleTouchSFX.Length)]);
					m_TouchSFXHasPlayed = true;

					//MIVILIN&NINJA TELEMETRY
					if(RecipeStepTelemetry.IsTelemetryRecipe())
					{
						Telemetry.InGameRecipe_SmurfberryIcePops_Step24_SprinkleAction();
					}
				}
				
			}
			else  if (((TouchableComponent.TouchableComponentState)args) == TouchableComponent.TouchableComponentState.TouchMoved)
			{
				// Only one delayed loop start at a time; TouchMoved repeats each frame the touch stays down.
				if(m_SFXCoroutine == null)
				{
					// If the touch ends within 0.5 s, TouchEnded stops this coroutine and no loop
					// ever starts.
					m_SFXCoroutine = this.StartStoppableCoroutine(StartLoopingSFX(0.5f), true);
				}
			}
			else  if (((TouchableComponent.TouchableComponentState)args) == TouchableComponent.TouchableComponentState.TouchEnded)
			{
				// Stopping only a loop that is playing lets TouchEnded arrive before the delay
				// elapsed without effect on audio.
				if(AudioManager.Instance.IsLoopingSFXPlaying(SPRINKLES_LOOP_SFX))
				{
					AudioManager.Instance.StopLoopingSFX(SPRINKLES_LOOP_SFX, true);
				}

				if(m_SFXCoroutine != null)
				{
					StopCoroutine(m_SFXCoroutine);
					m_SFXCoroutine = null;
				}

				
				// Reset so the next TouchBegan plays a touch sound again.
				m_TouchSFXHasPlayed = false;
			}
			
		}
	}

	protected override void OnDisplayCompleted()
	{
		// Validate that the new tray controller selects the correct item.
		SetCurrentSprinklesItem(m_TrayController.TrayDataController.m_ScrollItemController.GetSelectedComponent());

		base.OnDisplayCompleted();
	}

	private IEnumerator StartLoopingSFX(float delay)
	{
		yield return new WaitForSeconds(delay);

		if(!AudioManager.Instance.IsLoopingSFXPlaying(SPRINKLES_LOOP_SFX))
		{
			AudioManager.Instance.PlayLoopingSFX(SPRINKLES_LOOP_SFX,m_SprinkleLoopSFX,AudioManager.Instance.SFXVolume, true);
		}

		// Cleared so a later TouchMoved can schedule a new delayed start. The playing check above
		// keeps a second loop from starting.
		m_SFXCoroutine = null;
	}
}
