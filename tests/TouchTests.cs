/*
 * Places touchables with box colliders and registers handlers at chosen priorities and swallowing
 * flags. It then feeds screen touches one 0.1 s frame at a time and compares the callbacks each
 * touchable recorded. A second test times the inactivity shake by checking the tween list.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Touches go to the touchables under the finger, highest priority first; a swallowing one keeps
/// the touch to itself, and a cancelled touch sends nothing more. Idle objects shake after 5 s.</summary>
public class TouchTests : EngineTest
{
	/// <summary>
	/// Records each touch callback by name, so a test can compare the exact sequence it received.
	/// </summary>
	public class RecordingTouchable : MonoBehaviour, ITouchable
	{
		public List<string> m_Events = new List<string>();
		public bool OnTouchBegan(TouchEvent evt) { m_Events.Add("began"); return true; }
		public void OnTouchMoved(TouchEvent evt) { m_Events.Add("moved"); }
		public void OnTouchEnded(TouchEvent evt) { m_Events.Add("ended"); }
	}

	/// <summary>
	/// Creates a box 100 units wide centred at x and registers it with the touch manager under the
	/// given priority and swallowing flag.
	/// </summary>
	private static RecordingTouchable AddTouchable(float x, TouchHandler.Priority priority, bool swallows)
	{
		RecordingTouchable touchable = new GameObject("Touchable", typeof(BoxCollider)).AddComponent<RecordingTouchable>();
		touchable.transform.position = new Vector3(x, 0f, 0f);
		touchable.transform.localScale = new Vector3(100f, 100f, 1f);
		TouchHandler handler = new TouchHandler(touchable, priority);
		handler.m_swallowsTouches = swallows;
		TouchManager.Instance.AddHandler(handler);
		return touchable;
	}

	private static void Touch(float screenX, bool pressed)
	{
		Engine.SetTouch(new Vector2(screenX, 384f), pressed);
		Engine.Step(0.1f);
	}

	public TouchTests()
	{
		new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>().orthographicSize = 384f;
	}

	[Fact]
	public void SwallowingTouchableKeepsTheTouchFromLowerOnes()
	{
		// Two touchables are stacked at 0, and the medium one swallows. The third sits at 300,
		// away from the finger.
		RecordingTouchable low = AddTouchable(0f, TouchHandler.Priority.Lowest, false);
		RecordingTouchable high = AddTouchable(0f, TouchHandler.Priority.Medium, true);
		RecordingTouchable away = AddTouchable(300f, TouchHandler.Priority.Medium, false);
		// The finger presses, moves and lifts over the stack. Only the swallowing one hears it, so
		// the lowest one gets nothing and the distant one is never hit.
		Touch(512f, true);
		Touch(520f, true);
		Touch(520f, false);
		Assert.Equal(new[] { "began", "moved", "ended" }, high.m_Events);
		Assert.Empty(low.m_Events);
		Assert.Empty(away.m_Events);

		// With the swallower's collider off, the lowest one receives the began. After the cancel,
		// the later move and release reach no one, so its record holds only began.
		high.GetComponent<Collider>().enabled = false;
		Touch(512f, true);
		TouchManager.Instance.CancelAllTouches();
		Touch(530f, true);
		Touch(530f, false);
		Assert.Equal(new[] { "began" }, low.m_Events);
	}

	[Fact]
	public void IdleObjectShakesAfterFiveSecondsUntilStopped()
	{
		GameObject bowl = new GameObject("Bowl");
		InactivityManager.Instance.AddInactivityObject(bowl);
		InactivityManager.Instance.StartInactivityObject();
		// 4.5 s falls short of the 5 s delay, and the extra second passes it.
		Engine.Run(4.5f, 0.1f);
		Assert.DoesNotContain("Inactivity", iTween.tweens.ToArray());
		Engine.Run(1f, 0.1f);
		Assert.Contains("Inactivity", iTween.tweens.ToArray());

		// Stopping removes the shake at once, with no extra frame.
		InactivityManager.Instance.StopAllInactivityObjects();
		Assert.DoesNotContain("Inactivity", iTween.tweens.ToArray());
	}
}
