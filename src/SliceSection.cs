/*
 * Drives one cut line of a slicing sequence: clipping shaders on a line layer and an overlay layer
 * show how far the blade has gone, and a looping arrow hint shows where to cut. Once Init
 * registers it with a CuttingTool, tool events arrive in OnNotify: a touch hides the hint, moves
 * update the overlay clipping, a stopped cut restarts the hint after a delay, and reaching the
 * target finishes the section. Finishing disables the tool, may slide the cut piece away and
 * notifies this section's observers with a null argument. Enabling the section starts the hint;
 * disabling it detaches from the tool and stops the hint.
 */
using UnityEngine;
using System.Collections;

//! \class SliceSection
//! \brief Represents a "slice" in a slicing sequence animation
public class SliceSection : SubjectObserver {

	#region Public Constants

	/// <summary>
	/// Awake passes the first name to Shader.Find for horizontal sections and the second otherwise.
	/// </summary>
	public const string HORIZONTAL_CLIP_SHADER = "TelraTia/Generic Clip Width Color";
	public const string VERTICAL_CLIP_SHADER = "TelraTia/Generic Clip Height Color";
	public const string HINT_ARROW_PREFAB = "Prefabs/GameScene/Hints/HintArrow";
	public const float HINT_VELOCITY = 300f;
	#endregion

	#region Private Constants

	private const float CUT_DISPLACEMENT_TIME = 0.5f;
	protected const float HINT_RESET_TIME = 1.0f;
	#endregion

	#region Public Attributes

	public Transform m_StartTip;				//! Start Tip of the slice section
	public Transform m_EndTip;					//! End Tip of the slice section
	public Renderer m_LineLayer;				//! Renderer component for the section line texture
	public Renderer m_OverlayLayer;				//! Renderer component for the visibility overlay
	public Transform m_DepthTransform;			//! Transform for the depth position of this cutting sequence
	public GameObject m_SlicePiece;				//! GameObject for the piece being sliced down at this section
	public float m_BladeWidth;					//! Blade width, it is used so that the slice sequence lines "wait" until the blade is out of the view
	public float m_HintVelocity = HINT_VELOCITY;		//! Hint velocity
	#endregion

	#region Protected Attributes

	[SerializeField]
	protected bool m_IsHorizontal;				//! Flag to determine if this setection is horizontal
	[SerializeField]
	protected bool m_MoveOnCut;					//! Flag determining if the slice section should be moving while cutting
	[SerializeField]
	protected Vector3 m_CutDisplacement = Vector3.zero;	//! Cut displacement
	protected bool m_IsEnabled;
	protected InterpolationAnimation m_DisplacementAnimation;

	protected CuttingTool m_CuttingTool;
	protected Transform m_MinTip;
	protected Transform m_MaxTip;

	protected float m_HintTimer;
	protected bool	m_IsRestartingTimer;

	#endregion

	#region Static Members

	/// <summary>
	/// Static, so one arrow instance is shared by every section; StartHint reparents it to
	/// whichever section is showing the hint.
	/// </summary>
	protected static GameObject m_HintArrow;	//! Hint Arrow object

	#endregion

	#region HINT MEMBERS

	protected iTweenPath m_HintPath;			//! hint arrow path
	#endregion
	
	#region Properties

	/// <summary>
	/// Disabling also unregisters from the tool, so a disabled section receives no cutting events
	/// until Init registers it again.
	/// </summary>
	public bool IsEnabled {
		get { return m_IsEnabled; }
		set {
			m_IsEnabled = value;
			
			if (m_IsEnabled) { // if true, start hint
				StartHint();
			}
			else { // if false -> reset and start
				
				if (m_CuttingTool != null) {
					m_CuttingTool.UnregisterObserver(this);
					m_CuttingTool = null;
				}
				
				StopHint();
			}
		}
	}

	public bool IsHorizontal { get { return m_IsHorizontal; } }
	public Transform CurrentTip { get { return m_StartTip; } }
	#endregion

	#region Public Methods

