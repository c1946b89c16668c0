using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//! \class SlicingSequence
//! \brief "sequencer" for slicing srction
public class SlicingSequence : SubjectObserver {

	public enum eSlicingEvent {
		SEQUENCE_FINISHED,
		SECTION_FINISHED
	}

	#region Protected Constants

	protected const float APPEND_KNIFE_TO_SLICER_DURATION = 0.2f;
	#endregion

	#region Public Attributes

	public List<SliceSection> 		m_SliceSections = new List<SliceSection>();		//! Slice section list	
	public float m_HorizontalAngle = 270f;													//! Angle for the objects being sliced
	public float m_VerticalAngle = 180f;													//! Angle for the objects being sliced
	public Vector3 m_PositionOffset = Vector3.zero;										//! Offset, used to adjust display
	#endregion
	
	#region Protected Attributes

	protected int m_CurrentIndex;												//! Current index currently being run
	protected CuttingTool m_CuttingTool;										//! Cutting tool used in the slicing section
	protected Transform m_CurrentTip;											//! Current tip, helper variable
	#endregion

	#region Properties

	public SliceSection CurrentSliceSection { get { return m_SliceSections[m_CurrentIndex]; } }

	/// <summary>
	/// At index 0 this returns the first section rather than a previous one.
	/// </summary>
	public SliceSection PreviousSliceSection { get { return m_SliceSections[(m_CurrentIndex > 0) ? m_CurrentIndex - 1 : 0]; } }

	/// <summary>
	/// True once the index has passed the last section; CurrentSliceSection would then be out of
	/// range.
	/// </summary>
	public bool IsSequenceDone { get { return m_CurrentIndex >= m_SliceSections.Count; } }
	
	#endregion

	#region Public Methods

	protected override void OnDestroy() {
		base.OnDestroy();
		
		if (m_SliceSections != null) {
			m_SliceSections.Clear();
			m_SliceSections = null;
		}
		
		m_CuttingTool = null;
		
		m_CurrentTip = null;
	}

	public virtual void Reset() {

		for (int i = 0; i < m_SliceSections.Count; ++i) {
			// Only the first section starts enabled, so only its hint shows.
			m_SliceSections[i].IsEnabled = (i == 0) ? true : false; // enable the first one right away -> the slicing recipe is done
			m_SliceSections[i].Reset();
		}
		
		m_CurrentIndex = 0;
		m_CurrentTip = null;
		// The tool is cleared here; SetTool must be called again to begin slicing.
		m_CuttingTool = null;
	}

	public void Disable() {
		for (int i = 0; i < m_SliceSections.Count; ++i) {
			m_SliceSections[i].IsEnabled = false;
		}
	}

	public virtual void SetTool(CuttingTool cuttingTool) {
		
		m_CuttingTool = cuttingTool;
		
		AppendToolToSliceSection();
	}

	#endregion

	#region Protected Methods

	//! Helper method, appends the tool to the slice sections
	protected virtual void AppendToolToSliceSection() {
		AppendToolToSliceSection(CurrentSliceSection, Vector3.zero, "OnAppendToolToSliceSectionCompleted");
	}

