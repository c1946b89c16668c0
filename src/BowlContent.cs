/*
 * Base class for one sub-container of a bowl. It exposes a transfer anchor and declares empty
 * hooks for special ingredients, mixing and tint, which BowlContentController forwards to the
 * current content.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class BowlContent : SubjectObserver
{
	[SerializeField] protected Transform m_TransferAnchor;

	public Transform TransferAnchor
	{
		get { return m_TransferAnchor; }
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_TransferAnchor = null;
	}

	#region IRecipeItem Implementation

	public virtual void OnSpecialIngredientRemoved(SpecialIngredient specialIngredient)
	{
	}

	public virtual void OnSpecialIngredientAdded(SpecialIngredient specialIngredient)
	{
	}

	public virtual void Reset()
	{
	}

	public virtual void EnableTransfer(bool enabled)
	{

	}

	#endregion

	public virtual void OnMixingAction(float ratio)
	{

	}

	public virtual void UpdateContentAverageTint(float liquidRatio, float solidRatio, Color averageTint)
	{

	}

	public virtual Vector3 GetBottomPosition()
	{
		// Defaults for contents with no shape of their own: the origin and zero width.
		return Vector3.zero;
	}

	public virtual float GetBowlMinWidth()
	{
		return 0f;
	}
}
