using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared state of the sticker game: the areas (the tray, for one) where a sticker dropped is
/// deleted.
/// </summary>
public class StickerGameManager : SingletonBehaviour<StickerGameManager>
{
	#region Members
	public List<Collider> m_DeletionAreaColliders = new List<Collider>();
	#endregion
}
