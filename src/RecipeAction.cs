/*
 * Holds one recipe action read from an XML element's type, itemID and actionTime attributes. Any
 * attribute that is absent leaves its field at the default: an empty string for the two texts, and
 * START for the time.
 */
using System;
using System.Security;
using UnityEngine;

public class RecipeAction 
{
	public enum eActionTime
	{
		START,
		END
	}
	
	protected const string ACTION_TIME = "actionTime";
	
	public const string ACTION_COPY_KEY = "Copy";
	public const string ACTION_RESET_KEY = "Reset";

	/// <summary>
	/// START is the enum default, so it applies whenever actionTime is absent.
	/// </summary>
	protected eActionTime m_ActionTime;

	protected string m_ActionType = string.Empty;
	protected string m_ItemId = string.Empty;

	#region member variables accessors
	public string ActionType
	{
		get	{ return m_ActionType; }
		set	{ m_ActionType = value; }
	}
	
	public string ItemID
	{
		get	{ return m_ItemId; }
		set	{ m_ItemId = value; }
	}
	
	public eActionTime ActionTime
	{
		get	{ return m_ActionTime; }
	}
	#endregion
	
	#region init
	public RecipeAction(SecurityElement actionAttributes)
	{
		if(actionAttributes.Attributes.ContainsKey("type"))
		{
			m_ActionType = actionAttributes.Attribute("type");
		}
		if(actionAttributes.Attributes.ContainsKey("itemID"))
		{
			m_ItemId = actionAttributes.Attribute("itemID");
		}
		if(actionAttributes.Attributes.ContainsKey(ACTION_TIME))
		{
			// The attribute text is first converted by GameEnums.AssetNameToEnum; Enum.Parse then
			// throws if the result matches neither START nor END, and it is case-sensitive.
			m_ActionTime = (eActionTime)Enum.Parse(typeof(eActionTime), GameEnums.AssetNameToEnum(actionAttributes.Attribute(ACTION_TIME)));
		}
	}
	#endregion
}
