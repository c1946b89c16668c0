/// <summary>
/// The way a hint turns: LEFT counter-clockwise, RIGHT clockwise.
/// </summary>
public enum RotateDirection
{
	LEFT,
	RIGHT
}
