using System.Collections.Generic;
using System.Security;
using Mono.Xml;
using UnityEngine;

/// <summary>
/// Gives the game's text in the current language. Each language's strings are a data file
/// Localization/LANGUAGE (for example Localization/EN), read once when first needed:
/// &lt;strings&gt;&lt;string key="..."&gt;text&lt;/string&gt;&lt;/strings&gt;.
/// </summary>
public class LocalizationManager : SingletonBehaviour<LocalizationManager>
{
	#region Declarations
	private const string DEFAULT_LANGUAGE = "EN";
	private const string STRINGS_PATH = "Localization/";
	private const string STRING_TAG = "string";
	private const string KEY_ATTRIBUTE = "key";
	#endregion

	#region Members
	private string m_Language = DEFAULT_LANGUAGE;
	private Dictionary<string, string> m_Strings = null;
	#endregion

	#region member variables accessors
	/// <summary>
	/// The current language code, "EN" by default.
	/// </summary>
	public string Language
	{
		get
		{
			return m_Language;
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// Sets the language saved earlier. The game offers no choice of language and saves none, so this is
	/// the default, English; its strings are loaded again.
	/// </summary>
	public void InitWithSavedLanguage()
	{
		m_Language = DEFAULT_LANGUAGE;
		m_Strings = null;
		LoadStrings();
	}

	/// <summary>
	/// The text of the key in the current language; a missing key gives the key itself, with a warning.
	/// </summary>
	public string GetLocalizedString(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return string.Empty;
		}

		LoadStrings();
		string text;
		if (m_Strings.TryGetValue(key, out text))
		{
			return text;
		}

		Debug.LogWarning("LocalizationManager: no " + m_Language + " text for the key " + key);
		return key;
	}
	#endregion

	#region private methods
	private void LoadStrings()
	{
		if (m_Strings != null)
		{
			return;
		}

		m_Strings = new Dictionary<string, string>();
		TextAsset file = Resources.Load(STRINGS_PATH + m_Language) as TextAsset;
		if (file == null)
		{
			Debug.LogError("LocalizationManager: no strings file " + STRINGS_PATH + m_Language);
			return;
		}

		SecurityParser parser = new SecurityParser();
		parser.LoadXml(file.text);
		SecurityElement root = parser.ToXml();
		if (root == null || root.Children == null)
		{
			return;
		}

		foreach (SecurityElement element in root.Children)
		{
			string key = element.Attribute(KEY_ATTRIBUTE);
			if (element.Tag != STRING_TAG || string.IsNullOrEmpty(key))
			{
				continue;
			}
			if (m_Strings.ContainsKey(key))
			{
				Debug.LogWarning("LocalizationManager: the key " + key + " is given twice; the first text is kept");
				continue;
			}
			m_Strings.Add(key, element.Text ?? string.Empty);
		}
	}
	#endregion
}
