/*
 * Drawing canvas that paints touch strokes with an outlined brush, reports each touch point in
 * world space to a CanvasEvaluation, and pulses a hint renderer. It registers with the evaluation
 * in Start and unregisters in OnDestroy. It relays the evaluation's notifications to its own
 * observers. Each new touch clears the stored stroke joint, so segments from separate touches are
 * not bridged.
 */
using UnityEngine;

public class RevealingCanvas : TouchableCanvas
{
    public const float BRUSH_DEFAULT_SCALE = 0.5f;
    /// <summary>
    /// About 0.39, the peak alpha of the hint pulse.
    /// </summary>
    public const float HINT_MAX_ALPHA_VALUE = 100.0f/255.0f;
    
    private const float HINT_MIN_ALPHA_VALUE = 0.15f;
    private const float HINT_TIME_TO_MIN_ALPHA = 0.25f;
    public bool m_RenderOutline = true;
    public string m_Key = string.Empty;
    public CanvasEvaluation m_Evaluation = null;
    public Renderer m_Hint = null;
    public float m_HintMinAlpha = HINT_MIN_ALPHA_VALUE;

    protected float m_InlineBrushScale = BRUSH_DEFAULT_SCALE;
    protected float m_OutlineBrushScale = 1.0f;
    protected Color m_InlineColor;
    protected Color m_OutlineColor;
    protected Vector3 m_LastTouchPosition = Vector3.zero; // Used to figure out direction of last touch
    /// <summary>
    /// Start point of the previous outlined segment, used to bridge joints; null at the start of
    /// each touch.
    /// </summary>
    protected Vector2? m_LastPosition;
    protected bool m_HintActive = false;
    protected float m_HintTimer = 0.0f;

    private bool m_LerpToMin = false;
    private float m_LerpHintTimer = 0.0f;

    public CanvasEvaluation Evaluation
    {
        get { return m_Evaluation; }
    }
    
    protected override void Start()
    {
        base.Start();
        
        if(m_Evaluation != null)
        {
            m_Evaluation.RegisterObserver(this);
        }
    }
    
    protected virtual void Update()
    {
        if(PauseManager.Instance.IsPaused)
        {
            return;   
        }

        if (m_HintActive && m_Hint != null)
        {
            // Fade-in: alpha rises linearly from 0 to m_HintMinAlpha over HINT_TIME_TO_MIN_ALPHA
            // seconds, then the pulse below takes over.
            if (m_LerpToMin)
            {
                m_LerpHintTimer += Time.deltaTime / HINT_TIME_TO_MIN_ALPHA;
                m_Hint.material.color = new Color(0, 0, 0, Mathf.Lerp(0.0f, m_HintMinAlpha, m_LerpHintTimer));
                if (m_LerpHintTimer >= 1.0f)
                {
                    m_LerpToMin = false;
                }
            }
            else
            {
                // Pulse: |sin(t)| scales the range above the minimum, so with the defaults alpha
                // swings between 0.15 and about 0.39, peaking at t ≈ 1.57, 4.71 and then every π
                // seconds.
                m_HintTimer += Time.deltaTime;
                float hintRange = HINT_MAX_ALPHA_VALUE - m_HintMinAlpha;
                float alpha = Mathf.Abs(Mathf.Sin(m_HintTimer) * hintRange) + m_HintMinAlpha;
                m_Hint.material.color = new Color(0, 0, 0, alpha);
            }
        }
        else
        {
            // While the hint is off, the timers are rewound so the next activation fades in from
            // zero again.
            m_LerpToMin = true;
            m_LerpHintTimer = 0.0f;
            m_HintTimer = 0.0f;
        }
    }
    
    protected override void OnDestroy ()
    {
        base.OnDestroy ();
        
        if (m_Evaluation != null)
        {
            m_Evaluation.UnregisterObserver(this);
        }
        
        m_Evaluation = null;
        m_Hint = null;
    }

    public void StartHint()
    {
        if (m_Hint != null)
        {
            m_HintActive = true;
            m_LerpToMin = true;
            m_LerpHintTimer = 0.0f;
            m_HintTimer = 0.0f;
        }
    }

    public void StopHint()
    {
        if (m_Hint != null)
        {
            m_HintActive = false;
            m_LerpToMin = false;
            // Alpha 0 hides the hint at once, with no fade-out.
            m_Hint.material.color = new Color(0, 0, 0, 0);
        }
    }
    
    public void GenerateCheckpoints()
    {
        if(m_Evaluation != null)
        {
            m_Evaluation.GenerateCheckpoints();
        }
    }
    
    public void SetBrushScale(float inlineScale, float outlineBrushScale)
    {
        m_InlineBrushScale = inlineScale;
        m_OutlineBrushScale = outlineBrushScale;
    }
    
    public virtual void SetColors(Color inlinebrushColor, Color outlineColor)
    {
        m_InlineColor = inlinebrushColor;
        m_OutlineColor = outlineColor;
    }
    
    public override void RenderLine(Vector2 start, Vector2 end)
    {
        
        // Outline mode draws each segment twice: a wide outline pass, then an inner pass on top at
        // outline scale times inline scale, e.g. 1.0 × 0.5 = 0.5.
        if(m_RenderOutline)
        {
            BrushColor = m_OutlineColor;
            BrushScale = m_OutlineBrushScale;
            base.RenderLine (start,end);
            
            BrushColor = m_InlineColor;
            
            BrushScale = m_OutlineBrushScale * m_InlineBrushScale;
            base.RenderLine (start,end);
            // The extra inner segment back to the previous segment's start covers the joint
            // between consecutive segments of one touch.
            if(m_LastPosition.HasValue)
            {
                base.RenderLine (start, m_LastPosition.Value);
            }
            m_LastPosition = start;
        }
        else
        {
            
            // Without the outline, the inline scale is used on its own rather than multiplied by
            // the outline scale.
            BrushColor = m_InlineColor;
            BrushScale = m_InlineBrushScale;
            base.RenderLine (start,end);
        }
    }
    
    private void UpdateCanvasEvaluation(Vector2 touchPosition)
    {
        if(m_Evaluation != null)
        {
            Vector3 vector3TouchPosition = new Vector3(touchPosition.x, touchPosition.y, 0);
            
            Vector3 touchPositionInWorld = CameraManager.Instance.MainCamera.ScreenToWorldPoint(vector3TouchPosition);
            
            // Only needed to figure out direction
            m_Evaluation.TestHits(touchPositionInWorld, m_LastTouchPosition);
            m_LastTouchPosition = touchPositionInWorld;
        }
    }
    
    public override bool OnTouchBegan(TouchEvent evt)
    {
        if(!IsEnabled)
            return false;
        
        // The evaluation is tested only when the base canvas accepted the touch; a disabled canvas
        // rejects the touch before the base sees it.
        bool used = base.OnTouchBegan(evt);
        
        m_LastPosition = null;
        
        if(used)
        {
            UpdateCanvasEvaluation(evt.position);
        }
        return used;
    }
    
    public override void OnTouchMoved(TouchEvent evt)
    {
        base.OnTouchMoved (evt);
        
        UpdateCanvasEvaluation(evt.position);
    }
    
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);
        
        // Only notifications from the assigned evaluation are relayed, with the evaluation itself
        // passed as the argument.
        if(subject as CanvasEvaluation == m_Evaluation)
        {
            NotifyObservers(subject);
        }
    }
}
