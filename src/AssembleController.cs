/*
 * Slides a top layer from its separated anchor onto its assembled anchor once the Assemblable
 * under it sends a notification, and relays progress to its own observers. Start subscribes to
 * that Assemblable, OnNotify starts the iTween move, and the tween's completion callback locks the
 * layer and sends ASSEMBLED. Reset puts the layer back and re-enables it.
 */
using System.Collections;
using UnityEngine;

public class AssembleController : SubjectObserver
{
	public enum eAssemblingEvent
	{
		ASSEMBLING,
		ASSEMBLED
	}
	
	protected const float MOVEMENT_SPEED = 200f;
	
	public GameObject m_TopLayer;
	public GameObject m_TopLayerSeparatedAnchor;
	public GameObject m_TopLayerAssembledAnchor;
	private Assemblable m_Assemblable;
	
	protected override void OnDestroy()
	{
		m_TopLayer = null;
		m_TopLayerSeparatedAnchor = null;
		m_TopLayerAssembledAnchor = null;
	}
	
	protected override void Start()
	{
		base.Start();
		// m_Assemblable stays null until Start runs, so Reset and OnNotify rely on Start having
		// run first.
		m_Assemblable = m_TopLayer.GetComponentInChildren<Assemblable>();
		m_Assemblable.RegisterObserver(this);
	}
	
	public virtual void Reset()
	{
		m_TopLayer.GetComponent<TouchableObject>().enabled = true;
		m_TopLayer.GetComponent<BoxCollider>().enabled = true;
		m_TopLayer.transform.position = m_TopLayerSeparatedAnchor.transform.position;
		m_Assemblable.Reset();
	}
	
	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);
		// Any notification from an Assemblable starts assembly, whatever its args.
		if (subject is Assemblable)
		{
			AssembleCake();
		}
	}
	
	protected virtual void AssembleCake()
	{
		NotifyObservers(eAssemblingEvent.ASSEMBLING);
		Hashtable param = new Hashtable();
		param.Add("position", m_TopLayerAssembledAnchor.transform.position);
		param.Add("easetype", iTween.EaseType.easeInOutQuad);
		// With iTween, speed gives units per second, so the travel time grows with the distance
		// between the anchors.
		param.Add("speed", MOVEMENT_SPEED);
		// iTween calls this method by name on oncompletetarget, so renaming OnAssemblingCompleted
		// stops ASSEMBLED from ever being sent.
		param.Add("oncomplete", "OnAssemblingCompleted");
		param.Add("oncompletetarget", gameObject);
		iTween.MoveTo(m_TopLayer, param);
	}
	
	protected virtual void OnAssemblingCompleted()
	{
		// Turning off touch and collider keeps the assembled layer from being grabbed again; only
		// Reset turns them back on.
		m_TopLayer.GetComponent<TouchableObject>().enabled = false;
		m_TopLayer.GetComponent<BoxCollider>().enabled = false;
		NotifyObservers(eAssemblingEvent.ASSEMBLED);
	}
}
