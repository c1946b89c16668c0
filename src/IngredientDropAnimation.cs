/*
 * Drops the object straight down onto the bowl content's bottom plus an offset, without clips.
 * StartAnimation jumps straight to ADDING, whose hook records the start point, target and drop
 * time. Update runs UpdateDrop while in ADDING. When the time elapses, BACK_TO_IDLE marks adding
 * completed, fires add-ended and moves to IDLE, where the base hook plays the idle clip and
 * reports the sequence end. InitAnimatedIngredient must have supplied the bowl first.
 */
using UnityEngine;

public class IngredientDropAnimation : IngredientAnimation 
{
	public float m_DropSpeed;
	public float m_FadeDropPourcentage; // ratio of the drop at which the fade starts. 0.2 is 20%
	public float m_DropOffset;

	protected Vector3 m_TargetPosition = Vector3.zero;
	protected Vector3 m_StartDropPosition = Vector3.zero;
	protected float m_DropTime;
	protected float m_CurrentTime;
	protected BudgeSprite[] m_Sprites;

	protected override void Update()
	{
		if ( PauseManager.Instance.IsPaused )
        {
            return;
        }
        
		if (m_CurrentState == eAddIngredientState.ADDING)
		{
			UpdateDrop();
		}
	}

	public override void StartAnimation()
	{
		UpdateToNextState(eAddIngredientState.ADDING);	
	}
	
	protected override void OnAddAnimationStarted()
	{
		m_TargetPosition = m_Bowl.BowlContentController.CurrentBowlContent.GetBottomPosition();
		
		//calculate the drop
		float maxDistance = Mathf.Abs(m_TargetPosition.y + m_DropOffset - this.transform.position.y);
		// For example, a target y of 0, an offset of 10, a start y of 210 and a speed of 100 give
		// |10 - 210| / 100 = 2 s.
		m_DropTime = maxDistance / m_DropSpeed;
		
		m_StartDropPosition = this.transform.position;
		
		m_Sprites = GetComponentsInChildren<BudgeSprite>();

		if (m_OnAddAnimationStarted != null)
		{
			m_OnAddAnimationStarted();
		}
	}

	protected override void OnAddAnimationEnded ()
	{
		IsAddingCompleted = true;
		
		if (m_OnAddAnimationEnded != null)
		{
			m_OnAddAnimationEnded();
		}
		
		UpdateToNextState(eAddIngredientState.IDLE);
	}

	protected virtual void UpdateDrop()
	{
		m_CurrentTime += Time.deltaTime;
		float ratio = InterpolationAnimation.GetInterpolationRatio(0.0f,m_DropTime,m_CurrentTime, InterpolationAnimation.EaseInOutType.Expo);
		
		transform.position = new Vector3(transform.position.x, Mathf.Lerp(m_StartDropPosition.y, m_TargetPosition.y + m_DropOffset, ratio), transform.position.z);
		
		if ( ratio >= m_FadeDropPourcentage )
		{
			// With fade 0.2 and ratio 0.6, alpha is 1 - 0.4 / 0.8 = 0.5. Each frame multiplies the
			// sprite's current alpha, so the fade compounds across frames rather than following
			// this value directly.
			float alpha = Mathf.Clamp01( 1.0f - (ratio - m_FadeDropPourcentage) / (1.0f - m_FadeDropPourcentage) );
			
			if (m_Sprites != null)
			{
				// Fade out every sprite
				foreach (BudgeSprite sprite in m_Sprites)
				{
					sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a * alpha);
				}
			}
		}
		
		if ( m_CurrentTime >= m_DropTime )
		{
			UpdateToNextState(eAddIngredientState.BACK_TO_IDLE);			
		}
	}
}
