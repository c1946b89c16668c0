/// <summary>
/// Observes a scroll list of items and the buttons below it, and hands their events to its hooks: an item
/// tapped, the list's touch beginning and moving, the list snapped to an item, a button gone up (its touch
/// left it without firing).
/// </summary>
public class ItemManager : Observer
{
	#region IObserver
	public override void OnNotify(ISubject subject, object args)
	{
		base.OnNotify(subject, args);

		if (subject is ItemContainer && args is ItemContainer.eItemTouch)
		{
			if ((ItemContainer.eItemTouch)args == ItemContainer.eItemTouch.TAP)
			{
				OnItemTouchTap((ItemContainer)subject);
			}
		}
		else if (subject is ScrollTouchController && args is TouchableComponent.TouchableComponentState)
		{
			TouchableComponent.TouchableComponentState state = (TouchableComponent.TouchableComponentState)args;
			if (state == TouchableComponent.TouchableComponentState.TouchBegan)
			{
				OnScrollTouchBegin((ScrollTouchController)subject);
			}
			else if (state == TouchableComponent.TouchableComponentState.TouchMoved)
			{
				OnScrollTouchMove((ScrollTouchController)subject);
			}
		}
		else if (subject is ScrollItemController && args is ScrollDataItem)
		{
			OnItemSnap((ScrollDataItem)args);
		}
		else if (subject is UIButton && ((UIButton)subject).IsUp(subject, args))
		{
			OnButtonUp((UIButton)subject);
		}
	}
	#endregion

	#region Event handlers
	protected virtual void OnButtonUp(UIButton button)
	{
	}

	protected virtual void OnItemSnap(ScrollDataItem dataItem)
	{
	}

	protected virtual void OnItemTouchTap(ItemContainer itemContainer)
	{
	}

	protected virtual void OnScrollTouchBegin(ScrollTouchController scrollTouchController)
	{
	}

	protected virtual void OnScrollTouchMove(ScrollTouchController scrollTouchController)
	{
	}
	#endregion
}
