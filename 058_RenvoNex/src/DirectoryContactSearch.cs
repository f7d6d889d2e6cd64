using System;
using System.IO;
using System.Net;
using System.Text;
using System.Data;
using System.Security.Cryptography.X509Certificates;
using RenvoNex.Implementation.Exchange;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

/// <summary>
/// WebDav,use webdav to visit exchange
/// </summary>
internal sealed partial class DirectoryContactSearch : MailStoreClient
{
    /// <summary>
    /// HttpStatusCode has no named member for 207, so the value is cast; SaveContact accepts it
    /// alongside 201 Created as success for PROPPATCH.
    /// </summary>
    private const HttpStatusCode MultiStatus = (HttpStatusCode)207;

    private bool useDefaultSettings;
    private bool preAuthenticate;
    private MailFolder results;
    private ICredentials credentials;
    private WebProxy proxy;
    private string mailboxUri;
    private bool usePipelining;
    private Encoding encoding;
    private int timeout;
    private X509Certificate clientCertificate;
    private CookieContainer cookies;
    private bool allowAutoRedirect;
    private bool keepAlive;

    #region construction functions
    /// <summary>
    /// Parameterize constructors.
    /// </summary>
    /// <param name="mailboxUri">User's Exchange server URI</param>
    /// <param name="userName">User name to log on to server.</param>
    /// <param name="password">User password to log.</param>
    public DirectoryContactSearch(string mailboxUri, string userName, string password)
    {
        if (mailboxUri == null)
        {
            throw new ArgumentNullException("mailboxUri");
        }
        else if(mailboxUri.Length == 0)
        {
            throw new ArgumentException("mailboxUri should not be empty.");
        }

        // Defaults applied by every constructor: a 100000 ms (100 second) timeout, keep-alive,
        // UTF-8 bodies, redirects followed and pre-authentication on.
        this.timeout = 100000;
        this.keepAlive = true;
        this.encoding = Encoding.UTF8;
        // The stored URI is HTML-encoded once here, so callers reading MailboxUri get the encoded
        // form; SetRootFolder stores its argument without encoding.
        this.mailboxUri = HtmlEncoder.Encode(mailboxUri);
        this.credentials = new NetworkCredential(userName, password);
        this.allowAutoRedirect = true;
        this.preAuthenticate = true;
        this.useDefaultSettings = true;
    }

    /// <summary>
    /// Parameterize constructors.
    /// </summary>
    /// <param name="mailboxUri">User's Exchange server URI</param>
    /// <param name="userName">User name to log on to server.</param>
    /// <param name="password">User password to log.</param>
    /// <param name="domain">User domian.</param>
    public DirectoryContactSearch(string mailboxUri, string userName, string password,string domain)
    {
        if (mailboxUri == null)
        {
            throw new ArgumentNullException("mailboxUri");
        }
        else if (mailboxUri.Length == 0)
        {
            throw new ArgumentException("mailboxUri should not be empty.");
        }

        this.timeout = 100000;
        this.keepAlive = true;
        this.encoding = Encoding.UTF8;
        this.mailboxUri = HtmlEncoder.Encode(mailboxUri);
        this.credentials = new NetworkCredential(userName, password, domain);
        this.allowAutoRedirect = true;
        this.preAuthenticate = true;
        this.useDefaultSettings = true;
    }

    /// <summary>
    /// Parameterize constructors.
    /// </summary>
    /// <param name="mailboxUri">User's Exchange server URI</param>
    /// <param name="credential">Object containing the user name to log on 
    /// to an HTTP/HTTPS service.</param>
    public DirectoryContactSearch(string mailboxUri, ICredentials credential)
    {
        if (mailboxUri == null)
        {
            throw new ArgumentNullException("mailboxUri");
        }
        else if (mailboxUri.Length == 0)
        {
            throw new ArgumentException("mailboxUri should not be empty.");
        }
        else if (credential == null)
        {
            // The parameter name reported here is "credentials", not the actual parameter name
            // "credential".
            throw new ArgumentNullException("credentials");
        }

        this.timeout = 100000;
        this.keepAlive = true;
        this.encoding = Encoding.UTF8;
        this.mailboxUri = HtmlEncoder.Encode(mailboxUri);
        this.credentials = credential;
        this.allowAutoRedirect = true;
        this.preAuthenticate = true;
        this.useDefaultSettings = true;
    }

