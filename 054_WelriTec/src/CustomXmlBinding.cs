/*
 * Finds XML nodes inside custom XML parts, using a stored XPath and optional namespace
 * declarations. A search looks up one part by id, or otherwise scans every part until one yields a
 * match. Each part's bytes are loaded into an XmlDocument and queried from its root, with a
 * namespace manager built from the declarations. Load or query errors are swallowed and treated as
 * no match, so callers get null rather than an exception.
 */
using System;
using System.Collections;
using System.IO;

using System.Xml;

using WelriTec.Documents.Markup;
internal class CustomXmlBinding
{
    /// <summary>
    /// Namespace declarations written as attribute text, which GetNamespaces turns into prefix/URI
    /// pairs; empty means queries run without a namespace manager.
    /// </summary>
    private string xmlContent;

    private string uri;

    /// <summary>
    /// Id passed to CustomXmlPartCollection.GetById to limit a search to one part.
    /// </summary>
    private string partId;

    internal CustomXmlBinding(string xmlContent, string uri, string partId)

    {
        this.xmlContent = xmlContent;
        this.uri = uri;
        this.partId = partId;
    }

    internal CustomXmlBinding(string uri, string partId)
        : this(string.Empty, uri, partId)
    {

    }

    /// <summary>
    /// With an empty part id, FindNodes returns null at once, while FindNodeByValue still searches
    /// when the uri is set.
    /// </summary>
    internal CustomXmlBinding(string uri)
        : this(uri, string.Empty)
    {

    }

    /// <summary>
    /// A shallow copy is enough because every field is an immutable string, so SetUri on the clone
    /// leaves this binding unchanged.
    /// </summary>
    internal CustomXmlBinding Clone()
    {
        CustomXmlBinding clone = (CustomXmlBinding)base.MemberwiseClone();

        return clone;
    }

    internal void SetUri(string value)
    {
        uri = value;
    }

    internal XmlNode FindNode(CustomXmlPartCollection parts)
    {
        return this.FindNodeByValue(parts, this.GetUri());
    }

