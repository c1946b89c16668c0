/*
 * Sets up a cake pop whose ears and nose are three PlacingController parts. Init reactivates them,
 * subscribes to them and aims them at the given dessert's transform.
 */
using UnityEngine;

public class CakePopForPlacing : Dessert
{
	public PlacingController m_LeftEar;
	public PlacingController m_RightEar;
	public PlacingController m_Nose;

	public override void Reset()
	{
		m_LeftEar.gameObject.SetActive(true);
		m_RightEar.gameObject.SetActive(true);
		m_Nose.gameObject.SetActive(true);
	}

	public virtual void Init(RecipeItem dessert)
	{
		Reset();

		m_LeftEar.Init();
		m_RightEar.Init();
		m_Nose.Init();

		m_LeftEar.RegisterObserver(this);
		m_RightEar.RegisterObserver(this);
		m_Nose.RegisterObserver(this);

		m_LeftEar.SetTarget(dessert.transform, null);
		m_RightEar.SetTarget(dessert.transform, null);
		m_Nose.SetTarget(dessert.transform, null);
	}

	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		// Only notifications from a placing part are forwarded to this dessert's own observers.
		if(subject is PlacingController)
		{
			NotifyObservers(args);
		}
	}
}
