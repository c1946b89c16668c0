/*
 * Plays a looping whisk sound while the tool moves by at least 5 units between touch-moved
 * callbacks, and stops it on smaller moves or when the touch ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class WhiskMixingTool : MixingTool {

	protected const string SFX_MOVE 		= "SFX_MOVE";

	public List<AudioClip> m_MixingSFX		= new List<AudioClip>();
	
	/// <summary>
	/// Compared against the distance since the previous move event, not against speed per second,
	/// so it depends on how often events arrive.
	/// </summary>
	protected float m_OffsettedDistance		= 5.0f;
	
	protected Vector3 m_LastTouchPosition	= Vector3.zero;

	protected override void OnDestroy () {
		if ( m_MixingSFX != null ) {
			m_MixingSFX.Clear();
			
			m_MixingSFX 				= null;
		}
	}
	
	protected override void OnToolTouchBegan () {
		base.OnToolTouchBegan();
		
		// Sets the baseline so the first move event measures from where the touch began.
		m_LastTouchPosition = m_TouchableObject.transform.position;
	}
	
	protected override void OnToolTouchMoved () {
		base.OnToolTouchMoved();
		
		float distanceMoved 	= Vector3.Distance(m_TouchableObject.transform.position, m_LastTouchPosition);

		// Stop SFX if movement place is too small
		if ( Mathf.Abs(distanceMoved) < m_OffsettedDistance ) {
			if ( AudioManager.Instance.IsLoopingSFXPlaying(SFX_MOVE) == true ) {
				AudioManager.Instance.StopLoopingSFX(SFX_MOVE, false);
			}
		} else { // else play SFX if it has not been played already
			if ( (AudioManager.Instance.IsLoopingSFXPlaying(SFX_MOVE) == false) && (m_MixingSFX != null) && (m_MixingSFX.Count > 0) ) {
				// Only the first clip in m_MixingSFX is ever played; an empty or null list means
				// silence.
				AudioManager.Instance.PlayLoopingSFX(SFX_MOVE, m_MixingSFX[0], 1.0f, true);
			}
		}
		
		m_LastTouchPosition		= m_TouchableObject.transform.position;
	}
	
	protected override void OnToolTouchEnded () {
		base.OnToolTouchEnded();
		
		if ( AudioManager.Instance.IsLoopingSFXPlaying(SFX_MOVE) == true ) {
			AudioManager.Instance.StopLoopingSFX(SFX_MOVE, false);
		}
	}
}
