using System.Collections.Generic;

/// <summary>
/// An observer (of the subjects below it) that is itself observed.
/// </summary>
public class SubjectObserver : Observer, ISubject
{
	#region Members
	private List<IObserver> m_Observers = new List<IObserver>();
	#endregion

	#region ISubject
	/// <summary>
	/// An observer registered twice is notified once.
	/// </summary>
	public void RegisterObserver(IObserver observer)
	{
		if (!m_Observers.Contains(observer))
		{
			m_Observers.Add(observer);
		}
	}

	public void UnregisterObserver(IObserver observer)
	{
		m_Observers.Remove(observer);
	}
	#endregion

	#region Methods
	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_Observers.Clear();
	}

	protected void NotifyObservers(object args = null)
	{
		Subject.Notify(this, m_Observers, args);
	}
	#endregion
}
