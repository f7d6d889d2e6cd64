/*
 * Turns WebDAV and Exchange responses into folder lists, and builds and sends the HTTP requests
 * behind them. Every request starts in CreateRequest, which copies the client's connection,
 * cookie, certificate, credential and proxy settings onto it; the PROPFIND sender also keeps its
 * request in currentRequest. ParseMultiStatus walks a multistatus document once and builds a
 * FolderList of entries that hold their propstat groups. QueryFolders sends a SQL-style folder
 * query through SearchItems and wraps each result that has propstats in a FolderInfo.
 * AddFoldersRecursively passes each of those to ProcessFolderPath.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using RenvoNex.Outlook;

internal sealed partial class ExchangeWebDavClient : MailClientBase
{
    private FolderList ParseMultiStatus(XmlTextReader reader)
    {
        #region Variable declarations
        var entries = new ArrayList();
        var result = new FolderList();
        #endregion Variable declarations

        reader.WhitespaceHandling = WhitespaceHandling.None;

        // Single forward pass over the document; each branch below leaves the reader on the node
        // after the element it handled, and that node is then tested in the same or the next turn.
        while (reader.Read())
        {
            // Replication blob of the collection
            if ((reader.LocalName == "repl") && (reader.NamespaceURI == "http://schemas.microsoft.com/repl/")
                && reader.IsStartElement() && reader.Read()
                && (reader.LocalName == "collblob") && (reader.NamespaceURI == "http://schemas.microsoft.com/repl/"))
            {
                result.SetCollectionBlob(reader.ReadString());
                reader.Skip();
            }

            if ((reader.LocalName == "response") && (reader.NamespaceURI == "DAV:") && reader.IsStartElement())
            {
                #region Parse response item
                // An end tag has the same depth as its start tag, so this loop runs only over
                // direct children of response and stops on the response end tag.
                int respDepth = reader.Depth + 1;
                var entry = new FolderEntry();
                var propStats = new ArrayList();

                // For an empty element the Read lands on a sibling at a lower depth, so the child
                // loop never runs and the entry gets an empty propstat array.
                if (reader.Read())
                {
                    // Go through all items of the response element
                    while (reader.Depth == respDepth)
                    {
                        if ((reader.LocalName == "propstat") && (reader.NamespaceURI == "DAV:") && reader.IsStartElement())
                        {
                            #region dpropstat
                            // Each propstat group is held in a DelegateUser; the status text goes
                            // to EmailAddress and responsedescription text to DisplayName, as the
                            // calls below show.
                            var propStat = new DelegateUser();
                            int propStatDepth = reader.Depth + 1;
                            if (reader.Read())
                            {
                                while (reader.Depth == propStatDepth)
                                {
                                    if ((reader.LocalName == "prop") && (reader.NamespaceURI == "DAV:") && reader.IsStartElement())
                                    {
                                        #region dprop
                                        var propertyCollection = new PropertyCollection2();
                                        var properties = new ArrayList();
                                        int propsDepth = reader.Depth + 1;
                                        if (reader.Read())
                                        {
                                            // ReadInnerXml moves past the whole property element,
                                            // so each turn keeps one child of prop by name,
                                            // namespace and raw inner XML, with no check on which
                                            // properties they are.
                                            while (reader.Depth == propsDepth)
                                            {
                                                var property = new PropertyDefinition();
                                                property.SetLocalName(reader.LocalName);
                                                property.SetNamespaceUri(reader.NamespaceURI);
                                                property.SetInnerXml(reader.ReadInnerXml());
                                                properties.Add(property);
                                            }
                                        }

                                        // Write all saved properties into the property collection
                                        var propertyArray = new PropertyDefinition[properties.Count];
                                        for (int i = 0; i < properties.Count; ++i)
                                        {
                                            propertyArray[i] = (PropertyDefinition)properties[i];
                                        }
                                        propertyCollection.SetProperties(propertyArray);
                                        propStat.Delegate(propertyCollection);
                                        #endregion dprop
                                    }
                                    else if ((reader.LocalName == "status") && (reader.NamespaceURI == "DAV:"))
                                    {
                                        propStat.EmailAddress(reader.ReadString());
                                        // ReadString stops at the end tag; Skip moves past it so
                                        // the depth test sees the next sibling.
                                        reader.Skip();
                                    }
                                    else if ((reader.LocalName == "responsedescription") && (reader.NamespaceURI == "DAV:"))
                                    {
                                        propStat.DisplayName(reader.ReadString());
                                        reader.Skip();
                                    }
                                    else
                                    {
                                        reader.Skip();
                                    }
                                }
                                propStats.Add(propStat);
                            }
                            #endregion dpropstat
                        }
                        else if ((reader.LocalName == "href") && (reader.NamespaceURI == "DAV:"))
                        {
                            entry.SetHref(reader.ReadString());
                            reader.Skip();
                        }
                        else if ((reader.LocalName == "status") && (reader.NamespaceURI == "DAV:"))
                        {
                            entry.SetStatus(reader.ReadString());
                            reader.Skip();
                        }
                        else if ((reader.LocalName == "description") && (reader.NamespaceURI == "DAV:"))
                        {
                            entry.SetDescription(reader.ReadString());
                            reader.Skip();
                        }
                        else
                        {
                            // Skip the current element
                            reader.Skip();
                        }
                    }

                    // Copies the untyped list into the typed array; a response with no propstat
                    // children gets a zero-length array, not null.
                    var propStatArray = new DelegateUser[propStats.Count];
                    for (int i = 0; i < propStats.Count; ++i)
                    {
                        propStatArray[i] = (DelegateUser)propStats[i];
                    }
                    entry.SetPropStats(propStatArray);
                }
                entries.Add(entry);
                #endregion Parse response item
            }
            else if ((reader.LocalName == "responsedescription") && (reader.NamespaceURI == "DAV:"))
            {
                // Unlike the other branches, there is no Skip here, so the next Read moves on from
                // the end tag.
                result.SetResponseDescription(reader.ReadString());
            }
        }

        var entryArray = new FolderEntry[entries.Count];
        for (int i = 0; i < entries.Count; ++i)
        {
            entryArray[i] = (FolderEntry)entries[i];
        }
        // Entries keep document order; a document with no response elements yields an empty array.
        result.SetEntries(entryArray);
        return result;
    }

    private HttpWebRequest CreateRequest(string url)
    {
        // Settings are copied onto every new request; Timeout is in milliseconds as HttpWebRequest
        // defines it.
        var request = (HttpWebRequest)WebRequest.Create(url);
        request.SendChunked = this.sendChunked;
        request.AllowWriteStreamBuffering = this.allowWriteStreamBuffering;
        request.PreAuthenticate = this.preAuthenticate;
        request.KeepAlive = this.keepAlive;
        request.Timeout = this.timeout;
        // Optional settings are assigned only when set, so a null field leaves the HttpWebRequest
        // default in place.
        if (this.cookies != null)
        {
            request.CookieContainer = this.cookies;
        }
        if (this.clientCertificate != null)
        {
            request.ClientCertificates.Add(this.clientCertificate);
        }
        if (this.credentials != null)
        {
            request.Credentials = this.credentials;
        }
        if (this.proxy != null)
        {
            request.Proxy = this.proxy;
        }
        request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)";
        return request;
    }

    private HttpWebRequest CreateMethodRequest(string method, string url)
    {
        var request = this.CreateRequest(url);
        request.Method = method;
        if (this.cookies != null)
        {
            request.CookieContainer = this.cookies;
        }
        return request;
    }

    /// <summary>
    /// Reads the whole stream into memory, decodes it with the client's encoding and replaces every
    /// ":0x" with ":xxx0" anywhere in the text, content included; for example "a:0x1f" becomes
    /// "a:xxx01f".
    /// </summary>
    private Stream NormalizeXmlStream(Stream stream)
    {
        var buffered = new MemoryStream();
        var buffer = new byte[4096];
        int count;
        while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
        {
            buffered.Write(buffer, 0, count);
        }

        string xml = this.encoding.GetString(buffered.GetBuffer(), 0, (int)buffered.Length);
        string normalizedXml = xml.Replace(":0x", ":xxx0");
        var result = new MemoryStream(this.encoding.GetBytes(normalizedXml));

        // LoadXml throws XmlException if the rewritten text is not well formed, so bad input fails
        // here; the parsed document is not used beyond that check.
        var document = new XmlDocument();
        document.XmlResolver = null;
        document.LoadXml(normalizedXml);
        return result;
    }

    /// <summary>
    /// A null or empty mailbox returns host unchanged. Otherwise only scheme, host name and any
    /// non-default port are kept, so a path in host is dropped; with port 8443 the result is the
    /// scheme and host, ":8443", "/exchange/" and the mailbox as given, with no escaping.
    /// </summary>
    private string BuildExchangeUri(string mailbox)
    {
        if (string.IsNullOrEmpty(mailbox))
        {
            return this.host;
        }

        var uri = new Uri(this.host);
        var builder = new StringBuilder();
        builder.AppendFormat("{0}://{1}", uri.Scheme, uri.Host);
        if (!uri.IsDefaultPort)
        {
            builder.AppendFormat(":{0}", uri.Port);
        }
        builder.AppendFormat("/exchange/{0}", mailbox);
        return builder.ToString();
    }

    private HttpWebResponse SendPropFindRequest(string url)
    {
        // allprop asks for every property, and the Depth header set below makes the server walk
        // the whole subtree under the URL.
        const string body = "<?xml version=\"1.0\" ?>\n<D:propfind xmlns:D=\"DAV:\">\n<D:allprop/>\n</D:propfind>\n";

        this.currentRequest = this.CreateMethodRequest("PROPFIND", url);
        this.currentRequest.ContentType = "text/xml";
        this.currentRequest.Headers.Add("Depth", "infinity");
        // The length is computed with the client's encoding, while the StreamWriter below writes
        // with its own default encoding.
        this.currentRequest.ContentLength = this.encoding.GetByteCount(body);
        using (var writer = new StreamWriter(this.currentRequest.GetRequestStream()))
        {
            writer.Write(body);
        }
        // GetResponse throws WebException for error status codes, and the caller must dispose the
        // response.
        return (HttpWebResponse)this.currentRequest.GetResponse();
    }

    /// <summary>
    /// Always returns a list of folders
    /// </summary>
    private FolderList2 QueryFolders(string parentFolderUri, string folderUri)
    {
        #region URI for querying childrens
        // If parentFolderUri is specified then generate a URI to query childrens
        string queryUri;
        // The encoded parent URI is both the FROM scope of the query and the URL the search is
        // sent to.
        string parentFolderHref;
        if (!string.IsNullOrEmpty(parentFolderUri))
        {
            parentFolderHref = HtmlEncoder.Encode(parentFolderUri);
            if (!string.IsNullOrEmpty(folderUri))
            {
                // Doubling single quotes keeps the name inside the SQL string literal; "Bob's"
                // becomes "Bob''s". Only folders whose display name matches it exactly are
                // returned.
                string folderDisplayName = folderUri.Replace("'", "''");
                queryUri = string.Format(
                    @"SELECT ""DAV:displayname"", ""DAV:href"", ""DAV:childcount"", ""DAV:visiblecount"", ""DAV:objectcount"", ""DAV:parentname"" FROM ""{0}"" WHERE ""DAV:ishidden"" = False AND ""DAV:isfolder"" = True AND ""DAV:displayname"" = '{1}'",
                    parentFolderHref, folderDisplayName);
            }
            else
            {
                queryUri = string.Format(
                    @"SELECT ""DAV:displayname"", ""DAV:href"", ""DAV:childcount"", ""DAV:visiblecount"", ""DAV:objectcount"", ""DAV:parentname"" FROM ""{0}"" WHERE ""DAV:ishidden"" = False AND ""DAV:isfolder"" = True",
                    parentFolderHref);
            }
        }
        else
        {
            // A null or empty parentFolderUri throws instead of returning a list; any other input
            // returns a list that may be empty.
            throw new ArgumentException("parentFolderUri should be specified");
        }
        #endregion URI for querying childrens

        var acl = this.SearchItems(parentFolderHref, queryUri, -1);

        var res = new FolderList2();
        if (acl == null || acl.Length <= 0)
        {
            return res;
        }
        foreach (var folder in acl)
        {
            // Results with no propstat groups are dropped, since FolderInfo is built only from
            // them.
            if (folder == null || folder.GetPropStats() == null || folder.GetPropStats().Length <= 0)
            {
                continue;
            }
            res.Add(new FolderInfo(folder.GetPropStats()));
        }
        return res;
    }

    private void AddFoldersRecursively(FolderList2 folders, PstFile pst, SubscriptionFlags flags)
    {
        #region Param checks
        if (folders == null)
            throw new ArgumentNullException("folders");
        if (pst == null)
            throw new ArgumentNullException("pst");
        #endregion
        // An empty list is a normal case and returns before any processing; null arguments throw
        // first.
        if (folders.Count == 0)
        {
            return;
        }
        foreach (FolderInfo folder in folders)
        {
            // Every folder goes to ProcessFolderPath with the same pst and flags and a null third
            // argument.
            this.ProcessFolderPath(folder, pst, null, flags);
        }
    }
}