    internal XmlNode FindNodeByValue(CustomXmlPartCollection parts, string xpath)
    {
        XmlNode xmlNode = null;
        // Only the part id and uri are checked here; an empty xpath argument is handled later by
        // SelectNodeWithNamespaces, which returns null.
        if (string.IsNullOrEmpty(this.GetPartId()) && string.IsNullOrEmpty(this.GetUri()))
        {
            xmlNode = null;
        }
        else
        {
            // A part found by id is the only one searched, even when it yields null; the scan
            // below runs only when the id matches nothing.
            if (parts.GetById(this.GetPartId()) != null)
            {
                return this.FindNodeInPart(parts.GetById(this.GetPartId()), xpath);
            }

            foreach (CustomXmlPart current in parts)
            {
                // The null check comes before each query, so the first part that returns a node
                // wins and later parts are never loaded.
                if (xmlNode != null)
                {
                    break;
                }
                xmlNode = this.FindNodeInPart(current, xpath);


            }
        }
        return xmlNode;
    }
    private XmlNode FindNodeInPart(CustomXmlPart part, string xpath)
    {
        XmlNode result = null;
        // Malformed data or an unknown XPath prefix becomes a null result, so a scan moves on to
        // the next part.
        try
        {
            XmlDocument xmlDocument = CustomXmlBinding.LoadDocument(new MemoryStream(part.Data), false);
            result = this.SelectNodeWithNamespaces(xmlDocument.DocumentElement, xpath, this.GetNamespaces());
        }
        catch (Exception)
        {


        }
        return result;
    }
    internal XmlNode SelectNodeFromStream(Stream stream, string tag)
    {
        XmlNode result = null;
        if (stream == null || stream.Length == 0L || string.IsNullOrEmpty(tag))
        {
            return null;
        }
        try
        {
            stream.Position = 0L;
            XmlDocument xmlDocument = CustomXmlBinding.LoadDocument(stream, false);
            XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
            
            // Prefix ns0 is bound to the URI ns0, so only elements whose namespace URI is
            // literally ns0 match.
            xmlNamespaceManager.AddNamespace("ns0", "ns0");
            // Only direct sdt children of the root are checked; the first whose sdtPr has a tag
            // attribute equal to the argument returns its sdtContent child, which may be null.
            XmlNodeList xmlNodeList = xmlDocument.DocumentElement.SelectNodes("ns0:sdt", xmlNamespaceManager);
            if (xmlNodeList != null)
            {
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    XmlNode xmlNode2 = xmlNode.SelectSingleNode("ns0:sdtPr", xmlNamespaceManager);
                    if (xmlNode2 != null)
                    {
                        foreach (XmlAttribute xmlAttribute in xmlNode2.Attributes)
                        {
                            if (xmlAttribute.LocalName == "tag")
                            {
                                if (xmlAttribute.Value == tag)
                                {
                                    return xmlNode.SelectSingleNode("ns0:sdtContent", xmlNamespaceManager);
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception)
        {


        }
        // Reached when nothing matched or loading failed; the stream is rewound so the caller can
        // read it again.
        stream.Position = 0L;
        return result;
    }
    internal XmlNodeList FindNodes(CustomXmlPartCollection parts, string xpath)
    {
        XmlNodeList result = null;
        // Unlike FindNodeByValue, an empty part id alone ends the search, even when the uri is
        // set.
        if (string.IsNullOrEmpty(this.GetPartId()))
        {
            result = null;
        }
        else
        {
            if (parts.GetById(this.GetPartId()) != null)
            {
                result = this.FindNodesInPart(parts.GetById(this.GetPartId()), xpath);
            }
            else
            {
                foreach (CustomXmlPart current in parts)
                {
                    // SelectNodesWithNamespaces returns null for empty selections, so the scan
                    // moves past parts with no matching nodes.
                    if (result != null)
                    {
                        break;
                    }
                    result = this.FindNodesInPart(current, xpath);
                }
            }
        }
        return result;
    }
    private XmlNodeList FindNodesInPart(CustomXmlPart part, string xpath)
    {
        XmlNodeList result = null;
        try
        {
            XmlDocument xmlDocument = CustomXmlBinding.LoadDocument(new MemoryStream(part.Data), false);
            result = this.SelectNodesWithNamespaces(xmlDocument.DocumentElement, xpath, this.GetNamespaces());
        }
        catch (Exception)
        {


        }
        return result;
    }
    public static XmlDocument LoadDocument(Stream stream, bool preserveWhitespace)
    {
        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched during loading.
        xmlDocument.XmlResolver = null;
        xmlDocument.PreserveWhitespace = preserveWhitespace;
        xmlDocument.Load(stream);
        return xmlDocument;
    }
    public XmlNode SelectNodeWithNamespaces(XmlElement element, string xpath, Hashtable namespaces)
    {
        XmlNode result;
        if (element == null)
        {
            result = null;
        }
        else
        {
            if (string.IsNullOrEmpty(xpath))
            {
                result = null;
            }
            else
            {
                // Without a namespace table the XPath must be unprefixed; a prefixed expression
                // throws XPathException, which the part-level callers catch.
                if (namespaces == null)
                {
                    result = element.SelectSingleNode(xpath);
                }
                else
                {
                    XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
                    foreach (DictionaryEntry dictionaryEntry in namespaces)
                    {
                        xmlNamespaceManager.AddNamespace((string)dictionaryEntry.Key, (string)dictionaryEntry.Value);
                    }
                    result = element.SelectSingleNode(xpath, xmlNamespaceManager);
                }
            }
        }
        return result;
    }
    public XmlNodeList SelectNodesWithNamespaces(XmlElement element, string xpath, Hashtable namespaces)
    {
        XmlNodeList xmlNodeList;
        if (element == null)
        {
            xmlNodeList = null;
        }
        else
        {
            if (string.IsNullOrEmpty(xpath))
            {
                xmlNodeList = null;
            }
            else
            {
                if (namespaces == null)
                {
                    xmlNodeList = element.SelectNodes(xpath);
                }
                else
                {
                    XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
                    foreach (DictionaryEntry dictionaryEntry in namespaces)
                    {
                        xmlNamespaceManager.AddNamespace((string)dictionaryEntry.Key, (string)dictionaryEntry.Value);
                    }
                    xmlNodeList = element.SelectNodes(xpath, xmlNamespaceManager);
                }
            }
        }
        // An empty result becomes null, so callers need only one check for no match.
        if (xmlNodeList != null && xmlNodeList.Count == 0)
        {
            xmlNodeList = null;
        }
        return xmlNodeList;
    }
    private Hashtable GetNamespaces()
    {
        Hashtable result;
        if (string.IsNullOrEmpty(this.GetXmlContent()))
        {
            result = null;
        }
        else
        {
            Hashtable hashtable = new Hashtable();
            // Attribute-form declarations are wrapped in a dummy element so an XmlReader can parse
            // them; xmlns:w='u' becomes <mydata xmlns:w='u'></mydata>.
            string s = string.Concat(new string[]
            {
            "<mydata ",
            this.GetXmlContent(),
            ">",
            "</mydata>"
            });
            TextReader textReader = new StringReader(s);
            try
            {
                XmlReader xmlReader = XmlReader.Create(textReader, null);
                try
                {
                    xmlReader.ReadToFollowing("");
                    if (xmlReader.HasAttributes)
                    {
                        while (xmlReader.MoveToNextAttribute())
                        {
                            // The local name of a prefixed declaration is its prefix, so
                            // xmlns:w='u' is stored as key w with value u; a duplicate key makes
                            // Add throw.
                            hashtable.Add(xmlReader.LocalName, xmlReader.Value);
                        }
                    }
                }
                finally
                {
                    if (xmlReader != null)
                    {
                        xmlReader.Close();
                    }
                }
            }
            finally
            {
                if (textReader != null)
                {
                    textReader.Close();
                }
            }
            result = hashtable;
        }
        return result;
    }
    /// <summary>
    /// Looks up the prefix for a URI, returning the first match in Hashtable order or an empty
    /// string. It needs non-empty xmlContent, because GetNamespaces returns null otherwise.
    /// </summary>
    internal string LookupNamespace(string namespaceUri)
    {
        foreach (DictionaryEntry dictionaryEntry in this.GetNamespaces())
        {
            if (namespaceUri.Equals(dictionaryEntry.Value))
            {
                return (string)dictionaryEntry.Key;
            }
        }
        return string.Empty;
    }
    internal bool HasUri()
    {
        return !string.IsNullOrEmpty(this.GetUri());
    }

    internal string GetXmlContent()
    {
        return this.xmlContent;
    }

    internal string GetUri()
    {
        return this.uri;
    }

    internal string GetPartId()
    {
        return this.partId;
    }
}
