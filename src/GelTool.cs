/*
 * The gel applicator tool. While touched, it fades its sprite down toward a floor alpha and plays
 * a start/loop/end looping sound under the key "GelToolSFX". On release it fades back up. It can
 * also glide to a point with a named iTween tween, which any new touch cancels. Update performs
 * the fading on each unpaused frame, based on m_IsFading, which the touch handlers set.
 */
using UnityEngine;
using System.Collections;

public class GelTool : RevealingTool
{
	// const
	protected const float TRANSPARENT_ALPHA_RATIO = 0.25f;
	/// <summary>
	/// Speed of the iTween glide in units per second; for example, 250 units takes about 0.5 s.
	/// </summary>
	protected const float REVEALING_TOOL_MOVEMENT_VELOCITY = 500f;
	/// <summary>
	/// The tween is named so the touch handlers can find and stop the glide.
	/// </summary>
	protected const string ITWEEN_TOOL_MOVEMENT_NAME = "iTweenToolMovement";
	
	public BudgeSprite m_ToolSprite = null;
	public AudioClip m_GelLoopSFXStart = null;
	public AudioClip m_GelLoopSFXLoop = null;
	public AudioClip m_GelLoopSFXEnd = null;
	protected bool m_IsFading = false;
	/// <summary>
	/// Alpha change per second. Going from 1 down to 0.25 takes about 0.25 s.
	/// </summary>
	protected float m_FadingSpeed = 3f;

	//============================================================
	// Overrides
	//============================================================
	protected virtual void Update()
	{
		if (PauseManager.Instance.IsPaused)
		{
			return;
		}

		if (m_ToolSprite != null)
		{
			Color currentColor = m_ToolSprite.renderer.material.color;
			if (m_IsFading)
			{
				// The check happens before the subtraction, so alpha can end up to one frame's
				// step below 0.25, or above 1 on the way up.
				if (currentColor.a > TRANSPARENT_ALPHA_RATIO)
				{
					m_ToolSprite.renderer.material.color = new Color(currentColor.r, currentColor.g, currentColor.b, currentColor.a -= m_FadingSpeed * Time.deltaTime);
				}
			}
			else
			{
				if (currentColor.a < 1f)
				{
					m_ToolSprite.renderer.material.color = new Color(currentColor.r, currentColor.g, currentColor.b, currentColor.a += m_FadingSpeed * Time.deltaTime);
				}
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// IsInstanceNull is checked first so that destroying the tool does nothing to sound when
		// no AudioManager exists.
		if (!AudioManager.IsInstanceNull && AudioManager.Instance.IsLoopingSFXPlaying("GelToolSFX"))
		{
			AudioManager.Instance.StopLoopingSFX("GelToolSFX");
		}
	}

	//============================================================
	// Virtual Methods
	//============================================================
	public virtual void MoveApplianceToItemAnchor(Vector3 position)
	{
		Hashtable parameters = new Hashtable();
		parameters.Add("name", ITWEEN_TOOL_MOVEMENT_NAME);
		parameters.Add("position", position);
		parameters.Add("easetype", iTween.EaseType.easeInOutQuad);
		parameters.Add("speed", REVEALING_TOOL_MOVEMENT_VELOCITY);
		// Method name that iTween calls by message when the glide ends.
		parameters.Add("oncomplete", "OnRevealingToolMovementCompleted");

		iTween.MoveTo(m_ToolVisual.gameObject, parameters);
	}

	//============================================================
	// Fading handling
	//============================================================
	public override bool OnTouchBegan(TouchEvent evt)
	{
        m_IsFading = true;

		if (iTween.tweens.Contains(ITWEEN_TOOL_MOVEMENT_NAME))
		{
			iTween.StopByName(ITWEEN_TOOL_MOVEMENT_NAME);
		}

		AudioManager.Instance.PlayLoopingSFX("GelToolSFX", m_GelLoopSFXStart, m_GelLoopSFXLoop, m_GelLoopSFXEnd, AudioManager.Instance.SFXVolume);
		// Returns the base result, so RevealingTool decides whether the touch is taken.
		return base.OnTouchBegan(evt);
	}

	public override void OnTouchMoved(TouchEvent evt)
	{
		m_IsFading = true;

		if (iTween.tweens.Contains(ITWEEN_TOOL_MOVEMENT_NAME))
		{
			iTween.StopByName(ITWEEN_TOOL_MOVEMENT_NAME);
		}

		// Does not call the base; it only updates the tool position.
		SetToolPosition(evt);
	}

	public override void OnTouchEnded(TouchEvent evt)
	{
		AudioManager.Instance.StopLoopingSFX("GelToolSFX");

        m_IsFading = false;

		// Does not call the base; after a touch it starts the shake inactivity animation.
		EnableInactivityAnimation(InactivityObject.InactivityAnimation.SHAKE_ANIMATION);
	}
}
