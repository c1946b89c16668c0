/*
 * Drives FlowManager through named actions using a view class that records its lifecycle calls.
 * Each test registers bare prefabs under "Views/" plus the class name and triggers actions. It
 * then steps the engine and finds the opened clones by their "(Clone)" names. RecordingView can
 * hold back its close, so a test decides when that close ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The flow between views: a popup opens over the view, a return closes it and hands its parameters
/// to the view below, and an action triggered while a view is closing waits for the move to end.</summary>
public class FlowManagerTests : EngineTest
{
	/// <summary>
	/// Appends each lifecycle hook to m_Events, in call order, and exposes the base's m_Parameters
	/// for assertions.
	/// </summary>
	public class RecordingView : View
	{
		/// <summary>
		/// When true, StartClosingSequence still records "closing" but skips the base sequence, so
		/// the close goes no further until FinishClosing is called.
		/// </summary>
		public bool m_HoldClosing;
		public List<string> m_Events = new List<string>();

		public Dictionary<string, object> Parameters { get { return m_Parameters; } }
		public override void OnViewLoaded(Dictionary<string, object> parameters) { base.OnViewLoaded(parameters); m_Events.Add("loaded"); }
		protected override void OnViewOpened() { m_Events.Add("opened"); base.OnViewOpened(); }
		protected override void OnFocusLost() { m_Events.Add("focusLost"); base.OnFocusLost(); }
		protected override void OnFocusGain() { m_Events.Add("focusGain"); base.OnFocusGain(); }

		protected override void StartClosingSequence()
		{
			m_Events.Add("closing");
			if (!m_HoldClosing)
			{
				base.StartClosingSequence();
			}
		}

		public void FinishClosing() { OnViewClosed(); }
	}

	private static void RegisterView(string viewClass, bool holdClosing = false)
	{
		GameObject prefab = new GameObject(viewClass, typeof(RecordingView));
		prefab.GetComponent<RecordingView>().m_HoldClosing = holdClosing;
		Engine.RegisterPrefab("Views/" + viewClass, prefab);
	}

	/// <summary>
	/// Returns null once the clone is gone, which is how the tests check that a view was closed.
	/// </summary>
	private static RecordingView Find(string viewClass)
	{
		GameObject view = GameObject.Find(viewClass + "(Clone)");
		return view != null ? view.GetComponent<RecordingView>() : null;
	}

	[Fact]
	public void PopupOpensOverTheViewAndReturnsItsParameters()
	{
		RegisterView("IntroView");
		RegisterView("ApplianceMenu");
		FlowManager.Instance.TriggerAction("GO_TO_INTRO");
		Engine.Step(0.1f);
		RecordingView intro = Find("IntroView");
		Assert.Equal(new[] { "loaded", "opened" }, intro.m_Events);
		// A view opened directly gets an empty "FROM". A popup gets the name of the view below it,
		// here "INTRO".
		Assert.Equal(string.Empty, intro.Parameters["FROM"]);

		FlowManager.Instance.TriggerAction("OPEN_APPLIANCE_MENU", new Dictionary<string, object> { { "ApplianceList", new List<string>() } });
		Engine.Step(0.1f);
		RecordingView menu = Find("ApplianceMenu");
		Assert.Equal(View.eStateId.FOCUS_LOST, intro.State);
		Assert.Equal("INTRO", menu.Parameters["FROM"]);
		Assert.True(menu.Parameters.ContainsKey("ApplianceList"));

		// The parameters given with CLOSE reach the intro, which regains focus rather than
		// reloading, so its only new event is focusGain.
		FlowManager.Instance.TriggerAction("CLOSE", new Dictionary<string, object> { { "SelectedAppliance", "WhiskMixingTool" } });
		Engine.Step(0.1f);
		Assert.Null(Find("ApplianceMenu"));
		Assert.Equal(new[] { "loaded", "opened", "focusLost", "focusGain" }, intro.m_Events);
		Assert.Equal(View.eStateId.OPENED, intro.State);
		Assert.Equal("WhiskMixingTool", intro.Parameters["SelectedAppliance"]);
		Assert.False(FlowManager.Instance.IsBusy);

		// CLOSE with no popup open changes nothing and leaves the manager idle.
		FlowManager.Instance.TriggerAction("CLOSE");
		Assert.Equal(View.eStateId.OPENED, intro.State);
		Assert.False(FlowManager.Instance.IsBusy);
	}

	[Fact]
	public void ActionWhileAViewClosesRunsWhenTheNextViewIsOpened()
	{
		// The intro holds its close, so GO_TO_MAIN_MENU stays busy and OPEN_AGE_GATE has to wait.
		RegisterView("IntroView", true);
		RegisterView("MainMenuView");
		RegisterView("AgeVerificationPopupView");
		FlowManager.Instance.TriggerAction("GO_TO_INTRO");
		Engine.Step(0.1f);
		RecordingView intro = Find("IntroView");

		FlowManager.Instance.TriggerAction("GO_TO_MAIN_MENU");
		FlowManager.Instance.TriggerAction("OPEN_AGE_GATE");
		Assert.True(FlowManager.Instance.IsBusy);
		Assert.Null(Find("MainMenuView"));

		// Once the close ends, the main menu opens and the waiting age gate opens over it. So the
		// menu's last event is focusLost and the popup's FROM is MAIN_MENU.
		intro.FinishClosing();
		Engine.Run(0.3f, 0.1f);
		Assert.Null(Find("IntroView"));
		RecordingView menu = Find("MainMenuView");
		Assert.Equal("INTRO", menu.Parameters["FROM"]);
		Assert.Equal("loaded opened focusLost", string.Join(" ", menu.m_Events));
		Assert.Equal("MAIN_MENU", Find("AgeVerificationPopupView").Parameters["FROM"]);
		Assert.False(FlowManager.Instance.IsBusy);
	}
}
