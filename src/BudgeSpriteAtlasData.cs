using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite atlas asset, loaded by Resources path: the data of its sprites in index order. The art itself
/// is not here; an atlas that was never authored loads as a blank one, with no sprite.
/// </summary>
public class BudgeSpriteAtlasData : Object
{
	#region Members
	[SerializeField]
	private List<BudgeSpriteData> m_SpriteDataList = new List<BudgeSpriteData>();
	#endregion

	#region member variables accessors
	public List<BudgeSpriteData> SpriteDataList
	{
		get
		{
			return m_SpriteDataList;
		}
	}

	public int SpriteCount
	{
		get
		{
			return m_SpriteDataList.Count;
		}
	}
	#endregion
}
