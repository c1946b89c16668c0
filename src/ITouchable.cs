/// <summary>
/// An object that receives touches through a TouchHandler registered with the TouchManager.
/// </summary>
public interface ITouchable
{
	/// <summary>
	/// A touch began on the object. Returning true claims the touch: its moves and its end then come to
	/// this object.
	/// </summary>
	bool OnTouchBegan(TouchEvent evt);

	/// <summary>
	/// A claimed touch moved.
	/// </summary>
	void OnTouchMoved(TouchEvent evt);

	/// <summary>
	/// A claimed touch ended (the finger was lifted).
	/// </summary>
	void OnTouchEnded(TouchEvent evt);
}
