/*
 * Saucer-pan mixture whose visuals switch once the cereal is in, which is detected by the powder
 * volume ratio becoming positive. Before that, the liquid vortex is shown and the liquid volume
 * only grows. Afterwards the mix vortex is shown, the liquid and powder shrink as the mix volume
 * grows with the mixing ratio, and the mix layers are tinted from the cereal's tint. Update
 * low-pass filters the stirring speed, rotates the visible vortex and maps speed to vortex
 * opacity.
 */
using UnityEngine;

public class SaucerPanMixtureCrispySquare : SaucerPanMixture {

    /// <summary>
    /// Key into RecipeManager.Instance.Ingredients for the cereal tint; it must match that
    /// dictionary's key exactly.
    /// </summary>
    public const string LAST_INGREDIENT_TO_MIX				= "Cereal";

    
    public Volume			m_MixVolume;
	public MixtureLayer		m_MixVortex;
    public MixtureLayer     m_MixLayer;
    public MixtureLayer     m_LiquidLayer;
    public MixtureLayer     m_PowderLayer;

    /// <summary>
    /// Both vortices get alpha = opacity × MixColor alpha; for example, opacity 0.5 with a mix
    /// alpha of 0.8 gives 0.4. The stored value only changes if at least one vortex is assigned.
    /// </summary>
    public override float VortexOpacity {
        get {
            return m_VortexOpacity;
        }
        set {
            if ( m_LiquidVortex != null ) {
				m_VortexOpacity = Mathf.Clamp01(value);

				Color tmpColor = m_LiquidVortex.Tint;
				tmpColor.a = m_VortexOpacity * m_MixColor.a;

				m_LiquidVortex.Tint = tmpColor;
			}

			if ( m_MixVortex != null ) {
				m_VortexOpacity = Mathf.Clamp01(value);
				
				// The mix vortex shader uses three colour properties, so each gets the same alpha
				// to fade as a whole.
				Color tmpBaseColor = m_MixVortex.renderer.material.GetColor("_BaseColor");
				Color tmpHighlightColor = m_MixVortex.renderer.material.GetColor("_HighlightColor");
				Color tmpOutlineColor = m_MixVortex.renderer.material.GetColor("_OutlineColor");
				tmpBaseColor.a = m_VortexOpacity * m_MixColor.a;
				tmpHighlightColor.a = m_VortexOpacity * m_MixColor.a;
				tmpOutlineColor.a = m_VortexOpacity * m_MixColor.a;
				
				m_MixVortex.renderer.material.SetColor("_BaseColor", tmpBaseColor);
				m_MixVortex.renderer.material.SetColor("_HighlightColor", tmpHighlightColor);
				m_MixVortex.renderer.material.SetColor("_OutlineColor", tmpOutlineColor);
			}
        }
    }

    protected override void OnDestroy () {
        base.OnDestroy();
        
        m_MixVolume         = null;

		m_MixVortex         = null;
    }

    protected override void Update () {
        if ( PauseManager.Instance.IsPaused == true )
            return;

		// Perform low pass filtering to gradually bring up/down the rotation
		m_LowPassValue = Mathf.Lerp(m_LowPassValue, m_TargetVelocity, Time.deltaTime / m_LowPassFilterFactor);
		
		// Rotate the bowl based on the rotation speed
		RotateBy(m_LowPassValue * Time.deltaTime);
		
		// Update the vortex
        if ( true == m_VortexEnabled ) {
            // Exactly one vortex renders at a time: the mix vortex after cereal, the liquid vortex
            // before.
            if ( IsCerealAdded() == true ) {
				m_LiquidVortex.renderer.enabled = false;
				
				if ( m_MixVortex.renderer.enabled == false )
					m_MixVortex.renderer.enabled = true;
            } else {
				m_MixVortex.renderer.enabled = false;

				if ( m_LiquidVortex.renderer.enabled == false )
					m_LiquidVortex.renderer.enabled = true;
			}
				
			// Direction is ignored by Abs; speeds at or below VORTEX_MIN_SPEED give 0, and
			// VORTEX_MIN_SPEED + VORTEX_SPEED_RANGE or more gives full opacity.
			VortexOpacity = Mathf.Clamp01((Mathf.Abs(m_LowPassValue) - VORTEX_MIN_SPEED) / VORTEX_SPEED_RANGE);
		} else if ( VortexOpacity != 0 ) {
            // Only written when not already zero, which avoids re-setting the materials every
            // frame while the vortex is disabled.
            VortexOpacity = 0;
        }
    }

    public override void Reset () {
        base.Reset();
        
        // Both m_MixVortex and m_MixVolume are used without null checks here, so they must be
        // assigned.
        m_MixVortex.renderer.enabled = false;

        m_MixVolume.Ratio       = 0.0f;
    }

