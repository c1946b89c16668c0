/*
 * Turns a drag of the tool around the mixture's center into mixing progress. Touch notifications
 * reach OnNotify and go to the began, moved and ended handlers. Each move measures the angle
 * change around the highest mixture volume, keeps the tool within that volume's radius, and adds
 * the absolute change to a running total. MixedRatio is that total over the completion angle;
 * passing the completion angle, or completion plus the extra explosion angle when ExplosionOnFail
 * is set, raises observer events. ScalableMixture must be set before MixtureVolume, because the
 * volume setter reads the mixture.
 */
using UnityEngine;

/// <summary>
/// Mixing tool.
/// </summary>
public class MixingTool : ApplianceTool
{
    /// <summary>
    /// Tilt reached when the tool sits a full mixing distance sideways from the center; the sign
    /// follows which side it is on.
    /// </summary>
    public const float MAX_TILTING_ANGLE = -20f;
    /// <summary>
    /// Subtracted from the volume size in OnMixing, after that size is raised to at least the next
    /// constant, so the reduced radius is at least 40: a size of 80 becomes 100, giving 100 - 60 =
    /// 40.
    /// </summary>
    protected const float MAX_MIXING_MOVEMENT_THRESHOLD = 60f;
    protected const float MIN_MIXING_MOVEMENT_THRESHOLD = 100f;
    
    public Vector3 m_MixingOffset = Vector3.zero;// defining an offset between the tool and the mixture before starting the mixing
    public float m_OffSetFromBorder;            //defining an offset from borders of the mixture after starting the mixing    
    public float m_AssetFadeDistance;
    
    public HintAnimation m_HintAnimation;
    public TouchableObject m_TouchableObject;
    public BudgeSprite m_ToolSprite;
    public Transform m_FadingStartAnchor;
    public AudioClip m_MixingStartSFX;
    public AudioClip m_MixingMoveSFX;
    public bool m_UseFading = true;

    protected bool m_MixOnMovement = true;
    protected bool m_Tilt = true;


    protected Shader m_MixtureShaderClipping;
    protected ScalableMixture m_Mixture;
    protected Volume m_MixtureVolume;
    protected bool m_ExplosionOnFail = false; // will there be an explosion that ends the mixing?

    protected bool m_IsExploding = false;
    protected float m_TotalAngle;
    protected float m_DegreesAmountCompletion; // The amount of degrees that the tool needs to turn to complete the mixing //after this amount the mixing is finished
    protected float m_ExtraDegreesForExplosion; // The explosion ends the mixing with a fail



    protected Transform m_AssetFadeAnchor; //should reflect on the change of the mixture fill ratio
    protected float m_LastAngle;
    /// <summary>
    /// Radius the tool is held within; the MixtureVolume setter sets it to the raw volume size, and
    /// OnMixing replaces it with the reduced value.
    /// </summary>
    protected float m_MaxMixingDistance;
    protected bool m_IsInsideBowl;



    //accessors
    public float MixedRatio
    {
        // With the default 3600, a total of 1800 gives 0.5; totals past completion, on the way to
        // an explosion, still read 1.
        get { return Mathf.Clamp01(m_TotalAngle / m_DegreesAmountCompletion); }
    }
    
    public float DegreesAmountCompletion
    {
        get { return m_DegreesAmountCompletion; }
        set { m_DegreesAmountCompletion = value; }
    }

    public float TotalAngle
    {
        get { return m_TotalAngle; }
    }

    public float ExtraDegreesForExplosion
    {
        get { return m_ExtraDegreesForExplosion; }
    }

    public ScalableMixture ScalableMixture
    {
        set { m_Mixture = value; }
        get { return m_Mixture; }
    }

	public Volume MixtureVolume 
    {
		set 
        {
			m_MixtureVolume = value;
            if(m_MixtureVolume != null)
            {
                // A null volume leaves the previous distance in place.
                m_MaxMixingDistance = m_Mixture.GetHighestVolumeSize();
            }
		}
	}
	
