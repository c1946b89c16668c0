/*
 * Oven whose taps raise the temperature ratio by 0.17 instead of the base 0.1.
 */
using UnityEngine;

public class ImprovedOven : Oven 
{
	#region constants
	protected const float IMPROVED_TEMPERATURE_SPEED_PER_TAP = 0.17f;
	#endregion
	
	public override void Init (RecipeItem dessert)
	{
		base.Init (dessert);
		m_TemperatureSpeedUpPerTap = IMPROVED_TEMPERATURE_SPEED_PER_TAP;
	}
}
