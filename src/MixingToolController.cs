using UnityEngine;
using System.Collections;

/// <summary>
/// Controller for mixing tool used when doing a mixing step.
/// 
/// This controller will be instantiated in every scene, but will not call its methods unless it is 
/// active.
/// </summary>
public class MixingToolController : SubjectObserver{

    /// <summary>
    /// Default for m_MixingToolDestinationRatio; nothing reads that field.
    /// </summary>
    protected const float MIXING_SPOON_DESTINATION_RATIO = 0.45f;
    public const float TOOL_MOVEMENT_VELOCITY = 650f;
    protected const float TOOL_ROTATION_VELOCITY = 25f;
    protected const float MIXING_TOOL_START_ANGLE = -15f;
    protected const string EXPLOSION_ANIMATION_NAME = "explosion";
	/// <summary>
	/// The reset waits this long after the explosion animation stops playing.
	/// </summary>
	protected const float TIME_BETWEEN_FAIL_AND_RESET = 0.5f;
    protected const float SHAKE_AMPLITUDE_MODIFIER = 20f;
    protected const float SHAKE_SPEED_MODIFIER = 50f;

	// Tipos de eventos a notificar
    public enum eMixingEvent
	{
        Reset, 
        MixingToolReady,
        MixingBegan,
        Mixing,
        MixingEnd,
        MixingFinished,
        MixingExplosion,
        MixingToolReadyToExit,
        MixingToolRemoved,
        MixingExit,
	}
    
    // Inspector
    public float m_MixingToolDestinationRatio = MIXING_SPOON_DESTINATION_RATIO;
    public bool m_ExplosionOnFail = false;
    public float m_ToolMovementVelocity = TOOL_MOVEMENT_VELOCITY;
    public float m_TimeBetweenFailAndReset = TIME_BETWEEN_FAIL_AND_RESET;
    
    public Animation m_ExplosionAnimation;
    public AudioClip m_ExplosionSFX;
    public Flash m_FlashAnimation;
    public AudioClip m_MixingSFX;
    
    //Properties that are not accesible from the inspector
    protected string m_ExplosionAnimationName = EXPLOSION_ANIMATION_NAME;
    
    // Tool
	protected MixingTool m_MixingTool;
    
    // Bowl
    protected Bowl m_Bowl;
    
    // Scene setup data
    protected MixingSceneSetup m_SceneSetup;
    
    // Mixture
    protected ScalableMixture m_Mixture;
    protected bool m_IsMixtureReset;
    protected Vector3 m_InitialMixedPowderLocalScale = Vector3.zero;
    
    // Explosion
    protected bool m_IsExploding = false;
    /// <summary>
    /// Counted down only once the explosion animation has stopped.
    /// </summary>
    protected float m_ReplayabilityResetTimer = 0.0f;
    
    // Mixture history
	protected Vector3 m_InitialBowlPosition;
    protected bool m_InitialLiquidMixtureIsMixed;
    protected bool m_InitialPowderMixtureIsMixed;
    protected bool m_InitialMixedPowderMixtureIsMixed;
    protected float m_InitialLiquidMixtureRatio;
    protected float m_InitialPowderMixtureRatio;
    protected float m_InitialMixedPowerMixtureRatio;


    // Accessors
    public MixingTool MixingTool
    {
        get { return m_MixingTool; }
    }

    public ScalableMixture ScalableMixture
    {
        get { return m_Mixture; }
    }

    public float MixingRatio
    {
		get { return m_MixingTool != null ? m_MixingTool.MixedRatio : 0; }
    }

    protected virtual void Awake()
    {
		m_Bowl = GetComponent<Bowl>();

        if(m_Bowl != null && m_Bowl.BowlContentController != null && m_Bowl.BowlContentController.CurrentBowlContent != null && m_Bowl.BowlContentController.CurrentBowlContent is ScalableMixture)
        {
            m_Mixture = (ScalableMixture) m_Bowl.BowlContentController.CurrentBowlContent;
        }
    }

