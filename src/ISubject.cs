/// <summary>
/// An object that others observe: it notifies its registered observers of its events.
/// </summary>
public interface ISubject
{
	void RegisterObserver(IObserver observer);
	void UnregisterObserver(IObserver observer);
}
