using UnityEngine;

/// <summary>
/// One touch event (began, moved or ended) as handed to an ITouchable.
/// </summary>
public class TouchEvent
{
	/// <summary>
	/// Position of the touch in screen pixels.
	/// </summary>
	public Vector2 position;

	/// <summary>
	/// Seconds since this touch's previous event (0 when it began).
	/// </summary>
	public float deltaTime;

	public TouchEvent(Vector2 touchPosition, float touchDeltaTime)
	{
		position = touchPosition;
		deltaTime = touchDeltaTime;
	}
}
