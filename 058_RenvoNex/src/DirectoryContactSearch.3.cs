/*
 * Builds WebDAV request bodies as XML strings, sends a PROPFIND and parses multistatus replies,
 * and turns an XML query tree into a WHERE-clause string. QueryProperties sets the shared request
 * field, writes the body from BuildPropFindBody and passes the response stream to ParseProperties.
 * The parsers step an XmlTextReader to a DAV: prop element and read each child with ReadInnerXml,
 * which leaves the reader on the next sibling, so each loop ends when the depth changes.
 * BuildWhereClause recurses over child nodes and joins their results.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

internal sealed partial class DirectoryContactSearch : MailStoreClient
{
    internal ExchangePropertyName[] QueryProperties(string objectURI, QualifiedName[] properties)
    {
        XmlTextReader reader = null;
        HttpWebResponse response = null;
        string sRequestBody;
        ExchangePropertyName[] messageItems;

        try
        {
            // The request is kept in the instance field, so the later steps in this method and any
            // other member using it see this PROPFIND.
            this.request = this.CreateRequestWithMethod("PROPFIND", objectURI);
            sRequestBody = BuildPropFindBody(properties);

            this.request.ContentType = "text/xml";
            // Depth 0 asks the server for the properties of the addressed resource only, not of
            // its children.
            this.request.Headers.Add("Depth", "0");
            // ContentLength must match the bytes the StreamWriter sends, so it is counted as UTF-8,
            // the StreamWriter's default.
            this.request.ContentLength = Encoding.UTF8.GetByteCount(sRequestBody);
            using (StreamWriter sw = new StreamWriter(this.request.GetRequestStream()))
            {
                sw.Write(sRequestBody);
            }

            // The response is closed in the finally block even when parsing its stream throws.
            response = (HttpWebResponse)this.request.GetResponse();
            messageItems = ParseProperties(response.GetResponseStream());
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            if (response != null)
            {
                response.Close();
            }
            if (reader != null)
            {
                reader.Close();
            }
        }

        return messageItems;
    }

    internal EmailMessage ParseFromText(string folderpath)
    {
        EmailMessage tasks;

        // FolderContentList writes into this stream; its position must be reset to 0 before
        // parsing, or the reader would start at the end and see no data.
        MemoryStream ms = new MemoryStream();
        try
        {
            FolderContentList(folderpath, ms);
            ms.Position = 0;
            tasks = EmailMessage.ParseFolderItem(ms);
        }
        finally
        {
            ms.Dispose();
        }

        return tasks;
    }

    protected override void Dispose3(bool disposing) { }

    /// <summary>
    /// Only the first DAV: prop block is read, because the loop breaks after it. A property is kept
    /// only if it is named outlookmessageclass or has an empty namespace.
    /// </summary>
    private static MapiPropertyMapper[] ParsePropertyList(Stream response)
    {
        int depth = 0;
        string ns = null;
        ArrayList list;

        XmlTextReader reader = new XmlTextReader(response);
        try
        {
            list = new ArrayList();
            reader.WhitespaceHandling = WhitespaceHandling.None;

            while (reader.Read())
            {
                if (reader.LocalName != "prop"
                    || reader.NamespaceURI != "DAV:")
                {
                    continue;
                }

                depth = reader.Depth + 1;
                // If nothing follows the prop start tag, the outer Read then returns false and the
                // loop ends with an empty list.
                if (!reader.Read())
                {
                    continue;
                }

                // ReadInnerXml moves past each child's end tag; when the next node is the closing
                // prop tag one level up, the depth no longer matches and the loop stops.
                while (reader.Depth == depth)
                {
                    ns = reader.NamespaceURI;
                    MapiPropertyMapper prop = new MapiPropertyMapper();
                    prop.PropertyName = DecodeXmlName(reader.LocalName);

                    // A missing type attribute becomes an empty string, so TypeName is never null.
                    string dt = reader.GetAttribute("dt", @"urn:uuid:c2f41010-65b3-11d1-a29f-00aa00c14882/");
                    if (dt == null)
                    {
                        dt = string.Empty;
                    }
                    prop.TypeName = dt;
                    // The element's inner XML text, not a namespace, is what is stored in
                    // XmlNamespace.
                    prop.XmlNamespace = reader.ReadInnerXml();

                    if (prop.PropertyName == "outlookmessageclass"
                        || string.IsNullOrEmpty(ns))
                    {
                        list.Add(prop);
                    }
                }
                break;
            }

            MapiPropertyMapper[] props = (MapiPropertyMapper[])list.ToArray(typeof(MapiPropertyMapper));
            return props;
        }
        finally
        {
            reader.Close();
        }
    }

    private static string DecodeXmlName(string nodeName)
    {
        string s;
        string[] segs;
        StringBuilder sb;

        // The capture group makes Split keep the escapes as segments: "a_x0020_b" gives "a",
        // "_x0020_", "b". An escape at either end gives empty segments, which the loop skips.
        segs = System.Text.RegularExpressions.Regex.Split(nodeName, @"(_x[0-9A-Fa-f]{4}_)");
        sb = new StringBuilder();
        foreach (string seg in segs)
        {
            s = seg;

            if (string.IsNullOrEmpty(s))
            {
                continue;
            }
            else if (System.Text.RegularExpressions.Regex.IsMatch(s, @"^_x[0-9A-Fa-f]{4}_$"))
            {
                // For "_x0020_" (length 7) the substring starts at 2 with length 4, giving "0020",
                // which is parsed as hex 0x20.
                ushort unicode = UInt16.Parse(s.Substring(2, s.Length - 3), System.Globalization.NumberStyles.HexNumber);
                // BitConverter gives the bytes in machine order and Encoding.Unicode is
                // little-endian UTF-16, so on little-endian hosts 0x20 decodes to a space.
                sb.Append(Encoding.Unicode.GetString(BitConverter.GetBytes(unicode)));
            }
            else
            {
                sb.Append(s);
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Properties from every prop block are gathered into aProp until a DAV: response node is met;
    /// that batch then becomes one ContactItem. So several propstat blocks inside one response
    /// merge into one item.
    /// </summary>
    private static ContactItem[] ParseResponses(Stream response)
    {
        System.Collections.ArrayList itemProps;
        System.Collections.ArrayList aProp;
        int depth = 0;
        XmlTextReader reader = new XmlTextReader(response);

        try
        {
            reader.WhitespaceHandling = WhitespaceHandling.None;
            itemProps = new System.Collections.ArrayList();
            aProp = new System.Collections.ArrayList();
            ExchangePropertyName prop;
            while (reader.Read())
            {
                if (reader.LocalName == "prop"
                    && reader.NamespaceURI == "DAV:")
                {
                    depth = reader.Depth + 1;
                    if (reader.Read())
                    {
                        while (reader.Depth == depth)
                        {
                            prop = new ExchangePropertyName();
                            prop.LocalName = reader.LocalName;
                            prop.NamespaceUri = reader.NamespaceURI;
                            prop.InnerXml = reader.ReadInnerXml();
                            aProp.Add(prop);
                        }
                    }
                }

                // This test runs on whatever node the reader is on after the prop loop, so the
                // response end tag triggers it.
                if (reader.LocalName == "response"
                    && reader.NamespaceURI == "DAV:"
                    && aProp.Count > 0)
                {
                    try
                    {
                        // A batch that makes the ContactItem constructor throw
                        // InvalidOperationException is dropped, and parsing goes on with the next
                        // response.
                        itemProps.Add(new ContactItem((ExchangePropertyName[])aProp.ToArray(typeof(ExchangePropertyName))));
                    }
                    catch (InvalidOperationException) { }
                    // A fresh list is needed so the next item does not share or repeat these
                    // properties.
                    aProp = new System.Collections.ArrayList();
                }
            }

            // Properties left over when the stream ends without a closing response node still
            // become a final item.
            if (aProp.Count > 0)
            {
                try
                {
                    itemProps.Add(new ContactItem((ExchangePropertyName[])aProp.ToArray(typeof(ExchangePropertyName))));
                }
                catch (InvalidOperationException)
                {
                }
            }

            return (ContactItem[])itemProps.ToArray(typeof(ContactItem));
        }
        finally
        {
            reader.Close();
        }
    }

    /// <summary>
    /// Each new namespace gets a prefix in order of first appearance, declared on the root element,
    /// while DAV: is preset to D. For example, urn:a, urn:b, urn:a map to ns0, ns1, ns0.
    /// </summary>
    private static string BuildPropFindBody(QualifiedName[] properties)
    {
        bool hexNames = false;
        string name;
        string sNamespace;
        Hashtable ht = new Hashtable();
        ht.Add("DAV:", "D");
        Stream ms = new MemoryStream();
        XmlTextWriter writer = new XmlTextWriter(ms, Encoding.UTF8);

        writer.WriteStartDocument();
        writer.WriteStartElement("D", "propfind", "DAV:");

        int nsindex = 0;
        for (int i = 0; i < properties.Length; i++)
        {
            sNamespace = properties[i].GetNamespaceUri();

            if (!ht.ContainsKey(sNamespace))
            {
                ht.Add(sNamespace, "ns" + nsindex);
                writer.WriteAttributeString("xmlns:ns" + nsindex, sNamespace);
                nsindex++;
            }
        }

        writer.WriteStartElement("D", "prop", "DAV:");

        for (int i = 0; i < properties.Length; i++)
        {
            name = properties[i].GetName();
            sNamespace = properties[i].GetNamespaceUri();
            // A name beginning with "0x" starts with a digit and is not a valid XML name, so it is
            // written with the xxx0 placeholder, e.g. "0x8005" becomes "xxx08005", and is put back
            // in the finished string.
            if (name.StartsWith("0x"))
            {
                name = name.Replace("0x", "xxx0");
                hexNames = true;
            }
            // The single-string overload writes "prefix:name" as given; the prefix resolves only
            // through the declarations made on the root above.
            writer.WriteStartElement((string)ht[sNamespace] + ":" + name);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
        // The writer leaves the stream at its end, so it is rewound before being read back as
        // text.
        ms.Seek(0, SeekOrigin.Begin);

        StreamReader sr = new StreamReader(ms, Encoding.UTF8);
        string sRet = sr.ReadToEnd();
        writer.Close();
        sr.Close();

        if (hexNames)
        {
            sRet = sRet.Replace("xxx0", "0x");
        }

        return sRet;
    }

    /// <summary>
    /// A null replTopic omits the whole repl block. An empty one gives an empty collblob, and a
    /// null tag list omits resourcetaglist.
    /// </summary>
    private static string BuildSearchRequest(string query, string replTopic, string[] resourceTagList)
    {
        System.IO.Stream ms = new System.IO.MemoryStream();

        XmlTextWriter writer = new XmlTextWriter(ms, Encoding.UTF8);

        writer.WriteStartDocument();
        writer.WriteStartElement("D", "searchrequest", "DAV:");

        if (replTopic != null)
        {
            writer.WriteAttributeString("xmlns:R", "http://schemas.microsoft.com/repl/");
            writer.WriteStartElement("repl", "http://schemas.microsoft.com/repl/");

            writer.WriteStartElement("collblob", "http://schemas.microsoft.com/repl/");
            if (replTopic.Length > 0)
            {
                // WriteRaw inserts text without escaping, so replTopic, each tag and the query
                // must already be valid XML content, e.g. "<" written as "&lt;".
                writer.WriteRaw(replTopic);
            }
            writer.WriteEndElement();

            if (resourceTagList != null)
            {
                writer.WriteStartElement("resourcetaglist", "http://schemas.microsoft.com/repl/");
                for (int i = 0; i < resourceTagList.Length; i++)
                {
                    writer.WriteStartElement("resourcetag", "http://schemas.microsoft.com/repl/");
                    writer.WriteRaw(resourceTagList[i]);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        writer.WriteStartElement("sql", "DAV:");
        writer.WriteRaw(query);
        writer.WriteEndElement();

        writer.WriteEndDocument();
        writer.Flush();
        ms.Seek(0, SeekOrigin.Begin);

        System.IO.StreamReader sr = new System.IO.StreamReader(ms, Encoding.UTF8);
        string sRet = sr.ReadToEnd();
        writer.Close();
        sr.Close();

        return sRet;
    }

    /// <summary>
    /// A node with a Disjunction attribute yields a parenthesised group of its children's clauses,
    /// and a node with a Name attribute yields one filter clause. A node with neither, or with no
    /// attributes such as a text node, yields an empty string.
    /// </summary>
    private string BuildWhereClause(XmlNode xmlQuery)
    {
        if (xmlQuery == null)
        {
            throw new ArgumentNullException("xmlQuery");
        }

        string query = string.Empty;
        if (xmlQuery.Attributes == null)
        {
            return query;
        }
        if (xmlQuery.Attributes["Disjunction"] != null)
        {
            string disjunction = xmlQuery.Attributes["Disjunction"].Value;

            query += "(";
            if (disjunction == "And" || disjunction == "Or")
            {
                foreach (XmlNode node in xmlQuery.ChildNodes)
                {
                    // The connector is left out until something has been added after "(". So a
                    // child that returns an empty string does not count, and the next child is
                    // treated as first.
                    if (query == "(")
                    {
                        query += BuildWhereClause(node);
                    }
                    else
                    {
                        query += String.Format("{0} {1}", disjunction.ToUpper(), BuildWhereClause(node));
                    }
                }
            }

            // With children giving "a = 1 " and "b = 2" under Or, query is "(a = 1 OR b = 2 ",
            // which trims and closes to "(a = 1 OR b = 2) ". A disjunction other than And or Or
            // gives "() ".
            query = string.Format("{0}) ", query.Trim());
        }
        else if (xmlQuery.Attributes["Name"] != null)
        {
            string result = BuildFilterClause(xmlQuery);

            if (string.IsNullOrEmpty(result))
            {
                // An empty filter clause is an error rather than a silently dropped condition.
                throw new InvalidOperationException("Fail to create the search key");
            }
            else
            {
                query += String.Format("{0} ", result);
            }
        }

        return query;
    }
}
