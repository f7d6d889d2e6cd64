/*
 * Reads an XPS package from a file path or a readable, seekable stream, then on Load deserializes
 * the fixed-document sequence, the optional document-structure part and every fixed document with
 * XmlSerializer, and records one page locator per PageContent. Load runs LoadXpsDocument,
 * LoadFixedDocuments and LoadResources in that order, each using fields the previous step filled.
 * A logical part may be stored as several numbered pieces, which the GetObject overloads join as
 * text before deserializing. Once a marker string is seen in part text, the useFallback flag
 * switches all later serializers to namespace overrides. Dispose releases the package and clears
 * or disposes every cached resource.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Schema.Mc;
using PdfNamedAction = LanvoDex.Actions.PdfNamedAction;
using PdfBitmap = LanvoDex.Graphics.PdfBitmap;
using PdfImage = LanvoDex.Graphics.PdfImage;
using PdfTrueTypeFont = LanvoDex.Graphics.PdfTrueTypeFont;
using FontStyle = System.Drawing.FontStyle;

internal class DocumentConverter : IDisposable
{
    /// <summary>
    /// Package that every part lookup and stream read goes through; it is loaded in the constructor
    /// and disposed in Dispose.
    /// </summary>
    PackageArchive pkg;
    /// <summary>
    /// Set by LoadXpsDocument; stays null until Load has run.
    /// </summary>
    FixedDocumentSequence fds;
    DocumentStructure documentStructure;
    Stream structureStream;

    /// <summary>
    /// Filled by LoadFixedDocuments in DocumentReference order; FixedDocuments throws while it is
    /// still null.
    /// </summary>
    List<FixedDocument> fd;
    /// <summary>
    /// Pages throws ArgumentOutOfRangeException while this list is null.
    /// </summary>
    List<FixedPage> pageList;
    /// <summary>
    /// Built by LoadResources, one locator per PageContent, in document order and then page order.
    /// </summary>
    List<ResourceLocator> pageReferences;

    /// <summary>
    /// Created lazily by TrueTypeFonts and cleared in Dispose.
    /// </summary>
    Dictionary<string, PdfTrueTypeFont> fonts;
    /// <summary>
    /// Created lazily by Images; in Dispose the PdfBitmap entries are disposed after the dictionary
    /// is cleared.
    /// </summary>
    Dictionary<string, PdfImage> resources;

    /// <summary>
    /// Pattern LoadXpsDocument uses to find the fixed-document-sequence part by name.
    /// </summary>
    Regex rxDocSequence;
    /// <summary>
    /// Taken from the XML declaration of a sequence that had to be joined from pieces; the string
    /// GetObject uses it to choose between UTF-8 and Encoding.Default when joining later pieces.
    /// </summary>
    string encodingName;

    /// <summary>
    /// Only ever set to true, so once any part shows the marker, every serializer made afterwards
    /// uses attribute overrides.
    /// </summary>
    bool useFallback;

    /// <summary>
    /// Created lazily by Streams; every stream in it is closed in Dispose.
    /// </summary>
    Dictionary<string, Stream> streams;
    /// <summary>
    /// Cleared in Dispose; it is created in the constructor, so it is never null.
    /// </summary>
    internal Dictionary<string, ResourceDictionary> resourceDictionaries;

    public bool IsFallbackActive()
    {
        return useFallback;
    }

    /// <summary>
    /// Initializes a new instance of the DocumentConverter class.
    /// </summary>
    /// <param name="filePath">Path to XPS file.</param>
    public DocumentConverter(string filePath)
    {
        // The whole package is read here, but nothing is deserialized until Load is called.
        rxDocSequence = new Regex(PdfNamedAction.DecodeString("", 11));
        encodingName = string.Empty;
        resourceDictionaries = new Dictionary<string, ResourceDictionary>();
        // The exception message is the literal text "filePath", not the path that was passed in.
        if (!File.Exists(filePath))
            throw new FileNotFoundException("filePath");

        pkg = new PackageArchive();
        pkg.LoadFromFile(filePath);
    }

    /// <summary>
    /// Initializes a new instance of the DocumentConverter class.
    /// </summary>
    /// <param name="fileStream">FileStream with XPS content.</param>
    public DocumentConverter(Stream fileStream)
    {
        rxDocSequence = new Regex(PdfNamedAction.DecodeString("", 16));
        encodingName = string.Empty;
        resourceDictionaries = new Dictionary<string, ResourceDictionary>();
        // Seeking is required because later reads rewind part streams to position 0 before each
        // read.
        if (!fileStream.CanRead || !fileStream.CanSeek)
            throw new ArgumentException("fileStream");

        pkg = new PackageArchive();
        pkg.LoadFromStream(fileStream, true);
    }

    /// <summary>
    /// Gets FixedDocumentSequnece object which describes the FixedDocumentSequence in the XPS document.
    /// </summary>
    public FixedDocumentSequence DocumentSequence()
    {
        return fds;
    }

    /// <summary>
    /// Gets FixedDocuments object which describes the FixedDocument pages in the XPS document.
    /// </summary>
    public FixedDocument[] FixedDocuments()
    {
        // Returns a new array each call, so changes to the array do not reach the internal list.
        if (fd == null)
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", 5));

        return fd.ToArray();
    }

    public FixedPage[] Pages()
    {
        if (pageList == null)
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", 7));

        return pageList.ToArray();
    }

    public List<ResourceLocator> PageReferences()
    {
        return pageReferences;
    }

    public Stream GetStructureStream()
    {
        return structureStream;
    }

    /// <summary>
    /// Gets the document structure of the XPS document.
    /// </summary>
    public DocumentStructure DocumentStructure()
    {
        return documentStructure;
    }

    /// <summary>
    /// Gets fonts used in XPS document.
    /// </summary>
    public Dictionary<string, PdfTrueTypeFont> TrueTypeFonts()
    {
        if (fonts == null)
            fonts = new Dictionary<string, PdfTrueTypeFont>();
        return fonts;
    }

    /// <summary>
    /// Gets images used in XPS document.
    /// </summary>
    public Dictionary<string, PdfImage> Images()
    {
        if (resources == null)
            resources = new Dictionary<string, PdfImage>();
        return resources;
    }

    public Dictionary<string, Stream> Streams()
    {
        if (streams == null)
            streams = new Dictionary<string, Stream>();
        return streams;
    }

    /// <summary>
    /// Must be called once before FixedDocuments, PageReferences, DocumentSequence or
    /// DocumentStructure return loaded data.
    /// </summary>
    public void Load()
    {
        LoadXpsDocument();
    }

    /// <summary>
    /// The sequence is loaded first because LoadFixedDocuments walks its DocumentReference entries.
    /// </summary>
    void LoadXpsDocument()
    {
        fds = (FixedDocumentSequence)GetObject(rxDocSequence, typeof(FixedDocumentSequence));

        // The structure part is optional: when no part name matches, GetPartIndex returns -1 and
        // both the object and its stream stay null.
        if (GetPartIndex(PdfNamedAction.DecodeString("", 19)) >= 0)
            documentStructure = (DocumentStructure)GetObject(PdfNamedAction.DecodeString("", 19), typeof(DocumentStructure));

        if (GetPartIndex(PdfNamedAction.DecodeString("", 19)) >= 0)
        {
            // The stream is rewound so a caller of GetStructureStream starts reading at the first
            // byte.
            structureStream = OpenPartStream(PdfNamedAction.DecodeString("", 19));
            if (structureStream != null)
                structureStream.Position = 0;
        }

        LoadFixedDocuments();
    }

    void LoadFixedDocuments()
    {
        fd = new List<FixedDocument>();

        // Assumes the sequence has a DocumentReference array; an empty array yields an empty fd
        // list and no page locators.
        for (int i = 0; i < fds.DocumentReference.Length; i++)
        {
            DocumentReference dr = fds.DocumentReference[i];
            // Leading slashes are removed because package part names are looked up without them.
            FixedDocument fixedDoc = (FixedDocument)GetObject(GetNoSlashFileName(dr.Source), typeof(FixedDocument));
            string source = dr.Source;
            // The root keeps everything before the last slash, e.g. "/Documents/1/FixedDoc.fdoc"
            // gives "/Documents/1"; a source such as "/Doc.fdoc" has its only slash at index 0, so
            // the test below fails and the full source is kept as the root.
            int pathSeparatorIndex = source.LastIndexOf('/');

            if (pathSeparatorIndex > 0)
            {
                source = source.Substring(0, pathSeparatorIndex);
            }
            fixedDoc.DocumentReferenceRoot = source;

            fd.Add(fixedDoc);
        }

        LoadResources();
    }

    public Stream GetPartStream(string partName)
    {
        return OpenPartStream(partName);
    }

    /// <summary>
    /// Only builds locators that hold the page name, type and document root; the pages themselves
    /// are not deserialized here.
    /// </summary>
    void LoadResources()
    {
        pageReferences = new List<ResourceLocator>();
        foreach (FixedDocument doc in fd)
        {
            PageContent[] pcs = doc.PageContent;
            for (int i = 0; i < pcs.Length; i++)
            {
                PageContent p = pcs[i];
                pageReferences.Add(new ResourceLocator(GetNoSlashFileName(p.Source), typeof(FixedPage), doc.DocumentReferenceRoot));
            }
        }
    }

    /// <summary>
    /// The override set depends on the type name and is used only after the marker has been seen in
    /// some earlier part.
    /// </summary>
    XmlSerializer CreateSerializer(Type type)
    {
        if (useFallback)
            return new XmlSerializer(type, GetAttributeOverrides(type.Name));
        return new XmlSerializer(type);
    }

    /// <summary>
    /// First tries a single part whose name matches the pattern. If none exists it looks for the
    /// part stored as numbered pieces, joins their text, trims it and deserializes the result. A
    /// FixedDocumentSequence can also be found through the package relationships part.
    /// </summary>
    object GetObject(Regex pattern, Type type)
    {
        int partIndex = pkg.IndexOf(pattern);
        object obj = null;

        if (partIndex >= 0)
        {
            using (ArchivePart part = pkg.GetParts()[partIndex])
            {
                // The part stream is rewound because it may already have been read; the text is
                // read once to look for the marker and then rewound again for the serializer.
                part.GetStream().Position = 0;
                StreamReader sr = new StreamReader(part.GetStream());
                string content = sr.ReadToEnd();
                // IndexOf greater than 0 means the marker is ignored when it sits at the very
                // start of the text.
                if (content.IndexOf(PdfNamedAction.DecodeString("", 2)) > 0)
                    useFallback = true;

                part.GetStream().Position = 0;
                using (TextReader reader = new StreamReader(part.GetStream()))
                {
                    obj = CreateSerializer(type).Deserialize(reader);
                }
                sr.Dispose();
            }
            return obj;
        }

        // Rebuilds the pattern by removing the piece suffix wherever it occurs and appending it
        // once at the end, so the new pattern matches the piece names.
        pattern = new Regex(pattern.ToString().Replace(PdfNamedAction.DecodeString("", 2), "") + PdfNamedAction.DecodeString("", 2));
        partIndex = pkg.IndexOf(pattern);
        // Only the sequence gets the second lookup through the relationships part; any other type
        // throws ArgumentException when no piece is found.
        if (partIndex == -1 && type == typeof(FixedDocumentSequence))
            partIndex = GetStartPartIndex(PdfNamedAction.DecodeString("", 2));
        if (partIndex == -1)
            throw new ArgumentException(PdfNamedAction.DecodeString("", 2) + pattern.ToString());

        string strTemp = string.Empty;
        // Pieces are taken in package order: each search starts one index after the previous hit
        // and stops when GetPartIndex returns -1.
        while (partIndex != -1)
        {
            using (ArchivePart part = pkg.GetParts()[partIndex])
            {
                if (part.GetStream() != null)
                {
                    part.GetStream().Position = 0;
                    StreamReader sr = new StreamReader(part.GetStream());
                    strTemp += sr.ReadToEnd();
                    sr.Dispose();
                    // After each piece is appended, the joined text keeps only the characters up
                    // to and including its last '>', e.g. "<a></a>\0\0" becomes "<a></a>"; text
                    // containing no '>' becomes empty.
                    int index = strTemp.LastIndexOf('>') + 1;
                    if (index < strTemp.Length)
                        strTemp = strTemp.Substring(0, index);
                }
            }
            partIndex = GetPartIndex(pattern, partIndex + 1);
        }

        // The joined text is turned back into bytes with Encoding.Default so the serializer reads
        // it from a MemoryStream.
        byte[] bytes = Encoding.Default.GetBytes(strTemp);
        if (strTemp.IndexOf(PdfNamedAction.DecodeString("", 2)) > 0)
            useFallback = true;

        using (MemoryStream mStream = new MemoryStream(bytes))
        {
            obj = CreateSerializer(type).Deserialize(mStream);
            if (type == typeof(FixedDocumentSequence))
            {
                // Only the sequence records its declared encoding; an empty result leaves
                // encodingName unchanged.
                string encoding = ReadXmlAttristen(strTemp, PdfNamedAction.DecodeString("", 2));
                if (!string.IsNullOrEmpty(encoding))
                    encodingName = encoding;
            }
        }
        return obj;
    }

    /// <summary>
    /// Looks up a part by file name. Ordinary parts are deserialized directly, or unwrapped first
    /// when they begin with a markup-compatibility prefix. Parts stored as pieces are joined as
    /// text and decoded according to encodingName.
    /// </summary>
    internal object GetObject(string strFileName, Type type)
    {
        object obj = null;
        // Everything up to three characters past the last occurrence of the decoded string is
        // dropped from the name before the lookup.
        int partIndex = strFileName.LastIndexOf(PdfNamedAction.DecodeString("", 17));
        if (partIndex != -1)
        {
            partIndex += 3;
            strFileName = strFileName.Substring(partIndex);
        }

        partIndex = GetPartIndex(strFileName);
        if (partIndex == -1)
            throw new ArgumentException(PdfNamedAction.DecodeString("", 17) + strFileName);

        using (ArchivePart part = pkg.GetParts()[partIndex])
        {
            // Parts whose extension equals the decoded string, or whose stream is null, go to the
            // piece-joining path below.
            if (System.IO.Path.GetExtension(part.GetName()) != PdfNamedAction.DecodeString("", 17) && part.GetStream() != null)
            {
                // The part stream must be a MemoryStream; for any other stream type the as-cast
                // gives null and ToArray throws.
                byte[] bytes = (part.GetStream() as MemoryStream).ToArray();
                StreamReader sr = new StreamReader(new MemoryStream(bytes));
                string str = sr.ReadToEnd();
                sr.Dispose();

                // A part that starts with this prefix is first unwrapped through GetObject(byte[],
                // Type); if no matching child is found, it falls through to plain deserialization
                // of the whole part.
                if (str.StartsWith(PdfNamedAction.DecodeString("", 17)))
                {
                    obj = GetObject(bytes, type);
                    if (obj != null)
                        return obj;
                }

                // The stream is rewound because ToArray does not move its position, and the
                // serializer must read from the start.
                part.GetStream().Position = 0;
                using (TextReader reader = new StreamReader(part.GetStream()))
                {
                    obj = CreateSerializer(type).Deserialize(reader);
                }
                return obj;
            }

            string strTemp = string.Empty;
            while (partIndex != -1)
            {
                using (ArchivePart piece = pkg.GetPart(partIndex))
                {
                    // Pieces with a null stream or zero length add nothing but still advance the
                    // search.
                    if (piece.GetStream() != null && piece.GetLength() != 0)
                    {
                        piece.GetStream().Position = 0;
                        StreamReader sr = new StreamReader(piece.GetStream());
                        strTemp += sr.ReadToEnd();
                        sr.Dispose();
                    }

                    // Unlike the regex overload, trailing text after the last '>' is trimmed only
                    // once, after the final piece has been appended.
                    partIndex = GetPartIndex(strFileName, partIndex + 1);
                    if (partIndex == -1)
                    {
                        int index = strTemp.LastIndexOf('>') + 1;
                        if (index < strTemp.Length)
                            strTemp = strTemp.Substring(0, index);
                    }
                }
            }

            byte[] data;
            // An empty encodingName, or one equal to the decoded name, selects code page 65001
            // (UTF-8); any other declared encoding uses Encoding.Default.
            if (string.IsNullOrEmpty(encodingName) || encodingName.ToLower() == PdfNamedAction.DecodeString("", 17))
                data = Encoding.GetEncoding(65001).GetBytes(strTemp);
            else
                data = Encoding.Default.GetBytes(strTemp);

            using (MemoryStream mStream = new MemoryStream(data))
            {
                obj = CreateSerializer(type).Deserialize(mStream);
            }
            return obj;
        }
    }

    /// <summary>
    /// Parses the entire string as XML, so malformed text makes LoadXml throw. It returns the
    /// version or encoding from a leading XML declaration, and "" when there is no declaration or
    /// the attribute name is neither of those.
    /// </summary>
    string ReadXmlAttristen(string xmlString, string xmlAttriste)
    {
        XmlDocument doc = new XmlDocument();
        // With a null resolver, no external resources such as DTDs are fetched while loading.
        doc.XmlResolver = null;

        doc.LoadXml(xmlString);
        string value = "";

        if (doc.FirstChild is XmlDeclaration)
        {
            XmlDeclaration xmlDec = doc.FirstChild as XmlDeclaration;

            switch (xmlAttriste)
            {
                case "version":
                    value = xmlDec.Version;
                    break;

                case "encoding":
                    value = xmlDec.Encoding;
                    break;

            }
        }

        return value;
    }

    /// <summary>
    /// Throws ArgumentException when no part matches, and otherwise returns the part's stream as
    /// the package holds it.
    /// </summary>
    Stream OpenPartStream(string partName)
    {
        int partIndex = GetPartIndex(partName);
        if (partIndex < 0)
        {
            throw new ArgumentException("partName doesn't exist: " + partName);
        }

        return pkg.GetParts()[partIndex].GetStream();
    }

    string GetNoSlashFileName(string strFileName)
    {
        // Removes every leading slash, e.g. "//Fonts/a.ttf" becomes "Fonts/a.ttf".
        return strFileName.TrimStart(new char[] { '/' });
    }

    public int GetPartIndex(string pName)
    {
        return GetPartIndex(pName, 0);
    }

    /// <summary>
    /// An exact name match from pkg.IndexOf wins and is returned whatever startIndex is. Otherwise
    /// the search returns the first part at or after startIndex whose name contains pName, compared
    /// without regard to case, with leading slashes removed, e.g. "pages/1.fpage" matches
    /// "Documents/1/Pages/1.fpage". Null or empty names return -1.
    /// </summary>
    internal int GetPartIndex(string pName, int startIndex)
    {
        if (string.IsNullOrEmpty(pName))
            return -1;

        int partIndex = pkg.IndexOf(pName);
        if (partIndex != -1)
            return partIndex;

        pName = GetNoSlashFileName(pName);
        for (int i = startIndex; i < pkg.GetParts().Count; i++)
        {
            string name = pkg.GetParts()[i].GetName();
            if (name != null && name.IndexOf(pName, StringComparison.OrdinalIgnoreCase) >= 0)
                return i;
        }
        return partIndex;
    }

    /// <summary>
    /// Returns the first part at or after startIndex whose name matches the pattern, or -1; parts
    /// with a null name are skipped.
    /// </summary>
    internal int GetPartIndex(Regex pattern, int startIndex)
    {
        if (pattern == null)
            return -1;

        for (int i = startIndex; i < pkg.GetParts().Count; i++)
        {
            string name = pkg.GetParts()[i].GetName();
            if (name != null && pattern.IsMatch(name))
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Strips repeated three-character prefixes from the name, then copies the part into a new
    /// MemoryStream. When the extension equals the decoded string, the file name is read as a GUID
    /// and the first 32 bytes are restored with its key.
    /// </summary>
    public Stream DecryptResources(string partName)
    {
        MemoryStream mStream = new MemoryStream();
        while (partName.StartsWith(PdfNamedAction.DecodeString("", 9)))
        {
            partName = partName.Substring(3);
        }

        int partIndex = GetPartIndex(partName);
        // The extension is the second dot-separated segment of the name; a name without a dot
        // makes index 1 out of range and throws.
        string extension = partName.Split(new char[] { '.' })[1];
        if (extension.ToLower() == PdfNamedAction.DecodeString("", 9))
        {
            int slashLastIndex = partName.LastIndexOf('/') + 1;
            int lenStr = partName.LastIndexOf('.') - slashLastIndex;
            // The GUID is the text between the last slash and the last dot, e.g.
            // "Fonts/01234567-89AB-CDEF-0123-456789ABCDEF.x" gives
            // "01234567-89AB-CDEF-0123-456789ABCDEF".
            string strGuid = partName.Substring(slashLastIndex, lenStr);
            Guid guid = new Guid(strGuid);
            // Format "N" gives the 32 hex digits with no hyphens, here
            // "0123456789abcdef0123456789abcdef", which CopyStreamToStream reads in pairs.
            strGuid = guid.ToString("N");
            Stream stream = pkg.GetParts()[partIndex].GetStream();
            stream.Position = 0;
            CopyStreamToStream(stream, mStream, strGuid);
            // The returned stream is left positioned after the last byte written, so a reader must
            // rewind it first.
            return mStream;
        }

        Stream source = pkg.GetParts()[partIndex].GetStream();
        source.Position = 0;
        // The whole part is copied with one Read into a buffer sized from the stream length, and
        // the copy starts at position 0.
        int length = (int)source.Length;
        byte[] buffer = new byte[length];
        source.Read(buffer, 0, length);
        return new MemoryStream(buffer);
    }

    /// <summary>
    /// Treats the file name as a GUID, restores the font bytes the same way DecryptResources does,
    /// parses them with TrueTypeFont and maps its bold and italic flags to a FontStyle. A font with
    /// neither flag stays Regular.
    /// </summary>
    public FontStyle GetFontStyleFromFile(string filename)
    {
        FontStyle style = FontStyle.Regular;
        using (MemoryStream mStream = new MemoryStream())
        {
            int partIndex = GetPartIndex(filename);
            string strGuid;
            int slashLastIndex = filename.LastIndexOf('/') + 1;
            int lenStr = filename.LastIndexOf('.') - slashLastIndex;
            strGuid = filename.Substring(slashLastIndex, lenStr);
            Guid guid = new Guid(strGuid);
            strGuid = guid.ToString("N");
            Stream stream1 = pkg.GetParts()[partIndex].GetStream();
            stream1.Position = 0x00;
            CopyStreamToStream(stream1, mStream, strGuid);
            BinaryReader br = new BinaryReader(mStream);
            TrueTypeFont reader = new TrueTypeFont(br);

            if (reader.FontMetrics.IsBold() && reader.FontMetrics.IsItalic())
                style = FontStyle.Bold | FontStyle.Italic;
            else if (reader.FontMetrics.IsBold())
                style = FontStyle.Bold;
            else if (reader.FontMetrics.IsItalic())
                style = FontStyle.Italic;
        }
        return style;
    }

    /// <summary>
    /// Builds a 16-byte key from the 32 hex digits, two digits per byte, e.g. "01" gives 0x01 for
    /// key[0]. It XORs the first 32 source bytes with that key, then copies the rest unchanged.
    /// </summary>
    void CopyStreamToStream(Stream source, Stream desc, string strGuid)
    {
        byte[] key = new byte[16];
        for (int i = 0; i < 16; i++)
        {
            key[i] = Convert.ToByte(strGuid.Substring(i * 2, 2), 16);
        }
        byte[] buf = new byte[32];
        source.Read(buf, 0, 32);

        for (int i = 0; i < 32; i++)
        {
            // The key is applied in reverse order: i=0 uses key[15], i=15 uses key[0], and i=16
            // wraps back to key[15], up to i=31, which uses key[0].
            int keyIndex = 15 - i % key.Length;
            buf[i] ^= key[keyIndex];
        }

        const int bufSize = 4 * 1024;
        desc.Write(buf, 0, 32);
        buf = new byte[bufSize];
        int count;
        // The remaining bytes are copied in 4 KB chunks until Read returns 0; the destination is
        // not rewound afterwards.
        while ((count = source.Read(buf, 0, bufSize)) > 0)
        {
            desc.Write(buf, 0, count);
        }
    }

    /// <summary>
    /// Returns the part's own stream, rewound, when its name lacks the piece marker. Otherwise it
    /// joins the text of all matching pieces and returns the result as a new MemoryStream encoded
    /// with Encoding.Default. A missing part throws a plain Exception.
    /// </summary>
    public Stream GetFontStream(string source)
    {
        int partIndex = GetPartIndex(source);
        if (partIndex == -1)
            throw new Exception(PdfNamedAction.DecodeString("", 17));

        if (pkg.GetParts()[partIndex].GetName().IndexOf(PdfNamedAction.DecodeString("", 17)) < 0)
        {
            Stream stream = pkg.GetParts()[partIndex].GetStream();
            stream.Position = 0;
            return stream;
        }

        string strTemp = string.Empty;
        while (partIndex != -1)
        {
            ArchivePart part = pkg.GetParts()[partIndex];
            part.GetStream().Position = 0;
            StreamReader sr = new StreamReader(part.GetStream());
            strTemp += sr.ReadToEnd();
            // As in the regex GetObject, anything after the last '>' is dropped after each piece
            // is appended.
            int index = strTemp.LastIndexOf('>') + 1;
            if (index < strTemp.Length)
                strTemp = strTemp.Substring(0, index);
            partIndex = GetPartIndex(source, partIndex + 1);
        }

        return new MemoryStream(Encoding.Default.GetBytes(strTemp));
    }

    /// <summary>
    /// Picks an override set by type name, and the first matching branch wins. A name that matches
    /// no branch gets an empty XmlAttributeOverrides, which leaves the serializer with the
    /// attributes declared on the classes.
    /// </summary>
    internal XmlAttributeOverrides GetAttributeOverrides(string typeName)
    {
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        if (typeName == PdfNamedAction.DecodeString("", 9))
            overrides = GetSequenceOverrides();
        else if (typeName == PdfNamedAction.DecodeString("", 9))
            overrides = GetStructureOverrides();
        else if (typeName == PdfNamedAction.DecodeString("", 9))
            overrides = GetDocumentOverrides();
        else if (typeName == PdfNamedAction.DecodeString("", 9))
            overrides = GetPageOverrides();
        else if (typeName == PdfNamedAction.DecodeString("", 9))
            overrides = GetResourceOverrides();
        return overrides;
    }

    /// <summary>
    /// One XmlAttributes instance, holding only a root namespace, is registered for both the
    /// sequence and its reference type.
    /// </summary>
    XmlAttributeOverrides GetSequenceOverrides()
    {
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = PdfNamedAction.DecodeString("", 14);
        attributes.XmlRoot = root;
        overrides.Add(typeof(FixedDocumentSequence), attributes);
        overrides.Add(typeof(DocumentReference), attributes);
        return overrides;
    }

    /// <summary>
    /// Gives the structure root and its outline and story types one shared root namespace.
    /// </summary>
    XmlAttributeOverrides GetStructureOverrides()
    {
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = PdfNamedAction.DecodeString("", 11);
        attributes.XmlRoot = root;
        overrides.Add(typeof(DocumentStructure), attributes);
        overrides.Add(typeof(Outline), attributes);
        overrides.Add(typeof(DocumentOutline), attributes);
        overrides.Add(typeof(OutlineEntry), attributes);
        overrides.Add(typeof(Story), attributes);
        overrides.Add(typeof(StoryFragmentReference), attributes);
        return overrides;
    }

    /// <summary>
    /// Gives the fixed document and its page-content and link-target types one shared root
    /// namespace.
    /// </summary>
    XmlAttributeOverrides GetDocumentOverrides()
    {
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = PdfNamedAction.DecodeString("", 3);
        attributes.XmlRoot = root;
        overrides.Add(typeof(FixedDocument), attributes);
        overrides.Add(typeof(PageContent), attributes);
        overrides.Add(typeof(LinkTarget), attributes);
        return overrides;
    }

    /// <summary>
    /// Element classes get a root namespace, and the enum types listed after them get a type
    /// namespace. Both use the same decoded namespace string.
    /// </summary>
    XmlAttributeOverrides GetPageOverrides()
    {
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = PdfNamedAction.DecodeString("", 13);
        attributes.XmlRoot = root;
        overrides.Add(typeof(FixedPage), attributes);
        overrides.Add(typeof(Resources), attributes);
        overrides.Add(typeof(ResourceDictionary), attributes);
        overrides.Add(typeof(Canvas), attributes);
        overrides.Add(typeof(Transform), attributes);
        overrides.Add(typeof(MatrixTransform), attributes);
        overrides.Add(typeof(Geometry), attributes);
        overrides.Add(typeof(PathGeometry), attributes);
        overrides.Add(typeof(PathFigure), attributes);
        overrides.Add(typeof(ArcSegment), attributes);
        overrides.Add(typeof(PolyBezierSegment), attributes);
        overrides.Add(typeof(PolyLineSegment), attributes);
        overrides.Add(typeof(PolyQuadraticBezierSegment), attributes);
        overrides.Add(typeof(Brush), attributes);
        overrides.Add(typeof(ImageBrush), attributes);
        overrides.Add(typeof(LinearGradientBrush), attributes);
        overrides.Add(typeof(GradientStop), attributes);
        overrides.Add(typeof(RadialGradientBrush), attributes);
        overrides.Add(typeof(SolidColorBrush), attributes);
        overrides.Add(typeof(VisualBrush), attributes);
        overrides.Add(typeof(Visual), attributes);
        overrides.Add(typeof(Glyphs), attributes);
        overrides.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), attributes);

        // A new XmlAttributes object is used so the enum types receive only the XmlType setting,
        // separate from the XmlRoot setting given to the classes above.
        attributes = new XmlAttributes();
        XmlTypeAttribute typeAttribute = new XmlTypeAttribute();
        typeAttribute.Namespace = PdfNamedAction.DecodeString("", 13);
        attributes.XmlType = typeAttribute;
        overrides.Add(typeof(SweepDirection), attributes);
        overrides.Add(typeof(FillRule), attributes);
        overrides.Add(typeof(TileMode), attributes);
        overrides.Add(typeof(ViewUnits), attributes);
        overrides.Add(typeof(ClrIntMode), attributes);
        overrides.Add(typeof(SpreadMethod), attributes);
        overrides.Add(typeof(MappingMode), attributes);
        overrides.Add(typeof(EdgeMode), attributes);
        overrides.Add(typeof(StyleSimulations), attributes);
        overrides.Add(typeof(DashCap), attributes);
        overrides.Add(typeof(LineCap), attributes);
        overrides.Add(typeof(LineJoin), attributes);
        return overrides;
    }

    /// <summary>
    /// Besides root namespaces for the resource element classes, the second group places one
    /// member, named by the decoded string, into a namespace as an XML attribute on each listed
    /// type.
    /// </summary>
    XmlAttributeOverrides GetResourceOverrides()
    {
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = PdfNamedAction.DecodeString("", 17);
        attributes.XmlRoot = root;
        overrides.Add(typeof(ResourceDictionary), attributes);
        overrides.Add(typeof(Canvas), attributes);
        overrides.Add(typeof(Glyphs), attributes);
        overrides.Add(typeof(ImageBrush), attributes);
        overrides.Add(typeof(LinearGradientBrush), attributes);
        overrides.Add(typeof(MatrixTransform), attributes);
        overrides.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), attributes);
        overrides.Add(typeof(PathGeometry), attributes);
        overrides.Add(typeof(RadialGradientBrush), attributes);
        overrides.Add(typeof(SolidColorBrush), attributes);
        overrides.Add(typeof(VisualBrush), attributes);

        attributes = new XmlAttributes();
        XmlAttributeAttribute attribute = new XmlAttributeAttribute();
        attribute.Namespace = PdfNamedAction.DecodeString("", 17);
        attributes.XmlAttribute = attribute;
        // The three-argument Add overrides that single named member rather than the whole type.
        overrides.Add(typeof(PathGeometry), PdfNamedAction.DecodeString("", 17), attributes);
        overrides.Add(typeof(Canvas), PdfNamedAction.DecodeString("", 17), attributes);
        overrides.Add(typeof(Glyphs), PdfNamedAction.DecodeString("", 17), attributes);
        overrides.Add(typeof(ImageBrush), PdfNamedAction.DecodeString("", 17), attributes);
        overrides.Add(typeof(LinearGradientBrush), PdfNamedAction.DecodeString("", 17), attributes);
        overrides.Add(typeof(MatrixTransform), PdfNamedAction.DecodeString("", 17), attributes);
        overrides.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), PdfNamedAction.DecodeString("", 17), attributes);
        overrides.Add(typeof(RadialGradientBrush), PdfNamedAction.DecodeString("", 17), attributes);
        overrides.Add(typeof(SolidColorBrush), PdfNamedAction.DecodeString("", 17), attributes);
        overrides.Add(typeof(VisualBrush), PdfNamedAction.DecodeString("", 17), attributes);
        return overrides;
    }

    /// <summary>
    /// Deserializes the relationships part named relsName and returns the exact package index of
    /// its relationship target, with the leading slash removed. It returns -1 when the
    /// relationships part, its stream, the relationship or the target part is missing.
    /// </summary>
    int GetStartPartIndex(string relsName)
    {
        int startIndex = -1;
        int relsIndex = pkg.IndexOf(relsName);
        if (relsIndex == -1)
            return startIndex;

        using (ArchivePart part = pkg.GetParts()[relsIndex])
        {
            if (part.GetStream() != null)
            {
                part.GetStream().Position = 0;
                Relationship relationship = null;
                using (TextReader reader = new StreamReader(part.GetStream()))
                {
                    // A plain serializer is used here, so the fallback overrides never apply to
                    // the relationships part.
                    XmlSerializer sl = new XmlSerializer(typeof(Relationships));
                    relationship = (sl.Deserialize(reader) as Relationships).Relationship;
                }

                if (relationship != null)
                {
                    string target = relationship.Target.TrimStart(new char[] { '/' });
                    startIndex = pkg.IndexOf(target);
                }
            }
        }
        return startIndex;
    }

    /// <summary>
    /// Reads the bytes as a markup-compatibility AlternateContent and scans its items in order.
    /// Only a Choice requiring "v1.4" is searched, while a Fallback is always searched; the first
    /// child whose runtime type is exactly the requested type is returned, and subclasses do not
    /// match. It returns null when nothing matches. Deserialization errors are not caught; the
    /// finally block only disposes the stream.
    /// </summary>
    object GetObject(byte[] bytes, Type type)
    {
        AlternateContent am = null;
        object obj1 = null;
        bool isGo = false;
        MemoryStream mStream = new MemoryStream(bytes);
        try
        {
            XmlSerializer sl = new XmlSerializer(typeof(AlternateContent));
            am = sl.Deserialize(mStream) as AlternateContent;
            if (am != null)
            {
                foreach (object obj2 in am.Items)
                {
                    // Once a match is found, isGo ends the outer loop too, so a later Fallback
                    // cannot replace an earlier Choice.
                    if (isGo)
                        break;

                    if (obj2 is Choice)
                    {
                        Choice cho = obj2 as Choice;
                        if (cho.Requires == "v1.4")
                        {
                            foreach (object returnobj in cho.Items)
                            {
                                if (returnobj.GetType() == type)
                                {
                                    obj1 = returnobj;
                                    isGo = true;
                                    break;
                                }
                            }
                        }
                    }
                    else if (obj2 is Fallback)
                    {
                        Fallback fal = obj2 as Fallback;
                        foreach (object returnobj in fal.Items)
                        {
                            if (returnobj.GetType() == type)
                            {
                                obj1 = returnobj;
                                isGo = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            mStream.Dispose();
        }
        return obj1;
    }

    /// <summary>
    /// Releases all resources used by this converter.
    /// </summary>
    public void Dispose()
    {
        // The package is disposed first; the fields below are only cleared or disposed when they
        // were ever created.
        pkg.Dispose();

        fds = null;

        if (fd != null)
            fd.Clear();

        if (pageList != null)
            pageList.Clear();

        resourceDictionaries.Clear();

        if (fonts != null)
            fonts.Clear();

        if (this.resources != null)
        {
            // Only PdfBitmap entries are disposed; other PdfImage kinds are just dropped from the
            // dictionary when it is cleared.
            List<PdfBitmap> bitmaps = new List<PdfBitmap>();
            foreach (PdfImage image in this.resources.Values)
            {
                if (image is PdfBitmap)
                    bitmaps.Add((PdfBitmap)image);
            }
            this.resources.Clear();

            for (int i = 0; i < bitmaps.Count; i++)
                bitmaps[i].Dispose();
        }

        if (streams != null)
        {
            // Every cached stream is closed before the dictionary is emptied, so no stream stays
            // open after Dispose.
            foreach (Stream stream in streams.Values)
                stream.Close();
            streams.Clear();
        }

        if (structureStream != null)
            structureStream.Dispose();
    }
}
