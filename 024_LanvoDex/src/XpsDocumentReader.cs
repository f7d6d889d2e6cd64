/*
 * Reads an XPS or OpenXPS package held in a zip archive and turns its XML parts into schema
 * objects. Load deserializes the fixed document sequence first, then the optional structure and
 * core-properties parts, then every referenced FixedDocument, and finally records one
 * ResourceLocator per page. Parts are found by exact name, by case-insensitive substring or by
 * regex, and a part stored as several matching entries is rebuilt by joining their text. Once the
 * OpenXPS namespace URI is seen, m_isNameSpaceSet stays true and all later reads use
 * XmlAttributeOverrides; the encoding found in the sequence part's XML declaration later decides
 * how joined parts are re-encoded. Embedded odttf fonts are restored by XORing their first 32
 * bytes with a key taken from the GUID in the file name, and Load must run before the document
 * accessors are used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Schema.Mc;

/// <summary>
/// Every lookup returns an index into m_xpsPak.Entries, so an index from one find method is only
/// meaningful against this same archive instance.
/// </summary>
internal class XpsDocumentReader : IDisposable
{
    /// <summary>
    /// Created by either constructor and kept for the reader's lifetime; every part lookup scans
    /// its Entries, and Dispose disposes it.
    /// </summary>
    private ZipArchive2 m_xpsPak;
    /// <summary>
    /// Set by Open from the first pattern match; FixedDocRelDocumentStructure walks its
    /// DocumentReference items, so it must be read before the documents are.
    /// </summary>
    private FixedDocumentSequence m_documentSequence;
    private DocumentStructure m_documentstructure;
    /// <summary>
    /// Holds the package entry's own stream returned by GetStreamForImpl rather than a copy; Open
    /// rewinds it to 0 and Dispose disposes it.
    /// </summary>
    private Stream m_CoreProperties;
    /// <summary>
    /// Null until Load runs; FixedDocumentArray throws ArgumentOutOfRangeException while it is
    /// null.
    /// </summary>
    private List<FixedDocument> m_fdocs;
    private List<FixedPage> m_fixedPages;
    /// <summary>
    /// Null until Load runs; PageSources hands out this same list.
    /// </summary>
    private List<ResourceLocator> m_fixedPagesEx;
    private Dictionary<string, LanvoDex.Graphics.PdfTrueTypeFont> m_fonts;
    private Dictionary<string, LanvoDex.Graphics.PdfImage> m_images;
    /// <summary>
    /// Passed to FindImplForStream to locate the sequence part, which also derives a second pattern
    /// from it for split parts.
    /// </summary>
    private Regex m_FixedDocPattern = new Regex("");
    /// <summary>
    /// Receives the value ReadXmlDeclaration returns for the sequence part; DeserializePart checks
    /// it to pick UTF-8 or Encoding.Default when re-encoding joined pieces.
    /// </summary>
    private string m_NameSpace = string.Empty;
    /// <summary>
    /// Becomes true the first time the OpenXPS namespace URI appears in read text and is never
    /// reset, so every later deserialization in this reader uses attribute overrides.
    /// </summary>
    private bool m_isNameSpaceSet;
    /// <summary>
    /// Created lazily by ResourceStreams; Dispose closes every stream it holds before clearing it.
    /// </summary>
    private Dictionary<string, Stream> m_fontEmbedDic;
    /// <summary>
    /// Cleared in Dispose together with the other caches.
    /// </summary>
    internal Dictionary<string, ResourceDictionary> resourceDictionaries = new Dictionary<string, ResourceDictionary>();

    /// <summary>
    /// Opens the package stored in the given file.
    /// </summary>
    /// <param name="fileName">The path of the package file.</param>
    public XpsDocumentReader(string fileName)
    {
        // A missing path fails with FileNotFoundException before any archive object is created.
        if (!File.Exists(fileName))
            throw new FileNotFoundException("");
        m_xpsPak = new ZipArchive2();
        m_xpsPak.ReadArchiveFile(fileName);
    }

    /// <summary>
    /// Opens the package held by the given stream.
    /// </summary>
    /// <param name="xpsStream">The stream of the package.</param>
    public XpsDocumentReader(Stream xpsStream)
    {
        if (!xpsStream.CanRead && !xpsStream.CanSeek)
            throw new ArgumentException("");
        m_xpsPak = new ZipArchive2();
        m_xpsPak.LoadArchive(xpsStream, true);
    }

    #region Properties

    /// <summary>
    /// Mirrors m_isNameSpaceSet: true once any part read so far contained the OpenXPS namespace and
    /// the override-based serializers were used.
    /// </summary>
    public bool FallbackUsed
    {
        get { return m_isNameSpaceSet; }
    }

    /// <summary>
    /// Gets the document sequence.
    /// </summary>
    /// <value>The document sequence.</value>
    public FixedDocumentSequence DocumentSequence
    {
        get { return m_documentSequence; }
    }

    /// <summary>
    /// Gets the array of documents.
    /// </summary>
    /// <value>The array of documents.</value>
    public FixedDocument[] FixedDocumentArray
    {
        get
        {
            // ToArray hands out a copy, so callers cannot add or remove documents in the reader's
            // own list.
            if (null == m_fdocs)
                throw new ArgumentOutOfRangeException("m_fdocs");
            return m_fdocs.ToArray();
        }
    }

    /// <summary>
    /// Gets the array of fixed pages.
    /// </summary>
    /// <value>
    /// The array of  fixed pages.
    /// </value>
    public FixedPage[] FixedPageArray
    {
        get
        {
            // Throws whenever the page list has not been created; ToArray returns a copy when it
            // has.
            if (null == m_fixedPages)
                throw new ArgumentOutOfRangeException("m_fixedPages");
            return m_fixedPages.ToArray();
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy, so changes made by a caller are seen by the
    /// reader; null before Load.
    /// </summary>
    public List<ResourceLocator> PageSources
    {
        get
        {
            return m_fixedPagesEx;
        }
    }

    /// <summary>
    /// Null when the package has no core-properties part; otherwise it is the entry's own stream,
    /// shared with the archive.
    /// </summary>
    public Stream PartStream
    {
        get { return m_CoreProperties; }
    }

    /// <summary>
    /// Gets the document structure.
    /// </summary>
    /// <value>The document structure.</value>
    public DocumentStructure DocumentStructure
    {
        get { return m_documentstructure; }
    }

    /// <summary>
    /// Gets the fonts in the xps document.
    /// </summary>
    /// <value>The fonts.</value>
    public Dictionary<string, LanvoDex.Graphics.PdfTrueTypeFont> Fonts
    {
        get
        {
            // Created on first access; callers fill the dictionary, and Dispose clears it.
            if (m_fonts == null)
                m_fonts = new Dictionary<string, LanvoDex.Graphics.PdfTrueTypeFont>();
            return m_fonts;
        }
    }

    /// <summary>
    /// Gets the images in the xps document.
    /// </summary>
    /// <value>The images.</value>
    public Dictionary<string, LanvoDex.Graphics.PdfImage> Images
    {
        get
        {
            // Created on first access; Dispose disposes every PdfBitmap stored here.
            if (m_images == null)
                m_images = new Dictionary<string, LanvoDex.Graphics.PdfImage>();
            return m_images;
        }
    }

    /// <summary>
    /// Gets the stream collection.
    /// </summary>
    /// <value>The stream collection.</value>
    public Dictionary<string, Stream> ResourceStreams
    {
        get
        {
            // Created on first access; streams put here are closed by Dispose.
            if (m_fontEmbedDic == null)
                m_fontEmbedDic = new Dictionary<string, Stream>();
            return m_fontEmbedDic;
        }
    }

    #endregion Properties


    #region Internal methods

    /// <summary>
    /// Reads the document sequence, the documents and the pages.
    /// </summary>
    public void Load()
    {
        // Calling Load again re-reads the package and replaces the document and page lists.
        Open();
    }

    /// <summary>
    /// Order matters: the sequence read sets the namespace flag and m_NameSpace, which shape every
    /// DeserializePart call made afterwards.
    /// </summary>
    private void Open()
    {
        //Parse through the Fixed document sequence part.
        m_documentSequence = (FixedDocumentSequence)FindImplForStream(m_FixedDocPattern, typeof(FixedDocumentSequence));

        // The structure part is only deserialized when a matching entry exists, so
        // DocumentStructure stays null otherwise.
        if (FindPartIndex("") >= 0)
        {
            m_documentstructure = (DocumentStructure)DeserializePart("", typeof(DocumentStructure));
        }

        if (FindPartIndex("") >= 0)
        {
            m_CoreProperties = GetStreamForImpl("");
            // Rewound because the same entry stream may already have been read elsewhere.
            if (m_CoreProperties != null)
                m_CoreProperties.Position = 0;
        }

        //Get the referred docs as XPS Schema types
        FixedDocRelDocumentStructure();
    }

    /// <summary>
    /// Deserializes one FixedDocument per DocumentReference, in sequence order, and records each
    /// document's folder for resolving its pages.
    /// </summary>
    private void FixedDocRelDocumentStructure()
    {
        m_fdocs = new List<FixedDocument>();
        foreach (DocumentReference doc in m_documentSequence.DocumentReference)
        {
            // AdaptSource drops leading slashes so the source matches archive entry names, which
            // have none.
            FixedDocument fDoc = (FixedDocument)DeserializePart(AdaptSource(doc.Source), typeof(FixedDocument));
            string cDoc = doc.Source;
            // For "/Documents/1/FixedDocument.fdoc" the last slash is at 12, giving root
            // "/Documents/1"; with no slash or a slash only at 0, the full source is kept.
            int i = cDoc.LastIndexOf('/');
            if (i > 0)
            {
                cDoc = cDoc.Substring(0, i);
            }

            // DistillFixedPages passes this root to each page's ResourceLocator.
            fDoc.DocumentReferenceRoot = cDoc;
            m_fdocs.Add(fDoc);
        }

        // Page collection runs only after every referenced document has been deserialized.
        DistillFixedPages();
    }

    /// <summary>
    /// Collects the page sources of all fixed docs.
    /// </summary>
    private void DistillFixedPages()
    {
        // A new list on each call, replacing any earlier page list.
        m_fixedPagesEx = new List<ResourceLocator>();

        foreach (FixedDocument doc in m_fdocs)
        {
            foreach (PageContent page in doc.PageContent)
            {
                // One locator per PageContent, in document order then page order, with leading
                // slashes trimmed from the source.
                m_fixedPagesEx.Add(new ResourceLocator(AdaptSource(page.Source), typeof(FixedPage), doc.DocumentReferenceRoot));
            }
        }
    }

    /// <summary>
    /// Gets the stream of the Part stream using the uri to it.
    /// </summary>
    /// <param name="uri">The uri to the Part that is accessed through the stream.</param>
    /// <returns></returns>
    public Stream ReadPart(String uri)
    {
        // Returns the archive entry's own stream without rewinding it; throws ArgumentException
        // when no part matches.
        return GetStreamForImpl(uri);
    }

    /// <summary>
    /// Finds and Deserializes the xml part using the given pattern.
    /// </summary>
    /// <param name="pattern"></param>
    /// <param name="type">The return type.</param>
    /// <returns></returns>
    private object FindImplForStream(Regex pattern, Type type)
    {
        // First attempt: a single entry whose name matches the pattern holds the whole part.
        int index = m_xpsPak.IndexOfMatch(pattern);
        object result = null;
        if (index >= 0)
        {
            using (PackagePart part = m_xpsPak.Entries[index])
            {
                part.PageStream.Position = 0;
                // The text is read in full only to detect the namespace; the stream is rewound
                // before the serializer reads it again.
                StreamReader sr = new StreamReader(part.PageStream);
                string s = sr.ReadToEnd();
                if (s.IndexOf("http://schemas.openxps.org/oxps/v1.0") > 0)
                {
                    m_isNameSpaceSet = true;
                }

                part.PageStream.Position = 0;
                using (TextReader reader = new StreamReader(part.PageStream))
                {
                    // Once the flag is set, the serializer gets overrides chosen by the target
                    // type's name.
                    if (m_isNameSpaceSet)
                    {
                        XmlAttributeOverrides xmlOver = GetAttributeOverrides(type.Name);
                        XmlSerializer serializer = new XmlSerializer(type, xmlOver);
                        result = serializer.Deserialize(reader);
                    }
                    else
                    {
                        XmlSerializer serializer = new XmlSerializer(type);
                        result = serializer.Deserialize(reader);
                    }
                }
                sr.Dispose();
                // Returns from inside the using block, so the entry is disposed before the caller
                // gets the result.
                return result;
            }
        }

        // Second attempt builds a new pattern by removing doubled backslashes from the first and
        // appending 0, then joins every entry it matches.
        pattern = new Regex(pattern.ToString().Replace(@"\\", "") + @"0");
        index = m_xpsPak.IndexOfMatch(pattern);
        // Only the sequence type falls back to the target named by the package relationships part.
        if (index == -1 && type == typeof(FixedDocumentSequence))
        {
            index = FindRelationshipTarget("_rels/.rels");
        }
        // Any other type with no matching entry fails here with ArgumentException.
        if (index == -1)
            throw new ArgumentException("No stream found for this pattern:" + pattern.ToString());

        string toReplace = string.Empty;
        while (index != -1)
        {
            using (PackagePart piece = m_xpsPak.Entries[index])
            {
                if (piece.PageStream != null)
                {
                    piece.PageStream.Position = 0;
                    StreamReader sr = new StreamReader(piece.PageStream);
                    string text = sr.ReadToEnd();
                    // Pieces are appended in archive order starting from the first match; empty
                    // text adds nothing.
                    toReplace = toReplace + (string.IsNullOrEmpty(text) ? "" : text);
                    sr.Dispose();
                    // Anything after the last '>' is dropped after each append: "<a/>\r\n" keeps
                    // "<a/>".
                    int end = toReplace.LastIndexOf('>') + 1;
                    if (end < toReplace.Length)
                    {
                        toReplace = toReplace.Substring(0, end);
                    }
                }
            }
            // Continues from the entry after the current one, so each matching entry is read at
            // most once.
            index = IndexOfMatch(pattern, index + 1);
        }

        // The joined text is turned back into bytes with Encoding.Default before the serializer
        // parses it.
        byte[] imgbyte = Encoding.Default.GetBytes(toReplace);
        // The namespace check repeats on the joined text, since the first attempt never ran for
        // split parts.
        if (toReplace.IndexOf("http://schemas.openxps.org/oxps/v1.0") > 0)
        {
            m_isNameSpaceSet = true;
        }
        using (MemoryStream newStream = new MemoryStream(imgbyte))
        {
            if (m_isNameSpaceSet)
            {
                XmlAttributeOverrides xmlOver = GetAttributeOverrides(type.Name);
                XmlSerializer serializer = new XmlSerializer(type, xmlOver);
                result = serializer.Deserialize(newStream);
            }
            else
            {
                XmlSerializer serializer = new XmlSerializer(type);
                result = serializer.Deserialize(newStream);
            }

            // Only the sequence read records the declared encoding, which DeserializePart later
            // uses for every joined part.
            if (type == typeof(FixedDocumentSequence))
            {
                string encodingName = ReadXmlDeclaration(toReplace, "");
                if (!string.IsNullOrEmpty(encodingName))
                {
                    m_NameSpace = encodingName;
                }
            }
        }
        imgbyte = null;
        return result;
    }

    /// <summary>
    /// Finds and Deserializes the xml part using the given uri.
    /// </summary>
    /// <param name="uri"></param>
    /// <param name="type">The return type.</param>
    /// <returns></returns>
    internal object DeserializePart(string uri, Type type)
    {
        // When the marker is found, everything up to three characters past its start is cut from
        // the uri before the lookup.
        int index = uri.LastIndexOf("");
        if (index != -1)
        {
            index += 3;
            uri = uri.Substring(index);
        }

        index = FindPartIndex(uri);
        object returnValue = null;
        // Throws ArgumentException when no entry name contains or equals the uri.
        if (index == -1)
            throw new ArgumentException("No stream found for this Uri:" + uri);

        using (PackagePart part = m_xpsPak.Entries[index])
        {
            // An entry with an extension and a stream is read as one whole part; otherwise the
            // part is joined from pieces.
            if (System.IO.Path.GetExtension(part.Name) != "" && part.PageStream != null)
            {
                // A copy of the bytes is read so the text can be checked without moving
                // PageStream.
                byte[] data = (part.PageStream as MemoryStream).ToArray();
                StreamReader sr = new StreamReader(new MemoryStream(data));
                string xpsStr = sr.ReadToEnd();
                sr.Dispose();

                // A part starting with "<Canvas" is first tried as markup-compatibility content; a
                // null result falls through to normal deserialization.
                if (xpsStr.StartsWith("<Canvas"))
                {
                    returnValue = DeserializeAlternateContent(data, type);
                    if (returnValue != null)
                        return returnValue;
                }

                // Rewound because the serializer reads the entry stream from its current position.
                part.PageStream.Position = 0;
                using (TextReader reader = new StreamReader(part.PageStream))
                {
                    if (m_isNameSpaceSet)
                    {
                        XmlAttributeOverrides xmlOver = GetAttributeOverrides(type.Name);
                        XmlSerializer serializer = new XmlSerializer(type, xmlOver);
                        returnValue = serializer.Deserialize(reader);
                    }
                    else
                    {
                        XmlSerializer serializer = new XmlSerializer(type);
                        returnValue = serializer.Deserialize(reader);
                    }
                }
                return returnValue;
            }

            // Starting at the found entry, appends the text of each following entry whose name
            // contains the uri.
            string toReplace = string.Empty;
            while (index != -1)
            {
                using (PackagePart piece = m_xpsPak.GetEntry(index))
                {
                    // Null or zero-length pieces are skipped and add nothing to the text.
                    if (piece.PageStream != null && piece.Length != 0)
                    {
                        piece.PageStream.Position = 0;
                        StreamReader sr = new StreamReader(piece.PageStream);
                        toReplace += sr.ReadToEnd();
                        sr.Dispose();
                    }

                    index = IndexOfPart(uri, index + 1);
                    // Unlike FindImplForStream, text after the last '>' is trimmed only once,
                    // after the final piece has been appended.
                    if (index == -1)
                    {
                        int end = toReplace.LastIndexOf('>') + 1;
                        if (end < toReplace.Length)
                        {
                            toReplace = toReplace.Substring(0, end);
                        }
                    }
                }
            }

            byte[] imgbyte;
            // When the recorded declaration value is empty or matches the compared name, the text
            // is re-encoded as UTF-8; otherwise Encoding.Default is used.
            if (string.IsNullOrEmpty(m_NameSpace) || m_NameSpace.ToLower() == "")
            {
                imgbyte = Encoding.UTF8.GetBytes(toReplace);
            }
            else
            {
                imgbyte = Encoding.Default.GetBytes(toReplace);
            }

            using (MemoryStream newStream = new MemoryStream(imgbyte))
            {
                if (m_isNameSpaceSet)
                {
                    XmlAttributeOverrides xmlOver = GetAttributeOverrides(type.Name);
                    XmlSerializer serializer = new XmlSerializer(type, xmlOver);
                    returnValue = serializer.Deserialize(newStream);
                }
                else
                {
                    XmlSerializer serializer = new XmlSerializer(type);
                    returnValue = serializer.Deserialize(newStream);
                }
            }
            imgbyte = null;
            return returnValue;
        }
    }

    /// <summary>
    /// Reads a value of the xml declaration of the given text.
    /// </summary>
    private string ReadXmlDeclaration(string xml, string name)
    {
        // Parses the whole text as a document only to read its XML declaration.
        XmlDocument document = new XmlDocument();
        // With no resolver, LoadXml does not fetch external DTDs or entities.
        document.XmlResolver = null;
        document.LoadXml(xml);
        string value = string.Empty;
        // Returns an empty string when the document has no declaration or the name matches neither
        // branch.
        if (document.FirstChild is XmlDeclaration)
        {
            XmlDeclaration declaration = document.FirstChild as XmlDeclaration;
            if (declaration != null && name != null)
            {
                if (name == "")
                {
                    value = declaration.Encoding;
                }
                else if (name == "")
                {
                    value = declaration.Version;
                }
            }
        }
        return value;
    }

    /// <summary>
    /// Gets the stream of a XPS file part using uri for the part.
    /// </summary>
    /// <param name="uri"></param>
    /// <returns></returns>
    private Stream GetStreamForImpl(string uri)
    {
        // Throws ArgumentException for an unknown uri; the entry's stream is returned as is,
        // without rewinding.
        int i = FindPartIndex(uri);
        if (i == -1)
        {
            throw new ArgumentException("No stream found for this Uri:" + uri);
        }
        PackagePart part = m_xpsPak.Entries[i];
        return part.PageStream;
    }

    private string AdaptSource(string source)
    {
        // Removes every leading slash: "//Pages/1.fpage" becomes "Pages/1.fpage".
        return source.TrimStart(new char[] { '/' });
    }

    /// <summary>
    /// Finds the index of the part with the given name.
    /// </summary>
    /// <param name="nameAlias"></param>
    /// <returns></returns>
    public int FindPartIndex(string nameAlias)
    {
        // Searches from the first entry.
        return IndexOfPart(nameAlias, 0);
    }

    /// <summary>
    /// Finds the index of the part with the given name, starting at the given index.
    /// </summary>
    /// <param name="nameAlias"></param>
    /// <param name="startIndex"></param>
    /// <returns></returns>
    internal int IndexOfPart(string nameAlias, int startIndex)
    {
        // Null or empty names never match and return -1.
        if (string.IsNullOrEmpty(nameAlias))
            return -1;

        // The exact-name lookup ignores startIndex, so when an exact match exists the same index
        // comes back whatever startIndex is.
        int index = m_xpsPak.IndexOfName(nameAlias);
        if (index != -1)
            return index;

        // Otherwise the first entry from startIndex whose name contains the trimmed alias,
        // ignoring case, wins; "1.fpage" would also match "11.fpage".
        nameAlias = AdaptSource(nameAlias);
        for (int i = startIndex; i < m_xpsPak.Entries.Count; i++)
        {
            if (m_xpsPak.Entries[i].Name == null)
                continue;

            if (m_xpsPak.Entries[i].Name.IndexOf(nameAlias, StringComparison.OrdinalIgnoreCase) >= 0)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Finds the index of the first part matching the pattern, starting at the given index.
    /// </summary>
    /// <param name="pattern"></param>
    /// <param name="startIndex"></param>
    /// <returns></returns>
    internal int IndexOfMatch(Regex pattern, int startIndex)
    {
        // A null pattern returns -1 instead of throwing.
        if (pattern == null)
            return -1;

        // Entries with a null name are skipped; the first regex match at or after startIndex is
        // returned.
        for (int i = startIndex; i < m_xpsPak.Entries.Count; i++)
        {
            if (m_xpsPak.Entries[i].Name == null)
                continue;

            if (pattern.IsMatch(m_xpsPak.Entries[i].Name))
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Gets the data stream of a part, decrypting obfuscated fonts.
    /// </summary>
    public Stream GetPartStream(string uri)
    {
        MemoryStream unpackedStream = new MemoryStream();
        while (uri.StartsWith("/fonts"))
        {
            uri = uri.Substring(3);
        }

        int index = FindPartIndex(uri);
        string extension = uri.Split(new char[] { '.' })[1];
        // Only the part after the first dot is compared, ignoring case, to choose the odttf path.
        if (extension.ToLower() == "odttf")
        {
            // For "/Resources/0A1B…-….odttf" the key is the file name between the last '/' and the
            // last '.'.
            int start = uri.LastIndexOf('/') + 1;
            int length = uri.LastIndexOf('.') - start;
            string fontNameKey = uri.Substring(start, length);
            // The Guid constructor throws FormatException when that name is not a GUID; "N"
            // formatting then gives 32 hex digits without hyphens.
            Guid guid = new Guid(fontNameKey);
            fontNameKey = guid.ToString("N");
            Stream inStream = m_xpsPak.Entries[index].PageStream;
            inStream.Position = 0;
            Decrypt(inStream, unpackedStream, fontNameKey);
            // Decrypt leaves the output position at the end of the written data, so the caller
            // must rewind before reading.
            return unpackedStream;
        }

        // Non-font parts are copied into a new buffer, so the returned stream is independent of
        // the archive entry.
        Stream st = m_xpsPak.Entries[index].PageStream;
        st.Position = 0;
        var bufferLength = (int)st.Length;
        var buffer = new byte[bufferLength];
        st.Read(buffer, 0, bufferLength);
        return new MemoryStream(buffer);
    }

    /// <summary>
    /// Gets the fontstyle of the stream.
    /// </summary>
    /// <param name="sourceUri"></param>
    /// <returns></returns>
    public System.Drawing.FontStyle ReadFontStyle(string sourceUri)
    {
        // Stays Regular unless the font's flags report bold or italic.
        System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
        using (MemoryStream memStream = new MemoryStream())
        {
            int index = FindPartIndex(sourceUri);
            int start = sourceUri.LastIndexOf('/') + 1;
            int length = sourceUri.LastIndexOf('.') - start;
            // The key comes from the file name the same way as in GetPartStream, so sourceUri must
            // name a GUID-named font part.
            string fontNameKey = sourceUri.Substring(start, length);
            Guid guid = new Guid(fontNameKey);
            fontNameKey = guid.ToString("N");
            Stream inStream = m_xpsPak.Entries[index].PageStream;
            inStream.Position = 0;
            Decrypt(inStream, memStream, fontNameKey);
            System.IO.BinaryReader reader = new System.IO.BinaryReader(memStream);
            FontDataReader fontreader = new FontDataReader(reader);

            // Bold plus italic gives both flags; otherwise bold alone or italic alone is chosen,
            // checked in that order.
            FontFlagsRecord table = fontreader.GetEncodingTable();
            if (table.IsBold && fontreader.GetEncodingTable().IsItalic)
            {
                style = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
            }
            else if (fontreader.GetEncodingTable().IsBold)
            {
                style = System.Drawing.FontStyle.Bold;
            }
            else if (fontreader.GetEncodingTable().IsItalic)
            {
                style = System.Drawing.FontStyle.Italic;
            }
        }
        return style;
    }

    /// <summary>
    /// Decryption the xps embedding font.
    /// </summary>
    /// <param name="inputStream">The input stream.</param>
    /// <param name="outStream">The out stream.</param>
    /// <param name="nameAlias">The name alias.</param>
    private void Decrypt(Stream inputStream, Stream outStream, string nameAlias)
    {
        // Sixteen key bytes come from the 32 hex digits of the GUID string.
        byte[] keys = new byte[16];

        for (int index = 0; index < keys.Length; index++)
        {
            // Byte n is parsed from hex digits 2n and 2n+1: digits "0A" give key byte 10.
            keys[index] = Convert.ToByte(nameAlias.Substring(index * 2, 2), 16);
        }


        byte[] bytes = new byte[32];

        // Read binary header; first 32 bytes
        inputStream.Read(bytes, 0, 32);
        // The first 32 bytes are XORed with the key in reverse order: i=0 and i=16 use keys[15],
        // i=5 uses keys[10], i=31 uses keys[0].
        for (int i = 0; i < 32; i++)
        {
            int x = keys.Length - ((i) % keys.Length) - 1;
            bytes[i] ^= (byte)keys[x];
        }

        // Write to output stream
        outStream.Write(bytes, 0, 32);


        // Write remainder of bytes to output stream ；copy the rest of the input to the output

        bytes = new byte[(4 * 1024)];
        int r = 0;
        // The rest of the font is copied unchanged in 4 KB chunks until Read returns 0.
        while ((r = inputStream.Read(bytes, 0, 4 * 1024)) > 0)
        {
            outStream.Write(bytes, 0, r);
        }
        keys = null;
        bytes = null;
    }

    /// <summary>
    /// Gets the content stream of a part, joining its pieces.
    /// </summary>
    public Stream GetContentStream(string uri)
    {
        // Throws a plain Exception when no part matches the uri.
        int index = FindPartIndex(uri);
        if (index == -1)
        {
            throw new Exception("No stream found for this Uri:");
        }

        // A single-entry part returns the archive entry's own stream rewound to 0, shared with the
        // archive rather than copied.
        if (m_xpsPak.Entries[index].Name.IndexOf("") < 0)
        {
            Stream st = m_xpsPak.Entries[index].PageStream;
            st.Position = 0;
            return st;
        }

        // Split parts are joined in archive order, trimming text after the last '>' after each
        // piece, as in FindImplForStream.
        string content = string.Empty;
        while (index != -1)
        {
            PackagePart part = m_xpsPak.Entries[index];
            part.PageStream.Position = 0;
            StreamReader sr = new StreamReader(part.PageStream);
            string text = sr.ReadToEnd();
            content = content + (string.IsNullOrEmpty(text) ? "" : text);
            int end = content.LastIndexOf('>') + 1;
            if (end < content.Length)
            {
                content = content.Substring(0, end);
            }
            index = IndexOfPart(uri, index + 1);
        }

        // The joined text is re-encoded with Encoding.Default into a new stream whose position
        // starts at 0.
        byte[] imgbyte = Encoding.Default.GetBytes(content);
        MemoryStream newStream = new MemoryStream(imgbyte);
        imgbyte = null;
        return newStream;
    }

    /// <summary>
    /// Gets the xml attribute overrides for the given type name.
    /// </summary>
    internal XmlAttributeOverrides GetAttributeOverrides(string typeName)
    {
        // A null or unmatched type name returns empty overrides, so the serializer behaves as if
        // built without them.
        XmlAttributeOverrides xmlOver = new XmlAttributeOverrides();
        string name = typeName;
        if (name != null)
        {
            if (name == "")
            {
                xmlOver = GetSequenceOverrides();
            }
            else if (name == "")
            {
                xmlOver = GetStructureOverrides();
            }
            else if (name == "")
            {
                xmlOver = GetDocumentOverrides();
            }
            else if (name == "")
            {
                xmlOver = GetPageOverrides();
            }
            else if (name == "")
            {
                xmlOver = GetResourceOverrides();
            }
        }
        return xmlOver;
    }

    /// <summary>
    /// One XmlAttributes instance with a replaced root namespace is shared by the sequence and its
    /// document references.
    /// </summary>
    private XmlAttributeOverrides GetSequenceOverrides()
    {
        XmlAttributeOverrides xmlOver = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = "";
        attributes.XmlRoot = root;
        xmlOver.Add(typeof(FixedDocumentSequence), attributes);
        xmlOver.Add(typeof(DocumentReference), attributes);
        return xmlOver;
    }

    private XmlAttributeOverrides GetStructureOverrides()
    {
        // Applies the same root-namespace override to the structure type and each outline and
        // story type it contains.
        XmlAttributeOverrides xmlOver = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = "";
        attributes.XmlRoot = root;
        xmlOver.Add(typeof(DocumentStructure), attributes);
        xmlOver.Add(typeof(Outline), attributes);
        xmlOver.Add(typeof(DocumentOutline), attributes);
        xmlOver.Add(typeof(OutlineEntry), attributes);
        xmlOver.Add(typeof(Story), attributes);
        xmlOver.Add(typeof(StoryFragmentReference), attributes);
        return xmlOver;
    }

    private XmlAttributeOverrides GetDocumentOverrides()
    {
        // Applies the root-namespace override to the document, its page contents and its link
        // targets.
        XmlAttributeOverrides xmlOver = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = "";
        attributes.XmlRoot = root;
        xmlOver.Add(typeof(FixedDocument), attributes);
        xmlOver.Add(typeof(PageContent), attributes);
        xmlOver.Add(typeof(LinkTarget), attributes);
        return xmlOver;
    }

    private XmlAttributeOverrides GetPageOverrides()
    {
        // Page elements, geometries, brushes, visuals and glyphs all get the same root-namespace
        // override.
        XmlAttributeOverrides xmlOver = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = "";
        attributes.XmlRoot = root;
        xmlOver.Add(typeof(FixedPage), attributes);
        xmlOver.Add(typeof(Resources), attributes);
        xmlOver.Add(typeof(ResourceDictionary), attributes);
        xmlOver.Add(typeof(Canvas), attributes);
        xmlOver.Add(typeof(Transform), attributes);
        xmlOver.Add(typeof(MatrixTransform), attributes);
        xmlOver.Add(typeof(Geometry), attributes);
        xmlOver.Add(typeof(PathGeometry), attributes);
        xmlOver.Add(typeof(PathFigure), attributes);
        xmlOver.Add(typeof(ArcSegment), attributes);
        xmlOver.Add(typeof(PolyBezierSegment), attributes);
        xmlOver.Add(typeof(PolyLineSegment), attributes);
        xmlOver.Add(typeof(PolyQuadraticBezierSegment), attributes);
        xmlOver.Add(typeof(Brush), attributes);
        xmlOver.Add(typeof(ImageBrush), attributes);
        xmlOver.Add(typeof(LinearGradientBrush), attributes);
        xmlOver.Add(typeof(GradientStop), attributes);
        xmlOver.Add(typeof(RadialGradientBrush), attributes);
        xmlOver.Add(typeof(SolidColorBrush), attributes);
        xmlOver.Add(typeof(VisualBrush), attributes);
        xmlOver.Add(typeof(Visual), attributes);
        xmlOver.Add(typeof(Glyphs), attributes);
        xmlOver.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), attributes);

        // The listed enum types take an XmlType namespace override instead, in a fresh
        // XmlAttributes object so the root override above is left unchanged.
        attributes = new XmlAttributes();
        XmlTypeAttribute typeAttribute = new XmlTypeAttribute();
        typeAttribute.Namespace = "";
        attributes.XmlType = typeAttribute;
        xmlOver.Add(typeof(SweepDirection), attributes);
        xmlOver.Add(typeof(FillRule), attributes);
        xmlOver.Add(typeof(TileMode), attributes);
        xmlOver.Add(typeof(ViewUnits), attributes);
        xmlOver.Add(typeof(ClrIntMode), attributes);
        xmlOver.Add(typeof(SpreadMethod), attributes);
        xmlOver.Add(typeof(MappingMode), attributes);
        xmlOver.Add(typeof(EdgeMode), attributes);
        xmlOver.Add(typeof(StyleSimulations), attributes);
        xmlOver.Add(typeof(DashCap), attributes);
        xmlOver.Add(typeof(LineCap), attributes);
        xmlOver.Add(typeof(LineJoin), attributes);
        return xmlOver;
    }

    private XmlAttributeOverrides GetResourceOverrides()
    {
        // Covers the element types that can appear inside a standalone resource dictionary.
        XmlAttributeOverrides xmlOver = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = "";
        attributes.XmlRoot = root;
        xmlOver.Add(typeof(ResourceDictionary), attributes);
        xmlOver.Add(typeof(Canvas), attributes);
        xmlOver.Add(typeof(Glyphs), attributes);
        xmlOver.Add(typeof(ImageBrush), attributes);
        xmlOver.Add(typeof(LinearGradientBrush), attributes);
        xmlOver.Add(typeof(MatrixTransform), attributes);
        xmlOver.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), attributes);
        xmlOver.Add(typeof(PathGeometry), attributes);
        xmlOver.Add(typeof(RadialGradientBrush), attributes);
        xmlOver.Add(typeof(SolidColorBrush), attributes);
        xmlOver.Add(typeof(VisualBrush), attributes);

        // Adds a member-level XmlAttribute namespace override for one member on each listed type,
        // kept apart from the root overrides.
        attributes = new XmlAttributes();
        XmlAttributeAttribute attribute = new XmlAttributeAttribute();
        attribute.Namespace = "";
        attributes.XmlAttribute = attribute;
        xmlOver.Add(typeof(PathGeometry), "", attributes);
        xmlOver.Add(typeof(Canvas), "", attributes);
        xmlOver.Add(typeof(Glyphs), "", attributes);
        xmlOver.Add(typeof(ImageBrush), "", attributes);
        xmlOver.Add(typeof(LinearGradientBrush), "", attributes);
        xmlOver.Add(typeof(MatrixTransform), "", attributes);
        xmlOver.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), "", attributes);
        xmlOver.Add(typeof(RadialGradientBrush), "", attributes);
        xmlOver.Add(typeof(SolidColorBrush), "", attributes);
        xmlOver.Add(typeof(VisualBrush), "", attributes);
        return xmlOver;
    }

    /// <summary>
    /// Finds the index of the part targeted by the relationship part with the given name.
    /// </summary>
    private int FindRelationshipTarget(string relsName)
    {
        int targetIndex = -1;
        // Exact-name lookup only; returns -1 when the package has no such relationships part.
        int relsIndex = m_xpsPak.IndexOfName(relsName);
        if (relsIndex == -1)
            return targetIndex;

        using (PackagePart part = m_xpsPak.Entries[relsIndex])
        {
            if (part.PageStream != null)
            {
                part.PageStream.Position = 0;
                Relationship rel = null;
                using (TextReader reader = new StreamReader(part.PageStream))
                {
                    // Built without overrides, regardless of the namespace flag.
                    XmlSerializer serializer = new XmlSerializer(typeof(Relationships));
                    rel = (serializer.Deserialize(reader) as Relationships).Relationship;
                }

                // Only the single Relationship exposed by the deserialized object is used.
                if (rel != null)
                {
                    // The target loses its leading slashes and must then equal an entry name
                    // exactly.
                    string target = rel.Target.TrimStart(new char[] { '/' });
                    targetIndex = m_xpsPak.IndexOfName(target);
                }
            }
        }
        return targetIndex;
    }

    /// <summary>
    /// Deserializes alternate content and returns the first item of the requested type.
    /// </summary>
    private object DeserializeAlternateContent(byte[] data, Type type)
    {
        object result = null;
        AlternateContent content = null;
        bool found = false;
        using (MemoryStream stream = new MemoryStream(data))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AlternateContent));
            content = serializer.Deserialize(stream) as AlternateContent;
            if (content != null)
            {
                object[] items = content.Items;
                // Items are visited in document order, and the first match of the requested type
                // ends the search.
                for (int n = 0; n < items.Length; n++)
                {
                    object item = items[n];
                    // After a match, the remaining items are skipped, so a later Fallback cannot
                    // replace an earlier Choice result.
                    if (found)
                        continue;

                    if (item is Choice)
                    {
                        Choice choice = item as Choice;
                        // A Choice is only searched when its Requires value equals the compared
                        // string; other choices are ignored.
                        if (choice.Requires == "")
                        {
                            for (int i = 0; i < choice.Items.Length; i++)
                            {
                                // The type must match exactly; a subclass of the requested type is
                                // not accepted.
                                if (choice.Items[i].GetType() == type)
                                {
                                    result = choice.Items[i];
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                    else if (item is Fallback)
                    {
                        // Fallback items are searched without any condition.
                        Fallback fallback = item as Fallback;
                        for (int i = 0; i < fallback.Items.Length; i++)
                        {
                            if (fallback.Items[i].GetType() == type)
                            {
                                result = fallback.Items[i];
                                found = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// dispose all object
    /// </summary>
    public void Dispose()
    {
        // Disposes the archive first; the lists and caches are then cleared.
        m_xpsPak.Dispose();
        m_documentSequence = null;

        if (null != m_fdocs)
            m_fdocs.Clear();
        if (null != m_fixedPages)
            m_fixedPages.Clear();

        resourceDictionaries.Clear();

        if (null != m_fonts)
            m_fonts.Clear();

        if (null != m_images)
        {
            // Bitmaps are collected before the dictionary is cleared, then disposed afterwards.
            List<LanvoDex.Graphics.PdfBitmap> bitmaps = new List<LanvoDex.Graphics.PdfBitmap>();
            foreach (LanvoDex.Graphics.PdfImage image in m_images.Values)
            {
                if (image is LanvoDex.Graphics.PdfBitmap)
                    bitmaps.Add((LanvoDex.Graphics.PdfBitmap)image);
            }

            m_images.Clear();
            for (int i = 0; i < bitmaps.Count; i++)
            {
                bitmaps[i].Dispose();
            }
            bitmaps.Clear();
        }

        if (null != m_fontEmbedDic)
        {
            // Every cached resource stream is closed before the dictionary is emptied.
            foreach (Stream fontStream in m_fontEmbedDic.Values)
            {
                fontStream.Close();
            }
            m_fontEmbedDic.Clear();
        }

        // Disposes the core-properties stream when one was read.
        if (null != m_CoreProperties)
            m_CoreProperties.Dispose();
    }

    #endregion Internal methods
}
