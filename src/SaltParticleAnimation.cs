/*
 * Plays a run of sound clips once the add animation starts, through a stoppable coroutine that is
 * stopped if the object is destroyed.
 */
using System.Collections;
using TelraTia.Extensions;
using UnityEngine;

public class SaltParticleAnimation : TappableIngredientParticleAnimation
{
	public AudioClip[] m_SFX;

	public float m_SFXStartDelay;
	public float m_SFXOffset;

	private StoppableCoroutine m_SFXCoroutine;

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_SFXCoroutine != null)
		{
			m_SFXCoroutine.Stop();
		}
	}

	protected override void OnAddAnimationStarted()
	{
		base.OnAddAnimationStarted();

		m_SFXCoroutine = this.StartStoppableCoroutine(PlaySFX(), true);
	}

	private IEnumerator PlaySFX()
	{
		yield return new WaitForSeconds(m_SFXStartDelay);

		int sfxCount = 0;
		// Example: delay 0.5, offset 0.2 and three clips play at 0.5, 0.7 and 0.9 seconds; the
		// coroutine ends at 1.1.
		while(sfxCount < m_SFX.Length)
		{
			AudioManager.Instance.PlaySFX(m_SFX[sfxCount]);
			yield return new WaitForSeconds(m_SFXOffset);
			sfxCount++;
		}

		m_SFXCoroutine = null;
	}
}
