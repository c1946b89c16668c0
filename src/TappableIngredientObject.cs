/*
 * Ingredient that is added by tapping it a set number of times once it is in the container. Moving
 * it to the anchor, or dragging it inside the zone, activates it and locks dragging. Each touch
 * end in ADD_INGREDIENTS counts as one tap. A tap runs OnTap, notifies observers and plays that
 * tap's sound; the tap that reaches m_NumberOfTap then triggers OnAllIngredientTapped. A pulse
 * hint prompts the player: it starts on arrival, stops on each tap and returns after 1.5 seconds
 * without a tap.
 */
using UnityEngine;

public class TappableIngredientObject : IngredientObject
{
	public enum eTappableIngredientAction
	{
		Tapped,
		AllIngredientTapped
	}
	protected const float TIME_BEFORE_PULSE = 1.5f;
	public int m_NumberOfTap;
	public Animation m_PulseAnimation;
	public PulseHint m_PulseHint;
	protected int m_TapCount;
	protected float m_PulseTimer;
	
	public AudioClip[] m_TapSFX;
	public float m_TapSFXDelay;
	
	#region init
	protected override void Start()
	{
		base.Start();
		if(m_PulseAnimation != null)
		{
			m_PulseAnimation.gameObject.SetActive(false);
		}
		if(null != m_PulseHint)
		{
			m_PulseHint.gameObject.SetActive(false);
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_PulseAnimation = null;
		m_PulseHint = null;
	}
	#endregion
	
	#region update
	protected override void Update()
	{
		base.Update ();
		if(PauseManager.Instance.IsPaused){ return; }
		// A timer of zero means idle; OnTap sets it to 1.5, and after about 90 frames at 60 fps it
		// crosses zero and starts the pulse once.
		if(m_PulseTimer > 0.0f)
		{
			m_PulseTimer -= Time.deltaTime;
			if(m_PulseTimer <= 0.0f)
			{
				StartPulsing();
			}
		}
	}
	#endregion
	
	#region public methods
	public virtual bool IsAllTapDone()
	{
		return m_TapCount == m_NumberOfTap;
	}
	public virtual void ResetNumberOfTap()
	{
		m_TapCount = 0;
	}
	
	public virtual void StartPulsing()
	{
		if(m_PulseAnimation != null)
		{
			m_PulseAnimation.gameObject.SetActive(true);
			m_PulseAnimation.Play();
		}
		if(null != m_PulseHint)
		{
			m_PulseHint.gameObject.SetActive(true);
			m_PulseHint.StartPulsing();
		}
	}
	
	public virtual void StopPulsing()
	{
		if(m_PulseAnimation != null)
		{
			m_PulseAnimation.Stop();
			m_PulseAnimation.gameObject.SetActive(false);
			m_PulseTimer = 0.0f;
		}
		if(null != m_PulseHint)
		{
			m_PulseHint.gameObject.SetActive(false);
			m_PulseHint.StopPulsing();
		}
	}
	#endregion
	
	#region protected methods
	protected override void OnValidTouchBegan ()
	{
		// In IDLE a touch starts the normal drag; in ADD_INGREDIENTS it only hides the pulse, and
		// the tap itself is counted on touch end.
		if(m_CurrentState == eIngredientObjectState.IDLE)
		{
			base.OnValidTouchBegan();
		}
		if(m_CurrentState == eIngredientObjectState.ADD_INGREDIENTS)
		{
			StopPulsing();
		}
	}
	
	protected override void OnTouchEnd ()
	{
		if(m_CurrentState == eIngredientObjectState.DRAGGED)
		{
			base.OnTouchEnd();
		}
		else if(m_CurrentState == eIngredientObjectState.ADD_INGREDIENTS)
		{
			OnIngredientTapped();
		}
	}
	
	protected override void OnDraggedInsideZone ()
	{
		base.OnDraggedInsideZone();
		IsActive = true;
		m_TouchableObject.IsDraggable = false;
	}
	
	protected virtual void OnIngredientTapped()
	{
		// The count rises before the comparison. With 3 taps needed, taps 1 to 3 each run OnTap,
		// and tap 4 raises the count to 4 with no effect.
		if(++m_TapCount <= m_NumberOfTap)
		{
			OnTap();

			NotifyObservers(eTappableIngredientAction.Tapped);
			
			// Sounds follow the tap number: with 2 clips, taps 1 and 2 play clips 0 and 1, and tap
			// 3 plays nothing.
			if(m_TapSFX != null && m_TapCount <= m_TapSFX.Length)
			{
				AudioManager.Instance.PlaySFX(m_TapSFX[m_TapCount-1], m_TapSFXDelay);
			}
		}
		// Equality is reached only once, so the all-tapped handling runs once even if taps
		// continue.
		if(m_TapCount == m_NumberOfTap)
		{
			OnAllIngredientTapped();
			NotifyObservers(eTappableIngredientAction.AllIngredientTapped);
		}
	}
	
	protected override void OnMovedToContainerAnchor (GameObject ingredientObject)
	{
		IsActive = true;
		m_TouchableObject.IsDraggable = false;
		base.OnMovedToContainerAnchor (ingredientObject);
		StartPulsing();
	}
	
	protected virtual void OnTap ()
	{
		StopPulsing();
		m_PulseTimer = TIME_BEFORE_PULSE;
	}
	
	protected virtual void OnAllIngredientTapped()
	{
		IsActive = false;
		// The state is advanced before the ingredient is added to the container.
		UpdateToNextState(m_IsMarkedAsHiding? eIngredientObjectState.PROCESSING_FINISHED : eIngredientObjectState.STEP_FINISHED);
		AddIngredientToContainer(false);
		StopPulsing();
	}
	#endregion
}
