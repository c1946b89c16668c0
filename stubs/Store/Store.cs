// Stand-in for the app store and in-app purchase service (Store, global namespace). Nothing can be bought here:
// every item is unpaid, so a locked item stays locked. Written from the game's calls, not from an original library.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store page that the game opens for an item, and the purchases made in it (none outside tests).
/// </summary>
public static class Store
{
	private static readonly HashSet<string> s_BoughtForTest = new HashSet<string>();

	/// <summary>Opens the store page for the item: logged; no purchase follows.</summary>
	public static void Open(string location, string itemName, bool inGame)
	{
		Debug.Log("Store: open \"" + itemName + "\" from " + location + (inGame ? " (in game)" : string.Empty));
	}

	#region Purchases
	/// <summary>Whether the item was bought: always false, except for an item a test marked with MarkBoughtForTest.</summary>
	public static bool IsBought(string itemName)
	{
		return itemName != null && s_BoughtForTest.Contains(itemName);
	}

	/// <summary>
	/// For tests only: marks the item as bought, as a finished purchase would. The game and the host must not
	/// call it; nothing else in the game unlocks an item.
	/// </summary>
	public static void MarkBoughtForTest(string itemName)
	{
		s_BoughtForTest.Add(itemName);
	}

	/// <summary>For tests only: forgets the marked purchases.</summary>
	public static void ResetForTest()
	{
		s_BoughtForTest.Clear();
	}
	#endregion
}
