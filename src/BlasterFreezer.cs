using UnityEngine;

public class BlasterFreezer : Freezer
{
	//--------------------
	// protected
	//--------------------

	protected const float ENHANCED_FREEZE_SPEED_PER_UPDATE = 0.45f;

	//--------------------
	// public methods
	//--------------------

    /// <summary>
    /// Starts the freezing sequence.
    /// </summary>
	/// <param name="dessert">Dessert.</param>
	public override void Init(GameObject dessert)
	{
		// Set before base.Init so the freezing run that Init starts already uses the faster speed.
		m_FreezeSpeedPerUpdate = ENHANCED_FREEZE_SPEED_PER_UPDATE;

		base.Init(dessert);
	}
}
