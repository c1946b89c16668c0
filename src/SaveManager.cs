using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using Mono.Xml;
using UnityEngine;

/// <summary>
/// Keeps the game's saved values across runs in one file, save.xml under Application.persistentDataPath,
/// written on each Save. The file is read once, when a value is first needed: &lt;save&gt;&lt;value key="..." value="..."/&gt;&lt;/save&gt;.
/// Values of keys registered with AddEncryptedKey are stored Base64-encoded, the others as they are.
/// </summary>
public class SaveManager : SingletonBehaviour<SaveManager>
{
	#region Declarations
	private const string FILE_NAME = "save.xml";
	private const string ROOT_TAG = "save";
	private const string VALUE_TAG = "value";
	private const string KEY_ATTRIBUTE = "key";
	private const string VALUE_ATTRIBUTE = "value";
	#endregion

	#region Members
	/// <summary>
	/// The values as stored in the file (encoded for the encrypted keys); null until the file is read.
	/// </summary>
	private Dictionary<string, string> m_Values = null;
	private HashSet<string> m_EncryptedKeys = new HashSet<string>();
	#endregion

	#region member variables accessors
	private static string FilePath
	{
		get
		{
			return Path.Combine(Application.persistentDataPath, FILE_NAME);
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// Stores the values of the key encoded from now on.
	/// </summary>
	public void AddEncryptedKey(string key)
	{
		if (!string.IsNullOrEmpty(key))
		{
			m_EncryptedKeys.Add(key);
		}
	}

	/// <summary>
	/// The saved value of the key, or the default when none was saved or it cannot be read.
	/// </summary>
	public bool Load(string key, bool defaultValue)
	{
		LoadFile();

		string stored;
		if (string.IsNullOrEmpty(key) || !m_Values.TryGetValue(key, out stored))
		{
			return defaultValue;
		}

		bool value;
		if (bool.TryParse(m_EncryptedKeys.Contains(key) ? Decode(stored) : stored, out value))
		{
			return value;
		}
		Debug.LogWarning("SaveManager: the saved value of " + key + " cannot be read");
		return defaultValue;
	}

	/// <summary>
	/// Sets the value of the key and writes it to storage.
	/// </summary>
	public void Save(string key, bool value)
	{
		if (string.IsNullOrEmpty(key))
		{
			return;
		}

		LoadFile();
		string text = value.ToString();
		m_Values[key] = m_EncryptedKeys.Contains(key) ? Encode(text) : text;
		Save();
	}

	/// <summary>
	/// Writes every value to the save file, creating its folder when missing.
	/// </summary>
	public void Save()
	{
		LoadFile();

		SecurityElement root = new SecurityElement(ROOT_TAG);
		foreach (KeyValuePair<string, string> entry in m_Values)
		{
			SecurityElement element = new SecurityElement(VALUE_TAG);
			element.AddAttribute(KEY_ATTRIBUTE, SecurityElement.Escape(entry.Key));
			element.AddAttribute(VALUE_ATTRIBUTE, SecurityElement.Escape(entry.Value));
			root.AddChild(element);
		}

		try
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, root.ToString());
		}
		catch (Exception e)
		{
			Debug.LogError("SaveManager: cannot write " + FilePath + ": " + e.Message);
		}
	}
	#endregion

	#region private methods
	private void LoadFile()
	{
		if (m_Values != null)
		{
			return;
		}

		m_Values = new Dictionary<string, string>();
		if (!File.Exists(FilePath))
		{
			return;
		}

		try
		{
			m_Values = ReadValues(File.ReadAllText(FilePath));
		}
		catch (Exception e)
		{
			Debug.LogError("SaveManager: cannot read " + FilePath + ": " + e.Message);
		}
	}

	/// <summary>
	/// The key and value attributes of the &lt;value&gt; elements under the root of the XML text, the format
	/// of the save file and of the configuration file.
	/// </summary>
	public static Dictionary<string, string> ReadValues(string xml)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		SecurityParser parser = new SecurityParser();
		parser.LoadXml(xml);
		SecurityElement root = parser.ToXml();
		if (root == null || root.Children == null)
		{
			return values;
		}

		foreach (SecurityElement element in root.Children)
		{
			string key = element.Attribute(KEY_ATTRIBUTE);
			string value = element.Attribute(VALUE_ATTRIBUTE);
			if (element.Tag == VALUE_TAG && !string.IsNullOrEmpty(key) && value != null)
			{
				values[key] = value;
			}
		}
		return values;
	}

	private static string Encode(string text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	/// <summary>
	/// The decoded text, or the stored text itself when it is not Base64 (a value saved before its key
	/// was registered as encrypted).
	/// </summary>
	private static string Decode(string stored)
	{
		try
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(stored));
		}
		catch (FormatException)
		{
			return stored;
		}
	}
	#endregion
}
