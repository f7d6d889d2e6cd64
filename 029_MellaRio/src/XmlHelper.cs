internal partial class XmlHelper
{
    private XmlHelper()
    {
    }
    
    public static System.Xml.XmlTextWriter CreateXmlWriter(System.IO.Stream stream, System.Text.Encoding encoding)
    {
        var writer = new System.IO.StreamWriter(stream, encoding);
        // Makes every line ending a single LF instead of Environment.NewLine.
        writer.NewLine = "\n";
        // The StreamWriter is not flushed here, so the caller must flush or close the returned
        // writer before the buffered text reaches stream.
        return new System.Xml.XmlTextWriter(writer);
    }

    /// <summary>
    /// Each key of ht becomes a prefix bound to its value as the namespace URI, and both are cast
    /// to string; a null ht adds no prefixes.
    /// </summary>
    public static System.Xml.XmlTextReader CreateNamespacedXmlReader(string xml, System.Collections.Hashtable ht)
    {
        var nameTable = new System.Xml.NameTable();
        var xmlNamespaceManager = new System.Xml.XmlNamespaceManager(nameTable);

        if (ht != null)
        {
            var enumerator = ht.GetEnumerator();

            // The enumerator is disposed only if it implements IDisposable; otherwise the as-cast
            // yields null and the using block does nothing.
            using (var enumerator2 = enumerator as System.IDisposable)
            {
                while (enumerator.MoveNext())
                {
                    var dictionaryEntry = (System.Collections.DictionaryEntry) enumerator.Current;
                    xmlNamespaceManager.AddNamespace((string)dictionaryEntry.Key, (string)dictionaryEntry.Value);
                }
            }
        }

        // Sharing nameTable between the manager and the context lets prefixes in xml resolve to
        // the added namespaces.
        var xmlParserContext = new System.Xml.XmlParserContext(nameTable, xmlNamespaceManager, null, System.Xml.XmlSpace.Default);
        var reader = new System.Xml.XmlTextReader(xml, System.Xml.XmlNodeType.Document, xmlParserContext);
        // With no resolver, external DTDs and entities referenced by the input are not fetched.
        reader.XmlResolver = null;
        return reader;
    }
    
//     Turns an XML string into a document object
    public static System.Xml.XmlDocument ParseXmlString(string xml)
    {
        var document = new System.Xml.XmlDocument();
        document.XmlResolver = null;
        document.LoadXml(xml);
        return document;
    }
    
//     Restores a stream to a document
    public static System.Xml.XmlDocument LoadXmlDocument(System.IO.Stream inStream)
    {
        var document = new System.Xml.XmlDocument();
        document.XmlResolver = null;
        document.Load(inStream);
        return document;
    }
    
    // Saves the XML document to a stream
    public static void SaveXmlDocument(System.Xml.XmlDocument doc, System.IO.Stream outStream)
    {
        doc.Save(outStream);
    }
    
    // Turns an XML document into an XML string
    public static string GetXmlString(System.Xml.XmlDocument doc)
    {
        return doc.OuterXml;
    }

    // check whether is start element actually
    internal static bool AdvanceToElement(System.Xml.XmlTextReader xtr)
    {
        while (true)
        {
            // None means the input is used up or reading has not started; on an element the method
            // returns true and leaves the reader on that element.
            var nodeType = xtr.NodeType;
            switch (nodeType)
            {
            case System.Xml.XmlNodeType.None:
                return false;
            case System.Xml.XmlNodeType.Element:
                return true;
            default:
                if (nodeType == System.Xml.XmlNodeType.EndElement)
                {
                    // The end tag is consumed: on the text inside <a>text</a>, the text is
                    // skipped, </a> is read and the method returns false.
                    xtr.ReadEndElement();
                    return false;
                }
                
                // Text, comments, whitespace and similar nodes are skipped until an element, an
                // end tag or the end of input is reached.
                xtr.Skip();
                break;
            }
        }
    }
    
    internal static System.Xml.XmlTextReader CreateXmlReaderFromStream(System.IO.Stream inStream)
    {
        var reader = new System.Xml.XmlTextReader(inStream);
        reader.XmlResolver = null;
        return reader;
    }

    internal static System.Xml.XmlTextReader CreateXmlReaderFromString(string inQualifier)
    {
        // The XmlTextReader(string) constructor opens inQualifier as a URL or file path; it does
        // not parse the string as XML text.
        var reader = new System.Xml.XmlTextReader(inQualifier);
        reader.XmlResolver = null;
        return reader;
    }

    internal static System.Xml.XmlTextReader CreateXmlReaderFromStringReader(System.IO.StringReader inStringReader)
    {
        var reader = new System.Xml.XmlTextReader(inStringReader);
        reader.XmlResolver = null;
        return reader;
    }

    internal static System.Xml.XmlTextReader CreateXmlReaderWithContext(string xmlFragment, System.Xml.XmlNodeType fragmentType, System.Xml.XmlParserContext context)
    {
        var reader = new System.Xml.XmlTextReader(xmlFragment, fragmentType, context);
        reader.XmlResolver = null;
        return reader;
    }
    
    // get content from zip according  to their zip path
    internal static System.Xml.XmlTextReader OpenPackageXmlReader(RecordTable6 package, string inZipPath)
    {
        // Returns null when package.ffk finds nothing at inZipPath.
        var zipEntry = package.ffk(inZipPath);
        
        if (zipEntry == null)
        {
            return null;
        }

        var stream = package.fer(zipEntry);
        var xmlTextReader = new System.Xml.XmlTextReader(stream);
        xmlTextReader.XmlResolver = null;
        return xmlTextReader;
    }

    // Create a zip entry based on the zip entry path, and xml content exporting  XmlTextWriter
    internal static System.Xml.XmlTextWriter CreatePackageXmlWriter(string inZipPath, ArchiveWriter outStream)
    {
        var newEntry = outStream.ause(inZipPath);
        newEntry.fja(System.DateTime.Now);
        // UTF8Encoding(false) writes no byte order mark; the writer wraps outStream directly,
        // after fja has been given the current local time.
        return new System.Xml.XmlTextWriter(outStream, new System.Text.UTF8Encoding(false));
    }
}
