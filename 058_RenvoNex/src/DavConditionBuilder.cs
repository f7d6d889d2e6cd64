/*
 * Acts as a WebDAV client for a mail server over HTTP. Constructors and paired getter/setter
 * methods hold the connection state: server URL, credentials, timeout, retry, encoding,
 * keep-alive, proxy, cookies and client certificate. The operations build PROPPATCH, SEARCH,
 * PROPFIND and GET requests through CreateMethodRequest, and they send XML or SQL-like query text
 * built around a normalized folder URL. Search methods pass their query to SearchRows and wrap the
 * rows with ItemList2.BuildFromArray. Server settings are loaded lazily and cached, and changing
 * the server URL drops that cache.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Security.Cryptography.X509Certificates;

internal sealed partial class DavConditionBuilder : ServiceClientBase
{
    /// <summary>
    /// Sets the defaults that all three constructors share: a timeout value of 100000, retry,
    /// keep-alive and both default flags on, and UTF-8 text encoding. The mailbox URI must be
    /// non-null and non-empty; username and password are passed to NetworkCredential unchecked.
    /// </summary>
    public DavConditionBuilder (string mailboxUri,string username, string password)
    {
        if(mailboxUri == null)
        {
            throw new ArgumentNullException("mailboxUri");
        }
        if(mailboxUri.Length == 0)
        {
            throw new ArgumentException("mailboxUri should not be empty.");
        }
        timeout = 100000;
        enableRetry = true;
        textEncoding = Encoding.UTF8;
        serverUrl = UriHelper.Normalize(mailboxUri);
        credentials = new NetworkCredential(username, password);
        keepAlive = true;
        defaultFlag1 = true;
        defaultFlag2 = true;

    }

    /// <summary>
    /// Same as the username/password constructor, except that the NetworkCredential also carries a
    /// domain.
    /// </summary>
    public DavConditionBuilder(string mailboxUri, string username, string password, string domain)
    {
        if(mailboxUri == null)
        {
            throw new ArgumentNullException("mailboxUri");
        }
        if(mailboxUri.Length == 0)
        {
            throw new ArgumentException("mailboxUri should not be empty.");
        }
        timeout = 100000;
        enableRetry = true;
        textEncoding = Encoding.UTF8;
        serverUrl = UriHelper.Normalize(mailboxUri);
        credentials = new NetworkCredential(username, password, domain);
        keepAlive = true;
        defaultFlag1 = true;
        defaultFlag2 = true;
    }

    /// <summary>
    /// This is the only constructor that rejects null credentials. The Credentials setter further
    /// down accepts any value without a check.
    /// </summary>
    public DavConditionBuilder(string mailboxUri, ICredentials credentials)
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
        timeout = 100000;
        enableRetry = true;
        textEncoding = Encoding.UTF8;
        serverUrl = UriHelper.Normalize(mailboxUri);
        this.credentials = credentials;
        keepAlive = true;
        defaultFlag1 = true;
        defaultFlag2 = true;
    }
    /// <summary>
    /// Each setting is exposed as a pair of overloads rather than a property: the form with no
    /// arguments reads the field, and the form with one argument replaces it.
    /// </summary>
    public X509Certificate ClientCertificate ()
    {
        return clientCertificate;
    }
    public void ClientCertificate(X509Certificate certificate)
    {
        clientCertificate = certificate;
    }
    public bool KeepAlive()
    {
        return keepAlive;
    }
    public void KeepAlive(bool value)
    {
        keepAlive = value;
    }
    public bool EnableRetry()
    {
        return enableRetry;
    }
    public void EnableRetry(bool value)
    {
        enableRetry = value;
    }
    public override int Timeout()
    {
        return timeout;
    }
    public override void Timeout(int value)
    {
        timeout = value;
    }
    public Encoding TextEncoding()
    {
        return textEncoding;
    }
    public void TextEncoding(Encoding value)
    {
        textEncoding = value;
    }
    public override ICredentials GetCredentials()
    {
        return credentials;
    }
    public override void Credentials(ICredentials value)
    {
        credentials = value;
    }
    public override WebProxy Proxy()
    {
        return proxy;
    }
    public override void Proxy(WebProxy value)
    {
        proxy = value;  
    }
    public override string GetServerUrl()
    {
        return serverUrl;
    }
    public override void SetServerUrl(string value)
    {
        serverUrl = value;
        // Dropping the cached settings makes the next GetSettings call load them again for the new
        // URL; without this, stale settings from the old server would keep being used.
        settings = null;
    }
    public override TextPropertyBase GetSettings()
    {
        // Settings are loaded lazily on first use and then cached. SetServerUrl clears
        // this cache, so the settings are reloaded after a URL change.
        return this.settings ?? (this.settings = LoadSettings());
    }
    
    public CookieContainer Cookies()
    {
        return cookies;
    }
    public void Cookies(CookieContainer cookieContainer)
    {
        cookies = cookieContainer;
    }
    public bool PreAuthenticate()
    {
        return preAuthenticate;
    }
    public void PreAuthenticate(bool value)
    {
        preAuthenticate = value;
    }
    /// <summary>
    /// Stores a contact as a new resource under the settings' Summary() location and returns the
    /// URI it was written to.
    /// </summary>
    public override string CreateContact(ContactMessage contact)
    {
        HttpWebResponse httpWebResponse = null;
       
    
        if(contact == null)
        {
            throw new ArgumentNullException("contact");
        }
        try
        {
            // A fresh GUID gives each call a new resource name under the Summary() location. This
            // call may trigger the lazy settings load.
            string entryUri = this.GetSettings().Summary() + "/" + Guid.NewGuid().ToString();

            HttpWebRequest request = this.CreateMethodRequest("PROPPATCH", entryUri);

            MemoryStream memoryStream = new MemoryStream();

            // The contact is serialized into memory first because ContentLength has to be known
            // before the request body is written.
            contact.Save(memoryStream, BinaryState.On);

            byte[] buffer = memoryStream.ToArray();

            request.Headers.Set("Translate", "F");
            request.ContentType = "text/xml";
            request.ContentLength = buffer.Length;

            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(buffer, 0, buffer.Length);
            }

            using (httpWebResponse = (HttpWebResponse)request.GetResponse())
            {
                // The server may answer with either 207 Multi-Status or 201 Created, and both
                // count as success; any other status becomes a DavException that carries the
                // status description.
                if (httpWebResponse.StatusCode == HttpStatusCode.MultiStatus)
                {
                    return entryUri;
                }
                if (httpWebResponse.StatusCode == HttpStatusCode.Created)
                {
                    return entryUri;
                }
                throw new DavException(string.Format("Fail to append mail messageImpl:{0}", httpWebResponse.StatusDescription));
            }
        }
        catch (DavException)
        {
            // A DavException is rethrown unchanged so that the general catch below does not wrap
            // it a second time.
            throw;
        }
        catch (Exception exception)
        {
            // Any other failure, such as a network error or a serialization error, is wrapped in a
            // DavException with the original as its inner exception.
            throw new DavException("Fail to create contact.", exception);
        }
    }
    public override long GetFileSize ()
    {
        // A null folder URI is handed on, which leaves BuildExchangeUrl to choose the folder URL;
        // GetRootFolder does the same.
        return GetFileSize(null);
    }
    /// <summary>
    /// Sends a SEARCH request over the folder and all of its subfolders, then lets GetMessageSize
    /// parse the returned number from the response body.
    /// </summary>
    public override long GetFileSize(string folderUri)
    {
        HttpWebResponse webResponse = null;
        long value = 0;
        string text = BuildExchangeUrl(folderUri);
    try {
        // Initialize the communications object.
        currentRequest = this.CreateMethodRequest("SEARCH", text);
        // The SQL selects one MAPI property from every folder under the deep traversal.
        // BuildSearchRequest wraps it in the request XML, and the last two arguments are null.
        string query = BuildSearchRequest(string.Format("SELECT \"http://schemas.microsoft.com/mapi/proptag/x0e080003\" FROM SCOPE ('DEEP TRAVERSAL OF \"{0}\"') WHERE \"DAV:isfolder\" = true", text),null, null);

        currentRequest.ContentType = "text/xml";
        currentRequest.Headers.Add("Translate", "F");
        // The query declares utf-8, so it is sent as UTF-8, and those same bytes give both the
        // declared ContentLength and the request body.
        byte[] body = Encoding.UTF8.GetBytes(query);
        currentRequest.ContentLength = body.Length;
        using (Stream requestStream = currentRequest.GetRequestStream())
        {
            requestStream.Write(body, 0, body.Length);
        }
        webResponse = (HttpWebResponse)currentRequest.GetResponse();
        Stream responseStream = webResponse.GetResponseStream();

        value = GetMessageSize(responseStream);

        return value;
    }
    catch (Exception)
    {
        throw;
    }
    finally
    {
        // The response is closed in finally, so it is released both when GetMessageSize succeeds
        // and when it throws.
        if (webResponse != null)
        {
            webResponse.Close();
        }
    }

    }
    public override TextPropertyBase GetRootFolder()
    {
        return GetFolderProperties(null);
    }
    /// <summary>
    /// Sends a hierarchical-traversal SEARCH on the server URL only to obtain a response header;
    /// the rows in the response body are not read.
    /// </summary>
    public override string GetVersion()
    {
        //Initialize the communications object.
        byte[] requestBuffer = Encoding.UTF8.GetBytes(String.Format(
            "<?xml version=\"1.0\"?>" +
            "<D:searchrequest xmlns:D = \"DAV:\" >" +
            "<D:sql>SELECT \"DAV:href\" FROM scope('hierarchical traversal of \"{0}\"')</D:sql>" +
            "</D:searchrequest>",
            serverUrl));

        HttpWebRequest request = this.CreateMethodRequest("SEARCH", serverUrl);
        request.ContentLength = requestBuffer.Length;
        request.ContentType = "text/xml";

        // The request body must be fully written and its stream closed before GetResponse sends
        // the request.
        Stream requestStream = request.GetRequestStream();
        requestStream.Write(requestBuffer, 0, requestBuffer.Length);
        requestStream.Close();

        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        {
            // The version comes only from the MS-WebStorage response header, so the result is null
            // when the server omits it. The response is closed once the header is read.
            return response.Headers["MS-WebStorage"];
        }
    }
    /// <summary>
    /// Fills a new PropertyCollection with the server's values for the properties that the
    /// collection itself lists, and records the resolved folder URL on it.
    /// </summary>
    public override TextPropertyBase GetFolderProperties(string folderUri)
    {
        PropertyCollection properties = new PropertyCollection();

        try
        {
            string folderUrl = BuildExchangeUrl(folderUri);
            
            // The names to request come from the properties the new collection already defines, so
            // changing that list changes what PROPFIND-style lookup FindProperties performs.
            PropertyName[] propertyNames = new PropertyName[properties.GetProperties().Length];
            int i = 0;
            for (; i < properties.GetProperties().Length; i++)
            {
                string name = properties.GetProperties()[i].GetName();
                string propertyNamespace = properties.GetProperties()[i].GetNamespace();
                propertyNames[i] = new PropertyName(name, propertyNamespace);
            }

            DavProperty[] responses = this.FindProperties(folderUrl, propertyNames);
            int responseIndex = 0;
            // Each requested property is matched against every returned property by both name and
            // namespace. For example, 3 properties and 2 responses give 6 comparisons. If several
            // responses match, the last one wins, and a property with no match keeps its initial
            // value.
            for (; responseIndex < properties.GetProperties().Length; responseIndex++)
            {
                for (int j = 0; j < responses.Length; j++)
                {
                    if (properties.GetProperties()[responseIndex].GetName() == responses[j].GetName()
                        && properties.GetProperties()[responseIndex].GetNamespace() == responses[j].GetNamespace())
                    {
                        // Returned values are URL-decoded before they are stored.
                        properties.GetProperties()[responseIndex].SetValue(this.UrlDecode(responses[j].GetValue()));
                    }
                }
            }

            properties.SetFolderUrl(folderUrl);
            return properties;
        }
        catch (DavException)
        {
            throw;
        }
        catch (Exception exception)
        {
            // Non-DAV failures are rewrapped with the original message; DavException itself passes
            // through the catch above unchanged.
            throw new DavException(exception.Message, exception);
        }
    }
    public override ContactMessage[] ListItems2(string folderUri)
    {
        HttpWebResponse webResponse = null;

        if (folderUri == null)
        {
            throw new ArgumentNullException("folderUri");
        }
        if (folderUri.Length == 0)
        {
            throw new ArgumentException("folderUri should not be empty.");
        }
        // The PROPFIND is sent outside the try block, so if SendPropFind throws there is no
        // response to close; once a response exists, finally closes it after ReadResponses has
        // read the stream.
        webResponse = SendPropFind(folderUri);
        try
        {
            Stream responseStream = webResponse.GetResponseStream();
          return this.ReadResponses(responseStream);
        }
        finally
        {
            webResponse.Close();
        }
    }
    /// <summary>
    /// Lists the items of one content class in a folder, searching either the whole subtree or just
    /// the folder itself depending on deepTraversal.
    /// </summary>
    public EntityCollectionBase FindMessages(string messageFolderUri, string contentClass, bool deepTraversal)
    {
        if (string.IsNullOrEmpty(messageFolderUri))
        {
            throw new ArgumentException("outlookFolder can not be empty.");
        }

        string folderUrl = UriHelper.Normalize(messageFolderUri);
        string queryFormat = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:messageImpl-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('deep traversal of \"{0}\"') WHERE \"DAV:contentclass\" = '{1}' ";
        // The two query templates differ only in their traversal scope, which is chosen by the
        // flag.
        if (!deepTraversal)
        {
            queryFormat = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:messageImpl-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('shallow traversal of \"{0}\"') WHERE \"DAV:contentclass\" = '{1}' ";
        }
        // Single quotes are doubled so the value stays inside its SQL string literal: a'b becomes
        // a''b. A null content class passes through string.Format as an empty string, so the query
        // compares against ''.
        string escapedContentClass = contentClass == null ? null : contentClass.Replace("'", "''");
        string query = string.Format(queryFormat, folderUrl, escapedContentClass);
        DavResource[] response = this.SearchRows(folderUrl, query, -1);
        return ItemList2.BuildFromArray(response);
    }
    /// <summary>
    /// Maps the boolean to the matching ListOptions scope and lists every message through
    /// ListMessages.
    /// </summary>
    public EntityCollectionBase SearchByScope (string messageFolderUri, bool deepTraversal)
    {
        ListOptions listOptions = deepTraversal ? ListOptions.Deep : ListOptions.Shallow;
        return this.ListMessages(messageFolderUri, -1, listOptions);
    }
    public EntityCollectionBase SearchByQuery(string messageFolderUri, string sqlQuery)
    {
        if (string.IsNullOrEmpty(messageFolderUri))
        {
            throw new ArgumentException("outlookFolder can not be empty.");
        }
        if (string.IsNullOrEmpty(sqlQuery))
        {
            throw new ArgumentException("query can not be empty.");
        }
        string folderUrl = UriHelper.Normalize(messageFolderUri);
        // The caller's query text goes through the same UriHelper.Normalize call as the folder URL
        // before it is sent, so its exact content after this step depends on what Normalize does
        // to it.
        string query = UriHelper.Normalize(sqlQuery);
        DavResource[] response = this.SearchRows(folderUrl, query, -1);
        return ItemList2.BuildFromArray(response);
        
    }
    /// <summary>
    /// Like FindMessages, but the WHERE clause comes from serializing a QueryFilter rather than
    /// from a content-class comparison.
    /// </summary>
    public EntityCollectionBase FindMessagesByFilter(string messageFolderUri, QueryFilter filterExpression, bool deepTraversal)
    {
        string folderUrl;
        string filter;
        if (string.IsNullOrEmpty(messageFolderUri))
        {
            throw new ArgumentNullException("folder", "outlookFolder can not be empty.");
        }
        if (filterExpression == null)
        {
            throw new ArgumentNullException("query", "query can not be empty.");
        }
        folderUrl = UriHelper.Normalize(messageFolderUri);
        // The serialized filter is normalized and then inserted verbatim as the WHERE clause; no
        // quote doubling is applied here.
        filter = UriHelper.Normalize(this.SerializeQuery(filterExpression));
        string queryFormat = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:messageImpl-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('deep traversal of \"{0}\"') WHERE {1} ";
        if (!deepTraversal)
        {
            queryFormat = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:messageImpl-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('shallow traversal of \"{0}\"') WHERE {1} ";
        }
        string query = string.Format(queryFormat, folderUrl, filter);
        DavResource[] response = this.SearchRows(folderUrl, query, -1);
        return ItemList2.BuildFromArray(response);
    }

    public EntityCollectionBase FindByMessageId(string folderUri, string messageId)
    {
        if (string.IsNullOrEmpty(folderUri))
        {
            throw new ArgumentException("outlookFolder can not be empty.");
        }
        if (string.IsNullOrEmpty(messageId))
        {
            throw new ArgumentException("messageId can not be empty.");
        }
        // Wraps the id in angle brackets only where they are missing, so both "abc@host" and
        // "<abc@host>" become "<abc@host>".
        if (!messageId.StartsWith("<"))
        {
            messageId = "<" + messageId;
        }
        if (!messageId.EndsWith(">"))
        {
            messageId = messageId + ">";
        }

        // This search always uses deep traversal and the fixed message content class. Quotes in
        // the id are doubled for the SQL literal, and the folder URI is inserted as given.
        string query = string.Format("SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:messageImpl-id\",\"urn:schemas:httpmail:hasattachment\" " +
            "FROM SCOPE('deep traversal of \"{0}\"') WHERE \"DAV:contentclass\" = 'urn:content-classes:messageImpl' " +
            "AND \"urn:schemas:mailheader:messageImpl-id\" ='{1}'", folderUri, messageId.Replace("'", "''"));

        // SearchByQuery checks the folder again and normalizes both the folder and this whole
        // query before searching.
        return this.SearchByQuery(folderUri, query);    
    }
    /// <summary>
    /// Same as SearchByScope, but the caller supplies the ListOptions value directly instead of a
    /// boolean.
    /// </summary>
    public override EntityCollectionBase SearchFolder(string messageFolderUri, ListOptions listOptions)
    {
        return ListMessages(messageFolderUri, -1, listOptions);
    }
    /// <summary>
    /// Downloads a message with GET and writes the raw response body to a local file.
    /// </summary>
    public override void DownloadMessage (string messageUri, string path)
    {
        if(messageUri == null)
        {
            throw new ArgumentNullException("messageUri");
        }
        if(messageUri.Length == 0)
        {
            throw new ArgumentException("messageUri should not be empty.");
        }
        if(path == null)
        {
            throw new ArgumentNullException("path");
        }
        if(path.Length == 0)
        {
            throw new ArgumentException("path should not be empty.");
        }
        string entryUri = UriHelper.Normalize(messageUri);
        HttpWebRequest request = this.CreateMethodRequest("GET", entryUri);
        // The Translate header is set to f here, while the other requests in this class use F.
        request.Headers.Add("Translate", "f");

        // FileMode.Create makes a new file or truncates an existing one, and this happens before
        // the request is sent, so the file exists even if the GET later fails.
        using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
        {
            // Each Begin call is followed at once by its End call, so the method blocks exactly as
            // the synchronous calls would.
            IAsyncResult asyncResult = request.BeginGetResponse(null, null);
            using (HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(asyncResult))
            using (Stream resStream = response.GetResponseStream())
            {
                byte[] buf = new byte[1024];

                asyncResult = resStream.BeginRead(buf, 0, buf.Length, null, null);
                int pos = resStream.EndRead(asyncResult);
                // Copies in 1 KB chunks until a read returns 0, which marks the end of the stream. The
                // response and its stream are both closed when this block ends.
                while (pos > 0)
                {
                    fileStream.Write(buf, 0, pos);
                    asyncResult = resStream.BeginRead(buf, 0, buf.Length, null, null);
                    pos = resStream.EndRead(asyncResult);
                }
                resStream.Close();
            }
        }

    
    }
}
