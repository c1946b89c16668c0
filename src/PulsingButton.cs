/*
 * On fire, the button may run a coroutine that shrinks its local scale toward 0.95 and then grows
 * it back to one. Each phase counts down 0.15 seconds of frame time, and the base fire handling
 * runs right after the coroutine starts.
 */
using System.Collections;
using UnityEngine;

public class PulsingButton : UIButton
{
	// Constants
	public const float SCALE_SMALL  = 0.95f;
	public const float ANIM_TIME	= 0.2f;
	
	protected bool m_IsBerpAnimEnabled	= true;
	public bool IsBerpAnimEnabled 
	{
		get { return m_IsBerpAnimEnabled; }
		set { m_IsBerpAnimEnabled = value; }
	}
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
	}
	    
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	    
	public override void OnButtonFire()
	{
		// Turning this flag off skips only the scale pulse, and the fire is still passed to the
		// base class.
		if( m_IsBerpAnimEnabled )
		{
			StartCoroutine(BerpAnim(Time.realtimeSinceStartup));
		}

		base.OnButtonFire();
	}
	
	private IEnumerator BerpAnim(float animationStartTime)
	{
		float duration = 0.15f;
		float ratio = 0f;
		
		// Shrink button

		while (duration > 0)
		{
			duration -= Time.deltaTime;
			
			// Interpolate the new ratio
			ratio = InterpolationAnimation.GetInterpolationRatio(0f, ANIM_TIME, ANIM_TIME - duration, InterpolationAnimation.EaseInOutType.Quad);
			// The target scales use z = 1, so the button's z scale ends at 1 whatever its value
			// was before.
			transform.localScale = Vector3.Lerp (Vector3.one, new Vector3(SCALE_SMALL, SCALE_SMALL, 1), ratio);

			yield return null;
		}
		
		// Grow button back to normal

		duration = 0.15f;
		ratio = 0f;
		
		while (duration > 0)
		{
			duration -= Time.deltaTime;
			
			// Interpolate the new ratio
			ratio = InterpolationAnimation.GetInterpolationRatio(0f, ANIM_TIME, ANIM_TIME - duration, InterpolationAnimation.EaseInOutType.Quad);
			transform.localScale = Vector3.Lerp (new Vector3(SCALE_SMALL, SCALE_SMALL, 1), Vector3.one, ratio);

			yield return null;
		}
	}
}
