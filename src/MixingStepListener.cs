/*
 * Turns mixing tool events into looping mix audio, voice prompts and telemetry. A begin event
 * starts a named looping sound, an end event stops it and may play a random prompt, and a finished
 * event plays one success line until a Reset event rearms it.
 */
using UnityEngine;

public class MixingStepListener : RecipeStepListener
{
    public AudioClip m_LoopSFXStart;
    public AudioClip m_LoopSFXLoop;
    public AudioClip m_LoopSFXEnd;

    protected bool m_IsPlayingVOReaction = false;

    private float m_TimeRemainingForStirringVOPrompt = 0f;
    private bool m_IsFirstPrompt = true;

    public override void OnRecipeStepEvent<T>(RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null)
    {
        base.OnRecipeStepEvent(stepView, recipeStep, eventName, parameter);

        // Only "MIXING_EVENT" events carrying an eMixingEvent are handled.
        if( stepView != null && "MIXING_EVENT" == eventName && parameter != null && parameter is MixingToolController.eMixingEvent)
        {
            if((MixingToolController.eMixingEvent)parameter == MixingToolController.eMixingEvent.MixingBegan)
            {
                if (m_TimeRemainingForStirringVOPrompt == 0 && m_IsFirstPrompt)
                {
                    m_TimeRemainingForStirringVOPrompt = 2;
                }

                // The loop clip gates both starting and stopping, so without it no looping sound
                // is started or stopped.
                if(null != m_LoopSFXLoop)
                {
                    AudioManager.Instance.PlayLoopingSFX("Mixing", m_LoopSFXStart, m_LoopSFXLoop, m_LoopSFXEnd);
                }
            }
            else if((MixingToolController.eMixingEvent)parameter == MixingToolController.eMixingEvent.MixingEnd)
            {
                if(null != m_LoopSFXLoop)
                {
                    AudioManager.Instance.StopLoopingSFX("Mixing");
                }

                if(AudioManager.Instance.IsVOSFXPlaying() == false)
                {
                    // Integer Random.Range excludes its maximum, so this picks PROMPT_2 or
                    // PROMPT_3, and only when no voice line is already playing.
                    stepView.PlayCustomVO("PROMPT_" + UnityEngine.Random.Range(2,4));
                }
            }
            else if((MixingToolController.eMixingEvent)parameter == MixingToolController.eMixingEvent.MixingFinished)
            {
                // Success VO plays once until a Reset event clears the flag.
                if(m_IsPlayingVOReaction == false)
                {
                    m_IsPlayingVOReaction = true;
                    // Integer range 1 to 4 exclusive picks PROMPT_SUCCESS_1, _2 or _3.
                    stepView.PlayCustomVO("PROMPT_SUCCESS_" + UnityEngine.Random.Range(1,4));
                }
            }
            else if((MixingToolController.eMixingEvent)parameter == MixingToolController.eMixingEvent.Reset)
            {
                m_IsPlayingVOReaction = false;
            }
            else if((MixingToolController.eMixingEvent)parameter == MixingToolController.eMixingEvent.MixingToolReadyToExit && RecipeStepTelemetry.IsTelemetryRecipe())
            {
                // Recorded only when the current recipe is the telemetry recipe.
                Telemetry.InGameRecipe_SmurfberryIcePops_Step21_ChocolateStir();
            }
        }
    }
}
