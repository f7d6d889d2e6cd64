/*
 * Static helpers over System.Xml that create readers and writers, load, save and serialise
 * XmlDocument objects, and run XPath queries with optional prefix-to-URI tables. Every reader and
 * document built here has its XmlResolver set to null before parsing, so no external DTDs or
 * entities are fetched. Namespace tables are Hashtables whose keys and values must both be
 * strings, or the casts throw.
 */
using System.Xml;
using System.IO;
using System.Collections;
using WelriTec;

internal class XmlHelper
{
	/// <summary>
	/// Private constructor, so other code cannot create an instance of this static-only class.
	/// </summary>
	private XmlHelper()
	{
	}

	public static XmlTextWriter CreateWriter(Stream stream, System.Text.Encoding encoding)
	{
		// The StreamWriter supplies the encoding and the line terminator. The XmlTextWriter wraps
		// it, so closing the returned writer also closes the stream.
		StreamWriter streamWriter = new StreamWriter(stream, encoding);
		streamWriter.NewLine = BookmarkStart.b("", 16);
		return new XmlTextWriter(streamWriter);
	}

	public static XmlTextReader CreateReader(Stream stream)
	{
		XmlTextReader xmlTextReader = new XmlTextReader(stream);
		xmlTextReader.XmlResolver = null;
		return xmlTextReader;
	}

	/// <summary>
	/// Prefixes from namespaces are registered on a parser context before reading, so the xml text
	/// can use them without declaring them itself. A null table leaves only the built-in xml and
	/// xmlns prefixes.
	/// </summary>
	public static XmlTextReader CreateReader(string xml, Hashtable namespaces)
	{
		NameTable nameTable = new NameTable();
		XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(nameTable);
		if (namespaces != null)
		{
			foreach (DictionaryEntry dictionaryEntry in namespaces)
			{
				xmlNamespaceManager.AddNamespace((string)dictionaryEntry.Key, (string)dictionaryEntry.Value);
			}
		}
		XmlParserContext context = new XmlParserContext(nameTable, xmlNamespaceManager, null, XmlSpace.Default);
		XmlTextReader xmlTextReader = new XmlTextReader(xml, XmlNodeType.Document, context);
		xmlTextReader.XmlResolver = null;
		return xmlTextReader;
	}

	public static XmlDocument LoadDocument(string xml, bool preserveWhitespace)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.PreserveWhitespace = preserveWhitespace;
		xmlDocument.LoadXml(xml);
		return xmlDocument;
	}

	public static XmlDocument LoadDocument(Stream stream, bool preserveWhitespace)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.PreserveWhitespace = preserveWhitespace;
		xmlDocument.Load(stream);
		return xmlDocument;
	}

	/// <summary>
	/// Only parses the file. A malformed file makes Load throw, while a well-formed one is
	/// discarded, so success simply means no exception.
	/// </summary>
	public static void ValidateFile(string fileName)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(fileName);
	}

	public static void Save(XmlDocument document, Stream stream)
	{
		document.Save(stream);
	}

	/// <summary>
	/// OuterXml returns the whole document as one string without writing it anywhere.
	/// </summary>
	public static string GetXml(XmlDocument document)
	{
		return document.OuterXml;
	}

	/// <summary>
	/// Copies each matched node into a new ArrayList in document order, and no match gives an empty
	/// list. With namespaces, a fresh manager maps each prefix for the XPath. Without one, an xpath
	/// that uses prefixes cannot be resolved.
	/// </summary>
	public static IList SelectNodes(XmlElement element, string xpath, Hashtable namespaces)
	{
		ArrayList arrayList = new ArrayList();
		XmlNodeList xmlNodeList;
		if (namespaces != null)
		{
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(new NameTable());
			foreach (DictionaryEntry dictionaryEntry in namespaces)
			{
				namespaceManager.AddNamespace((string)dictionaryEntry.Key, (string)dictionaryEntry.Value);
			}
			xmlNodeList = element.SelectNodes(xpath, namespaceManager);
		}
		else
		{
			xmlNodeList = element.SelectNodes(xpath);
		}
		foreach (XmlNode xmlNode in xmlNodeList)
		{
			arrayList.Add(xmlNode);
		}
		return arrayList;
	}

	/// <summary>
	/// Uses the same namespace handling as SelectNodes but returns only the first match, or null
	/// when nothing matches.
	/// </summary>
	public static XmlNode SelectSingleNode(XmlElement element, string xpath, Hashtable namespaces)
	{
		if (namespaces != null)
		{
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(new NameTable());
			foreach (DictionaryEntry dictionaryEntry in namespaces)
			{
				namespaceManager.AddNamespace((string)dictionaryEntry.Key, (string)dictionaryEntry.Value);
			}
			return element.SelectSingleNode(xpath, namespaceManager);
		}
		return element.SelectSingleNode(xpath);
	}
}
