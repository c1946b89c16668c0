using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Gives the game's tuning values from the data file XML/Configuration, read once when first needed:
/// &lt;configuration&gt;&lt;value key="..." value="..."/&gt;&lt;/configuration&gt;. A key missing from
/// the file gives the caller's default.
/// </summary>
public class ConfigurationManager : SingletonBehaviour<ConfigurationManager>
{
	#region Declarations
	private const string CONFIGURATION_PATH = "XML/Configuration";
	#endregion

	#region Members
	private Dictionary<string, string> m_Values = null;
	#endregion

	#region public methods
	/// <summary>
	/// The value of the key in the configuration file, or the default when it is missing or not a number.
	/// </summary>
	public float GetFloatValue(string key, float defaultValue)
	{
		LoadConfiguration();

		string text;
		float value;
		if (key != null && m_Values.TryGetValue(key, out text)
			&& float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		return defaultValue;
	}
	#endregion

	#region private methods
	private void LoadConfiguration()
	{
		if (m_Values != null)
		{
			return;
		}

		m_Values = new Dictionary<string, string>();
		TextAsset file = Resources.Load(CONFIGURATION_PATH) as TextAsset;
		if (file == null)
		{
			Debug.LogWarning("ConfigurationManager: no configuration file " + CONFIGURATION_PATH + "; the defaults are used");
			return;
		}

		m_Values = SaveManager.ReadValues(file.text);
	}
	#endregion
}
