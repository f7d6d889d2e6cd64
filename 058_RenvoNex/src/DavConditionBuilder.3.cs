/*
 * Connects a WebDAV mail server with PST storage. Folder create, delete and property lookups go
 * out as HTTP requests (MKCOL, DELETE, PROPFIND) built by CreateMethodRequest. Export writes a
 * folder list into a new PST on a caller's stream. Import opens a PST from a stream or file and
 * passes its folders to a FolderSink, either every top-level folder or only a given list. Each
 * PROPFIND call replaces the shared webRequest field before using it. Helpers also decode URL
 * escapes, add up size values from a property XML response and turn a QueryFilter into search
 * criteria text.
 */
using System;
using System.IO;
using System.Text;
using RenvoNex.Outlook;
using System.Xml;
using System.Net;

internal sealed partial class DavConditionBuilder : ServiceClientBase
{
    /// <summary>
    /// All arguments are checked before the PST is created, so bad input leaves the stream
    /// untouched. The PST is created unencrypted, and it is disposed in the finally block even when
    /// TraverseFolders throws.
    /// </summary>
    public override void SaveFolders(FolderList folders, Stream stream, CopyOptions options)
    {
        if (folders == null)
             throw new ArgumentNullException("folders");
        if (stream == null)
            throw new ArgumentNullException("stream");
        else
        {
            if (!stream.CanWrite)
                throw new NotSupportedException("The given stream does not support writting");
        }
        PstFile storage = PstFile.CreateStream(stream, EncryptionMode.None);
        try
        {
            TraverseFolders(folders, storage, options);
        }
        finally
        {
            if (storage != null)
                ((IDisposable)storage).Dispose();
        }
    }

    /// <summary>
    /// Asks for six DAV properties of this one folder with a Depth 0 PROPFIND. A null or empty
    /// result raises DavException, so a DavFolder is never built from nothing.
    /// </summary>
    public DavFolder GetFolderInfo2(string folderAddress)
    {
        if (string.IsNullOrEmpty(folderAddress))
             throw new ArgumentException("Folder is not specified.");
        PropertyName[] request = new PropertyName[] { 
            new PropertyName("displayname", "DAV:"),
            new PropertyName("href", "DAV:"),
            new PropertyName("childcount", "DAV:"),
            new PropertyName("visiblecount", "DAV:"),
            new PropertyName("objectcount", "DAV:"),
            new PropertyName("parentname", "DAV:")
        };
        DavProperty[] responses = FindProperties(folderAddress, request);
        if (responses == null || responses.Length < 1)
            throw new DavException("Could not get the outlookFolder information.");
        return new DavFolder(responses);
    }
    /// <summary>
    /// Bad arguments throw rather than return false. When SearchFolders finds several folders, the
    /// first one is returned.
    /// </summary>
    public override bool TryGetFolder(string folderAddress, string folderName, out DavFolder properties)
    {
        if (string.IsNullOrEmpty(folderAddress))
            throw new ArgumentException("Parent outlookFolder is not specified");
        if (string.IsNullOrEmpty(folderName))
            throw new ArgumentException("Folder name is not specified");
        FolderList responses = this.SearchFolders(folderAddress,folderName);
        if (responses.Count == 0)
        {
            properties = null;
            return false;
        }
        properties = responses[0];
        return true;
    }

    
    public override void CreateFolder(string address, string folderName)
    {
        if (string.IsNullOrEmpty(address))
            throw new ArgumentException("Parent outlookFolder is not specified");
        if (string.IsNullOrEmpty(folderName))
            throw new ArgumentException("Folder name is not specified");
        string folderAddress = address[address.Length-1]=='/'? address:(address+"/"); 
                    folderAddress += folderName + "/";
        var request = CreateMethodRequest("MKCOL", folderAddress);
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        try
        {
            // Only 201 Created counts as success here. Any other status that comes back becomes a
            // DavException carrying the status description.
            if (response.StatusCode != HttpStatusCode.Created)
                throw new DavException(string.Format("Fail to create outlookFolder:{0}", response.StatusDescription));
        }
        finally
        {
            if (response != null)
                response.Close();
        }
    }
    public override void DeleteFolder(string address)
    {
        if (string.IsNullOrEmpty(address))
            throw new ArgumentException("Folder is not specified");
        var request = CreateMethodRequest("DELETE", address);
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        try
        {
            // A DELETE succeeds on 204, 200 or 202. The response is closed in the finally block
            // whichever way the check ends.
            if (response.StatusCode != HttpStatusCode.NoContent && response.StatusCode !=HttpStatusCode.OK && response.StatusCode!=HttpStatusCode.Accepted)
                throw new DavException(string.Format("Fail to delete outlookFolder:{0}", response.StatusDescription));
        }
        finally
        {
            if (response != null)
                response.Close();
        }
    }

    public override void ImportFromStream(Stream stream, FolderSink folders)

