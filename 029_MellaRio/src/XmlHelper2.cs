/*
 * Thin static wrappers over the System.Xml document and node API. Four loaders build an
 * XmlDocument from a path, a string or a stream, and each clears XmlResolver before loading. The
 * remaining methods forward directly to node members for lookup, attribute handling, child
 * insertion and inner markup or text. The class holds no fields, so calls need no particular
 * order.
 */
using System.IO;
using System.Xml;

internal class XmlHelper2
{
	internal static XmlDocument LoadXmlFile(string path)
	{
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, external resources the document refers to, such as an external DTD or
		// entity, are not fetched during parsing.
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(path);
		return xmlDocument;
	}

	internal static XmlDocument ParseXml(string xml)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xml);
		return xmlDocument;
	}

	internal static XmlDocument LoadXmlStream(Stream stream)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(stream);
		return xmlDocument;
	}

	internal static XmlDocument LoadXmlStreamPreserveWhitespace(Stream stream)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		// Unlike the other loaders, this one keeps whitespace-only text nodes instead of dropping
		// them while loading.
		xmlDocument.PreserveWhitespace = true;
		xmlDocument.Load(stream);
		return xmlDocument;
	}

	public static bool IsElementEmpty(XmlElement element)
	{
		// True only for an element written in short form such as <a/>; an element written <a></a>
		// reports false even with no content.
		return element.IsEmpty;
	}

	internal static XmlNodeList GetElementsByTagName(XmlElement element, string name)
	{
		return element.GetElementsByTagName(name);
	}

	internal static XmlNodeList GetElementsByTagNameNs(XmlElement element, string localName, string namespaceUri)
	{
		// Matches both local name and namespace URI, so the same local name under another
		// namespace is not returned.
		return element.GetElementsByTagName(localName, namespaceUri);
	}

	/// <summary>
	/// Compares local names only, ignoring prefix and namespace, and returns the first match in
	/// attribute order, or null when none matches.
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
		// The two-key indexer returns null when no attribute has that local name in that
		// namespace.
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

	internal static XmlNode InsertChildBefore(XmlNode node, XmlNode newChild, XmlNode refChild)
	{
		// A null refChild makes InsertBefore append newChild as the last child.
		return node.InsertBefore(newChild, refChild);
	}

	internal static void SetInnerXml(XmlNode node, string xml)
	{
		// Setting InnerXml parses the string and replaces all existing children; malformed markup
		// throws an XmlException.
		node.InnerXml = xml;
	}

	internal static string GetInnerXml(XmlNode node)
	{
		return node.InnerXml;
	}

	internal static void SetInnerText(XmlNode node, string text)
	{
		// Setting InnerText replaces all children with a single text node, and markup characters
		// in the text are escaped.
		node.InnerText = text;
	}

	internal static string GetInnerText(XmlNode node)
	{
		return node.InnerText;
	}

	internal static int GetReaderAttributeCount(XmlTextReader reader)
	{
		return 0;
	}

	internal static string GetAttributeValueAt(XmlTextReader reader, int index)
	{
		return null;
	}

	internal static string GetAttributeNameAt(XmlTextReader reader, int index)
	{
		return null;
	}

	public static XmlNodeType GetNodeType(XmlNode node)
	{
		return node.NodeType;
	}

	internal static void RemoveAttributeByName(XmlElement element, string name)
	{
		// Removes by qualified name; nothing happens if the element has no such attribute.
		element.RemoveAttribute(name);
	}
}
