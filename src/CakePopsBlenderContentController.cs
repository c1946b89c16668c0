using UnityEngine;

/// <summary>
/// Class: CakePopsBlenderContentController
/// </summary>
 public class CakePopsBlenderContentController : BlenderContentController 
{
	#region Members

	public string m_BlendingStartAnimationName;
	public string m_BlendingEndAnimationName;
    public Transform m_SpoonAnchor;

	#endregion

	#region MonoBehaviour

	override protected void OnDestroy()
	{
        base.OnDestroy();

        // clean internal references
        m_SpoonAnchor = null;
	}

	#endregion

	#region BlenderContentController

	public override void ResetBlendingStep()
	{
		base.ResetBlendingStep();

		if(m_CrumbsAnimation != null)
		{
			m_CrumbsAnimation.Play(m_BlendingStartAnimationName);
			// Playing then zeroing the speed freezes the start animation on its first frame until
			// blending sets a speed again.
			m_CrumbsAnimation[m_BlendingStartAnimationName].speed = 0;
		}
	}

	public override void OnStepChanged()
	{
		base.OnStepChanged();
		
		// Unlike the reset path, this assumes the crumbs animation is assigned.
		m_CrumbsAnimation.Play(m_BlendingEndAnimationName);
	}

	/// <summary>
	/// These overrides are deliberately empty so the base crumb handling has no effect in this
	/// recipe.
	/// </summary>
	override protected void SetAlphaOnCrumbs(float alpha)
	{
		// Do nothing as there is no crumb in this recipe
	}

	override protected void SetCrumbsColor()
	{
		// Do nothing as there is no crumb in this recipe
	}

	override protected void StartCrumbsAnimation()
	{
		// The cycle clip is queued to loop on after the start clip ends.
		m_CrumbsAnimation.Play(m_BlendingStartAnimationName);
		m_CrumbsAnimation.PlayQueued(m_CrumbsAnimationNameCycle);
	}

	override protected void SetCrumbsAnimationSpeed(float speed)
	{
		base.SetCrumbsAnimationSpeed(speed);
		
		// The start clip needs its own speed so pausing or resuming blending also holds or resumes
		// the start animation.
		m_CrumbsAnimation[m_BlendingStartAnimationName].speed = speed;
	}

	override protected void HideLayers(float ratio)
	{
		// Do nothing as there is no crumb in this recipe
	}

	#endregion
}
