/*
 * Thin static wrappers over System.Xml that load documents and read or change elements, attributes
 * and node content. Each loader builds a new XmlDocument, clears its XmlResolver before loading so
 * external references such as DTDs are not fetched, and returns it. The other helpers each forward
 * to one XmlNode or XmlElement member, so a null node argument fails with the framework's own
 * exception.
 */
using System.IO;
using System.Xml;

internal class XmlHelper2
{
	internal static XmlDocument LoadDocumentFromFile(string filename)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(filename);
		return xmlDocument;
	}

	internal static XmlDocument LoadDocumentFromXml(string xml)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xml);
		return xmlDocument;
	}

	internal static XmlDocument LoadDocumentFromStream(Stream stream)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(stream);
		return xmlDocument;
	}

	/// <summary>
	/// Same as the stream loader but keeps whitespace-only text nodes, so that whitespace survives
	/// a later save.
	/// </summary>
	internal static XmlDocument LoadDocumentPreservingWhitespace(Stream A_0)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.PreserveWhitespace = true;
		xmlDocument.Load(A_0);
		return xmlDocument;
	}

	public static bool IsElementEmpty(XmlElement A_0)
	{
		return A_0.IsEmpty;
	}

	/// <summary>
	/// Matches all descendants by qualified name, with "*" matching every element.
	/// </summary>
	internal static XmlNodeList GetElementsByTagName(XmlElement A_0, string A_1)
	{
		return A_0.GetElementsByTagName(A_1);
	}

	internal static XmlNodeList GetElementsByTagNameNs(XmlElement A_0, string A_1, string A_2)
	{
		return A_0.GetElementsByTagName(A_1, A_2);
	}

	/// <summary>
	/// Compares only the local name, so both p:id and id match "id"; the first match in attribute
	/// order wins, and null means none matched.
	/// </summary>
	internal static XmlAttribute FindAttributeByLocalName(XmlElement result, string name)
	{
		foreach (XmlAttribute xmlAttribute in result.Attributes)
		{
			if (xmlAttribute.LocalName == name)
			{
				return xmlAttribute;
			}
		}
		return null;
	}

	/// <summary>
	/// Looks up by local name and namespace URI, and returns null when absent.
	/// </summary>
	internal static XmlAttribute GetAttributeNs(XmlElement A_0, string A_1, string A_2)
	{
		return A_0.Attributes[A_1, A_2];
	}

	internal static XmlAttribute AppendAttribute(XmlNode A_0, XmlAttribute A_1)
	{
		return A_0.Attributes.Append(A_1);
	}

	internal static XmlNode GetFirstChild(XmlNode A_0)
	{
		return A_0.FirstChild;
	}

	internal static XmlNode InsertChildBefore(XmlNode A_0, XmlNode A_1, XmlNode A_2)
	{
		return A_0.InsertBefore(A_1, A_2);
	}

	/// <summary>
	/// Replaces all children with the parsed markup; malformed markup throws XmlException.
	/// </summary>
	internal static void SetInnerXml(XmlNode A_0, string A_1)
	{
		A_0.InnerXml = A_1;
	}

	internal static string GetInnerXml(XmlNode A_0)
	{
		return A_0.InnerXml;
	}

	internal static void SetInnerText(XmlNode A_0, string A_1)
	{
		A_0.InnerText = A_1;
	}

	internal static string GetInnerText(XmlNode A_0)
	{
		return A_0.InnerText;
	}

	internal static int GetReaderDepth(XmlTextReader A_0)
	{
		return 0;
	}

	internal static string GetReaderValue(XmlTextReader A_0, int A_1)
	{
		return null;
	}

	internal static string GetReaderName(XmlTextReader A_0, int A_1)
	{
		return null;
	}

	public static XmlNodeType GetNodeType(XmlNode A_0)
	{
		return A_0.NodeType;
	}

	internal static void RemoveAttribute(XmlElement A_0, string A_1)
	{
		A_0.RemoveAttribute(A_1);
	}
}
