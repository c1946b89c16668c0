using System.Collections;
using System.Security;

/// <summary>
/// Look-ups over the SecurityElement trees that Mono.Xml's SecurityParser builds.
/// </summary>
public static class SecurityElementExtensions
{
	/// <summary>
	/// Every descendant element with the tag, in document order, as XmlElement's method of the same
	/// name finds them; an empty list when there is none.
	/// </summary>
	public static ArrayList GetElementsByTagName(this SecurityElement element, string tag)
	{
		ArrayList elements = new ArrayList();
		AddElementsByTagName(element, tag, elements);
		return elements;
	}

	private static void AddElementsByTagName(SecurityElement element, string tag, ArrayList elements)
	{
		if (element.Children != null)
		{
			foreach (SecurityElement child in element.Children)
			{
				if (child.Tag == tag)
				{
					elements.Add(child);
				}
				AddElementsByTagName(child, tag, elements);
			}
		}
	}
}
