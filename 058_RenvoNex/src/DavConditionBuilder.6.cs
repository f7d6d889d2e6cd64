/*
 * Talks WebDAV to a mail server and turns its XML replies into objects, as part of copying folders
 * into a PstFile. CreateRequest sets up each HttpWebRequest from the instance's connection fields,
 * and CreateMethodRequest adds the HTTP verb on top. SendPropFind uses that pair and keeps the
 * request in currentRequest. ReadAndNormalizeXml rewrites and checks raw reply bytes, and
 * ParseMultiStatus walks a multistatus document into a ContentDescriptor of DavResource entries.
 * SearchFolders turns SearchRows results into a FolderList, and TraverseFolders passes each folder
 * to CopyFolderTree. The class state they share includes textEncoding, serverUrl, cookies and
 * currentRequest.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;

using System.Security.Cryptography.X509Certificates;

using System.Xml;
using System.Xml.Serialization;


internal sealed partial class DavConditionBuilder : ServiceClientBase
{
    /// <summary>
    /// Reads the whole document in one pass, telling nesting levels apart by reader.Depth rather
    /// than by end tags. Each response becomes one DavResource holding one DavResponse per
    /// propstat. Top-level responsedescription text and the repl collblob text go into the returned
    /// descriptor.
    /// </summary>
    private ContentDescriptor ParseMultiStatus(XmlTextReader reader)
    {
        ContentDescriptor LoadFolderInformation;
        ArrayList resources;
        DavResource foundProperties;
        ArrayList responses;
        DavResponse response;
        ColumnSet columns;
        ArrayList customproperties;
        int responseDepth;
        int propstatDepth;
        int propDepth;
        int i;
        resources = new ArrayList();
        LoadFolderInformation = new ContentDescriptor();
        reader.WhitespaceHandling = WhitespaceHandling.None;

        try
        {
            while (reader.Read())
            {
                // A replication block may carry the collection blob.
                if (reader.LocalName == "repl" && reader.NamespaceURI == "http://schemas.microsoft.com/repl/" && reader.IsStartElement())
                {
                    // The collblob is only noticed when it is the very next node after the repl
                    // start tag; any other first child is left for the outer loop.
                    if (reader.Read() && reader.LocalName == "collblob" && reader.NamespaceURI == "http://schemas.microsoft.com/repl/")
                    {
                        // The collection blob text is stored in Title; a later collblob in the
                        // same reply would overwrite it.
                        LoadFolderInformation.Title = reader.ReadString();
                        reader.Skip();
                    }
                }

                if (reader.LocalName == "response" && reader.NamespaceURI == "DAV:" && reader.IsStartElement())
                {
                    // The response element starts here.
                    responseDepth = reader.Depth + 1;
                    foundProperties = new DavResource();
                    responses = new ArrayList();
                    if (reader.Read())
                    {
                        // Every branch in this loop must move the reader forward, through
                        // ReadString and Skip or through Skip alone, or the loop would never end.
                        while (reader.Depth == responseDepth)
                        {
                            if (reader.LocalName == "propstat" && reader.NamespaceURI == "DAV:" && reader.IsStartElement())
                            {
                                response = new DavResponse();
                                propstatDepth = reader.Depth + 1;
                                if (reader.Read())
                                {
                                    // When the prop element's end tag comes up at this depth, it
                                    // fits none of the named cases and the last else skips past
                                    // it.
                                    while (reader.Depth == propstatDepth)
                                    {
                                        if (reader.LocalName == "prop" && reader.NamespaceURI == "DAV:" && reader.IsStartElement())
                                        {
                                            // Create an array to hold the custom properties.
                                            columns = new ColumnSet();
                                            customproperties = new ArrayList();
                                            propDepth = reader.Depth + 1;
                                            if (reader.Read())
                                            {
                                                // ReadInnerXml returns the child's markup as a
                                                // string and moves the reader to the next sibling,
                                                // so each pass records one property and advances.
                                                // For example, a child displayname with text Inbox
                                                // yields Name "displayname", Namespace "DAV:" and
                                                // Value "Inbox".
                                                while (reader.Depth == propDepth)
                                                {
                                                    DavProperty customproperty = new DavProperty();
                                                    customproperty.Name = reader.LocalName;
                                                    customproperty.Namespace = reader.NamespaceURI;
                                                    customproperty.Value = reader.ReadInnerXml();
                                                    customproperties.Add(customproperty);
                                                }
                                            }
                                            DavProperty[] customPropertyArray;
                                            customPropertyArray = new DavProperty[customproperties.Count];
                                            for (i = 0; i < customproperties.Count; i++)
                                            {
                                                customPropertyArray[i] = (DavProperty)customproperties[i];
                                            }
                                            // A prop with no children still gets an empty array
                                            // rather than null.
                                            columns.Properties = customPropertyArray;
                                            response.Properties = columns;
                                        }
                                        else if (reader.LocalName == "status" && reader.NamespaceURI == "DAV:")
                                        {
                                            // These status and description checks don't test
                                            // IsStartElement, so an end tag with the same name
                                            // would also match them here.
                                            response.Status = reader.ReadString();
                                            reader.Skip();
                                        }
                                        else if (reader.LocalName == "responsedescription" && reader.NamespaceURI == "DAV:")
                                        {
                                            response.Description = reader.ReadString();
                                            reader.Skip();
                                        }
                                        else
                                        {
                                            reader.Skip();
                                        }
                                    }
                                    // The DavResponse is added even if its propstat held no prop,
                                    // and then its Properties are left unset.
                                    responses.Add(response);
                                }
                            }
                            else if (reader.LocalName == "href" && reader.NamespaceURI == "DAV:")
                            {
                                foundProperties.Href = reader.ReadString();
                                reader.Skip();
                            }
                            else if (reader.LocalName == "status" && reader.NamespaceURI == "DAV:")
                            {
                                foundProperties.Status = reader.ReadString();
                                reader.Skip();
                            }
                            else if (reader.LocalName == "description" && reader.NamespaceURI == "DAV:")
                            {
                                foundProperties.Description = reader.ReadString();
                                reader.Skip();
                            }
                            else if (reader.LocalName == "changetype" && reader.NamespaceURI == "http://schemas.microsoft.com/repl/")
                            {
                                // Replication change types are read over and dropped.
                                reader.Skip();
                            }
                            else
                            {
                                reader.Skip();
                            }
                        }
                        DavResponse[] responseArray;
                        responseArray = new DavResponse[responses.Count];
                        for (i = 0; i < responses.Count; i++)
                        {
                            responseArray[i] = (DavResponse)responses[i];
                        }
                        // If Read fails right after the response start tag, this block is skipped
                        // and the resource is still added with Responses unset.
                        foundProperties.Responses = responseArray;
                    }
                    resources.Add(foundProperties);
                }
                else if (reader.LocalName == "responsedescription" && reader.NamespaceURI == "DAV:")
                {
                    // No Skip follows here because the outer loop's next Read moves on.
                    LoadFolderInformation.Description = reader.ReadString();
                }
            }

            DavResource[] foundPropertyArray;
            foundPropertyArray = new DavResource[resources.Count];
            for (i = 0; i < resources.Count; i++)
            {
                foundPropertyArray[i] = (DavResource)resources[i];
            }
            // Values keeps the response order of the document; an empty multistatus gives an empty
            // array.
            LoadFolderInformation.Values = foundPropertyArray;
        }
        catch (Exception)
        {
            throw;
        }

        return LoadFolderInformation;
    }

    /// <summary>
    /// Only the optional settings that are non-null are copied, so the request otherwise keeps the
    /// HttpWebRequest defaults. A fixed user agent string goes with every request.
    /// </summary>
    private HttpWebRequest CreateRequest(string servername)
    {
        HttpWebRequest result;
        try
        {
            // WebRequest.Create throws for a malformed or unsupported URI; the cast assumes the
            // address is http or https.
            result = (HttpWebRequest)WebRequest.Create(servername);
            result.SendChunked = this.sendChunked;
            result.AllowWriteStreamBuffering = this.allowWriteStreamBuffering;
            if (this.cookies != null)
            {
                result.CookieContainer = this.cookies;
            }
            result.PreAuthenticate = this.preAuthenticate;
            result.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)";
            result.KeepAlive = this.keepAlive;
            result.Timeout = this.timeout;
            if (this.clientCertificate != null)
            {
                result.ClientCertificates.Add(this.clientCertificate);
            }
            if (this.credentials != null)
            {
                result.Credentials = this.credentials;
            }
            if (this.proxy != null)
            {
                result.Proxy = this.proxy;
            }
        }
        catch (Exception)
        {
            throw;
        }
        return result;
    }


    /// <summary>
    /// Used for verbs such as PROPFIND, where the caller then sets headers and body itself.
    /// </summary>
    private HttpWebRequest CreateMethodRequest(string method, string strServicesSoap)
    {
        HttpWebRequest httpWebRequest;
        httpWebRequest = this.CreateRequest(strServicesSoap);
        httpWebRequest.Method = method;
        if (this.cookies != null)
        {
            httpWebRequest.CookieContainer = this.cookies;
        }
        return httpWebRequest;
    }

    /// <summary>
    /// Buffers the whole reply in 4096-byte chunks, decodes it with textEncoding and rewrites every
    /// ":0x" to ":xxx0". For example, a prefixed name e:0x1234 becomes e:xxx01234, so its local
    /// part starts with a letter as XML names require.
    /// </summary>
    private Stream ReadAndNormalizeXml(Stream A_0)
    {
        MemoryStream memoryStream;
        int count;
        byte[] temp;
        memoryStream = new MemoryStream();
        temp = new byte[4096];
        while ((count = A_0.Read(temp, 0, temp.Length)) > 0)
        {
            memoryStream.Write(temp, 0, count);
        }
        string txtContent;
        string strXMLContent;
        MemoryStream memXMLStream;
        // GetBuffer may be longer than the data written, so only Length bytes are decoded.
        txtContent = textEncoding.GetString(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
        strXMLContent = txtContent.Replace(":0x", ":xxx0");
        // The returned stream is built from the rewritten text and starts at position zero, ready
        // for a reader.
        memXMLStream = new MemoryStream(textEncoding.GetBytes(strXMLContent));
        memoryStream = null;
        XmlDocument xmldoc = new XmlDocument();
        // With no resolver, loading will not fetch external DTDs or entities.
        xmldoc.XmlResolver = null;
        // LoadXml throws XmlException if the rewritten reply is not well-formed, so nothing is
        // returned for a malformed reply.
        xmldoc.LoadXml(strXMLContent);
        return memXMLStream;
    }

    private string BuildExchangeUrl(string A_0)
    {
        if (string.IsNullOrEmpty(A_0))
        {
            return this.serverUrl;
        }
        Uri uri;
        StringBuilder strBuilder;
        uri = new Uri(this.serverUrl);
        strBuilder = new StringBuilder();
        strBuilder.AppendFormat("{0}://{1}", uri.Scheme, uri.Host);
        if (!uri.IsDefaultPort)
        {
            strBuilder.AppendFormat(":{0}", uri.Port);
        }
        strBuilder.AppendFormat("/exchange/{0}", A_0);
        return strBuilder.ToString();
    }

    /// <summary>
    /// Asks for all properties of strFolder and everything beneath it, since the Depth header is
    /// infinity. The request is kept in currentRequest, so each call replaces the one stored
    /// before.
    /// </summary>
    private HttpWebResponse SendPropFind(string strFolder)
    {
        this.currentRequest = this.CreateMethodRequest("PROPFIND", strFolder);
        this.currentRequest.ContentType = "text/xml";
        this.currentRequest.Headers.Add("Depth", "infinity");
        // ContentLength is counted from the same literal that is written below; the two must be
        // kept in step if the body changes.
        this.currentRequest.ContentLength = (long)textEncoding.GetByteCount("<?xml version=\"1.0\" ?>\n<D:propfind xmlns:D=\"DAV:\">\n<D:allprop/>\n</D:propfind>\n");

        using (StreamWriter writer = new StreamWriter(this.currentRequest.GetRequestStream()))
        {
            writer.Write("<?xml version=\"1.0\" ?>\n<D:propfind xmlns:D=\"DAV:\">\n<D:allprop/>\n</D:propfind>\n");
        }

        // GetResponse throws WebException for error status codes, so only success replies come
        // back as values.
        return (HttpWebResponse)this.currentRequest.GetResponse();
    }

    /// <summary>
    /// Lists the visible subfolders of a parent folder, or only those whose display name equals
    /// folderName. An empty parent is rejected, while an empty folderName means no name filter.
    /// </summary>
    private FolderList SearchFolders(string parentFolderUri, string folderName)
    {
        string parent;
        if (string.IsNullOrEmpty(parentFolderUri))
        {
            throw new ArgumentException("parentFolderUri should be specified");
        }

        DavResource[] folders;

        // The normalized parent is used both as the FROM scope and as the address passed to
        // SearchRows.
        parent = UriHelper.Normalize(parentFolderUri);

        if (string.IsNullOrEmpty(folderName))
        {
            string query = string.Format("SELECT \"DAV:displayname\", \"DAV:href\", \"DAV:childcount\", " +
                    "\"DAV:visiblecount\", \"DAV:objectcount\", \"DAV:parentname\" " +
                    "FROM \"{0}\" " +
                    "WHERE \"DAV:ishidden\" = False AND \"DAV:isfolder\" = True",
                    parent);

            folders = SearchRows(parent, query, -1);
        }
        else
        {
            string query = string.Format("SELECT \"DAV:displayname\", \"DAV:href\", \"DAV:childcount\", " +
                  "\"DAV:visiblecount\", \"DAV:objectcount\", \"DAV:parentname\" " +
                  "FROM \"{0}\" " +
                  "WHERE \"DAV:ishidden\" = False AND \"DAV:isfolder\" = True AND \"DAV:displayname\" = '{1}'",
                  parent,
                  folderName.Replace("'", "''"));

            folders = SearchRows(parent, query, -1);
        }

        FolderList list;
        list = new FolderList();

        // A null result from SearchRows gives an empty list rather than an exception.
        if (folders != null)
        {
            foreach (DavResource props in folders)
            {
                // Rows without a usable href can't be turned into a DavFolder, so they are
                // dropped.
                if (props == null || props.Href == null)
                {
                    continue;
                }

                if (props.Href.Length <= 0)
                {
                    continue;
                }

                DavFolder folder = new DavFolder(props.Href);
                list.Add(folder);
            }
        }

        return list;
    }

    /// <summary>
    /// Rejects null folders or pst, returns early on an empty list, and copies each folder's tree
    /// into pst in list order with a null third argument to CopyFolderTree.
    /// </summary>
    private void TraverseFolders(FolderList folders, PstFile pst, CopyOptions accountInfo)
    {
        if (folders == null)
        {
            throw new ArgumentNullException("folders");
        }

        if (pst == null)
        {
            throw new ArgumentNullException("pst");
        }

        if (folders.Count == 0)
        {
            return;
        }

        foreach (DavFolder folder in folders)
        {
            this.CopyFolderTree(folder, pst, null, accountInfo);
        }
    }
}
