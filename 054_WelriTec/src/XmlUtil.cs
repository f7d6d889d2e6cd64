/*
 * Static helpers that create XML readers, writers and documents over streams or strings, and that
 * run XPath queries with optional namespace prefixes. Every reader and document built here sets
 * XmlResolver to null, so external DTDs and entities are not fetched during parsing. Namespace
 * tables are Hashtables that map prefix strings to URI strings, and a key or value that is not a
 * string fails with InvalidCastException.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

class XmlUtil
{

    /// <summary>
    /// The private constructor means the class is used only through its static methods.
    /// </summary>
    private XmlUtil()
    {

    }

    public static XmlTextWriter CreateWriter(Stream stream, Encoding encoding)
    {

        // The caller owns the returned writer and must flush or close it, because output is
        // buffered in this StreamWriter.
        StreamWriter streamWriter = new StreamWriter(stream, encoding);
        streamWriter.NewLine = WelriTec.BookmarkStart.b("", 19);

        return new XmlTextWriter(streamWriter);
    }

    public static XmlTextReader CreateReader(Stream stream)
    {

        XmlTextReader reader = new XmlTextReader(stream);
        reader.XmlResolver = null;

        return reader;
    }

    public static XmlTextReader CreateReader(String xml, Hashtable namespaces)
    {

        NameTable nameTable = new NameTable();
        XmlNamespaceManager namespaceManager = new XmlNamespaceManager(nameTable);

        // Declaring the prefixes in the parser context lets the XML string use them without its
        // own xmlns declarations; a null table adds none.
        if (namespaces != null)
        {
            foreach (DictionaryEntry entry in namespaces)
            {
                namespaceManager.AddNamespace((String) entry.Key, (String) entry.Value);
            }
        }

        XmlParserContext context = new XmlParserContext(nameTable, namespaceManager, null, XmlSpace.Default);
        XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Document, context);
        reader.XmlResolver = null;

        return reader;
    }

    public static XmlDocument LoadXml(String xml, bool preserveWhitespace)
    {

        XmlDocument document = new XmlDocument();
        document.XmlResolver = null;
        document.PreserveWhitespace = preserveWhitespace;
        document.LoadXml(xml);

        return document;
    }

    public static XmlDocument Load(Stream stream, bool preserveWhitespace)
    {

        XmlDocument document = new XmlDocument();
        document.XmlResolver = null;
        document.PreserveWhitespace = preserveWhitespace;
        document.Load(stream);

        return document;
    }

    public static void LoadFile(String path)
    {

        XmlDocument document = new XmlDocument();
        document.XmlResolver = null;
        document.Load(path);
    }

    public static void Save(XmlDocument document, Stream stream)
    {

        document.Save(stream);
    }

    public static String GetXml(XmlDocument document)
    {

        return document.OuterXml;
    }

    public static IList SelectNodes(XmlElement element, String xpath, Hashtable namespaces)
    {

        XmlNodeList nodes;

        // Without a table, an XPath that contains a prefix fails, because no manager is there to
        // resolve it; with a table, each entry is registered before the query runs.
        if (namespaces == null)
        {
            nodes = element.SelectNodes(xpath);
        }
        else
        {
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(new NameTable());

            foreach (DictionaryEntry entry in namespaces)
            {
                namespaceManager.AddNamespace((String) entry.Key, (String) entry.Value);
            }

            nodes = element.SelectNodes(xpath, namespaceManager);
        }

        // The matching nodes are copied in document order into an ArrayList so callers get an
        // IList; no matches gives an empty list.
        ArrayList result = new ArrayList();

        foreach (XmlNode node in nodes)
        {
            result.Add(node);
        }

        return result;
    }

    public static XmlNode SelectSingleNode(XmlElement element, String xpath, Hashtable namespaces)
    {

        XmlNode returnedNode;

        if (namespaces == null)
        {
            // Returns the first match in document order, or null when nothing matches.
            returnedNode = element.SelectSingleNode(xpath);
        }
        else
        {
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(new NameTable());

            foreach (DictionaryEntry entry in namespaces)
            {
                namespaceManager.AddNamespace((String) entry.Key, (String) entry.Value);
            }

            returnedNode = element.SelectSingleNode(xpath, namespaceManager);
        }

        return returnedNode;
    }
}
