/// <summary>
/// Something that pours while the device is tilted: PouringTilt calls BeginPouring each frame the
/// tilt is past its trigger and PausePouring each frame it is not.
/// </summary>
public interface IPouring
{
	void BeginPouring();
	void PausePouring();
}
