using UnityEngine;

/// <summary>
/// A text mesh showing the text of a localization key in the current language.
/// </summary>
public class LocalizedText : MonoBehaviour
{
	public string m_Key = string.Empty;
	public TextMesh m_TextMesh = null;

	protected virtual void Start()
	{
		if (!string.IsNullOrEmpty(m_Key))
		{
			UpdateText();
		}
	}

	public void SetKey(string key)
	{
		m_Key = key;
		UpdateText();
	}

	private void UpdateText()
	{
		if (m_TextMesh == null)
		{
			m_TextMesh = GetComponentInChildren<TextMesh>();
		}
		if (m_TextMesh != null)
		{
			m_TextMesh.text = LocalizationManager.Instance.GetLocalizedString(m_Key);
		}
	}
}