	protected override void OnDestroy() 
    {
		base.OnDestroy();
        
		if(m_MixingTool != null)
        {
			m_MixingTool.UnregisterObserver(this);
			m_MixingTool = null;
		}

        StopItween();
		m_Bowl = null;
        m_SceneSetup = null;
        m_Mixture = null;
        m_ExplosionAnimation = null;
        m_FlashAnimation = null;
	}
    
    protected virtual void Update()
    {
        if(PauseManager.Instance.IsPaused)
        {
            return;
        }

        if(m_IsExploding)
        {
            if(m_ExplosionAnimation == null || !m_ExplosionAnimation.isPlaying)
            {
				// Reset runs on the frame after the timer reaches 0, and Reset clears
				// m_IsExploding so this branch ends.
				if(m_ReplayabilityResetTimer <= 0)
				{
                	ResetMixture();

                    Reset();
				}

				m_ReplayabilityResetTimer -= Time.deltaTime;
            }
        }
    }
    
    /// <summary>
    /// Method called by our tool when somehing happens (touch began, touch moved, touch ended, a mixing is done, a mixing is stopped)
    /// We make operations depending on type of notification   
    /// </summary>
    /// <param name="subject">Subject.</param>
    /// <param name="args">Arguments.</param>
    public override void OnNotify(ISubject subject, object args)
    {
        if(subject is MixingTool && args is eMixingEvent)
        {
            switch((eMixingEvent)args)
            {
                // A final Mix call with zero velocity and delta lets the mixture settle at the
                // current ratio once the touch ends.
                case eMixingEvent.MixingEnd:
                    if(m_Mixture != null)
                    {
                        m_Mixture.Mix(0, 0, m_MixingTool.MixedRatio);
                    }
                    // A full mix is forwarded as MixingToolReadyToExit, a partial one as
                    // MixingEnd, before the shared forward at the end of this method.
                    if(m_MixingTool.MixedRatio >= 1f)
                    {
                        NotifyObservers(eMixingEvent.MixingToolReadyToExit);
                    }
                    else
                    {
                        NotifyObservers(eMixingEvent.MixingEnd);
                    }

                    if(m_MixingSFX != null && AudioManager.Instance.IsSFXPlaying(m_MixingSFX))
                    {
                        AudioManager.Instance.StopSFX(m_MixingSFX);
                    }
                    break;
                case eMixingEvent.MixingFinished:
                    // Each move past the finish angle shakes the bowl, and the shake grows toward
                    // the explosion threshold.
                    if(m_ExplosionOnFail)
                    {
                        Shake();
                    }
                    break;
                case eMixingEvent.MixingExplosion:
                    // The tool already guards the explosion; this guard also ignores repeats while
                    // the reset is pending.
                    if(!m_IsExploding)
                    {
                        m_IsExploding = true;
                        m_IsMixtureReset = false;
                        if(m_ExplosionAnimation != null) 
                        {
                            m_ExplosionAnimation.gameObject.SetActive(true);
                            m_ExplosionAnimation.Play(m_ExplosionAnimationName);
                            OnPlayExplosionAnimation();
                        }
                        if(m_ExplosionSFX != null)
                        {
                            AudioManager.Instance.PlaySFX(m_ExplosionSFX);
                        }
						// The timer is set again here on each explosion so every explosion gets
						// the full delay.
						m_ReplayabilityResetTimer = m_TimeBetweenFailAndReset;
                    }
                    break;
                case eMixingEvent.MixingExit:
                    // A tool still inside is pulled out; otherwise any tween still running is
                    // stopped, such as one moving the tool in.
                    if(m_MixingTool.IsInsideBowl)
                    {
                        RemoveToolFromBowl();
                    }
                    else
                    {
                        StopItween();
                    }
                    break;
                case eMixingEvent.Mixing:
                    m_Bowl.BowlContentController.OnMixingAction(m_MixingTool.MixedRatio);

                    if(m_MixingTool.m_UseFading)
                    {
                        UpdateFadeAnchorOnTool();
                    }

                    if(m_MixingSFX != null && !AudioManager.Instance.IsSFXPlaying(m_MixingSFX))
                    {
                        AudioManager.Instance.PlaySFX(m_MixingSFX);
                    }

                    break;
                default:
                    if(m_MixingSFX != null && AudioManager.Instance.IsSFXPlaying(m_MixingSFX))
                    {
                        AudioManager.Instance.StopSFX(m_MixingSFX);
                    }
                    break;
            }
            // Every tool event, including the ones changed above, is passed on again to this
            // controller's own observers.
            NotifyObservers((eMixingEvent) args);
        }
    }


