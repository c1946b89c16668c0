// Stand-in for Mono's Mono.Xml.SecurityParser: parses an XML string (with System.Xml) into a
// System.Security.SecurityElement tree. Written from the game's calls, not from the original library.
using System.Security;
using System.Xml;

namespace Mono.Xml
{
	public class SecurityParser
	{
		private SecurityElement m_Root;

		public void LoadXml(string xml)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml.TrimStart('\uFEFF'));
			m_Root = ToElement(document.DocumentElement);
		}

		/// <summary>
		/// The root element of the last loaded XML, or null before any.
		/// </summary>
		public SecurityElement ToXml()
		{
			return m_Root;
		}

		/// <summary>
		/// Tag, attributes, child elements and text (whitespace-only text is left out); values are
		/// stored escaped as SecurityElement requires, and it unescapes them when read.
		/// </summary>
		private static SecurityElement ToElement(XmlElement node)
		{
			SecurityElement element = new SecurityElement(node.Name);
			foreach (XmlAttribute attribute in node.Attributes)
			{
				element.AddAttribute(attribute.Name, SecurityElement.Escape(attribute.Value));
			}

			string text = string.Empty;
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child is XmlElement)
				{
					element.AddChild(ToElement((XmlElement)child));
				}
				else if (child is XmlText || child is XmlCDataSection)
				{
					text += child.Value;
				}
			}
			if (text.Length > 0)
			{
				element.Text = SecurityElement.Escape(text);
			}
			return element;
		}
	}
}