	public Transform AssetFadeAnchor 
    {
		set { m_AssetFadeAnchor = value; }
	}

    public bool IsInsideBowl
    {
        get { return m_IsInsideBowl; }
        set { m_IsInsideBowl = value; }
    }

    public bool ExplosionOnFail
    {
        get { return m_ExplosionOnFail; }
        set { m_ExplosionOnFail = value; }
    }
    
    protected virtual void Awake() 
    {
        // Touch input stays off until EnableAppliance(true) turns it on.
        m_TouchableObject.IsActive = false;
        m_MixtureShaderClipping = Shader.Find("Budge Studios/Generic Clip Height Fade"); 
        // Defaults are 3600 degrees, ten full turns, to finish and 2160, six more turns, before an
        // explosion; configuration values override both.
        m_DegreesAmountCompletion = ConfigurationManager.Instance.GetFloatValue("MixingCompletionAngle", 3600.0f);
        m_ExtraDegreesForExplosion = ConfigurationManager.Instance.GetFloatValue("ManualMixingExtraAngleForExplosion", 6 * 360);
    }
    
    protected virtual void LateUpdate()
    {
        if(PauseManager.Instance.IsPaused)
        {
            return;
        }

        // Fading is applied only once a fade anchor has been assigned.
        if(m_AssetFadeAnchor != null) 
        {
            ApplyShader();
        }
    }
    
    protected override void OnDestroy() 
    {
        base.OnDestroy();

        m_TouchableObject = null;
        m_AssetFadeAnchor = null;
        m_MixtureShaderClipping = null;
        m_Mixture = null;
        m_MixtureVolume = null;
        m_HintAnimation = null;
    }
    
