using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using Mono.Xml;
using UnityEngine;

/// <summary>
/// Moves between the views. The flow file (XML/Flow) says which view each action opens: a view action
/// closes the current view and opens its own in its place, a popup action opens over the current view, and
/// a return action closes the popup on top and gives its parameters to the view below. An action triggered
/// while the flow is busy runs when the current move ends.
/// </summary>
public class FlowManager : SingletonBehaviour<FlowManager>
{
	#region Declarations
	private const string FLOW_PATH = "XML/Flow";
	private const string VIEW_PREFAB_PATH = "Views/";
	private const string FROM_KEY = "FROM";

	private class FlowAction
	{
		public string m_ViewName;
		public string m_ViewClass;
		public bool m_IsPopup;
	}
	#endregion

	#region Members
	private Dictionary<string, FlowAction> m_Actions = new Dictionary<string, FlowAction>();
	private List<string> m_ReturnActions = new List<string>();
	private List<View> m_Views = new List<View>();
	private List<string> m_ViewNames = new List<string>();
	private Queue<KeyValuePair<string, Dictionary<string, object>>> m_PendingActions = new Queue<KeyValuePair<string, Dictionary<string, object>>>();
	private FlowAction m_Opening;
	private Dictionary<string, object> m_OpeningParameters;
	private string m_OpeningFrom;
	private Dictionary<string, object> m_ReturnParameters;
	private bool m_IsBusy;
	#endregion

	#region Properties
	/// <summary>
	/// True while a view is opening, closing or losing the focus.
	/// </summary>
	public bool IsBusy
	{
		get
		{
			return m_IsBusy;
		}
	}

	/// <summary>
	/// The view on top, or null.
	/// </summary>
	private View CurrentView
	{
		get
		{
			return m_Views.Count > 0 ? m_Views[m_Views.Count - 1] : null;
		}
	}
	#endregion

	#region MonoBehaviour
	protected override void Awake()
	{
		base.Awake();

		TextAsset flow = Resources.Load(FLOW_PATH) as TextAsset;
		SecurityParser parser = new SecurityParser();
		parser.LoadXml(flow.text);
		foreach (SecurityElement element in parser.ToXml().Children)
		{
			string action = element.Attribute("action");
			if (element.Tag == "return")
			{
				m_ReturnActions.Add(action);
				continue;
			}

			FlowAction flowAction = new FlowAction();
			flowAction.m_ViewName = action.StartsWith("GO_TO_") ? action.Substring(6) : action.Substring(action.IndexOf('_') + 1);
			flowAction.m_ViewClass = element.Attribute("class");
			flowAction.m_IsPopup = element.Attribute("popup") == "true";
			m_Actions[action] = flowAction;
		}
	}
	#endregion

	#region Methods
	public void TriggerAction(string action, Dictionary<string, object> parameters = null, object extra = null)
	{
		if (parameters == null)
		{
			parameters = new Dictionary<string, object>();
		}

		if (m_IsBusy)
		{
			m_PendingActions.Enqueue(new KeyValuePair<string, Dictionary<string, object>>(action, parameters));
			return;
		}

		Debug.Log("Flow: " + action);
		FlowAction flowAction;
		if (m_ReturnActions.Contains(action))
		{
			if (m_Views.Count < 2)
			{
				Debug.LogWarning("Flow: no popup to close for " + action);
				return;
			}
			m_IsBusy = true;
			m_ReturnParameters = parameters;
			CurrentView.Close();
		}
		else if (m_Actions.TryGetValue(action, out flowAction))
		{
			m_IsBusy = true;
			m_Opening = flowAction;
			m_OpeningParameters = parameters;
			m_OpeningFrom = m_ViewNames.Count > 0 ? m_ViewNames[m_ViewNames.Count - 1] : string.Empty;
			if (CurrentView == null)
			{
				OpenView();
			}
			else if (flowAction.m_IsPopup)
			{
				CurrentView.LoseFocus();
			}
			else
			{
				CurrentView.Close();
			}
		}
		else
		{
			Debug.LogError("Flow: unknown action " + action);
		}
	}

	internal void OnViewOpened(View view)
	{
		if (view == CurrentView)
		{
			EndMove();
		}
	}

	internal void OnViewFocusLost(View view)
	{
		if (view == CurrentView && m_Opening != null)
		{
			OpenView();
		}
	}

	/// <summary>
	/// The closed view is destroyed; a popup's parameters go to the view below, or the next view opens in
	/// place of the closed one and of any view left under it.
	/// </summary>
	internal void OnViewClosed(View view)
	{
		int index = m_Views.IndexOf(view);
		if (index < 0)
		{
			return;
		}
		RemoveView(index);

		if (m_ReturnParameters != null)
		{
			Dictionary<string, object> parameters = m_ReturnParameters;
			m_ReturnParameters = null;
			CurrentView.GainFocus(parameters);
			EndMove();
		}
		else if (m_Opening != null)
		{
			while (m_Views.Count > 0)
			{
				RemoveView(m_Views.Count - 1);
			}
			OpenView();
		}
	}

	private void RemoveView(int index)
	{
		View view = m_Views[index];
		m_Views.RemoveAt(index);
		m_ViewNames.RemoveAt(index);
		if (view != null)
		{
			Destroy(view.gameObject);
		}
	}

	/// <summary>
	/// Creates the view from its prefab (Views/ClassName) when the host registered one, else as a new
	/// GameObject holding the view's class, and opens it with the parameters and the name of the view it
	/// came from.
	/// </summary>
	private void OpenView()
	{
		FlowAction flowAction = m_Opening;
		Dictionary<string, object> parameters = m_OpeningParameters;
		m_Opening = null;
		m_OpeningParameters = null;

		GameObject prefab = Resources.Load(VIEW_PREFAB_PATH + flowAction.m_ViewClass) as GameObject;
		Type viewType = Type.GetType(flowAction.m_ViewClass);
		View view;
		if (prefab != null && prefab.GetComponent<View>() != null)
		{
			view = ((GameObject)Instantiate(prefab)).GetComponent<View>();
		}
		else if (viewType != null)
		{
			view = new GameObject(flowAction.m_ViewClass, new Type[] { viewType }).GetComponent<View>();
		}
		else
		{
			Debug.LogError("Flow: the view " + flowAction.m_ViewClass + " is not in the game");
			EndMove();
			return;
		}

		if (!parameters.ContainsKey(FROM_KEY))
		{
			parameters[FROM_KEY] = m_OpeningFrom;
		}
		Debug.Log("Flow: " + flowAction.m_ViewClass + " loaded");
		m_Views.Add(view);
		m_ViewNames.Add(flowAction.m_ViewName);
		StartCoroutine(OpenWhenStarted(view, parameters));
	}

	/// <summary>
	/// A view is opened on the frame after it is made, once its Start has registered it to the subjects of its
	/// hierarchy (its opening sequence waits for their notifications).
	/// </summary>
	private IEnumerator OpenWhenStarted(View view, Dictionary<string, object> parameters)
	{
		yield return null;
		if (view != null)
		{
			view.Open(parameters);
		}
	}

	private void EndMove()
	{
		m_IsBusy = false;
		if (m_PendingActions.Count > 0)
		{
			KeyValuePair<string, Dictionary<string, object>> next = m_PendingActions.Dequeue();
			TriggerAction(next.Key, next.Value);
		}
	}
	#endregion
}