    #endregion

    #region properties

    /// <summary>
    /// Gets or sets the client certificate used for requests.
    /// </summary>
    public X509Certificate ClientCertificate
    {
        get { return clientCertificate; }
        set { clientCertificate = value; }
    }

    /// <summary>
    /// Gets or sets a Boolean value that indicates whether the request should follow redirection responses.
    /// </summary>
    public bool AllowAutoRedirect
    {
        get { return allowAutoRedirect; }
        set { allowAutoRedirect = value; }
    }

    /// <summary>
    /// Gets or sets whether keep alive.
    /// </summary>
    public bool KeepAlive
    {
        get { return keepAlive; }
        set { keepAlive = value; }
    }

    /// <summary>
    /// Gets or sets the time-out value in milliseconds for a request.
    /// </summary>
    public override int Timeout
    {
        get { return timeout; }
        set { timeout = value; }
    }

    /// <summary>
    /// Get or sets the character encoding.
    /// </summary>
    public Encoding Encoding
    {
        get { return encoding; }
        set { encoding = value; }
    }

    /// <summary>
    /// Gets or sets authentication information for the request.
    /// </summary>
    public override ICredentials Credentials
    {
        get { return credentials; }
        set { credentials = value; }
    }

    /// <summary>
    /// Gets or sets information required to send the request to 
    /// an Internet resource.
    /// </summary>
    public override WebProxy Proxy
    {
        get { return proxy; }
        set { proxy = value; }
    }

    /// <summary>
    /// Gets the URI of the user's mailbox.
    /// </summary>
    public override string MailboxUri
    {
        get { return mailboxUri; }
    }

    /// <summary>
    /// Sets the URI of the user's mailbox.
    /// </summary>
    /// <param name="value">The mailbox URI.</param>
    public override void SetRootFolder(string value)
    {
        // Assigned as given, without the HTML encoding the constructors apply. The cached root
        // folder in results is reset, so RootFolder loads the folder again for the new URI.
        mailboxUri = value;
        results = null;
    }

    /// <summary>
    /// Gets the root folder, loading it on first use.
    /// </summary>
    public override MailFolder RootFolder
    {
        get
        {
            // Loaded lazily on first access and cached; later reads return the same instance until
            // SetRootFolder changes the URI.
            return results ?? (results = LoadRootFolder());
        }
    }

    /// <summary>
    /// Gets or sets cookies associated with the request.
    /// </summary>
    public CookieContainer Cookies
    {
        get { return cookies; }
        set { cookies = value; }
    }

    /// <summary>
    /// Gets or sets whether requests use pipelining.
    /// </summary>
    public bool UsePipelining
    {
        get { return usePipelining; }
        set { usePipelining = value; }
    }

    #endregion

