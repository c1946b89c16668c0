using System.Collections.Generic;

/// <summary>
/// A screen or popup of the flow. FlowManager loads it with its parameters and starts its opening sequence;
/// the view tells the flow when it is opened, when it has lost the focus to a popup and when it is closed.
/// The sequences end at once here; views with transitions override them and end them themselves.
/// </summary>
public class View : Observer
{
	#region Declarations
	public enum eStateId
	{
		OPENING,
		OPENED,
		FOCUS_LOST,
		CLOSING,
		CLOSED,
	}
	#endregion

	#region Members
	protected Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
	private eStateId m_State = eStateId.CLOSED;
	#endregion

	#region Properties
	public eStateId State
	{
		get
		{
			return m_State;
		}
	}
	#endregion

	#region MonoBehaviour
	protected virtual void Awake()
	{
	}
	#endregion

	#region Flow
	/// <summary>
	/// Loads the view with the flow's parameters, then starts its opening sequence.
	/// </summary>
	internal void Open(Dictionary<string, object> parameters)
	{
		OnViewLoaded(parameters);
		StartOpeningSequence();
	}

	internal void Close()
	{
		m_State = eStateId.CLOSING;
		StartClosingSequence();
	}

	internal void LoseFocus()
	{
		StartFocusLosingSequence();
	}

	public virtual void OnViewLoaded(Dictionary<string, object> parameters)
	{
		m_Parameters = parameters;
		m_State = eStateId.OPENING;
	}

	/// <summary>
	/// The view is on top again, with the parameters of the popup that closed over it.
	/// </summary>
	public virtual void GainFocus(Dictionary<string, object> parameters)
	{
		m_Parameters = parameters;
		OnFocusGain();
	}

	protected virtual void StartOpeningSequence()
	{
		OnViewOpened();
	}

	protected virtual void StartClosingSequence()
	{
		OnViewClosed();
	}

	protected virtual void StartFocusLosingSequence()
	{
		OnFocusLost();
	}

	protected virtual void OnViewOpened()
	{
		m_State = eStateId.OPENED;
		if (!FlowManager.IsInstanceNull)
		{
			FlowManager.Instance.OnViewOpened(this);
		}
	}

	protected virtual void OnViewClosed()
	{
		m_State = eStateId.CLOSED;
		if (!FlowManager.IsInstanceNull)
		{
			FlowManager.Instance.OnViewClosed(this);
		}
	}

	protected virtual void OnFocusLost()
	{
		m_State = eStateId.FOCUS_LOST;
		if (!FlowManager.IsInstanceNull)
		{
			FlowManager.Instance.OnViewFocusLost(this);
		}
	}

	protected virtual void OnFocusGain()
	{
		m_State = eStateId.OPENED;
	}
	#endregion
}
