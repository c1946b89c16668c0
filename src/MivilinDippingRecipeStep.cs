/*
 * Dipping recipe step that also reads an optional part name and sprite id from its XML element and
 * exposes both as read-only values.
 */
using System;
using System.Security;
using UnityEngine;

/// <summary>
/// Class: MivilinDippingRecipeStep
/// </summary>
public class MivilinDippingRecipeStep : DippingRecipeStep
{
	#region Members

	/// <summary>
	/// These are the attribute names looked up on the step's XML element.
	/// </summary>
	protected const string ATTRIBUTE_PART_NAME = "partName";
	protected const string ATTRIBUTE_SPRITE_ID = "spriteId";

	protected string m_PartName;
	protected string m_SpriteId;

	#endregion

	#region Properties

	public string PartName
	{
		get { return m_PartName; }
	}
	
	public string SpriteId
	{
		get { return m_SpriteId; }
	}

	#endregion

	#region Constructors

	public MivilinDippingRecipeStep(SecurityElement child) : base(child)
	{
	}
	
	#endregion
	
	#region RecipeStep

	override protected void LoadStep(SecurityElement child)
	{
		base.LoadStep(child);
		
		// Load attributes
		if(child.Attributes != null)
		{
			if(child.Attributes.ContainsKey(ATTRIBUTE_PART_NAME))
			{
				m_PartName = child.Attribute(ATTRIBUTE_PART_NAME);
			}
			
			if(child.Attributes.ContainsKey(ATTRIBUTE_SPRITE_ID))
			{
				m_SpriteId = child.Attribute(ATTRIBUTE_SPRITE_ID);
			}
		}
	}

	#endregion
}
