/*
 * Pooled confetti effect: while active it spawns pieces at the top of its BoxCollider, lets them
 * fall, and recycles each piece once it drops fully below the box. Start pre-fills the dead pool,
 * SpawnConfetti moves pieces from dead to alive, and Update moves them back. Begin and End toggle
 * spawning and reset the shared timer. After End, observers are notified when the last alive piece
 * is recycled.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ConfettiMaker : Subject {
    /// <summary>
    /// Velocities are in world units per second downward; rotation velocities are in degrees per
    /// second around Z; SPAWN_RATE is pieces per second.
    /// </summary>
    public const float MIN_POSITION_VELOCITY = 500f;
    public const float MAX_POSITION_VELOCITY = 600f;
    public const int SPAWN_RATE = 50;
    public const int INITIAL_DEAD_CONFETTI_COUNT = 50;
    public const float MIN_ROTATION_VELOCITY = 90f;
    public const float MAX_ROTATION_VELOCITY = 180f;
    
    public Confetti[] m_ConfettiPrefabs;
    public Color[] m_RandomColors;
    
    public bool m_IsActive; 
    
    private BoxCollider m_BoxCollider;
    private List<Confetti> m_DeadConfettis = new List<Confetti>();
    private List<Confetti> m_AliveConfettis = new List<Confetti>();
    
	private float m_LastSpawnTime;
	private float m_Time;
	
    protected virtual void Start () {
        // RequireComponent guarantees a BoxCollider, whose world bounds define the spawn line
        // (top) and the recycle line (bottom).
        m_BoxCollider = collider as BoxCollider;
        
        // Pre-creates 50 inactive pieces so spawning usually reuses objects instead of
        // instantiating.
        for (int i = 0; i < INITIAL_DEAD_CONFETTI_COUNT; ++i) {
            FeedDeadConfetti();
        }
        
		m_LastSpawnTime = m_Time;
    }
    
    protected virtual void Update () {
        if ( PauseManager.Instance.IsPaused == true )
            return;
            
        if (m_IsActive) {
			// Only advances while active, so time spent inactive never produces a burst of spawns
			// after Begin.
			m_Time += Time.deltaTime;
			
			// Determine how long has passed since the last spawn time
			float secondsSinceLastSpawn 	= m_Time - m_LastSpawnTime;
			
			// Calculate the number of confetti to spawn based on the time that has passed since the last spawn
			int numConfettiToSpawn 			= (int)(secondsSinceLastSpawn * SPAWN_RATE);
			
			// Check to see if there is a positive amount of confetti to spawn
			if ( numConfettiToSpawn > 0 ) {
				// We need to instantiate confetti but not exceeding the spawn rate
				for ( int i=0; i < numConfettiToSpawn; ++i ) {
	                // Example at 60 fps: one frame gives 0.0167 s × 50 = 0.83, truncated to 0; the
	                // next gives 0.033 × 50 = 1.67, so one piece spawns and the timer base resets,
	                // dropping the 0.67 remainder.
	                SpawnConfetti();
	            }
	            
	            // Update the last spawn time after spawning confetti
				m_LastSpawnTime = m_Time;
			}
        }
		
        // Iterates backwards because pieces are removed from m_AliveConfettis inside the loop.
        for (int i = m_AliveConfettis.Count - 1; i >= 0; --i) {
            m_AliveConfettis[i].transform.position += m_AliveConfettis[i].PositionVelocity * Time.deltaTime;
            
            if (m_AliveConfettis[i].m_UseRotation) {
                m_AliveConfettis[i].transform.localEulerAngles += new Vector3(0f, 0f, m_AliveConfettis[i].RotationVelocity * Time.deltaTime);
            }
            
            // Recycled once the renderer's top edge is at or below the box's bottom edge, that is,
            // fully out of the area.
            if (m_AliveConfettis[i].renderer.bounds.max.y <= m_BoxCollider.bounds.min.y) {
                m_AliveConfettis[i].gameObject.SetActive(false);
                m_DeadConfettis.Add(m_AliveConfettis[i]);
                m_AliveConfettis.RemoveAt(i);
                
                // Inactive plus an empty alive list means the effect has finished, so observers
                // are told once, with a null argument.
                if (!m_IsActive && m_AliveConfettis.Count <= 0) {
                    NotifyObservers(null);
                }
            }
        }
    }
    
    protected override void OnDestroy () {
        base.OnDestroy();
        
        // Pieces are parented to this object, but both pools are destroyed explicitly; the null
        // checks skip entries already destroyed.
        for (int i = 0; i < m_AliveConfettis.Count; ++i) {
            if (m_AliveConfettis[i] != null) {
                Destroy(m_AliveConfettis[i].gameObject);
            }
        }
        
        m_AliveConfettis.Clear();
        
        for (int i = 0; i < m_DeadConfettis.Count; ++i) {
            if (m_DeadConfettis[i] != null) {
                Destroy(m_DeadConfettis[i].gameObject);
            }
        }
        
        m_DeadConfettis.Clear();
    }
    
    /// <summary>
    /// Resetting both times to zero makes the first spawn wait until at least 1/50 s of unpaused
    /// time has passed.
    /// </summary>
    public void Begin () {
        m_IsActive = true;
        
        m_Time = 0.0f;
		m_LastSpawnTime = m_Time;
    }
    
    /// <summary>
    /// Stops spawning only; pieces already falling keep moving until recycled, which triggers the
    /// completion notification.
    /// </summary>
    public void End () {
        m_IsActive = false;
        
		m_Time = 0.0f;
		m_LastSpawnTime = m_Time;
    }
    
    /// <summary>
    /// Adds one inactive piece from a random prefab at this object's origin on the GUI layer. With
    /// an empty prefab array nothing is added, and SpawnConfetti then spawns nothing.
    /// </summary>
    private void FeedDeadConfetti () {
        if ( m_ConfettiPrefabs.Length > 0 ) {
            Confetti confetti = Instantiate(m_ConfettiPrefabs[Random.Range(0, m_ConfettiPrefabs.Length)]) as Confetti;
            confetti.gameObject.layer = LayerMask.NameToLayer("GUI");
            confetti.transform.parent = transform;
            confetti.transform.localPosition = Vector3.zero;
            confetti.gameObject.SetActive(false);
            
            m_DeadConfettis.Add(confetti);
        }
    }
    
    /// <summary>
    /// Grows the pool by one when it is empty, so there is no fixed cap on alive pieces.
    /// </summary>
    private void SpawnConfetti () {
        if (m_DeadConfettis.Count == 0) {
            FeedDeadConfetti();
        }
        
        if (m_DeadConfettis.Count > 0) {
            Confetti confetti = m_DeadConfettis[Random.Range(0, m_DeadConfettis.Count)];
            // Falls straight down at a random speed between 500 and 600 units per second.
            confetti.PositionVelocity = new Vector3(0f, -1f, 0f) * Random.Range(MIN_POSITION_VELOCITY, MAX_POSITION_VELOCITY);
            // m_RandomColors must have at least one entry, or this index throws.
            confetti.renderer.material.color = m_RandomColors[Random.Range(0, m_RandomColors.Length)];
            
            if (confetti.m_UseRotation) {
                // Random starting angle between 0 and 270 degrees, then a spin of 90 to 180
                // degrees per second.
                confetti.transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(0f, 270f));
                confetti.RotationVelocity = Random.Range(MIN_ROTATION_VELOCITY, MAX_ROTATION_VELOCITY);
            }
            
            float xPosition = Random.Range(m_BoxCollider.bounds.min.x, m_BoxCollider.bounds.max.x);
            // Adding the half-height places the piece's bottom edge on the top of the box, so it
            // enters from just above.
            float yPosition = m_BoxCollider.bounds.max.y + confetti.renderer.bounds.extents.y;
            
            confetti.transform.position = new Vector3(xPosition, yPosition, transform.position.z);
            confetti.gameObject.SetActive(true);
            
            m_DeadConfettis.Remove(confetti);
            m_AliveConfettis.Add(confetti);
        }
    }
}
