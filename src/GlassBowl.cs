/*
 * Smoothie bowl that turns off its own touchable object on wake. While
 * m_ForceCenterPositionWhileDrinking is set, it keeps the icing horizontally aligned with the
 * mixture top on every unpaused frame.
 */
using UnityEngine;

public class GlassBowl : SmoothieBowl
{
	// Serialized Fields

	public TouchableObject m_TouchableObject;
	public GameObject m_Icing;
	
	public bool m_ForceCenterPositionWhileDrinking;
	
	// Persistent data
	
	public Transform m_MixtureTop;

	public TouchableObject TouchableObject
	{
		get { return m_TouchableObject; }
	}

	public GameObject Icing
	{
		get { return m_Icing; }
		set { m_Icing = value; }
	}

	// Unit's Method

	protected override
	void Awake ()
	{
		base.Awake();

		// disable me touching my own tray lol
		if (m_TouchableObject != null)
		{
			m_TouchableObject.IsActive = false;
		}
	}

	protected override
	void OnDestroy ()
	{
		base.OnDestroy();
		m_TouchableObject = null;
	}

	protected virtual
	void Update ()
	{
		// Paused frames leave the icing where it is.
		if (PauseManager.Instance.IsPaused) { return; }

		if (m_ForceCenterPositionWhileDrinking && m_MixtureTop != null && m_Icing != null)
		{
			// Only x follows the mixture top; the icing keeps its own y and z.
			m_Icing.transform.position = new Vector3(m_MixtureTop.position.x, m_Icing.transform.position.y, m_Icing.transform.position.z);
		}
	}
}