    /// <summary>
    /// Remove tool from the bowl
    /// </summary>
    public virtual void RemoveToolFromBowl()
    {
		if(m_MixingTool != null)
        {
            // The tool is unparented first so the move is not pulled along by the bowl or by a
            // volume it was parented to.
            m_MixingTool.transform.parent = null;

            Vector3 position = m_MixingTool.transform.position + m_MixingTool.m_MixingOffset;
            // Uses the scene's start anchor depth so the tool leaves at the same z layer it came
            // in on.
            position.z = m_SceneSetup.m_MixToolStartAnchor.position.z;
			
            StopItween();
            
            Hashtable moveParameters = new Hashtable();
            moveParameters.Add("position", position); 
            moveParameters.Add("easetype", iTween.EaseType.easeInOutQuad);
            moveParameters.Add("speed", m_ToolMovementVelocity);
            moveParameters.Add("oncomplete", "OnToolRemovedFromBowl");
            moveParameters.Add("oncompleteparams", m_MixingTool.gameObject);
            moveParameters.Add("oncompletetarget", gameObject);
            
            iTween.MoveTo(m_MixingTool.gameObject, moveParameters);
		}
	}
    
    /// <summary>
    /// Actually destroy the game object of the spoon and remove the reference here on the controller
    /// </summary>
    public virtual void UnloadMixingTool()
    {
        if(m_MixingTool != null)
        {
            // DestroyImmediate removes the tool now, not at the end of the frame, so nothing later
            // in this frame can reach it.
            DestroyImmediate(m_MixingTool.gameObject);
            m_MixingTool = null;
        }
    }

    /// <summary>
    /// Returns the destination position on the Mixing Tool in its fade anchor in he current mixture
    /// </summary>
    /// <returns>The mixing tool fade anchor destination in bowl.</returns>
    public virtual Vector3 GetMixingToolFadeAnchorDestinationInBowl(MixingTool mixingTool)
    {
        Volume highestVolume = m_Mixture.GetHighestContentVolumeBetweenLiquidAndMixedPowder();
		float ratio = m_Mixture.GetHighestRatioBetweenLiquidAndMixedPowder();
        
		float height = m_MixingTool.m_FadingStartAnchor.position.y - m_MixingTool.ToolBottomPosition().y;
		// Sinks the tool with the fill ratio; for example height 10, offset y 2 and ratio 0.5 give
		// 5 - 1 - 10 = -6 below the volume.
		Vector3 offset = new Vector3(mixingTool.m_MixingOffset.x, (height * ratio) - (mixingTool.m_MixingOffset.y * (1 - ratio)) - height, mixingTool.m_MixingOffset.z);

		return highestVolume.m_Volume.transform.position + offset;
    }

	public virtual Vector3 UpdateMixingToolFadeAnchor()
	{
		float ratio = m_Mixture.GetHighestRatioBetweenLiquidAndMixedPowder();
		// The anchor moves from the tool bottom at ratio 0 up to m_FadingStartAnchor at ratio 1.
		return new Vector3(m_MixingTool.ToolBottomPosition().x, Mathf.Lerp(m_MixingTool.ToolBottomPosition().y, m_MixingTool.m_FadingStartAnchor.position.y, ratio), m_MixingTool.ToolBottomPosition().z);
	}
	
