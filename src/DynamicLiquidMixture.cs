/*
 * Draws a tilting bowl's liquid on top of DynamicMixture's path geometry. Each SetMixtureRatio
 * call first lets the base class refresh the world-space segments and store the ratio. It then
 * moves the surface marker along the reference path, sizes and levels the surface sprite across to
 * the facing path, and clips the body sprites at the surface height. The bowl's z rotation pushes
 * the surface further up the path, so tilting alone can carry it to the rim, where the base class
 * starts pouring out. Optional back sprites copy the front ones whenever they are assigned.
 */
using UnityEngine;
using TelraTia.Math;

public class DynamicLiquidMixture : DynamicMixture
{
    /// <summary>
    /// Smallest vertical scale factor for the surface sprite, reached once the tilt equals 90 minus
    /// the bowl side angle.
    /// </summary>
    protected const float LIQUID_TOP_Y_SCALE_MIN = 0.04f;
    /// <summary>
    /// Default for m_ExceedingDegreesToComplete, the extra tilt past the side limit over which the
    /// surface fades out of place before being hidden.
    /// </summary>
    protected const float EXCEEDING_DEGRES_TO_COMPLETE = 4f;

    /// <summary>
    /// Marker moved along the reference path to the liquid surface; its world y is the clip height
    /// for the body sprites and the value GetTopAssetHeight returns.
    /// </summary>
    public GameObject m_LiquidTopObject;
    public BudgeSprite m_LiquidTopAsset;
    public BudgeSprite m_LiquidAsset;
    public BudgeSprite m_BackLiquidTopAsset;
    public BudgeSprite m_BackLiquidAsset;
    public bool m_ResetMixtureOnStart = true;
    public float m_ExceedingDegreesToComplete = EXCEEDING_DEGRES_TO_COMPLETE;


