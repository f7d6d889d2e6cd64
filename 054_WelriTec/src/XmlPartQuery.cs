/*
 * Runs XPath queries against the XML data of custom XML parts, and finds a w:customXml element in
 * a WordprocessingML stream. A query holds namespace declaration text, an XPath and a part id.
 * NamespaceTable turns the declarations into prefix-to-URI pairs, which the
 * Select...WithNamespaces helpers load into an XmlNamespaceManager. The part searches use the part
 * with the stored id if the collection has it; otherwise they try every part in order until one
 * gives a result. Each part's bytes are parsed by LoadXmlDocument, and any parse or query error in
 * a part counts as no match.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using WelriTec.Documents.Markup;

internal class XmlPartQuery
{
    /// <summary>
    /// NamespaceTable parses this text into prefix-to-URI pairs; when it is empty, XPath runs
    /// without a namespace manager.
    /// </summary>
    private string namespaceDeclarations;

    /// <summary>
    /// Only SetXPath changes this after construction; SelectNode and the guard in
    /// SelectNodeFromParts read it.
    /// </summary>
    private string xPath;

    /// <summary>
    /// Looked up with GetById; when the collection has no part with this id, the searches scan all
    /// parts instead.
    /// </summary>
    private string partId;

    internal XmlPartQuery(string namespaceDeclarations, string xPath, string partId)
    {
        this.namespaceDeclarations = namespaceDeclarations;
        this.xPath = xPath;
        this.partId = partId;
    }

    /// <summary>
    /// The declarations are left empty, so NamespaceTable is null and a prefixed XPath fails and
    /// yields null.
    /// </summary>
    internal XmlPartQuery(string xPath, string partId)
        : this(string.Empty, xPath, partId)
    {
    }

    /// <summary>
    /// With an empty part id, SelectNodes returns null at once, while SelectNodeFromParts still
    /// runs if XPath is set.
    /// </summary>
    internal XmlPartQuery(string xPath)
        : this(xPath, string.Empty)
    {
    }

    /// <summary>
    /// Makes a shallow copy; every field is a string, so SetXPath on the copy leaves the original
    /// unchanged.
    /// </summary>
    internal XmlPartQuery Clone()
    {
        return (XmlPartQuery)MemberwiseClone();
    }

    internal void SetXPath(string value)
    {
        xPath = value;
    }

    internal XmlNode SelectNode(CustomXmlPartCollection parts)
    {
        return SelectNodeFromParts(parts, XPath);
    }

    /// <summary>
    /// The guard checks the stored XPath, not the xpath argument. Example: if PartId is "p1" and
    /// the collection has that part, only that part is searched and its result, even null, is
    /// returned; if it does not, parts are tried in collection order and the first non-null node
    /// wins.
    /// </summary>
    internal XmlNode SelectNodeFromParts(CustomXmlPartCollection parts, string xpath)
    {
        if (string.IsNullOrEmpty(PartId) && string.IsNullOrEmpty(XPath))
        {
            return null;
        }
        XmlNode xmlNode = null;
        if (parts.GetById(PartId) != null)
        {
            xmlNode = SelectNodeInPart(parts.GetById(PartId), xpath);
            return xmlNode;
        }
        foreach (CustomXmlPart part in parts)
        {
            xmlNode = SelectNodeInPart(part, xpath);
            if (xmlNode != null)
            {
                break;
            }
        }
        return xmlNode;
    }

    /// <summary>
    /// Any exception from parsing part.Data, building the namespace table or running the XPath is
    /// swallowed, so a bad part counts as no match and the scan moves on.
    /// </summary>
    private XmlNode SelectNodeInPart(CustomXmlPart part, string xpath)
    {
        XmlNode xmlNode = null;
        try
        {
            XmlDocument xmlDocument = LoadXmlDocument((Stream)new MemoryStream(part.Data), false);
            xmlNode = SelectSingleNodeWithNamespaces(xmlDocument.DocumentElement, xpath, NamespaceTable);
        }
        catch (Exception)
        {
        }
        return xmlNode;
    }

    /// <summary>
    /// Only direct w:customXml children of the root are scanned. The first one whose w:customXmlPr
    /// has an attribute with local name rPr equal to value has its w:uri child returned, which may
    /// be null.
    /// </summary>
    internal XmlNode FindNodeInDocument(Stream stream, string value)
    {
        if (stream == null || stream.Length == 0L || string.IsNullOrEmpty(value))
        {
            return null;
        }
        XmlNode xmlNode = null;
        try
        {
            // The document is loaded from the stream's current position, so the stream is rewound
            // first.
            stream.Position = 0L;
            XmlDocument xmlDocument = LoadXmlDocument(stream, false);
            XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
            xmlNamespaceManager.AddNamespace("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            XmlNodeList xmlNodeList = xmlDocument.DocumentElement.SelectNodes("w:customXml", xmlNamespaceManager);
            if (xmlNodeList != null)
            {
                foreach (XmlNode element in xmlNodeList)
                {
                    XmlNode properties = element.SelectSingleNode("w:customXmlPr", xmlNamespaceManager);
                    if (properties == null)
                    {
                        continue;
                    }
                    foreach (XmlAttribute attribute in properties.Attributes)
                    {
                        if (attribute.LocalName == "rPr" && attribute.Value == value)
                        {
                            // Returning here skips the rewind below, so the stream stays where
                            // loading left it.
                            return element.SelectSingleNode("w:uri", xmlNamespaceManager);
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        // After a miss or a swallowed error, the stream is left at its start.
        stream.Position = 0L;
        return xmlNode;
    }

    /// <summary>
    /// Unlike SelectNodeFromParts, this needs a non-empty PartId. The fallback scan relies on
    /// SelectNodesInPart returning null for an empty match, so parts with no matches are skipped.
    /// </summary>
    internal XmlNodeList SelectNodes(CustomXmlPartCollection parts, string xpath)
    {
        if (string.IsNullOrEmpty(PartId))
        {
            return null;
        }
        XmlNodeList xmlNodeList = null;
        if (parts.GetById(PartId) != null)
        {
            xmlNodeList = SelectNodesInPart(parts.GetById(PartId), xpath);
            return xmlNodeList;
        }
        foreach (CustomXmlPart part in parts)
        {
            xmlNodeList = SelectNodesInPart(part, xpath);
            if (xmlNodeList != null)
            {
                break;
            }
        }
        return xmlNodeList;
    }

    private XmlNodeList SelectNodesInPart(CustomXmlPart part, string xpath)
    {
        XmlNodeList xmlNodeList = null;
        try
        {
            XmlDocument xmlDocument = LoadXmlDocument((Stream)new MemoryStream(part.Data), false);
            xmlNodeList = SelectNodesWithNamespaces(xmlDocument.DocumentElement, xpath, NamespaceTable);
        }
        catch (Exception)
        {
        }
        return xmlNodeList;
    }

    public static XmlDocument LoadXmlDocument(Stream stream, bool preserveWhitespace)
    {
        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, external DTDs and entities named in the XML are not fetched.
        xmlDocument.XmlResolver = null;
        xmlDocument.PreserveWhitespace = preserveWhitespace;
        xmlDocument.Load(stream);
        return xmlDocument;
    }

    public XmlNode SelectSingleNodeWithNamespaces(XmlElement element, string xpath, Hashtable namespaces)
    {
        if (element == null || string.IsNullOrEmpty(xpath))
        {
            return null;
        }
        // Without a table the XPath has no namespace context, so any prefix in it makes the
        // selection throw.
        if (namespaces == null)
        {
            return element.SelectSingleNode(xpath);
        }
        XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
        // Keys and values are cast to string, so the table must hold only strings; a new manager
        // is built on every call.
        foreach (DictionaryEntry entry in namespaces)
        {
            xmlNamespaceManager.AddNamespace((string)entry.Key, (string)entry.Value);
        }
        return element.SelectSingleNode(xpath, xmlNamespaceManager);
    }

    public XmlNodeList SelectNodesWithNamespaces(XmlElement element, string xpath, Hashtable namespaces)
    {
        if (element == null || string.IsNullOrEmpty(xpath))
        {
            return null;
        }
        XmlNodeList xmlNodeList;
        if (namespaces == null)
        {
            xmlNodeList = element.SelectNodes(xpath);
        }
        else
        {
            XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
            foreach (DictionaryEntry entry in namespaces)
            {
                xmlNamespaceManager.AddNamespace((string)entry.Key, (string)entry.Value);
            }
            xmlNodeList = element.SelectNodes(xpath, xmlNamespaceManager);
        }
        // An empty match list becomes null, which the part scans treat as no result.
        if (xmlNodeList.Count != 0)
        {
            return xmlNodeList;
        }
        return null;
    }

    /// <summary>
    /// The table is rebuilt on each access. Each attribute of the element the reader reaches
    /// becomes a LocalName-to-Value entry, and Hashtable.Add throws if two attributes share a local
    /// name.
    /// </summary>
    private Hashtable NamespaceTable
    {
        get
        {
            if (string.IsNullOrEmpty(NamespaceDeclarations))
            {
                return null;
            }
            Hashtable result = new Hashtable();
            string text = string.Concat("", NamespaceDeclarations, "");
            using (TextReader textReader = new StringReader(text))
            {
                using (XmlReader xmlReader = XmlReader.Create(textReader, (XmlReaderSettings)null))
                {
                    xmlReader.ReadToFollowing("");
                    if (xmlReader.HasAttributes)
                    {
                        while (xmlReader.MoveToNextAttribute())
                        {
                            result.Add(xmlReader.LocalName, xmlReader.Value);
                        }
                    }
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Returns the first table key whose value equals namespaceUri, or string.Empty if none does.
    /// Hashtable order is unspecified, so when two prefixes map to one URI, either may be returned.
    /// </summary>
    internal string GetNamespacePrefix(string namespaceUri)
    {
        foreach (DictionaryEntry entry in NamespaceTable)
        {
            if (namespaceUri.Equals(entry.Value))
            {
                return (string)entry.Key;
            }
        }
        return string.Empty;
    }

    internal bool HasXPath()
    {
        return !string.IsNullOrEmpty(XPath);
    }

    internal string NamespaceDeclarations
    {
        get
        {
            return namespaceDeclarations;
        }
    }

    internal string XPath
    {
        get
        {
            return xPath;
        }
    }

    internal string PartId
    {
        get
        {
            return partId;
        }
    }
}
