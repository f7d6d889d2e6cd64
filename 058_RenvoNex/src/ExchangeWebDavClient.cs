/*
 * Talks to a mail server over WebDAV by sending HTTP requests with methods such as PROPPATCH,
 * PROPFIND and SEARCH, each built by CreateMethodRequest, given an XML body and answered through
 * HttpWebResponse. The constructors check the mailbox URI, encode it with HtmlEncoder and set
 * connection defaults that later requests read from the shared fields. The root folder is cached
 * in rootFolder, and SetHost clears it so the next GetRootFolder loads it again for the new host.
 * The query methods fill SQL-style SELECT templates with a deep or shallow traversal scope, pass
 * them to SearchItems and wrap the resulting entries in a ContentItemCollection. Errors other than
 * MailClientException are wrapped in one in several methods but not in all.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

internal sealed partial class ExchangeWebDavClient : MailClientBase
{
    /// <summary>
    /// The WebDAV Multi-Status code, compared against the response status as a plain int.
    /// </summary>
    private const int MultiStatus = 207;

    /// <summary>
    /// Rejects a null or empty mailbox URI; userName and password go to NetworkCredential
    /// unchecked.
    /// </summary>
    public ExchangeWebDavClient(string mailboxUri, string userName, string password)
    {
        if (mailboxUri == null)
        {
            throw new ArgumentNullException("mailboxUri");
        }
        if (mailboxUri.Length == 0)
        {
            throw new ArgumentException("mailboxUri should not be empty.");
        }
        // 0x186a0 is 100000.
        this.timeout = 0x186a0;
        this.keepAlive = true;
        this.encoding = Encoding.UTF8;
        // The URI is stored HtmlEncoded, and later requests and queries use this encoded form.
        this.mailboxUri = HtmlEncoder.Encode(mailboxUri);
        this.credentials = new NetworkCredential(userName, password);
        this.autoRedirect = true;
        this.pipelined = true;
        this.allowWriteStreamBuffering = true;
    }

    /// <summary>
    /// Same setup as the first constructor, but the credential also carries a domain.
    /// </summary>
    public ExchangeWebDavClient(string mailboxUri, string userName, string password, string domain)
    {
        if (mailboxUri == null)
        {
            throw new ArgumentNullException("mailboxUri");
        }
        if (mailboxUri.Length == 0)
        {
            throw new ArgumentException("mailboxUri should not be empty.");
        }
        this.timeout = 0x186a0;
        this.keepAlive = true;
        this.encoding = Encoding.UTF8;
        this.mailboxUri = HtmlEncoder.Encode(mailboxUri);
        this.credentials = new NetworkCredential(userName, password, domain);
        this.autoRedirect = true;
        this.pipelined = true;
        this.allowWriteStreamBuffering = true;
    }

    /// <summary>
    /// Takes ready-made credentials; only this overload rejects null credentials.
    /// </summary>
    public ExchangeWebDavClient(string mailboxUri, ICredentials credentials)
    {
        if (mailboxUri == null)
        {
            throw new ArgumentNullException("mailboxUri");
        }
        if (mailboxUri.Length == 0)
        {
            throw new ArgumentException("mailboxUri should not be empty.");
        }
        if (credentials == null)
        {
            throw new ArgumentNullException("credentials");
        }
        this.timeout = 0x186a0;
        this.keepAlive = true;
        this.encoding = Encoding.UTF8;
        this.mailboxUri = HtmlEncoder.Encode(mailboxUri);
        this.credentials = credentials;
        this.autoRedirect = true;
        this.pipelined = true;
        this.allowWriteStreamBuffering = true;
    }

    public X509Certificate ClientCertificate
    {
        get { return this.clientCertificate; }
        set { this.clientCertificate = value; }
    }

    public bool AutoRedirect
    {
        get { return this.autoRedirect; }
        set { this.autoRedirect = value; }
    }

    public bool KeepAlive
    {
        get { return this.keepAlive; }
        set { this.keepAlive = value; }
    }

    public override int Timeout
    {
        get { return this.timeout; }
        set { this.timeout = value; }
    }

    public Encoding Encoding
    {
        get { return this.encoding; }
        set { this.encoding = value; }
    }

    public override ICredentials GetCredentials()
    {
        return this.credentials;
    }

    /// <summary>
    /// Write-only here; the value is read back through GetCredentials, and null is accepted without
    /// a check.
    /// </summary>
    public override ICredentials Credentials
    {
        set { this.credentials = value; }
    }

    public override WebProxy Proxy
    {
        get { return this.proxy; }
        set { this.proxy = value; }
    }

    public override string GetHost()
    {
        return this.mailboxUri;
    }

    /// <summary>
    /// Stores host as given, without the HtmlEncoder step the constructors apply. Clearing
    /// rootFolder makes the next GetRootFolder load it from the new host instead of returning the
    /// old cached folder.
    /// </summary>
    public override void SetHost(string host)
    {
        this.mailboxUri = host;
        this.rootFolder = null;
    }

    public override Folder GetRootFolder()
    {
        // The root folder is loaded once on first use and then cached until the host changes.
        return this.rootFolder ?? (this.rootFolder = this.LoadRootFolder());
    }

    public CookieContainer Cookies
    {
        get { return this.cookies; }
        set { this.cookies = value; }
    }

    public bool Persistent
    {
        get { return this.persistent; }
        set { this.persistent = value; }
    }

    /// <summary>
    /// Creates a contact at a fresh GUID-named URL under the contacts folder and returns that URL.
    /// For example, with ContactsFolderName ".../Contacts" the result is ".../Contacts/" followed
    /// by a new GUID.
    /// </summary>
    public override string SaveMessage(ContactAdapter contact)
    {
        if (contact == null)
        {
            throw new ArgumentNullException("contact");
        }
        try
        {
            string url = this.GetRootFolder().ContactsFolderName + "/" + Guid.NewGuid().ToString();
            HttpWebRequest request = this.CreateMethodRequest("PROPPATCH", url);
            // The contact is serialised fully into memory first so that ContentLength is known
            // before the request stream is opened.
            MemoryStream stream = new MemoryStream();
            contact.WriteTo(stream, StorageKind.WebDav);
            byte[] buffer = stream.ToArray();
            request.Headers.Set("Translate", "F");
            request.ContentType = "text/xml";
            request.ContentLength = buffer.Length;
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(buffer, 0, buffer.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                // Only 201 Created or 207 Multi-Status counts as success; any other status throws.
                if (response.StatusCode != HttpStatusCode.Created && (int)response.StatusCode != MultiStatus)
                {
                    throw new MailClientException(string.Format("Fail to append mail message:{0}", response.StatusDescription));
                }
            }
            return url;
        }
        catch (MailClientException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new MailClientException("Fail to create contact.", ex);
        }
    }

    public override long GetFolderSize()
    {
        return this.GetFolderSize(null);
    }

    /// <summary>
    /// A null folder is passed on to BuildExchangeUri; the parameterless overload does exactly
    /// that. The request is kept in the shared request field rather than a local.
    /// </summary>
    public override long GetFolderSize(string folder)
    {
        long size;
        HttpWebResponse response = null;
        string uri = this.BuildExchangeUri(folder);
        try
        {
            this.request = this.CreateMethodRequest("SEARCH", uri);
            // Searches every folder below the URI with deep traversal and selects one MAPI
            // property per folder; ReadTotalSize turns the response into the returned value.
            string xml = this.BuildSearchXml(string.Format("SELECT \"http://schemas.microsoft.com/mapi/proptag/x0e080003\" FROM SCOPE ('DEEP TRAVERSAL OF \"{0}\"') WHERE \"DAV:isfolder\" = true", uri), null, null);
            this.request.ContentType = "text/xml";
            this.request.Headers.Add("Translate", "F");
            // The length is counted in UTF-8, the encoding the StreamWriter below writes.
            this.request.ContentLength = Encoding.UTF8.GetByteCount(xml);
            using (StreamWriter writer = new StreamWriter(this.request.GetRequestStream()))
            {
                writer.Write(xml);
            }
            // Exceptions here are not wrapped in MailClientException, unlike SaveMessage.
            response = (HttpWebResponse)this.request.GetResponse();
            Stream stream = response.GetResponseStream();
            size = this.ReadTotalSize(stream);
        }
        finally
        {
            // The response is closed even when ReadTotalSize throws; the request stream is already
            // closed by the using block.
            if (response != null)
            {
                response.Close();
            }
        }
        return size;
    }

    /// <summary>
    /// Same as GetHttpMailFolders(null), so the folder URI comes from BuildExchangeUri with no
    /// folder.
    /// </summary>
    public override Folder GetRootFolder2()
    {
        return this.GetHttpMailFolders(null);
    }

    public override string GetLastResponse()
    {
        // A hierarchical-traversal SEARCH against the stored mailbox URI, encoded to UTF-8 so the
        // byte count can go into ContentLength.
        byte[] bytes = Encoding.UTF8.GetBytes(string.Format("<?xml version=\"1.0\"?><D:searchrequest xmlns:D = \"DAV:\" ><D:sql>SELECT \"DAV:href\" FROM scope('hierarchical traversal of \"{0}\"')</D:sql></D:searchrequest>", this.mailboxUri));
        HttpWebRequest request = this.CreateMethodRequest("SEARCH", this.mailboxUri);
        request.ContentLength = bytes.Length;
        request.ContentType = "text/xml";
        Stream requestStream = request.GetRequestStream();
        requestStream.Write(bytes, 0, bytes.Length);
        // The request body is closed before GetResponse so the request is complete when it is
        // sent.
        requestStream.Close();
        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        {
            // Returns the MS-WebStorage response header, or null when the server does not send it.
            return response.Headers["MS-WebStorage"];
        }
    }

    /// <summary>
    /// Asks the server for one property per known folder name, then copies each returned value into
    /// the matching name.
    /// </summary>
    public override Folder GetHttpMailFolders(string folder)
    {
        HttpMailFolderNames folders = new HttpMailFolderNames();
        try
        {
            string uri = this.BuildExchangeUri(folder);
            // One DavProperty per folder name, in the same order as AllFolderNames.
            DavProperty[] properties = new DavProperty[folders.AllFolderNames.Length];
            for (int k = 0; k < folders.AllFolderNames.Length; k++)
            {
                string localName = folders.AllFolderNames[k].GetLocalName();
                string namespaceUri = folders.AllFolderNames[k].GetNamespaceUri();
                properties[k] = new DavProperty(localName, namespaceUri);
            }
            PropertyDefinition[] found = this.FindProperties(uri, properties);
            // Pairs are matched on both local name and namespace URI. A name with no match keeps
            // its previous content, and if several results match, the last one wins.
            for (int i = 0; i < folders.AllFolderNames.Length; i++)
            {
                for (int j = 0; j < found.Length; j++)
                {
                    if (folders.AllFolderNames[i].GetLocalName() == found[j].GetLocalName()
                        && folders.AllFolderNames[i].GetNamespaceUri() == found[j].GetNamespaceUri())
                    {
                        // Property values come back URL-encoded and are decoded before they are
                        // stored.
                        folders.AllFolderNames[i].SetInnerXml(this.UrlDecode(found[j].GetInnerXml()));
                    }
                }
            }
            folders.SetMailboxUri(uri);
        }
        catch (MailClientException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new MailClientException(ex.Message, ex);
        }
        return folders;
    }

    /// <summary>
    /// Rejects a null or empty folder URI and then parses the PROPFIND reply into contacts.
    /// </summary>
    public override ContactAdapter[] GetMessages(string folderUri)
    {
        if (folderUri == null)
        {
            throw new ArgumentNullException("folderUri");
        }
        if (folderUri.Length == 0)
        {
            throw new ArgumentException("folderUri should not be empty.");
        }
        using (HttpWebResponse response = this.SendPropFindRequest(folderUri))
        {
            Stream stream = response.GetResponseStream();
            // ParseResponses returns an array, so it has finished reading the stream before the
            // using block disposes the response.
            return this.ParseResponses(stream);
        }
    }

    /// <summary>
    /// Searches for items of one content class in the folder, or in the folder and all its
    /// subfolders when deep is true.
    /// </summary>
    public ContentItemCollection FindMessagesByClass(string folder, string contentClass, bool deep)
    {
        if (string.IsNullOrEmpty(folder))
        {
            throw new ArgumentException("outlookFolder can not be empty.");
        }
        string uri = HtmlEncoder.Encode(folder);
        string qstr;
        if (deep)
        {
            qstr = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:message-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('deep traversal of \"{0}\"') WHERE \"DAV:contentclass\" = '{1}' ";
        }
        else
        {
            qstr = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:message-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('shallow traversal of \"{0}\"') WHERE \"DAV:contentclass\" = '{1}' ";
        }
        // Only contentClass is quote-escaped; the folder goes in HtmlEncoded. For example,
        // contentClass "urn:content-classes:message" yields WHERE "DAV:contentclass" =
        // 'urn:content-classes:message'.
        string query = string.Format(qstr, uri, EscapeSqlLiteral(contentClass));
        FolderEntry[] entries = this.SearchItems(uri, query, -1);
        return ResponseItemCollection.CreateFromItems(entries);
    }

    public ContentItemCollection ListMessages(string folder, bool deep)
    {
        // true maps to Recursive and false to None, before the call goes to the scope-based
        // overload.
        AccessFlags scope = deep ? AccessFlags.Recursive : AccessFlags.None;
        return this.ListMessages(folder, -1, scope);
    }

    /// <summary>
    /// Runs a caller-written query. The whole query is HtmlEncoded before SearchItems gets it,
    /// whereas the other search methods pass their formatted query without encoding it again.
    /// </summary>
    public ContentItemCollection QueryMessages(string folder, string query)
    {
        if (string.IsNullOrEmpty(folder))
        {
            throw new ArgumentException("outlookFolder can not be empty.");
        }
        if (string.IsNullOrEmpty(query))
        {
            throw new ArgumentException("query can not be empty.");
        }
        string uri = HtmlEncoder.Encode(folder);
        string encodedQuery = HtmlEncoder.Encode(query);
        FolderEntry[] entries = this.SearchItems(uri, encodedQuery, -1);
        return ResponseItemCollection.CreateFromItems(entries);
    }

    /// <summary>
    /// The criteria become a WHERE clause through BuildQueryXml. The error for null criteria names
    /// the parameter "query".
    /// </summary>
    public ContentItemCollection SearchMessagesByCriteria(string folder, SearchQuery criteria, bool deep)
    {
        if (string.IsNullOrEmpty(folder))
        {
            throw new ArgumentNullException("folder", "outlookFolder can not be empty.");
        }
        if (criteria == null)
        {
            throw new ArgumentNullException("query", "query can not be empty.");
        }
        string uri = HtmlEncoder.Encode(folder);
        // The condition is HtmlEncoded by itself before it is placed into the template, and the
        // finished query is not encoded again.
        string condition = HtmlEncoder.Encode(this.BuildQueryXml(criteria));
        string qstr;
        if (deep)
        {
            qstr = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:message-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('deep traversal of \"{0}\"') WHERE {1} ";
        }
        else
        {
            qstr = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:message-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('shallow traversal of \"{0}\"') WHERE {1} ";
        }
        string query = string.Format(qstr, uri, condition);
        FolderEntry[] entries = this.SearchItems(uri, query, -1);
        return ResponseItemCollection.CreateFromItems(entries);
    }

    /// <summary>
    /// Searches for message-class items with the given Message-ID, always with deep traversal.
    /// </summary>
    public ContentItemCollection FindMessageById(string folder, string messageId)
    {
        if (string.IsNullOrEmpty(folder))
        {
            throw new ArgumentException("outlookFolder can not be empty.");
        }
        if (string.IsNullOrEmpty(messageId))
        {
            throw new ArgumentException("messageId can not be empty.");
        }
        // The ID is wrapped in angle brackets only where they are missing: "abc@host" becomes
        // "<abc@host>", while "<abc@host>" stays unchanged.
        if (!messageId.StartsWith("<"))
        {
            messageId = "<" + messageId;
        }
        if (!messageId.EndsWith(">"))
        {
            messageId += ">";
        }
        // The folder goes into the template raw, and QueryMessages then HtmlEncodes the whole
        // query, folder included.
        return this.QueryMessages(folder, string.Format("SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:message-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('deep traversal of \"{0}\"') WHERE \"DAV:contentclass\" = 'urn:content-classes:message' AND \"urn:schemas:mailheader:message-id\" ='{1}'", folder, EscapeSqlLiteral(messageId)));
    }

    public override ContentItemCollection SearchMessagesByScope(string folder, AccessFlags scope)
    {
        return this.ListMessages(folder, -1, scope);
    }

    /// <summary>
    /// Doubles single quotes so the value stays inside a quoted SQL literal, so "O'Neil" becomes
    /// "O''Neil". Null returns null, which string.Format writes as empty text.
    /// </summary>
    private static string EscapeSqlLiteral(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }
}
