using System.Security;

/// <summary>
/// A step's tray, read from its &lt;Tray prefabName="..."/&gt; element: the prefab loaded from the Tray folder.
/// </summary>
public class TrayData
{
	private const string PREFAB_NAME_ATTRIBUTE = "prefabName";

	private string m_TrayPrefabName = string.Empty;

	public TrayData(SecurityElement element)
	{
		string prefabName = element.Attribute(PREFAB_NAME_ATTRIBUTE);
		if (prefabName != null)
		{
			m_TrayPrefabName = prefabName;
		}
	}

	public string TrayPrefabName
	{
		get
		{
			return m_TrayPrefabName;
		}
	}
}
