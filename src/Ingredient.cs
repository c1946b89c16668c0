/*
 * Describes one ingredient, built from its key and a string-to-string attribute dictionary.
 * Category is parsed from an enum name and falls back to OTHER with an error log. Intensity
 * defaults to 1 and UnitToMl to 50. The three colours are read from "r,g,b,a" strings. After
 * construction the values are read-only through the properties. The constructor calls the virtual
 * InitIngredients, so a subclass override runs before that subclass's own constructor body.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Ingredient 
{
	public const float DEFAULT_ML_TO_UNIT_CONVERSION = 50.0f; // 1 unit = ~ 50 ml

	//-------------------------------------------------------------------------
	protected string m_IngredientType;
	protected BakingEnums.eIngredientCategory m_IngredientCategory;
	protected Color m_Tint;
	protected Color m_HighlightTint;
	protected Color m_OutlineTint;
	protected float m_Intensity;
	/// <summary>
	/// Kept when the attributes have no UnitToMl entry; no warning is logged in that case.
	/// </summary>
	protected float m_UnitToMl = DEFAULT_ML_TO_UNIT_CONVERSION;

	//-------------------------------------------------------------------------
	public Ingredient(string key, Dictionary<string, string> attributesList)
	{
		InitIngredients(key, attributesList);
	}

	//-------------------------------------------------------------------------
	public string IngredientType 
	{
		get { return m_IngredientType; }
	}

	//-------------------------------------------------------------------------
	public BakingEnums.eIngredientCategory IngredientCategory 
	{
		get { return m_IngredientCategory;}
	}

	//-------------------------------------------------------------------------
	public Color Tint 
	{
		get {return m_Tint;}
	}

	//-------------------------------------------------------------------------
	public Color HighlightTint 
	{
		get {return m_HighlightTint;} 
	}

	//-------------------------------------------------------------------------
	public Color OutlineTint 
	{
		get {return m_OutlineTint;}
	}

	//-------------------------------------------------------------------------
	public float Intensity 
	{
		get { return m_Intensity; }
	}

	//-------------------------------------------------------------------------
	public float UnitToMl 
	{
		get { return m_UnitToMl; }
	}

	//-------------------------------------------------------------------------
	protected virtual void InitIngredients(string key, Dictionary<string, string> attributesList)
	{	
		//Init the ingredient type
		m_IngredientType = key;

		//Init the category
		if ( attributesList.ContainsKey("Category") )
		{
			// Enum.IsDefined with a string matches member names exactly and case-sensitively, so a
			// name in the wrong case falls through to OTHER.
			bool isValidCategory = System.Enum.IsDefined(typeof(BakingEnums.eIngredientCategory),attributesList["Category"]);
			if( isValidCategory )
			{
				// This cannot throw, because IsDefined has already confirmed the exact name.
				m_IngredientCategory = (BakingEnums.eIngredientCategory)System.Enum.Parse( typeof(BakingEnums.eIngredientCategory), attributesList["Category"] );
			}else{
				m_IngredientCategory = BakingEnums.eIngredientCategory.OTHER;
				Debug.LogError( "the provided category "+attributesList["Category"]+" of ingredient "+key+" is not valid as it is not defined");			
			}
		}else{
			m_IngredientCategory = BakingEnums.eIngredientCategory.OTHER;
			Debug.LogError( " The ingredient must have a category ");
		}
	
		//Init the intensity
		if ( attributesList.ContainsKey("Intensity") )
		{
			// float.Parse uses the invariant culture and throws on malformed text; no fallback is
			// applied here.
			m_Intensity = float.Parse(attributesList["Intensity"], System.Globalization.CultureInfo.InvariantCulture);
		}else{
			m_Intensity = 1f;
			Debug.LogWarning( " The ingredient doesn't have an intensity");
		}
		
		// Init conversion value from unit to milliliter
		if ( attributesList.ContainsKey("UnitToMl") )
		{
			m_UnitToMl = float.Parse(attributesList["UnitToMl"], System.Globalization.CultureInfo.InvariantCulture);
		}

		//Init the Color
		if ( attributesList.ContainsKey("Color") )
		{
			// A colour whose attribute is missing keeps the default Color, which is transparent
			// black (0,0,0,0).
			m_Tint = InitColorArray(attributesList["Color"]);
		}
		
		if ( attributesList.ContainsKey("HighlightColor") )
		{
			m_HighlightTint = InitColorArray(attributesList["HighlightColor"]);
		}
		
		if ( attributesList.ContainsKey("OutlineColor") )
		{
			m_OutlineTint = InitColorArray(attributesList["OutlineColor"]);
		}
	}

	//-------------------------------------------------------------------------
	protected virtual Color32 InitColorArray(string colorAttribute)
	{
		// "255,128,0,255" yields Color32(255,128,0,255), which becomes about (1, 0.502, 0, 1) as a
		// Color. Null, empty or any count other than four parts gives opaque white.
		List<string> rgbaValuesList = new List<string>();
		
		if (!string.IsNullOrEmpty(colorAttribute))
		{
			string[] rgba = colorAttribute.Split(',');
			rgbaValuesList = rgba.ToList<string>();
		}
		
		if ( rgbaValuesList != null && rgbaValuesList.Count == 4)
		{
			// byte.Parse accepts surrounding spaces, as in "255, 128", but throws on non-numeric
			// text or values outside 0 to 255.
			byte red = byte.Parse(rgbaValuesList[0]);
			byte green = byte.Parse(rgbaValuesList[1]);
			byte blue = byte.Parse(rgbaValuesList[2]);
			byte alpha = byte.Parse(rgbaValuesList[3]);
			
			return new Color32(red,green,blue,alpha);
		}
		
		return new Color32(255,255,255,255);
	}
}
