using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the entries of a ScrollData out in a row, m_ItemSpacing apart, gives each one an ItemContainer
/// (a DraggableItemContainer for a DraggableScrollDataItem) and scrolls the row. When a scroll ends, the row
/// snaps to the nearest entry and the controller notifies its observers with that ScrollDataItem. It keeps
/// the selected entry (the first one until another is tapped, dragged or highlighted).
/// </summary>
public class ScrollItemController : Subject
{
	#region Declarations
	private static readonly Vector3 PULSE_AMOUNT = new Vector3(0.2f, 0.2f, 0.0f);
	private const float PULSE_DURATION = 0.5f;
	#endregion

	#region Members
	public ScrollData m_ScrollData = null;
	public Vector3 m_ItemSpacing = new Vector3(1.0f, 0.0f, 0.0f);
	public float m_SnapDuration = 0.2f;

	private List<GameObject> m_ScrollItemContainers = new List<GameObject>();
	private List<ScrollDataItem> m_Items = new List<ScrollDataItem>();
	private ScrollDataItem m_SelectedItem = null;
	private Vector3 m_ListOrigin = Vector3.zero;
	private float m_Scroll = 0.0f;
	#endregion

	#region member variables accessors
	public ScrollData ScrollData
	{
		get
		{
			return m_ScrollData;
		}
	}

	/// <summary>
	/// The objects of the listed entries, each holding its ItemContainer.
	/// </summary>
	public List<GameObject> ScrollItemContainers
	{
		get
		{
			return m_ScrollItemContainers;
		}
	}

	/// <summary>
	/// The direction of the row, in the local space of the list's parent.
	/// </summary>
	public Vector3 ScrollAxis
	{
		get
		{
			return m_ItemSpacing.normalized;
		}
	}

	public bool IsItemDragged
	{
		get
		{
			foreach (GameObject container in m_ScrollItemContainers)
			{
				if (container != null && container.GetComponent<ItemContainer>().IsDragged)
				{
					return true;
				}
			}
			return false;
		}
	}

	private float MaxScroll
	{
		get
		{
			return m_Items.Count > 1 ? (m_Items.Count - 1) * m_ItemSpacing.magnitude : 0.0f;
		}
	}
	#endregion

	#region MonoBehaviour
	protected virtual void Awake()
	{
		if (m_ScrollData == null)
		{
			m_ScrollData = GetComponentInChildren<ScrollData>();
		}
		if (m_ScrollData == null)
		{
			m_ScrollData = gameObject.AddComponent<ScrollData>();
		}

		m_ListOrigin = m_ScrollData.transform.localPosition;
		m_ScrollData.FeedComponentList();
		ResetScrollController();
	}
	#endregion

	#region public methods
	/// <summary>
	/// Lists the ScrollData's entries again, from the start of the row, with the first one selected.
	/// </summary>
	public void ResetScrollController()
	{
		StopAllCoroutines();
		m_ScrollItemContainers.Clear();
		m_Items.Clear();

		foreach (ScrollDataItem item in m_ScrollData.m_ComponentList)
		{
			if (item == null)
			{
				continue;
			}

			item.transform.localPosition = m_ItemSpacing * m_Items.Count;
			ItemContainer container = item.GetComponent<ItemContainer>();
			if (container == null)
			{
				container = item is DraggableScrollDataItem ? item.gameObject.AddComponent<DraggableItemContainer>() : item.gameObject.AddComponent<ItemContainer>();
			}
			container.SetController(this, item);

			m_Items.Add(item);
			m_ScrollItemContainers.Add(item.gameObject);
		}

		m_Scroll = 0.0f;
		ApplyScroll();
		m_SelectedItem = m_Items.Count > 0 ? m_Items[0] : null;
	}

	/// <summary>
	/// The selected entry (a ScrollDataItem), or null when the list is empty.
	/// </summary>
	public object GetSelectedComponent()
	{
		return m_SelectedItem;
	}

	public void SelectItem(ScrollDataItem item)
	{
		if (m_Items.Contains(item))
		{
			m_SelectedItem = item;
		}
	}

	/// <summary>
	/// Selects the entry of that id and pulses it.
	/// </summary>
	public void HighlightItem(string itemId)
	{
		foreach (ScrollDataItem item in m_Items)
		{
			if (item.m_ItemId == itemId)
			{
				m_SelectedItem = item;
				PulseItem(item.gameObject);
				return;
			}
		}
	}

	public void PulseRandomItem()
	{
		if (m_Items.Count > 0)
		{
			PulseItem(m_Items[Random.Range(0, m_Items.Count)].gameObject);
		}
	}

	/// <summary>
	/// Moves the row by a distance along its axis (positive: the way the axis goes), within its ends.
	/// </summary>
	public void ScrollBy(float distance)
	{
		StopAllCoroutines();
		m_Scroll = Mathf.Clamp(m_Scroll - distance, 0.0f, MaxScroll);
		ApplyScroll();
	}

	public void StopScrolling()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Brings the entry nearest to the start of the row to it, then notifies that entry.
	/// </summary>
	public void SnapToNearestItem()
	{
		if (m_Items.Count == 0)
		{
			return;
		}

		float spacing = m_ItemSpacing.magnitude;
		int index = spacing > 0.0f ? Mathf.FloorToInt(m_Scroll / spacing + 0.5f) : 0;
		StopAllCoroutines();
		StartCoroutine(Snap(index));
	}
	#endregion

	#region private methods
	private void ApplyScroll()
	{
		m_ScrollData.transform.localPosition = m_ListOrigin - ScrollAxis * m_Scroll;
	}

	private IEnumerator Snap(int index)
	{
		float from = m_Scroll;
		float to = index * m_ItemSpacing.magnitude;
		float time = 0.0f;
		while (time < m_SnapDuration)
		{
			time += Time.deltaTime;
			m_Scroll = Mathf.Lerp(from, to, time / m_SnapDuration);
			ApplyScroll();
			yield return null;
		}

		m_Scroll = to;
		ApplyScroll();
		NotifyObservers(m_Items[index]);
	}

	/// <summary>
	/// Punches the entry's scale; an entry already tweened is left alone, so its scale does not drift.
	/// </summary>
	private void PulseItem(GameObject item)
	{
		if (item.GetComponent<iTween>() != null)
		{
			return;
		}

		Hashtable args = new Hashtable();
		args.Add("amount", PULSE_AMOUNT);
		args.Add("time", PULSE_DURATION);
		iTween.PunchScale(item, args);
	}
	#endregion
}
