/**
 * @file PanSlicingSequence.cs
 * @brief Contains the PanSlicingSequence class definition.
**/
using UnityEngine;
using System.Collections;

/**
 * @brief Responsible for the correct sequence of sound, animation, and behaviour while slicing.
**/
public class PanSlicingSequence : SlicingSequence
{
	/**
	 *	Constants
	**/
	/// Depth offset (Z coordinate) so that the knife inserted horizontally
	/// is not inside the Pan, it should appear above it:
	public const float HORIZONTAL_KNIFE_INSERTION_OFFSET = 50f;
	/// Depth offset (Z coordinate) so that the knife inserted vertically
	/// is not inside the Pan, it should appear above it:
	public const float VERTICAL_KNIFE_INSERTION_OFFSET = 50f;
	/// <summary>
	/// The knife is tilted to this Z angle while it moves to the insertion anchor.
	/// </summary>
	public const float CUSTOM_KNIFE_ANGLE = 125.379f;
	public const float KNIFE_INSERTION_VELOCITY = 550f;
	
	
	/**
	 *	Public members
	**/
	public GameObject m_HorizontalDessert	= null;		/// Horizontal dessert to go along with the horizontal knife.
	public GameObject m_VerticalDessert		= null;		/// Vertical dessert to go along with the vertical knife.
	
	/**
	 *	Unity functions
	**/
	protected virtual void Awake()
	{
		// Hides the horizontal dessert right away
		if (m_HorizontalDessert != null && m_VerticalDessert != null)
		{
			// Slicing starts with the vertical dessert; it is swapped for the horizontal one when
			// the first horizontal section comes up.
			m_VerticalDessert.SetActive(true);
			m_HorizontalDessert.SetActive(false);
		}
	}
	
	/**
	 * @see SlicingSequence#Reset
	**/
	public override void Reset()
	{
		// Hides the horizontal dessert right away
		if (m_HorizontalDessert != null && m_VerticalDessert != null)
		{
			m_VerticalDessert.SetActive(true);
			m_HorizontalDessert.SetActive(false);
		}
		
		base.Reset();
	}
	
	
	/**
	 * @see SlicingSequence#SetTool
	**/
	public override void SetTool(CuttingTool cuttingTool)
	{
		m_CuttingTool = cuttingTool;
		
		MoveToSliceInsertionAnchor();
	}
	
	/**
	 * Moves the knife to the Z position of the next slice section, if need be, before moving to the slicer InsertionAnchor
	**/
	protected virtual void MoveToSliceInsertionAnchor()
	{
		// Puts the knife at the same depth as the current slice, if need be
		if (m_CurrentIndex > 0)
		{
			// For sections after the first, the knife jumps straight to the section's depth before
			// it tweens.
			m_CuttingTool.transform.position = new Vector3(m_CuttingTool.transform.position.x, m_CuttingTool.transform.position.y, CurrentSliceSection.m_DepthTransform.position.z);
		}
		
		// Inserts the knife at the right depth
		if (m_CuttingTool != null)
		{
			PanSliceSection currentSlice = CurrentSliceSection as PanSliceSection;
			// Assumes every section in this sequence is a PanSliceSection with an insertion
			// anchor.
			Vector3 anchorPos = currentSlice.m_InsertionAnchor.position;
			Vector3 knifeInitRotation = new Vector3(0,0,CUSTOM_KNIFE_ANGLE);
			
			Hashtable positionTween = new Hashtable();
			positionTween.Add("position", anchorPos);
			positionTween.Add(iT.MoveTo.easetype, iTween.EaseType.easeInOutQuad);
			positionTween.Add(iT.MoveTo.time, APPEND_KNIFE_TO_SLICER_DURATION);
			positionTween.Add(iT.MoveTo.oncomplete, "OnMovedToInsertionAnchor");
			positionTween.Add(iT.MoveTo.oncompleteparams, m_CuttingTool.gameObject);
			positionTween.Add(iT.MoveTo.oncompletetarget, gameObject);
			iTween.MoveTo(m_CuttingTool.gameObject, positionTween);
			// The same table is cleared and reused for the rotate tween that runs alongside the
			// move.
			positionTween.Clear();
			
			// Rotates the tool so it has the right inclination for inserting
			positionTween.Add(iT.RotateTo.rotation, knifeInitRotation);
			positionTween.Add(iT.RotateTo.easetype, iTween.EaseType.easeInOutQuad);
			positionTween.Add(iT.RotateTo.time, APPEND_KNIFE_TO_SLICER_DURATION);
			iTween.RotateTo(m_CuttingTool.gameObject, positionTween);
		}
	}

	/**
	 * Callback after the knife moves to the correct InsertionAnchor
	**/
	protected virtual void OnMovedToInsertionAnchor(GameObject toolObj)
	{
		InsertKnifeInDessert();
	}
	
