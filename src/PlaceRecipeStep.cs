using UnityEngine;
using System.Security;

/// <summary>
/// A place recipe step.
/// </summary>
public class PlaceRecipeStep : RecipeStep 
{
	protected const string NUMBER_OF_PARTS_ATTIBUTE_KEY = "numberOfParts";
	protected int m_NumberOfParts = 0;

	public PlaceRecipeStep(SecurityElement child) : base(child)
	{
		//Empty on purpose: Nothing special to do 
	}

	public int NumberOfParts
	{
		get 
		{
			return m_NumberOfParts;
		}
	}

	/// <summary>
	/// Reads all the data from the SecurityElement correspondent to a PlaceSetp
	/// </summary>
	/// <param name="child">Child.</param>
	protected override void LoadStep(SecurityElement child) 
	{
		base.LoadStep(child);

		if(child.Attributes != null && child.Attributes.ContainsKey(NUMBER_OF_PARTS_ATTIBUTE_KEY))
		{
			// Int32.Parse throws on text that is not an integer; without the attribute the count
			// stays 0.
			m_NumberOfParts = System.Int32.Parse(child.Attribute(NUMBER_OF_PARTS_ATTIBUTE_KEY));
		}
	}
}
