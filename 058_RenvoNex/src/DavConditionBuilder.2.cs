using System;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;

#region exchange

internal sealed partial class DavConditionBuilder : ServiceClientBase
{
    #region ExchangeMailstore Methods

    /// <summary>
    /// Exports a message to a <see cref="Stream"/>.
    /// </summary>
    /// <param name="messageUri">The URI specifying location of the message
    /// resource.</param>
    /// <param name="stream">The destination <see cref="Stream"/>.</param>
    public override void DownloadMessage(string messageUri, System.IO.Stream stream)
    {
        if (string.IsNullOrEmpty(messageUri))
            throw new ArgumentNullException("messageUri should not be null or emtpy.");

        if (stream == null)
            throw new ArgumentNullException("stream");

        string uri = UriHelper.EncodeUri(messageUri);

        HttpWebRequest request = CreateMethodRequest("GET", uri);
        // The Translate: f header asks the server for the stored item as is, not a rendered page,
        // so the bytes copied below are the raw message.
        request.Headers.Add("Translate", "f");
        
        HttpWebResponse resp = (HttpWebResponse)request.GetResponse();
        System.IO.Stream respStream = resp.GetResponseStream();
        byte[] buffer = new byte[1024];
        try
        {
            // Copies in 1024-byte chunks until Read returns 0. The destination is written at its
            // current position and is neither rewound nor closed here, so the caller keeps
            // ownership of it.
            for (int len = respStream.Read(buffer, 0, buffer.Length); len > 0;
                    len = respStream.Read(buffer, 0, buffer.Length))
            {
                stream.Write(buffer, 0, len);
            }
        }
        finally
        {
            respStream.Close();
        }
    }

    /// <summary>
    /// Moves an item from one location to another.
    /// </summary>
    /// <param name="resultType">The URI of the item.</param>
    /// <param name="messageSource">The destination URI.</param>
    public void QueryFolder(string resultType,string messageSource)
    {
        if (string.IsNullOrEmpty(resultType))
            throw new ArgumentException("ResultType");

        if (string.IsNullOrEmpty(messageSource))
            throw new ArgumentException("source");

        // Depth "infinity" moves the item with everything below it. The two false flags and
        // defaultExpiration are passed through to MoveItem unchanged.
        this.MoveItem(resultType, messageSource, false, false, "infinity", defaultExpiration);
    }