	/**
	 * Moves the knife to the Z position + OFFSET, then puts it over the dessert, then puts it down an offset to compensate for rotation.
	 * The procedure above is to make sure that the knife doesn't slice through the bottom or top of the dessert, especially since the dessert
	 * and grid have different sizes.
	**/
	protected void InsertKnifeInDessert()
	{
		// Moves the knife down again, this time going straight down and passing through the dessert. Makes sure the knife goes deep enough for the slice to work!
		m_CuttingTool.transform.position = new Vector3(m_CuttingTool.transform.position.x, m_CuttingTool.transform.position.y,
													   CurrentSliceSection.m_StartTip.transform.position.z);
		
		if (m_CuttingTool != null)
		{
			Vector3 dessertCenter = CurrentSliceSection.m_StartTip.transform.position;
			
			Hashtable ht = new Hashtable();
			ht.Add(iT.MoveTo.position, dessertCenter);
			ht.Add(iT.MoveTo.easetype, iTween.EaseType.easeInOutQuad);
			// With a speed instead of a time, the duration grows with the distance to the start
			// tip.
			ht.Add(iT.MoveTo.speed, KNIFE_INSERTION_VELOCITY);
			ht.Add(iT.MoveTo.oncomplete, "OnInsertKnifeInDessertCompleted");
			ht.Add(iT.MoveTo.oncompleteparams, m_CuttingTool.gameObject);
			ht.Add(iT.MoveTo.oncompletetarget, gameObject);
			iTween.MoveTo(m_CuttingTool.gameObject, ht);
		}
	}
	
	/**
	 * Callback after the knife is inserted in the Dessert
	**/
	protected void OnInsertKnifeInDessertCompleted(GameObject knifeObject)
	{
		OnAppendToolToSliceSectionCompleted(knifeObject);
	}
	
	/**
	 * Will move the knife out of the dessert like the insertion, just like it was inserted but exits the dessert
	**/
	protected void MoveKnifeOutOfDessert()
	{
		// Moves knife away from dessert
		// The offset depends on the slice direction since the dessert is no longer symmetric around the pan
		float verticalOffset = PreviousSliceSection.IsHorizontal ? HORIZONTAL_KNIFE_INSERTION_OFFSET : VERTICAL_KNIFE_INSERTION_OFFSET;
		// The knife is lifted along Y by an offset that depends on the direction of the section
		// just finished.
		Vector3 endPos = new Vector3(m_CuttingTool.transform.position.x, m_CuttingTool.transform.position.y + verticalOffset,
									 m_CuttingTool.transform.position.z);
		
		Hashtable ht = new Hashtable();
		ht.Add(iT.MoveTo.position, endPos);
		ht.Add(iT.MoveTo.easetype, iTween.EaseType.linear);
		ht.Add(iT.MoveTo.speed, KNIFE_INSERTION_VELOCITY);
		ht.Add(iT.MoveTo.space, Space.World);
		ht.Add(iT.MoveTo.oncomplete, "OnMoveKnifeOutOfDessertCompleted");
		ht.Add(iT.MoveTo.oncompletetarget, gameObject);
		iTween.MoveTo(m_CuttingTool.gameObject, ht);
	}
	
	/**
	 * Callback when the knife has moved out of the dessert
	**/
	protected void OnMoveKnifeOutOfDessertCompleted()
	{
		if (IsSequenceDone)
		{
			OnSlicingSequenceDone(); // Everything done, no stored data or tool to update
		}
		else
		{
			// Need to update the cutting tool, the transform anchor, set the direction, and start again!
			
			// Changes the dessert if need be
			if (CurrentSliceSection.IsHorizontal)
			{
				// The dessert swap happens before moving to the next anchor, so the horizontal
				// dessert is shown as soon as that section starts.
				m_VerticalDessert.SetActive(false);
				m_HorizontalDessert.SetActive(true);
				
				if (CurrentSliceSection is PanSliceSection)
				{
					((PanSliceSection)CurrentSliceSection).ChangeOverlay();
				}
			}
			
			MoveToSliceInsertionAnchor();
			
		}
	}
	
	/**
	 * @see SlicingSequence#OnSlicingSectionFinished
	**/
	protected override void OnSlicingSectionFinished()
	{
		// Section is done, decide if we need to move again, or if we're done, in which case we remove the whole
		// dessert and move on to the next tool! Since at this point the cutting tool is already animating to its
		// correct position, simply move it to its anchor in the recipe step
		
		NotifyObservers(eSlicingEvent.SECTION_FINISHED);
		
		// Observers are told about the section first, then the knife is lifted out; the next
		// section begins when the lift completes.
		MoveKnifeOutOfDessert();
	}
}
