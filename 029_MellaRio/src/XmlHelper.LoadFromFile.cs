/*
 * Gives static helpers that wrap XmlDocument, XmlElement and XmlNode calls. The loaders create a
 * fresh document, set XmlResolver to null and then load from a path, string or stream, so external
 * resources such as DTDs are not resolved. The other helpers pass their arguments straight to the
 * matching DOM member and return what it returns.
 */
using System.IO;
using System.Xml;

internal partial class XmlHelper
{
	internal static XmlDocument LoadFromFile(string path)
	{
		XmlDocument xmlDocument = new XmlDocument();
		// The resolver has to be cleared before Load, because loading is when external references
		// would be fetched.
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(path);
		return xmlDocument;
	}

	internal static XmlDocument LoadFromString(string xml)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xml);
		return xmlDocument;
	}

	internal static XmlDocument LoadFromStream(Stream stream)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(stream);
		return xmlDocument;
	}

	internal static XmlDocument LoadFromStreamPreserveWhitespace(Stream stream)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		// Set before Load so that whitespace-only text is kept as nodes; the other loaders drop
		// insignificant whitespace.
		xmlDocument.PreserveWhitespace = true;
		xmlDocument.Load(stream);
		return xmlDocument;
	}

	/// <summary>
	/// True only for the self-closing form such as &lt;a/&gt;, not for &lt;a&gt;&lt;/a&gt;.
	/// </summary>
	public static bool IsEmptyElement(XmlElement element)
	{
		return element.IsEmpty;
	}

	internal static XmlNodeList GetElementsByTagName(XmlElement element, string name)
	{
		return element.GetElementsByTagName(name);
	}

	internal static XmlNodeList GetElementsByTagNameNs(XmlElement element, string localName, string namespaceUri)
	{
		return element.GetElementsByTagName(localName, namespaceUri);
	}

	/// <summary>
	/// Matches on local name alone and ignores prefix and namespace, so with duplicates the first
	/// attribute in document order wins; returns null when none match.
	/// </summary>
	internal static XmlAttribute FindAttributeByLocalName(XmlElement element, string localName)
	{
		XmlAttributeCollection attributes = element.Attributes;
		for (int i = 0; i < attributes.Count; i++)
		{
			XmlAttribute xmlAttribute = attributes[i];
			if (xmlAttribute.LocalName == localName)
			{
				return xmlAttribute;
			}
		}
		return null;
	}

	internal static XmlAttribute GetAttributeNs(XmlElement element, string localName, string namespaceUri)
	{
		// The indexer returns null when no attribute has this local name and namespace URI.
		return element.Attributes[localName, namespaceUri];
	}

	internal static XmlAttribute AppendAttribute(XmlNode node, XmlAttribute attribute)
	{
		return node.Attributes.Append(attribute);
	}

	internal static XmlNode GetFirstChild(XmlNode node)
	{
		return node.FirstChild;
	}

	internal static XmlNode InsertNodeBefore(XmlNode parent, XmlNode newChild, XmlNode refChild)
	{
		// With a null refChild the framework appends newChild as the last child.
		return parent.InsertBefore(newChild, refChild);
	}

	internal static void SetInnerXml(XmlNode node, string xml)
	{
		node.InnerXml = xml;
	}

	internal static string GetInnerXml(XmlNode node)
	{
		return node.InnerXml;
	}

	internal static void SetInnerText(XmlNode node, string text)
	{
		node.InnerText = text;
	}

	internal static string GetInnerText(XmlNode node)
	{
		return node.InnerText;
	}

	/// <summary>
	/// Always returns 0 and never reads from the reader.
	/// </summary>
	internal static int GetReaderDepth(XmlTextReader reader)
	{
		return 0;
	}

	/// <summary>
	/// Always returns null and never reads from the reader.
	/// </summary>
	internal static string GetReaderValue(XmlTextReader reader, int index)
	{
		return null;
	}

	internal static string GetReaderName(XmlTextReader reader, int index)
	{
		return null;
	}

	public static XmlNodeType GetNodeType(XmlNode node)
	{
		return node.NodeType;
	}

	internal static void RemoveAttribute(XmlElement element, string name)
	{
		// Matches by qualified name; if no attribute has that name, the element is left unchanged.
		element.RemoveAttribute(name);
	}
}
