using UnityEngine;

/// <summary>
/// A sprite drawn from a sprite atlas: the atlas (BudgeSpriteAtlasData), the sprite's index in it and its
/// tint. The sprite's name is kept even when the atlas has no sprite of that name (a blank atlas), so what
/// was asked is still read back. Nothing is drawn: the renderer only holds the sprite's visibility.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class BudgeSprite : MonoBehaviour
{
	#region Members
	[SerializeField]
	protected BudgeSpriteAtlasData m_AtlasData = null;
	[SerializeField]
	protected int m_SpriteId = 0;
	[SerializeField]
	protected string m_SpriteName = string.Empty;
	[SerializeField]
	protected Color m_Color = Color.white;
	#endregion

	#region member variables accessors
	public BudgeSpriteAtlasData AtlasData
	{
		get
		{
			return m_AtlasData;
		}
	}

	/// <summary>
	/// The sprite's index in the atlas; setting it also takes that sprite's name from the atlas.
	/// </summary>
	public int SpriteId
	{
		get
		{
			return m_SpriteId;
		}
		set
		{
			m_SpriteId = value;
			if (m_AtlasData != null && value >= 0 && value < m_AtlasData.SpriteCount)
			{
				m_SpriteName = m_AtlasData.SpriteDataList[value].name;
			}
		}
	}

	/// <summary>
	/// The name of the sprite shown.
	/// </summary>
	public string SpriteName
	{
		get
		{
			return m_SpriteName;
		}
	}

	/// <summary>
	/// The sprite's tint (alpha included).
	/// </summary>
	public Color color
	{
		get
		{
			return m_Color;
		}
		set
		{
			m_Color = value;
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// The index of the named sprite in this sprite's atlas; -1 when the atlas has none of that name.
	/// </summary>
	public int GetSpriteIdFromName(string name)
	{
		if (m_AtlasData != null)
		{
			for (int i = 0; i < m_AtlasData.SpriteCount; i++)
			{
				if (m_AtlasData.SpriteDataList[i].name == name)
				{
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Shows the named sprite of the same atlas.
	/// </summary>
	public void SwitchSprite(string name)
	{
		m_SpriteId = GetSpriteIdFromName(name);
		m_SpriteName = name;
	}

	/// <summary>
	/// Shows the sprite of that index in another atlas.
	/// </summary>
	public void SwitchCollectionAndSprite(BudgeSpriteAtlasData atlas, int spriteId)
	{
		m_AtlasData = atlas;
		SpriteId = spriteId;
	}

	/// <summary>
	/// Shows the named sprite of another atlas.
	/// </summary>
	public void SwitchCollectionAndSprite(BudgeSpriteAtlasData atlas, string spriteName)
	{
		m_AtlasData = atlas;
		SwitchSprite(spriteName);
	}
	#endregion
}
