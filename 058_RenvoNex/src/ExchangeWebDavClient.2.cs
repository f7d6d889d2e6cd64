/*
 * Implements the Exchange WebDAV side of a mail client over `HttpWebRequest`, with each method
 * building one or more requests through `CreateMethodRequest`. Downloads send GET, and uploads PUT
 * a serialized message under a fresh GUID-named `.eml` URI. Flag changes send PROPPATCH XML
 * bodies, and `DeleteItem` can send a PROPPATCH before its DELETE. Listing runs a SEARCH-style
 * query through `SearchItems` and can then send one X-MS-ENUMATTS request per message to fill in
 * attachments. Most user-supplied URIs pass through `HtmlEncoder.EncodeUri` before being
 * requested; `MailClientException` is rethrown unchanged, while other failures in save, append and
 * delete are wrapped in it.
 */
using System;
using System.Net;
using System.IO;
using System.Xml;
using System.Text;

internal sealed partial class ExchangeWebDavClient : MailClientBase
{
    public override void DownloadToFile(string messageUri, string path)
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
        string uri = HtmlEncoder.EncodeUri(messageUri);
        HttpWebRequest request = CreateMethodRequest("GET", uri);
        // The WebDAV `Translate: f` header asks the server for the item's stored source rather
        // than a rendered form, so the file receives the raw message.
        request.Headers.Add("Translate", "f");
        // The file is created, or truncated if it exists, before any network call, so a failed
        // request can leave an empty file behind.
        FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
        IAsyncResult asyncResult;
        try
        {
            // `EndGetResponse` is called right after `BeginGetResponse`, so the call blocks
            // exactly as a synchronous `GetResponse` would.
            asyncResult = request.BeginGetResponse(null, null);
            using (HttpWebResponse initialResponse = (HttpWebResponse)request.EndGetResponse(asyncResult))
            using (Stream responseStream = initialResponse.GetResponseStream())
            {
                // The copy loop reads up to 1024 bytes per pass and stops at the first read
                // returning 0. For example, a 2500-byte body is written as 1024, 1024 and 452
                // bytes.
                byte[] buffer = new byte[1024];
                asyncResult = responseStream.BeginRead(buffer, 0, buffer.Length, null, null);
                int count = responseStream.EndRead(asyncResult);
                while (count > 0)
                {
                    fs.Write(buffer, 0, count);
                    asyncResult = responseStream.BeginRead(buffer, 0, buffer.Length, null, null);
                    count = responseStream.EndRead(asyncResult);
                }
                responseStream.Close();
            }
        }
        finally
        {
            // Closing in `finally` releases the file handle even when the request or a read
            // throws.
            if (fs != null)
                fs.Close();
        }
    }

    /// <summary>
    /// Unlike `DownloadToFile`, the caller's stream is written from its current position and is
    /// left open for the caller to manage.
    /// </summary>
    public override void DownloadToStream(string messageUri, System.IO.Stream stream)
    {
        if(string.IsNullOrEmpty(messageUri))
            throw new ArgumentNullException("messageUri should not be null or emtpy.");
        if(stream==null)
            throw new ArgumentNullException("stream");
        string uri = HtmlEncoder.EncodeUri(messageUri);
        HttpWebRequest request;
        IAsyncResult result;
        int count;
        request= CreateMethodRequest("GET",uri);
        request.Headers.Add("Translate","f");
        result = request.BeginGetResponse(null,null);
        using (HttpWebResponse response=(HttpWebResponse)request.EndGetResponse(result))
        using (Stream rsStream = response.GetResponseStream())
        {
            byte[] buffer = new byte[1024];
            result = rsStream.BeginRead(buffer, 0, buffer.Length, null, null);
            count = rsStream.EndRead(result);
            while (count > 0)
            {
                stream.Write(buffer,0,count);
                result = rsStream.BeginRead(buffer, 0, buffer.Length, null, null);
                count = rsStream.EndRead(result);
            }
            rsStream.Close();
        }
    }

    public void CreateSearchFolder(string source, string destination)
    {
        if(string.IsNullOrEmpty(source))
        {
            throw new ArgumentException("source");
        }
        if (string.IsNullOrEmpty(destination))
        {
            throw new ArgumentException("ResultType");
        }
        // Delegates to `MoveItem` with both boolean options false, depth "infinity" and the
        // default timeout. The validation above only rejects null or empty strings.
        this.MoveItem(source, destination, false, false, "infinity", DefaultHttpTimeout);
    }

    public override void SaveMessage(MailMessage2 message)
    {
        if(message == null)
            throw new ArgumentNullException("messageImpl");
        // The draft is PUT to the Drafts folder as `<guid>.eml`, so each call gets a distinct URI
        // and does not overwrite an earlier draft.
        string messageUri = string.Empty;
        Guid guid;
        guid=System.Guid.NewGuid();
        messageUri=guid.ToString();
        string tempUri= this.GetRootFolder().GetDraftsUri() +"/"+messageUri+".eml";
        HttpWebResponse response=null;
        try
        {
            HttpWebRequest request = this.CreateMethodRequest("PUT", tempUri);
            using(MemoryStream memoryStream = new MemoryStream())
            {
                message.WriteTo(memoryStream);
                // The message is fully buffered so that `ContentLength` can be set before the
                // request stream is opened.
                memoryStream.Position = 0;
                byte[] bytes = memoryStream.ToArray();
                request.ContentLength = bytes.Length;
                Stream requestStream =request.GetRequestStream();
                if (requestStream != null)
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }
            }		
            response=(HttpWebResponse)request.GetResponse();
            // Only 201 Created counts as success; any other status that does not already raise a
            // `WebException` is turned into a `MailClientException` here.
            if(response.StatusCode != HttpStatusCode.Created)
                throw new MailClientException("Fail to create draft mail messageImpl:");
            // After a successful PUT, the draft is moved to the submission URI. The timeout is one
            // day, which is 86,400,000 ms and fits in an `Int32`.
            this.MoveItem(tempUri, this.GetRootFolder().GetSubmissionUri(), false, false, "infinity", System.Convert.ToInt32(TimeSpan.FromDays(1).TotalMilliseconds));
        }
        catch (MailClientException)
        {
            throw;
        }
        catch (Exception ex)
        {
            // Failures other than `MailClientException`, including `WebException` from
            // `GetResponse`, are wrapped so callers only need to catch one exception type.
            throw new MailClientException("Fail to send mail messageImpl.", ex);
        }
        finally
        {		
            if(response!=null)
                response.Close();
        }
    }

    public override void MarkAsRead(string messageUri)
    {
        // Passes `sendMDN` as false, so marking a message as read never adds the flags attribute.
        this.SetReadFlag(messageUri, false);
    }

    public void SetReadFlag(string messageUri, bool sendMDN)
    {
        if(string.IsNullOrEmpty(messageUri))
            throw new ArgumentException("The messageUri is not specified.");
        HttpWebRequest request=this.CreateMethodRequest("PROPPATCH", messageUri);
        request.ContentType = "text/xml";
        StreamWriter writer = new StreamWriter(request.GetRequestStream());
        // The read property is always set to 1. When `sendMDN` is true, an `ns0:flags="1"`
        // attribute is added to the `read` element; otherwise the placeholder becomes empty.
        writer.Write(string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><D:propertyupdate xmlns:ns0=\"urn:schemas:httpmail:\" xmlns:D=\"DAV:\"><D:set><D:prop><ns0:read{0}>1</ns0:read></D:prop></D:set></D:propertyupdate>",sendMDN? " ns0:flags=\"1\"":string.Empty));
        writer.Close();
        WebResponse response=request.GetResponse();
        response.Close();
    }

    public override FolderList2 GetPublicRootUri()
    {
        Uri uri = new Uri(this.GetRootFolder().GetMailboxUri());
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat("{0}://{1}", uri.Scheme, uri.Host);
        if (!uri.IsDefaultPort)
        {
            builder.AppendFormat(":{0}", uri.Port);
        }
        builder.Append("/public/");
        return this.GetMailbox(builder.ToString());
    }

    public override FolderList2 GetFolderUri(string uri)
    {
        return this.QueryFolders(uri, null); 
    }

    public override MailMessage2 GetMessage(string messageUri)
    {
        if (messageUri == null)
        {
            throw new ArgumentNullException("messageUri");
        }
        if (messageUri.Length == 0)
        {
            throw new ArgumentException("messageUri should not be empty.");
        }
        string uri = HtmlEncoder.EncodeUri(messageUri);
        return this.DeserializeDocument(uri);
    }

    public OutlookMessage2 GetMessageWithAttachments(string messageUri)
    {
        if (messageUri == null)
        {
            throw new ArgumentNullException("messageUri");
        }
        if (messageUri.Length == 0)
        {
            throw new ArgumentException("messageUri should not be empty.");
        }		

        // The message body is fetched with the URI as given, while the property query uses the
        // encoded form; both results are merged into one `OutlookMessage2`.
        MailMessage2 message = this.FetchMessage(messageUri);
        string uri = HtmlEncoder.EncodeUri(messageUri);
        VariantTypeInfo[] properties = this.GetAllProperties(uri);
        return OutlookMessage2.FromSourceWithRecipients(message, properties);
    }

    public override void DeleteFile(string uri)
    {
        // Deletes without the preceding PROPPATCH.
        this.DeleteItem(uri,false);
    }

    public void DeleteItem(string messageUri,bool markBeforeDelete)
    {
        if (messageUri == null)
            throw new ArgumentNullException("messageUri");
        if (messageUri.Length == 0)
            throw new ArgumentException("messageUri should not be empty.");
        HttpWebResponse response = null;
        string uri = HtmlEncoder.EncodeUri(messageUri);
        try
        {
            HttpWebRequest request;
            // When `markBeforeDelete` is set, a PROPPATCH setting `read` to 1 with the flags value
            // in the body is sent and its response closed before the DELETE.
            if(markBeforeDelete==true)
            {
                request=this.CreateMethodRequest("PROPPATCH",uri);
                request.ContentType="text/xml";
                StreamWriter writer = new StreamWriter(request.GetRequestStream());
                writer.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?><D:propertyupdate xmlns:ns0=\"urn:schemas:httpmail:\" xmlns:D=\"DAV:\"><D:set><D:prop><ns0:read ns0:flags=\"96\">1</ns0:read></D:prop></D:set></D:propertyupdate>");
                writer.Close();
                response = (HttpWebResponse)request.GetResponse();
                response.Close();
            }
            request = this.CreateMethodRequest("DELETE",uri);
            response=(HttpWebResponse)request.GetResponse();
            // 204, 200 and 202 are treated as success; any other status that reaches this point
            // raises a `MailClientException` carrying the status description.
            if (response.StatusCode.Equals(HttpStatusCode.NoContent))
                return;
            if (response.StatusCode.Equals(HttpStatusCode.OK))
                return;
            if (response.StatusCode.Equals(HttpStatusCode.Accepted)) 
                return;
            throw new MailClientException("Fail to delete :" + response.StatusDescription);
        }
        catch (MailClientException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new MailClientException(ex.Message, ex);
        }
        finally
        {
            // This closes the DELETE response; the PROPPATCH response was already closed in its
            // own branch.
            if(response!=null)
                response.Close();
        }
    }

    public override string AppendMessage(string folderUri, MailMessage2 message)
    {
        // The empty check must come before `folderUri[folderUri.Length - 1]`, since an empty
        // string would otherwise index -1.
        if (string.IsNullOrEmpty(folderUri))
            throw new ArgumentException("Folder should be specified", "folderUri");
            
        if (message == null)
            throw new ArgumentNullException("messageImpl");
            
        string messageUri = string.Empty;
        // Ensures exactly one slash before the file name. For example, `inbox` and `inbox/` both
        // yield `inbox/<guid>.eml`.
        if (folderUri[folderUri.Length - 1] == '/')
        {
            messageUri = folderUri;
        }
        else
        {
            messageUri = folderUri + "/";
        }
        Guid guid;
        guid=System.Guid.NewGuid();
        string fileName=guid.ToString();
        string str = messageUri + fileName + ".eml";
        HttpWebResponse response = null;
        try
        {
            HttpWebRequest request = this.CreateMethodRequest("PUT", str);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                message.WriteTo(memoryStream);
                memoryStream.Position = 0;
                byte[] bytes = memoryStream.ToArray();
                request.ContentLength = bytes.Length;
                Stream requestStream = request.GetRequestStream();
                if (requestStream != null)
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }
            }
            response = (HttpWebResponse)request.GetResponse();
            if(response.StatusCode != HttpStatusCode.Created)
                throw new MailClientException(string.Format("Fail to append mail messageImpl:{0}", response.StatusDescription));
        }
        catch (MailClientException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new MailClientException("Fail to append mail messageImpl.", ex);
        }
        finally
        {		
            if(response!=null)
                response.Close();
        }
        // Returns the unencoded URI of the new item, so callers can pass it to methods that encode
        // it themselves.
        return str;
    }

    public override ContentItemCollection ListMessages(string folderUri,int searchOptions,AccessFlags flags)
    {
        ResponseItemCollection messageList=null;
        if(string.IsNullOrEmpty(folderUri))
            throw new ArgumentException("outlookFolder can not be empty.");
        string uri=HtmlEncoder.EncodeUri(folderUri);
        string osm;
        // The Recursive flag selects deep traversal, which includes subfolders; otherwise shallow
        // traversal covers only the folder itself. Both queries select the same header and
        // read/attachment properties and keep only message content classes.
        if((flags&AccessFlags.Recursive)==AccessFlags.Recursive)
        {
            osm="SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:message-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('deep traversal of \"{0}\"') WHERE \"DAV:contentclass\" = 'urn:content-classes:message' ";
        }
        else
        {
            osm="SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:message-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('shallow traversal of \"{0}\"') WHERE \"DAV:contentclass\" = 'urn:content-classes:message' ";
        }
        // The folder URI sits inside a single-quoted SCOPE literal, so single quotes are doubled.
        // For example, `it's` becomes `it''s`, which keeps the quote from ending the literal
        // early.
        string cmd = string.Format(osm, uri.Replace("'", "''"));

        FolderEntry[] emailMessages=this.SearchItems(uri, cmd, searchOptions);
        messageList=ResponseItemCollection.CreateFromItems(emailMessages);
        // Attachment enumeration costs one extra request per listed message, so listing 50
        // messages with this flag makes 50 additional round trips.
        if((flags&AccessFlags.Attachment)==AccessFlags.Attachment)
        {
            foreach(ContentItem message in messageList)
            {
                // Each request is stored in the `lastRequest` field, which holds the most recent
                // per-message request when the loop ends.
                lastRequest = CreateMethodRequest("X-MS-ENUMATTS", message.GetUri());
                using (HttpWebResponse response = (HttpWebResponse)lastRequest.GetResponse())
                {
                    XmlTextReader xmlReader = new XmlTextReader(response.GetResponseStream());
                    // Setting `XmlResolver` to null stops the reader from fetching external DTDs
                    // or entities referenced by the response.
                    xmlReader.XmlResolver = null;
                    // Advances the reader to its first node before `ParseMultiStatus` consumes it.
                    xmlReader.Read();
                    FolderList responseParser=this.ParseMultiStatus(xmlReader);
                    FolderEntry[] messages = responseParser.GetEntries();
                    if (messages != null && messages.Length > 0)
                    {
                        FolderEntry[] instances = messages;
                        for(int count = 0;count < instances.Length;count++)
                        {
                            AttachmentInfo attachmentMessage;
                            FolderEntry instance = instances[count];
                            // Entries that `TryCreate` cannot turn into an `AttachmentInfo` are
                            // skipped silently rather than failing the listing.
                            if(AttachmentInfo.TryCreate(instance,out attachmentMessage))
                            {
                                message.GetAttachments().Add(attachmentMessage);
                            }
                        }
                    }
                    xmlReader.Close();
                }
            }
        }
        return messageList;
    }
}