    /// <summary>
    /// Init this controller by passing it the mixing tool.
    /// </summary>
    public virtual void Init(MixingTool mixingTool)
    {
		// Stores the start state that ResetMixture and Shake return to after an explosion;
		// m_Mixture must already be set by Awake.
		m_InitialBowlPosition = transform.position;
        m_InitialLiquidMixtureIsMixed = m_Mixture.m_LiquidVolume.IsMixedVolume;
        m_InitialPowderMixtureIsMixed = m_Mixture.m_PowderVolume.IsMixedVolume;
        m_InitialMixedPowderMixtureIsMixed = m_Mixture.m_MixedPowderVolume.IsMixedVolume;
        m_InitialLiquidMixtureRatio = m_Mixture.m_LiquidVolume.Ratio;
        m_InitialPowderMixtureRatio = m_Mixture.m_PowderVolume.Ratio;
        m_InitialMixedPowerMixtureRatio = m_Mixture.m_MixedPowderVolume.Ratio;
        m_InitialMixedPowderLocalScale = m_Mixture.m_MixedPowderVolume.m_Volume.transform.localScale;
        
        // Setup tool
        if(mixingTool != null)
        {
            m_MixingTool = mixingTool;

            // Only a true value is copied, so a false here leaves whatever the tool already has.
            if(m_ExplosionOnFail)
            {
                m_MixingTool.ExplosionOnFail = m_ExplosionOnFail;
            }

            m_MixingTool.RegisterObserver(this);
        }

    }

	/// <summary>
	/// Method called from outside to begin the process that leads the mixing tool to the top of the bowl.
	/// </summary>
	public virtual void MoveToolToBowl(MixingSceneSetup sceneSetup)
    {
        m_SceneSetup = sceneSetup;
        PositionToolToBowlTop();
    }
    
    /// <summary>
    /// Moves mixing tool fade anchor to destination in bowl
    /// </summary>
    protected void UpdateFadeAnchorOnTool()
    {
        if(m_SceneSetup.m_MixToolFadeAnchor != null) 
        {
			m_SceneSetup.m_MixToolFadeAnchor.position = UpdateMixingToolFadeAnchor();
        }
    }
    
    /// <summary>
    /// Returns the bigger fill ratio between the scalable plane and the disappearing fruit volumes in the highest mixture
    /// </summary>
    /// <returns>The volume ratio.</returns>
    protected float GetVolumeRatio()
    {
        Volume volume = m_Mixture.m_LiquidVolume;
        float ratio = volume.Ratio;
        
        if(volume.Ratio <= 0)
        {
            volume = m_Mixture.m_MixedPowderVolume; 
            if(volume != null && volume.Ratio > 0)
            {
                // Here the scale in x stands in for a fill ratio, not Ratio.
                ratio = volume.m_Volume.localScale.x;
            }
            else
            {
                ratio = 0;
            }
        }
        
        return ratio;
    }
    
    /// <summary>
    /// Stop the itweens of all our objects
    /// </summary>
    protected virtual void StopItween()
    {
        if(m_MixingTool != null)
        {
            iTween.Stop(m_MixingTool.gameObject);
        }
    }
    
    /// <summary>
    /// Position the tool on top of the bowl
    /// </summary>
    protected virtual void PositionToolToBowlTop()
    {
        // Raised by the tool's height extent so it stops above the mixture before it goes in.
        Vector3 position = m_Mixture.transform.position + m_MixingTool.m_MixingOffset + new Vector3(0, BakingUtils.GetHeightExtent(m_MixingTool.gameObject), 0);
        position.z = m_Bowl.m_AddIngredientAnchor.position.z;
        
        StopItween();
        
        Hashtable moveParameters = new Hashtable();
        moveParameters.Add("position", position); 
        moveParameters.Add("easetype", iTween.EaseType.easeInOutQuad);
        moveParameters.Add("speed", m_ToolMovementVelocity);
        moveParameters.Add("oncomplete", "OnToolPositionnedOverMixture");
        moveParameters.Add("oncompleteparams", m_MixingTool.gameObject);
        moveParameters.Add("oncompletetarget", gameObject);
        
        iTween.MoveTo(m_MixingTool.gameObject, moveParameters);
    }
    