	/// <summary>
	/// Runs before Start, so SetClipTransform fills m_MinTip and m_MaxTip before Reset in Start
	/// reads them.
	/// </summary>
	protected virtual void Awake() {
		
		string shaderToUse = HORIZONTAL_CLIP_SHADER;
		if (!m_IsHorizontal) { // if it's not horizontal -> its vertical
			shaderToUse = VERTICAL_CLIP_SHADER;
		}
		
		m_HintPath = GetComponentInChildren<iTweenPath>();
		
		// Determine the clip transform
		SetClipTransform();
		
		Shader clipShader = Shader.Find(shaderToUse);
		if (m_LineLayer != null) {
			m_LineLayer.material.shader = clipShader;
		}
	}

	protected override void Start () {
		base.Start();
		Reset();
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		// Because the arrow is static, this destroys the instance every section uses; the next
		// StartHint loads a new one from the prefab.
		if (m_HintArrow != null) {
			DestroyImmediate(m_HintArrow.gameObject);
			m_HintArrow = null;
		}
		
		if (m_CuttingTool != null) {
			m_CuttingTool.UnregisterObserver(this);
			m_CuttingTool = null;
		}
		
		m_StartTip = null;
		m_EndTip = null;
		m_LineLayer = null;
		m_OverlayLayer = null;
		m_SlicePiece = null;
		m_HintArrow = null;
		m_HintPath = null;
		
		if (m_DisplacementAnimation != null) {
			m_DisplacementAnimation.m_InterpolationCompleteDelegate = null;
			m_DisplacementAnimation.StopAnimation();
			m_DisplacementAnimation = null;
		}
	}

	protected virtual void Update() {
		// If restarting timer
		
		if (PauseManager.Instance.IsPaused) {
			return;
		}
		
		// Counts only while RestartHint has armed the restart; StartHint clears the flag, so each
		// CuttingStopped brings the hint back once after HINT_RESET_TIME seconds.
		if (m_IsRestartingTimer) {
			m_HintTimer += Time.deltaTime;
			
			if (m_HintTimer >= HINT_RESET_TIME) {
				StartHint();
			}
		}
	}

	/// <summary>
	/// Opens the overlay clip range to span the whole section, from the min tip to the max tip
	/// along the section's axis. A material may name these bounds min and max or bottom and top, so
	/// each pair is tried in turn.
	/// </summary>
	public virtual void Reset() {
		
		if (m_OverlayLayer != null) {
			if (m_OverlayLayer.material.HasProperty("_PositionMin")) {
				m_OverlayLayer.material.SetFloat("_PositionMin", m_IsHorizontal ? m_MinTip.position.x : m_MinTip.position.y);
			}
			else if (m_OverlayLayer.material.HasProperty("_PositionBottom")) {
				m_OverlayLayer.material.SetFloat("_PositionBottom", m_IsHorizontal ? m_MinTip.position.x : m_MinTip.position.y);
			}
			
			if (m_OverlayLayer.material.HasProperty("_PositionMax")) {
				m_OverlayLayer.material.SetFloat("_PositionMax", m_IsHorizontal ? m_MaxTip.position.x : m_MaxTip.position.y);
			}
			else if (m_OverlayLayer.material.HasProperty("_PositionTop")) {
				m_OverlayLayer.material.SetFloat("_PositionTop", m_IsHorizontal ? m_MaxTip.position.x : m_MaxTip.position.y);
			}
		}
	}

	//! Initialized this slice section
	public virtual void Init(CuttingTool cuttingTool) {
		// Registering as observer routes the tool's cutting events to OnNotify; the IsEnabled
		// setter undoes this.
		m_CuttingTool = cuttingTool;
		m_CuttingTool.m_TouchableObject.IsActive = true;
		
		if (m_CuttingTool != null) {
			m_CuttingTool.RegisterObserver(this);
		}
	}
	#endregion

	#region Protected Methods

