/*
 * A UIButton that shows a hint object while pressed and hides it on release, fire or cancel. Start
 * fills in missing references: the hint from the first AlriLix in the children, the displayed
 * object from the parent, and this object's BoxCollider. It then sizes that collider from the
 * nearest BoxCollider on the displayed object or its ancestors.
 */
using UnityEngine;

public class UIButtonTray : UIButton	
{
	public GameObject m_HintGameObject;
	public GameObject m_ToBeDisplayed;
    protected BoxCollider m_Collider;

	protected override void Start()	
	{
		base.Start();
		
	    if (m_HintGameObject == null)
	    {
	        AlriLix alriLix = GetComponentInChildren<AlriLix>();
	        if (alriLix != null)
	        {
	            m_HintGameObject = alriLix.gameObject;
	        }
	    }
	    
        if (m_ToBeDisplayed == null)
        {
            // Needs a parent transform when m_ToBeDisplayed is not set.
            m_ToBeDisplayed = transform.parent.gameObject;
        }
        
        if (m_Collider == null)
        {
            m_Collider = GetComponent<BoxCollider>();
        }
        
        BoxCollider parentColl = m_ToBeDisplayed.GetComponentInParent<BoxCollider>();
        if (parentColl != null)
        {
            Vector3 colliderSize = parentColl.size;
            // The width and height are copied and the depth is forced to 1, so a parent collider
            // of 200 x 80 x 0 gives 200 x 80 x 1 here.
            colliderSize.z = 1f;
            m_Collider.size = colliderSize;
        }
        
		if (m_HintGameObject != null)
		{
		    // Hidden at start so it shows only while the button is held.
		    m_HintGameObject.SetActive(false);
		}
	}
	
	public override bool OnButtonDown()
	{
		if (base.OnButtonDown())
		{
		    if (m_HintGameObject != null)
		    {
			    // Shown only when the base class accepts the press.
			    m_HintGameObject.SetActive(true);
		    }
			
			return true;
		}
		
		return false;
	}
	
	public override void OnButtonUp()	
	{
	    if (m_HintGameObject != null)
	    {
		    m_HintGameObject.SetActive(false);
		}

		base.OnButtonUp();	
	}

    public override void OnButtonFire()
    {
	    if (m_HintGameObject != null)
	    {
		    m_HintGameObject.SetActive(false);
		}

		base.OnButtonFire();
	}
	
	public override void OnButtonCancel()	
	{
	    if (m_HintGameObject != null)
	    {
		    m_HintGameObject.SetActive(false);
		}

		base.OnButtonCancel();
	}
}
