/// <summary>
/// An object told of the events of the subjects it is registered to.
/// </summary>
public interface IObserver
{
	void OnNotify(ISubject subject, object args);
}
