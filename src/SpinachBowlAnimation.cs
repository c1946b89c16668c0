/*
 * Particle add animation that hides the bowl's content pieces one by one while the add animation
 * plays, spacing them evenly across the clip's length.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpinachBowlAnimation : ParticleAnimation
{
    protected float m_TimeBetweenDisappear;
    protected float m_Timer;

    protected int m_CurrentIndex;

    protected bool m_AddAnimationIsPlaying;

    public List<GameObject> m_Content = new List<GameObject>();

    protected override void Start()
    {
        base.Start();

        // For example, a 2-second add clip over 8 pieces hides one piece every 0.25 seconds.
        m_TimeBetweenDisappear = m_IngredientAnimator[m_AddAnimationName].length / m_Content.Count;
    }

    protected override void Update()
    {
        // While paused, neither the base update nor the timer advances.
        if(PauseManager.Instance.IsPaused)
        {
            return;
        }

        base.Update();

        if(m_AddAnimationIsPlaying)
        {
            m_Timer += Time.deltaTime;

            if(m_Timer >= m_TimeBetweenDisappear)
            {
                RemoveNextPiece();
                // Subtracting rather than zeroing carries leftover time forward, so the spacing
                // stays even across frames.
                m_Timer -= m_TimeBetweenDisappear;
            }
        }
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_Content != null)
		{
			m_Content.Clear();
			m_Content = null;
		}
	}

    protected override void OnAddAnimationStarted()
    {
        base.OnAddAnimationStarted();
        m_Timer = 0.0f;
        m_AddAnimationIsPlaying = true;
    }

    protected override void OnAddAnimationEnded()
    {
        base.OnAddAnimationEnded();
        m_AddAnimationIsPlaying = false;
    }

    protected virtual void RemoveNextPiece()
    {
        m_Content[m_CurrentIndex].SetActive(false);
        ++m_CurrentIndex;
    }
}
