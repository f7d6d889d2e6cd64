/*
 * Static helpers that create XML readers and writers, load XmlDocument instances from strings,
 * streams or files, and run XPath selections on elements. Every reader and document created here
 * has its XmlResolver set to null, so external resources referenced by the XML are not resolved.
 * Namespace maps are passed as a Hashtable of prefix to URI and copied into a new
 * XmlNamespaceManager on each call.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal class XmlHelper
{
    /// <summary>
    /// The private constructor prevents instances, since every member is static.
    /// </summary>
    private XmlHelper()
    {
    }

    /// <summary>
    /// Wraps the stream in a StreamWriter with the given encoding and a NewLine taken from b, and
    /// the XmlTextWriter writes through that StreamWriter.
    /// </summary>
    public static XmlTextWriter CreateWriter(Stream stream, Encoding encoding)
    {
        int textKey = 3;
        StreamWriter writer = new StreamWriter(stream, encoding);
        writer.NewLine = LanvoDex.Actions.PdfNamedAction.b(string.Empty, textKey);
        return new XmlTextWriter(writer);
    }

    public static XmlTextReader CreateReader(Stream stream)
    {
        return new XmlTextReader(stream) { XmlResolver = null };
    }

    /// <summary>
    /// Pre-declares each prefix in namespaces so the xml string can use those prefixes without
    /// declaring them. The manager and the parser context share one NameTable. Keys and values are
    /// cast to string, so any non-string entry throws InvalidCastException.
    /// </summary>
    public static XmlTextReader CreateNamespacedReader(string xml, Hashtable namespaces)
    {
        NameTable nameTable = new NameTable();
        XmlNamespaceManager namespaceMgr = new XmlNamespaceManager(nameTable);
        if (namespaces != null)
        {
            foreach (DictionaryEntry entry in namespaces)
            {
                namespaceMgr.AddNamespace((string) entry.Key, (string) entry.Value);
            }
        }
        XmlParserContext context = new XmlParserContext(nameTable, namespaceMgr, null, XmlSpace.Default);
        XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Document, context);
        reader.XmlResolver = null;
        return reader;
    }

    public static XmlDocument ParseXml(string xml, bool preserveWhitespace)
    {
        // PreserveWhitespace is set before LoadXml, because it takes effect while the document is
        // loaded.
        XmlDocument document = new XmlDocument { PreserveWhitespace = preserveWhitespace };
        document.XmlResolver = null;
        document.LoadXml(xml);
        return document;
    }

    public static XmlDocument LoadXmlFromStream(Stream stream, bool preserveWhitespace)
    {
        XmlDocument document = new XmlDocument { PreserveWhitespace = preserveWhitespace };
        document.XmlResolver = null;
        document.Load(stream);
        return document;
    }

    /// <summary>
    /// Its only effect is the load itself, which throws if the file cannot be read or parsed.
    /// </summary>
    public static void LoadXmlFile(string fileName)
    {
        XmlDocument document = new XmlDocument();
        document.XmlResolver = null;
        document.Load(fileName);
    }

    public static void SaveXml(XmlDocument document, Stream stream)
    {
        document.Save(stream);
    }

    public static string GetXmlString(XmlDocument document)
    {
        return document.OuterXml;
    }

    /// <summary>
    /// Copies the matches into a new ArrayList, which is empty when nothing matches. Without
    /// namespaces, the plain SelectNodes overload is used, and any prefixed name in xpath then
    /// fails.
    /// </summary>
    public static IList SelectNodeList(XmlElement element, string xpath, Hashtable namespaces)
    {
        ArrayList list = new ArrayList();
        XmlNodeList nodes;
        if (namespaces != null)
        {
            XmlNamespaceManager xmlManager = new XmlNamespaceManager(new NameTable());
            foreach (DictionaryEntry entry in namespaces)
            {
                xmlManager.AddNamespace((string) entry.Key, (string) entry.Value);
            }
            nodes = element.SelectNodes(xpath, xmlManager);
        }
        else
        {
            nodes = element.SelectNodes(xpath);
        }
        foreach (XmlNode node in nodes)
        {
            list.Add(node);
        }
        return list;
    }

    /// <summary>
    /// Returns the first matching node or null. A namespace manager is built only when namespaces
    /// is not null.
    /// </summary>
    public static XmlNode SelectNode(XmlElement element, string xpath, Hashtable namespaces)
    {
        if (namespaces == null)
        {
            return element.SelectSingleNode(xpath);
        }
        XmlNamespaceManager namespaceMgr = new XmlNamespaceManager(new NameTable());
        foreach (DictionaryEntry entry in namespaces)
        {
            namespaceMgr.AddNamespace((string) entry.Key, (string) entry.Value);
        }
        return element.SelectSingleNode(xpath, namespaceMgr);
    }
}