    {
        if (stream == null)
             throw new ArgumentNullException("stream");
        if (!stream.CanRead)
            throw new NotSupportedException("The given stream does not support reading");
        // The PST wraps the caller's stream and is disposed after import, even when ImportPst
        // throws.
        PstFile storage = PstFile.OpenStream(stream,false);
        try
        {
            ImportPst(storage, folders);
        }
        finally
        {
            if (storage != null)
                ((IDisposable)storage).Dispose();
        }
    }

    public override void ImportFromFile(string fileName, FolderSink folders)
    {
        if (string.IsNullOrEmpty(fileName))
             throw new ArgumentException("Personal storage file is not speciifed");
        PstFile storage = PstFile.OpenFileWithAccess(fileName,false);
        try
        {
            ImportPst(storage, folders);
        }
        finally
        {
            if (storage != null)
                ((IDisposable)storage).Dispose();
        }
    }

    public override void ImportPst(PstFile pst, FolderSink sink)
    {
        if (pst == null)
             throw new ArgumentNullException("pst");
        OutlookFolderCollection subFolders = pst.RootFolder().GetSubFolders();
        foreach (OutlookFolder folder in subFolders)
        {
            // Only top-level folders are checked against this name, and the match ignores case.
            // Every other folder is resolved under the root address from the settings.
            if (folder.Name.Equals("Deleted items", StringComparison.OrdinalIgnoreCase))
                continue;
            this.ResolveSubfolder(pst, folder, this.GetSettings().GetRootAddress(), sink);
        }
    }

    public override void ImportFolders(string fileName, FolderList folders, FolderSink sink)
    {
        // An empty or null name falls through to the exception at the end. A valid name imports
        // only the listed folders, and the file is disposed afterwards.
        if (!string.IsNullOrEmpty(fileName))
        {
            PstFile storage = PstFile.OpenFileWithAccess(fileName, false);
            try
            {
                ImportSubFolders(storage, folders, sink);
            }
            finally
            {
                if (storage != null)
                    ((IDisposable)storage).Dispose();
            }
            return;
        }
        throw new ArgumentException("The file name can not null or empty.");
    }
    public override void ImportSubFolders(PstFile pst, FolderList folders, FolderSink sink)
    {
        if (pst == null)
             throw new ArgumentNullException("pst");
        if (folders == null)
             throw new ArgumentNullException("folders");
        // An empty list imports nothing. Each listed folder goes through EnsureFolderPath on its
        // own.
        if (folders.Count!=0)
        {

            foreach (DavFolder folder in folders)
            {
                this.EnsureFolderPath(pst, folder, sink);

            }
        }
     }

    public override FormatEntryCollection GetServerInfo()
    {
        FormatEntryCollection entries = new FormatEntryCollection();
        // Runs 26 searches, one per letter from 'a' to 'z', all adding to the same collection.
        for (char letter = 'a'; letter <= 'z'; letter++)
            this.SearchContacts(letter.ToString(), entries);
        return entries;
    }

    public override FormatEntryCollection GetServerInfo(string name)
    {
        FormatEntryCollection entries = new FormatEntryCollection();
        this.SearchContacts(name, entries);
        return entries;
    }
    /// <summary>
    /// A run of consecutive %XX escapes is gathered into one byte buffer and decoded as UTF-8, so
    /// multi-byte characters come back whole. For example "%C3%A9" gives two bytes that decode to
    /// one character. A '+' becomes a space. When nothing was decoded, the original string instance
    /// is returned.
    /// </summary>
    internal static string UrlDecode(string str)
    {
        if (str == null)
            return null;
        bool changed = false;
        StringBuilder sb = new StringBuilder();
        int len = str.Length;
        int i = 0;
        while (i < len)
        {
            char c = str[i];
            if (c == '%')
            {
                // Each escape takes three characters, so (len - i) / 3 bytes is the most the rest
                // of the string can hold. With six characters left, the buffer holds two bytes.
                byte[] bytes = new byte[(len - i) / 3];
                int byteCount = 0;
                // The run stops at the first character that is not a valid escape. i is then left
                // pointing at that character, and the outer loop handles it.
                while (i + 2 < len && c == '%' && Uri.IsHexDigit(str[i + 1]) && Uri.IsHexDigit(str[i + 2]))
                {
                    bytes[byteCount++] = (byte)Convert.ToInt32(str.Substring(i + 1, 2), 16);
                    i += 3;
                    if (i < len)
                        c = str[i];
                }
                // A '%' without two hex digits after it is copied as it is, so "100%" keeps its
                // '%'. changed is still set, so a new string is built and returned.
                if (byteCount == 0)
                {
                    sb.Append(c);
                    i++;
                }
                else
                    sb.Append(Encoding.UTF8.GetString(bytes, 0, byteCount));
                changed = true;
            }
            else if (c == '+')
            {
                sb.Append(' ');
                i++;
                changed = true;
            }
            else
            {
                sb.Append(c);
                i++;
            }
        }
        if (changed)
            return sb.ToString();
        return str;
    }

