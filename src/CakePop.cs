using UnityEngine;

/// <summary>
/// A cake pop: its cake ball, the parts (ears, nose...) that each dipping step puts on it, its
/// chocolate dip and its stick.
/// </summary>
public class CakePop : Dessert
{
	#region Members
	public GameObject m_CakeBall;
	public Transform m_PartsContainer;
	public BudgeSprite[] m_ChocolateDip;
	public BudgeSprite m_Stick;

	/// <summary>
	/// The part the current step works on; when empty, the cake ball itself.
	/// </summary>
	protected string m_PartName = string.Empty;
	#endregion

	#region Methods
	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_CakeBall = null;
		m_PartsContainer = null;
		m_ChocolateDip = null;
		m_Stick = null;
	}

	public virtual void SetPartName(string partName)
	{
		m_PartName = partName;
	}

	public virtual BudgeSprite GetStick()
	{
		return m_Stick;
	}

	public virtual Colouring[] GetStickColouring()
	{
		return m_Stick != null ? m_Stick.GetComponentsInChildren<Colouring>() : new Colouring[0];
	}

	/// <summary>
	/// Hides the part the step works on (or the cake ball), until the dipped ball is dropped there.
	/// </summary>
	public virtual void HideCakeBall()
	{
		SetCakeBallVisible(false);
	}

	public virtual void ShowCakeBall()
	{
		SetCakeBallVisible(true);
	}

	protected virtual void SetCakeBallVisible(bool isVisible)
	{
		Transform part = null;
		if (!string.IsNullOrEmpty(m_PartName) && m_PartsContainer != null)
		{
			part = BakingUtils.FindTransformInHierarchy(m_PartsContainer, m_PartName);
		}

		GameObject target = part != null ? part.gameObject : m_CakeBall;
		if (target != null)
		{
			target.SetActive(isVisible);
		}
	}
	#endregion
}