    public override void UpdateContentAverageTint ( float liquidRatio, float powderRatio, Color averageTint ) {
        Color tmpTint = averageTint;

		// Check to see whether the Cereal ingredient has been added into the pan
		if ( IsCerealAdded() == false ) {
			// Scale the tint according to the current ratio after melting the Butter ingredient
			tmpTint.a *= Mathf.Clamp01(m_LiquidVolume.Ratio / RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION);
		}

		// This is to ensure the base tint is used as the average tint.
		MixColor = tmpTint;
		
        SetLiquidVolumeRatio(liquidRatio);

        if ( m_PowderVolume != null ) {
            m_PowderVolume.Ratio = powderRatio;
        }

		// Check to see whether the Cereal ingredient has been added into the pan
		if ( IsCerealAdded() == true ) {
			// Get the Cereal's tint and use it as the base for the mixure's highlight and outline
			Color cerealTint = RecipeManager.Instance.Ingredients[LAST_INGREDIENT_TO_MIX].Tint;

			// Highlight and outline are the cereal tint lightened and darkened by the same amount,
			// and the layer and the vortex are kept identical.
			m_MixLayer.renderer.material.SetColor("_BaseColor", 		cerealTint);
			m_MixLayer.renderer.material.SetColor("_HighlightColor", 	cerealTint.Lighten(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION));
			m_MixLayer.renderer.material.SetColor("_OutlineColor", 		cerealTint.Darken(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION));

			m_MixVortex.renderer.material.SetColor("_BaseColor", 		cerealTint);
			m_MixVortex.renderer.material.SetColor("_HighlightColor", 	cerealTint.Lighten(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION));
			m_MixVortex.renderer.material.SetColor("_OutlineColor", 	cerealTint.Darken(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION));
		}
    }

    /// <summary>
    /// After cereal, ratio is mixing progress: the liquid shrinks to 1 − ratio until only the
    /// threshold remains, the powder scales down until 1% remains, and the mix volume tracks ratio.
    /// Before cereal, ratio only ever raises the liquid level.
    /// </summary>
    protected override void UpdateMixingRatioForMeltingIngredient ( float deltaAngle, float ratio ) {
        if ( IsCerealAdded() == true ) { 
			if ( m_LiquidVolume != null ) {
				// While enough liquid remains, shrink it; otherwise tint the liquid layer with the mixture colors
				if ( 1.0f - ratio > RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION ) {
					m_LiquidVolume.Ratio = 1.0f - ratio;
				} else {
					// Once little liquid is left, its layer takes the mix base colour with
					// transparent highlight and outline.
					Color newOutlineColor = new Color(
						MixColor.Darken(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION).r,
						MixColor.Darken(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION).g,
						MixColor.Darken(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION).b,
						0.0f);
					
					Color newHighlightColor = new Color(
						MixColor.Lighten(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION).r,
						MixColor.Lighten(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION).g,
						MixColor.Lighten(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION).b,
						0.0f);
					
					m_LiquidLayer.renderer.material.SetColor("_BaseColor", 		MixColor);
					m_LiquidLayer.renderer.material.SetColor("_HighlightColor", 	newHighlightColor);
					m_LiquidLayer.renderer.material.SetColor("_OutlineColor", 		newOutlineColor);
				}
			}

			// m_PowderVolume must be a CrispySquaresSaucerPanPowderVolume for the ScaleDown cast
			// to succeed.
			if ( m_PowderVolume != null ) {
				// Scale down the powder while enough of it remains; otherwise tint the powder layer with the mixture colors
                if ( 1.0f - ratio > 0.01f ) {
					((CrispySquaresSaucerPanPowderVolume) m_PowderVolume).ScaleDown(1.0f - ratio);
				} else {
					Color newOutlineColor = new Color(
						MixColor.Darken(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION).r,
						MixColor.Darken(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION).g,
						MixColor.Darken(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION).b,
						0.0f);
					
					Color newHighlightColor = new Color(
						MixColor.Lighten(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION).r,
						MixColor.Lighten(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION).g,
						MixColor.Lighten(RATIO_NEEDED_TO_PLAY_MELTING_ANIMATION).b,
						0.0f);
					
					m_PowderLayer.renderer.material.SetColor("_BaseColor", 		newOutlineColor);
					m_PowderLayer.renderer.material.SetColor("_HighlightColor", 	newHighlightColor);
					m_PowderLayer.renderer.material.SetColor("_OutlineColor", 		newOutlineColor);
				}
            }
			
			if ( m_MixVolume != null ) {
				m_MixVolume.Ratio = ratio;
			}
        } else if ( m_LiquidVolume != null && ratio > m_LiquidVolume.Ratio ) {
            // Only rises, so a smaller ratio never lowers the liquid level.
            m_LiquidVolume.Ratio = ratio;
        }
    }

    /// <summary>
    /// Rotates whichever vortex is currently visible. The X scale flips sign with the stirring
    /// direction to mirror the swirl, and the angle is scaled by that layer's m_RotationScale.
    /// </summary>
    protected override void RotateBy ( float angle ) {
		// Check to see whether the Cereal ingredient has been added into the pan
		if ( IsCerealAdded() == true ) {
			if ( m_MixVortex != null ) {
				m_MixVortex.transform.localScale = new Vector3(angle >= 0.0f ? 1.0f : -1.0f, 1.0f, 1.0f);
				m_MixVortex.transform.localEulerAngles += (new Vector3(0.0f, 0.0f, angle * m_MixVortex.m_RotationScale));
			}
		} else if ( m_LiquidVortex != null ) {
            m_LiquidVortex.transform.localScale = new Vector3(angle >= 0.0f ? 1.0f : -1.0f, 1.0f, 1.0f);
            m_LiquidVortex.transform.localEulerAngles += (new Vector3(0.0f, 0.0f, angle * m_LiquidVortex.m_RotationScale));
        }
    }
    
    /// <summary>
    /// m_PowderVolume must be non-null here, although other methods null-check it.
    /// </summary>
    private bool IsCerealAdded() {
        return m_PowderVolume.Ratio > 0;
    }
}
