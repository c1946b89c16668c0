/*
 * Models a bowl's contents as a fill ratio measured against two edge colliders. The reference path
 * runs from the rim, the first segment's P1, down to the lowest point, the last segment's P2; the
 * facing path is the opposite wall. Awake merges each collider's points into straight segments,
 * converts them to world space, and measures the side angle and path length once. Pouring is a
 * state machine driven by BeginPouring, PausePouring and LateUpdate, with two named animations
 * tilting the bowl in and back. While the surface sits at the rim, OnContentPouringOut lowers the
 * ratio each frame, not below MinimumMixtureRatio.
 */
using UnityEngine;
using System.Collections.Generic;
using TelraTia.Math;

public class DynamicMixture : BowlContent, IPouring
{
    /// <summary>
    /// BeginPouring sets POURING_IN and PausePouring sets POURING_OUT; LateUpdate returns to IDLE
    /// when the out-animation ends.
    /// </summary>
    public enum ePouringState
    {
        IDLE,
        POURING_IN,
        POURING_OUT
    }
    public enum ePouringEvent
    {
        POURING_IN_STARTED,
        POURING_OUT_STARTED,
        MIXTURE_RATIO_CHANGED,
        POURING_MIXTURE_RATIO_CHANGED
    }

    /// <summary>
    /// Tolerance both for treating a step's x change as zero, meaning vertical, and for two slopes
    /// counting as equal.
    /// </summary>
    protected const float UNIQUE_SLOPE_DIFFERENCE_PERMITTED = 0.01f;
    protected const float ROTATION_SPEED_WHEN_NOT_POURING = 4f;
    protected const float LIQUID_FILL_TRESHOLD = 0.05f;
    protected const float FULL_BOWL_RATIO = 0.8f;
    /// <summary>
    /// Seconds that particle emission continues after the surface last reached the rim.
    /// </summary>
    protected const float DEFAULT_STOP_POURING_TIME = 0.1f;


    public Animation m_PouringAnimation;
    public Transform m_RotationComponent;
    public string m_PouringInAnimation = string.Empty;
    public string m_PouringOutAnimation = string.Empty;
    public ParticleSystem m_TransferParticleSystem;
    public PouringTilt m_PouringTilt;
    public bool m_Pausable = true;
    public float m_RotationSpeedWhileNotPouring = ROTATION_SPEED_WHEN_NOT_POURING;
    public float m_FillLiquidTreshold = LIQUID_FILL_TRESHOLD;
    public float m_FullRatio = FULL_BOWL_RATIO;
    public EdgeCollider2D m_RefPath;
    public EdgeCollider2D m_FacingPath;

    protected float m_CurrentMixRatio;
    /// <summary>
    /// Angle in degrees between vertical and the line from the lowest point to the rim, computed
    /// once in Awake.
    /// </summary>
    protected float m_BowlSideAngle;
    /// <summary>
    /// Total world length of the reference segments, measured once in Awake, so later scale changes
    /// are not reflected.
    /// </summary>
    protected float m_RefPathDistance;
    /// <summary>
    /// Set by GetPositionAtRatio: true while the surface is at the rim during pouring in.
    /// </summary>
    protected bool m_IsContentPouringOut;
    protected float m_StartPouringRatio;
    /// <summary>
    /// Floor for the ratio while pouring out; when the in-animation ends, the ratio is forced to
    /// this value.
    /// </summary>
    protected float m_MinimumMixtureRatio;
    protected ePouringState m_PouringState;
    protected float m_ParticlePouringTimer;
    protected List<Line> m_UniqueSegmentsOnRef = new List<Line>();
    protected List<Line> m_UniqueSegmentsOnFacingPath = new List<Line>();
    /// <summary>
    /// World-space copies of the merged segments, cleared and refilled in place by UpdateLines.
    /// </summary>
    protected List<Line> m_UpdatedSegmentsRef = new List<Line>();
    protected List<Line> m_UpdatedSegmentsFacingPath = new List<Line>();


    public float CurrentMixtureRatio
    {
        get
        {
            return m_CurrentMixRatio;
        }
    }

