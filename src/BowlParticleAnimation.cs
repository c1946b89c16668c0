using UnityEngine;
using System.Collections.Generic;

// WARNING : While adding ingredients, particles get created that need to be added to
// the 'content' lists. But the animation doesn't update the particles when they are
// inactive so this is only usable for instant and one times only animations.
public class BowlParticleAnimation : ParticleAnimation 
{
	public List<Transform> m_Content = new List<Transform>();
	public GameObject m_Left;
	public GameObject m_BowlAsset;

	protected bool m_AddAnimationIsPlaying;
	protected float m_XSpeed;

	protected override void Start() 
	{
		base.Start();
		// Speed chosen so particles cross the bowl's full width in exactly one add-clip length,
		// e.g. 4 units over 2 s gives 2 units/s.
		m_XSpeed = m_BowlAsset.GetComponent<MeshRenderer>().bounds.size.x / m_IngredientAnimator[m_AddAnimationName].length;
	}

	protected override void Update()
	{
		if (PauseManager.Instance.IsPaused)
        {
            return;
        }
		
		base.Update();
		
		if (m_AddAnimationIsPlaying)
		{
			foreach (Transform p in m_Content) 
			{
				p.localPosition = new Vector3(p.localPosition.x - (m_XSpeed * Time.deltaTime), p.localPosition.y, p.localPosition.z);
				
				// test the positon
				float maxXExtent = p.gameObject.GetComponent<MeshRenderer>().bounds.extents.x;
				// A particle is hidden when its left edge passes m_Left, and it is never
				// reactivated here.
				if (p.localPosition.x - maxXExtent < m_Left.transform.localPosition.x)
				{
					p.gameObject.SetActive(false);
				}
			}
		}
	}

	protected override void OnDestroy() 
	{
		base.OnDestroy();

		if (m_Content != null)
		{
			m_Content.Clear();
			m_Content = null;
		}
	}

	protected override void OnAddAnimationStarted ()
	{
		base.OnAddAnimationStarted ();
		m_AddAnimationIsPlaying = true;
	}
	
	protected override void OnAddAnimationEnded ()
	{
		base.OnAddAnimationEnded ();
		m_AddAnimationIsPlaying = false;
	}
}
