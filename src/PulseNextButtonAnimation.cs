/// <summary>
/// The Next button's prompt: a PulseHint that pulses once, then waits m_DelayBetweenPulses (PROMPT_DELAY
/// when none is set) before the next pulse. PausePrompt (the view lost the focus) ends the pulse under
/// way and starts the wait over, so the prompt comes back by itself after the full delay.
/// </summary>
public class PulseNextButtonAnimation : PulseHint
{
	#region Declarations
	private const float PROMPT_DELAY = 3f;
	#endregion

	#region MonoBehaviour
	protected override void Awake()
	{
		base.Awake();
		if (m_DelayBetweenPulses <= 0f)
		{
			m_DelayBetweenPulses = PROMPT_DELAY;
		}
	}
	#endregion

	#region public methods
	public void PausePrompt()
	{
		if (m_IsPulsing)
		{
			transform.localScale = m_RestScale;
			m_CycleTime = m_PulseDuration;
		}
	}
	#endregion
}
