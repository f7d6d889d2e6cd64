/*
 * Static helpers that create XML readers and writers, and that load, save, serialise and query
 * XmlDocument objects. Every reader and document created here has its XmlResolver set to null, so
 * external DTDs and entities named in the XML are not resolved. The two query helpers take an
 * optional table mapping prefixes to namespace URIs. When the table is given they build a
 * namespace manager from it, and otherwise they run the XPath without one.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Collections;
using LanvoDex.Actions;

internal class XmlHelper
{
	#region Methods

	/// <summary>
	/// The private constructor keeps the class from being instantiated; every member is static.
	/// </summary>
	private XmlHelper()
	{
	}

	public static XmlTextWriter CreateXmlWriter(Stream stream, Encoding encoding)
	{
		// create the writer
		StreamWriter streamWriter = new StreamWriter(
			stream, encoding);
		// Replaces the StreamWriter's default line terminator with this string.
		streamWriter.NewLine = PdfNamedAction.b("", 17);

		return new XmlTextWriter(streamWriter);
	}

	public static XmlTextReader CreateXmlReader(Stream stream)
	{
		XmlTextReader reader = new XmlTextReader(stream);
		reader.XmlResolver = null;

		return reader;
	}

	/// <summary>
	/// The prefixes in the table become known to the parser through the parser context, so the XML
	/// text can use them without declaring them. Keys and values must be strings or the cast
	/// throws. A null table adds no prefixes.
	/// </summary>
	public static XmlTextReader CreateXmlReaderWithNamespaces(string xml, Hashtable namespaces)
	{
		System.Xml.NameTable nameTable = new System.Xml.NameTable();
		XmlNamespaceManager namespaceManager = new XmlNamespaceManager(nameTable);

		if (namespaces != null)
		{
			foreach (DictionaryEntry entry in namespaces)
			{
				namespaceManager.AddNamespace((string)entry.Key, (string)entry.Value);
			}
		}

		XmlParserContext ctx = new XmlParserContext(nameTable, namespaceManager,
			null, XmlSpace.Default);

		// Create the reader.
		var reader = new XmlTextReader(xml, XmlNodeType.Document, ctx);
		reader.XmlResolver = null;
		return reader;
	}

	public static XmlDocument ParseXml(string text, bool preserveWhitespace)
	{
		var document = new XmlDocument();
		document.XmlResolver = null;
		document.PreserveWhitespace = preserveWhitespace;
		document.LoadXml(text);
		return document;
	}

	public static XmlDocument LoadXmlDocument(Stream stream, bool preserveWhitespace)
	{
		XmlDocument document = new XmlDocument();
		document.XmlResolver = null;
		document.PreserveWhitespace = preserveWhitespace;
		document.Load(stream);
		return document;
	}

	/// <summary>
	/// The loaded document is not returned, so this method's only visible effect is an exception
	/// when the file cannot be read or parsed.
	/// </summary>
	public static void LoadXmlFile(string path)
	{
		var document = new XmlDocument();
		document.XmlResolver = null;

		document.Load(path);
		return;
	}

	public static void SaveXmlDocument(XmlDocument document, Stream stream)
	{
		document.Save(stream);
		return;
	}

	public static string XmlToString(XmlDocument document)
	{
		// OuterXml includes the whole document, the XML declaration included if the document has
		// one.
		return document.OuterXml;
	}

	/// <summary>
	/// The matches are copied into a new ArrayList, so an XPath that matches nothing yields an
	/// empty list rather than null. Each call builds a fresh namespace manager.
	/// </summary>
	public static IList SelectNodesWithNamespaces(
		XmlElement element, string xpath, Hashtable namespaces)
	{
		XmlNodeList nodes;
		ArrayList result = new ArrayList();

		if (namespaces != null)
		{
			// Create the namespace manager.
			XmlNamespaceManager namespaceManager = new
				 XmlNamespaceManager(new System.Xml.NameTable());
			foreach (DictionaryEntry entry in namespaces)
			{
				namespaceManager.AddNamespace(
					(string)entry.Key, (string)entry.Value);
			}

			nodes = element.SelectNodes(xpath, namespaceManager);
		}
		else
		{
			nodes = element.SelectNodes(xpath);
		}

		foreach (XmlNode node in nodes)
		{
			result.Add(node);
		}

		return result;
	}

	/// <summary>
	/// Returns the first node in document order that matches the XPath, or null when none does.
	/// </summary>
	public static XmlNode SelectSingleNodeWithNamespaces(XmlElement element, string xpath, Hashtable namespaces)
	{
		XmlNode node;

		if (namespaces != null)
		{
			// Create the namespace manager.
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager (new System.Xml.NameTable());
			foreach (DictionaryEntry entry in namespaces)
			{
				namespaceManager.AddNamespace((string)entry.Key, (string)entry.Value);
			}
			node = element.SelectSingleNode(xpath, namespaceManager);
		}
		else
		{
			node = element.SelectSingleNode(xpath);
		}

		// Return the node.
		return node;
	}

	#endregion
}