    /// <summary>
    /// Callback called when tools has moved from the button and its position is exactly over the bowl
    /// </summary>
    /// <param name="toolObject">Tool object.</param>
    protected virtual void OnToolPositionnedOverMixture(GameObject toolObject)
    {
		// Get destination and next destination
		Vector3 destination = GetMixingToolDestinationInBowl(m_MixingTool);
        
        // Setup fade anchors
        if(m_MixingTool.m_UseFading && m_SceneSetup.m_MixToolFadeAnchor != null) 
        {
			m_SceneSetup.m_MixToolFadeAnchor.position = GetMixingToolFadeAnchorDestinationInBowl(m_MixingTool);
            m_MixingTool.AssetFadeAnchor = m_SceneSetup.m_MixToolFadeAnchor;   
        }
        
        // Marked as inside before the move in starts, so an exit during the move goes through
        // RemoveToolFromBowl.
        m_MixingTool.IsInsideBowl = true;  
        
        // Update the position of the object and go to next position
        StopItween();
      
        Hashtable moveParameters = new Hashtable();
        moveParameters.Add("position", destination); 
        moveParameters.Add("easetype", iTween.EaseType.easeInOutQuad);
        moveParameters.Add("speed", m_ToolMovementVelocity);
        moveParameters.Add("oncomplete", "OnToolPositionnedInMixture");
        moveParameters.Add("oncompleteparams", m_MixingTool.gameObject);
        moveParameters.Add("oncompletetarget", gameObject);
        
        iTween.MoveTo(m_MixingTool.gameObject, moveParameters);
        
        // Rotate the spoon
        if(!(m_MixingTool is AutomaticMixingTool))
        {
            Hashtable rotateParameters = new Hashtable();
            rotateParameters.Add("rotation", new Vector3(m_MixingTool.transform.localEulerAngles.x, m_MixingTool.transform.localEulerAngles.y, MIXING_TOOL_START_ANGLE)); 
            rotateParameters.Add("easetype", iTween.EaseType.easeInOutQuad);
            rotateParameters.Add("speed", TOOL_ROTATION_VELOCITY);
            
            iTween.RotateTo(m_MixingTool.gameObject, rotateParameters);
        }
    }
    
    /// <summary>
    /// Returns transform of spoons position over the mixture volume with the biggest filling contents between disappearing ingredients and emulsion volume
    /// With MixToolFadeAnchor just above the self scalable volume
    /// </summary>
    /// <returns>The mixing tool destination in bowl in axe y.</returns>
    protected virtual Vector3 GetMixingToolDestinationInBowl(MixingTool mixingTool)
    {        
        Volume plane = m_Mixture.GetHighestContentVolumeBetweenLiquidAndMixedPowder();
        
        if(plane != null)
        {
			return plane.m_Volume.transform.position + new Vector3(0, 0, m_MixingTool.m_MixingOffset.z);
        }
        else
        {
			return m_Mixture.transform.position + new Vector3(0, 0, m_MixingTool.m_MixingOffset.z);
        }
    }
    
    /// <summary>
    /// Callback after tool has been moved on top of themixture volume
    /// </summary>
    /// <param name="mixingToolObject">Mixing tool object.</param>
    protected virtual void OnToolPositionnedInMixture(GameObject mixingToolObject)
    {
        // Enabled only once the tool has arrived, so touches can't move it during the tween.
        m_MixingTool.EnableAppliance(true);
        InactivityManager.Instance.StartInactivityObject();

        Volume volume = m_Mixture.GetHighestContentVolumeBetweenLiquidAndMixedPowder(); // Higuest Volume
        m_MixingTool.ScalableMixture = m_Mixture;
        m_MixingTool.MixtureVolume = volume;
        // Parented to the volume so the tool follows it as it scales or moves.
        m_MixingTool.transform.parent = volume == null ? m_Mixture.transform : volume.transform;
    }
    