    public float MinimumMixtureRatio
    {
        get
        {
            return m_MinimumMixtureRatio;
        }
        set
        {
            m_MinimumMixtureRatio = value;
        }
    }

    protected virtual void Awake()
    {
        // Merging must come before UpdateLines, and UpdateLines before the angle and length, which
        // read the world-space segments. Both colliders need at least two points, or
        // CalculateSideAngle has no segment to read.
        m_UniqueSegmentsOnRef = RetrieveUniqueSegments(m_RefPath);
        m_UniqueSegmentsOnFacingPath = RetrieveUniqueSegments(m_FacingPath);
        if (m_PouringTilt != null)
        {
            m_PouringTilt.PouringItem = this;
        }

        UpdateLines();

        m_BowlSideAngle = CalculateSideAngle();
        m_RefPathDistance = GetPathDistance(m_UpdatedSegmentsRef);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_RefPath = null;
        m_FacingPath = null;
        m_PouringAnimation = null;
        m_RotationComponent = null;
        m_TransferParticleSystem = null;
        m_PouringTilt = null;
        if (m_UniqueSegmentsOnRef != null)
        {
            m_UniqueSegmentsOnRef.Clear();
            m_UniqueSegmentsOnRef = null;
        }
        if (m_UniqueSegmentsOnFacingPath != null)
        {
            m_UniqueSegmentsOnFacingPath.Clear();
            m_UniqueSegmentsOnFacingPath = null;
        }
        if (m_UpdatedSegmentsRef != null)
        {
            m_UpdatedSegmentsRef.Clear();
            m_UpdatedSegmentsRef = null;

        }
        if (m_UpdatedSegmentsFacingPath != null)
        {
            m_UpdatedSegmentsFacingPath.Clear();
            m_UpdatedSegmentsFacingPath = null;
        }
    }

    protected virtual void LateUpdate()
    {
        if (PauseManager.Instance.IsPaused)
        {
            return;
        }
        if (m_PouringState != ePouringState.IDLE)
        {
            UpdatePouring();
        }
    }

    public virtual void Reset(float ratio = 0)
    {
        SetMixtureRatio(ratio);
        EnablePouring(false);
    }

    public virtual void EnablePouring(bool enabled)
    {
        if (enabled)
        {
            if (m_PouringTilt != null)
            {
                m_PouringTilt.IsActive = true;
                m_PouringTilt.ActivateHint();
            }
        }
        else
        {
            // Disabling removes the tilt and, if the bowl is tilting in, asks PausePouring to send
            // it back; PausePouring may still refuse.
            if (m_PouringTilt != null)
            {
                m_PouringTilt.IsActive = false;
                m_PouringTilt.DestroyTilt();
            }
            if (m_PouringState == ePouringState.POURING_IN)
            {
                PausePouring();
            }
        }
    }

    public virtual void SetMixtureRatio(float ratio)
    {
        // Segments are refreshed on every call, even when the ratio is unchanged; observers are
        // notified only when it changes. The ratio is stored unclamped.
        UpdateLines();

        if (m_CurrentMixRatio != ratio)
        {
            m_CurrentMixRatio = ratio;
            NotifyObservers(ePouringEvent.MIXTURE_RATIO_CHANGED);
        }
    }

    public virtual void BeginPouring()
    {
        if (m_PouringState != ePouringState.POURING_IN)
        {
            if (m_PouringAnimation != null)
            {
                if (m_PouringAnimation.IsPlaying(m_PouringOutAnimation))
                {
                    // When reversing mid-animation, the in-clip starts at the mirror of the
                    // out-clip's time; with length 2 and the out-clip at 0.5, it starts at 1.5, so
                    // the bowl does not jump.
                    m_PouringAnimation[m_PouringInAnimation].time = m_PouringAnimation[m_PouringInAnimation].length - m_PouringAnimation[m_PouringOutAnimation].time;
                }
                // Rotation runs at m_RotationSpeedWhileNotPouring until OnContentPouringOut drops
                // the speed to 1 once liquid flows.
                m_PouringAnimation[m_PouringInAnimation].speed = m_RotationSpeedWhileNotPouring;
                m_PouringAnimation.Play(m_PouringInAnimation);
            }
            if (m_PouringTilt != null)
            {
                m_PouringTilt.DisableHint();
            }

            m_PouringState = ePouringState.POURING_IN;
            NotifyObservers(ePouringEvent.POURING_IN_STARTED);
        }
    }

