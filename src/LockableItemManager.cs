/// <summary>
/// Observes the buttons below it. A fired button whose item (the LockableItem on it or above it) is locked
/// opens the store for that item; any other fired button goes to OnUnlockedButtonFire.
/// </summary>
public class LockableItemManager : Observer
{
	#region Declarations
	private const string STORE_LOCATION = "Main Menu";
	#endregion

	#region IObserver
	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		UIButton button = subject as UIButton;
		if (button == null || !button.IsFired(subject, args))
		{
			return;
		}

		LockableItem lockableItem = button.GetComponentInParent<LockableItem>();
		if (lockableItem != null && lockableItem.IsLocked)
		{
			GenericFunctions.Instance.OpenStore(STORE_LOCATION, lockableItem.m_ItemId, false);
		}
		else
		{
			OnUnlockedButtonFire(button);
		}
	}
	#endregion

	#region Event handlers
	protected virtual void OnUnlockedButtonFire(UIButton button)
	{
	}
	#endregion
}
