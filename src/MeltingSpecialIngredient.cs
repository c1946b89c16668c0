using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A special ingredient that melts when mixed (chocolate): the fallen pieces of the ingredient object
/// are handed to it and play their melting clip on the first mixing.
/// </summary>
public class MeltingSpecialIngredient : SpecialIngredient
{
	#region Members
	/// <summary>
	/// The pieces' melting clip; empty plays their default clip.
	/// </summary>
	public string m_MeltingAnimationName = string.Empty;

	protected List<Animation> m_MeltingAnimations = new List<Animation>();
	protected bool m_HasMelt;
	#endregion

	#region Accessors
	public bool HasMelt
	{
		get { return m_HasMelt; }
	}
	#endregion

	#region Public methods
	/// <summary>
	/// Takes a fallen piece: it stays in the bowl with this ingredient and melts with it.
	/// </summary>
	public void AddMeltingAnimation(Animation animation)
	{
		animation.transform.parent = transform;
		if (!m_MeltingAnimations.Contains(animation))
		{
			m_MeltingAnimations.Add(animation);
		}
	}

	public override void OnMixed(float ratio)
	{
		base.OnMixed(ratio);
		if (!m_HasMelt && ratio > 0f)
		{
			m_HasMelt = true;
			foreach (Animation melting in m_MeltingAnimations)
			{
				if (string.IsNullOrEmpty(m_MeltingAnimationName))
				{
					melting.Play();
				}
				else
				{
					melting.Play(m_MeltingAnimationName);
				}
			}
		}
	}

	public override void OnRemove()
	{
		base.OnRemove();
		m_MeltingAnimations.Clear();
	}

	/// <summary>
	/// Unmelted again: the pieces stop their melting clip.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		m_HasMelt = false;
		foreach (Animation melting in m_MeltingAnimations)
		{
			melting.Stop();
		}
	}
	#endregion
}
