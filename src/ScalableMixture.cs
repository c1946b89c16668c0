using UnityEngine;

/// <summary>
/// Bowl content made of volumes that scale with the bowl's fill: a liquid, a powder and the mixed
/// powder that stirring makes of them. Stirring turns a vortex (its speed smoothed by a low pass
/// filter) tinted with the mix colour, melts what was not melted and mixes the egg in.
/// </summary>
public class ScalableMixture : BowlContent
{
	#region Members
	/// <summary>
	/// Filtered speeds up to this show no vortex; VORTEX_SPEED_RANGE more show it fully.
	/// </summary>
	protected const float VORTEX_MIN_SPEED = 40.0f;
	protected const float VORTEX_SPEED_RANGE = 160.0f;
	protected const float LOW_PASS_FILTER_FACTOR = 0.25f;
	/// <summary>
	/// Filtered speeds below this count as stopped once the mixing slows down.
	/// </summary>
	protected const float STOPPED_SPEED = 1.0f;

	public Volume m_LiquidVolume;
	public Volume m_PowderVolume;
	public Volume m_MixedPowderVolume;
	/// <summary>
	/// The egg yolk layer, shown while an egg is in the bowl and not mixed yet.
	/// </summary>
	public MixtureLayer m_EggLayer;

	[SerializeField] protected MixtureLayer m_LiquidVortex;
	[SerializeField] protected float m_LowPassFilterFactor = LOW_PASS_FILTER_FACTOR;

	protected Color m_MixColor = Color.white;
	protected float m_LowPassValue = 0f;
	protected float m_TargetVelocity = 0f;
	protected bool m_VortexEnabled = false;
	protected float m_VortexOpacity = 0f;
	protected float m_MixedRatio = 0f;
	protected bool m_EggLayerEnabled = false;
	protected bool m_ContainsMeltingIngredientUnmelt = false;
	protected bool m_IsStoppingSlowly = false;
	#endregion

	#region Accessors
	public bool ContainsMeltingIngredientUnmelt
	{
		set { m_ContainsMeltingIngredientUnmelt = value; }
	}

	public bool EggLayerEnabled
	{
		set
		{
			m_EggLayerEnabled = value;
			UpdateEggLayer();
		}
	}

	/// <summary>
	/// The opacity of the liquid vortex, times the mix colour's alpha.
	/// </summary>
	public virtual float VortexOpacity
	{
		get { return m_VortexOpacity; }
		set
		{
			m_VortexOpacity = Mathf.Clamp01(value);
			TintVortex();
		}
	}

	protected Color MixColor
	{
		get { return m_MixColor; }
		set
		{
			m_MixColor = value;
			TintVortex();
		}
	}
	#endregion

