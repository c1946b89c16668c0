using System.Collections.Generic;
using System.Security;
using Mono.Xml;
using UnityEngine;

/// <summary>
/// An item (a recipe or an appliance) that may be sold in the store. Which items are for sale is data:
/// XML/ItemsForSale, &lt;itemsForSale&gt;&lt;item name="..."/&gt;&lt;/itemsForSale&gt;. An item for sale stays locked
/// until the store says it was bought; any other item is unlocked.
/// </summary>
public class LockableItem : MonoBehaviour
{
	#region Declarations
	private const string ITEMS_FOR_SALE_PATH = "XML/ItemsForSale";
	private const string NAME_ATTRIBUTE = "name";
	#endregion

	#region Members
	private static HashSet<string> s_ItemsForSale = null;

	/// <summary>
	/// The item's name, as the store and the data file know it.
	/// </summary>
	public string m_ItemId = string.Empty;
	#endregion

	#region member variables accessors
	public bool IsLocked
	{
		get
		{
			return !IsItemUnlocked(m_ItemId);
		}
	}
	#endregion

	#region public methods
	public static bool IsItemUnlocked(string itemName)
	{
		LoadItemsForSale();
		return !s_ItemsForSale.Contains(itemName) || Store.IsBought(itemName);
	}
	#endregion

	#region private methods
	private static void LoadItemsForSale()
	{
		if (s_ItemsForSale != null)
		{
			return;
		}

		s_ItemsForSale = new HashSet<string>();
		TextAsset file = Resources.Load(ITEMS_FOR_SALE_PATH) as TextAsset;
		if (file == null)
		{
			Debug.LogError("LockableItem: no data file " + ITEMS_FOR_SALE_PATH);
			return;
		}

		SecurityParser parser = new SecurityParser();
		parser.LoadXml(file.text);
		SecurityElement root = parser.ToXml();
		if (root != null && root.Children != null)
		{
			foreach (SecurityElement element in root.Children)
			{
				s_ItemsForSale.Add(element.Attribute(NAME_ATTRIBUTE));
			}
		}
	}
	#endregion
}
