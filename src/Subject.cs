using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A behaviour that notifies its registered observers of its events.
/// </summary>
public class Subject : MonoBehaviour, ISubject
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
	protected virtual void OnDestroy()
	{
		m_Observers.Clear();
	}

	protected void NotifyObservers(object args = null)
	{
		Notify(this, m_Observers, args);
	}

	/// <summary>
	/// Notifies a copy of the list, so observers may register or unregister while notified; destroyed
	/// observers are dropped.
	/// </summary>
	public static void Notify(ISubject subject, List<IObserver> observers, object args)
	{
		foreach (IObserver observer in observers.ToArray())
		{
			Object unityObject = observer as Object;
			if (!ReferenceEquals(unityObject, null) && unityObject == null)
			{
				observers.Remove(observer);
			}
			else
			{
				observer.OnNotify(subject, args);
			}
		}
	}
	#endregion
}
