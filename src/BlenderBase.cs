using UnityEngine;

/// <summary>
/// The base of a blender, that the jar is mounted on. While it blends, the blend time grows with
/// the blending speed and drives the jar's blending animation: past the blend duration the content
/// is blended enough, and stopping then succeeds; blending on past the time-out fails and resets.
/// Observers receive the eState: IDLE once the base is in place, then BLENDING, BLENDING_ENOUGH,
/// SUCCESS or FAILED.
/// </summary>
public class BlenderBase : ApplianceTool
{
	#region Members
	public enum eState
	{
		IDLE,
		BLENDING,
		BLENDING_ENOUGH,
		SUCCESS,
		FAILED
	}

	protected const float ACCERATING_LOW_PASS_FILTER_FACTOR = 0.1f;
	protected const float DEFAULT_BLEND_DURATION = 3.0f;
	protected const float DEFAULT_BLEND_TIME_OUT = 5.0f;
	/// <summary>
	/// Speeds below this count as stopped, so the animation is left alone.
	/// </summary>
	protected const float MIN_BLENDING_SPEED = 0.001f;

	public Transform m_BlenderAnchor;
	public GameObject m_BlenderCap;
	public Transform m_CapAnchor;

	protected eState m_CurrentState = eState.IDLE;
	protected float m_BlendingSpeed = 0f;
	protected float m_BlendDuration = DEFAULT_BLEND_DURATION;
	protected float m_BlendTimeOut = DEFAULT_BLEND_TIME_OUT;
	protected float m_BlendTimer = 0f;
	protected bool m_IsBlending = false;
	protected bool m_IsEnabled = false;
	#endregion

	#region MonoBehaviour
	protected override void Start()
	{
		base.Start();

		Reset();
	}

	protected virtual void Update()
	{
		if (PauseManager.Instance.IsPaused)
		{
			return;
		}

		bool isRunning = m_CurrentState == eState.BLENDING || m_CurrentState == eState.BLENDING_ENOUGH;
		if (!m_IsBlending || !isRunning)
		{
			// Let go: the blades slow down.
			m_BlendingSpeed = Mathf.Lerp(m_BlendingSpeed, 0f, ACCERATING_LOW_PASS_FILTER_FACTOR);
		}

		if (m_IsBlending && isRunning)
		{
			m_BlendTimer += Time.deltaTime * m_BlendingSpeed;
		}

		if (m_BlendingSpeed > MIN_BLENDING_SPEED && m_CurrentState != eState.FAILED)
		{
			BlenderContentController content = GetBlenderContent();
			if (content != null)
			{
				content.UpdateBlendingAnimation(m_BlendingSpeed, Mathf.Min(m_BlendTimer, m_BlendDuration), m_BlendDuration);
			}
		}

		if (m_CurrentState == eState.BLENDING && m_BlendTimer >= m_BlendDuration)
		{
			SetState(eState.BLENDING_ENOUGH);
		}
		else if (m_CurrentState == eState.BLENDING_ENOUGH && m_BlendTimer >= m_BlendTimeOut)
		{
			OnBlendFailed();
		}
	}
	#endregion

	#region RecipeItem
	/// <summary>
	/// The base is in place: it is ready for the jar.
	/// </summary>
	public override void OnItemDisplayed()
	{
		base.OnItemDisplayed();

		SetState(eState.IDLE);
	}

	/// <summary>
	/// Back to an idle base with nothing blended.
	/// </summary>
	public override void Reset()
	{
		base.Reset();

		m_CurrentState = eState.IDLE;
		m_BlendingSpeed = 0f;
		m_BlendTimer = 0f;
		m_IsBlending = false;
	}

	public override void EnableAppliance(bool enabled)
	{
		base.EnableAppliance(enabled);

		m_IsEnabled = enabled;
		if (!enabled && m_IsBlending)
		{
			OnStopBlend();
		}
	}
	#endregion

	#region Blending
	/// <summary>
	/// Blending starts (or goes on).
	/// </summary>
	protected virtual void OnBlend()
	{
		if (!m_IsEnabled || m_CurrentState == eState.SUCCESS || m_CurrentState == eState.FAILED)
		{
			return;
		}

		m_IsBlending = true;
		if (m_CurrentState == eState.IDLE)
		{
			SetState(m_BlendTimer >= m_BlendDuration ? eState.BLENDING_ENOUGH : eState.BLENDING);
		}
	}

	/// <summary>
	/// Blending stops: enough blending succeeds; too little keeps what was blended for the next
	/// time (the base goes quietly back to idle, since an IDLE notification means "in place").
	/// </summary>
	protected virtual void OnStopBlend()
	{
		m_IsBlending = false;

		if (m_CurrentState == eState.BLENDING_ENOUGH)
		{
			SetState(eState.SUCCESS);
			EnableAppliance(false);
		}
		else if (m_CurrentState == eState.BLENDING)
		{
			m_CurrentState = eState.IDLE;
		}
	}

	/// <summary>
	/// Blended too long: the blend fails and the blender is reset.
	/// </summary>
	protected virtual void OnBlendFailed()
	{
		m_IsBlending = false;
		m_BlendingSpeed = 0f;
		SetState(eState.FAILED);

		BlenderReset();
	}

	/// <summary>
	/// Puts the jar's content back to unblended and the base back to idle.
	/// </summary>
	protected virtual void BlenderReset()
	{
		BlenderContentController content = GetBlenderContent();
		if (content != null)
		{
			content.ResetBlendingStep();
		}

		Reset();
	}

	protected void SetState(eState state)
	{
		m_CurrentState = state;
		NotifyObservers(m_CurrentState);
	}

	/// <summary>
	/// The content of the jar mounted on the base, or else of the recipe's blender.
	/// </summary>
	private BlenderContentController GetBlenderContent()
	{
		BlenderContentController content = m_BlenderAnchor != null ? m_BlenderAnchor.GetComponentInChildren<BlenderContentController>() : null;
		if (content == null && !RecipeManager.IsInstanceNull && RecipeManager.Instance.BowlsInRecipe.ContainsKey("Blender"))
		{
			GenericBowl blender = RecipeManager.Instance.BowlsInRecipe["Blender"];
			content = blender != null ? blender.BowlContentController as BlenderContentController : null;
		}
		return content;
	}
	#endregion
}
