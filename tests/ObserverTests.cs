/*
 * Checks Observer registration with a subject whose Fire calls NotifyObservers and an observer
 * that stores every args it receives. One engine step runs Start. After it, only the two subjects
 * under the observer's transform reach it, the inactive one included.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Observers register on Start to the subjects below them (inactive ones too) and only to those;
/// a destroyed observer is no longer notified.</summary>
public class ObserverTests : EngineTest
{
	public class FiringSubject : Subject
	{
		public void Fire(object args) { NotifyObservers(args); }
	}

	public class ListeningObserver : Observer
	{
		public List<object> m_Received = new List<object>();
		public override void OnNotify(ISubject subject, object args) { m_Received.Add(args); }
	}

	[Fact]
	public void ObserverHearsTheSubjectsBelowItUntilDestroyed()
	{
		ListeningObserver observer = new GameObject("Panel").AddComponent<ListeningObserver>();
		FiringSubject child = new GameObject("Button").AddComponent<FiringSubject>();
		child.transform.parent = observer.transform;
		FiringSubject hidden = new GameObject("Hidden").AddComponent<FiringSubject>();
		hidden.transform.parent = observer.transform;
		hidden.gameObject.SetActive(false);
		FiringSubject outside = new GameObject("Elsewhere").AddComponent<FiringSubject>();
		Engine.Step(0.1f);

		child.Fire(1);
		hidden.Fire(2);
		outside.Fire(3);
		Assert.Equal(new object[] { 1, 2 }, observer.m_Received);

		// Once the destroy has taken effect, even a direct RegisterObserver on the outside subject
		// delivers nothing, so the count stays at 2.
		Object.Destroy(observer.gameObject);
		Engine.Step(0.1f);
		outside.RegisterObserver(observer);
		outside.Fire(4);
		Assert.Equal(2, observer.m_Received.Count);
	}
}
