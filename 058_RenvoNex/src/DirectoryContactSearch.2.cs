/*
 * Manages mail folders and contacts through WebDAV HTTP requests (MKCOL, DELETE, PROPFIND), and
 * saves or restores folder trees through PST files. Public methods check their arguments and then
 * hand the real work to other members of the class, such as SaveFolderTree, Restore,
 * RestoreFolderByName and SearchContacts. Each PST entry point opens a PstFile, passes it on and
 * disposes it in a finally block, so the file is released even when the work throws. The private
 * helpers cover four jobs: decoding percent-escaped text, summing message sizes from an XML
 * response, turning a criterion into query text, and reading a folder's property list.
 */
using System;
using System.IO;
using System.Text;
using RenvoNex.Outlook;
using RenvoNex.Implementation.Parsing.Outlook.Pst;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures;

internal sealed partial class DirectoryContactSearch : MailStoreClient
{
    /// <summary>
    /// Opens a Unicode-format PST on the caller's stream and writes the folder tree into it. The
    /// stream must be writable, and the PstFile is disposed even if SaveFolderTree throws.
    /// </summary>
    public override void WriteFolderToStream(ContentCollection folders, Stream stream, SaveType saveType)
    {
        //validate arguments
        if (folders == null)
            throw new ArgumentNullException("folders");
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (!stream.CanWrite)
            throw new NotSupportedException("The given stream does not support writting");

        //open pst file
        PstFile pstFile = PstFile.Open(stream, FileFormatVersion.Unicode);

        //save the outlookFolder
        try
        {
            this.SaveFolderTree(folders, pstFile, saveType);
        }
        finally
        {
            if (pstFile != null)
                pstFile.Dispose();
        }
    }

    public FolderInfo GetFolderProperties(string address)
    {
        //check folder name
        if (string.IsNullOrEmpty(address))
            throw new ArgumentException("Folder is not specified.");

        // These six DAV-namespace properties are what FolderInfo gets built from. If this list
        // changes, FolderInfo must be able to handle the new set.
        QualifiedName[] propertyInfo = new QualifiedName[]
        {
            new QualifiedName("displayname", "DAV:"),
            new QualifiedName("href", "DAV:"),
            new QualifiedName("childcount", "DAV:"),
            new QualifiedName("visiblecount", "DAV:"),
            new QualifiedName("objectcount", "DAV:"),
            new QualifiedName("parentname", "DAV:")
        };
        // If no entries come back, a WebDavException is thrown rather than returning an empty
        // FolderInfo.
        ExchangePropertyName[] items = this.QueryProperties(address, propertyInfo);

        //validate the result
        if (items == null || items.Length < 1)
            throw new WebDavException("Could not get the outlookFolder information.");

        //return the result
        return new FolderInfo(items);
    }

    public override bool TryGetSubFolder(string parentFolder, string name, out FolderInfo outlookFolder)
    {
        //case parentFolder is null or empty
        if (string.IsNullOrEmpty(parentFolder))
            throw new ArgumentException("Parent outlookFolder is not specified");

        //case name is null or empty
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException("Folder name is not specified");

        //submit query
        ContentCollection folders = this.FindFolderByName(parentFolder, name);
        // No match gives false with a null out value. When several folders share the name, the
        // first one in the collection wins.
        if (folders.Count == 0)
        {
            outlookFolder = null;
            return false;
        }

        //return the result
        outlookFolder = folders[0];
        return true;
    }

