/*
 * Wraps System.Xml to build readers, writers and XmlDocument objects from streams, strings or file
 * names, to save documents, and to run XPath queries on an element. The document builders and the
 * file-name reader set XmlResolver to null, so external DTDs and entities are not fetched. The
 * file reader and both XPath helpers copy a Hashtable of prefix-to-URI pairs into an
 * XmlNamespaceManager before use; a null table registers no prefixes. The class holds no state,
 * and its private constructor leaves only static calls.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

/// <summary>
/// Helps to parse XML and execute expression of xPath.
/// </summary>
internal class XmlParser
{
	private XmlParser()
	{
	}

	public static XmlOutputWriter CreateWriter(Stream stream, Encoding encoding)
	{
		System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(stream, encoding);
		streamWriter.NewLine = string.Empty;
		return new XmlOutputWriter(stream);
	}

	public static XmlReader CreateReader(Stream stream)
	{
		XmlReader result = XmlReader.Create(stream);
		return result;
	}

	/// <summary>
	/// Each key of nsManager is a prefix and each value a namespace URI; both must be strings or
	/// the casts throw. The manager shares the reader's NameTable and is passed through the
	/// context, so the parsed file may use these prefixes without declaring them.
	/// </summary>
	public static XmlTextReader CreateReader(string fileName, Hashtable nsManager)
	{
		NameTable ns = new NameTable();
		XmlNamespaceManager mgr = new XmlNamespaceManager(ns);
		if (nsManager != null)
		{
			IDictionaryEnumerator dictionaryEnumerator = nsManager.GetEnumerator();
			try
			{
				while (dictionaryEnumerator.MoveNext())
				{
					DictionaryEntry dictionaryEntry2 = (DictionaryEntry)dictionaryEnumerator.Current;
					mgr.AddNamespace((string)dictionaryEntry2.Key, (string)dictionaryEntry2.Value);
				}
			}
			finally
			{
				// Disposes the enumerator only when it implements IDisposable, matching what
				// foreach does.
				System.IDisposable disposable = dictionaryEnumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		XmlParserContext context = new XmlParserContext(ns, mgr, null, XmlSpace.Default);
		XmlTextReader xmlTextReader = new XmlTextReader(fileName, XmlNodeType.Document, context);
		xmlTextReader.XmlResolver = null;
		return xmlTextReader;
	}

	/// <summary>
	/// LoadXml throws XmlException on malformed text; with preserverWhiteSpace set to false,
	/// insignificant whitespace nodes are dropped.
	/// </summary>
	public static XmlDocument CreateXmlDocument(string xml, bool preserverWhiteSpace)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.PreserveWhitespace = preserverWhiteSpace;
		xmlDocument.LoadXml(xml);
		return xmlDocument;
	}

	public static XmlDocument CreateXmlDocument(Stream stream, bool preserverWhiteSpace)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.PreserveWhitespace = preserverWhiteSpace;
		xmlDocument.Load(stream);
		return xmlDocument;
	}

	/// <summary>
	/// Parses the file with no resolver and discards the result, so a malformed file surfaces as an
	/// XmlException.
	/// </summary>
	public static void SuppressExternalEntityLoading(string fileName)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(fileName);
	}

	public static void SaveXmlDocument(XmlDocument doc, Stream stream)
	{
		doc.Save(stream);
	}

	public static string SaveXmlDocument(XmlDocument doc)
	{
		return doc.OuterXml;
	}

	/// <summary>
	/// Matches are copied into an ArrayList in document order; no match gives an empty list. A
	/// prefixed expression with a null nsManager throws XPathException.
	/// </summary>
	public static IList SelectNodeListByXpath(XmlElement el, string expression, Hashtable nsManager)
	{
		IList list = new ArrayList();
		XmlNodeList xmlNodeList;
		if (nsManager == null)
		{
			xmlNodeList = el.SelectNodes(expression);
		}
		else
		{
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
			IDictionaryEnumerator dictionaryEnumerator = nsManager.GetEnumerator();
			try
			{
				while (dictionaryEnumerator.MoveNext())
				{
					DictionaryEntry dictionaryEntry2 = (DictionaryEntry)dictionaryEnumerator.Current;
					xmlNamespaceManager.AddNamespace((string)dictionaryEntry2.Key, (string)dictionaryEntry2.Value);
				}
			}
			finally
			{
				System.IDisposable disposable = dictionaryEnumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			xmlNodeList = el.SelectNodes(expression, xmlNamespaceManager);
		}
		foreach (XmlNode item in xmlNodeList)
		{
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// Returns the first match in document order, or null when nothing matches.
	/// </summary>
	public static XmlNode SelectSingleNodeByXpath(XmlElement el, string expression, Hashtable nsManager)
	{
		XmlNode result;
		if (nsManager == null)
		{
			result = el.SelectSingleNode(expression);
		}
		else
		{
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
			IDictionaryEnumerator dictionaryEnumerator = nsManager.GetEnumerator();
			try
			{
				while (dictionaryEnumerator.MoveNext())
				{
					DictionaryEntry dictionaryEntry2 = (DictionaryEntry)dictionaryEnumerator.Current;
					xmlNamespaceManager.AddNamespace((string)dictionaryEntry2.Key, (string)dictionaryEntry2.Value);
				}
			}
			finally
			{
				System.IDisposable disposable = dictionaryEnumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			result = el.SelectSingleNode(expression, xmlNamespaceManager);
		}
		return result;
	}
}
