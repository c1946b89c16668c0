/*
 * Reads the device accelerometer while active. On each unpaused frame it calls BeginPouring on the
 * registered item when the x tilt is at or below -0.4, and PausePouring otherwise. It also
 * creates, shows and destroys an on-screen tilt hint loaded from a Resources prefab. PouringItem
 * must be assigned before IsActive is set, because Update calls the item directly.
 */
using UnityEngine;

public class PouringTilt : MonoBehaviour 
{
	public const string TILT_PREFAB_PATH = "Prefabs/GameScene/Hints/TiltHint";
	public const float POURING_TILT_TRIGGER = -0.4f;
	
	protected bool m_IsActive;
	protected TiltHint m_TiltHint;
	protected IPouring m_PouringItem;
	
	#region membervariable accessors
	public TiltHint TiltHint
	{
		get
		{
			return m_TiltHint;
		}
	}
	
	public IPouring PouringItem
	{
		set
		{
			m_PouringItem = value;
		}
	}
	
	public bool IsActive
	{
		get
		{
			return m_IsActive;
		}
		set
		{
			// Switching from on to off stops the hint animation but keeps the hint object;
			// switching on does not show the hint.
			if(!value && m_IsActive)
			{
				DisableHint();
			}
			m_IsActive = value;
		}
	}
	#endregion
	
	#region update
	protected virtual void Update()
	{
		if(PauseManager.Instance.IsPaused){ return; }
		if(m_IsActive)
		{
            // At x = -0.5 the item pours, and at -0.3 it pauses; one of the two calls is made
            // every frame, so the item must ignore calls that repeat its current state.
            if(Input.acceleration.x <= POURING_TILT_TRIGGER)
            {
				m_PouringItem.BeginPouring();
		    }
		    else
		    {
			    m_PouringItem.PausePouring();
		    }
		}
	}
	#endregion
	
	#region destroy
	protected virtual void OnDestroy()
	{
		m_PouringItem = null;
		DestroyTilt();
	}
	
	public void DestroyTilt()
	{
		if(m_TiltHint != null)
		{
			Destroy(m_TiltHint.gameObject);
			m_TiltHint = null;
		}
	}
	#endregion
	
	#region public methods
	public void ActivateHint()
	{
		// The hint is created once and reused; if the prefab or the component is missing, nothing
		// is animated.
		if(m_TiltHint == null)
		{
			CreateTiltHintObject();
		}
		if(m_TiltHint != null)
		{
			m_TiltHint.StartAnimation();
		}
	}
	
	public void DisableHint()
	{
		if(m_TiltHint != null)
		{
			m_TiltHint.StopAnimation();
		}
	}
	#endregion
	
	#region private methods
	private void CreateTiltHintObject()
	{
		GameObject go = Instantiate(Resources.Load(TILT_PREFAB_PATH)) as GameObject;
		if(go != null)
		{
			m_TiltHint = go.GetComponentInChildren<TiltHint>();
			if(m_TiltHint != null)
			{
				// The hint is placed at world x and y of zero, keeping its own depth.
				m_TiltHint.transform.position = new Vector3(0.0f, 0.0f, m_TiltHint.transform.position.z);
			}
		}
	}
	#endregion
}
