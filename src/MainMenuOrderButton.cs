/*
 * Moves a main menu button between a rest position and a pulled position using eased
 * local-position interpolations. Pressing pulls it; releasing, firing or cancelling returns it;
 * Animate plays a two-bounce attention cycle. AnimateDown and AnimateUp chain through completion
 * callbacks and count down m_CurrentAnimationsCount. Each new move first calls StopAnimation, so
 * only the interpolation held in m_CurrentAnimation runs at a time.
 */
using UnityEngine;

public class MainMenuOrderButton : ActionUIButton
{
	#region Constants
	private const float ANIMATION_DURATION = 0.25f;
	private const float TOUCH_ANIMATION_DURATION = 0.25f;
	private const int NB_ANIMATIONS = 2;
	#endregion

	#region Exposed members
	public Vector3 m_InitialLocalPosition = Vector3.zero;
	public Vector3 m_PulledLocalPosition = Vector3.zero;
	#endregion

	#region Public Methods
	public void Animate()
	{
		StopAnimation();

		// Set after StopAnimation, which zeroes the count. With 2, the cycle runs down, up, down,
		// up, then the third AnimateDown finds 0 and stops.
		m_CurrentAnimationsCount = NB_ANIMATIONS;
		AnimateDown(gameObject);
	}

	public override bool OnButtonDown ()
	{
		// Looked up before the base call so the press result can be combined with the panel state
		// in the returned value.
		SidePanel sidePanel = GetComponentInParent<SidePanel>();

		bool handled = base.OnButtonDown();

		// In main menu, don't animate if the side panel is closed.
		bool sidePanelOpened = (sidePanel == null) || (sidePanel != null && sidePanel.m_State == SidePanel.eState.OPENED);

		// m_IsButtonDown keeps repeated down events from restarting the pull while the button is
		// already held.
		if(handled && sidePanelOpened && !m_IsButtonDown)
		{
			m_IsButtonDown = true;

			StopAnimation();

			StartAnimation(gameObject, m_PulledLocalPosition, ANIMATION_DURATION, null);
		}

		// A closed side panel reports the press as unhandled even if the base handled it.
		return handled && sidePanelOpened;
	}

	public override void OnButtonUp ()
	{
		base.OnButtonUp ();
		
		m_IsButtonDown = false;
		
		StopAnimation();

		// No callback is passed, so the button settles at rest and no bounce chain resumes.
		StartAnimation(gameObject, m_InitialLocalPosition, ANIMATION_DURATION, null);
	}

	public override void OnButtonFire ()
	{
		base.OnButtonFire ();
		
		m_IsButtonDown = false;
		
		StopAnimation();

		StartAnimation(gameObject, m_InitialLocalPosition, ANIMATION_DURATION, null);
	}

	public override void OnButtonCancel ()
	{
		base.OnButtonCancel ();
		
		m_IsButtonDown = false;
		
		StopAnimation();
		
		StartAnimation(gameObject, m_InitialLocalPosition, ANIMATION_DURATION, null);
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// 
	/// </summary>
	/// <param name="animatedObj"></param>
	private void AnimateDown(GameObject animatedObj)
	{
		// Post-decrement compares the old count, so a count of 1 still bounces once and leaves 0.
		if((m_CurrentAnimationsCount--) > 0)
		{
			StartAnimation(gameObject, m_PulledLocalPosition, ANIMATION_DURATION, AnimateUp);
		}
		else
		{
			StopAnimation();
		}
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="animatedObj"></param>
	private void AnimateUp(GameObject animatedObj)
	{
		StartAnimation(gameObject, m_InitialLocalPosition, ANIMATION_DURATION, new InterpolationAnimation.InterpolationCompleteDelegate(AnimateDown));
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="animatedObj"></param>
	/// <param name="newLocalPosition"></param>
	/// <param name="duration"></param>
	/// <param name="callback"></param>
	private void StartAnimation(GameObject animatedObj, Vector3 newLocalPosition, float duration, InterpolationAnimation.InterpolationCompleteDelegate callback)
	{
		// Rotation and scale are passed back unchanged, so only the local position moves.
		m_CurrentAnimation = InterpolationAnimation.InterpolateObject(animatedObj, 
		                                                               newLocalPosition, 
		                                                               animatedObj.transform.localEulerAngles, 
		                                                               animatedObj.transform.localScale,
		                                                               duration,
		                                                               InterpolationAnimation.EaseInOutType.Quad,
		                                                               callback);

		// The targets are local positions, so the animation is flagged as local.
		m_CurrentAnimation._IsLocal = true;

		// Start the interpolation.
		m_CurrentAnimation.StartAnimation();
	}

	/// <summary>
	/// Stops the running move and the bounce chain.
	/// </summary>
	private void StopAnimation()
	{
		m_CurrentAnimationsCount = 0;
		
		if(m_CurrentAnimation != null)
		{
			// The callback is cleared before stopping so the chain cannot continue from this
			// animation's completion.
			m_CurrentAnimation.m_InterpolationCompleteDelegate = null;
			m_CurrentAnimation.StopAnimation();
			m_CurrentAnimation = null;
		}
	}

	private InterpolationAnimation m_CurrentAnimation = null;
	private int m_CurrentAnimationsCount = 0;
	private bool m_IsButtonDown = false;
	#endregion
}
