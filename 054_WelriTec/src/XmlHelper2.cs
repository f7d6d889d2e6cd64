/*
 * Sets up System.Xml readers, writers and XmlDocuments with XmlResolver set to null, so external
 * resources such as DTDs are not resolved. It also runs XPath queries that take an optional table
 * mapping prefixes to namespace URIs.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal class XmlHelper2
{
	private XmlHelper2()
	{
	}

	public static XmlTextWriter CreateWriter(Stream stream, Encoding encoding)
	{
		StreamWriter writer = new StreamWriter(stream, encoding);
		// Forces a line feed as the newline, so written line endings do not depend on the platform
		// default.
		writer.NewLine = "\n";
		return new XmlTextWriter(writer);
	}

	public static XmlTextReader CreateReader(Stream stream)
	{
		XmlTextReader reader = new XmlTextReader(stream);
		reader.XmlResolver = null;
		return reader;
	}

	public static XmlTextReader CreateNamespacedReader(string xml, Hashtable namespaces)
	{
		// The parser context supplies these prefixes, so the XML string can use prefixes it never
		// declares itself. Keys are prefixes and values are URIs; a null table adds none.
		NameTable nt = new NameTable();
		XmlNamespaceManager mgr = new XmlNamespaceManager(nt);
		if (namespaces != null)
		{
			foreach (DictionaryEntry de in namespaces)
			{
				mgr.AddNamespace((string)de.Key, (string)de.Value);
			}
		}

		XmlParserContext ctx = new XmlParserContext(nt, mgr, null, XmlSpace.Default);
		XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Document, ctx);
		reader.XmlResolver = null;
		return reader;
	}

	public static XmlDocument ParseXml(string xml, bool preserveWhitespace)
	{
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.PreserveWhitespace = preserveWhitespace;
		doc.LoadXml(xml);
		return doc;
	}

	public static XmlDocument LoadDocument(Stream stream, bool preserveWhitespace)
	{
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.PreserveWhitespace = preserveWhitespace;
		doc.Load(stream);
		return doc;
	}

	public static void LoadFile(string url)
	{
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.Load(url);
	}

	public static void SaveDocument(XmlDocument doc, Stream stream)
	{
		doc.Save(stream);
	}

	public static string ToXmlString(XmlDocument doc)
	{
		return doc.OuterXml;
	}

	/// <summary>
	/// A fresh namespace manager is built on each call. With a null table, the XPath must not use
	/// prefixes. The matches are copied into an ArrayList, so callers get a plain IList that stays
	/// valid apart from the XmlNodeList.
	/// </summary>
	public static IList SelectNodeList(XmlElement element, string xpath, Hashtable namespaces)
	{
		XmlNodeList list;
		XmlNamespaceManager mgr;
		ArrayList results = new ArrayList();

		if (namespaces == null)
		{
			list = element.SelectNodes(xpath);
		}
		else
		{
			mgr = new XmlNamespaceManager(new NameTable());
			foreach (DictionaryEntry de in namespaces)
			{
				mgr.AddNamespace((string)de.Key, (string)de.Value);
			}
			list = element.SelectNodes(xpath, mgr);
		}

		foreach (XmlNode node in list)
		{
			results.Add(node);
		}

		return results;
	}

	/// <summary>
	/// Handles prefixes the same way as SelectNodeList, and returns null when nothing matches.
	/// </summary>
	public static XmlNode SelectSingleNode(XmlElement element, string xpath, Hashtable namespaces)
	{
		XmlNode result;
		XmlNamespaceManager mgr;

		if (namespaces == null)
		{
			result = element.SelectSingleNode(xpath);
		}
		else
		{
			mgr = new XmlNamespaceManager(new NameTable());
			foreach (DictionaryEntry de in namespaces)
			{
				mgr.AddNamespace((string)de.Key, (string)de.Value);
			}
			result = element.SelectSingleNode(xpath, mgr);
		}

		return result;
	}
}
