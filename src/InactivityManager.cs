using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the objects of the current step that prompt the player when idle (shake or pulse hint) and starts or
/// stops their InactivityObject together. The timing (first hint after 5 s, then every 3 s, held while the
/// game is paused) belongs to InactivityObject itself.
/// </summary>
public class InactivityManager : SingletonBehaviour<InactivityManager>
{
	private List<InactivityObject> m_InactivityObjects = new List<InactivityObject>();

	#region public methods
	/// <summary>
	/// Adds the object to the list. It gets an InactivityObject (shake by default) when it has none yet.
	/// An object already in the list is not added twice.
	/// </summary>
	public void AddInactivityObject(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		InactivityObject inactivityObject = obj.GetComponent<InactivityObject>();
		if (inactivityObject == null)
		{
			inactivityObject = obj.AddComponent<InactivityObject>();
		}

		if (!m_InactivityObjects.Contains(inactivityObject))
		{
			m_InactivityObjects.Add(inactivityObject);
		}
	}

	/// <summary>
	/// Stops the object's hints and takes it out of the list.
	/// </summary>
	public void RemoveInactivityObject(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		InactivityObject inactivityObject = obj.GetComponent<InactivityObject>();
		if (inactivityObject != null && m_InactivityObjects.Remove(inactivityObject))
		{
			inactivityObject.StopAnimation();
		}
	}

	/// <summary>
	/// Stops the hints of every listed object and empties the list.
	/// </summary>
	public void ClearList()
	{
		StopAllInactivityObjects();
		m_InactivityObjects.Clear();
	}

	/// <summary>
	/// Starts the hints of every listed object: each one prompts once the player has been idle for its delay.
	/// </summary>
	public void StartInactivityObject()
	{
		RemoveDestroyedObjects();
		foreach (InactivityObject inactivityObject in m_InactivityObjects.ToArray())
		{
			inactivityObject.StartInactivityAnimation();
		}
	}

	/// <summary>
	/// Stops the hints of every listed object; they stay in the list for a later StartInactivityObject.
	/// </summary>
	public void StopAllInactivityObjects()
	{
		RemoveDestroyedObjects();
		foreach (InactivityObject inactivityObject in m_InactivityObjects.ToArray())
		{
			inactivityObject.StopAnimation();
		}
	}
	#endregion

	#region private methods
	/// <summary>
	/// Objects destroyed since they were added (a destroyed object compares equal to null) leave the list.
	/// </summary>
	private void RemoveDestroyedObjects()
	{
		m_InactivityObjects.RemoveAll(inactivityObject => inactivityObject == null);
	}
	#endregion
}
