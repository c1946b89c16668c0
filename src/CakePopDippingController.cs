/*
 * Moves the cake pop dipping tool through a state machine: it dips into the blender's spoon
 * anchor, carries the ball over the chosen dessert part, lowers the ball onto it and then shows
 * the dessert's own ball. Init must run first, because it sets the blender controller, the spoon
 * position and the dessert that every movement step reads. Each step starts one interpolation
 * animation, and that animation's completion callback begins the next step. The ball pose saved in
 * Start lets MoveBackToStartAnchor put the ball back on the tool so the tool can be reused.
 */
using UnityEngine;

/// <summary>
/// Class: CakePopDippingController
/// </summary>
public class CakePopDippingController : DippingController
{
	#region Members

	protected const string DIPPING_BOWL_NAME = "Blender";
	protected const string DIPPING_DESSERT_NAME = "CakePop";
	/// <summary>
	/// Init reads the position straight from the Find result, so this node must exist under the
	/// blender's crumbs animation.
	/// </summary>
	protected const string SPOON_ANCHOR_PATH = "ROOT/ROOT_child/nul_cuillere";
	/// <summary>
	/// Added to the spoon node's z in Init; for example, a node at z 5 gives a dip target at z 7.
	/// </summary>
	protected const float SPOON_ANCHOR_DEPTH_OFFSET = 2f;

	protected CakePopsBlenderContentController m_BlenderController;
	protected Vector3 m_BlenderSpoonPosition;
	protected CakePop m_Dessert;

	/// <summary>
	/// Set by SetPart; while null, every drop target falls back to the dessert's cake ball.
	/// </summary>
	protected Transform m_PartToHideOrReveal;

	public Transform m_CakePopBall;
    public AudioClip m_CakePopDipSFX;

	/// <summary>
	/// Saved in Start and restored in MoveBackToStartAnchor, so a ball moved by the drop animation
	/// reappears on the tool.
	/// </summary>
	protected Vector3 m_InitialCakePopBallPosition;
	protected Quaternion m_InitialCakePopBallRotation;
	protected Vector3 m_InitialCakePopBallLocalScale;

    #endregion

    #region Monobehaviour

    protected override void Start()
	{
		base.Start();

		// Store ball local transform
		m_InitialCakePopBallPosition = m_CakePopBall.localPosition;
		m_InitialCakePopBallRotation = m_CakePopBall.localRotation;
		m_InitialCakePopBallLocalScale = m_CakePopBall.localScale;
	}

    override protected void OnDestroy()
    {
        base.OnDestroy();

        // clean internal references
        m_CakePopBall = null;
    }

    #endregion

	#region Public functions

	public override void Init(Bowl bowl)
	{
        m_Bowl = bowl;

        // Blender
        m_BlenderController = RecipeManager.Instance.BowlsInRecipe[DIPPING_BOWL_NAME].BowlContentController as CakePopsBlenderContentController;
		
		m_BlenderSpoonPosition = m_BlenderController.m_CrumbsAnimation.transform.Find(SPOON_ANCHOR_PATH).position + new Vector3(0, 0, SPOON_ANCHOR_DEPTH_OFFSET);
		// Only the z of the blender's spoon anchor changes, to the dip target's z; that anchor
		// becomes m_BowlAnchor, so the z snap in DipIn puts the tool at the target's depth.
		m_BlenderController.m_SpoonAnchor.position = new Vector3(m_BlenderController.m_SpoonAnchor.position.x, m_BlenderController.m_SpoonAnchor.position.y, m_BlenderSpoonPosition.z);

		m_BowlAnchor = m_BlenderController.m_SpoonAnchor;

		// Cake pop
		m_Dessert = RecipeManager.Instance.DessertsInRecipe[DIPPING_DESSERT_NAME] as CakePop;

		// The state machine starts only after every reference that the state handlers read has
		// been set.
		UpdateToNextState();
	}

	public virtual void SetPart(string partName)
	{
		m_PartToHideOrReveal = BakingUtils.FindTransformInHierarchy(m_Dessert.m_PartsContainer, partName);
	}

	#endregion

	#region DippingController

    public override void Reset()
    {
        // Reset can run before Init, so the dessert is looked up here if it is still missing.
        if(m_Dessert == null)
        {
            m_Dessert = RecipeManager.Instance.DessertsInRecipe[DIPPING_DESSERT_NAME] as CakePop;
        }

        if (m_Dessert != null)
        {
            m_Dessert.HideCakeBall();
        }
    }

    /// <summary>
    /// Undoes the y flip from ReadyToDropCakeBall, puts the ball back at its saved local pose, then
    /// animates the tool to the cake ball's x and y at its initial z, ending in
    /// OnToolReadyToFinish.
    /// </summary>
    public virtual void MoveBackToStartAnchor()
	{
        // Remove Ghost message passing
        m_TouchableObject.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		
		// Move cake pop ball back to the spoon as if it is still on the spoon
		m_CakePopBall.transform.localPosition = m_InitialCakePopBallPosition;
		m_CakePopBall.transform.localRotation = m_InitialCakePopBallRotation;
		m_CakePopBall.transform.localScale = m_InitialCakePopBallLocalScale;
		
		// Then move towards start position
		Vector3 target = new Vector3(m_Dessert.m_CakeBall.transform.position.x, m_Dessert.m_CakeBall.transform.position.y, m_InitialPosition.z);
		float distance = Vector3.Distance(m_TouchableObject.transform.position, target);
		// Duration grows linearly with distance, so twice the distance takes twice the time at the
		// same average speed.
		float time = ANIMATION_TIME * distance / ANIMATION_SPEED;

		m_CurrentAnimation = InterpolationAnimation.InterpolateObject(m_TouchableObject.gameObject, target, m_InitialAngles, m_TouchableObject.transform.localScale, time, InterpolationAnimation.EaseInOutType.Quad, OnToolReadyToFinish);
		// The target comes from world positions, so the animation runs in non-local mode.
		m_CurrentAnimation._IsLocal = false;
		m_CurrentAnimation.StartAnimation();
	}

