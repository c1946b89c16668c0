using UnityEngine;

/// <summary>
/// SpoonAnimation.
/// This class is used to make an animation where powder was added progressively from the trash asset
/// </summary>
public class SpoonAnimation : GenericDropIngredientAnimation
{
	#region Constants
	public float m_DropSpeed = 0.0f;
	/// <summary>
	/// The fraction of the fall, from 0 to 1, after which sprites start fading; 1 makes the fade
	/// formula divide by zero.
	/// </summary>
	public float m_FadeDropPourcentage = 0.0f;
	public float m_DropOffset = 0.0f;
	public AudioClip[] m_RandomDropSFX = null;
	/// <summary>
	/// Multiplies the drop time to decide when to report the target as reached, so 0.5 lets the
	/// next animation start halfway down.
	/// </summary>
	public float m_PreStartTime = 1.0f;

	public InterpolationAnimation.EaseInOutType m_FadeType = InterpolationAnimation.EaseInOutType.Expo;
	#endregion

	#region Members
	public Transform m_Asset;

	protected float m_CurrentTime = 0.0f;
	protected Vector3 m_TargetPosition = Vector3.zero;
	protected Vector3 m_StartDropPosition = Vector3.zero;
	protected BudgeSprite[] m_Sprites = null;
	protected bool m_IsDropping = false;
	protected float m_DropTime = 0.0f;
	#endregion

	#region Methods
	#region Monobehaviour
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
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
		if (m_IsDropping)
		{
			UpdateDrop();
		}
	}
	#endregion

	/// <summary>
	/// Raises the add animation started event.
	/// </summary>
	protected override void OnAddAnimationStarted()
	{
		if (!string.IsNullOrEmpty(m_AddAnimationName))
		{
			PlayAnimationClip(m_AddAnimationName);
		}
		// Start position and drop time are fixed here; moving m_Asset afterwards does not change
		// the path.
		m_StartDropPosition = m_Asset.position;
		SetTargetPosition();
		SetDroppingTime();
		m_Sprites = m_Asset.GetComponentsInChildren<BudgeSprite>();
		m_IsDropping = true;
		if (m_RandomDropSFX != null && m_RandomDropSFX.Length > 0)
		{
			int lIndex = Random.Range(0, m_RandomDropSFX.Length);
			if (null != m_RandomDropSFX[lIndex])
			{
				AudioManager.Instance.PlaySFX(m_RandomDropSFX[lIndex]);
			}
		}
	}

	/// <summary>
	/// Sets the target position.
	/// </summary>
	protected virtual void SetTargetPosition()
	{
		m_TargetPosition = m_Bowl.BowlContentController.GetBottomPosition();
		// Vector3.zero means no bottom position was found, so the dragging zone centre is used.
		if (m_TargetPosition == Vector3.zero)
		{
			m_TargetPosition = m_Bowl.m_DraggingZone.bounds.center;
		}
	}

	/// <summary>
	/// Sets the dropping time.
	/// </summary>
	protected virtual void SetDroppingTime()
	{
		// m_DropSpeed must not be zero; a fall of 200 units at speed 400 takes 0.5 seconds.
		m_DropTime = Mathf.Abs(m_TargetPosition.y + m_DropOffset - m_StartDropPosition.y) / m_DropSpeed;
	}

	/// <summary>
	/// Raises the add animation ended event.
	/// </summary>
	protected override void OnAddAnimationEnded()
	{
		base.OnAddAnimationEnded();
		m_IsDropping = false;
		m_Asset.gameObject.SetActive(false);
		IsAddingCompleted = true;
	}

	/// <summary>
	/// Updates the drop.
	/// </summary>
	protected virtual void UpdateDrop()
	{
		m_CurrentTime += Time.deltaTime;
		float lRatio = InterpolationAnimation.GetInterpolationRatio(0.0f, m_DropTime, m_CurrentTime, m_FadeType);
		// Update Position
		m_Asset.position = new Vector3(
			m_StartDropPosition.x,
			Mathf.Lerp(m_StartDropPosition.y, m_TargetPosition.y + m_DropOffset, lRatio),
			m_Asset.position.z);
		// Update alpha
		if (lRatio >= m_FadeDropPourcentage)
		{
			// Alpha goes from 1 at m_FadeDropPourcentage down to 0 at ratio 1; with 0.8 and ratio
			// 0.9 it is 0.5.
			float lAlpha = Mathf.Clamp01(1.0f - (lRatio - m_FadeDropPourcentage) / (1.0f - m_FadeDropPourcentage));
			if (m_Sprites != null)
			{
				foreach (BudgeSprite lSprite in m_Sprites)
				{
					// This multiplies the current alpha every frame, so the fade compounds over
					// frames rather than following lAlpha exactly.
					lSprite.color = new Color(lSprite.color.r, lSprite.color.g, lSprite.color.b, lSprite.color.a * lAlpha);
				}
			}
		}
		// There is no guard on this, so once the threshold is passed OnTargetReached fires every
		// frame until dropping stops.
		if (m_CurrentTime >= m_DropTime * m_PreStartTime)
		{
			OnTargetReached();
		}
	}

	protected virtual void OnTargetReached()
	{
		// Allow the state machine to go in the ADDING state and therefore started the next animation in the add ingredient animations list
		if (m_OnAddAnimationStarted != null)
		{
			m_OnAddAnimationStarted.Invoke();
		}
	}
	#endregion
}
