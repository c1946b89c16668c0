/*
 * Recipe item for a bowl. It caches its content and transfer controllers in Awake and exposes the
 * content controller's sub-container count and current index.
 */
using UnityEngine;

[RequireComponent(typeof(BowlContentController))]
public class GenericBowl : RecipeItem
{
	protected bool m_IsTransfering;
	
	// Non-serialized fields
	protected BowlContentController m_BowlContentController;
	protected BowlTransferController m_BowlTransferController;

	// Publici Accessors

	public virtual 
	bool IsTransfering 
	{
		set { m_IsTransfering = value; }
		get { return m_IsTransfering; } 
	}

	public BowlContentController BowlContentController
	{
		get { return m_BowlContentController; }
	}

	public BowlTransferController BowlTransferController
	{
		get { return m_BowlTransferController; }
	}

	public int SubContainerCount
	{
		get { return m_BowlContentController.m_BowlContents.Count; }
	}

	public int SubContainerIndex
	{
		get { return m_BowlContentController.SubContainerIndex; }
		// The content controller resets out-of-range values to 0.
		set { m_BowlContentController.SubContainerIndex = value; }
	}

	// Unit's methods

	protected virtual void Awake()
	{
		m_BowlContentController = GetComponent<BowlContentController>();
		// No attribute requires this component, so the field is null when the object has none.
		m_BowlTransferController = GetComponent<BowlTransferController>();
	}

	protected override
	void OnDestroy ()
	{
		base.OnDestroy();
		m_BowlContentController = null;
		m_BowlTransferController = null;
	}
}