    public virtual void PausePouring()
    {
        if (m_Pausable)
        {
            if (m_PouringState == ePouringState.POURING_IN)
            {
                // Acts only from POURING_IN, and only when the ratio is at or above the fill
                // threshold or at or below the minimum; between those values the call does nothing
                // and the bowl keeps tilting.
                if (m_CurrentMixRatio >= m_FillLiquidTreshold || m_CurrentMixRatio <= m_MinimumMixtureRatio)
                {
                    if (m_PouringAnimation != null)
                    {
                        if (m_PouringAnimation.IsPlaying(m_PouringInAnimation))
                        {
                            m_PouringAnimation[m_PouringOutAnimation].time = m_PouringAnimation[m_PouringOutAnimation].length - m_PouringAnimation[m_PouringInAnimation].time;
                        }

                        m_PouringAnimation.Play(m_PouringOutAnimation);
                        m_PouringAnimation[m_PouringOutAnimation].speed = m_RotationSpeedWhileNotPouring;
                        if (m_TransferParticleSystem != null)
                        {
                            m_TransferParticleSystem.enableEmission = false;
                        }
                    }
                    
                    // No hint is shown once the bowl has been emptied to its minimum.
                    if (m_PouringTilt != null && m_CurrentMixRatio != m_MinimumMixtureRatio)
                    {
                        m_PouringTilt.ActivateHint();
                    }
                    
                    m_PouringState = ePouringState.POURING_OUT;
                    NotifyObservers(ePouringEvent.POURING_OUT_STARTED);
                }
            }
        }
    }

    public virtual bool IsPouring()
    {
        return m_PouringState != ePouringState.IDLE;
    }

    public Vector2 GetLowestPoint()
    {
        if (m_UpdatedSegmentsRef != null && m_UpdatedSegmentsRef.Count > 0)
        {
            Line line = m_UpdatedSegmentsRef[m_UpdatedSegmentsRef.Count - 1];
            return new Vector2(line.P2.x, line.P2.y);
        }
        return Vector2.zero;
    }

    public override Vector3 GetBottomPosition()
    {
        Vector2 lowestPoint = GetLowestPoint();
        return new Vector3(lowestPoint.x, lowestPoint.y, transform.position.z);
    }
    public override float GetBowlMinWidth()
    {
        // Horizontal distance from the lowest reference point to the facing path at the same
        // height; 0 when the facing path does not span that height.
        Vector2 lowestPoint = m_UpdatedSegmentsRef[m_UpdatedSegmentsRef.Count - 1].P2;
        Line segment = FindSegment(m_UpdatedSegmentsFacingPath, lowestPoint.y);
        float SegmentX = lowestPoint.x;
        if (segment != null)
        {
            SegmentX = segment.GetX(lowestPoint.y);
        }

        return Mathf.Abs(SegmentX - lowestPoint.x);
    }

    /// <summary>
    /// Collapses collider points into segments, merging consecutive steps whose slopes differ by at
    /// most UNIQUE_SLOPE_DIFFERENCE_PERMITTED; near-vertical steps count as infinite slope.
    /// </summary>
    protected virtual List<Line> RetrieveUniqueSegments(EdgeCollider2D path)
    {
        List<Line> segments = new List<Line>();
        int startUniqueSide = -1;
        float prevSlope = 0f;

        // Fewer than two points yield an empty list.
        for (int i = 0; i < path.pointCount - 1; i++)
        {
            float dx = Mathf.Abs(path.points[i + 1].x - path.points[i].x) < UNIQUE_SLOPE_DIFFERENCE_PERMITTED ? 0f : path.points[i + 1].x - path.points[i].x;
            float currentSlope = dx != 0f ? (path.points[i + 1].y - path.points[i].y) / dx : float.PositiveInfinity;

            if (startUniqueSide >= 0)
            {
                // Each step is compared with the previous step's slope, not with the merged
                // segment's. Two infinite slopes compare equal, so vertical steps merge. Points
                // (0,0), (1,1), (2,2), (2,3) have slopes 1, 1 and infinity, giving segments
                // (0,0)-(2,2) and (2,2)-(2,3).
                if (currentSlope != prevSlope && Mathf.Abs(currentSlope - prevSlope) > UNIQUE_SLOPE_DIFFERENCE_PERMITTED)
                {
                    startUniqueSide = i;
                    segments.Add(new Line(path.points[i], path.points[i + 1]));
                }
                else
                {
                    segments[segments.Count - 1].P2 = path.points[i + 1];
                }
            }
            else
            {
                // The first step always opens a segment; after that, startUniqueSide only marks
                // that one exists.
                startUniqueSide = 0;
                segments.Add(new Line(path.points[i], path.points[i + 1]));
            }
            prevSlope = currentSlope;
        }

        return segments;
    }