    /// <summary>
    /// Creates the folder with a WebDAV MKCOL request on the child address. A missing trailing
    /// slash is added first, so parent "inbox" and name "x" give "inbox/x/". Only a 201 Created
    /// reply counts as success; any other status throws WebDavException.
    /// </summary>
    public override void CreateFolder(string parent, string name)
    {
        //validate parameters
        if (string.IsNullOrEmpty(parent))
            throw new ArgumentException("Parent outlookFolder is not specified");
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException("Folder name is not specified");

        //form the correct address
        if (parent[parent.Length - 1] != '/')
            parent = parent + "/";

        //construct the request
        string parentUri = parent + name + "/";
        System.Net.HttpWebRequest request = this.CreateRequestWithMethod("MKCOL", parentUri);
        using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse())
        {
            //validate response
            if (response.StatusCode != System.Net.HttpStatusCode.Created)
                throw new WebDavException(string.Format("Fail to create outlookFolder:{0}", response.StatusDescription));
        }
    }

    /// <summary>
    /// Sends a WebDAV DELETE to the address. Replies 200, 202 and 204 all count as success, and
    /// every other status throws WebDavException.
    /// </summary>
    public override void DeleteFolder(string address)
    {
        //validate parameters
        if (string.IsNullOrEmpty(address))
            throw new ArgumentException("Folder is not specified");

        //construct request and remove outlookFolder
        System.Net.HttpWebRequest request = this.CreateRequestWithMethod("DELETE", address);
        using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse())
        {
            //validate response result
            if ((response.StatusCode != System.Net.HttpStatusCode.OK) &&
                (response.StatusCode != System.Net.HttpStatusCode.Accepted) &&
                (response.StatusCode != System.Net.HttpStatusCode.NoContent))
                throw new WebDavException(string.Format("Fail to delete outlookFolder:{0}", response.StatusDescription));
        }
    }

    public override void RestoreFromFilePath(string pstFile, RestoreType type)
    {
        if (string.IsNullOrEmpty(pstFile))
            throw new ArgumentException("Personal storage file is not speciifed");
        // The PST is disposed in the finally block whether or not Restore succeeds.
        PstFile pst = PstFile.Open(pstFile, false);
        try
        {
            this.Restore(pst, type);
        }
        finally
        {
            if (pst != null)
                pst.Dispose();
        }
    }

    public override void RestoreFromStream(Stream stream, RestoreType type)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        // The stream must be readable, because the PST is parsed from it and not written to it.
        if (!stream.CanRead)
            throw new NotSupportedException("The given stream does not support reading");
        PstFile pst = PstFile.Open(stream, false);
        try
        {
            this.Restore(pst, type);
        }
        finally
        {
            if (pst != null)
                pst.Dispose();
        }
    }

    public override void RestoreFolders(PstFile pst, RestoreType type)
    {
        //validate parameters
        if (pst == null)
            throw new ArgumentNullException("pst");

        //resore folders
        OutlookFolderCollection subFolders = pst.GetRootFolder().GetSubFolders();
        // Each top-level subfolder of the PST root is restored under this client's root folder
        // description. A folder named "Deleted Items" is skipped in any letter case.
        foreach (OutlookFolder folder in subFolders)
        {
            if (!folder.Name.Equals("Deleted Items", StringComparison.OrdinalIgnoreCase))
                this.RestoreFolderByName(pst, folder, this.RootFolder().Describe(), type);
        }
    }

    public override void RestoreFilePathToFolders(string pstFile, ContentCollection folders, RestoreType type)
    {
        if (string.IsNullOrEmpty(pstFile))
            throw new ArgumentException("The file name can not null or empty.");
        // The PST opened from the path is restored into just the given folders and disposed
        // afterwards.
        PstFile pst = PstFile.Open(pstFile, false);
        try
        {
            this.Restore(pst, folders, type);
        }
        finally
        {
            if (pst != null)
                pst.Dispose();
        }
    }

    public override void RestoreStreamToFolders(Stream stream, ContentCollection folders, RestoreType type)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (!stream.CanRead)
            throw new NotSupportedException("The stream does not support reading");
        // Same flow as the path-based overload, reading the PST from a readable stream instead.
        PstFile pst = PstFile.Open(stream, false);
        try
        {
            this.Restore(pst, folders, type);
        }
        finally
        {
            if (pst != null)
                pst.Dispose();
        }
    }

    public override void RestoreFolderTree(PstFile pst, ContentCollection folders, RestoreType type)
    {
        //validate parameters
        if (pst == null)
            throw new ArgumentNullException("pst");
        if (folders == null)
            throw new ArgumentNullException("folders");
        // An empty collection returns without touching the PST. Otherwise each FolderInfo is
        // restored in collection order.
        if (folders.Count == 0)
            return;

        //restore the folders
        foreach (FolderInfo fd in folders)
            this.RestoreFolderPath(pst, fd, type);
    }

    public override ContactList DefaultQuery()
    {
        //a~z
        ContactList result = new ContactList();
        // Runs SearchContacts once for each letter from 'a' to 'z', 26 calls in all, and collects
        // every hit into the same list.
        for (char c = 'a'; c <= 'z'; c++)
        {
            this.SearchContacts(c.ToString(), result);
        }
        return result;
    }

    public override ContactList Query(string address)
    {
        ContactList result = new ContactList();
        this.SearchContacts(address, result);
        return result;
    }

    #region private methods

    /// <summary>
    /// Decodes %XX escapes and turns '+' into a space. A run of consecutive escapes is decoded
    /// together as UTF-8, so "%C3%A9" becomes one character rather than two. Trace: "a%41b+c" gives
    /// 'a', then the run "%41" decodes to "A", then 'b', then ' ' for '+', then 'c', so the result
    /// is "aAb c". A pair of non-hex digits after '%' makes Convert.ToInt32 throw FormatException.
    /// </summary>
    internal static string DecodePercentEncoding(string address)
    {
        if (address == null)
            return null;
        //check whether the given string contain any encoded characters
        bool decoded = false;
        StringBuilder result = new StringBuilder();
        int length = address.Length;
        int i = 0;
        while (i < length)
        {
            //check whether is encoded character
            char ch = address[i];
            if (ch == '%')
            {
                // Each escape takes three characters, so at most (length - i) / 3 bytes can follow
                // from here. For "a%41b+c" at i = 1 that is 6 / 3 = 2.
                byte[] content = new byte[(length - i) / 3];
                int count = 0;
                // The loop stops at the first character that is not '%' or when fewer than two
                // characters follow. The bytes gathered so far are then decoded in one go.
                while (i + 2 < length && address[i] == '%')
                {
                    int code = Convert.ToInt32(address.Substring(i + 1, 2), 16);
                    content[count++] = (byte)(code);
                    i = i + 3;
                }
                // count stays 0 only when this '%' sits within the last two characters of the
                // string.
                if (count == 0)
                {
                    //a percent sign without two following characters is kept as it is
                    result.Append(ch);
                    i++;
                }
                else
                    result.Append(Encoding.UTF8.GetString(content, 0, count));
                decoded = true;
            }
            else if (ch == '+')
            {
                result.Append(' ');
                i++;
                decoded = true;
            }
            else
            {
                //just append the character
                result.Append(ch);
                i++;
            }
        }

        //case has been decoded
        if (decoded)
            return result.ToString();

        //case nothing has been decoded
        return address;
    }

    /// <summary>
    /// Reads the stream as XML and adds up the numeric text of every element with this name and
    /// namespace found at depth 4. Matches at any other depth are ignored, and long.Parse throws on
    /// text that is not a number.
    /// </summary>
    internal long GetTotalMessageSize(Stream stream)
    {
        long size = 0;
        System.Xml.XmlTextReader reader = null;
        try
        {
            reader = new System.Xml.XmlTextReader(stream);
            // With a null resolver, external entities and DTDs in the response are not fetched.
            reader.XmlResolver = null;
            reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
            while (reader.Read())
            {
                if (reader.IsStartElement("x0e080003", "http://schemas.microsoft.com/mapi/proptag/"))
                {
                    if (reader.Depth == 4)
                    {
                        size += long.Parse(reader.ReadString());
                    }
                }
            }
        }
        finally
        {
            // The caller's stream is closed here, so it cannot be used after this method returns.
            if (stream != null)
            {
                stream.Close();
            }
            if (reader != null)
            {
                reader.Close();
            }
        }
        return size;
    }

    /// <summary>
    /// Writes the criterion as XML under a "Query" root into memory, loads it into an XmlDocument,
    /// and then passes the Query/Key node to BuildWhereClause. The query text that comes back is
    /// trimmed.
    /// </summary>
    internal string BuildQueryXml(Criterion criterion)
    {
        //get xml node list
        string xpath = string.Format("{0}/{1}", "Query", "Key");
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
        {
            System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(ms);
            writer.WriteStartElement("Query");

            criterion.WriteXml(writer);

            writer.WriteEndDocument();
            writer.Flush();
            //seek to start position
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            doc.Load(ms);
            writer.Close();
        }

        //return plain text
        return this.BuildWhereClause(doc.SelectSingleNode(xpath)).Trim();
    }

    /// <summary>
    /// Sends a PROPFIND allprop request and parses the reply into property mappers through
    /// ParsePropertyList.
    /// </summary>
    internal MapiPropertyMapper[] ReadFolderEntries(string address)
    {
        //validate parameters
        if (address == null)
            throw new ArgumentNullException("address");
        if (address.Length == 0)
            throw new ArgumentException("address should not be empty.");

        //construct a request sending certain content
        System.Net.HttpWebRequest request = this.CreateRequestWithMethod("PROPFIND", address);
        request.ContentType = "text/xml";
        // Depth 0 limits the request to the addressed resource itself, not its children.
        request.Headers.Add("Depth", "0");

        //construct request content
        string requestBody = "<?xml version=\"1.0\" ?>\n" +
            "<D:propfind xmlns:D=\"DAV:\">\n" +
            "<D:allprop/>\n" +
            "</D:propfind>\n";

        //encoding content
        request.ContentLength = Encoding.UTF8.GetByteCount(requestBody);
        using (System.IO.StreamWriter writer = new System.IO.StreamWriter(request.GetRequestStream()))
        {
            writer.Write(requestBody);
        }

        //get http response
        using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse())
        {
            //get response stream
            using (System.IO.Stream stream = response.GetResponseStream())
            {
                // The response and its stream are disposed once parsing returns.
                return this.ParsePropertyList(stream);
            }
        }
    }
    #endregion
}
