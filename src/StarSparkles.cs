using UnityEngine;

/// <summary>
/// Held by a recipe card's star: the sparkles that the card shows and punches when the star is won.
/// </summary>
public class StarSparkles : MonoBehaviour
{
	public GameObject m_StarSparkle;
}