	//! Appends the tool to the slice section so that it's in between [A]-                 [B]
	//!																   |              /
	//!                                                                 |       /<-this part
	//!																   |    /
	//!                                                               ([TOOL])
	//! It's imporant to consider the agle of [TOOL] to ensure, it's properly alligned to the target sections
	//! @param sliceSection - Slice Section object where the tool will attempt to move aligning with its start tip object
	//! @param positionOffset - Offset
	//! @param completedCallback - Animation callback name
	//! @param updatedCallback - Animation callback name that will fire every time the animaion updated
	//! @param repositionAtTheEnd - Flag determining if the tool should repsition after animation is done
	protected virtual void AppendToolToSliceSection(SliceSection sliceSection, Vector3 positionOffset, string completedCallback, string updatedCallback = null, bool repositionAtTheEnd = true) {
		if (m_CuttingTool != null) {
			m_CurrentTip = sliceSection.m_StartTip;
			// The tip position at the section's depth; replaced by the tool's own depth when
			// repositionAtTheEnd is true.
			Vector3 position = new Vector3(m_CurrentTip.position.x, m_CurrentTip.position.y, CurrentSliceSection.m_DepthTransform.position.z) + positionOffset;
			
			if (repositionAtTheEnd) {
				position = new Vector3(m_CurrentTip.position.x, m_CurrentTip.position.y, m_CuttingTool.transform.position.z) + positionOffset;
			}
			
			Vector3 angles = (sliceSection.IsHorizontal) ? new Vector3(0, 0, m_HorizontalAngle) : new Vector3(0, 0, m_VerticalAngle);
			
			Hashtable hash = new Hashtable();
			hash.Add("position", position);
			hash.Add("easetype", iTween.EaseType.easeInOutQuad);
			hash.Add("time", APPEND_KNIFE_TO_SLICER_DURATION);
			hash.Add("oncomplete", completedCallback);
			// The tool object is passed to the completion callback as its parameter.
			hash.Add("oncompleteparams", m_CuttingTool.gameObject);
			hash.Add("oncompletetarget", gameObject);
			
			if (!string.IsNullOrEmpty(updatedCallback)) {
				hash.Add("onupdate", updatedCallback);
				hash.Add("onupdateparams", m_CuttingTool.gameObject);
				hash.Add("onupdatetarget", gameObject);
			}
			
			iTween.MoveTo(m_CuttingTool.gameObject, hash);
			
			hash.Clear();
			hash.Add("rotation", angles);
			hash.Add("easetype", iTween.EaseType.easeInOutQuad);
			hash.Add("time", APPEND_KNIFE_TO_SLICER_DURATION);
			
			iTween.RotateTo(m_CuttingTool.gameObject, hash);
		}
	}
	
	protected virtual void OnAppendToolToSliceSectionCompleted(GameObject toolObj) {
		// Ensure tool attaches to the current tip
		m_CuttingTool.transform.position = new Vector3(m_CuttingTool.transform.position.x, m_CuttingTool.transform.position.y, CurrentSliceSection.m_StartTip.position.z);
		
		// Parenting to the tip keeps the tool aligned if the section moves.
		m_CuttingTool.transform.parent = m_CurrentTip;
		
		// Starting slicing on the current slice section			
		m_SliceSections[m_CurrentIndex].IsEnabled = true;
		m_SliceSections[m_CurrentIndex].Init(m_CuttingTool);
		
		// Slicing starts only after the section is registered on the tool, so the section receives
		// the first move events.
		m_CuttingTool.StartSlicing(m_SliceSections[m_CurrentIndex].m_EndTip.position);
	}
	
	protected virtual void OnSliceSectionCompleted(SliceSection sliceSection) {
		// Guards against repeated notifications after the sequence has finished.
		if (m_CurrentIndex >= m_SliceSections.Count) {
			return;
		}
		
		m_SliceSections[m_CurrentIndex].IsEnabled = false;
		// The finished section is disabled before moving on, which also unregisters it from the
		// tool.
		++m_CurrentIndex;
		
		if (m_CurrentIndex < m_SliceSections.Count) {
			
			// Notify observers, slicing molds may "setup"
			OnSlicingSectionFinished();
		}
		else {
			OnSlicingSequenceDone();
		}
	}

	protected virtual void OnSlicingSectionFinished() {
		// notify observers here
		NotifyObservers(eSlicingEvent.SECTION_FINISHED);

		// Append tool to the next slice section
		AppendToolToSliceSection();
	}
	
	protected virtual void OnSlicingSequenceDone() {
		NotifyObservers(eSlicingEvent.SEQUENCE_FINISHED);
	}


	#region NOTIFICATIONS

	public override void OnNotify(ISubject subject, object args) {
		base.OnNotify(subject, args);
		
		SliceSection sliceSection = subject as SliceSection;
		
		if (sliceSection != null) {
			OnSliceSectionCompleted(sliceSection);
		}
	}
	#endregion

	#endregion

}