    /// <summary>
    /// Called when we change tools or when the user selects our tool for use
    /// </summary>
    /// <param name="subject">Subject.</param>
    /// <param name="args">Arguments.</param>
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);
        // Other subjects or argument types are passed to the base only.
        if (subject is TouchableObject && args is TouchableComponent.TouchableComponentState)
        {
            switch ((TouchableComponent.TouchableComponentState)args)
            {
                case TouchableComponent.TouchableComponentState.TouchBegan:
                    OnToolTouchBegan();
                    break;
                case TouchableComponent.TouchableComponentState.TouchMoved:
                    OnToolTouchMoved();
                    break;
                case TouchableComponent.TouchableComponentState.TouchEnded:
                    OnToolTouchEnded();
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the bottom of the tool, this is so mother tool can movet to bottom of the applicance
    /// </summary>
    /// <returns>The bottom position.</returns>
	public virtual Vector3 ToolBottomPosition()
    {
        // Bottom center of the sprite's world bounds: center x and z with the lowest y.
        return new Vector3(m_ToolSprite.renderer.bounds.center.x, m_ToolSprite.renderer.bounds.min.y, m_ToolSprite.renderer.bounds.center.z);
    }

    /// <summary>
    /// EnableAppliance is called by motherTool when tool is ready in appliance for use
    /// </summary>
    /// <param name="enabled">If set to <c>true</c> enabled.</param>
    public override void EnableAppliance(bool enabled)
    {
		base.EnableAppliance(enabled);                                      
		m_TouchableObject.IsActive = enabled;
		if (enabled)
		{
			if (m_HintAnimation != null)
			{
				m_HintAnimation.StartAnimation();
			}
		}
    }

    public override void OnStepChange()
    {
        TouchManager.Instance.CancelAllTouches();
        NotifyObservers(MixingToolController.eMixingEvent.MixingExit);
    }

    public override bool IsReadyToExit()
    {
        return !IsInsideBowl; // Should always exit if the game moves to the next step
    }

    public override void Reset()
    {
        base.Reset();
        // Clearing the total sets MixedRatio back to 0 and lets the explosion trigger again.
        m_TotalAngle = 0;
        m_IsExploding = false;
    }
    
    protected virtual void OnToolTouchBegan()
    {
        if(m_HintAnimation != null)
        {
            m_HintAnimation.StopAnimation();
        }

		// Stores the starting angle so the first move's delta covers only motion since the touch
		// began.
		m_LastAngle = GetAngle(m_TouchableObject.transform.position);
        if(!AudioManager.Instance.IsSFXPlaying(m_MixingStartSFX))
        {
            AudioManager.Instance.PlaySFX(m_MixingStartSFX);
        }        
        NotifyObservers(MixingToolController.eMixingEvent.MixingBegan);
    }
    
    protected virtual void OnToolTouchMoved()
    {
        float angle = GetAngle(m_TouchableObject.transform.position);
        // DeltaAngle wraps to the range -180 to 180, so going from 170 to -170 counts as 20
        // degrees, not -340.
        float deltaAngle = Mathf.DeltaAngle(m_LastAngle, angle);

        // let's lock the tool on the mixture volume boundaries, cheesy arc calculations following:
        float rayon = Mathf.Deg2Rad * angle;
        // Unit vector at the current angle, used to put the tool back on the allowed circle.
        Vector3 direction = new Vector3(Mathf.Cos(rayon), Mathf.Sin(rayon), 0);
            
        // Every move queries the highest volume again, and the setter resets the distance to the
        // raw volume size, so the clamp below always uses the raw size, not the reduced one from
        // OnMixing.
        MixtureVolume = m_Mixture.GetHighestContentVolumeBetweenLiquidAndMixedPowder();
		// The center takes this object's z, so the distance is measured mostly in the XY plane.
		Vector3 mixtureCenter = new Vector3(m_MixtureVolume.m_Volume.position.x, m_MixtureVolume.m_Volume.position.y, transform.position.z);

		float distanceToolToCenter = Vector3.Distance(mixtureCenter, m_TouchableObject.transform.position);

		// With a raw size of 150 and a border offset of 20, a tool 200 away is moved back to 130
		// along its direction.
		if(distanceToolToCenter > m_MaxMixingDistance - m_OffSetFromBorder) //When I use the distance I can take in count the radius of the tool
		{
			m_TouchableObject.transform.position = mixtureCenter + direction * (m_MaxMixingDistance - m_OffSetFromBorder);
		}
        

        // The move sound starts only when the angle actually changed.
        if(!m_LastAngle.Equals(angle) && !AudioManager.Instance.IsSFXPlaying(m_MixingMoveSFX))
        {
            AudioManager.Instance.PlaySFX(m_MixingMoveSFX);
        }
        m_LastAngle = angle;
        
        if(m_MixOnMovement)
        {
            OnMixing(deltaAngle, m_TouchableObject.DeltaTime);
        }
        
        NotifyObservers(MixingToolController.eMixingEvent.Mixing);
    }
    
    protected virtual void OnToolTouchEnded()
    {
        // An unfinished mix restarts the hint; a finished one turns touch input off.
        if(MixedRatio < 1f)
        {
            if(m_HintAnimation != null)
            {
                m_HintAnimation.StartAnimation();
            }
        }
        else
        {
            m_TouchableObject.IsActive = false;
        }
        if(AudioManager.Instance.IsSFXPlaying(m_MixingStartSFX))
        {
            AudioManager.Instance.StopSFX(m_MixingStartSFX);
        }
        if(AudioManager.Instance.IsSFXPlaying(m_MixingMoveSFX))
        {
            AudioManager.Instance.StopSFX(m_MixingMoveSFX);
        }
        
        // No MixingEnd is sent during an explosion.
        if(!m_IsExploding)
        {
            NotifyObservers(MixingToolController.eMixingEvent.MixingEnd);
        }
    }

    protected virtual float GetAngle(Vector3 toolPosition)
    {
        Vector3 direction = GetDirection(toolPosition);

        // Gives degrees in the range -180 to 180; with no volume the direction is zero and the
        // angle is 0.
        return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
    }

    protected virtual Vector3 GetDirection(Vector3 toolPosition)
    {
		if (m_MixtureVolume == null) 
        {
			return Vector3.zero;
		} 
		else 
        {
            return (toolPosition - m_MixtureVolume.m_Volume.position).normalized;
        }   
    }
    
    protected virtual void ApplyShader()
    {
		// Nothing changes if the clipping shader was not found in Awake or fading is off.
		if(m_MixtureShaderClipping != null && m_UseFading)
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach(Renderer renderer in renderers)
			{
				if (renderer.material != null)
				{
					renderer.material.shader = m_MixtureShaderClipping;
					// The clip range goes from the fade anchor's height up to the top of each
					// renderer's bounds.
					renderer.material.SetFloat("_PositionMin", m_AssetFadeAnchor.position.y);
					renderer.material.SetFloat("_PositionMax", renderer.bounds.max.y);
					renderer.material.SetFloat("_FadeDistance", m_AssetFadeDistance);
				}
			}
		}
    }
    
    protected virtual void AddTotalAngle(float angle)
    {
        // Negative angles add nothing, since Clamp(x, 0, x) returns 0 when x is below 0; OnMixing
        // already passes the absolute value.
        m_TotalAngle += Mathf.Clamp(angle, 0, angle);

        // The explosion check comes first. With the defaults, totals of 5760 or more explode once,
        // guarded by m_IsExploding. Totals from 3600 up to 5760, or any total of at least 3600
        // without ExplosionOnFail, send MixingFinished on every call.
        if(m_ExplosionOnFail && m_TotalAngle >= m_DegreesAmountCompletion + m_ExtraDegreesForExplosion)
        {
            if(!m_IsExploding)
            {
                m_IsExploding = true;
                NotifyObservers(MixingToolController.eMixingEvent.MixingExplosion);
                TouchManager.Instance.CancelAllTouches();
                m_TouchableObject.IsActive = false;
            }
        }
        else if(m_TotalAngle >= m_DegreesAmountCompletion)
        {
            NotifyObservers(MixingToolController.eMixingEvent.MixingFinished);
        }
    }
    
    protected virtual void OnMixing(float deltaAngle, float deltaTime)
    {
        // Velocity keeps its sign, while the total uses the absolute delta, so turning either way
        // counts toward completion.
        float angleVelocity = deltaAngle / deltaTime;
        AddTotalAngle(Mathf.Abs(deltaAngle));

        m_Mixture.Mix(angleVelocity, deltaAngle, MixedRatio);

		float volumeSize = m_Mixture.GetHighestVolumeSize();
		if(volumeSize < MIN_MIXING_MOVEMENT_THRESHOLD)
		{
			volumeSize = MIN_MIXING_MOVEMENT_THRESHOLD;
		}
		m_MaxMixingDistance = Mathf.Clamp(volumeSize - MAX_MIXING_MOVEMENT_THRESHOLD, 0, volumeSize);

		if(m_MaxMixingDistance > 0 && m_Tilt)
		{
			// Horizontal offset from the center as a fraction of the radius. With a radius of 40
			// and the tool 20 left of center, the ratio is 0.5, Lerp gives -10 and the tilt is
			// -10. At 20 right of center the ratio is -0.5 and the tilt is 10. Ratios beyond 1
			// stop at -20 because Lerp clamps.
			float offsetRatio = (m_MixtureVolume.m_Volume.position.x - m_TouchableObject.transform.position.x) / m_MaxMixingDistance;
			float newAngle = Mathf.Lerp(0, MAX_TILTING_ANGLE, Mathf.Abs(offsetRatio)) * (offsetRatio < 0 ? -1 : 1);
            m_TouchableObject.transform.localEulerAngles = new Vector3(m_TouchableObject.transform.localEulerAngles.x, m_TouchableObject.transform.localEulerAngles.y, newAngle);
		}
    }
}