	//! Updates the ratio causing the line and overlay layers to display the lines and set the clippings correctly
	public virtual void UpdateClipping() {
		
		// Which bound follows the blade depends on orientation: horizontal sections move the lower
		// bound with the tool's x plus m_BladeWidth, vertical ones move the upper bound with the
		// tool's y minus m_BladeWidth. For example, a horizontal section with the tool at x 2 and
		// a blade width of 0.5 gets a lower bound of 2.5.
		if (m_OverlayLayer != null) {
			if (m_OverlayLayer.material.HasProperty("_PositionMin")) {
				m_OverlayLayer.material.SetFloat("_PositionMin", m_IsHorizontal ? m_CuttingTool.transform.position.x + m_BladeWidth : m_MinTip.position.y - m_BladeWidth);
			}
			else if (m_OverlayLayer.material.HasProperty("_PositionBottom")) {
				m_OverlayLayer.material.SetFloat("_PositionBottom", m_IsHorizontal ? m_CuttingTool.transform.position.x + m_BladeWidth : m_MinTip.position.y - m_BladeWidth);
			}
			
			if (m_OverlayLayer.material.HasProperty("_PositionMax")) {
				m_OverlayLayer.material.SetFloat("_PositionMax", m_IsHorizontal ? m_MaxTip.position.x + m_BladeWidth : m_CuttingTool.transform.position.y - m_BladeWidth);
			}
			else if (m_OverlayLayer.material.HasProperty("_PositionTop")) {
				m_OverlayLayer.material.SetFloat("_PositionTop", m_IsHorizontal ? m_MaxTip.position.x + m_BladeWidth : m_CuttingTool.transform.position.y - m_BladeWidth);
			}
		}
	}

	protected virtual void OnToolMoved() {
		UpdateClipping();
	}

	/// <summary>
	/// The null notification is the completion signal: SlicingSequence treats any notification from
	/// a section as finished and moves the tool to the next section, so the tool and its touches
	/// are shut down before it is sent.
	/// </summary>
	protected virtual void OnSliceSectionFinished() {
		
		AutoCompleteSliceSection();
		
		m_CuttingTool.EnableAppliance(false);
		
		if (m_MoveOnCut) {
			MoveCutSection();
		}
		
		// Disable slicing tool
		m_CuttingTool.m_TouchableObject.IsActive = false;
		
		TouchManager.Instance.CancelAllTouches();
		StopHint();
		
		NotifyObservers(null);
		
	}

	protected virtual void AutoCompleteSliceSection() {
		// do the rest in a tween
		if (m_OverlayLayer != null) {
			if (m_OverlayLayer.material.HasProperty("_PositionMax")) {
				// The lowest float puts the upper bound below every possible position, whichever
				// name the material uses for it.
				m_OverlayLayer.material.SetFloat("_PositionMax", float.MinValue);
			}
			else if (m_OverlayLayer.material.HasProperty("_PositionTop")) {
				m_OverlayLayer.material.SetFloat("_PositionTop", float.MinValue);
			}
		}
	}
	
	/// <summary>
	/// Restarts the hint loop: the shared arrow goes to the first node of this section's iTweenPath
	/// and is tweened along it at m_HintVelocity; OnHintUpdated runs on every tween step and
	/// OnHintCompleted calls StartHint again, so the arrow loops until StopHint.
	/// </summary>
	protected virtual void StartHint() {
		
		m_LineLayer.gameObject.SetActive(true);
		
		m_IsRestartingTimer = false;
		
		// first instantiate the arrow
		if (m_HintArrow == null) {
			m_HintArrow = Instantiate(Resources.Load(HINT_ARROW_PREFAB)) as GameObject;
		}
		
		m_HintArrow.transform.parent = transform;
		m_HintArrow.transform.position = m_HintPath.GetWorldSpaceNodes()[0];
		
		m_HintArrow.SetActive(true);
		
		// ensure the hint ratio is set to its beginning
		m_LineLayer.material.SetFloat("_PositionMin", float.MinValue);
		
		
		Hashtable hash = new Hashtable();
		hash.Add("path", m_HintPath.GetWorldSpaceNodes());
		hash.Add("movetopath", false);
		hash.Add("axis", "x");
		hash.Add("easetype", iTween.EaseType.linear);
		hash.Add("speed", m_HintVelocity);
		hash.Add("orienttopath", true);
		hash.Add("oncomplete", "OnHintCompleted");
		hash.Add("oncompletetarget", gameObject);
		hash.Add("onupdate", "OnHintUpdated");
		hash.Add("onupdatetarget", gameObject);
		
		iTween.MoveTo(m_HintArrow, hash);
		
		// Called once directly so the line's upper bound matches the arrow's start before the
		// first tween update.
		OnHintUpdated();
	}
	
