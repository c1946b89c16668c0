/*
 * Rustic freezer whose Init, after the base setup, sets the temperature rise per tap to 0.17.
 */
using UnityEngine;

public class ImprovedFreezerRustic : FreezerRustic 
{
    protected const float IMPROVED_TEMPERATURE_SPEED_PER_TAP = 0.17f;
    
    public override void Init(RecipeItem dessert)
    {
        base.Init(dessert);
        
        m_TemperatureSpeedUpPerTap = IMPROVED_TEMPERATURE_SPEED_PER_TAP;
    }
}
