/// <summary>
/// The press states that a UIButton notifies to its observers.
/// </summary>
public static class ButtonComponent
{
	public enum ButtonState
	{
		/// <summary>The button was pressed (OnButtonDown).</summary>
		ON,
		/// <summary>The touch left the button: it goes up without firing (OnButtonUp).</summary>
		OUTSIDE,
		/// <summary>The press was cancelled (OnButtonCancel).</summary>
		CANCELLED,
		/// <summary>The button was released on itself: it fired (OnButtonFire).</summary>
		RELEASED,
	}
}
