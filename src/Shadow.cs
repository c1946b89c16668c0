using UnityEngine;

/// <summary>
/// The shadow under an item, a child of it placed at m_ShadowOffSet. It grows to its full size while
/// expanded (the item rests) and shrinks while not (the item is lifted or leaves). While the item moves
/// or is dragged the shadow is put back at its offset under it, and while it is dragged it stays on the
/// ground, at the height of the item's rest position, following it only across; otherwise it is left
/// where it is.
/// </summary>
public class Shadow : MonoBehaviour
{
	#region Declarations
	private const float SHRUNK_SCALE_RATIO = 0.5f;
	private const float SCALE_SPEED = 4f;
	#endregion

	#region Members
	public Vector3 m_ShadowOffSet = Vector3.zero;

	private Vector3 m_FullScale = Vector3.one;
	private Vector3 m_InitialPosition = Vector3.zero;
	private bool m_HasInitialPosition = false;
	private bool m_ExpandShadow = true;
	private bool m_IsDragged = false;
	private bool m_IsMoving = false;
	#endregion

	#region member variables accessors
	public bool ExpandShadow
	{
		set
		{
			m_ExpandShadow = value;
		}
	}

	/// <summary>
	/// The item's rest position, which gives the ground's height while it is dragged.
	/// </summary>
	public Vector3 InitialPosition
	{
		set
		{
			m_InitialPosition = value;
			m_HasInitialPosition = true;
		}
	}

	public bool IsDragged
	{
		set
		{
			m_IsDragged = value;
		}
	}

	public bool IsMoving
	{
		set
		{
			m_IsMoving = value;
		}
	}
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		m_FullScale = transform.localScale;
	}

	private void LateUpdate()
	{
		Vector3 targetScale = m_ExpandShadow ? m_FullScale : m_FullScale * SHRUNK_SCALE_RATIO;
		transform.localScale = Vector3.Lerp(transform.localScale, targetScale, SCALE_SPEED * Time.deltaTime);

		if (m_IsMoving || m_IsDragged)
		{
			transform.localPosition = m_ShadowOffSet;
		}
		if (m_IsDragged && m_HasInitialPosition)
		{
			Vector3 position = transform.position;
			position.y = m_InitialPosition.y + m_ShadowOffSet.y;
			transform.position = position;
		}
	}
	#endregion
}