	#endregion
	
	#region StateMachine
	
	override protected void OnStateChanged(eDippingState? previousState)
	{
		switch(m_CurrentState)
		{
            case eDippingState.NONE:
                {
                    IsActive = false;
                }
                break;
            case eDippingState.IDLE:
				{
					IsActive = true;
				}
				break;
			case eDippingState.DRAGGED:
				{
					IsActive = false;
				}
				break;
			case eDippingState.MOVE_TO_CONTAINER_ANCHOR:
				{
					MoveToContainerAnchor();
					break;
				}
			case eDippingState.MOVE_TO_DROP_ANCHOR:
				{
					// A move that comes straight from a drag uses the base drop behaviour; any
					// other route uses this class's override, which lines up x with the chosen
					// part.
					if(previousState == eDippingState.DRAGGED)
					{
						base.MoveToDropAnchor();
					}
					else
					{
						MoveToDropAnchor();
					}
					break;
				}
			case eDippingState.DIP_IN:
				{
					DipIn();
					break;
				}
			case eDippingState.DIP_OUT:
				{
					DipOut();
					break;
				}
            case eDippingState.EXIT:
				{
					OnAnimationSequenceCompleted();
					break;
				}
		}
	}
	
	override protected void DipIn()
	{
        AudioManager.Instance.PlaySFX(m_CakePopDipSFX);

        //update tool position on Z axis depending on container anchor
        m_TouchableObject.transform.position = new Vector3(m_TouchableObject.transform.position.x, m_TouchableObject.transform.position.y, m_BowlAnchor.transform.position.z);
		
		// Because the tool was just snapped to the anchor's depth, and Init set that depth equal
		// to this target's z, the dip moves only in x and y.
		m_TargetPosition = m_BlenderSpoonPosition;
		
		float distance = Vector3.Distance(m_TouchableObject.transform.position, m_TargetPosition);
		float time = ANIMATION_TIME * distance / ANIMATION_SPEED;
		
		m_CurrentAnimation = InterpolationAnimation.InterpolateObject(m_TouchableObject.gameObject, m_TargetPosition, m_DippingAngle, m_TouchableObject.transform.localScale, time, InterpolationAnimation.EaseInOutType.Quad, OnDipInCompleted);
		m_CurrentAnimation._IsLocal = false;
		m_CurrentAnimation.StartAnimation();
	}
	
	override protected void MoveToDropAnchor()
	{
        // x comes from the part that SetPart found, or else from the cake ball; y stays where the
        // tool is, so this move is horizontal.
        float x = (m_PartToHideOrReveal != null ? m_PartToHideOrReveal.position.x : m_Dessert.m_CakeBall.transform.position.x);
		Vector3 target = new Vector3(x, 
		                             m_TouchableObject.transform.position.y,
		                             m_InitialPosition.z);
		
		float distance = Vector3.Distance(m_TouchableObject.transform.position, target);
		float time = ANIMATION_TIME * distance / ANIMATION_SPEED;
		
		m_CurrentAnimation = InterpolationAnimation.InterpolateObject(m_TouchableObject.gameObject, target, m_InitialAngles, m_TouchableObject.transform.localScale, time, InterpolationAnimation.EaseInOutType.Quad, ReadyToDropCakeBall);
		m_CurrentAnimation._IsLocal = false;
		m_CurrentAnimation.StartAnimation();
	}

	protected virtual void ReadyToDropCakeBall(GameObject movingObject)
	{
		// Add Ghost message color passing
		m_TouchableObject.gameObject.transform.localScale = new Vector3(1f, -1f, 1f);

		// Move cake ball down and then release it
		Vector3 target = m_PartToHideOrReveal != null ? m_PartToHideOrReveal.position : m_Dessert.m_CakeBall.transform.position;
		// Keeps the ball at its own depth, so only x and y change as it is lowered.
		target.z = m_CakePopBall.position.z;
		// The ball finishes turned 180 degrees about z.
		Vector3 targetRot = new Vector3(0, 0, 180);

		float distance = Vector3.Distance(m_CakePopBall.position, target);
		float time = ANIMATION_TIME * distance / ANIMATION_SPEED;
		
		// Here the ball is animated, not the tool; OnBallDropped runs when the ball arrives.
		m_CurrentAnimation = InterpolationAnimation.InterpolateObject(m_CakePopBall.gameObject, target, targetRot, m_CakePopBall.transform.localScale, time, InterpolationAnimation.EaseInOutType.Quad, OnBallDropped);
		m_CurrentAnimation._IsLocal = false;
		m_CurrentAnimation.StartAnimation();
	}

	virtual protected void OnBallDropped(GameObject movingObject)
	{
        // GetComponent requires a DippingTool on this same object; the dessert's ball is shown
        // only after the dipping layer is hidden.
        OnDippingSequenceCompleted();

        // Spatula: hide faces
        GetComponent<DippingTool>().HideDippingLayer();

		// Reveal cake pop ball
		m_Dessert.ShowCakeBall();
	}

	virtual protected void OnToolReadyToFinish(GameObject movingObject)
	{
		// Runs when the animation from MoveBackToStartAnchor ends, so observers can finish the
		// step.
		NotifyObservers(eDippingEvent.READY_TO_FINISH);
	}

	#endregion
}
