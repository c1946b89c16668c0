/*
 * Drives oven sounds for a baking step. An immediate fail or success stops the current effects and
 * plays the matching clip, and a fail also plays the BURN voice line. An oven tap plays a random
 * bellow clip chosen by oven type.
 */
using UnityEngine;

public class BakeStepListener : RecipeStepListener
{
    public AudioClip    m_SuccessClip;
    public AudioClip    m_FailClip; 
    public AudioClip[]  m_SmallBellowSFX;
    public AudioClip[]  m_LargeBellowSFX;

    public override void OnRecipeStepEvent<T>(RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null)
    {
        base.OnRecipeStepEvent<T>(stepView, recipeStep, eventName, null);

        if(stepView != null)
        {
            switch(eventName)
            {
                case "OVEN_IMMEDIATE_FAIL":
                {
                    // Stopping first keeps the result clip from overlapping effects that are
                    // already playing.
                    AudioManager.Instance.StopSFX();
                    AudioManager.Instance.PlaySFX(m_FailClip);
                    stepView.PlayCustomVO("BURN");
                }
                break;
                case "OVEN_IMMEDIATE_SUCCESS":
                {
                    AudioManager.Instance.StopSFX();
                    AudioManager.Instance.PlaySFX(m_SuccessClip);
                }
                break;
                case "OVEN_TAP":
                {
                    // The plain oven is checked first; the improved oven's bellow sound is chosen
                    // only when the tapped oven is not a MivilinOven.
                    if(parameter is MivilinOven)
                    {
                        // An unassigned or empty clip array plays nothing.
                        if(m_SmallBellowSFX != null && m_SmallBellowSFX.Length > 0)
                        {
                            // The int overload of Random.Range excludes its maximum, so with three
                            // clips the index is 0, 1 or 2.
                            AudioManager.Instance.PlaySFX(m_SmallBellowSFX[Random.Range(0, m_SmallBellowSFX.Length)]);
                        }
                    }
                    else if(parameter is MivilinImprovedOven)
                    {
                        if(m_LargeBellowSFX != null && m_LargeBellowSFX.Length > 0)
                        {
                            AudioManager.Instance.PlaySFX(m_LargeBellowSFX[Random.Range(0, m_LargeBellowSFX.Length)]);
                        }
                    }
                }
                break;
            }
        }
    }
}
