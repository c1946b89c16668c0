using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A behaviour that observes the subjects of its own hierarchy: on Start it registers to each subject
/// (Subject or SubjectObserver) below it, and unregisters when destroyed. m_SubjectsList holds the Subjects (the
/// buttons and touchables its callers enable); the SubjectObservers are kept apart.
/// </summary>
public class Observer : MonoBehaviour, IObserver
{
	#region Members
	/// <summary>
	/// The subjects this observer registered to on Start.
	/// </summary>
	protected List<ISubject> m_SubjectsList = new List<ISubject>();
	private List<ISubject> m_OtherSubjects = new List<ISubject>();
	#endregion

	#region MonoBehaviour
	protected virtual void Start()
	{
		foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
		{
			ISubject subject = behaviour as ISubject;
			if (subject != null && behaviour != this && !m_SubjectsList.Contains(subject) && !m_OtherSubjects.Contains(subject))
			{
				subject.RegisterObserver(this);
				(subject is Subject ? m_SubjectsList : m_OtherSubjects).Add(subject);
			}
		}
	}

	protected virtual void OnDestroy()
	{
		Unregister(m_SubjectsList);
		Unregister(m_OtherSubjects);
	}

	private void Unregister(List<ISubject> subjects)
	{
		foreach (ISubject subject in subjects)
		{
			if ((MonoBehaviour)subject != null)
			{
				subject.UnregisterObserver(this);
			}
		}
		subjects.Clear();
	}
	#endregion

	#region IObserver
	public virtual void OnNotify(ISubject subject, object args)
	{
	}
	#endregion
}
