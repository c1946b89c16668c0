using UnityEngine;

/// <summary>
/// PowderAnimation.
/// This class is used to make an animation where powder was added progressively from the trash asset
/// </summary>
public class PowderAnimation : GenericDropIngredientAnimation
{
	#region Member
	[SerializeField]
	protected SparkleManager m_Sparkles;
	public AudioClip m_AddPowderSFX;
	public int m_NbOfDrops = 1;
	public float m_FirstDropTime;
	public float m_TimeBetweenDrops;

	protected float m_Timer;
	protected bool m_IsPouring;
	protected int m_CurrentDropIndex;
	#endregion

	#region Methods
	#region Monobehaviour
	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (PauseManager.Instance.IsPaused)
		{
			return;
		}
		// Stops once m_NbOfDrops drops are done, even if the add animation is still running.
		if (m_IsPouring && m_CurrentDropIndex < m_NbOfDrops)
		{
			// The first drop waits m_FirstDropTime; every later one waits m_TimeBetweenDrops.
			if ((m_CurrentDropIndex == 0 && m_Timer >= m_FirstDropTime) || (m_CurrentDropIndex > 0 && m_Timer >= m_TimeBetweenDrops))
			{
				DropPowder();
			}
			m_Timer += Time.deltaTime;
		}
	}
	#endregion
	
	/// <summary>
	/// Drops the powder.
	/// </summary>
	protected virtual void DropPowder()
	{
		// Subtracts the interval just used, keeping the overshoot; with 0.5 first and 0.3 between,
		// a timer of 0.55 leaves 0.05 toward the next drop.
		m_Timer -= (m_CurrentDropIndex == 0) ? m_FirstDropTime : m_TimeBetweenDrops;
		m_CurrentDropIndex++;
		if (m_Sparkles != null)
		{
			m_Sparkles.Play();
		}
		AudioManager.Instance.PlaySFX(m_AddPowderSFX);
	}

	/// <summary>
	/// Raises the add animation started event.
	/// </summary>
	protected override void OnAddAnimationStarted()
	{
		base.OnAddAnimationStarted();
		m_IsPouring = true;
	}

	/// <summary>
	/// Raises the add animation ended event.
	/// </summary>
	protected override void OnAddAnimationEnded()
	{
		base.OnAddAnimationEnded();
		m_IsPouring = false;
	}
	#endregion
}
