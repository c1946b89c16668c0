using System;

/// <summary>
/// One sprite of a BudgeSpriteAtlasData; its index in the atlas is its sprite id.
/// </summary>
[Serializable]
public class BudgeSpriteData
{
	public string name = string.Empty;
}