    /// <summary>
    /// Stores a <see cref="MailMessage2"/> object as a draft message and submits it.
    /// </summary>
    /// <param name="messageImpl">The <see cref="MailMessage2"/> object.</param>
    public override void SaveDraft(MailMessage2 messageImpl)
    {
        if (messageImpl == null)
            throw new ArgumentNullException("messageImpl");

        //Default draft folder url.
        string draftsUri = GetSettings().GetDraftsUri();
        string messageUri = string.Empty;
        // A fresh GUID names the draft, so repeated saves never reuse a name. For example,
        // draftsUri "…/Drafts" gives "…/Drafts/3f2a…e9.eml".
        Guid guid =Guid.NewGuid();
        messageUri = guid.ToString();
        messageUri = draftsUri + "/" + messageUri + ".eml";
        HttpWebResponse resp = null;
            
        try
        {
            HttpWebRequest request = CreateMethodRequest("PUT", messageUri);
            System.IO.MemoryStream memStream = new System.IO.MemoryStream();
            System.IO.Stream requestStream = null;
            try
            {
                messageImpl.Write(memStream);
                memStream.Position = 0;
                byte[] bytes = memStream.ToArray();
                // ContentLength must be set before GetRequestStream is called, because
                // HttpWebRequest fixes the headers once the body stream is opened.
                request.ContentLength = bytes.Length;
                requestStream = request.GetRequestStream();
                if (requestStream != null)
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }
            }
            finally
            {
                if (memStream != null)
                {
                    memStream.Dispose();
                }
            }

            resp = (HttpWebResponse)request.GetResponse();
            // Only 201 Created counts as success. Any other status stops the method before the
            // move, so nothing is submitted.
            if (resp.StatusCode != HttpStatusCode.Created)
            {
                throw new DavException("Fail to create draft mail messageImpl:");
            }

            // Moving the saved draft to the submission URI is what sends it. The last argument is
            // 1000 * 24 * 60 * 60 = 86,400,000 milliseconds, which is one day.
            this.MoveItem(messageUri, this.GetSettings().GetSubmissionUri(), false, false, "infinity", 1000 * 24 * 60 * 60); //Set one Day expired time
        }
        catch (DavException)
        {
            // A DavException is rethrown unchanged so it is not wrapped a second time by the
            // general handler below.
            throw;
        }
        catch (Exception ex)
        {
            // Any other failure, including a web error from PUT or the move, surfaces as a
            // DavException with the original as inner exception.
            throw new DavException("Fail to send mail messageImpl.", ex);
        }
        finally
        {
            if (resp != null)
            {
                resp.Close();
            }
        }
    }

    /// <summary>
    /// Marks a message as read.
    /// </summary>
    /// <param name="messageUri">The URI specifying location of the message
    /// resource.</param>
    public override void MarkAsRead(string messageUri)
    {
        // Passing false sets only the read property, without the flags attribute.
        this.SetReadFlag(messageUri, false);
    }

    /// <summary>
    /// Marks a message as read.
    /// </summary>
    /// <param name="messageUri">The URI specifying location of the message
    /// resource.</param>
    /// <param name="saveSendCopy">If set to <code>true</code> then the flags
    /// attribute is set as well.</param>
    public void SetReadFlag(string messageUri, bool saveSendCopy)
    {
        if (string.IsNullOrEmpty(messageUri))
            throw new ArgumentException("The messageUri is not specified.");

        HttpWebRequest request = CreateMethodRequest("PROPPATCH", messageUri);
        request.ContentType = "text/xml";
        System.IO.StreamWriter stream = new StreamWriter(request.GetRequestStream());
        // When saveSendCopy is true, the element becomes <ns0:read ns0:flags="1">1</ns0:read>.
        // Otherwise it is a plain <ns0:read>1</ns0:read>.
        stream.Write(
            string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                          "<D:propertyupdate xmlns:ns0=\"urn:schemas:httpmail:\" xmlns:D=\"DAV:\">" +
                          "<D:set><D:prop><ns0:read{0}>1</ns0:read></D:prop></D:set>" +
                          "</D:propertyupdate>",
                saveSendCopy ? " ns0:flags=\"1\"" : string.Empty));
        stream.Close();

        // The response is closed only to release the connection. Its status is not inspected, and
        // a failing status surfaces as the exception thrown by GetResponse.
        WebResponse response = request.GetResponse();
        response.Close();
    }

    /// <summary>
    /// Gets the public folders root.
    /// </summary>
    /// <returns>A <see cref="FolderList"/> object.</returns>
    public override FolderList GetPublicFolderUri()
    {
        System.Uri uri = new Uri(GetSettings().GetMailboxUri());

        StringBuilder sbuilder = new StringBuilder();
        sbuilder.AppendFormat("{0}://{1}", uri.Scheme, uri.Host);
        if (!uri.IsDefaultPort)
        {
            sbuilder.AppendFormat(":{0}", uri.Port);
        }

        sbuilder.Append("/public/");
        return CreateMessage(sbuilder.ToString());
    }

    /// <summary>
    /// Gets a folder.
    /// </summary>
    /// <param name="userName">Name of the user.</param>
    /// <returns>A <see cref="FolderList"/> object.</returns>
    public override FolderList GetFolder(string userName)
    {
        // A null second argument leaves the search unrestricted beyond the user name.
        return SearchFolders(userName, null);
    }

    /// <summary>
    /// Retrieves a message.
    /// </summary>
    /// <param name="messageUri">The URI that specifies the location of the message.</param>
    /// <returns>A <see cref="MailMessage2"/> object.</returns>
    public override MailMessage2 GetMessage(string messageUri)
    {
        if (messageUri == null)
            throw new ArgumentNullException("messageUri");
        else if (messageUri.Length == 0)
            throw new ArgumentException("messageUri should not be empty.");

        string uri = UriHelper.EncodeUri(messageUri);
        return LoadMessage(uri);
    }

    /// <summary>
    /// Gets a <see cref="OutlookMessage"/> object corresponding to a message having the specified URI.
    /// </summary>
    /// <param name="messageUri">The URI that specifies the message.</param>
    /// <returns>A <see cref="OutlookMessage"/> object.</returns>
    public OutlookMessage GetMessageWithAttachments(string messageUri)
    {
        if (messageUri == null)
            throw new ArgumentNullException("messageUri");
        else if (messageUri.Length == 0)
            throw new ArgumentException("messageUri should not be empty.");

        // The message body is read first. The recipient list then comes from a separate property
        // request on the encoded URI.
        MailMessage2 msgImpl = ReadMessage(messageUri);

        string uri = UriHelper.EncodeUri(messageUri);
        DataTypeResolver[] recips = GetFolderProperties(uri);

        return OutlookMessage.CreateWithRecipients(msgImpl, recips);
    }

    /// <summary>
    /// Deletes a message.
    /// </summary>
    /// <param name="messageUri">The URI that identifies the message.</param>
    public override void CreateFolder(string messageUri)
    {
        // False selects the DELETE branch of DeleteItem rather than the flagging PROPPATCH.
        this.DeleteItem(messageUri, false);
    }

    /// <summary>
    /// Deletes the item.
    /// </summary>
    /// <param name="messageUri">The message URI.</param>
    /// <param name="unSet">if set to <c>true</c> the item is flagged instead of deleted.</param>
    public void DeleteItem(string messageUri, bool unSet)
    {
        if (messageUri == null)
            throw new ArgumentNullException("messageUri");
        else if (messageUri.Length == 0)
            throw new ArgumentException("messageUri should not be empty.");
        
        HttpWebResponse response = null;
        string uri = UriHelper.EncodeUri(messageUri);

        try
        {
            // This branch marks the item read with flags value 96 instead of removing it. The
            // response is closed in finally.
            if (unSet)
            {
                HttpWebRequest request = CreateMethodRequest("PROPPATCH", uri);
                request.ContentType = "text/xml";
                System.IO.StreamWriter stream = new StreamWriter(request.GetRequestStream());
                stream.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                            "<D:propertyupdate xmlns:ns0=\"urn:schemas:httpmail:\" xmlns:D=\"DAV:\">" +
                            "<D:set><D:prop><ns0:read ns0:flags=\"96\">1</ns0:read></D:prop></D:set>" +
                            "</D:propertyupdate>");
                stream.Close();
                response = (HttpWebResponse)request.GetResponse();
            }
            else
            {
                HttpWebRequest request = CreateMethodRequest("DELETE", uri);
                response = (HttpWebResponse)request.GetResponse();
            }

            // 204, 202 and 200 are all accepted, because the server may answer DELETE or PROPPATCH
            // with any of them.
            if (!response.StatusCode.Equals(HttpStatusCode.NoContent)
                && !response.StatusCode.Equals(HttpStatusCode.Accepted)
                && !response.StatusCode.Equals(HttpStatusCode.OK))
            {
                throw new DavException("Fail to delete :" + response.StatusDescription);
            }
        }
        catch (DavException)
        {
            throw;
        }
        catch (Exception ex)
        {
            // Any non-DAV failure is rewrapped, keeping only its message text and inner exception.
            throw new DavException(ex.Message, ex);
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
    /// Appends a new item to a mail folder.
    /// </summary>
    /// <param name="folderUri">The URI specifying the location of the mail folder.</param>
    /// <param name="newMessageImpl">The <see cref="MailMessage2"/> object to be appended to the mail folder.</param>
    /// <returns>A <see cref="string"/> specifying the URI of the newly appended item.</returns>
    public override string AppendMessage(string folderUri, MailMessage2 newMessageImpl)
    {
        if (string.IsNullOrEmpty(folderUri))
            throw new ArgumentException("Folder should be specified", "folderUri");

        if (newMessageImpl == null)
            throw new ArgumentNullException("messageImpl");

        string messageUri;
        HttpWebResponse resp = null;
        Guid guid = Guid.NewGuid();
        messageUri = guid.ToString();

        // Empty folderUri was rejected above, so indexing the last character is safe. Adding the
        // slash makes "…/Inbox" and "…/Inbox/" yield the same "…/Inbox/<guid>.eml".
        if (folderUri[folderUri.Length - 1] != '/')
        {
            folderUri = folderUri + "/";
        }
        messageUri = folderUri + messageUri + ".eml";

        try
        {
            HttpWebRequest request = CreateMethodRequest("PUT", messageUri);
            System.IO.MemoryStream memStream = new System.IO.MemoryStream();
            System.IO.Stream requestStream = null;
            try
            {
                newMessageImpl.Write(memStream);
                memStream.Position = 0;
                byte[] bytes = memStream.ToArray();
                request.ContentLength = bytes.Length;
                requestStream = request.GetRequestStream();
                if (requestStream != null)
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }
            }
            finally
            {
                if (memStream != null)
                {
                    memStream.Dispose();
                }
            }

            resp = (HttpWebResponse)request.GetResponse();
            if (resp.StatusCode != HttpStatusCode.Created)
            {
                throw new DavException(string.Format("Fail to append mail messageImpl:{0}", resp.StatusDescription));
            }
        }
        catch (DavException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new DavException("Fail to append mail messageImpl.", ex);
        }
        finally
        {
            if (resp != null)
            {
                resp.Close();
            }
        }

        // The returned URI is the one the item was PUT to, built locally, not read back from the
        // server.
        return messageUri;
    }

    /// <summary>
    /// Lists the messages of a folder.
    /// </summary>
    /// <param name="messageUri">The URI that specifies the location of the folder.</param>
    /// <param name="attempt">
    /// The number of milliseconds to wait until a timeout is encountered for the search.
    /// </param>
    /// <param name="mask">
    /// A combination of <see cref="ListOptions"/> flags specifying the traversal
    /// and whether attachments are fetched.
    /// </param>
    /// <returns>
    /// A collection of folder entries.
    /// </returns>
    public override EntityCollectionBase ListMessages(string messageUri, int attempt, ListOptions mask)
    {
        if (string.IsNullOrEmpty(messageUri))
            throw new ArgumentException("outlookFolder can not be empty.");

        string messageUriEncoded = UriHelper.EncodeUri(messageUri);
        string selectionString;

        // Deep traversal also returns messages from all subfolders. Shallow traversal returns only
        // the folder's direct children. Both select the same columns and keep only message content
        // classes.
        if ((mask & ListOptions.DeepTraversal) == ListOptions.DeepTraversal)
        {
            //Deep Traversal
            selectionString = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:message-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('deep traversal of \"{0}\"') WHERE \"DAV:contentclass\" = 'urn:content-classes:message' ";
        }
        else
        {
            //Shallow Traversal
            selectionString = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:message-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('shallow traversal of \"{0}\"') WHERE \"DAV:contentclass\" = 'urn:content-classes:message' ";
        }

        // {0} is the only format placeholder in the query. Any literal brace added to the query
        // text would have to be doubled, or string.Format throws.
        string reqString = string.Format(selectionString, messageUriEncoded);
        DavResource[] resources = this.SearchRows(messageUriEncoded, reqString, attempt);
        ItemList2 items = ItemList2.BuildFromArray(resources);

        // This sends one extra X-MS-ENUMATTS request per listed item, so the cost grows with the
        // number of messages returned.
        if ((mask & ListOptions.FetchAttachments) == ListOptions.FetchAttachments)
        {
            foreach (FolderEntry entry in items)
            {
                //For each item, enumerate its attachments.
                this.currentRequest = CreateMethodRequest("X-MS-ENUMATTS", entry.GetUri());
                using (HttpWebResponse find_response = (HttpWebResponse)this.currentRequest.GetResponse())
                {
                    XmlTextReader find_reader = new XmlTextReader(find_response.GetResponseStream());
                    // Advances the reader onto the first node before ParseMultiStatus consumes the
                    // document.
                    find_reader.Read();

                    ContentDescriptor parser = this.ParseMultiStatus(find_reader);
                    DavResource[] attachResources = parser.Values();
                    // An item without attachments yields null or an empty array, and its
                    // attachment list is left as it is.
                    if (attachResources != null && attachResources.Length > 0)
                    {
                        foreach (DavResource resource in attachResources)
                        {
                            AttachmentFactory attachment;
                            // Resources that TryCreate cannot turn into an attachment are skipped
                            // silently, not reported.
                            if (AttachmentFactory.TryCreate(resource, out attachment))
                            {
                                entry.GetAttachments().Add(attachment);
                            }
                        }
                    }

                    find_reader.Close();
                }
            }
        }

        return items;
    }

    /// <summary>
    /// Gets a <see cref="AttachmentPart"/> from a file URI.
    /// </summary>
    /// <param name="fileUri">The URI that specifies the location of the attachment file.</param>
    /// <returns>
    /// A <see cref="AttachmentPart"/> object.
    /// </returns>
    public override AttachmentPart GetFolderInfo(string fileUri)
    {
        if (string.IsNullOrEmpty(fileUri))
            throw new ArgumentException("AttachmentImpl uri is not specified");

        // The name comes from the last path segment of the undecoded URI and is decoded for
        // display, while the request uses the encoded form.
        string name = UriHelper.DecodeUri(System.IO.Path.GetFileName(fileUri));
        string uri = UriHelper.EncodeUri(fileUri);

        this.currentRequest = CreateMethodRequest("GET", uri);
        this.currentRequest.Headers.Add("Translate", "f");            
        HttpWebResponse resp = (HttpWebResponse)this.currentRequest.GetResponse();
        
        byte[] buffer = new byte[4096];
        System.IO.Stream respStream = resp.GetResponseStream();
        System.IO.MemoryStream memStream = new MemoryStream();
        try
        {
            for (int len = respStream.Read(buffer, 0, buffer.Length); len > 0;
                    len = respStream.Read(buffer, 0, buffer.Length))
            {
                memStream.Write(buffer, 0, len);
            }
        }
        finally
        {
            resp.Close();
            // Rewinding lets AttachmentPart read from the first byte. The memory stream is
            // deliberately left open because it is handed to the returned object.
            memStream.Seek(0, SeekOrigin.Begin);
        }

        AttachmentPart atc = new AttachmentPart(memStream, name);
        return atc;
    }

    /// <summary>
    /// Copies folders into a personal storage file.
    /// </summary>
    /// <param name="folders">The folders to copy.</param>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="personalStorageOptions">The personal storage options.</param>
    public override void CopyToPersonalStorage(FolderList folders, string fileName, CopyOptions personalStorageOptions)
    {
        if (string.IsNullOrEmpty(fileName))
            throw new ArgumentException("A personal storage file is not specified");

        // The file is created with no encryption. The using block closes it even if traversal
        // throws, leaving whatever was written so far.
        using (PstFile sto = PstFile.CreateFile(fileName, EncryptionMode.None))
        {
            this.TraverseFolders(folders, sto, personalStorageOptions);
        }
    }

    #endregion //ExchangeMailstore Methods
}

#endregion //exchange