	/// <summary>
	/// Only arms the timer; Update calls StartHint once HINT_RESET_TIME has passed.
	/// </summary>
	protected virtual void RestartHint() {
		m_HintTimer = 0.0f;
		m_IsRestartingTimer = true;
	}
	
	/// <summary>
	/// Removing the iTween component stops the tween, so OnHintCompleted cannot restart the loop
	/// while the hint is hidden.
	/// </summary>
	protected virtual void StopHint() {
		m_LineLayer.gameObject.SetActive(false);
		
		m_IsRestartingTimer = false;
		m_HintTimer = 0.0f;
		
		if (m_HintArrow != null) {
			m_HintArrow.SetActive(false);
			iTween tween = m_HintArrow.GetComponent<iTween>();
			
			if (tween != null) {
				DestroyImmediate(tween);
				tween = null;
			}

		}
	}
	
	protected virtual void OnHintUpdated() {
		// this is executed any time the arrow moves
		float ratio = m_IsHorizontal ? m_HintArrow.transform.position.x : m_HintArrow.transform.position.y;
		m_LineLayer.material.SetFloat("_PositionMax", ratio);
	}
	
	protected virtual void OnHintCompleted() {
		StartHint();
	}
	
	/// <summary>
	/// Orders the tips along the section's axis so the clip bounds run from the smaller to the
	/// larger coordinate. For example, a horizontal start tip at x 3 and end tip at x -1 make the
	/// end tip the min tip; on a tie the end tip is also chosen as min.
	/// </summary>
	protected virtual void SetClipTransform() {
		if (m_IsHorizontal) {
			m_MinTip = (m_StartTip.position.x < m_EndTip.position.x) ? m_StartTip : m_EndTip;
		}
		else {
			m_MinTip = (m_StartTip.position.y < m_EndTip.position.y) ? m_StartTip : m_EndTip;
		}
		
		m_MaxTip = (m_MinTip == m_StartTip) ? m_EndTip : m_StartTip;
		
	}

	/// <summary>
	/// Moves the piece by m_CutDisplacement in world space over CUT_DISPLACEMENT_TIME seconds,
	/// keeping its rotation and scale; the animation is kept so OnDestroy can stop it.
	/// </summary>
	protected virtual void MoveCutSection() {
		if (m_SlicePiece != null) {
			// Calculate final position
			Vector3 finalPosition = m_SlicePiece.transform.position + m_CutDisplacement;
			m_DisplacementAnimation = InterpolationAnimation.InterpolateObject(m_SlicePiece, finalPosition, m_SlicePiece.transform.localEulerAngles, m_SlicePiece.transform.localScale, CUT_DISPLACEMENT_TIME, InterpolationAnimation.EaseInOutType.Quad);
			m_DisplacementAnimation._IsLocal = false;
			m_DisplacementAnimation.StartAnimation();
		}
	}
	
	/// <summary>
	/// ToolTouchEnded has no case, so lifting the finger alone neither restarts the hint nor
	/// finishes anything; the hint returns only after CuttingStopped.
	/// </summary>
	public override void OnNotify(ISubject subject, object args) {
		base.OnNotify(subject, args);
		
		if (subject is CuttingTool && args is CuttingTool.eCuttingEvents) {
			switch ((CuttingTool.eCuttingEvents)args) {
			case CuttingTool.eCuttingEvents.ToolTouchBegan:
				StopHint();
				break;
			case CuttingTool.eCuttingEvents.ToolMoved:
				OnToolMoved();
				break;
			case CuttingTool.eCuttingEvents.TargetReached:
				OnSliceSectionFinished();
				break;
			case CuttingTool.eCuttingEvents.CuttingStopped:
				RestartHint();
				break;
			}
		}
	}
	#endregion
}
