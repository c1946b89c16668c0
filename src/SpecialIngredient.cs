using UnityEngine;

/// <summary>
/// An ingredient's visual inside a bowl or blender, one per unit added (BowlContentController keeps
/// them by ingredient type). Mixing dissolves it into the mixture: it shrinks with the mixed ratio and
/// is gone when fully mixed; a reset brings it back.
/// </summary>
public class SpecialIngredient : MonoBehaviour
{
	#region Members
	/// <summary>
	/// The ingredient type it shows.
	/// </summary>
	public string m_ID = string.Empty;

	protected float m_MixedRatio;
	protected Vector3 m_UnmixedScale = Vector3.one;
	#endregion

	#region Public methods
	/// <summary>
	/// Keeps another visual of the ingredient (an egg's content) with it, so it mixes and leaves with
	/// it.
	/// </summary>
	public virtual void AddIngredientVisual(GameObject visual)
	{
		visual.transform.parent = transform;
	}

	/// <summary>
	/// The ingredient has landed in place: its animation, if it has one, plays.
	/// </summary>
	public virtual void OnDropped()
	{
		Animation dropAnimation = GetComponentInChildren<Animation>();
		if (dropAnimation != null)
		{
			dropAnimation.Play();
		}
	}

	/// <summary>
	/// Mixed up to the ratio (0 to 1): the ingredient shrinks to nothing as it dissolves.
	/// </summary>
	public virtual void OnMixed(float ratio)
	{
		if (m_MixedRatio <= 0f)
		{
			m_UnmixedScale = transform.localScale;
		}
		m_MixedRatio = Mathf.Clamp01(ratio);
		transform.localScale = m_UnmixedScale * (1f - m_MixedRatio);
		gameObject.SetActive(m_MixedRatio < 1f);
	}

	/// <summary>
	/// Taken out of its container: hidden at once, before its destruction at the end of the frame.
	/// </summary>
	public virtual void OnRemove()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Back to its unmixed state.
	/// </summary>
	public virtual void Reset()
	{
		if (m_MixedRatio > 0f)
		{
			transform.localScale = m_UnmixedScale;
			m_MixedRatio = 0f;
		}
		gameObject.SetActive(true);
	}
	#endregion
}