    protected override void Start()
    {
        base.Start();
        if (m_ResetMixtureOnStart)
        {
            // Starting at zero runs the full surface and clip update, which hides the body
            // sprites.
            SetMixtureRatio(0.0f);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_LiquidTopObject = null;
        m_LiquidTopAsset = null;
        m_LiquidAsset = null;
    }


    protected override void LateUpdate()
    {
        if (PauseManager.Instance.IsPaused)
        {
            return;
        }
        base.LateUpdate();
    }

    public override void SetMixtureRatio(float ratio)
    {
        // The base call must come first: it recomputes the world-space segments from the current
        // rotation, and the surface placement reads those segments.
        base.SetMixtureRatio(ratio);

        // The surface gets the clamped ratio, but UpdateLiquid and the tilt math read the stored
        // m_CurrentMixRatio, which keeps the value as passed in.
        UpdateLiquidTop(Mathf.Clamp01(ratio));
        // Runs after UpdateLiquidTop because it reads the surface marker's newly moved y.
        UpdateLiquid();
    }

    public override void UpdateContentAverageTint(float liquidRatio, float solidRatio, Color averageTint)
    {
        // The liquid share sets the fill level; the tint then goes to every assigned sprite and to
        // the particles.
        SetMixtureRatio(liquidRatio);
        UpdateLiquidColors(averageTint);
    }

    public float GetTopAssetHeight()
    {
        return m_LiquidTopObject.transform.position.y;
    }

    /// <summary>
    /// Hides the front and back body sprites when the stored ratio is zero or less; otherwise shows
    /// them and passes the surface world y to each material's _PositionMax. Reading
    /// renderer.material gives each renderer its own material instance, so other users of a shared
    /// material are unaffected.
    /// </summary>
    protected virtual void UpdateLiquid()
    {
        if (m_CurrentMixRatio <= 0.0f)
        {
            m_LiquidAsset.renderer.enabled = false;
            if (m_BackLiquidAsset != null)
            {
                m_BackLiquidAsset.renderer.enabled = false;
            }
        }
        else
        {
            m_LiquidAsset.renderer.enabled = true;
            m_LiquidAsset.renderer.material.SetFloat("_PositionMax", m_LiquidTopObject.transform.position.y);
            if (m_BackLiquidAsset != null)
            {
                m_BackLiquidAsset.renderer.enabled = true;
                m_BackLiquidAsset.renderer.material.SetFloat("_PositionMax", m_LiquidTopObject.transform.position.y);
            }
        }
    }

    protected virtual void UpdateLiquidTop(float ratio)
    {
        // Surface sprites show only above the fill threshold; UpdateLiquidTopAsset may still
        // change this afterwards in its no-wall branch.
        m_LiquidTopAsset.renderer.enabled = ratio > m_FillLiquidTreshold;
        if (m_BackLiquidTopAsset != null)
        {
            m_BackLiquidTopAsset.renderer.enabled = ratio > m_FillLiquidTreshold;
        }

        if (ratio <= m_FillLiquidTreshold)
        {
            // At or below the threshold the surface rests on the lowest point of the reference
            // path, the last segment's P2.
            m_LiquidTopObject.transform.position = new Vector3(m_UpdatedSegmentsRef[m_UpdatedSegmentsRef.Count - 1].P2.x, m_UpdatedSegmentsRef[m_UpdatedSegmentsRef.Count - 1].P2.y, m_LiquidTopObject.transform.position.z);
        }
        else
        {
            float currentAngle = m_RotationComponent.localEulerAngles.z;
            // Path length gained per degree of tilt, set so that tilting by 90 minus the side
            // angle adds one whole path length.
            float fractionOfDegreeToDistance = m_RefPathDistance / (90f - m_BowlSideAngle);

            // Maps the stored ratio from [threshold, 1] onto [0, m_FullRatio]; with threshold 0.05
            // and full ratio 0.8, a ratio of 0.525 gives 0.475 / 0.95 * 0.8 = 0.4.
            float newRatio = (m_CurrentMixRatio - m_FillLiquidTreshold) / (1.0f - m_FillLiquidTreshold) * m_FullRatio;

            // Example: path length 3, side angle 30, tilt 30 gives 3 * 0.4 + 30 * 0.05 = 2.7, or
            // 0.9 of the path. The surface reaches the rim once newRatio + angle / 60 >= 1, here
            // at 36 degrees, and GetPositionAtRatio then flags pouring out.
            float tiltDistance = m_RefPathDistance * newRatio + currentAngle * fractionOfDegreeToDistance;
            Vector2 updatedPosition = GetPositionAtRatio(tiltDistance / m_RefPathDistance);

            m_LiquidTopObject.transform.position = new Vector3(updatedPosition.x, updatedPosition.y, m_LiquidTopObject.transform.position.z);
        }

        UpdateLiquidTopAsset(ratio);
    }

    protected virtual void UpdateLiquidTopAsset(float ratio)
    {
        // Alpha fades in over the constant LIQUID_FILL_TRESHOLD, not the m_FillLiquidTreshold
        // field: ratio 0.025 gives alpha 0.5, and any ratio from 0.05 up gives 1.
        m_LiquidTopAsset.color = new Color(m_LiquidTopAsset.color.r, m_LiquidTopAsset.color.g, m_LiquidTopAsset.color.b, Mathf.Clamp01(ratio / LIQUID_FILL_TRESHOLD));
        if (m_BackLiquidTopAsset != null)
        {
            // The back sprite takes the front sprite's RGB and the same alpha.
            m_BackLiquidTopAsset.color = new Color(m_LiquidTopAsset.color.r, m_LiquidTopAsset.color.g, m_LiquidTopAsset.color.b, Mathf.Clamp01(ratio / LIQUID_FILL_TRESHOLD)); ;
        }

        float currentAngle = m_RotationComponent.localEulerAngles.z;

        // Looks for the facing-path segment spanning the surface height, which is the opposite
        // wall at that level.
        Line segment = FindSegment(m_UpdatedSegmentsFacingPath, m_LiquidTopObject.transform.position.y);
        if (segment != null)
        {
            float topAssetX = segment.GetX(m_LiquidTopObject.transform.position.y);

            Vector3 assetOriginalScale = m_LiquidTopAsset.transform.localScale;
            Vector3 assetSize = m_LiquidTopAsset.renderer.bounds.extents;

            Vector3 updatedSegmentPosition = new Vector3(topAssetX, m_LiquidTopObject.transform.position.y, m_LiquidTopAsset.transform.position.z);
            // Centres the sprite halfway between the surface point on the reference path and the
            // wall point, keeping the sprite's own z.
            m_LiquidTopAsset.transform.position = Vector3.Lerp(new Vector3(m_LiquidTopObject.transform.position.x, m_LiquidTopObject.transform.position.y, m_LiquidTopAsset.transform.position.z), updatedSegmentPosition, 0.5f);
            if (m_BackLiquidTopAsset != null)
            {
                // Copies local x and y, so the back sprite lines up with the front one when both
                // share a parent.
                m_BackLiquidTopAsset.transform.localPosition = new Vector3(m_LiquidTopAsset.transform.localPosition.x, m_LiquidTopAsset.transform.localPosition.y, m_BackLiquidTopAsset.transform.localPosition.z);
            }
            // World rotation is zeroed so the surface stays horizontal while the bowl rotates.
            m_LiquidTopAsset.transform.eulerAngles = Vector3.zero;
            if (m_BackLiquidTopAsset != null)
            {
                m_BackLiquidTopAsset.transform.eulerAngles = Vector3.zero;
            }

            // Distance from the surface point to the sprite centre is half the span between the
            // walls.
            float distance = Vector2.Distance(new Vector2(m_LiquidTopObject.transform.position.x, m_LiquidTopObject.transform.position.y), new Vector2(m_LiquidTopAsset.transform.position.x, m_LiquidTopAsset.transform.position.y));
            if (assetSize.x > 0.0f)
            {
                // Extents are half the world size, so this scale makes the sprite's half-width
                // equal that distance; scale 1, extents 0.5 and distance 1.5 give scaleX 3.
                // Zero-width bounds are skipped to avoid dividing by zero.
                float scaleX = distance * assetOriginalScale.x / assetSize.x;
                // Flattens the sprite as tilt grows: with side angle 30 and tilt 30, 1 - 0.5 = 0.5
                // gives lerp(0.04, 1, 0.5) = 0.52; from tilt 60 up it stays at 0.04.
                float scaleModifier = Mathf.Lerp(LIQUID_TOP_Y_SCALE_MIN, 1f, 1.0f - Mathf.Clamp01(currentAngle / (90f - m_BowlSideAngle)));
                m_LiquidTopAsset.transform.localScale = new Vector3(scaleX, scaleX * scaleModifier, m_LiquidTopAsset.transform.localScale.z);
                if (m_BackLiquidTopAsset != null)
                {
                    m_BackLiquidTopAsset.transform.localScale = m_LiquidTopAsset.transform.localScale;
                }
            }
        }
        else
        {
            // No wall at the surface height: this measures how far the tilt has gone past 90 minus
            // the side angle. If it has not gone past, the sprite keeps its previous placement.
            float excessAngle = currentAngle - (90.0f - m_BowlSideAngle);
            if (excessAngle > 0.0f)
            {
                // These assignments come after UpdateLiquidTop's threshold check, so they decide
                // the final visibility for the frame.
                if (excessAngle >= m_ExceedingDegreesToComplete)
                {
                    m_LiquidTopAsset.renderer.enabled = false;
                    if (m_BackLiquidTopAsset != null)
                    {
                        m_BackLiquidTopAsset.renderer.enabled = false;
                    }
                }
                else
                {
                    m_LiquidTopAsset.renderer.enabled = true;
                    if (m_BackLiquidTopAsset != null)
                    {
                        m_BackLiquidTopAsset.renderer.enabled = true;
                    }

                    Vector3 assetOriginalScale = m_LiquidTopAsset.transform.localScale;
                    Vector3 assetSize = m_LiquidTopAsset.renderer.bounds.extents;

                    // Target runs from the reference rim point (t = 0) to the facing path's end
                    // point (t = 1); excess 1 with limit 4 gives t = 0.75, three quarters of the
                    // way to the facing end.
                    Vector2 updatedSegmentPosition = Vector2.Lerp(m_UpdatedSegmentsRef[0].P1, m_UpdatedSegmentsFacingPath[m_UpdatedSegmentsFacingPath.Count - 1].P2, 1f - excessAngle / m_ExceedingDegreesToComplete);

                    m_LiquidTopAsset.transform.position = Vector3.Lerp(new Vector3(m_LiquidTopObject.transform.position.x, m_LiquidTopObject.transform.position.y, m_LiquidTopAsset.transform.position.z), new Vector3(updatedSegmentPosition.x, updatedSegmentPosition.y, m_LiquidTopAsset.transform.position.z), 0.5f);
                    if (m_BackLiquidTopAsset != null)
                    {
                        m_BackLiquidTopAsset.transform.localPosition = new Vector3(m_LiquidTopAsset.transform.localPosition.x, m_LiquidTopAsset.transform.localPosition.y, m_BackLiquidTopAsset.transform.localPosition.z);
                    }

                    float distance = Vector2.Distance(new Vector2(m_LiquidTopObject.transform.position.x, m_LiquidTopObject.transform.position.y), new Vector2(m_LiquidTopAsset.transform.position.x, m_LiquidTopAsset.transform.position.y));
                    if (assetSize.x > 0.0f)
                    {
                        // Width follows the same half-extent rule as above; the y scale keeps its
                        // previous value.
                        float scaleX = distance * assetOriginalScale.x / assetSize.x;
                        m_LiquidTopAsset.transform.localScale = new Vector3(scaleX, m_LiquidTopAsset.transform.localScale.y, m_LiquidTopAsset.transform.localScale.z);
                        if (m_BackLiquidTopAsset != null)
                        {
                            m_BackLiquidTopAsset.transform.localScale = m_LiquidTopAsset.transform.localScale;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tints each assigned body and surface sprite, front and back, then sets the particle start
    /// colour.
    /// </summary>
    protected virtual void UpdateLiquidColors(Color averageColor)
    {
        if (m_LiquidAsset != null)
        {
            SetColor(m_LiquidAsset.renderer, averageColor);
        }
        if (m_LiquidTopAsset != null)
        {
            SetColor(m_LiquidTopAsset.renderer, averageColor);
        }
        if (m_BackLiquidAsset != null)
        {
            SetColor(m_BackLiquidAsset.renderer, averageColor);
        }
        if (m_BackLiquidTopAsset != null)
        {
            SetColor(m_BackLiquidTopAsset.renderer, averageColor);
        }

        UpdateParticleColors(averageColor);
    }

    protected virtual void UpdateParticleColors(Color color)
    {
        if (m_TransferParticleSystem != null)
        {
            m_TransferParticleSystem.startColor = color;
        }
    }

    protected virtual void SetColor(Renderer spriteRenderer, Color color)
    {
        // Only materials exposing _Color are tinted; the rest are left as they were.
        if (spriteRenderer != null && spriteRenderer.material != null && spriteRenderer.material.HasProperty("_Color"))
        {
            spriteRenderer.material.color = color;
        }
    }
}
