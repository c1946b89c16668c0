/*
 * A scalable mixture whose liquid level rises only through melting: the melting update raises the
 * liquid ratio when the new ratio is higher, Reset empties it, and the general ratio setter does
 * nothing.
 */
using UnityEngine;

public class SaucerPanMixture : ScalableMixture
{
	public const float MELTING_INGREDIENT_ANIMATION_SPEED = 1.0f;
	public const float RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION = 0.2f;

	public float m_MeltingIngredientAnimationSpeed = MELTING_INGREDIENT_ANIMATION_SPEED;

    public override void Reset()
    {
        base.Reset();
        VortexOpacity = 0f;
        m_LiquidVolume.Ratio = 0f;
    }

	protected override void UpdateMixingRatioForMeltingIngredient(float deltaAngle, float ratio)
    {
        base.UpdateMixingRatioForMeltingIngredient(deltaAngle, ratio);

        // The level never drops here: 0.4 followed by 0.3 stays at 0.4.
        if (m_LiquidVolume != null && ratio > m_LiquidVolume.Ratio)
        {
            m_LiquidVolume.Ratio = ratio;
        }
    }

    protected override void SetLiquidVolumeRatio(float ratio)
    {
        // do not allow this here
    }
}
