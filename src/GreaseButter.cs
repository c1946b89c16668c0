/*
 * Butter brush for the greasing step. Picking it up shifts it 0.1 in z off the canvas depth and
 * plays a touch sound. Dragging shrinks the visual as the canvases fill, and a movement check
 * every 0.5 s starts or stops a looping smear sound. Update runs that check only while a drag is
 * active and the game is not paused. Touch end and destroy stop the loop.
 */
using UnityEngine;
using FullSerializer;

public class GreaseButter : GreaseTool
{
    public AudioClip m_ButterTouchBeganSFX;
    public AudioClip m_ButterTouchMovedNormalSFX;

    public const float BRUSH_DEFAULT_SCALE = 0.35f;
    public const float MIN_LOCAL_SCALE = 0f;
    public const float DEPTH_OFFSET = -0.1f;
    public const float TOUCH_MOVED_NORMAL_SFX_THRESHOLD = 2f;
    public const string NORMAL_SFX_TAG = "ButterMovedNormal";
    public const float INTERVAL_BETWEEN_REFRESH = 0.5f;

    public float m_MinLocalScale;

    private Vector2 m_LastTouchPosition = Vector2.zero;
    private bool m_ButterMoving;
    private float m_Timer;
    private Vector3 m_OriginalToolScale = Vector3.one;

    protected override void Start()
    {
        base.Start();

        if (m_ToolVisual != null)
        {
            m_OriginalToolScale = m_ToolVisual.transform.localScale;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_ButterTouchBeganSFX = null;
        m_ButterTouchMovedNormalSFX = null;
        StopAllLoopingSFX();
    }

    private void Update()
    {
        if (m_ButterMoving && !PauseManager.Instance.IsPaused)
        {
            if (Time.time >= m_Timer + INTERVAL_BETWEEN_REFRESH)
            {
                // Measures movement since the previous frame; a distance of exactly 2 neither
                // starts nor stops the loop.
                float distance = Mathf.Abs(Vector2.Distance(m_LastTouchPosition, transform.position));
                if (distance < TOUCH_MOVED_NORMAL_SFX_THRESHOLD)
                {
                    // Not touch moved for some time, stop the loop
                    StopAllLoopingSFX();
                }
                else if (distance > TOUCH_MOVED_NORMAL_SFX_THRESHOLD)
                {
                    // Is Moving
                    if (!AudioManager.Instance.IsLoopingSFXPlaying(NORMAL_SFX_TAG)) 
                    {
                        AudioManager.Instance.PlayLoopingSFX(NORMAL_SFX_TAG, m_ButterTouchMovedNormalSFX);
                    }
                }
                m_Timer = Time.time;
            }
            // Updated every frame while dragging, so each check sees only one frame's movement.
            m_LastTouchPosition = transform.position;
        }
    }

    public override bool OnTouchBegan ( TouchEvent evt )
    {
        // When the GreaseButter is picked up, the toolVisual is now registering the touch and not the canvas
        // so we need to move the GreaseButter out of the canvas'z depth
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + DEPTH_OFFSET);
        AudioManager.Instance.PlaySFX(m_ButterTouchBeganSFX);
        
        m_LastTouchPosition = transform.position;
        // Backdated by the interval so that the first Update after pickup runs the movement check
        // at once.
        m_Timer = Time.time - INTERVAL_BETWEEN_REFRESH;

        return base.OnTouchBegan(evt);
    }

    public override void OnTouchMoved(TouchEvent evt)
    {
        base.OnTouchMoved(evt);

        // Scaling down the brush as it moves across the canvas
        if (m_Canvas != null && m_ToolVisual != null)
        {
            float sum = 0;
            foreach (RevealingCanvas canvas in m_Canvas)
            {
                sum += canvas.Evaluation.Percentage;
            }

            // Vector3.Lerp clamps the summed percentage to 0..1. With m_MinLocalScale 0.5 and a
            // sum of 0.4, x and y shrink to 0.8 of their original size while z stays.
            m_ToolVisual.localScale = Vector3.Lerp(m_OriginalToolScale,
                                                   new Vector3(m_OriginalToolScale.x * m_MinLocalScale, 
                                                               m_OriginalToolScale.y * m_MinLocalScale, 
                                                               m_OriginalToolScale.z), sum);

        }
        m_ButterMoving = true;
    }

    public override void OnTouchEnded(TouchEvent evt)
    {
        base.OnTouchEnded(evt);

        m_ButterMoving = false;
        StopAllLoopingSFX();
    }

    private void StopAllLoopingSFX()
    {
        // Skips the check when the AudioManager instance is gone, as it can be during OnDestroy.
        if(!AudioManager.IsInstanceNull && AudioManager.Instance.IsLoopingSFXPlaying(NORMAL_SFX_TAG))
        {
            AudioManager.Instance.StopLoopingSFX(NORMAL_SFX_TAG);
        }
    }
}
