/*
 * Drives a slider through simulated touches: a finger grabs it at its start, drags it along its
 * track, then strays far off the track while still pressed. The test checks that the slider snaps
 * back to its start and that a later press away from it leaves it locked.
 */
using UnityEngine;
using Xunit;

/// <summary>A tool that cancels its own drag releases it at once, as the touch manager sends nothing more
/// for a cancelled touch.</summary>
public class ToolTouchTests : EngineTest
{
	public ToolTouchTests()
	{
		new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>().orthographicSize = 384f;
	}

	/// <summary>
	/// Shifts the given point by (512, 384) into screen coordinates, then runs one 0.1 s frame so
	/// the touch is handled before the next call.
	/// </summary>
	private static void Touch(float x, float y, bool pressed = true)
	{
		Engine.SetTouch(new Vector2(x + 512f, y + 384f), pressed);
		Engine.Step(0.1f);
	}

	[Fact]
	public void SliderDraggedAwayFromItsTrackSnapsBackWhileTheFingerIsStillDown()
	{
		GameObject prefab = new GameObject("Slider");
		// The object stays inactive while its parts are set, so the slider's Awake waits until
		// both bounds exist.
		prefab.SetActive(false);
		prefab.AddComponent<BoxCollider>();
		Slider slider = prefab.AddComponent<Slider>();
		slider.m_StartBound = new GameObject("Start").transform;
		slider.m_StartBound.position = new Vector3(-200f, 0f, 0f);
		slider.m_EndBound = new GameObject("End").transform;
		slider.m_EndBound.position = new Vector3(200f, 0f, 0f);
		prefab.transform.position = new Vector3(-200f, 0f, 0f);
		prefab.transform.localScale = new Vector3(90f, 90f, 1f);
		prefab.SetActive(true);
		Engine.Step(0.1f);

		Touch(-200f, 0f);
		Touch(100f, 0f);
		Assert.Equal(100f, slider.transform.position.x);
		// The finger moves 300 units off the track without lifting; within half a second the
		// slider is back at -200.
		Touch(100f, 300f);
		Engine.Run(0.5f, 0.1f);
		Assert.Equal(-200f, slider.transform.position.x);
		// The slider's box is 90 wide around -200, so a press at 195 misses it and cannot unlock
		// it.
		Touch(195f, 0f);
		Touch(195f, 0f, false);
		Assert.False(slider.IsUnlocked);
	}
}
