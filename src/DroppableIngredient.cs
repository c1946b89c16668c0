/*
 * Plays a falling-ingredient effect built from a list of particle systems and reports when it
 * lands. Init tunes each particle system so particles travel from this object's height to the
 * target height, sets the drop time and sets their width. StartDropping plays them and restarts a
 * timer, and Update adds unpaused frame time until the drop time is reached. OnDropCompleted then
 * stops the particles and notifies observers with null. Init must run before StartDropping, since
 * it supplies the drop time and reads the first particle system.
 */
using System.Collections.Generic;
using UnityEngine;

public class DroppableIngredient : Subject
{
    public List<ParticleSystem> m_ParticleSystems = null;
    public float velocity = 300f;

    protected bool m_IsDropping;
    protected float m_DropTime;
    protected float m_Timer;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_ParticleSystems != null && m_ParticleSystems.Count > 0)
        {
            foreach (var particleSystem in m_ParticleSystems)
            {
                particleSystem.Stop();
            }
            m_ParticleSystems.Clear();
            m_ParticleSystems = null;
        }
    }

    protected virtual void Update()
    {
        if (PauseManager.Instance.IsPaused)
        {
            return;
        }

        if(m_IsDropping)
        {
            // Paused frames return early, so paused time never counts toward the drop.
            m_Timer += Time.deltaTime;

            if (m_Timer >= m_DropTime)
            {
                OnDropCompleted();
            }   
        }
    }

    public virtual void Init(Vector3 target, float width)
    {
        float distance = Mathf.Abs(transform.position.y - target.y);

        for (int i = 0; i < m_ParticleSystems.Count; i++)
        {
            // Staggers the starts by index across one second: with four systems the delays are 0,
            // 0.25, 0.5 and 0.75 s.
            m_ParticleSystems[i].startDelay = i / (float)m_ParticleSystems.Count;
            // Lifetime equals the fall time, so particles die at the target: a 600-unit drop at
            // 300 units per second gives 2 s.
            m_ParticleSystems[i].startLifetime = distance / velocity;
            m_ParticleSystems[i].startSpeed = velocity;
        }

        // The drop ends after the first system's lifetime plus its duration, e.g. 2 s + 1 s = 3 s.
        m_DropTime = (m_ParticleSystems[0].startLifetime + m_ParticleSystems[0].duration);

        SetParticleSystemWidth(width);
    }

    public virtual void StartDropping()
    {
        if (m_ParticleSystems != null && m_ParticleSystems.Count > 0)
        {
            foreach (var particleSystem in m_ParticleSystems)
            {
                particleSystem.Play();
            }
        }
        m_Timer = 0f;
        m_IsDropping = true;
    }

    public virtual void StopDropping()
    {
        if (m_ParticleSystems != null && m_ParticleSystems.Count > 0)
        {
            foreach (var particleSystem in m_ParticleSystems)
            {
                particleSystem.Stop();
            }
        }

        m_IsDropping = false;
    }

    protected virtual void OnDropCompleted()
    {
        StopDropping();
        NotifyObservers(null);
    }

    protected virtual void SetParticleSystemWidth(float maxWidth)
    {
        if (m_ParticleSystems != null && m_ParticleSystems.Count > 0)
        {
            foreach (ParticleSystem particleSystem in m_ParticleSystems)
            {
                // Every system gets the same x scale, the target width minus the first system's
                // start size.
                particleSystem.transform.localScale = new Vector3(maxWidth - m_ParticleSystems[0].startSize, 1f, 1f);
            }
        }
    }
}