    internal DataTypeResolver[] GetFolderProperties(string address)
    {
        if (address == null)
            throw new ArgumentNullException("address");
        if (address.Length == 0)
            throw new ArgumentException("address should not be empty.");

        // allprop asks for every property. A Depth of 0 limits the answer to the resource itself,
        // not its children.
        const string xml = "<?xml version=\"1.0\" ?>\n<D:propfind xmlns:D=\"DAV:\">\n<D:allprop/>\n</D:propfind>\n";
        webRequest = CreateMethodRequest("PROPFIND", address);
        webRequest.ContentType = "text/xml";
        webRequest.Headers.Add("Depth", "0");
        webRequest.ContentLength = encoding.GetByteCount(xml);
        using (var sw = new StreamWriter(webRequest.GetRequestStream()))
            sw.Write(xml);
        using (var httpWebRes = (HttpWebResponse)webRequest.GetResponse())
        {
            // The response is disposed when ReadProperties returns, so the properties must be
            // fully read inside this block.
            Stream s = httpWebRes.GetResponseStream();
            return ReadProperties(s);
        }
    }
    
    /// <summary>
    /// Works like GetFolderProperties, but BuildPropFindRequest builds a body naming only the
    /// requested properties. Exceptions pass through to the caller, and the response is still
    /// closed.
    /// </summary>
    internal DavProperty[] FindProperties(string address, PropertyName[] request)
    {
        HttpWebResponse httpWebRes = null;
        DavProperty[] rtn;
        try
        {
            webRequest = CreateMethodRequest("PROPFIND", address);
            string xml = BuildPropFindRequest(request);
            webRequest.ContentType = "text/xml";
            webRequest.Headers.Add("Depth", "0");
            webRequest.ContentLength = encoding.GetByteCount(xml);
            StreamWriter sw = new StreamWriter(webRequest.GetRequestStream());
            sw.Write(xml);
            sw.Close();
            httpWebRes = (HttpWebResponse)webRequest.GetResponse();
            rtn = ReadProperties2(httpWebRes.GetResponseStream());
        }
        finally
        {
            if (httpWebRes != null)
                httpWebRes.Close();
        }
        return rtn;
    }
    
    internal MailMessage2 LoadMessage(string address)
    {
        MemoryStream ms = new MemoryStream();
        try
        {
            // The whole message is buffered in memory. The buffer is rewound to position 0 so that
            // MailMessage2.Load reads from the start.
            DownloadMessage(address, ms); 
            ms.Position = 0 ;
            return MailMessage2.Load(ms);
        }
        finally
		{
			if (ms != null)
				ms.Dispose();
		}
    }
    
    /// <summary>
    /// Adds up the number in every element with this name and namespace that sits at reader depth
    /// 4. Matches at any other depth are ignored. Int64.Parse throws on text that is not a number.
    /// Both the caller's stream and the reader are closed in the finally block.
    /// </summary>
    internal long GetMessageSize (Stream stream)
    {
        long total = 0;
        XmlTextReader reader = null;
        
        try
        {
            
            reader = new XmlTextReader(stream);
            // Setting no resolver stops the reader from fetching external resources named in the
            // XML.
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.None;
            while (reader.Read ())
                if (reader.IsStartElement ("x0e080003", "http://schemas.microsoft.com/mapi/proptag/") &&
                    reader.Depth == 4) {
                    total += Int64.Parse (reader.ReadString ());
                }
        
            return total;
        }
        finally {

            if(stream != null)
				stream.Close(); 
            
            if(reader != null)
				reader.Close();
        }           
    }
    
    /// <summary>
    /// The filter is written inside a Query root element into memory, then reloaded as an
    /// XmlDocument so that the Query/Key node can be selected. That node goes to
    /// BuildSearchCriteria, and the result is trimmed.
    /// </summary>
    internal string SerializeQuery (QueryFilter request)
    {
        string path = string.Format("{0}/{1}", "Query", "Key");
        XmlDocument doc = new XmlDocument();              
        using (MemoryStream ms = new MemoryStream())
        {
            var xmlWriter = XmlWriter.Create(ms);
			try
			{
                xmlWriter.WriteStartElement("Query");				
                request.WriteXml(xmlWriter);            
                xmlWriter.WriteEndDocument();        
                xmlWriter.Flush();
                // The writer leaves the stream at its end, so it is rewound before doc.Load reads
                // it back.
                ms.Seek(0,SeekOrigin.Begin);
                doc.Load(ms);
                xmlWriter.Close();
			}
			finally
			{
				if(ms != null)
					ms.Dispose();
			}
        }
                    
        // When the written XML has no Key element under Query, SelectSingleNode gives null, and
        // null is what BuildSearchCriteria receives.
        return BuildSearchCriteria(doc.SelectSingleNode(path)).Trim();
    }

}
