/*
 * Gives static helpers that create XML readers and writers, parse and load XmlDocument instances,
 * save and serialize them, and run XPath queries with an optional Hashtable that maps prefixes to
 * URIs. The document-parsing helpers and the string-based text reader set XmlResolver to null, so
 * DTDs and other external references are not fetched. Each try block rethrows unchanged, so
 * exceptions reach callers with their original stack trace.
 */
using System.Text;
using System.Collections;
using System.Xml;
using System.IO;
 
internal class XmlHelper
{
    private XmlHelper()
    {
    }

    public static DocumentWriter CreateStreamWriter(Stream stream, Encoding encoding)
    {
        try
        {
            StreamWriter _streamWriter = new StreamWriter(stream, encoding);

            _streamWriter.NewLine = "\r";

            return new DocumentWriter(stream);
        }
        catch
        {
            throw;
        }
    }

    /// <summary>
    /// With default reader settings, closing the reader leaves the stream open, and DTD processing
    /// is prohibited, so a document that contains a DTD throws.
    /// </summary>
    public static XmlReader CreateXmlReader(Stream stream)
    {
        try
        {
            XmlReader _reader = XmlReader.Create(stream);
            return _reader;
        }
        catch
        {
            throw;
        }
    }

    /// <summary>
    /// Each Hashtable entry maps a prefix key to a namespace URI, and both are cast to string, so
    /// entries that are not strings throw InvalidCastException. The shared name table and manager
    /// go into the parser context, so prefixed names in the XML resolve without declarations of
    /// their own.
    /// </summary>
    public static XmlTextReader CreateXmlTextReader(string xml, Hashtable namespaces)
    {
        XmlNameTable _nameTable = new NameTable();
        XmlNamespaceManager _manager = new XmlNamespaceManager(_nameTable);

        if (namespaces != null)
        {
            foreach (DictionaryEntry _entry in namespaces)
            {
                _manager.AddNamespace((string)_entry.Key, (string)_entry.Value);
            }
        }
        try
        {
            XmlParserContext _context = new XmlParserContext(_nameTable, _manager, null, XmlSpace.Default);
            // XmlNodeType.Document makes the reader parse the string as a complete document rather
            // than a fragment.
            XmlTextReader _textReader = new XmlTextReader(xml, XmlNodeType.Document, _context);
            // We never want to process external resources for security purposes
            _textReader.XmlResolver = null;

            return _textReader;
        }
        catch
        {
            throw;
        }
    }

    public static XmlDocument ParseXml(string xml, bool preserveWhitespace)
    {
        try
        {
            XmlDocument _document = new XmlDocument();
            _document.XmlResolver = null;
            // PreserveWhitespace has to be set before LoadXml for insignificant whitespace nodes
            // to be kept.
            _document.PreserveWhitespace = preserveWhitespace;
            _document.LoadXml(xml);
            return _document;
        }
        catch
        {
            throw;
        }
    }

    public static XmlDocument LoadXmlFromStream(Stream stream, bool preserveWhitespace)
    {
        try
        {
            XmlDocument _document = new XmlDocument();
            _document.XmlResolver = null;

            _document.PreserveWhitespace = preserveWhitespace;
            _document.Load(stream);
            return _document;
        }
        catch
        {
            throw;
        }
    }

    /// <summary>
    /// The loaded document is not returned; the call completes only if the file exists and parses,
    /// and otherwise the load exception propagates.
    /// </summary>
    public static void LoadXmlFile(string fileName)
    {
        try
        {
            XmlDocument _document = new XmlDocument();
            _document.XmlResolver = null;
            _document.Load(fileName);

        }
        catch
        {
            throw;
        }
    }

    public static void SaveXmlDocument(XmlDocument document, Stream stream)
    {
        try
        {
            document.Save(stream);
        }
        catch
        {
            throw;
        }
    }

    public static string GetOuterXml(XmlDocument document)
    {
        try
        {
            return document.OuterXml;
        }
        catch
        {
            throw;
        }
    }

    /// <summary>
    /// Copies the live XmlNodeList into an ArrayList, so later changes to the tree leave the
    /// returned list as it is. With a null namespaces table, an XPath that uses prefixes throws
    /// XPathException because no manager resolves them.
    /// </summary>
    public static IList SelectNodes(XmlElement element, string xpath, Hashtable namespaces)
    {
        try
        {
            ArrayList _list = new ArrayList();

            XmlNodeList _listNodes = null;
            XmlNamespaceManager _manager = null;

            if (namespaces != null)
            {
                _manager = new XmlNamespaceManager(new NameTable());
                foreach (DictionaryEntry _entry in namespaces)
                {
                    _manager.AddNamespace((string)_entry.Key, (string)_entry.Value);
                }
                _listNodes = element.SelectNodes(xpath, _manager);
            }
            else
            {
                _listNodes = element.SelectNodes(xpath);

            }

            foreach (System.Xml.XmlNode _node in _listNodes)
            {
                _list.Add(_node);
            }

            return _list;
        }
        catch
        {
            throw;
        }
    }

    /// <summary>
    /// Returns the first match in document order, or null when nothing matches; namespaces are
    /// handled as in SelectNodes.
    /// </summary>
    public static System.Xml.XmlNode SelectSingleNode(XmlElement element, string xpath, Hashtable namespaces)
    {
        XmlNamespaceManager _manager;
        System.Xml.XmlNode _result;
        try
        {
            if (namespaces != null)
            {
                _manager = new XmlNamespaceManager(new NameTable());
                foreach (DictionaryEntry _entry in namespaces)
                {
                    _manager.AddNamespace((string)_entry.Key, (string)_entry.Value);
                }
                _result = element.SelectSingleNode(xpath, _manager);
            }
            else
            {
                _result = element.SelectSingleNode(xpath);
            }

        }
        catch
        {
            throw;
        }

        return _result;
    }
}
