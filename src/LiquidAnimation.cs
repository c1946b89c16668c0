/*
 * Pours a liquid. The in-clip runs in PREPARE_ADDING. In ADDING, the add clip and a CycleAnimation
 * play together. BACK_TO_IDLE plays the back clip and stops the cycle. Advancing or stopping can
 * jump from either PREPARE_ADDING or ADDING to BACK_TO_IDLE. The PlayAnimationClip override
 * carries progress across in/back swaps so an interrupted tilt reverses from the matching point.
 */
using UnityEngine;

public class LiquidAnimation : IngredientAnimation 
{
	public CycleAnimation m_LiquidCycleAnimation;
	public Color m_LiquidColor = Color.white;
	
	protected override void Start()
	{
		base.Start();
		
		if(m_LiquidCycleAnimation == null)
		{
			m_LiquidCycleAnimation = GetComponentInChildren<CycleAnimation>();
		}
		
		if ( m_LiquidCycleAnimation != null )
		{
			// Tints the cycle animation's object and all of its descendants with m_LiquidColor.
			SetLiquidColor(m_LiquidColor, m_LiquidCycleAnimation.gameObject);
		}
	}
	
	protected override void OnDestroy() 
	{
		base.OnDestroy();

		m_LiquidCycleAnimation = null;
	}
	
	public override void StartAnimation()
	{
		// start animation bowl in
		UpdateToNextState(eAddIngredientState.PREPARE_ADDING);
	}
	
	public override void StopAnimation()
	{
		if (m_LiquidCycleAnimation != null)
		{
			m_LiquidCycleAnimation.Stop();
		}
		
		if ( m_CurrentState == eAddIngredientState.ADDING  || m_CurrentState == eAddIngredientState.PREPARE_ADDING)
		{
			UpdateToNextState(eAddIngredientState.BACK_TO_IDLE);
		}
	}
	
	public override void StartNextAnimation()
	{
		if ( m_CurrentState == eAddIngredientState.ADDING || m_CurrentState == eAddIngredientState.PREPARE_ADDING)
		{
			UpdateToNextState(eAddIngredientState.BACK_TO_IDLE);
		}
	}
	
	/// <summary>
	/// Depth-first: it sets this object's material colour, then recurses into each child.
	/// </summary>
	protected virtual void SetLiquidColor(Color newColor, GameObject colorObject)
	{
		if (colorObject != null && colorObject.renderer != null && colorObject.renderer.material != null)
		{
			colorObject.renderer.material.color = newColor;
		}
		
		for(int i = 0; i < colorObject.transform.childCount; i++)
		{
			SetLiquidColor(newColor, colorObject.transform.GetChild(i).gameObject);
		}
	}
	
	protected override void OnAddAnimationStarted()
	{
		base.OnAddAnimationStarted();
		
		if(m_LiquidCycleAnimation != null)
		{
			m_LiquidCycleAnimation.Play();
		}
	}
	
	protected override void OnAddAnimationEnded ()
	{
		base.OnAddAnimationEnded();
		
		if(m_LiquidCycleAnimation != null)
		{
			m_LiquidCycleAnimation.Stop();
		}
	}
	
	protected override void PlayAnimationClip(string animationName)
	{
		// save current animation state to be able to set new one at same %
		float currentProgress = 0;
		if ( (
				(m_CurrentAnimationName == m_InAnimationName && animationName == m_BackToIdleAnimationName)
				||
				(m_CurrentAnimationName == m_BackToIdleAnimationName && animationName == m_InAnimationName)
				)
				)
		{
			// For example, the in-clip at 0.25 s of 1 s gives progress 0.75, so the back clip
			// starts at 75% of its length. In all other cases progress stays 0 and the new clip is
			// rewound to its start.
			currentProgress = 1.0f - (m_IngredientAnimator[m_CurrentAnimationName].time / m_IngredientAnimator[m_CurrentAnimationName].length);
		}

		// Play new animation node
		base.PlayAnimationClip(animationName);

		// Set new animation state to current %
		if ( m_CurrentAnimationName == animationName)
		{
			m_IngredientAnimator[animationName].time = m_IngredientAnimator[animationName].length * currentProgress;
		}
	}
}
