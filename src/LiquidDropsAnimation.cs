using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// LiquidDropsAnimation.
/// Used when we want to drop/move drops
/// </summary>
public class LiquidDropsAnimation : IngredientAnimation
{
	#region Constants
	public const float MOVE_PIECE_ANIMTIME = 0.5f;
	#endregion

	#region Members
	public Transform m_DropsContainer;
	public AudioClip[] m_DropsSFX;

	/// <summary>
	/// Pool size is fixed in Start; changing m_DropNb afterwards would index past the pool in
	/// Update.
	/// </summary>
	public int m_DropNb = 3;
	public float m_DropFrequence = 0.25f;
	public string m_Drops_Prefab_Path = "Prefabs/GameScene/Ingredients/OilDrop";
	protected bool m_IsDropping = false;
	protected float m_DropTimer = 0.0f;
	protected int m_CurrentDropIndex = 0;
	private List<GameObject> m_DropObjects = new List<GameObject>();
	#endregion

	#region Methods
	#region Monobehaviour
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		InitDrops();
	}
	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (PauseManager.Instance.IsPaused)
		{
			return;
		}
		if (m_IsDropping)
		{
			// A loop rather than an if so a long frame releases every drop that fell due, keeping
			// the spacing steady when frames are slow.
			while (m_CurrentDropIndex < m_DropNb && m_DropTimer >=m_DropFrequence)
			{
				// Subtracting the period instead of zeroing keeps the leftover time, so a frame of
				// 0.3s at a 0.25s period carries 0.05s into the next drop.
				m_DropTimer -= m_DropFrequence;
				MoveDrops(m_DropObjects[m_CurrentDropIndex], m_Bowl.BowlContentController.CurrentBowlContent.transform.position);
				m_CurrentDropIndex++;
				// The last drop ends the dropping phase here, so the state goes back to idle
				// without waiting for that drop's move animation to finish.
				if (m_CurrentDropIndex >= m_DropNb)
				{
					m_IsDropping = false;
					UpdateToNextState(eAddIngredientState.BACK_TO_IDLE);
				}
			}
			// Added after the check, so the first drop waits for m_DropFrequence of frame time
			// once dropping begins.
			m_DropTimer += Time.deltaTime;
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_DropObjects != null)
		{
			foreach (GameObject drop in m_DropObjects)
			{
				Destroy(drop);
			}
			// Nulled so the list is not reused after its objects are destroyed.
			m_DropObjects = null;
		}
	}
	#endregion

	/// <summary>
	/// Starts the animation.
	/// </summary>
	public override void StartAnimation()
	{
		UpdateToNextState(eAddIngredientState.PREPARE_ADDING);
	}

	/// <summary>
	/// Stops the animation.
	/// </summary>
	public override void StopAnimation()
	{
		m_IsDropping = false;
		if (m_CurrentState == eAddIngredientState.ADDING || m_CurrentState == eAddIngredientState.PREPARE_ADDING)
		{
			UpdateToNextState(eAddIngredientState.BACK_TO_IDLE);
		}
	}

	/// <summary>
	/// Starts the next animation. If we are in an interruptible state, when calling this function,
	/// the animation will play that one instead of finishing up the current animation
	/// </summary>
	public override void StartNextAnimation()
	{
		if (m_CurrentState == eAddIngredientState.ADDING || m_CurrentState == eAddIngredientState.PREPARE_ADDING)
		{
			UpdateToNextState(eAddIngredientState.BACK_TO_IDLE);
		}
	}

	/// <summary>
	/// Inits the drops.
	/// </summary>
	protected virtual void InitDrops()
	{
		// Loaded from Resources, so the prefab must sit under a Resources folder at this path or
		// Instantiate receives null.
		GameObject lOilDrop = Resources.Load(m_Drops_Prefab_Path) as GameObject;
		for (int i = 0; i < m_DropNb; ++i)
		{
			GameObject lGO = Instantiate(lOilDrop) as GameObject;
			lGO.transform.parent = m_DropsContainer;
			lGO.transform.localPosition = Vector3.zero;
			m_DropObjects.Add(lGO);
			// Pool entries stay hidden until MoveDrops shows them.
			m_DropObjects[i].SetActive(false);
		}
	}

	/// <summary>
	/// If a function is set to OnStartAddingIngredient in the inspector of the Bowl
	/// will be called when the add animation is started
	/// </summary>
	protected override void OnAddAnimationStarted()
	{
		base.OnAddAnimationStarted();
		m_CurrentDropIndex = 0;
		m_DropTimer = 0.0f;
		m_IsDropping = true;
	}

	/// <summary>
	/// Moves the drops.
	/// </summary>
	/// <param name="drop">Drop.</param>
	/// <param name="targetPosition">Target position.</param>
	protected virtual void MoveDrops(GameObject drop, Vector3 targetPosition)
	{
		drop.SetActive(true);
		drop.transform.eulerAngles = Vector3.zero;
		// Only y and z come from the target, so each drop falls straight down from its own x
		// position.
		InterpolationAnimation animOilDrop = InterpolationAnimation.InterpolateObject(drop, new Vector3(drop.transform.position.x, targetPosition.y, targetPosition.z), drop.transform.eulerAngles, transform.localScale, MOVE_PIECE_ANIMTIME, InterpolationAnimation.EaseInOutType.Quad, MoveAnimEnded);
		animOilDrop._IsLocal = false;
		animOilDrop.StartAnimation();
	}

	/// <summary>
	/// Moves the anim ended.
	/// </summary>
	/// <param name="drop">Drop.</param>
	protected virtual void MoveAnimEnded(GameObject drop)
	{
		if (m_DropsSFX != null && m_DropsSFX.Length > 0)
		{
			AudioManager.Instance.PlaySFXatVolume(m_DropsSFX[Random.Range(0, m_DropsSFX.Length)], 1.0f);
		}
		// The drop is hidden, not destroyed, so the pool keeps its m_DropNb entries until
		// OnDestroy.
		drop.SetActive(false);
	}
	#endregion
}
