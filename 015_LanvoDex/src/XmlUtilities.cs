using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal class XmlUtilities
{
	private XmlUtilities()
	{
	}

	public static XmlTextWriter CreateWriter(Stream output, Encoding encoding)
	{
		StreamWriter streamWriter = new StreamWriter(output, encoding);
		streamWriter.NewLine = "\n";
		return new XmlTextWriter(streamWriter);
	}

	public static XmlTextReader CreateReader(Stream data)
	{
		return new XmlTextReader(data)
		{
			XmlResolver = null
		};
	}

	public static XmlTextReader CreateReaderWithNamespaces(string xml, Hashtable namespaces)
	{
		System.Xml.NameTable nameTable = new System.Xml.NameTable();
		XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(nameTable);
		if (namespaces != null)
		{
			foreach (DictionaryEntry dictionaryEntry in namespaces)
			{
				xmlNamespaceManager.AddNamespace((string)dictionaryEntry.Key, (string)dictionaryEntry.Value);
			}
		}
		return new XmlTextReader(xml, XmlNodeType.Document, new XmlParserContext(nameTable, xmlNamespaceManager, null, XmlSpace.Default))
		{
			XmlResolver = null
		};
	}

	public static XmlDocument ParseXml(string xml, bool preserveWhiteSpace)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.PreserveWhitespace = preserveWhiteSpace;
		xmlDocument.LoadXml(xml);
		return xmlDocument;
	}

	public static XmlDocument LoadXmlDocument(Stream data, bool preserveWhiteSpace)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.PreserveWhitespace = preserveWhiteSpace;
		xmlDocument.Load(data);
		return xmlDocument;
	}

	public static void LoadXmlFile(string file)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(file);
	}

	public static void SaveXml(XmlDocument doc, Stream file)
	{
		doc.Save(file);
	}

	public static string ToXmlString(XmlDocument doc)
	{
		return doc.OuterXml;
	}

	public static IList SelectNodes(XmlElement element, string xpath, Hashtable namespaces)
	{
		ArrayList arrayList = new ArrayList();
		XmlNodeList xmlNodeList;
		if (namespaces == null)
		{
			xmlNodeList = element.SelectNodes(xpath);
		}
		else
		{
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(new System.Xml.NameTable());
			foreach (DictionaryEntry dictionaryEntry in namespaces)
			{
				xmlNamespaceManager.AddNamespace((string)dictionaryEntry.Key, (string)dictionaryEntry.Value);
			}
			xmlNodeList = element.SelectNodes(xpath, xmlNamespaceManager);
		}
		foreach (XmlNode xmlNode in xmlNodeList)
		{
			arrayList.Add(xmlNode);
		}
		return arrayList;
	}

	public static XmlNode SelectSingleNode(XmlElement element, string xpath, Hashtable namespaces)
	{
		XmlNode result;
		if (namespaces == null)
		{
			result = element.SelectSingleNode(xpath);
		}
		else
		{
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(new System.Xml.NameTable());
			foreach (DictionaryEntry dictionaryEntry in namespaces)
			{
				xmlNamespaceManager.AddNamespace((string)dictionaryEntry.Key, (string)dictionaryEntry.Value);
			}
			result = element.SelectSingleNode(xpath, xmlNamespaceManager);
		}
		return result;
	}
}