    protected virtual Line FindSegment(List<Line> lines, float y)
    {
        // Returns the first line whose y range contains y, ends included, so the earlier line wins
        // at a shared endpoint; returns null when no line matches.
        foreach (Line line in lines)
        {
            if (IsWithinSegmentY(line.P1, line.P2, y))
            {
                return line;
            }
        }
        return null;
    }

    protected virtual bool IsWithinSegmentY(Vector2 start, Vector2 end, float yPosition)
    {
        Vector2 lowestPoint = Vector2.Min(start, end);
        Vector2 highestPoint = Vector2.Max(start, end);

        if (yPosition >= lowestPoint.y && yPosition <= highestPoint.y)
        {
            return true;
        }
        return false;
    }

    protected virtual float CalculateSideAngle()
    {
        Vector2 lowestLeftPoint = m_UpdatedSegmentsRef[m_UpdatedSegmentsRef.Count - 1].P2;
        Vector2 highestRightPoint = m_UpdatedSegmentsRef[0].P1;

        float dx = highestRightPoint.x - lowestLeftPoint.x;
        float dy = highestRightPoint.y - lowestLeftPoint.y;
        // Atan2(dx, dy) measures from vertical: a rim 1 to the right and 1 above gives 45, and 0.5
        // right and 2 above gives about 14. Abs makes the side of the rim irrelevant.
        float radians = Mathf.Atan2(dx, dy);

        return Mathf.Abs(Mathf.Rad2Deg * radians);
    }

    protected virtual void UpdatePouring()
    {
        // Runs the derived placement first, which updates m_IsContentPouringOut for this frame's
        // tilt before it is read below.
        SetMixtureRatio(m_CurrentMixRatio);
        if (m_IsContentPouringOut)
        {
            OnContentPouringOut();
        }
        else
        {
            DisableParticleEmission();
        }

        if (m_PouringState == ePouringState.POURING_IN)
        {
            // The in-animation ending means full tilt was reached: the ratio is forced to the
            // minimum and PausePouring is asked to rotate the bowl back.
            if (!m_PouringAnimation.IsPlaying(m_PouringInAnimation))
            {
                m_CurrentMixRatio = m_MinimumMixtureRatio;
                PausePouring();
            }
        }
        else if (m_PouringState == ePouringState.POURING_OUT)
        {
            if (!m_PouringAnimation.IsPlaying(m_PouringOutAnimation))
            {
                m_PouringState = ePouringState.IDLE;
                if (m_CurrentMixRatio == m_MinimumMixtureRatio && m_PouringTilt != null)
                {
                    m_PouringTilt.IsActive = false;
                }
            }
        }
    }

    protected virtual void DisableParticleEmission()
    {
        // Counts down the grace time set by GetPositionAtRatio; emission stops once it runs out.
        m_ParticlePouringTimer -= Time.deltaTime;
        if (m_ParticlePouringTimer <= 0.0f && m_TransferParticleSystem != null && m_TransferParticleSystem.isPlaying)
        {
            m_TransferParticleSystem.enableEmission = false;
        }
    }

