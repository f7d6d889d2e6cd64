/*
 * Reads an XPS package from a zip archive and turns its XML parts into schema objects. Load reads
 * the document sequence, then the DocumentStructure.odx part if present, then each referenced
 * FixedDocument, and ends by building one LinkResolver per page entry. Reading the sequence also
 * sets useOverrides and encodingName, and later deserializations depend on both, so the sequence
 * must be read first. Some parts are split across several archive entries; these are joined as
 * text before deserializing. Font parts can be opened with their first 32 bytes XORed against a
 * key taken from the file name, and Dispose releases the archive, cached bitmaps and named
 * streams.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

/// <summary>
/// Documents and PageEntries are only filled by Load, so call it before reading them.
/// </summary>
internal class XpsPackageReader : IDisposable
{
    /// <summary>
    /// Every part index used below is a position in this archive's GetEntries() array, so indices
    /// from the different lookup helpers can be used with each other.
    /// </summary>
    private ZipArchive archive;
    private FixedDocumentSequence documentSequence;
    private DocumentStructure documentStructure;
    /// <summary>
    /// Holds the stream that GetPartStream returns for DocumentStructure.odx, rewound to 0 in
    /// ReadPackage; Dispose disposes it.
    /// </summary>
    private Stream documentStream;
    private List<FixedDocument> documents;
    private List<FixedPage> pages;
    private List<LinkResolver> pageEntries;
    private Dictionary<string, PdfTrueTypeFont> trueTypeFonts;
    private Dictionary<string, PdfImage> images;
    /// <summary>
    /// Matches an entry name that contains "_rels/" followed by one of the listed part names or
    /// extensions and then ".rels". The dots inside the alternatives are unescaped, so they match
    /// any character. The first group captures everything before "_rels/".
    /// </summary>
    private Regex partPattern = new Regex("\\b(.*)_rels/(FixedDocumentSequence.fdseq|DocumentStructure.odx|.*fdoc|.*fpage|.*odx|.*jpg|.*png|.*bmp|.*tif|.*fit|.*fdt)\\.rels(.*)");
    /// <summary>
    /// Filled from the XML declaration only when the sequence is read through the joined-pieces
    /// fallback; the string overload of DeserializePart uses it to choose how joined .rels text is
    /// turned into bytes.
    /// </summary>
    private string encodingName = string.Empty;
    /// <summary>
    /// Set once the namespace string is found in a part matched by partPattern and never cleared,
    /// so every later deserialization of a single entry also uses the namespace overrides.
    /// </summary>
    private bool useOverrides;
    private Dictionary<string, Stream> streamsByName;
    internal Dictionary<string, ResourceDictionary> ResourceDictionaries = new Dictionary<string, ResourceDictionary>();
    
    public XpsPackageReader(string path)
    {
        // The file is checked before the archive is created, so a missing path leaves no archive
        // to dispose.
        if (!File.Exists(path))
        {
            throw new FileNotFoundException("无法找到文件:");
        }
        archive = new ZipArchive();
        archive.Load(path);
    }
    
    public XpsPackageReader(Stream stream)
    {
        // Only a stream that can neither read nor seek is rejected; a stream that supports just
        // one of the two is accepted.
        if (!stream.CanRead && !stream.CanSeek)
        {
            throw new ArgumentException();
        }
        archive = new ZipArchive();
        archive.ReadFrom(stream, true);
    }
    
    #region Properties

    public FixedDocumentSequence DocumentSequence
    {
        get
        {
            return documentSequence;
        }
    }
    
    public FixedDocument[] Documents
    {
        get
        {
            // Throws until LoadDocuments has created the list; the returned array is a new
            // snapshot, so adding to or removing from it does not change the reader.
            if (this.documents == null)
            {
                throw new ArgumentOutOfRangeException();
            }
            return this.documents.ToArray();
        }
    }
    
    public FixedPage[] Pages
    {
        get
        {
            if (this.pages == null)
            {
                throw new ArgumentOutOfRangeException();
            }
            return this.pages.ToArray();
        }
    }
    
    public List<LinkResolver> PageEntries
    {
        get
        {
            return pageEntries;
        }
    }
    
    public Stream DocumentStream
    {
        get
        {
            return documentStream;
        }
    }
    
    public DocumentStructure DocumentStructure
    {
        get
        {
            return documentStructure;
        }
    }
    
    public Dictionary<string, PdfTrueTypeFont> TrueTypeFonts
    {
        get
        {
            // Created empty on first access; callers fill this cache, and Dispose clears it.
            if (trueTypeFonts == null)
            {
                trueTypeFonts = new Dictionary<string, PdfTrueTypeFont>();
            }
            return trueTypeFonts;
        }
    }
    
    
    public Dictionary<string, PdfImage> Images
    {
        get
        {
            if (images == null)
            {
                images = new Dictionary<string, PdfImage>();
            }
            return images;
        }
    }
    
    
    /// <summary>
    /// Created empty on first access; Dispose closes every stream put here.
    /// </summary>
    public Dictionary<string, Stream> StreamsByName
    {
        get
        {
            if (streamsByName == null)
            {
                streamsByName = new Dictionary<string, Stream>();
            }
            return streamsByName;
        }
    }
    #endregion
        
    /// <summary>
    /// Loading is all-or-nothing per step: if a part is missing, the ArgumentException from the
    /// lookup leaves the fields set by earlier steps in place.
    /// </summary>
    public void Load()
    {
        this.ReadPackage();
    }

    private void ReadPackage()
    {
        // The sequence is found by pattern rather than by name, and this call may set useOverrides
        // and encodingName, which the later calls rely on.
        this.documentSequence = (FixedDocumentSequence)this.DeserializePart(this.partPattern, typeof(FixedDocumentSequence));
        // DocumentStructure is optional: IndexOfPart returns -1 instead of throwing, so a package
        // without it keeps documentStructure null.
        if (this.IndexOfPart("DocumentStructure.odx") >= 0)
        {
            this.documentStructure = (DocumentStructure)this.DeserializePart("DocumentStructure.odx", typeof(DocumentStructure));
        }
        // The same part is also kept as a raw stream, rewound to 0 because the deserialization
        // above may have left its position at the end.
        if (this.IndexOfPart("DocumentStructure.odx") >= 0)
        {
            this.documentStream = this.GetPartStream("DocumentStructure.odx");
            if (this.documentStream != null)
            {
                this.documentStream.Position = 0L;
            }
        }
        this.LoadDocuments();
    }
    
    private void LoadDocuments()
    {
        this.documents = new List<FixedDocument>();
        // Throws a NullReferenceException if the sequence has no DocumentReference array.
        DocumentReference[] documentReference = this.documentSequence.DocumentReference;
        int num = 0;
        while (num < documentReference.Length)
        {
            DocumentReference documentReference2 = documentReference[num];
            // The lookup uses the source without its leading slash, while the root kept below
            // keeps the slash.
            FixedDocument item = (FixedDocument)this.DeserializePart(this.TrimLeadingSlash(documentReference2.Source), typeof(FixedDocument));
            string source = documentReference2.Source;
            // Keeps the folder of the source as the document's root. For
            // "/Documents/1/FixedDocument.fdoc" the last '/' is at 12, giving "/Documents/1". A
            // source with no slash, or whose only slash is at index 0 such as "/A.fdoc", is kept
            // whole.
            int num2 = source.LastIndexOf('/');
            if (num2 > 0)
            {
                source = source.Substring(0, num2);
            }
            // Each document records its root so that page sources listed inside it can later be
            // resolved relative to it.
            item.DocumentReferenceRoot = source;
            this.documents.Add(item);
            num++;
        }
        this.LoadPageEntries();
    }
    
    /// <summary>
    /// Returns the archive entry's DataStream as is, without rewinding it; throws ArgumentException
    /// if no entry matches.
    /// </summary>
    public Stream OpenPart(string partName)
    {
        return this.GetPartStream(partName);
    }
    
    private void LoadPageEntries()
    {
        // The list is rebuilt on each call, in document order and then page order, so its indices
        // are the page numbers across the whole sequence.
        this.pageEntries = new List<LinkResolver>();
        foreach (FixedDocument fixedDocument in this.documents)
        {
            PageContent[] pageContent = fixedDocument.PageContent;
            int num = 0;
            while (num < pageContent.Length)
            {
                PageContent pageContent2 = pageContent[num];
                // Each page gets its trimmed source, the FixedPage type and the root of the
                // document that lists it.
                this.pageEntries.Add(new LinkResolver(this.TrimLeadingSlash(pageContent2.Source), typeof(FixedPage), fixedDocument.DocumentReferenceRoot));
                num++;
            }
        }
    }
    
    /// <summary>
    /// Looks up a part by regex. If an entry matches partPattern, that one entry is deserialized.
    /// Otherwise every entry matching a reduced pattern is joined as text and deserialized without
    /// overrides.
    /// </summary>
    private object DeserializePart(Regex pattern, Type type)
    {
        // IndexOfMatch belongs to the archive; only a non-negative result is used to pick the
        // entry.
        int num = this.archive.IndexOfMatch(pattern);
        object result = null;
        if (num >= 0)
        {
            using (ZipEntry entry = this.archive.GetEntries()[num])
            {
                entry.DataStream.Position = 0L;
                StreamReader probeReader = new StreamReader(entry.DataStream);
                string content = probeReader.ReadToEnd();
                // The whole entry is read once as text just to look for the namespace string, and
                // the stream is then rewound for the serializer.
                if (content.IndexOf("http://schemas.microsoft.com/xps/2005/06") > 0)
                {
                    this.useOverrides = true;
                }
                entry.DataStream.Position = 0L;
                using (TextReader reader = new StreamReader(entry.DataStream))
                {
                    // The overrides give the root and the listed types the namespace chosen by
                    // GetOverrides from the type's name.
                    if (this.useOverrides)
                    {
                        result = new XmlSerializer(type, this.GetOverrides(type.Name)).Deserialize(reader);
                    }
                    else
                    {
                        result = new XmlSerializer(type).Deserialize(reader);
                    }
                }
                probeReader.Dispose();
                return result;
            }
        }
        // The fallback pattern drops the "(.*)_rels/" prefix and appends an escaped dollar sign.
        // It therefore matches names that contain one of the listed names plus ".rels" and a
        // literal '$' somewhere after it.
        pattern = new Regex(pattern.ToString().Replace("(.*)_rels/", "") + "\\$");
        num = this.archive.IndexOfMatch(pattern);
        if (num == -1)
        {
            throw new ArgumentException("查找不到匹配的内容:" + pattern.ToString());
        }
        string text = string.Empty;
        // The matching pieces are appended in archive order, starting at the first match and
        // continuing with FindMatchingPartIndex from the next index.
        while (num != -1)
        {
            using (ZipEntry piece = this.archive.GetEntries()[num])
            {
                if (piece.DataStream != null)
                {
                    piece.DataStream.Position = 0L;
                    StreamReader streamReader = new StreamReader(piece.DataStream);
                    string content = streamReader.ReadToEnd();
                    text = text + ((!string.IsNullOrEmpty(content)) ? content : "");
                    streamReader.Dispose();
                    // After each piece, any text after the last '>' is cut off. For "<a>x"
                    // followed by "</a>" the first pass keeps "<a>", and the joined text becomes
                    // "<a></a>".
                    int num2 = text.LastIndexOf('>') + 1;
                    if (num2 < text.Length)
                    {
                        text = text.Substring(0, num2);
                    }
                }
            }
            // Entries without a DataStream are skipped, but the scan still moves on to the next
            // match.
            num = this.FindMatchingPartIndex(pattern, num + 1);
        }
        // The joined text is turned into bytes with the platform default encoding and parsed from
        // memory; this path never applies the overrides.
        byte[] buffer = Encoding.Default.GetBytes(text);
        using (MemoryStream memoryStream = new MemoryStream(buffer))
        {
            result = new XmlSerializer(type).Deserialize(memoryStream);
            // Only the sequence records its declared encoding, so encodingName is set before any
            // document or page part is read.
            if (type == typeof(FixedDocumentSequence))
            {
                string encoding = this.GetDeclarationValue(text, "Encoding");
                if (!string.IsNullOrEmpty(encoding))
                {
                    this.encodingName = encoding;
                }
            }
        }
        return result;
    }
    
    /// <summary>
    /// Looks up a part by name and throws ArgumentException if none is found. A ".rels" entry is
    /// joined with every later entry matching the same name; any other entry is deserialized
    /// directly from its stream.
    /// </summary>
    internal object DeserializePart(string partName, Type type)
    {
        int num = this.IndexOfPart(partName);
        object result = null;
        if (num == -1)
        {
            throw new ArgumentException("查找不到匹配内容:" + partName);
        }
        using (ZipEntry entry = this.archive.GetEntries()[num])
        {
            // Only the extension of the first match decides between the joined and the
            // single-entry path.
            if (System.IO.Path.GetExtension(entry.Name()) == ".rels")
            {
                string text = string.Empty;
                while (num != -1)
                {
                    using (ZipEntry piece = this.archive.GetEntry(num))
                    {
                        if (piece.DataStream != null)
                        {
                            piece.DataStream.Position = 0L;
                            StreamReader streamReader = new StreamReader(piece.DataStream);
                            text += streamReader.ReadToEnd();
                            streamReader.Dispose();
                        }
                        // The next piece is looked up from the index after the current one.
                        // Trailing text after the last '>' is cut only once, after the final
                        // piece, not after each piece as in the regex overload.
                        num = this.FindPartIndex(partName, num + 1);
                        if (num == -1)
                        {
                            // With "<a></a>\r\n" as the joined text, the last '>' is at 6, so the
                            // kept length is 7 and the line break is dropped.
                            int num2 = text.LastIndexOf('>') + 1;
                            if (num2 < text.Length)
                            {
                                text = text.Substring(0, num2);
                            }
                        }
                    }
                }
                byte[] buffer;
                // Uses the platform default encoding only when the sequence declared an encoding
                // other than UTF-8; when none was recorded or it was "utf-8" in any case, code
                // page 65001 (UTF-8) is used.
                if (!string.IsNullOrEmpty(this.encodingName) && this.encodingName.ToLower() != "utf-8")
                {
                    buffer = Encoding.Default.GetBytes(text);
                }
                else
                {
                    buffer = Encoding.GetEncoding(65001).GetBytes(text);
                }
                using (MemoryStream memoryStream = new MemoryStream(buffer))
                {
                    result = new XmlSerializer(type).Deserialize(memoryStream);
                }
                return result;
            }
            // A single entry is read from position 0 and follows useOverrides as the sequence set
            // it.
            entry.DataStream.Position = 0L;
            using (TextReader reader = new StreamReader(entry.DataStream))
            {
                if (this.useOverrides)
                {
                    result = new XmlSerializer(type, this.GetOverrides(type.Name)).Deserialize(reader);
                }
                else
                {
                    result = new XmlSerializer(type).Deserialize(reader);
                }
            }
            // ReleaseData is called only on this single-entry path, after the reader has been
            // closed.
            entry.ReleaseData();
            return result;
        }
    }
    
    
    /// <summary>
    /// Returns the Version or Encoding of the XML declaration. It returns an empty string when the
    /// text has no declaration first or the attribute name is neither of those two, and Encoding
    /// may itself be empty when the declaration omits it.
    /// </summary>
    private string GetDeclarationValue(string xml, string attributeName)
    {
        string result = string.Empty;
        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, LoadXml does not fetch external resources named in the text; malformed
        // text still throws XmlException.
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(xml);
        if (xmlDocument.FirstChild is XmlDeclaration)
        {
            XmlDeclaration xmlDeclaration = xmlDocument.FirstChild as XmlDeclaration;
            if (xmlDeclaration != null)
            {
                string name = attributeName;
                if (name != null)
                {
                    if (name == "Version")
                    {
                        result = xmlDeclaration.Version;
                    }
                    else if (name == "Encoding")
                    {
                        result = xmlDeclaration.Encoding;
                    }
                }
            }
        }
        xmlDocument.Clone();
        return result;
    }
    
    /// <summary>
    /// Throws ArgumentException for an unknown name. The returned stream is the entry's own
    /// DataStream at whatever position it was left, so callers rewind it before reading.
    /// </summary>
    private Stream GetPartStream(string partName)
    {
        int num = this.IndexOfPart(partName);
        if (num == -1)
        {
            throw new ArgumentException("查找不到匹配内容:" + partName);
        }
        ZipEntry entry = this.archive.GetEntries()[num];
        return entry.DataStream;
    }
    
    /// <summary>
    /// Removes every leading slash, so "//Pages/1.fpage" becomes "Pages/1.fpage"; other slashes are
    /// kept.
    /// </summary>
    private string TrimLeadingSlash(string partName)
    {
        return partName.TrimStart(new char[]
        {
            '/'
        });
    }
    
    public int IndexOfPart(string partName)
    {
        return this.FindPartIndex(partName, 0);
    }
    
    /// <summary>
    /// Returns -1 for a null or empty name. Otherwise it first tries the archive's name lookup, and
    /// only if that fails does it scan for a containment match from startIndex.
    /// </summary>
    internal int FindPartIndex(string partName, int startIndex)
    {
        int result;
        if (string.IsNullOrEmpty(partName))
        {
            result = -1;
        }
        else
        {
            // When this lookup succeeds, its index is returned whatever startIndex is.
            int num = this.archive.IndexOfName(partName);
            if (num == -1)
            {
                // The scan matches by case-insensitive containment, so the first entry at or after
                // startIndex whose name contains the trimmed text is chosen.
                partName = this.TrimLeadingSlash(partName);
                // GetEntries() is called again on each pass and for each check, so the scan
                // follows the archive's current entry array.
                for (int i = startIndex; i < this.archive.GetEntries().Length; i++)
                {
                    if (this.archive.GetEntries()[i].Name() != null && this.archive.GetEntries()[i].Name().IndexOf(partName, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        num = i;
                        break;
                    }
                }
            }
            result = num;
        }
        return result;
    }
    
    /// <summary>
    /// Returns the first entry at or after startIndex whose name matches the pattern, or -1. A null
    /// pattern gives -1 instead of throwing.
    /// </summary>
    internal int FindMatchingPartIndex(Regex pattern, int startIndex)
    {
        if (pattern == null)
        {
            return -1;
        }
        for (int i = startIndex; i < this.archive.GetEntries().Length; i++)
        {
            if (pattern.IsMatch(this.archive.GetEntries()[i].Name()))
            {
                return i;
            }
        }
        return -1;
    }
    
    public Stream OpenFontStream(string path)
    {
        MemoryStream memoryStream = new MemoryStream();
        // Removes one leading "../" so that a path relative to a page can be found by IndexOfPart.
        if (path.StartsWith("../"))
        {
            path = path.Substring(3);
        }
        int num = this.IndexOfPart(path);
        // Takes the text between the first and second dot. For "Resources/A.ttf" this is "ttf"; a
        // path with no dot throws IndexOutOfRangeException here.
        string a = path.Split(new char[]
        {
            '.'
        })[1];
        if (a.ToLower() == "ttf")
        {
            int num2 = path.LastIndexOf('/') + 1;
            int count = path.LastIndexOf('.') - num2;
            string key = path.Substring(num2, count);
            Guid g = new Guid(key);
            key = g.ToString("N");
            // The index is not checked for -1 here, so an unknown path fails when the array is
            // indexed.
            Stream stream = this.archive.GetEntries()[num].DataStream;
            stream.Position = 0L;
            this.DeobfuscateFont(stream, memoryStream, key);
            return memoryStream;
        }
        // The whole entry is read with one Read call into a buffer sized from the stream length,
        // and wrapped in a new MemoryStream at position 0.
        Stream stream2;
        stream2 = this.archive.GetEntries()[num].DataStream;
        stream2.Position = 0L;
        int count2 = (int)stream2.Length;
        byte[] buffer = new byte[count2];
        stream2.Read(buffer, 0, count2);
        return new MemoryStream(buffer);
    }
    
    public System.Drawing.FontStyle ReadFontStyle(string path)
    {
        System.Drawing.FontStyle result = System.Drawing.FontStyle.Regular;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            int num = this.IndexOfPart(path);
            int num2 = path.LastIndexOf('/') + 1;
            int count = path.LastIndexOf('.') - num2;
            // Unlike OpenFontStream, no "../" prefix is removed and the extension is not checked,
            // so the path must already name an entry with a Guid file name.
            string a = path.Substring(num2, count);
            Guid g = new Guid(a);
            a = g.ToString("N");
            Stream stream = this.archive.GetEntries()[num].DataStream;
            stream.Position = 0L;
            this.DeobfuscateFont(stream, memoryStream, a);
            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
            {
                TrueTypeFont2 font = new TrueTypeFont2(binaryReader);
                // Condensed and wide together give Bold|Italic; condensed alone gives Bold; wide
                // alone gives Italic.
                if (font.Descriptor.IsCondensed() && font.Descriptor.IsWide())
                {
                    result = (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                }
                else if (font.Descriptor.IsCondensed())
                {
                    result = System.Drawing.FontStyle.Bold;
                }
                else if (font.Descriptor.IsWide())
                {
                    result = System.Drawing.FontStyle.Italic;
                }
            }
        }
        return result;
    }
    
    /// <summary>
    /// Copies source to target, first XORing the first 32 bytes with the 16 key bytes taken in
    /// reverse order. All bytes after that are copied unchanged in 4096-byte blocks, and target is
    /// left positioned at its end.
    /// </summary>
    private void DeobfuscateFont(Stream source, Stream target, string key)
    {
        byte[] array = new byte[16];
        for (int i = 0; i < 16; i++)
        {
            // Reads pairs of hex digits in order: a key starting "0a1b" gives array[0]=0x0a and
            // array[1]=0x1b, so the key needs at least 32 hex characters.
            array[i] = Convert.ToByte(key.Substring(i * 2, 2), 16);
        }
        byte[] array2 = new byte[32];
        source.Read(array2, 0, 32);
        for (int i = 0; i < 32; i++)
        {
            // Picks the key bytes from the end: i=0 uses array[15], i=15 uses array[0], and i=16
            // starts again at array[15].
            int num2 = array.Length - i % array.Length - 1;
            array2[i] ^= array[num2];
        }
        // All 32 bytes are written even if the source returned fewer, because the number of bytes
        // read is not checked.
        target.Write(array2, 0, 32);
        array2 = new byte[4096];
        int num;
        // Copies the remaining bytes until Read returns 0.
        while ((num = source.Read(array2, 0, 4096)) > 0)
        {
            target.Write(array2, 0, num);
        }
    }
    
    /// <summary>
    /// Opens a named part. If the match lies under "_rels/", its text is joined with every later
    /// match into a new MemoryStream; otherwise the entry's own stream is returned, rewound to 0.
    /// </summary>
    public Stream OpenStreamForName(string partName)
    {
        int num = this.IndexOfPart(partName);
        if (num == -1)
        {
            throw new Exception("查找不到匹配内容:");
        }
        else
        {
            string text;
            // The test is a plain case-sensitive containment check on the first matching name.
            if (this.archive.GetEntries()[num].Name().IndexOf("_rels/") >= 0)
            {
                text = string.Empty;
                while (num != -1)
                {
                    using (ZipEntry entry = this.archive.GetEntries()[num])
                    {
                        entry.DataStream.Position = 0L;
                        StreamReader streamReader = new StreamReader(entry.DataStream);
                        string content = streamReader.ReadToEnd();
                        text += !string.IsNullOrEmpty(content) ? content : "";
                        streamReader.Dispose();
                        int num2 = text.LastIndexOf('>') + 1;
                        if (num2 < text.Length)
                        {
                            text = text.Substring(0, num2);
                        }
                    }
                    num = this.FindPartIndex(partName, num + 1);
                }
                // Unlike the string overload of DeserializePart, this always uses the platform
                // default encoding and ignores encodingName.
                return new MemoryStream(Encoding.Default.GetBytes(text));
            }
            // Callers get the entry's own DataStream, so reading it moves the position seen by any
            // other user of the same entry.
            Stream stream = this.archive.GetEntries()[num].DataStream;
            stream.Position = 0L;
            return stream;
        }
    }
    
    /// <summary>
    /// Picks a namespace override set by type name; any other name gets an empty set, which leaves
    /// the serializer's own mapping unchanged.
    /// </summary>
    private XmlAttributeOverrides GetOverrides(string typeName)
    {
        XmlAttributeOverrides result = new XmlAttributeOverrides();
        string name = typeName;
        if (name != null)
        {
            if (name == "FixedDocumentSequence")
            {
                result = this.GetSequenceOverrides();
            }
            else if (name == "DocumentStructure")
            {
                result = this.GetStructureOverrides();
            }
            else if (name == "FixedDocument")
            {
                result = this.GetDocumentOverrides();
            }
            else if (name == "FixedPage")
            {
                result = this.GetPageOverrides();
            }
        }
        return result;
    }
    
    /// <summary>
    /// Gives FixedDocumentSequence and DocumentReference the fixed-representation namespace as
    /// their XmlRoot. One XmlAttributes instance is shared by both types.
    /// </summary>
    private XmlAttributeOverrides GetSequenceOverrides()
    {
        XmlAttributeOverrides xmlAttributeOverrides = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute xmlRootAttribute = new XmlRootAttribute();
        xmlRootAttribute.Namespace = "http://schemas.microsoft.com/xps/2005/06/fixedrepresentation";
        attributes.XmlRoot = xmlRootAttribute;
        xmlAttributeOverrides.Add(typeof(FixedDocumentSequence), attributes);
        xmlAttributeOverrides.Add(typeof(DocumentReference), attributes);
        return xmlAttributeOverrides;
    }
    
    /// <summary>
    /// Gives the document-structure namespace to the structure root and each outline and story type
    /// it lists.
    /// </summary>
    private XmlAttributeOverrides GetStructureOverrides()
    {
        XmlAttributeOverrides xmlAttributeOverrides = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute xmlRootAttribute = new XmlRootAttribute();
        xmlRootAttribute.Namespace = "http://schemas.microsoft.com/xps/2005/06/documentstructure";
        attributes.XmlRoot = xmlRootAttribute;
        xmlAttributeOverrides.Add(typeof(DocumentStructure), attributes);
        xmlAttributeOverrides.Add(typeof(Outline), attributes);
        xmlAttributeOverrides.Add(typeof(DocumentOutline), attributes);
        xmlAttributeOverrides.Add(typeof(OutlineEntry), attributes);
        xmlAttributeOverrides.Add(typeof(Story), attributes);
        xmlAttributeOverrides.Add(typeof(StoryFragmentReference), attributes);
        return xmlAttributeOverrides;
    }
    
    /// <summary>
    /// Gives FixedDocument, PageContent and LinkTarget the base namespace as their XmlRoot.
    /// </summary>
    private XmlAttributeOverrides GetDocumentOverrides()
    {
        XmlAttributeOverrides xmlAttributeOverrides = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute xmlRootAttribute = new XmlRootAttribute();
        xmlRootAttribute.Namespace = "http://schemas.microsoft.com/xps/2005/06";
        attributes.XmlRoot = xmlRootAttribute;
        xmlAttributeOverrides.Add(typeof(FixedDocument), attributes);
        xmlAttributeOverrides.Add(typeof(PageContent), attributes);
        xmlAttributeOverrides.Add(typeof(LinkTarget), attributes);
        return xmlAttributeOverrides;
    }
    
    /// <summary>
    /// Gives every element type a page can contain the base namespace as its XmlRoot; the enum
    /// types further down get it as an XmlType instead.
    /// </summary>
    private XmlAttributeOverrides GetPageOverrides()
    {
        XmlAttributeOverrides xmlAttributeOverrides = new XmlAttributeOverrides();
        XmlAttributes xmlAttributes = new XmlAttributes();
        XmlRootAttribute xmlRootAttribute = new XmlRootAttribute();
        xmlRootAttribute.Namespace = "http://schemas.microsoft.com/xps/2005/06";
        xmlAttributes.XmlRoot = xmlRootAttribute;
        xmlAttributeOverrides.Add(typeof(FixedPage), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(Resources), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(ResourceDictionary), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(Canvas), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(Transform), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(LanvoDex.Exporting.XPS.Schema.MatrixTransform), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(LanvoDex.Exporting.XPS.Schema.Geometry), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(LanvoDex.Exporting.XPS.Schema.PathGeometry), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(PathFigure), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(LanvoDex.Exporting.XPS.Schema.ArcSegment), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(PolyBezierSegment), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(PolyLineSegment), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(PolyQuadraticBezierSegment), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(Brush), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(ImageBrush), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(LinearGradientBrush), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(GradientStop), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(RadialGradientBrush), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(SolidColorBrush), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(VisualBrush), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(Visual), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(Glyphs), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), xmlAttributes);
        // A new XmlAttributes is created here so that the enum types get only an XmlType setting
        // and not the XmlRoot used above.
        xmlAttributes = new XmlAttributes();
        XmlTypeAttribute xmlTypeAttribute = new XmlTypeAttribute();
        xmlTypeAttribute.Namespace = "http://schemas.microsoft.com/xps/2005/06";
        xmlAttributes.XmlType = xmlTypeAttribute;
        xmlAttributeOverrides.Add(typeof(SweepDirection), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(FillRule), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(TileMode), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(ViewUnits), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(ClrIntMode), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(SpreadMethod), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(MappingMode), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(EdgeMode), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(StyleSimulations), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(DashCap), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(LineCap), xmlAttributes);
        xmlAttributeOverrides.Add(typeof(LineJoin), xmlAttributes);
        return xmlAttributeOverrides;
    }
    

    /// <summary>
    /// Disposes the archive first, then drops or clears the loaded data. Only PdfBitmap images are
    /// disposed, and named streams are closed.
    /// </summary>
    public void Dispose()
    {
        this.archive.Dispose();
        this.documentSequence = null;
        if (this.documents != null)
        {
            this.documents.Clear();
        }
        if (this.pages != null)
        {
            this.pages.Clear();
        }
        this.ResourceDictionaries.Clear();
        if (this.trueTypeFonts != null)
        {
            this.trueTypeFonts.Clear();
        }
        if (this.images != null)
        {
            // Bitmaps are collected before the dictionary is cleared and disposed afterwards;
            // other PdfImage values are only removed.
            List<PdfBitmap> list = new List<PdfBitmap>();
            Dictionary<string, PdfImage>.ValueCollection.Enumerator enumerator = this.images.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                PdfImage current = enumerator.Current;
                if (current is PdfBitmap)
                {
                    list.Add((PdfBitmap)current);
                }
            }
            this.images.Clear();
            int num = 0;
            while (num < list.Count)
            {
                list[num].Dispose();
                num++;
            }
            list.Clear();
        }
        // Every stream stored in StreamsByName is closed here, so callers must not keep using
        // those streams after Dispose.
        if (this.streamsByName != null)
        {
            foreach (Stream stream in this.streamsByName.Values)
            {
                stream.Close();
            }
            this.streamsByName.Clear();
        }
        // documentStream is disposed even though it came from an archive entry and the archive has
        // already been disposed above.
        if (this.documentStream != null)
        {
            this.documentStream.Dispose();
        }
    }
}