	#region MonoBehaviour
	protected virtual void Update()
	{
		if (PauseManager.Instance.IsPaused)
		{
			return;
		}

		m_LowPassValue = Mathf.Lerp(m_LowPassValue, m_TargetVelocity, Time.deltaTime / m_LowPassFilterFactor);
		RotateBy(m_LowPassValue * Time.deltaTime);

		if (m_IsStoppingSlowly && Mathf.Abs(m_LowPassValue) < STOPPED_SPEED)
		{
			m_IsStoppingSlowly = false;
			m_VortexEnabled = false;
		}

		if (m_VortexEnabled)
		{
			VortexOpacity = Mathf.Clamp01((Mathf.Abs(m_LowPassValue) - VORTEX_MIN_SPEED) / VORTEX_SPEED_RANGE);
		}
		else if (VortexOpacity != 0f)
		{
			VortexOpacity = 0f;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_LiquidVolume = null;
		m_PowderVolume = null;
		m_MixedPowderVolume = null;
		m_EggLayer = null;
		m_LiquidVortex = null;
	}
	#endregion

	#region BowlContent
	public override void Reset()
	{
		base.Reset();

		m_MixedRatio = 0f;
		m_LowPassValue = 0f;
		m_TargetVelocity = 0f;
		m_VortexEnabled = false;
		m_IsStoppingSlowly = false;
		VortexOpacity = 0f;

		foreach (Volume volume in new Volume[] { m_LiquidVolume, m_PowderVolume, m_MixedPowderVolume })
		{
			if (volume != null)
			{
				volume.IsMixedVolume = false;
			}
		}
		if (m_MixedPowderVolume != null)
		{
			m_MixedPowderVolume.Ratio = 0f;
		}
		UpdateEggLayer();
	}

	/// <summary>
	/// The liquid volume follows the liquid fill, the powder volume the solid fill, and the mix is
	/// tinted with the bowl's average colour.
	/// </summary>
	public override void UpdateContentAverageTint(float liquidRatio, float solidRatio, Color averageTint)
	{
		MixColor = averageTint;
		SetLiquidVolumeRatio(liquidRatio);

		if (m_PowderVolume != null)
		{
			m_PowderVolume.Ratio = solidRatio;
		}

		UpdateMixedPowder();
	}
	#endregion

	#region Mixing
	/// <summary>
	/// One stir: the vortex turns toward the speed (degrees per second), a melting ingredient melts
	/// with the mixed ratio and the powder becomes mixed powder in that share.
	/// </summary>
	public void Mix(float speed, float deltaAngle, float mixedRatio)
	{
		m_TargetVelocity = speed;
		m_VortexEnabled = true;
		m_IsStoppingSlowly = false;
		m_MixedRatio = Mathf.Clamp01(mixedRatio);

		if (m_ContainsMeltingIngredientUnmelt)
		{
			UpdateMixingRatioForMeltingIngredient(deltaAngle, m_MixedRatio);
		}

		UpdateMixedPowder();
		UpdateEggLayer();
	}

	/// <summary>
	/// Lets the vortex slow down to a stop through the low pass filter.
	/// </summary>
	public void StopMixingSlowly()
	{
		m_TargetVelocity = 0f;
		m_IsStoppingSlowly = true;
	}

	/// <summary>
	/// The volume the mixing tool turns in: the liquid, unless the mixed powder is higher.
	/// </summary>
	public Volume GetHighestContentVolumeBetweenLiquidAndMixedPowder()
	{
		if (m_MixedPowderVolume != null && (m_LiquidVolume == null || m_MixedPowderVolume.Ratio > m_LiquidVolume.Ratio))
		{
			return m_MixedPowderVolume;
		}
		return m_LiquidVolume;
	}

	public float GetHighestRatioBetweenLiquidAndMixedPowder()
	{
		Volume volume = GetHighestContentVolumeBetweenLiquidAndMixedPowder();
		return volume != null ? volume.Ratio : 0f;
	}

	/// <summary>
	/// Half the width of the highest volume as shown, in world units: how far from its centre the
	/// tool may turn.
	/// </summary>
	public float GetHighestVolumeSize()
	{
		Volume volume = GetHighestContentVolumeBetweenLiquidAndMixedPowder();
		if (volume == null || volume.m_Volume == null)
		{
			return 0f;
		}

		Renderer volumeRenderer = volume.m_Volume.GetComponent<Renderer>();
		return volumeRenderer != null ? volumeRenderer.bounds.extents.x : Mathf.Abs(volume.m_Volume.lossyScale.x) * 0.5f;
	}

	/// <summary>
	/// A melting ingredient melts into the liquid, which rises with the mixed ratio (never falls).
	/// </summary>
	protected virtual void UpdateMixingRatioForMeltingIngredient(float deltaAngle, float ratio)
	{
		if (m_LiquidVolume != null && ratio > m_LiquidVolume.Ratio)
		{
			SetLiquidVolumeRatio(ratio);
		}
	}

	protected virtual void SetLiquidVolumeRatio(float ratio)
	{
		if (m_LiquidVolume != null)
		{
			m_LiquidVolume.Ratio = ratio;
		}
	}

	/// <summary>
	/// Turns the vortex by the angle, mirrored to follow the stirring direction.
	/// </summary>
	protected virtual void RotateBy(float angle)
	{
		if (m_LiquidVortex != null)
		{
			m_LiquidVortex.transform.localScale = new Vector3(angle >= 0.0f ? 1.0f : -1.0f, 1.0f, 1.0f);
			m_LiquidVortex.transform.localEulerAngles += new Vector3(0.0f, 0.0f, angle * m_LiquidVortex.m_RotationScale);
		}
	}

	/// <summary>
	/// The mixed powder holds the share of the powder stirred in so far; a full mix marks the
	/// volumes as mixed.
	/// </summary>
	protected void UpdateMixedPowder()
	{
		if (m_MixedPowderVolume != null && m_PowderVolume != null)
		{
			m_MixedPowderVolume.Ratio = m_PowderVolume.Ratio * m_MixedRatio;
		}

		if (m_MixedRatio >= 1f)
		{
			foreach (Volume volume in new Volume[] { m_LiquidVolume, m_PowderVolume, m_MixedPowderVolume })
			{
				if (volume != null)
				{
					volume.IsMixedVolume = true;
				}
			}
		}
	}

	protected void UpdateEggLayer()
	{
		if (m_EggLayer != null)
		{
			m_EggLayer.gameObject.SetActive(m_EggLayerEnabled && m_MixedRatio < 1f);
		}
	}

	private void TintVortex()
	{
		if (m_LiquidVortex != null)
		{
			Color tint = m_MixColor;
			tint.a = m_VortexOpacity * m_MixColor.a;
			m_LiquidVortex.Tint = tint;
		}
	}
	#endregion
}