    /// <summary>
    /// Reports that the tool has been removed from bowl and can be deleted if is not markes as hidding
    /// </summary>
    /// <param name="toolObject">Tool object.</param>
    protected virtual void OnToolRemovedFromBowl(GameObject toolObject)
    {
        // MarkedAsHiding is read before the null check below, so a null tool throws here.
        if(!m_MixingTool.MarkedAsHiding)
        {
            NotifyObservers(eMixingEvent.MixingToolRemoved);
        }
        if(m_MixingTool != null)
        {
            m_MixingTool.IsInsideBowl = false;
        }
    }
	
    /// <summary>
    /// Colorize explosion animation prefab on instance according to unique mixture tint colour
    /// </summary>
    protected void OnPlayExplosionAnimation()
    {        
        BudgeAnimationCurveSprite[] sprites = m_ExplosionAnimation.GetComponentsInChildren<BudgeAnimationCurveSprite>();
        Color mixtureTint = m_Bowl.GetAverageTint();
        
        for(int i = 0; i < sprites.Length; i++) 
        {
            sprites[i].color = mixtureTint;
        }
    }

    /// <summary>
    /// Shake this instance to tell user mixture fails
    /// Mathf sin required
    /// </summary>
    protected void Shake()
    {
		Vector3 pos = transform.position;
		// Runs from 0 at the finish angle to 20 at the explosion threshold; for example, with the
		// defaults, 4680 degrees gives (1080 / 2160) * 20 = 10.
		float amplitudeModifier = (m_MixingTool.TotalAngle - m_MixingTool.DegreesAmountCompletion) / ((m_MixingTool.DegreesAmountCompletion + m_MixingTool.ExtraDegreesForExplosion) - m_MixingTool.DegreesAmountCompletion) * SHAKE_AMPLITUDE_MODIFIER;
		// The sine is taken of the total angle times 50, so the offset swings as the player keeps
		// stirring.
		pos.x = m_InitialBowlPosition.x + (Mathf.Sin(m_MixingTool.TotalAngle * SHAKE_SPEED_MODIFIER) * amplitudeModifier);
        transform.position = pos;
	}
	
	protected virtual void ResetMixture()
    {
        if(m_Mixture != null)
        {
            m_IsMixtureReset = true;
            m_Mixture.m_LiquidVolume.IsMixedVolume = m_InitialLiquidMixtureIsMixed;
            m_Mixture.m_PowderVolume.IsMixedVolume = m_InitialPowderMixtureIsMixed;
            m_Mixture.m_MixedPowderVolume.IsMixedVolume = m_InitialMixedPowderMixtureIsMixed;
            m_Mixture.m_LiquidVolume.Ratio = m_InitialLiquidMixtureRatio;
            m_Mixture.m_PowderVolume.Ratio = m_InitialPowderMixtureRatio;
            m_Mixture.m_MixedPowderVolume.Ratio = m_InitialMixedPowerMixtureRatio;
            m_Mixture.m_MixedPowderVolume.m_Volume.transform.localScale = m_InitialMixedPowderLocalScale;
            // Mix with ratio 0 redraws the restored volumes as unmixed.
            m_Mixture.Mix(0, 0, 0);
            UpdateFadeAnchorOnTool();
        }
		m_Bowl.BowlContentController.ResetSpecialIngredientsFromPreviousStep();
    }
    
    protected virtual void Reset()
    {
        NotifyObservers(eMixingEvent.Reset);
        
        transform.position = m_InitialBowlPosition;
        
        // The tool is sent back above the bowl and comes in again through the same callbacks as
        // the first entry.
        PositionToolToBowlTop();
        m_MixingTool.Reset();
        m_IsExploding = false;
        if(m_ExplosionAnimation != null)
        {
            m_ExplosionAnimation.gameObject.SetActive(false);
        }
        m_FlashAnimation.Play(null, null);
    }

}
