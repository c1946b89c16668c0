using UnityEngine;

/// <summary>
/// Actions shared by several views: opening the store for a locked item and the parents' page.
/// </summary>
public class GenericFunctions : SingletonBehaviour<GenericFunctions>
{
	private const string OPEN_AGE_GATE_ACTION = "OPEN_AGE_GATE";

	#region public methods
	/// <summary>
	/// Opens the store page of the item (a locked recipe or appliance).
	/// </summary>
	/// <param name="location">Where the request comes from: "Main Menu" or "In_Game".</param>
	/// <param name="itemName">The recipe or appliance to buy.</param>
	/// <param name="inGame">Whether the request comes from inside a recipe.</param>
	public void OpenStore(string location, string itemName, bool inGame)
	{
		Store.Open(location, itemName, inGame);
	}

	/// <summary>
	/// Opens the parental age gate over the current view; the parents' page lies behind it.
	/// </summary>
	public void GoToParentPage()
	{
		FlowManager.Instance.TriggerAction(OPEN_AGE_GATE_ACTION);
	}
	#endregion
}