    /// <summary>
    /// Creates a contact.
    /// </summary>
    /// <param name="contact">A Contact object that contains the details of the new contact.</param>
    /// <returns>A string that contains the location of the new contact.</returns>
    public override string SaveContact(ContactItem contact)
    {
        HttpWebResponse response = null;

        if (contact == null)
        {
            throw new ArgumentNullException("contact");
        }

        try
        {
            // A new GUID makes every saved contact land at a distinct URL under the root folder,
            // so repeated saves never overwrite one another. The returned string is this URL.
            string rootfolder = RootFolder.MailboxUri + "/" + Guid.NewGuid().ToString();
            HttpWebRequest request = CreateRequestWithMethod("PROPPATCH", rootfolder);

            MemoryStream m = new MemoryStream();
            // The contact is fully serialized into memory first, so ContentLength can be set
            // exactly before the request stream is opened.
            contact.SaveToStream(m, ContactOutFormat.WebDav);
            byte[] buff = m.ToArray();

            // Translate: F asks the server to act on the raw resource rather than a rendered form
            // of it.
            request.Headers.Set("Translate", "F");
            request.ContentType = "text/xml";
            request.ContentLength = buff.Length;

            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(buff, 0, buff.Length);
            }

            response = (HttpWebResponse)request.GetResponse();

            // Only 201 and 207 count as success; any other status that GetResponse returns without
            // throwing becomes a WebDavException.
            if (response.StatusCode != HttpStatusCode.Created && response.StatusCode != MultiStatus)
            {
                throw new WebDavException(string.Format("Fail to append mail messageImpl:{0}", response.StatusDescription));
            }
            return rootfolder;
        }
        catch (WebDavException)
        {

            // Rethrown unchanged so the status-check failure above is not wrapped a second time by
            // the general handler below.
            throw;
        }
        catch (Exception e)
        {
            throw new WebDavException("Fail to create contact.", e);
        }
        finally
        {
            if (response != null)
            {
                ((IDisposable)response).Dispose();
            }
        }
    }

    /// <summary>
    /// Gets the total message size of the folders under the mailbox URI.
    /// </summary>
    /// <returns>The total message size.</returns>
    public override long TotalSize()
    {
        // A null folder URI is passed so that BuildFolderUrl chooses the folder, which is then
        // searched with deep traversal.
        return GetSize(null);
    }

    /// <summary>
    /// Gets the total message size of the folders under the specified uri.
    /// </summary>
    /// <param name="folderUri">The URI of the folder to check.</param>
    /// <returns>The total message size.</returns>
    public override long GetSize(string folderUri)
    {
        HttpWebResponse response = null;
        // The URI is built outside the try block, so an exception from BuildFolderUrl reaches the
        // caller without the response cleanup running.
        string uri  = BuildFolderUrl(folderUri);
        try
        {
            // The request is stored in the m_Request field instead of a local, so concurrent
            // GetSize calls on one instance share that field.
            m_Request = CreateRequestWithMethod("SEARCH", uri);

            // Selects MAPI property tag 0x0E08 (type 0003, a 32-bit integer) for every folder
            // below the URI; GetTotalMessageSize sums the values from the multistatus reply.
            string strBuf = BuildSearchRequest(
                string.Format("SELECT \"http://schemas.microsoft.com/mapi/proptag/x0e080003\" FROM SCOPE ('DEEP TRAVERSAL OF \"{0}\"') WHERE \"DAV:isfolder\" = true", uri), null, null);

            m_Request.ContentType = "text/xml";
            m_Request.Headers.Add("Translate", "F");
            // ContentLength is counted as UTF-8, which is what StreamWriter writes by default, so
            // the declared length matches the bytes sent.
            m_Request.ContentLength = Encoding.UTF8.GetByteCount(strBuf);

            StreamWriter sw = new StreamWriter(m_Request.GetRequestStream());

            sw.Write(strBuf);
            sw.Close();

            response = (HttpWebResponse)m_Request.GetResponse();
            Stream stream = response.GetResponseStream();
            return GetTotalMessageSize(stream);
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
        }

    }

    /// <summary>
    /// Gets the folder of the current exchange mailbox uri.
    /// </summary>
    /// <returns>The folder with its properties.</returns>
    public override MailFolder QueryAllContacts()
    {
        // Passing null makes BuildFolderUrl choose the folder, as in TotalSize.
        return GetCildFolder(null);
    }


    /// <summary>
    /// Gets the MS-WebStorage header of the current exchange mailbox uri.
    /// </summary>
    /// <returns>The value of the MS-WebStorage header.</returns>
    public override string Describe()
    {
        // The body is always built as UTF-8, regardless of the Encoding property, and
        // ContentLength is taken from this same buffer, so the two always agree.
        byte[] buffer = Encoding.UTF8.GetBytes(string.Format(
            "<?xml version=\"1.0\"?>"
            + "<D:searchrequest xmlns:D = \"DAV:\" ><D:sql>SELECT \"DAV:href\" FROM scope('hierarchical traversal of \"{0}\"')</D:sql></D:searchrequest>",
            mailboxUri));


        HttpWebRequest request = CreateRequestWithMethod("SEARCH", mailboxUri);

        request.ContentLength = buffer.Length;

        request.ContentType = "text/xml";

        Stream stream = request.GetRequestStream();
        stream.Write(buffer, 0, buffer.Length);
        stream.Close();

        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        {
            // Only the MS-WebStorage header is read. The response is closed here, and null is
            // returned when the server omits the header.
            return response.Headers["MS-WebStorage"];
        }
    }

    /// <summary>
    /// Retrieves the folder specified by the folder's URI with its properties.
    /// </summary>
    /// <param name="folderUri">A string that contains the URL of the folder.</param>
    /// <returns>The folder with the property values found on the server.</returns>
    public override MailFolder GetCildFolder(string folderUri)
    {
        PropertyRequest folder = new PropertyRequest();

        try
        {
            string uri = BuildFolderUrl(folderUri);
            // The property names are copied from the PropertyRequest's own list, so only
            // properties it already declares are asked for and filled in.
            QualifiedName[] names = new QualifiedName[folder.Properties.Length];
            for (int i = 0; i < folder.Properties.Length; i++)
            {
                string localName = folder.Properties[i].LocalName;
                string namespaceUri = folder.Properties[i].NamespaceUri;
                names[i] = new QualifiedName(localName, namespaceUri);
            }

            ExchangePropertyName[] found = QueryProperties(uri, names);
            // Names match only when both the local name and the namespace agree. If the server
            // returns the same name twice, the later match overwrites the earlier one. Properties
            // the server does not return keep their default InnerXml.
            for (int i = 0; i < folder.Properties.Length; i++)
            {
                for (int j = 0; j < found.Length; j++)
                {
                    if (folder.Properties[i].LocalName == found[j].LocalName
                        && folder.Properties[i].NamespaceUri == found[j].NamespaceUri)
                    {
                        folder.Properties[i].InnerXml = DecodePercentEncoding(found[j].InnerXml);
                    }
                }
            }

            // The folder's URI is set only after every property is filled in, so on failure no
            // partially addressed folder is returned.
            folder.MailboxUri = uri;
        }
        catch (WebDavException)
        {
            throw;
        }
        catch (Exception e)
        {
            // Every other failure is wrapped, so callers need to handle only WebDavException; the
            // original remains as InnerException.
            throw new WebDavException(e.Message, e);
        }

        return folder;
    }

    /// <summary>
    /// Retrieves the contacts from the specified folder.
    /// </summary>
    /// <param name="folderUri">A string that contains the URL of the folder to read.</param>
    /// <returns>An array of contacts in the specified folder.</returns>
    public override ContactItem[] ReadContacts(string folderUri)
    {
        HttpWebResponse response = null;
        ContactItem[] contacts;

        if (folderUri == null)
        {
            throw new ArgumentNullException("folderUri");
        }
        else if (folderUri.Length == 0)
        {
            throw new ArgumentException("folderUri should not be empty.");
        }

        // SendPropfind runs before the try block; if it throws, there is no response to dispose.
        response = SendPropfind(folderUri);
        try
        {
            Stream stream = response.GetResponseStream();
            contacts = ParseResponses(stream);
        }
        finally
        {
            if (response != null)
            {
                ((IDisposable)response).Dispose();
            }
        }
        return contacts;
    }

    /// <summary>
    /// Gets the items of the specified content class in a folder.
    /// </summary>
    /// <param name="folderUri">A string that contains the URL of the folder to search.</param>
    /// <param name="contentClass">The content class of the items.</param>
    /// <param name="deep">If the value is true, subfolders are searched too.</param>
    /// <returns>The items found.</returns>
    public ItemCollection4 ListFolderItems(string folderUri, string contentClass, bool deep)
    {
        string uri;
        string format;

        if (string.IsNullOrEmpty(folderUri))
        {
            throw new ArgumentException("outlookFolder can not be empty.");
        }
        // Only folderUri is checked. A null contentClass is passed on as null and formats as an
        // empty string inside the quotes.
        uri = HtmlEncoder.Encode(folderUri);

        if (deep)
        {
            format = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:messageImpl-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('deep traversal of \"{0}\"') WHERE \"DAV:contentclass\" = '{1}' ";
        }
        else
        {
            format = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:messageImpl-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('shallow traversal of \"{0}\"') WHERE \"DAV:contentclass\" = '{1}' ";
        }

        // Single quotes are doubled so the content class stays inside the quoted SQL literal; for
        // example O'Brien becomes O''Brien.
        string safeContentClass = contentClass == null ? null : contentClass.Replace("'", "''");
        string query = string.Format(format, uri, safeContentClass);
        DavResponse[] responses = SearchItems(uri, query, -1);
        return PropertyCollection.FromRecords(responses);
    }

    /// <summary>
    /// Retrieves items from the specified folder and optionally its subfolders.
    /// </summary>
    /// <param name="folderUri">A string that contains the URL of the folder to search.</param>
    /// <param name="recurse">If the value is true, items in subfolders are retrieved.</param>
    /// <returns>The items found.</returns>
    public ItemCollection4 ListExchangeItems(string folderUri, bool recurse)
    {
        ExchangeListType type;

        // recurse picks Contact for a deep listing and ContactShallow for the current folder only.
        // The -1 passed below is the same limit value that the search calls use.
        type = recurse ? ExchangeListType.Contact : ExchangeListType.ContactShallow;

        return ListItems(folderUri, -1, type);

    }

    /// <summary>
    /// Gets the items in a folder specified by the folder's URI that match the specified query.
    /// </summary>
    /// <param name="folderUri">A string that contains the URL of the folder to search.</param>
    /// <param name="queryString">An expression that identifies the items to retrieve.</param>
    /// <returns>The items in the folder that match the query.</returns>
    public ItemCollection4 QueryFolderItems(string folderUri, string queryString)
    {
        string uri;
        string query; 

        if (string.IsNullOrEmpty(folderUri))
        {
            throw new ArgumentException("outlookFolder can not be empty.");
        }
        if (string.IsNullOrEmpty(queryString))
        {
            throw new ArgumentException("query can not be empty.");
        }

        uri = HtmlEncoder.Encode(folderUri);
        // The caller's query is HTML-encoded as a whole and is otherwise sent unchanged; no
        // quoting is applied to it.
        query = HtmlEncoder.Encode(queryString);

        DavResponse[] responses = SearchItems(uri, query, -1);
        return PropertyCollection.FromRecords(responses);
    }

    /// <summary>
    /// Gets the items in a folder that match the specified criterion.
    /// </summary>
    /// <param name="folderUri">A string that contains the URL of the folder to search.</param>
    /// <param name="criterion">The condition the items must match.</param>
    /// <param name="deep">If the value is true, subfolders are searched too.</param>
    /// <returns>The items found.</returns>
    public ItemCollection4 ListFolderContents(string folderUri, Criterion criterion, bool deep)
    {
        string uri;
        string condition;
        string format;

        if (string.IsNullOrEmpty(folderUri))
        {
            throw new ArgumentNullException("folder", "outlookFolder can not be empty.");
        }
        if (criterion == null)
        {
            throw new ArgumentNullException("query", "query can not be empty.");
        }

        uri = HtmlEncoder.Encode(folderUri);
        // The criterion is first turned into a WHERE condition by BuildQueryXml and then
        // HTML-encoded before being put into the format string.
        condition = HtmlEncoder.Encode(BuildQueryXml(criterion));

        if (deep)
        {
            format = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:messageImpl-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('deep traversal of \"{0}\"') WHERE {1} ";
        }
        else
        {
            format = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:messageImpl-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('shallow traversal of \"{0}\"') WHERE {1} ";
        }

        string query = string.Format(format, uri, condition);
        DavResponse[] responses = SearchItems(uri, query, -1);
        return PropertyCollection.FromRecords(responses);
    }

    /// <summary>
    /// Gets the messages with the specified messageId in a folder specified by the folder's URI.
    /// </summary>
    /// <param name="folderUri">the URL of the folder to search.</param>
    /// <param name="messageId">An unique messageImpl Id of the message.</param>
    /// <returns>The messages found.</returns>
    public ItemCollection4 GetMessageHeaders(string folderUri, string messageId)
    {
        if (string.IsNullOrEmpty(folderUri))
        {
            throw new ArgumentException("outlookFolder can not be empty.");
        }
        if (string.IsNullOrEmpty(messageId))
        {
            throw new ArgumentException("messageId can not be empty.");
        }
        // The Message-ID is wrapped in angle brackets when they are missing, so "abc@host" and
        // "<abc@host>" look up the same message.
        if (!messageId.StartsWith("<"))
        {
            messageId = "<" + messageId;
        }
        if (!messageId.EndsWith(">"))
        {
            messageId += ">";
        }
        // The raw folderUri goes into the SCOPE clause. QueryFolderItems then HTML-encodes both
        // the URI and this whole query, so the folder path is encoded as part of the query text.
        return QueryFolderItems(folderUri, string.Format(
            "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:messageImpl-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('deep traversal of \"{0}\"') WHERE \"DAV:contentclass\" = 'urn:content-classes:messageImpl' AND \"urn:schemas:mailheader:messageImpl-id\" ='{1}'",
          folderUri, messageId.Replace("'", "''")));
    }

    /// <summary>
    /// Retrieves the items of the specified type from the specified folder.
    /// </summary>
    /// <param name="folderUri">A string that contains the URL of the folder to search.</param>
    /// <param name="type">The type of the items.</param>
    /// <returns>The items found.</returns>
    public override ItemCollection4 ListItemsByListType(string folderUri,
        ExchangeListType type)
    {
        return ListItems(folderUri, -1, type);
    }

    /// <summary>
    /// Copies a file from the Exchange server to the local file system
    /// </summary>
    /// <param name="messageUri">A string that contains the URL of the file to be copied.</param>
    /// <param name="path">A string that contains the path of the file to be created.</param>
    public override void DownloadMessage(string messageUri, string path)
    {
        HttpWebRequest request = null;
        FileStream fileStream = null;
        HttpWebResponse response = null;

        if (messageUri == null)
        {
            throw new ArgumentNullException("messageUri");
        }
        else if (messageUri.Length == 0)
        {
            throw new ArgumentException("messageUri should not be empty.");
        }
        else if (path == null)
        {
            throw new ArgumentNullException("path");
        }
        else if(path.Length == 0)
        {
            throw new ArgumentException("path should not be empty.");
        }

        string uri= HtmlEncoder.Encode(messageUri);

        request = CreateRequestWithMethod("GET", uri);
        // Lowercase "f" is used here, while the other requests send "F".
        request.Headers.Add("Translate", "f");

        // The file is created or truncated before the request is sent, so a failed download leaves
        // an empty or partial file at the path.
        fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);

        try
        {
            // The Begin/End pairs are called back to back, so each call blocks just as the
            // synchronous form would.
            IAsyncResult result = request.BeginGetResponse(null, null);
            response = (HttpWebResponse)request.EndGetResponse(result);

            Stream responseStream = response.GetResponseStream();

            byte[] buffer = new byte[1024];
            result = responseStream.BeginRead(buffer, 0, buffer.Length, null,null);

            int read = responseStream.EndRead(result);
            // Reading stops at the first read that returns 0, which marks the end of the stream;
            // each pass writes only the count actually read, up to 1024 bytes.
            while (read > 0)
            {
                fileStream.Write(buffer, 0, read);
                result = responseStream.BeginRead(buffer, 0, buffer.Length, null,null);
                read = responseStream.EndRead(result);
            }

            // The response stream is closed here on success; the finally block closes the response
            // and disposes the file.
            responseStream.Close();

        }
        finally
        {
            if (response != null)
            {
                response.Close();
            }
            if (fileStream != null)
            {
                ((IDisposable)fileStream).Dispose();
            }
        }

    }

}
