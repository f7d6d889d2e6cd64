/*
 * Talks to an Exchange server over WebDAV. It downloads an item with GET, creates folders with
 * MKCOL, deletes them with DELETE and reads folder properties. It copies folder sets into or out
 * of PST files opened from a path or a stream. Each PST method opens or creates the PstFile in a
 * using block and passes it to AddFoldersRecursively, ExportFolders or a per-folder helper, so the
 * file is disposed when the copy ends or fails. Helpers decode URL escapes, sum a MAPI property
 * from an XML response, and turn a SearchQuery into a where clause.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using RenvoNex.Outlook;

internal sealed partial class ExchangeWebDavClient : MailClientBase
{

    /// <summary>
    /// Downloads the resource at uri and returns its whole body in a MemoryStream paired with the
    /// decoded file name; the caller owns the returned stream.
    /// </summary>
    public override AttachmentPart GetSettings(string uri)
    {

        if (string.IsNullOrEmpty(uri))
            throw new ArgumentException("AttachmentImpl uri is not specified");

        // The file name comes from the last path segment only, while the request uses the whole
        // unescaped uri.
        string fileName = HtmlEncoder.Decode(Path.GetFileName(uri));
        string location = HtmlEncoder.Unescape(uri);
        // The request is kept in the currentRequest field rather than a local.
        this.currentRequest = this.CreateMethodRequest("GET", location);
        // The WebDAV "Translate: f" header asks the server for the raw resource instead of
        // processed output.
        this.currentRequest.Headers.Add("Translate", "f");

        HttpWebResponse response = (HttpWebResponse)this.currentRequest.GetResponse();

        // Copies the body in 4096-byte chunks until Read returns 0 at end of stream.
        int read = 0;
        byte[] buffer = new byte[4096];
        Stream responseStream = response.GetResponseStream();
        MemoryStream memStream = new MemoryStream();

        try
        {
            while ((read = responseStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                memStream.Write(buffer, 0, read);
            }
        }
        finally
        {
            // The response is closed even if reading fails; memStream is left open because it is
            // returned.
            response.Close();
        }
        // Rewinds so the caller reads from the start; otherwise the stream sits at its end and
        // reads return nothing.
        memStream.Seek(0, SeekOrigin.Begin);

        return new AttachmentPart(memStream, fileName);
    }

    public override void SaveFolderToFile(FolderList2 folders, string pstFilePath, SubscriptionFlags filter)
    {

        if (string.IsNullOrEmpty(pstFilePath))
            throw new ArgumentException("A personal storage file is not specified");

        // Creating the PST inside using disposes it after the folders are added, including when an
        // exception escapes.
        using (PstFile pst = PstFile.CreateFile(pstFilePath, VisibilityLevel.Default))
        {
            this.AddFoldersRecursively(folders, pst, filter);
        }
    }

    public override void SaveFolderToStream(FolderList2 folders, Stream stream, SubscriptionFlags filter)
    {
        if (folders == null)
            throw new ArgumentNullException("folders");

        if (stream == null)
            throw new ArgumentNullException("stream");

        // The PST is written into the caller's stream, so a read-only stream is rejected before
        // any work starts.
        if (!stream.CanWrite)
            throw new NotSupportedException("The given stream does not support writting");

        using (PstFile pst = PstFile.CreateStream(stream, VisibilityLevel.Default))
        {
            this.AddFoldersRecursively(folders, pst, filter);
        }
    }

    public FolderInfo GetFolderInfo(string folderUri)
    {
        if (string.IsNullOrEmpty(folderUri))
            throw new ArgumentException("Folder is not specified.");

        // Six DAV properties are requested in one lookup, and FolderInfo is built from whatever
        // definitions come back.
        DavProperty[] properties = new DavProperty[]{
            new DavProperty("displayname", "DAV:"),
            new DavProperty("href", "DAV:"),
            new DavProperty("childcount", "DAV:"),
            new DavProperty("visiblecount", "DAV:"),
            new DavProperty("objectcount", "DAV:"),
            new DavProperty("parentname", "DAV:")
        };

        PropertyDefinition[] folders = this.FindProperties(folderUri, properties);

        // A null or empty result is treated as a failure instead of yielding an empty FolderInfo.
        if (folders == null || folders.Length < 1)
            throw new MailClientException("Could not get the outlookFolder information.");

        return new FolderInfo(folders);
    }

    public override bool TryGetFolder(string uri, string name, out FolderInfo folder)
    {
        if (string.IsNullOrEmpty(uri))
            throw new ArgumentException("Parent outlookFolder is not specified");

        if (string.IsNullOrEmpty(name))
            throw new ArgumentException("Folder name is not specified");

        // Queries the subfolders of uri filtered by name; when several match, only the first is
        // returned.
        FolderList2 subfolders = this.QueryFolders(uri, name);

        if (subfolders.Count == 0)
        {
            folder = null;
            return false;
        }

        folder = subfolders[0];
        return true;
    }

    public override void CreateFolder(string uri, string name)
    {

        if (string.IsNullOrEmpty(uri))
            throw new ArgumentException("Parent outlookFolder is not specified");

        if (string.IsNullOrEmpty(name))
            throw new ArgumentException("Folder name is not specified");

        // Normalises the parent so the child path has exactly one separator: a parent ending
        // "Inbox" and name "Work" give "Inbox/Work/".
        if (!uri.EndsWith("/"))
            uri += "/";

        string location = uri + name + "/";
        HttpWebRequest request = this.CreateMethodRequest("MKCOL", location);

        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        {
            // Only 201 Created counts as success, so any other status that reaches here, such as
            // 200, still raises MailClientException.
            if (response.StatusCode != HttpStatusCode.Created)
                throw new MailClientException(string.Format("Fail to create outlookFolder:{0}", response.StatusDescription));
        }

    }

    public override void DeleteFolder(string uri)
    {

        if (string.IsNullOrEmpty(uri))
            throw new ArgumentException("Folder is not specified");

        HttpWebRequest request = this.CreateMethodRequest("DELETE", uri);

        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        {
            // 200, 202 and 204 all count as a completed delete; any other status that reaches here
            // raises MailClientException.
            if (response.StatusCode == HttpStatusCode.OK
                || response.StatusCode == HttpStatusCode.Accepted
                || response.StatusCode == HttpStatusCode.NoContent)
                return;

            throw new MailClientException(string.Format("Fail to delete outlookFolder:{0}", response.StatusDescription));
        }
    }

    public override void SaveToFile(string pstFilePath, TraceFlags filter)
    {

        if (string.IsNullOrEmpty(pstFilePath))
            throw new ArgumentException("Personal storage file is not speciifed");

        // Opens an existing PST at the path and exports its folders to the server with the given
        // filter.
        using (PstFile pst = PstFile.OpenFile(pstFilePath, false))
        {
            ExportFolders(pst, filter);
        }
    }

    public override void SaveToStream(Stream destination, TraceFlags filter)
    {

        if (destination == null)
            throw new ArgumentNullException("stream");

        // The PST is read from this stream, so it must support reading.
        if (!destination.CanRead)
            throw new NotSupportedException("The given stream does not support reading");

        using (PstFile pst = PstFile.OpenStream(destination, false))
        {
            ExportFolders(pst, filter);
        }
    }

    public override void SaveSubFolders(PstFile pst, TraceFlags filter)
    {
        if (pst == null)
            throw new ArgumentNullException("pst");

        // Walks only the top-level subfolders of the PST root; deeper levels are left to
        // EnsureFolderExists.
        OutlookFolderCollection folders = pst.RootFolder().GetSubFolders();

        foreach (OutlookFolder folder in folders)
        {

            // Folders named "Deleted items", in any letter case, are skipped.
            if (folder.Name.Equals("Deleted items", StringComparison.OrdinalIgnoreCase))
                continue;

            // Each folder is placed under the server's root folder uri.
            this.EnsureFolderExists(pst, folder, this.GetRootFolder().GetFolderUri(), filter);
        }
    }

    public override void SaveFoldersToFile(string fileName, FolderList2 folders, TraceFlags filter)
    {

        if (string.IsNullOrEmpty(fileName))
            throw new ArgumentException("The file name can not null or empty.");

        using (PstFile pst = PstFile.OpenFile(fileName, false))
        {
            // Unlike SaveToFile, only the listed folders are exported.
            ExportFolders(pst, folders, filter);
        }
    }

    public override void SaveFoldersToStream(Stream destination, FolderList2 folders, TraceFlags filter)
    {

        if (destination == null)
            throw new ArgumentNullException("stream");

        if (!destination.CanRead)
            throw new NotSupportedException("The stream does not support reading");

        using (PstFile pst = PstFile.OpenStream(destination, false))
        {
            ExportFolders(pst, folders, filter);
        }
    }

    public override void SaveFolders(PstFile pst, FolderList2 folders, TraceFlags filter)
    {

        if (pst == null)
            throw new ArgumentNullException("pst");

        if (folders == null)
            throw new ArgumentNullException("folders");

        // An empty list returns before touching the PST.
        if (folders.Count == 0)
            return;

        foreach (FolderInfo folder in folders)
        {
            this.BuildFolderPathList(pst, folder, filter);
        }

    }

    public override RecordCollection GetQuotaInfo()
    {

        RecordCollection repos = new RecordCollection();
        // Calls FetchContacts once for each letter from 'a' to 'z', so 26 calls add their results
        // to one shared collection.
        for (char c = 'a'; c <= 'z'; c++)
        {

            this.FetchContacts(c.ToString(), repos);

        }
        return repos;
    }

    public override RecordCollection GetQuotaInfo(string folderUri)
    {

        RecordCollection repos = new RecordCollection();
        // A single fetch keyed by the given folder uri instead of the 26 letter keys.
        this.FetchContacts(folderUri, repos);
        return repos;

    }

    /// <summary>
    /// Decodes URL escapes: '+' becomes a space, and a run of %XX escapes is gathered into bytes
    /// and decoded as UTF-8 together, so multi-byte characters stay whole: "caf%C3%A9" yields bytes
    /// C3 A9 and the result "café". A '%' without two hex digits after it is kept as is. Null
    /// returns null.
    /// </summary>
    internal static string UrlDecode(string str)
    {
        if (str == null)
            return null;

        bool turnedIntoBytes = false;
        StringBuilder builder = new StringBuilder();
        int length = str.Length;
        int i = 0;

        while (i < length)
        {
            char c = str[i];
            char c2 = c;
            if (c2 != '%')
            {
                if (c2 != '+')
                {
                    builder.Append(c);
                    i++;
                    continue;
                }
                builder.Append(' ');
                i++;
                turnedIntoBytes = true;
                continue;
            }

            // The bounds check makes sure both hex characters after '%' exist before they are
            // read.
            if ((i + 2) < length && Uri.IsHexDigit(str[i + 1]) && Uri.IsHexDigit(str[i + 2]))
            {
                int result;
                // Each escape takes three characters, so the remaining length divided by 3 is an
                // upper bound on the bytes in this run.
                byte[] bytes = new byte[(length - i) / 3];
                int j = 0;

                while ((i + 2) < length)
                {
                    c = str[i];

                    // The run ends at the first character that is not a full escape, and the outer
                    // loop resumes from that index.
                    if (c != '%' || !Uri.IsHexDigit(str[i + 1]) || !Uri.IsHexDigit(str[i + 2]))
                        break;

                    result = Convert.ToInt32(str.Substring(i + 1, 2), 16);
                    bytes[j++] = (byte)result;
                    i += 3;
                }

                // Only the j bytes filled are decoded; the spare tail of the array is ignored.
                builder.Append(Encoding.UTF8.GetString(bytes, 0, j));
            }
            else
            {
                builder.Append(c);
                i++;
            }
            turnedIntoBytes = true;
        }

        // When nothing was decoded, the original string instance is returned instead of the
        // builder's copy.
        if (turnedIntoBytes)
        {
            return builder.ToString();
        }
        return str;
    }

    /// <summary>
    /// Sums the numeric text of every "x0e080003" element in the MAPI proptag namespace found at
    /// depth 4 of the XML. Both the stream and the reader are closed before returning. Non-numeric
    /// text makes long.Parse throw.
    /// </summary>
    internal long ReadTotalSize(Stream stream)
    {
        long num = 0L;
        XmlTextReader reader = null;
        try
        {
            reader = new XmlTextReader(stream);
            // A null resolver keeps the reader from fetching external DTDs or entities.
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.None;
            while (reader.Read())
            {
                // Matches at other depths are skipped so that only elements at the expected
                // nesting level are counted.
                if (!reader.IsStartElement("x0e080003", "http://schemas.microsoft.com/mapi/proptag/") || (reader.Depth != 4))
                {
                    continue;
                }
                num += long.Parse(reader.ReadString());
            }
        }
        finally
        {
            if (stream != null)
                stream.Close();
            if (reader != null)
                reader.Close();
        }
        return num;
    }

    /// <summary>
    /// Writes the search inside a Query element into memory, reloads it as an XmlDocument, and
    /// passes the Query/Key node to BuildWhereClause.
    /// </summary>
    internal string BuildQueryXml(SearchQuery search)
    {
        string searchYPath = string.Format("{0}/{1}", "Query", "Key");
        XmlDocument doc = new XmlDocument();
        MemoryStream ms = new MemoryStream();
        using (ms)
        {
            XmlWriter writer = XmlWriter.Create(ms);
            writer.WriteStartElement("Query");
            search.WriteXml(writer);
            writer.WriteEndDocument();
            // Flushing before the seek makes sure the writer's buffered output is in the stream
            // before the document loads from it.
            writer.Flush();
            ms.Seek(0, SeekOrigin.Begin);
            doc.Load(ms);
            writer.Close();
        }
        return BuildWhereClause(doc.SelectSingleNode(searchYPath)).Trim();
    }
}
