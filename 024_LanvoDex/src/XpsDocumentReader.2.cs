/*
 * Reads an XPS or OpenXPS package from a ZIP archive and turns its XML parts into schema objects
 * with XmlSerializer. Load parses the fixed document sequence first, then the optional document
 * structure, then every referenced fixed document, and builds a list of page entries for later
 * page parsing. Parts split into several pieces are found by substring match, joined, and cut back
 * to the last '>' before being deserialized. Once the OpenXPS namespace is seen, a flag switches
 * all later deserialization to namespace overrides. Font, image and part-stream caches are filled
 * by callers, and Dispose releases them together with the archive.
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
using LanvoDex.Graphics;

internal class XpsDocumentReader : IDisposable
{
    /// <summary>
    /// The archive holding every package part. All part lookups index into its Entries list, so
    /// indexes returned by the Find methods are only valid against this instance.
    /// </summary>
    private ZipArchive xc;
    private FixedDocumentSequence fixed_doc_seq;
    private DocumentStructure doc_structure;
    private Stream doc_structure_stream;
    private List<FixedDocument> fixed_document = null;
    private List<FixedPage> fixed_pages = null;
    private List<FixedPageEntry> page_entries = null;
    private Dictionary<string, PdfTrueTypeFont> sFontTable = null;
    private Dictionary<string, PdfImage> sImageTable = null;
    /// <summary>
    /// Used by ParsePackage to locate the fixed document sequence entry. ParseXml also derives its
    /// fallback pattern from this pattern's text.
    /// </summary>
    private Regex Fixedguid_regex = new Regex(".*fixedrepresentation.fpage.xml");
    /// <summary>
    /// Set only when the fixed document sequence is read through the fallback path and declares an
    /// encoding. DeserializePartByName uses it to pick the byte encoding for joined pieces.
    /// </summary>
    private string xmlEncoding = string.Empty;
    /// <summary>
    /// Starts false and is never reset, so once any parsed markup contains the OpenXPS namespace,
    /// every later deserialization in this reader uses the override tables.
    /// </summary>
    private bool attribute_overrides_used = false;
    private Dictionary<string, Stream> sStreamTable = null;
    /// <summary>
    /// Kept by this reader and cleared in Dispose.
    /// </summary>
    internal Dictionary<string, ResourceDictionary> resourceDictionaries = new Dictionary<string, ResourceDictionary>();

    public bool AttributeOverridesUsed
    {
        get { return attribute_overrides_used; }
    }

    public XpsDocumentReader(string path)
    {
        // Missing files fail here, before any archive object is created.
        if (!File.Exists(path))
            throw new FileNotFoundException("The file does not exist.");

        xc = new ZipArchive();
        xc.LoadFromFile(path);
    }

    public XpsDocumentReader(Stream stream)
    {
        if (!stream.CanRead && !stream.CanSeek)
        {
            throw new ArgumentException("Stream must support reading and seeking");
        }

        xc = new ZipArchive();
        // The archive reads the whole package from the caller's stream.
        xc.ReadArchive(stream, true);
    }

    public FixedDocumentSequence DocumentSequence
    {
        get { return fixed_doc_seq; }
    }

    public FixedDocument[] Documents
    {
        get
        {
            // Stays null until Load has run, so reading this before Load throws instead of
            // returning an empty array.
            if (fixed_document == null)
                throw new ArgumentOutOfRangeException("No Documents");

            // Returns a new array each time, so changing the result leaves the internal list as it
            // is.
            return fixed_document.ToArray();
        }
    }

    public FixedPage[] Pages
    {
        get
        {
            if (fixed_pages == null)
                throw new ArgumentOutOfRangeException("No Pages");

            return fixed_pages.ToArray();
        }
    }

    /// <summary>
    /// Null before Load. After Load it holds one entry per page reference, in document order and
    /// then page order.
    /// </summary>
    public List<FixedPageEntry> PageEntries
    {
        get { return page_entries; }
    }

    public Stream StructureStream
    {
        // Rewound to position 0 by ParsePackage, but readers that consume it leave it at their
        // end.
        get { return doc_structure_stream; }
    }

    public DocumentStructure Structure
    {
        get { return doc_structure; }
    }

    public Dictionary<string, PdfTrueTypeFont> TrueTypeFonts
    {
        get
        {
            // Created on first access and filled by callers. Dispose only clears it and does not
            // dispose the fonts.
            if (this.sFontTable == null)
            {
                sFontTable = new Dictionary<string, PdfTrueTypeFont>();
            }
            return this.sFontTable;
        }
    }

    public Dictionary<string, PdfImage> Images
    {
        get
        {
            // Created on first access. Dispose disposes only the PdfBitmap values it holds.
            if (this.sImageTable == null)
            {
                this.sImageTable = new Dictionary<string, PdfImage>();
            }
            return this.sImageTable;
        }
    }

    public Dictionary<string, Stream> PartStreams
    {
        get
        {
            // Created on first access. Dispose closes every stream stored here.
            if (this.sStreamTable == null)
            {
                sStreamTable = new Dictionary<string, Stream>();
            }
            return this.sStreamTable;
        }
    }

    public void Load()
    {
        ParsePackage();
    }

    private void ParsePackage()
    {
        // The sequence must come first, because ParseFixedDocument walks its DocumentReference
        // list. If no part is found, ParseXml throws ArgumentException and nothing else is parsed.
        fixed_doc_seq = (FixedDocumentSequence)ParseXml(Fixedguid_regex, typeof(FixedDocumentSequence));

        // The document structure is optional. Without it, Structure and StructureStream stay null.
        if (FindPartIndex("documentstructure.dstruct") >= 0)
            doc_structure = (DocumentStructure)DeserializePartByName("documentstructure.dstruct", typeof(DocumentStructure));

        if (FindPartIndex("documentstructure.dstruct") >= 0)
        {
            // The raw stream is kept beside the deserialized object, so it is rewound here after
            // deserialization has read from it.
            doc_structure_stream = ExtractStreamsFromPackage("documentstructure.dstruct");

            if (doc_structure_stream != null)
                doc_structure_stream.Position = 0;
        }

        ParseFixedDocument();
    }

    private void ParseFixedDocument()
    {
        FixedDocument fd = default(FixedDocument);
        string targetPath = default(string);
        int idx = default(int);
        fixed_document = new List<FixedDocument>();
        foreach (DocumentReference dr in fixed_doc_seq.DocumentReference)
        {
            // Leading slashes are removed before lookup, since archive entry names are matched
            // without them.
            fd = (FixedDocument)(this.DeserializePartByName(PathMapping(dr.Source), typeof(FixedDocument)));
            targetPath = dr.Source;
            // The root is the source path without its file name. For example,
            // "/Documents/1/FixedDoc.fdoc" gives "/Documents/1". When the only slash is at
            // position 0 or there is none, the full source is kept.
            idx = targetPath.LastIndexOf('/');

            if (idx > 0)
                targetPath = targetPath.Substring(0, idx);

            // Page entries copy this root, so later page parsing can resolve relative references
            // against the document's folder.
            fd.DocumentReferenceRoot = targetPath;
            fixed_document.Add(fd);
        }

        ParseFixedPage();
    }

    public Stream GetPartStream(string path)
    {
        return ExtractStreamsFromPackage(path);
    }

    /// <summary>
    /// Pages are not deserialized here. Each entry records the normalized page path, the target
    /// type and the owning document's root for parsing later.
    /// </summary>
    private void ParseFixedPage()
    {
        page_entries = new List<FixedPageEntry>();

        foreach (FixedDocument fd in fixed_document)
        {
            foreach (PageContent pc in fd.PageContent)
            {
                page_entries.Add(new FixedPageEntry(PathMapping(pc.Source), typeof(FixedPage), fd.DocumentReferenceRoot));
            }
        }
    }

    private object ParseXml(Regex re, Type t)
    {
        // First try: the first entry whose name matches the given regex. Any result from this
        // branch is returned without ever reaching the piece-joining fallback below.
        int idx = xc.FindFirstMatch(re);
        object result = null;

        if (idx >= 0)
        {
            using (EmbeddedCMap item = xc.Entries[idx])
            {
                item.ItemStream.Position = 0;
                StreamReader sr = new StreamReader(item.ItemStream);
                string content = sr.ReadToEnd();

                // The check uses "> 0", so a namespace found at index 0 is not counted. In
                // practice it follows the XML declaration or the root tag.
                if (content.IndexOf("http://schemas.openxps.org/oxps/v1.0") > 0)
                    attribute_overrides_used = true;

                // The text was read once only to test for the namespace, so the stream is rewound
                // before XmlSerializer reads it again.
                item.ItemStream.Position = 0;
                using (TextReader reader = new StreamReader(item.ItemStream))
                {
                    if (attribute_overrides_used)
                    {
                        XmlAttributeOverrides attrOveride = this.CreateOverridesFor(t.Name);
                        XmlSerializer xpsXmlSerializer = new XmlSerializer(t, attrOveride);
                        result = xpsXmlSerializer.Deserialize(reader);
                    }
                    else
                    {
                        XmlSerializer xpsXmlSerializer = new XmlSerializer(t);
                        result = xpsXmlSerializer.Deserialize(reader);
                    }
                }
                sr.Dispose();
            }
            return result;
        }

        // Fallback pattern: the regex text with the fixed-representation prefix removed, followed
        // by ".fpage.xml". For the default pattern this leaves only ".fpage.xml", which matches
        // any entry name containing that text, with '.' matching any character.
        re = new Regex(re.ToString().Replace(".*fixedrepresentation.fpage.xml", "") + ".fpage.xml");
        idx = xc.FindFirstMatch(re);

        // Only for the sequence type, a relationship part may point to the target entry. If that
        // also fails, idx stays -1 and the next check throws.
        if (idx == -1 && t == typeof(FixedDocumentSequence))
            idx = ParseRelationships("fixedrepresentation.fdseq");

        if (idx == -1)
            throw new ArgumentException("Unable to find the specified file in the XPS package: " + re.ToString());

        string markupStr = string.Empty;
        // Joins every matching entry in archive order. After each piece, trailing text after the
        // last '>' is dropped. For example, "<a>xy" has end 3, which is less than 5, so it becomes
        // "<a>".
        while (idx != -1)
        {
            using (EmbeddedCMap item = xc.Entries[idx])
            {
                if (item.ItemStream != null)
                {
                    item.ItemStream.Position = 0;
                    StreamReader sr = new StreamReader(item.ItemStream);
                    string piece = sr.ReadToEnd();
                    markupStr = markupStr + (string.IsNullOrEmpty(piece) ? "" : piece);
                    sr.Dispose();
                    int end = markupStr.LastIndexOf('>') + 1;
                    if (end < markupStr.Length)
                        markupStr = markupStr.Substring(0, end);
                }
            }
            idx = FindMatchingPartIndex(re, idx + 1);
        }

        // Encoding.Default is used for the joined text here, while DeserializePartByName chooses
        // UTF-8 from xmlEncoding.
        byte[] buf = Encoding.Default.GetBytes(markupStr);

        if (markupStr.IndexOf("http://schemas.openxps.org/oxps/v1.0") > 0)
            attribute_overrides_used = true;

        using (MemoryStream ms = new MemoryStream(buf))
        {
            if (attribute_overrides_used)
            {
                XmlAttributeOverrides attrOveride = this.CreateOverridesFor(t.Name);
                XmlSerializer xpsXmlSerializer = new XmlSerializer(t, attrOveride);
                result = xpsXmlSerializer.Deserialize(ms);
            }
            else
            {
                XmlSerializer xpsXmlSerializer = new XmlSerializer(t);
                result = xpsXmlSerializer.Deserialize(ms);
            }

            if (t == typeof(FixedDocumentSequence))
            {
                // Only the sequence's XML declaration sets xmlEncoding. An absent or empty
                // encoding leaves the earlier value untouched.
                string encoding = GetXmlVersionEncoding(markupStr, "encoding");
                if (!string.IsNullOrEmpty(encoding))
                    xmlEncoding = encoding;
            }
        }

        buf = null;
        return result;
    }

    /// <summary>
    /// Finds one part by path and deserializes it as type t. A single non-piece entry is read
    /// directly, and otherwise all entries matching the path are joined as pieces.
    /// </summary>
    internal object DeserializePartByName(string path, Type t)
    {
        object result = null;
        int idx = path.LastIndexOf(".fpage.xml");

        if (idx != -1)
        {
            idx += 3;
            path = path.Substring(idx);
        }

        idx = FindPartIndex(path);

        // A missing part throws instead of returning null, so callers get either an object or an
        // exception.
        if (idx == -1)
            throw new ArgumentException("Unable to find the specified file in the XPS package: " + path);

        using (EmbeddedCMap item = xc.Entries[idx])
        {
            // Single-part case: the entry is not a ".piece" and has a stream. The entry stream is
            // cast to MemoryStream to copy its bytes, so a non-MemoryStream entry would make this
            // cast yield null and fail.
            if (System.IO.Path.GetExtension(item.ItemName) != ".piece" && item.ItemStream != null)
            {
                byte[] body = (item.ItemStream as MemoryStream).ToArray();
                StreamReader sr = new StreamReader(new MemoryStream(body));
                string content = sr.ReadToEnd();
                sr.Dispose();

                // Text starting with this marker is first tried as a markup-compatibility wrapper.
                // A null result, meaning no matching item was found, falls through to plain
                // deserialization of the same part.
                if (content.StartsWith(".xps"))
                {
                    result = ParseMarkupCompatibility(body, t);
                    if (result != null)
                        return result;
                }

                // The stream is rewound because this branch reads the entry stream itself, not the
                // copied body.
                item.ItemStream.Position = 0;
                using (TextReader reader = new StreamReader(item.ItemStream))
                {
                    if (attribute_overrides_used)
                    {
                        XmlAttributeOverrides attrOveride = this.CreateOverridesFor(t.Name);
                        XmlSerializer xpsXmlSerializer = new XmlSerializer(t, attrOveride);
                        result = xpsXmlSerializer.Deserialize(reader);
                    }
                    else
                    {
                        XmlSerializer xpsXmlSerializer = new XmlSerializer(t);
                        result = xpsXmlSerializer.Deserialize(reader);
                    }
                }
                return result;
            }

            string markupStr = string.Empty;
            // Pieces are appended in archive order, and empty or streamless entries are skipped.
            // The text is cut after its last '>' only once, after the final piece, unlike ParseXml
            // and ReadMarkupStream, which cut after each piece.
            while (idx != -1)
            {
                using (EmbeddedCMap piece = xc.GetEntry(idx))
                {
                    if (piece.ItemStream != null && piece.ItemStreamSize != 0)
                    {
                        piece.ItemStream.Position = 0;
                        StreamReader sr = new StreamReader(piece.ItemStream);
                        markupStr += sr.ReadToEnd();
                        sr.Dispose();
                    }

                    idx = FindPartIndexFrom(path, idx + 1);

                    if (idx == -1)
                    {
                        int end = markupStr.LastIndexOf('>') + 1;
                        if (end < markupStr.Length)
                            markupStr = markupStr.Substring(0, end);
                    }
                }
            }

            byte[] buf;
            // With no encoding recorded, or "utf-8" in any case, the text is encoded with code
            // page 65001 (UTF-8). Any other declared encoding falls back to Encoding.Default
            // rather than the declared one.
            if (string.IsNullOrEmpty(xmlEncoding) || xmlEncoding.ToLower() == "utf-8")
            {
                Encoding coding = Encoding.GetEncoding(65001);
                buf = coding.GetBytes(markupStr);
            }
            else
            {
                buf = Encoding.Default.GetBytes(markupStr);
            }

            using (MemoryStream ms = new MemoryStream(buf))
            {
                if (attribute_overrides_used)
                {
                    XmlAttributeOverrides attrOveride = this.CreateOverridesFor(t.Name);
                    XmlSerializer xpsXmlSerializer = new XmlSerializer(t, attrOveride);
                    result = xpsXmlSerializer.Deserialize(ms);
                }
                else
                {
                    XmlSerializer xpsXmlSerializer = new XmlSerializer(t);
                    result = xpsXmlSerializer.Deserialize(ms);
                }
            }

            buf = null;
            return result;
        }
    }

    /// <summary>
    /// Returns the XML declaration's version or encoding, chosen by eDescribe. It returns an empty
    /// string when the first node is not a declaration or eDescribe is neither word, and LoadXml
    /// throws on malformed markup.
    /// </summary>
    private string GetXmlVersionEncoding(string xml, string eDescribe)
    {
        XmlDocument xDoc = new XmlDocument();
        // With no resolver, loading does not fetch external DTDs or entities.
        xDoc.XmlResolver = null;
        xDoc.LoadXml(xml);
        string resultEncoding = string.Empty;

        if (xDoc.FirstChild is XmlDeclaration)
        {
            XmlDeclaration xDecl = xDoc.FirstChild as XmlDeclaration;
            if (null != xDecl)
            {
                if (eDescribe == "version")
                    resultEncoding = xDecl.Version;
                else if (eDescribe == "encoding")
                    resultEncoding = xDecl.Encoding;
            }
        }

        xDoc.Clone();
        return resultEncoding;
    }

    /// <summary>
    /// Returns the matched entry's ItemStream at its current position without rewinding it, so
    /// callers must set Position themselves. An unmatched path throws ArgumentException.
    /// </summary>
    private Stream ExtractStreamsFromPackage(string path)
    {
        int idx = FindPartIndex(path);

        if (idx == -1)
        {
            throw new ArgumentException("Unable to find the file in the XPS package, ensure the file path is correct" + path);
        }

        EmbeddedCMap item = xc.Entries[idx];

        return item.ItemStream;
    }

    /// <summary>
    /// Only leading '/' characters are removed, so "/a/b" and "//a/b" both become "a/b". Inner
    /// slashes and case are kept.
    /// </summary>
    private string PathMapping(string xpsTargetPath)
    {
        return xpsTargetPath.TrimStart(new char[] { '/' });
    }

    public int FindPartIndex(string vTargetPath)
    {
        return FindPartIndexFrom(vTargetPath, 0);
    }

    /// <summary>
    /// Lookup has two stages. The first is an exact entry-name match, which ignores vBeginIndex.
    /// The second is a case-insensitive substring search starting at vBeginIndex, using the path
    /// without leading slashes. The substring stage lets one path match entries whose names contain
    /// it, such as its pieces. A null or empty path returns -1.
    /// </summary>
    internal int FindPartIndexFrom(string vTargetPath, int vBeginIndex)
    {
        if (string.IsNullOrEmpty(vTargetPath))
            return -1;

        int idx = xc.IndexOfEntry(vTargetPath);

        if (idx != -1)
            return idx;

        vTargetPath = PathMapping(vTargetPath);

        for (int i = vBeginIndex; i < xc.Entries.Count; i++)
        {
            if (xc.Entries[i].ItemName != null
                && xc.Entries[i].ItemName.IndexOf(vTargetPath, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                idx = i;
                return idx;
            }
        }

        return idx;
    }

    /// <summary>
    /// Returns the first entry at or after vBeginIndex whose name matches the regex, or -1. Callers
    /// pass idx + 1 to step through successive matches.
    /// </summary>
    internal int FindMatchingPartIndex(Regex regex, int vBeginIndex)
    {
        if (regex == null)
            return -1;

        for (int i = vBeginIndex; i < xc.Entries.Count; i++)
        {
            if (xc.Entries[i].ItemName != null && regex.IsMatch(xc.Entries[i].ItemName))
                return i;
        }

        return -1;
    }

    public Stream GetFontStream(string path)
    {
        MemoryStream ms = new MemoryStream();

        // One leading "../" is dropped so relative font references resolve against the archive
        // root.
        if (path.StartsWith("../"))
            path = path.Substring(3);

        int idx = FindPartIndex(path);
        // The extension is the second dot-separated segment, so "fonts/a.odttf" gives "odttf". A
        // path with no dot throws IndexOutOfRangeException here.
        string extension = path.Split(new char[] { '.' })[1];

        if (extension.ToLower() == "odttf")
        {
            // The key is the file name between the last '/' and the last '.'. It must parse as a
            // GUID, or the Guid constructor throws FormatException. Format "N" gives 32 hex digits
            // without hyphens, which the XOR helper turns into 16 bytes.
            int start = path.LastIndexOf('/') + 1;
            int length = path.LastIndexOf('.') - start;
            string fontKey = path.Substring(start, length);
            Guid g = new Guid(fontKey);
            fontKey = g.ToString("N");

            Stream src = xc.Entries[idx].ItemStream;
            src.Position = 0;
            // The result is written into ms and returned with ms positioned at its end, so readers
            // must rewind it first.
            ConvertObfuscated(src, ms, fontKey);
            return ms;
        }

        Stream st = xc.Entries[idx].ItemStream;
        st.Position = 0;
        // Any other font is copied whole into a new buffer, so the caller's stream is independent
        // of the entry stream. A single Read call is expected to fill the buffer.
        int len = (int)st.Length;

        byte[] b = new byte[len];
        st.Read(b, 0, len);

        return new MemoryStream(b);
    }

    /// <summary>
    /// Reads the font the same way as the GUID branch of GetFontStream. Both flags set gives
    /// Bold|Italic, fixed pitch alone gives Bold, serif alone gives Italic, and neither gives
    /// Regular.
    /// </summary>
    public System.Drawing.FontStyle ReadFontStyle(string path)
    {
        System.Drawing.FontStyle font = System.Drawing.FontStyle.Regular;

        MemoryStream ms = new MemoryStream();
        try
        {
            int idx = FindPartIndex(path);
            int start = path.LastIndexOf('/') + 1;
            int length = path.LastIndexOf('.') - start;
            string fontKey = path.Substring(start, length);
            Guid g = new Guid(fontKey);
            fontKey = g.ToString("N");

            Stream src = xc.Entries[idx].ItemStream;
            src.Position = 0;
            ConvertObfuscated(src, ms, fontKey);

            // The reader works on ms, which the finally block disposes, so all metric reads must
            // finish inside the try. Exceptions still propagate after that dispose.
            BinaryReader br = new BinaryReader(ms);
            TrueTypeFontReader fsr = new TrueTypeFontReader(br);

            if (fsr.Metrics.IsFixedPitch && fsr.Metrics.IsSerif)
                font = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
            else if (fsr.Metrics.IsFixedPitch)
                font = System.Drawing.FontStyle.Bold;
            else if (fsr.Metrics.IsSerif)
                font = System.Drawing.FontStyle.Italic;
        }
        finally
        {
            ms.Dispose();
        }

        return font;
    }

    /// <summary>
    /// Undoes the key XOR on the first 32 bytes and copies the rest of src unchanged. Key bytes
    /// come from hex pairs in fontKey order, so fontKey must hold at least 32 hex digits.
    /// </summary>
    private void ConvertObfuscated(Stream src, Stream dest, string fontKey)
    {
        byte[] buffer = new byte[16];
        for (int i = 0; i < buffer.Length; i++)
            buffer[i] = Convert.ToByte(fontKey.Substring(i * 2, 2), 16);

        byte[] buf = new byte[32];
        // A source shorter than 32 bytes is not checked here. The unread tail of buf stays zero
        // and is still XORed and written.
        src.Read(buf, 0, 32);

        for (int point = 0; point < 32; point++)
        {
            // The key is applied in reverse and repeats every 16 bytes. Byte 0 uses key byte 15,
            // byte 15 uses key byte 0, and byte 17 uses key byte 14.
            int tmp = buffer.Length - point % buffer.Length - 1;
            buf[point] = (byte)(buf[point] ^ buffer[tmp]);
        }

        dest.Write(buf, 0, 32);

        buf = new byte[4096];
        int numRead = 0;
        while ((numRead = src.Read(buf, 0, 4096)) > 0)
        {
            dest.Write(buf, 0, numRead);
        }
        buffer = null;
        buf = null;
    }

    /// <summary>
    /// Returns page markup as a stream. A single entry is returned as its own rewound stream,
    /// shared with the archive. Piece entries are joined into a new MemoryStream positioned at 0.
    /// </summary>
    public Stream ReadMarkupStream(string pageUri)
    {
        int idx = FindPartIndex(pageUri);

        if (idx == -1)
            throw new Exception("Unable to find the file in the XPS package, ensure the file path is correct");

        // Any entry whose name contains ".piece" anywhere counts as a piece and goes to the
        // joining path below.
        if (xc.Entries[idx].ItemName.IndexOf(".piece") < 0)
        {
            Stream streamResult = xc.Entries[idx].ItemStream;
            streamResult.Position = 0;
            return streamResult;
        }

        string markupStr = string.Empty;
        while (idx != -1)
        {
            EmbeddedCMap item = xc.Entries[idx];
            item.ItemStream.Position = 0;
            StreamReader AtChInfoSR = new StreamReader(item.ItemStream);
            string piece = AtChInfoSR.ReadToEnd();
            markupStr = markupStr + (string.IsNullOrEmpty(piece) ? "" : piece);

            // Like ParseXml, this drops the text after the last '>' after every piece, not only
            // after the last one.
            int end = markupStr.LastIndexOf('>') + 1;
            if (end < markupStr.Length)
                markupStr = markupStr.Substring(0, end);

            idx = FindPartIndexFrom(pageUri, idx + 1);
        }

        byte[] buf = Encoding.Default.GetBytes(markupStr);
        MemoryStream ms = new MemoryStream(buf);
        buf = null;
        return ms;
    }

    /// <summary>
    /// Unknown type names get an empty override set, which deserializes like a serializer with no
    /// overrides.
    /// </summary>
    internal XmlAttributeOverrides CreateOverridesFor(string typeName)
    {
        XmlAttributeOverrides attrOverride = new XmlAttributeOverrides();

        switch (typeName)
        {
            case "FixedDocumentSequence":
                attrOverride = CreateFixedDocumentSequenceOverrides();
                break;
            case "DocumentStructure":
                attrOverride = CreateDocumentStructureOverrides();
                break;
            case "FixedDocument":
                attrOverride = CreateFixedDocumentOverrides();
                break;
            case "FixedPage":
                attrOverride = CreateFixedPageOverrides();
                break;
            case "ResourceDictionary":
                attrOverride = CreateResourceDictionaryOverrides();
                break;
        }

        return attrOverride;
    }

    /// <summary>
    /// The same XmlAttributes instance is registered for both types, so both take the OpenXPS root
    /// namespace.
    /// </summary>
    private XmlAttributeOverrides CreateFixedDocumentSequenceOverrides()
    {
        XmlAttributeOverrides attrOverride = new XmlAttributeOverrides();
        XmlAttributes attrs = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = "http://schemas.openxps.org/oxps/v1.0";
        attrs.XmlRoot = root;
        attrOverride.Add(typeof(FixedDocumentSequence), attrs);
        attrOverride.Add(typeof(DocumentReference), attrs);
        return attrOverride;
    }

    private XmlAttributeOverrides CreateDocumentStructureOverrides()
    {
        XmlAttributeOverrides attrOverride = new XmlAttributeOverrides();
        XmlAttributes attrs = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        // Structure parts use their own sub-namespace, not the main OpenXPS namespace.
        root.Namespace = "http://schemas.openxps.org/oxps/v1.0/documentstructure";
        attrs.XmlRoot = root;
        attrOverride.Add(typeof(DocumentStructure), attrs);
        attrOverride.Add(typeof(Outline), attrs);
        attrOverride.Add(typeof(DocumentOutline), attrs);
        attrOverride.Add(typeof(OutlineEntry), attrs);
        attrOverride.Add(typeof(Story), attrs);
        attrOverride.Add(typeof(StoryFragmentReference), attrs);
        return attrOverride;
    }

    private XmlAttributeOverrides CreateFixedDocumentOverrides()
    {
        XmlAttributeOverrides attrOverride = new XmlAttributeOverrides();
        XmlAttributes attrs = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = "http://schemas.openxps.org/oxps/v1.0";
        attrs.XmlRoot = root;
        attrOverride.Add(typeof(FixedDocument), attrs);
        attrOverride.Add(typeof(PageContent), attrs);
        attrOverride.Add(typeof(LinkTarget), attrs);
        return attrOverride;
    }

    private XmlAttributeOverrides CreateFixedPageOverrides()
    {
        XmlAttributeOverrides attrOverride = new XmlAttributeOverrides();
        XmlAttributes attrs = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = "http://schemas.openxps.org/oxps/v1.0";
        attrs.XmlRoot = root;
        attrOverride.Add(typeof(FixedPage), attrs);
        attrOverride.Add(typeof(Resources), attrs);
        attrOverride.Add(typeof(ResourceDictionary), attrs);
        attrOverride.Add(typeof(Canvas), attrs);
        attrOverride.Add(typeof(Transform), attrs);
        attrOverride.Add(typeof(MatrixTransform), attrs);
        attrOverride.Add(typeof(Geometry), attrs);
        attrOverride.Add(typeof(PathGeometry), attrs);
        attrOverride.Add(typeof(PathFigure), attrs);
        attrOverride.Add(typeof(ArcSegment), attrs);
        attrOverride.Add(typeof(PolyBezierSegment), attrs);
        attrOverride.Add(typeof(PolyLineSegment), attrs);
        attrOverride.Add(typeof(PolyQuadraticBezierSegment), attrs);
        attrOverride.Add(typeof(LanvoDex.Exporting.XPS.Schema.Brush), attrs);
        attrOverride.Add(typeof(ImageBrush), attrs);
        attrOverride.Add(typeof(LinearGradientBrush), attrs);
        attrOverride.Add(typeof(GradientStop), attrs);
        attrOverride.Add(typeof(RadialGradientBrush), attrs);
        attrOverride.Add(typeof(SolidColorBrush), attrs);
        attrOverride.Add(typeof(VisualBrush), attrs);
        attrOverride.Add(typeof(Visual), attrs);
        attrOverride.Add(typeof(Glyphs), attrs);
        attrOverride.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), attrs);

        // Enum types get a separate attributes object that sets the XmlType namespace instead of a
        // root. Mixing these two into one object would change how the listed enums are read.
        attrs = new XmlAttributes();
        XmlTypeAttribute typeAttr = new XmlTypeAttribute();
        typeAttr.Namespace = "http://schemas.openxps.org/oxps/v1.0";
        attrs.XmlType = typeAttr;
        attrOverride.Add(typeof(SweepDirection), attrs);
        attrOverride.Add(typeof(FillRule), attrs);
        attrOverride.Add(typeof(TileMode), attrs);
        attrOverride.Add(typeof(ViewUnits), attrs);
        attrOverride.Add(typeof(ClrIntMode), attrs);
        attrOverride.Add(typeof(SpreadMethod), attrs);
        attrOverride.Add(typeof(MappingMode), attrs);
        attrOverride.Add(typeof(EdgeMode), attrs);
        attrOverride.Add(typeof(StyleSimulations), attrs);
        attrOverride.Add(typeof(DashCap), attrs);
        attrOverride.Add(typeof(LineCap), attrs);
        attrOverride.Add(typeof(LineJoin), attrs);
        return attrOverride;
    }

    private XmlAttributeOverrides CreateResourceDictionaryOverrides()
    {
        XmlAttributeOverrides attrOverride = new XmlAttributeOverrides();
        XmlAttributes attrs = new XmlAttributes();
        XmlRootAttribute root = new XmlRootAttribute();
        root.Namespace = "http://schemas.openxps.org/oxps/v1.0";
        attrs.XmlRoot = root;
        attrOverride.Add(typeof(ResourceDictionary), attrs);
        attrOverride.Add(typeof(Canvas), attrs);
        attrOverride.Add(typeof(Glyphs), attrs);
        attrOverride.Add(typeof(ImageBrush), attrs);
        attrOverride.Add(typeof(LinearGradientBrush), attrs);
        attrOverride.Add(typeof(MatrixTransform), attrs);
        attrOverride.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), attrs);
        attrOverride.Add(typeof(PathGeometry), attrs);
        attrOverride.Add(typeof(RadialGradientBrush), attrs);
        attrOverride.Add(typeof(SolidColorBrush), attrs);
        attrOverride.Add(typeof(VisualBrush), attrs);

        // A second attributes object moves each type's "Key" member to an XML attribute in the
        // resource-dictionary key namespace. The first object only set the element root namespace.
        attrs = new XmlAttributes();
        XmlAttributeAttribute keyAttr = new XmlAttributeAttribute();
        keyAttr.Namespace = "http://schemas.openxps.org/oxps/v1.0/resourcedictionary-key";
        attrs.XmlAttribute = keyAttr;
        attrOverride.Add(typeof(PathGeometry), "Key", attrs);
        attrOverride.Add(typeof(Canvas), "Key", attrs);
        attrOverride.Add(typeof(Glyphs), "Key", attrs);
        attrOverride.Add(typeof(ImageBrush), "Key", attrs);
        attrOverride.Add(typeof(LinearGradientBrush), "Key", attrs);
        attrOverride.Add(typeof(MatrixTransform), "Key", attrs);
        attrOverride.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), "Key", attrs);
        attrOverride.Add(typeof(RadialGradientBrush), "Key", attrs);
        attrOverride.Add(typeof(SolidColorBrush), "Key", attrs);
        attrOverride.Add(typeof(VisualBrush), "Key", attrs);
        return attrOverride;
    }

    /// <summary>
    /// Looks up path by exact entry name only. It reads the single Relationship of the
    /// Relationships part and returns the entry index of its Target without leading slashes, or -1
    /// when the part, its stream, the relationship or the target entry is missing.
    /// </summary>
    private int ParseRelationships(string path)
    {
        int result = -1;
        int idx = xc.IndexOfEntry(path);

        if (idx == -1)
            return result;

        using (EmbeddedCMap item = xc.Entries[idx])
        {
            if (item.ItemStream != null)
            {
                item.ItemStream.Position = 0;
                Relationship relationship = null;

                using (TextReader reader = new StreamReader(item.ItemStream))
                {
                    XmlSerializer relS = new XmlSerializer(typeof(Relationships));
                    relationship = (relS.Deserialize(reader) as Relationships).Relationship;
                }

                if (relationship != null)
                {
                    string resTargetPath = relationship.Target.TrimStart(new char[] { '/' });
                    result = xc.IndexOfEntry(resTargetPath);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Deserializes buf as AlternateContent. Items are scanned in order: a Choice whose Requires is
    /// exactly "xps" or a Fallback supplies the first item whose runtime type equals t exactly, so
    /// subclasses do not match. Once one is found, the rest are skipped. It returns null when
    /// nothing matches.
    /// </summary>
    private object ParseMarkupCompatibility(byte[] buf, Type t)
    {
        object result = null;
        AlternateContent ac = null;
        bool found = false;

        using (MemoryStream ms = new MemoryStream(buf))
        {
            XmlSerializer mcSerializer = new XmlSerializer(typeof(AlternateContent));
            ac = mcSerializer.Deserialize(ms) as AlternateContent;

            if (ac != null)
            {
                object[] items = ac.Items;
                for (int n = 0; n < items.Length; n++)
                {
                    if (found)
                        continue;

                    object item = items[n];

                    if (item is Choice)
                    {
                        Choice choice = item as Choice;
                        if (choice.Requires == "xps")
                        {
                            for (int h = 0; h < choice.Items.Length; h++)
                            {
                                if (choice.Items[h].GetType() == t)
                                {
                                    result = choice.Items[h];
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                    else if (item is Fallback && !found)
                    {
                        Fallback fallback = item as Fallback;
                        for (int l = 0; l < fallback.Items.Length; l++)
                        {
                            if (fallback.Items[l].GetType() == t)
                            {
                                result = fallback.Items[l];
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

    #region Disposer

    public void Dispose()
    {
        // The archive is disposed first. Streams obtained from its entries, such as PartStreams
        // values, are closed further down.
        xc.Dispose();
        fixed_doc_seq = null;

        if (fixed_document != null)
            fixed_document.Clear();

        if (fixed_pages != null)
            fixed_pages.Clear();

        resourceDictionaries.Clear();

        if (sFontTable != null)
            sFontTable.Clear();

        if (sImageTable != null)
        {
            // Bitmaps are gathered before Clear so they can still be disposed after the table is
            // emptied. Images of other types are dropped without disposal.
            List<PdfBitmap> bitmaps = new List<PdfBitmap>();
            foreach (PdfImage image in sImageTable.Values)
            {
                if (image is PdfBitmap)
                    bitmaps.Add((PdfBitmap)image);
            }
            sImageTable.Clear();

            for (int i = 0; i < bitmaps.Count; i++)
                bitmaps[i].Dispose();

            bitmaps.Clear();
        }

        if (sStreamTable != null)
        {
            foreach (Stream stream in sStreamTable.Values)
                stream.Close();

            sStreamTable.Clear();
        }

        if (doc_structure_stream != null)
            doc_structure_stream.Dispose();
    }
    #endregion
}
