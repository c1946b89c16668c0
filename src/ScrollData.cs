using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The entries of a scroll list. The list moves as a whole when it is scrolled; its entries are its children.
/// </summary>
public class ScrollData : MonoBehaviour
{
	public List<ScrollDataItem> m_ComponentList = new List<ScrollDataItem>();

	/// <summary>
	/// Makes the list of entries: the ones set in the inspector that still exist, or, when none was set, the
	/// entries below in hierarchy order.
	/// </summary>
	public virtual void FeedComponentList()
	{
		m_ComponentList.RemoveAll(item => item == null);
		if (m_ComponentList.Count == 0)
		{
			m_ComponentList.AddRange(GetComponentsInChildren<ScrollDataItem>());
		}
	}
}