    protected virtual void OnContentPouringOut()
    {
        m_PouringAnimation[m_PouringInAnimation].speed = 1.0f;
        // By operator precedence the denominator is length * 1.0 - threshold; a 2-second clip and
        // threshold 0.05 give 1.95, so at 60 fps each frame removes about 0.0085. The result is
        // clamped to [0, 1], then kept at or above the minimum.
        m_CurrentMixRatio = Mathf.Max(m_MinimumMixtureRatio, Mathf.Clamp01(m_CurrentMixRatio - Time.deltaTime / (m_PouringAnimation[m_PouringInAnimation].length * 1.0f - m_FillLiquidTreshold)));
        NotifyObservers(ePouringEvent.POURING_MIXTURE_RATIO_CHANGED);
    }

    protected virtual void UpdateLinePositions(GameObject refObject, List<Line> standardLines, ref List<Line> updatedLines, float currentAngle)
    {
        updatedLines.Clear();

        foreach (Line line in standardLines)
        {
            // TransformPoint applies the collider object's position, rotation and scale, so the
            // segments follow the tilting bowl.
            Vector3 updatedP1 = refObject.transform.TransformPoint(new Vector3(line.P1.x, line.P1.y, 0));
            Vector3 updatedP2 = refObject.transform.TransformPoint(new Vector3(line.P2.x, line.P2.y, 0));

            updatedLines.Add(new Line(new Vector2(updatedP1.x, updatedP1.y), new Vector2(updatedP2.x, updatedP2.y)));
        }
    }

    protected virtual void UpdateLines()
    {
        float currentAngle = m_RotationComponent.localEulerAngles.z;

        UpdateLinePositions(m_RefPath.gameObject, m_UniqueSegmentsOnRef, ref m_UpdatedSegmentsRef, currentAngle);
        UpdateLinePositions(m_FacingPath.gameObject, m_UniqueSegmentsOnFacingPath, ref m_UpdatedSegmentsFacingPath, currentAngle);
    }

    protected virtual float GetPathDistance(List<Line> lineList)
    {
        float distance = 0.0f;
        foreach (Line line in lineList)
        {
            distance += Vector2.Distance(line.P2, line.P1);
        }

        return distance;
    }

    protected virtual Vector2 GetPositionAtRatio(float ratio)
    {
        ratio = Mathf.Clamp01(ratio);
        // At the rim while pouring in above the minimum, particles start, the grace timer resets
        // and pouring out is flagged; otherwise emission is turned off. The flag stays set until a
        // later call lands below the rim.
        if (ratio >= 1.0f)
        {
            if (m_PouringState == ePouringState.POURING_IN && m_CurrentMixRatio > m_MinimumMixtureRatio)
            {
                if (m_TransferParticleSystem != null && !m_TransferParticleSystem.isPlaying)
                {
                    m_TransferParticleSystem.Play();
                }
                if (m_TransferParticleSystem != null && !m_TransferParticleSystem.enableEmission)
                {
                    m_TransferParticleSystem.enableEmission = true;
                }

                m_ParticlePouringTimer = DEFAULT_STOP_POURING_TIME;
                m_IsContentPouringOut = true;
            }
            else if (m_TransferParticleSystem != null)
            {
                m_TransferParticleSystem.enableEmission = false;
            }
            return new Vector2(m_UpdatedSegmentsRef[0].P1.x, m_UpdatedSegmentsRef[0].P1.y);
        }

        m_IsContentPouringOut = false;
        // Walks up from the bottom segment, subtracting whole segments, and the top segment takes
        // whatever remains. With lengths 1 (bottom) and 2, total 3, and ratio 0.5: 1.5 minus 1
        // leaves 0.5, which is 0.25 of the way from the top segment's P2 toward its P1.
        float distance = ratio * m_RefPathDistance;
        for (int i = m_UpdatedSegmentsRef.Count - 1; i >= 0; i--)
        {
            float segmentDistance = Vector2.Distance(m_UpdatedSegmentsRef[i].P1, m_UpdatedSegmentsRef[i].P2);
            if (distance > segmentDistance && i != 0)
            {
                distance -= segmentDistance;
            }
            else
            {
                float ratioInSegment = distance / segmentDistance;
                return Vector2.Lerp(m_UpdatedSegmentsRef[i].P2, m_UpdatedSegmentsRef[i].P1, ratioInSegment);
            }
        }
        return Vector2.zero;
    }
}
