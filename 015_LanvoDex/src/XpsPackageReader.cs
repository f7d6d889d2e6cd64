/*
 * Reads a ZIP-based XPS package and turns its XML entries into the schema objects the exporter
 * uses. Open finds the sequence entry, an optional structure entry and an optional part stream,
 * then deserializes each referenced document and records a locator for every page without parsing
 * the pages yet. Entries are found by exact name or by case-insensitive substring, and an entry
 * stored as several consecutive pieces is joined into one string before it is deserialized. Once
 * any text read contains a certain marker, fallbackUsed stays set, and every later deserialization
 * in the instance uses the namespace overrides from BuildOverrides. Font entries can be read back
 * with their first 32 bytes XORed against a key taken from the GUID in the entry name. Dispose
 * releases the archive, disposes cached bitmaps and streams, and clears the caches that callers
 * fill.
 */
using LanvoDex.Actions;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Schema.Mc;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Lifecycle is: construct, call Open, then use the getters; GetDocuments throws until Open has
/// run, and the Find methods only give indices into this instance's archive.
/// </summary>
internal class XpsPackageReader : IDisposable
{
    /// <summary>
    /// Holds every entry of the package; all lookups index into its Entries() list, so indices
    /// returned by the Find methods are valid only against this archive.
    /// </summary>
    private ZipArchive archive;
    /// <summary>
    /// Root object read first by ReadPackage; LoadDocuments walks its DocumentReference array, so
    /// it must be non-null before the documents load.
    /// </summary>
    private FixedDocumentSequence documentSequence;
    private DocumentStructure documentStructure;
    /// <summary>
    /// Data stream of an optional entry, shared with the archive entry rather than copied; it is
    /// rewound to 0 when opened and disposed in Dispose.
    /// </summary>
    private Stream partStream;
    /// <summary>
    /// Null until Open runs; GetDocuments throws ArgumentOutOfRangeException while it is null.
    /// </summary>
    private List<FixedDocument> documents;
    private List<FixedPage> pages;
    /// <summary>
    /// One locator per PageContent across all documents, in document order and then page order; the
    /// pages themselves are not deserialized here.
    /// </summary>
    private List<ResourceLocator> pageParts;
    /// <summary>
    /// Lazily created caches: this class creates them on the first Get call and empties them in
    /// Dispose, while callers add the entries.
    /// </summary>
    private Dictionary<string, PdfTrueTypeFont> fonts;
    private Dictionary<string, PdfImage> images;
    /// <summary>
    /// Pattern ReadPackage uses to find the sequence entry; each constructor builds it from its own
    /// constant.
    /// </summary>
    private Regex sequencePattern;
    /// <summary>
    /// Empty until DeserializeMatchingEntry reads a sequence through its piece-joining path and
    /// finds a declared encoding; DeserializeEntry uses it to pick the byte encoding for joined
    /// pieces.
    /// </summary>
    private string documentEncoding;
    /// <summary>
    /// Sticky flag: it is set when read XML text contains a marker after position 0 and is never
    /// reset, so from then on every deserialization applies BuildOverrides.
    /// </summary>
    private bool fallbackUsed;
    /// <summary>
    /// Streams handed out to callers are stored here so that Dispose can close each one.
    /// </summary>
    private Dictionary<string, Stream> streams;
    /// <summary>
    /// Filled outside this class; Dispose only clears it. Both constructors create it, so it is
    /// never null.
    /// </summary>
    internal Dictionary<string, ResourceDictionary> resourceDictionaries;

    public XpsPackageReader(string path)
    {
        this.sequencePattern = new Regex(PdfNamedAction.b("交冦亸兾兾凤冞", 10));
        this.documentEncoding = string.Empty;
        this.resourceDictionaries = new Dictionary<string, ResourceDictionary>();
        // The file must exist before the archive is loaded; a missing path fails at once with
        // FileNotFoundException instead of failing inside LoadFile.
        if (!File.Exists(path))
        {
            throw new FileNotFoundException(PdfNamedAction.b("冴冣冨兾兾凤冞", 10));
        }
        this.archive = new ZipArchive();
        this.archive.LoadFile(path);
    }

    public XpsPackageReader(Stream stream)
    {
        this.sequencePattern = new Regex(PdfNamedAction.b("䇵䇮䇽䇶䇮䇾䇡䇶䇲䇽䇶", 16));
        this.documentEncoding = string.Empty;
        this.resourceDictionaries = new Dictionary<string, ResourceDictionary>();
        if (!stream.CanRead && !stream.CanSeek)
        {
            throw new ArgumentException(PdfNamedAction.b("䇱䇮䇽䇶䇮䄺䇵䇡䇿䇡䇹䇸䇹䇺", 16));
        }
        this.archive = new ZipArchive();
        this.archive.OpenArchive(stream, true);
    }

    /// <summary>
    /// Reports the sticky flag set during deserialization; it can only change during Open or later
    /// Deserialize calls.
    /// </summary>
    public bool IsFallbackUsed()
    {
        return this.fallbackUsed;
    }

    /// <summary>
    /// Null until Open has run.
    /// </summary>
    public FixedDocumentSequence GetDocumentSequence()
    {
        return this.documentSequence;
    }

    /// <summary>
    /// Returns a copy of the list, so callers who add or remove items do not change the reader's
    /// own list.
    /// </summary>
    public FixedDocument[] GetDocuments()
    {
        if (this.documents == null)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("䇮䇮䇽冏冖䳼䄘䇮᥌冄", 12));
        }
        return this.documents.ToArray();
    }

    public FixedPage[] GetPages()
    {
        if (this.pages == null)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("䉹䉰䉿冏冖䳼䄘䇮᥌冄", 2));
        }
        return this.pages.ToArray();
    }

    /// <summary>
    /// Returns the live list, not a copy; it is null before Open.
    /// </summary>
    public List<ResourceLocator> GetPageParts()
    {
        return this.pageParts;
    }

    public Stream GetPartStream()
    {
        return this.partStream;
    }

    public DocumentStructure GetDocumentStructure()
    {
        return this.documentStructure;
    }

    /// <summary>
    /// Creates the cache on the first call, so callers always get the same non-null dictionary
    /// until Dispose clears it.
    /// </summary>
    public Dictionary<string, PdfTrueTypeFont> GetFonts()
    {
        if (this.fonts == null)
        {
            this.fonts = new Dictionary<string, PdfTrueTypeFont>();
        }
        return this.fonts;
    }

    public Dictionary<string, PdfImage> GetImages()
    {
        if (this.images == null)
        {
            this.images = new Dictionary<string, PdfImage>();
        }
        return this.images;
    }

    public Dictionary<string, Stream> GetStreams()
    {
        if (this.streams == null)
        {
            this.streams = new Dictionary<string, Stream>();
        }
        return this.streams;
    }

    /// <summary>
    /// Must run before the document getters; a failure in any step propagates and leaves the later
    /// fields unset.
    /// </summary>
    public void Open()
    {
        this.ReadPackage();
    }

    private void ReadPackage()
    {
        // The sequence is mandatory: DeserializeMatchingEntry throws ArgumentException when
        // neither the pattern, the rewritten pattern nor the relationship lookup finds it.
        this.documentSequence = (FixedDocumentSequence) this.DeserializeMatchingEntry(this.sequencePattern, typeof(FixedDocumentSequence));
        // The structure entry is optional; checking FindEntryIndex first avoids the exception
        // DeserializeEntry throws for a missing name.
        if (this.FindEntryIndex(PdfNamedAction.b("冗农冟冘儈儉冣冨兾兾凤冞", 1)) >= 0)
        {
            this.documentStructure = (DocumentStructure) this.DeserializeEntry(PdfNamedAction.b("冗农冟冘儈儉冣冨兾兾凤冞", 1), typeof(DocumentStructure));
        }
        if (this.FindEntryIndex(PdfNamedAction.b("冗农冗冘儈儉冣冨兾兾凤冞", 1)) >= 0)
        {
            // OpenEntryStream returns the archive's own entry stream, so it is rewound here for
            // its first reader.
            this.partStream = this.OpenEntryStream(PdfNamedAction.b("冗农冗冘儈儉冣冨兾兾凤冞", 1));
            if (this.partStream != null)
            {
                this.partStream.Position = 0L;
            }
        }
        // Runs last because it needs documentSequence; it also fills pageParts.
        this.LoadDocuments();
    }

    private void LoadDocuments()
    {
        this.documents = new List<FixedDocument>();
        DocumentReference[] references = this.documentSequence.DocumentReference;
        for (int i = 0; i < references.Length; i++)
        {
            DocumentReference reference = references[i];
            // Leading slashes are trimmed for the lookup, but the untrimmed Source is kept for the
            // root below.
            FixedDocument document = (FixedDocument) this.DeserializeEntry(this.TrimLeadingSlash(reference.Source), typeof(FixedDocument));
            string root = reference.Source;
            // Root keeps the folder part of Source: '/Documents/1/FixedDocument.fdoc' gives
            // '/Documents/1'. A Source whose only slash is at index 0, such as '/Doc.fdoc', or
            // that has no slash keeps the whole string, because separator is not above 0.
            int separator = root.LastIndexOf('/');
            if (separator > 0)
            {
                root = root.Substring(0, separator);
            }
            document.DocumentReferenceRoot = root;
            this.documents.Add(document);
        }
        this.LoadPageParts();
    }

    /// <summary>
    /// Behaves like OpenEntryStream: it throws ArgumentException when the name is not found and
    /// returns the shared entry stream without rewinding it.
    /// </summary>
    public Stream GetEntryStream(string name)
    {
        return this.OpenEntryStream(name);
    }

    private void LoadPageParts()
    {
        this.pageParts = new List<ResourceLocator>();
        foreach (FixedDocument document in this.documents)
        {
            PageContent[] pageContent = document.PageContent;
            for (int i = 0; i < pageContent.Length; i++)
            {
                // Each locator carries the owning document's root alongside the trimmed page
                // source.
                this.pageParts.Add(new ResourceLocator(this.TrimLeadingSlash(pageContent[i].Source), typeof(FixedPage), document.DocumentReferenceRoot));
            }
        }
    }

    /// <summary>
    /// Uses two strategies. A direct regex match deserializes that single entry. Otherwise the
    /// pattern is rewritten and every matching entry from the first hit onward is joined as pieces.
    /// For the sequence type only, a relationships lookup is tried before the method gives up with
    /// ArgumentException.
    /// </summary>
    private object DeserializeMatchingEntry(Regex pattern, Type type)
    {
        int index = this.archive.IndexOfMatch(pattern);
        object result = null;
        if (index >= 0)
        {
            // The entry is disposed at the end of this block, so result must be fully built before
            // the block is left.
            using (ZipEntry entry = this.archive.Entries()[index])
            {
                entry.DataStream.Position = 0L;
                StreamReader probe = new StreamReader(entry.DataStream);
                string text = probe.ReadToEnd();
                // The whole text is read once only to probe for the marker; a hit at index 0 does
                // not count, and only a later position sets the flag.
                if (text.IndexOf(PdfNamedAction.b("兿儏", 18)) > 0)
                {
                    this.fallbackUsed = true;
                }
                // The probe left the stream at its end, so it is rewound before the real read.
                entry.DataStream.Position = 0L;
                using (TextReader reader = new StreamReader(entry.DataStream))
                {
                    if (this.fallbackUsed)
                    {
                        XmlAttributeOverrides overrides = this.BuildOverrides(type.Name);
                        result = new XmlSerializer(type, overrides).Deserialize(reader);
                    }
                    else
                    {
                        result = new XmlSerializer(type).Deserialize(reader);
                    }
                }
                probe.Dispose();
            }
            return result;
        }

        // Removes every occurrence of a constant from the pattern text and appends it once at the
        // end, giving a second pattern that matches differently named entries.
        pattern = new Regex(pattern.ToString().Replace(PdfNamedAction.b("兾凤冞", 18), "") + PdfNamedAction.b("兾凤冞", 18));
        index = this.archive.IndexOfMatch(pattern);
        if (index == -1 && type == typeof(FixedDocumentSequence))
        {
            // The relationship lookup runs only for the sequence type; other types go straight to
            // the exception below.
            index = this.FindRelationshipTarget(PdfNamedAction.b("冴冣冨兾兾凤冞", 18));
        }
        if (index == -1)
        {
            throw new ArgumentException(PdfNamedAction.b("冐冴冗兾", 18) + pattern.ToString());
        }

        string content = string.Empty;
        // Joins the hit and every later matching entry in archive order; FindMatchingEntry returns
        // -1 when none remain, which ends the loop.
        while (index != -1)
        {
            using (ZipEntry piece = this.archive.Entries()[index])
            {
                if (piece.DataStream != null)
                {
                    piece.DataStream.Position = 0L;
                    StreamReader reader = new StreamReader(piece.DataStream);
                    string text = reader.ReadToEnd();
                    content = content + (string.IsNullOrEmpty(text) ? "" : text);
                    reader.Dispose();
                    // After each piece, anything after the last '>' is cut: '<a/>\0\0' has its
                    // last '>' at 3, so end is 4 and the text becomes '<a/>'. With no '>' at all,
                    // end is 0 and the text becomes empty.
                    int end = content.LastIndexOf('>') + 1;
                    if (end < content.Length)
                    {
                        content = content.Substring(0, end);
                    }
                }
            }
            index = this.FindMatchingEntry(pattern, index + 1);
        }

        // Joined text is re-encoded with Encoding.Default before deserialization, unlike
        // DeserializeEntry, which may choose the fixed code page.
        byte[] bytes = Encoding.Default.GetBytes(content);
        // Uses the same marker probe as the single-entry path, applied here to the joined text.
        if (content.IndexOf(PdfNamedAction.b("兿儏", 18)) > 0)
        {
            this.fallbackUsed = true;
        }
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            if (this.fallbackUsed)
            {
                XmlAttributeOverrides overrides = this.BuildOverrides(type.Name);
                result = new XmlSerializer(type, overrides).Deserialize(stream);
            }
            else
            {
                result = new XmlSerializer(type).Deserialize(stream);
            }
            if (type == typeof(FixedDocumentSequence))
            {
                // GetXmlDeclarationValue parses the joined text again. Only this path stores an
                // encoding, so a sequence read through the direct match leaves documentEncoding
                // empty.
                string encoding = this.GetXmlDeclarationValue(content, PdfNamedAction.b("亗亜儇亱丱", 18));
                if (!string.IsNullOrEmpty(encoding))
                {
                    this.documentEncoding = encoding;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Reads one named part. A direct entry is deserialized as it is, or through AlternateContent
    /// when its text starts with a marker. Other entries are joined with every later entry that
    /// FindEntryAfter matches.
    /// </summary>
    internal object DeserializeEntry(string name, Type type)
    {
        // When the marker occurs, the name is cut to start three characters after the marker's
        // start, and everything before it is discarded.
        int index = name.LastIndexOf(PdfNamedAction.b("冣冪冨兾兾凤冞", 16));
        if (index != -1)
        {
            index += 3;
            name = name.Substring(index);
        }
        index = this.FindEntryIndex(name);
        object result = null;
        if (index == -1)
        {
            throw new ArgumentException(PdfNamedAction.b("冐冴冗兾", 16) + name);
        }

        using (ZipEntry entry = this.archive.Entries()[index])
        {
            // This branch covers entries that have data and whose extension differs from a
            // constant; the others, including entries with a null stream, fall through to piece
            // joining.
            if (System.IO.Path.GetExtension(entry.FileName) != PdfNamedAction.b("兿儐", 16) && entry.DataStream != null)
            {
                // The stream is cast to MemoryStream and copied, so the probe and
                // SelectAlternateContent read their own copies and ToArray does not depend on the
                // stream position.
                byte[] data = (entry.DataStream as MemoryStream).ToArray();
                StreamReader probe = new StreamReader(new MemoryStream(data));
                string text = probe.ReadToEnd();
                probe.Dispose();
                // Content that starts with a constant is first tried as an AlternateContent
                // wrapper.
                if (text.StartsWith(PdfNamedAction.b("冟犪冞久冞", 16)))
                {
                    // A null result means no alternative matched the requested type, so the entry
                    // is then deserialized directly below.
                    result = this.SelectAlternateContent(data, type);
                    if (result != null)
                    {
                        return result;
                    }
                }
                entry.DataStream.Position = 0L;
                using (TextReader reader = new StreamReader(entry.DataStream))
                {
                    // fallbackUsed may have been set by an earlier read, so overrides can apply
                    // here even though this entry was not probed.
                    if (this.fallbackUsed)
                    {
                        XmlAttributeOverrides overrides = this.BuildOverrides(type.Name);
                        result = new XmlSerializer(type, overrides).Deserialize(reader);
                    }
                    else
                    {
                        result = new XmlSerializer(type).Deserialize(reader);
                    }
                }
                return result;
            }

            string content = string.Empty;
            while (index != -1)
            {
                using (ZipEntry piece = this.archive.ahro(index))
                {
                    // Pieces with no stream or an uncompressed size of 0 add nothing, but the
                    // search still advances.
                    if (piece.DataStream != null && piece.UncompressedSize != 0L)
                    {
                        piece.DataStream.Position = 0L;
                        StreamReader reader = new StreamReader(piece.DataStream);
                        content += reader.ReadToEnd();
                        reader.Dispose();
                    }
                    // FindEntryAfter returns an exact-name hit before it scans from index + 1;
                    // otherwise it returns the first later entry whose name contains name,
                    // ignoring case.
                    index = this.FindEntryAfter(name, index + 1);
                    if (index == -1)
                    {
                        // Unlike the other joining loops, trailing text after the last '>' is
                        // trimmed only once, after the final piece.
                        int end = content.LastIndexOf('>') + 1;
                        if (end < content.Length)
                        {
                            content = content.Substring(0, end);
                        }
                    }
                }
            }

            byte[] bytes;
            // The fixed code page is used when no encoding was recorded or when the recorded one
            // equals a constant, ignoring case; any other declared encoding falls back to
            // Encoding.Default.
            if (string.IsNullOrEmpty(this.documentEncoding) || this.documentEncoding.ToLower() == PdfNamedAction.b("冞久冞", 16))
            {
                bytes = Encoding.GetEncoding(0xfde9).GetBytes(content);
            }
            else
            {
                bytes = Encoding.Default.GetBytes(content);
            }
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                if (this.fallbackUsed)
                {
                    XmlAttributeOverrides overrides = this.BuildOverrides(type.Name);
                    result = new XmlSerializer(type, overrides).Deserialize(stream);
                }
                else
                {
                    result = new XmlSerializer(type).Deserialize(stream);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Only the first node is checked, so a document without a leading XML declaration yields an
    /// empty string; a key other than the two constants also yields an empty string.
    /// </summary>
    private string GetXmlDeclarationValue(string xml, string key)
    {
        XmlDocument document = new XmlDocument();
        // With no resolver, LoadXml does not fetch external resources such as a referenced DTD.
        document.XmlResolver = null;
        // Malformed XML makes LoadXml throw XmlException, which propagates to the caller.
        document.LoadXml(xml);
        string value = string.Empty;
        XmlDeclaration declaration = document.FirstChild as XmlDeclaration;
        if (declaration != null && key != null)
        {
            if (key == PdfNamedAction.b("亗亜儇亱丱", 9))
            {
                value = declaration.Encoding;
            }
            else if (key == PdfNamedAction.b("冣冪冨兾兾凤冞", 9))
            {
                value = declaration.Version;
            }
        }
        return value;
    }

    /// <summary>
    /// Returns the archive entry's own stream, not a copy, at whatever position it was last left.
    /// </summary>
    private Stream OpenEntryStream(string name)
    {
        int index = this.FindEntryIndex(name);
        if (index == -1)
        {
            throw new ArgumentException(PdfNamedAction.b("冐冴冗兾", 4) + name);
        }
        return this.archive.Entries()[index].DataStream;
    }

    private string TrimLeadingSlash(string name)
    {
        return name.TrimStart(new char[] { '/' });
    }

    public int FindEntryIndex(string name)
    {
        return this.FindEntryAfter(name, 0);
    }

    /// <summary>
    /// Empty or null names return -1. An exact match from the archive wins even when it lies before
    /// start. Only the fallback scan honours start; it compares after leading slashes are trimmed
    /// and ignores case, so 'pages/1.fpage' also matches 'Documents/1/Pages/1.fpage'.
    /// </summary>
    internal int FindEntryAfter(string name, int start)
    {
        if (string.IsNullOrEmpty(name))
        {
            return -1;
        }
        int index = this.archive.IndexOfEntry(name);
        if (index != -1)
        {
            return index;
        }
        name = this.TrimLeadingSlash(name);
        for (int i = start; i < this.archive.Entries().Count; i++)
        {
            if (this.archive.Entries()[i].FileName != null
                && this.archive.Entries()[i].FileName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Scans from start for the first entry name the regex matches; a null pattern or no match
    /// gives -1.
    /// </summary>
    internal int FindMatchingEntry(Regex pattern, int start)
    {
        if (pattern == null)
        {
            return -1;
        }
        for (int i = start; i < this.archive.Entries().Count; i++)
        {
            if (this.archive.Entries()[i].FileName != null
                && pattern.IsMatch(this.archive.Entries()[i].FileName))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The name must contain a '.', since the text after its first '.' is taken as the extension.
    /// It must also exist in the archive, because index is used without a -1 check. Only a matching
    /// extension triggers the XOR decoding; any other entry is copied whole into a new
    /// MemoryStream.
    /// </summary>
    public Stream OpenObfuscatedFont(string name)
    {
        MemoryStream output = new MemoryStream();
        // Removes a three-character prefix repeatedly, so stacked copies are all stripped.
        while (name.StartsWith(PdfNamedAction.b("亪凤冚", 10)))
        {
            name = name.Substring(3);
        }
        int index = this.FindEntryIndex(name);
        string extension = name.Split(new char[] { '.' })[1];
        if (extension.ToLower() == PdfNamedAction.b("亪凤冚", 10))
        {
            // The key source is the file name between the last '/' and the last '.':
            // 'Fonts/{guid}.x' gives the GUID text, which new Guid must parse, or a
            // FormatException is thrown.
            int start = name.LastIndexOf('/') + 1;
            int length = name.LastIndexOf('.') - start;
            string key = name.Substring(start, length);
            Guid guid = new Guid(key);
            // Reformats the parsed GUID with a constant format string before it is used as the hex
            // key.
            key = guid.ToString(PdfNamedAction.b("亪凤冚", 10));
            Stream source = this.archive.Entries()[index].DataStream;
            source.Position = 0L;
            this.DeobfuscateFont(source, output, key);
            // Returned with its position after the last written byte.
            return output;
        }
        Stream stream = this.archive.Entries()[index].DataStream;
        stream.Position = 0L;
        int size = (int) stream.Length;
        byte[] buffer = new byte[size];
        stream.Read(buffer, 0, size);
        return new MemoryStream(buffer);
    }

    /// <summary>
    /// Decodes the named entry with the same GUID-derived XOR key as the font opener above, but
    /// without checking the extension. It parses the result as TrueTypeFont3 and maps the
    /// descriptor's bold and italic flags to a FontStyle, Regular when neither is set. Lookup and
    /// parse failures are not caught; only the decoded buffer is released in finally.
    /// </summary>
    public System.Drawing.FontStyle ReadFontStyle(string name)
    {
        System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
        MemoryStream output = new MemoryStream();
        try
        {
            int index = this.FindEntryIndex(name);
            int start = name.LastIndexOf('/') + 1;
            int length = name.LastIndexOf('.') - start;
            string key = name.Substring(start, length);
            Guid guid = new Guid(key);
            key = guid.ToString(PdfNamedAction.b("䇮冒冓", 3));
            Stream source = this.archive.Entries()[index].DataStream;
            source.Position = 0L;
            this.DeobfuscateFont(source, output, key);
            BinaryReader binaryReader = new BinaryReader(output);
            TrueTypeFont3 font = new TrueTypeFont3(binaryReader);
            FontRecord descriptor = font.GetFontDescriptor();
            // Bold and italic together are tested first, so the single-flag branches cannot hide
            // the combined style.
            if (descriptor.IsBold() && font.GetFontDescriptor().IsItalic())
            {
                style = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
            }
            else if (font.GetFontDescriptor().IsBold())
            {
                style = System.Drawing.FontStyle.Bold;
            }
            else if (font.GetFontDescriptor().IsItalic())
            {
                style = System.Drawing.FontStyle.Italic;
            }
        }
        finally
        {
            if (output != null)
            {
                output.Dispose();
            }
        }
        return style;
    }

    /// <summary>
    /// The first 32 characters of key are read as 16 hex byte pairs, so key must start with at
    /// least 32 hex digits. Only the first 32 bytes of source change; the rest is copied unchanged
    /// in 4096-byte chunks.
    /// </summary>
    private void DeobfuscateFont(Stream source, Stream destination, string key)
    {
        byte[] keyBytes = new byte[16];
        for (int i = 0; i < keyBytes.Length; i++)
        {
            keyBytes[i] = Convert.ToByte(key.Substring(i * 2, 2), 16);
        }
        byte[] buffer = new byte[32];
        source.Read(buffer, 0, 32);
        for (int i = 0; i < 32; i++)
        {
            // Key bytes are applied in reverse: i = 0 uses keyBytes[15], i = 15 uses keyBytes[0],
            // and i = 16 wraps back to keyBytes[15].
            int keyIndex = keyBytes.Length - i % keyBytes.Length - 1;
            buffer[i] = (byte) (buffer[i] ^ keyBytes[keyIndex]);
        }
        destination.Write(buffer, 0, 32);
        buffer = new byte[4096];
        int read;
        while ((read = source.Read(buffer, 0, 4096)) > 0)
        {
            destination.Write(buffer, 0, read);
        }
    }

    /// <summary>
    /// A name that is not found throws a plain Exception. An entry whose name lacks a constant is
    /// returned as its own rewound stream; any other entry is joined with later matching entries
    /// into a new MemoryStream.
    /// </summary>
    public Stream ReadXmlEntry(string name)
    {
        int index = this.FindEntryIndex(name);
        if (index == -1)
        {
            throw new Exception(PdfNamedAction.b("冐冴冗兾", 0));
        }
        if (this.archive.Entries()[index].FileName.IndexOf(PdfNamedAction.b("兿儐", 0)) < 0)
        {
            Stream stream = this.archive.Entries()[index].DataStream;
            stream.Position = 0L;
            return stream;
        }
        string content = string.Empty;
        while (index != -1)
        {
            ZipEntry entry = this.archive.Entries()[index];
            entry.DataStream.Position = 0L;
            StreamReader reader = new StreamReader(entry.DataStream);
            string text = reader.ReadToEnd();
            content = content + (string.IsNullOrEmpty(text) ? "" : text);
            // Trims after each piece as DeserializeMatchingEntry does: text past the last '>' is
            // dropped.
            int end = content.LastIndexOf('>') + 1;
            if (end < content.Length)
            {
                content = content.Substring(0, end);
            }
            index = this.FindEntryAfter(name, index + 1);
        }
        // Encoded with Encoding.Default whatever documentEncoding holds.
        byte[] bytes = Encoding.Default.GetBytes(content);
        return new MemoryStream(bytes);
    }

    /// <summary>
    /// Picks an override set by comparing typeName with five constants; a null or unmatched name
    /// yields empty overrides, which deserialize as if none had been given.
    /// </summary>
    internal XmlAttributeOverrides BuildOverrides(string typeName)
    {
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        if (typeName == null)
        {
            return overrides;
        }
        if (typeName == PdfNamedAction.b("冋冬冄冞冦冚再冡农冑冻", 1))
        {
            overrides = this.SequenceOverrides();
        }
        else if (typeName == PdfNamedAction.b("冇冋冟冀冝冈军冟冉冈", 1))
        {
            overrides = this.StructureOverrides();
        }
        else if (typeName == PdfNamedAction.b("冄册冗冋冇册农冀农", 1))
        {
            overrides = this.DocumentOverrides();
        }
        else if (typeName == PdfNamedAction.b("冉冋冏冗冃冏冓农冞冁", 1))
        {
            overrides = this.PageOverrides();
        }
        else if (typeName == PdfNamedAction.b("冓冏册农冇冘", 1))
        {
            overrides = this.ResourceDictionaryOverrides();
        }
        return overrides;
    }

    /// <summary>
    /// One XmlAttributes instance is shared by every type added, so each type gets the same root
    /// namespace.
    /// </summary>
    private XmlAttributeOverrides SequenceOverrides()
    {
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute attribute = new XmlRootAttribute();
        attribute.Namespace = PdfNamedAction.b("䂒륔룂亪唬㆛㆙㆚㆝䂓", 15);
        attributes.XmlRoot = attribute;
        overrides.Add(typeof(FixedDocumentSequence), attributes);
        overrides.Add(typeof(DocumentReference), attributes);
        return overrides;
    }

    private XmlAttributeOverrides StructureOverrides()
    {
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute attribute = new XmlRootAttribute();
        attribute.Namespace = PdfNamedAction.b("䃧䡩䂂吥唬㆑㆙㆚㆝䂓", 1);
        attributes.XmlRoot = attribute;
        overrides.Add(typeof(DocumentStructure), attributes);
        overrides.Add(typeof(Outline), attributes);
        overrides.Add(typeof(DocumentOutline), attributes);
        overrides.Add(typeof(OutlineEntry), attributes);
        overrides.Add(typeof(Story), attributes);
        overrides.Add(typeof(StoryFragmentReference), attributes);
        return overrides;
    }

    private XmlAttributeOverrides DocumentOverrides()
    {
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute attribute = new XmlRootAttribute();
        attribute.Namespace = PdfNamedAction.b("䁘理䀳吥唬㆑㆙㆚㆝䂓", 0);
        attributes.XmlRoot = attribute;
        overrides.Add(typeof(FixedDocument), attributes);
        overrides.Add(typeof(PageContent), attributes);
        overrides.Add(typeof(LinkTarget), attributes);
        return overrides;
    }

    private XmlAttributeOverrides PageOverrides()
    {
        // XmlAttributeOverrides.Add throws InvalidOperationException when the same type and member
        // are added twice, so each type may appear only once per kind of entry in these lists.
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute attribute = new XmlRootAttribute();
        attribute.Namespace = PdfNamedAction.b("䃁䢬䡊吥唬㆑㆙㆚㆝䂓", 14);
        attributes.XmlRoot = attribute;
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
        // The enum types get their namespace through XmlType rather than XmlRoot, on a fresh
        // XmlAttributes, so they do not share the root settings above.
        attributes = new XmlAttributes();
        XmlTypeAttribute attribute2 = new XmlTypeAttribute();
        attribute2.Namespace = PdfNamedAction.b("䃁䢬䡊吥唬㆑㆙㆚㆝䂓", 14);
        attributes.XmlType = attribute2;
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
    /// Adds a root namespace for each type. With a second XmlAttributes, it also maps the member
    /// named by a constant on each type to an XML attribute in that namespace. Type-level and
    /// member-level entries are separate keys, so adding a type twice here does not clash.
    /// </summary>
    private XmlAttributeOverrides ResourceDictionaryOverrides()
    {
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute attribute = new XmlRootAttribute();
        attribute.Namespace = PdfNamedAction.b("òīîįØĦ眍憔", 2);
        attributes.XmlRoot = attribute;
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
        XmlAttributeAttribute attribute2 = new XmlAttributeAttribute();
        attribute2.Namespace = PdfNamedAction.b("òīîįØĦ眍憔", 2);
        attributes.XmlAttribute = attribute2;
        overrides.Add(typeof(PathGeometry), PdfNamedAction.b("òīîįØ", 2), attributes);
        overrides.Add(typeof(Canvas), PdfNamedAction.b("òīîįØ", 2), attributes);
        overrides.Add(typeof(Glyphs), PdfNamedAction.b("òīîįØ", 2), attributes);
        overrides.Add(typeof(ImageBrush), PdfNamedAction.b("òīîįØ", 2), attributes);
        overrides.Add(typeof(LinearGradientBrush), PdfNamedAction.b("òīîįØ", 2), attributes);
        overrides.Add(typeof(MatrixTransform), PdfNamedAction.b("òīîįØ", 2), attributes);
        overrides.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), PdfNamedAction.b("òīîįØ", 2), attributes);
        overrides.Add(typeof(RadialGradientBrush), PdfNamedAction.b("òīîįØ", 2), attributes);
        overrides.Add(typeof(SolidColorBrush), PdfNamedAction.b("òīîįØ", 2), attributes);
        overrides.Add(typeof(VisualBrush), PdfNamedAction.b("òīîįØ", 2), attributes);
        return overrides;
    }

    /// <summary>
    /// Reads the single Relationship from the named relationships entry and returns the archive
    /// index of its Target with leading slashes removed. Only exact names are used, and any missing
    /// piece gives -1.
    /// </summary>
    private int FindRelationshipTarget(string relationshipsName)
    {
        int target = -1;
        int index = this.archive.IndexOfEntry(relationshipsName);
        if (index == -1)
        {
            return target;
        }
        using (ZipEntry entry = this.archive.Entries()[index])
        {
            if (entry.DataStream != null)
            {
                entry.DataStream.Position = 0L;
                Relationship relationship = null;
                using (TextReader reader = new StreamReader(entry.DataStream))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Relationships));
                    relationship = (serializer.Deserialize(reader) as Relationships).Relationship;
                }
                if (relationship != null)
                {
                    string path = relationship.Target.TrimStart(new char[] { '/' });
                    target = this.archive.IndexOfEntry(path);
                }
            }
        }
        return target;
    }

    /// <summary>
    /// Deserializes the bytes as AlternateContent and scans its items in order. A Choice counts
    /// only when Requires equals a constant; a Fallback always counts. The first item holding an
    /// entry whose runtime type equals type exactly wins, so subclasses do not match, and null
    /// means nothing matched.
    /// </summary>
    private object SelectAlternateContent(byte[] data, Type type)
    {
        object result = null;
        bool found = false;
        using (MemoryStream stream = new MemoryStream(data))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AlternateContent));
            AlternateContent content = serializer.Deserialize(stream) as AlternateContent;
            if (content != null)
            {
                object[] items = content.Items;
                for (int i = 0; i < items.Length; i++)
                {
                    // Once a match is found, the remaining items are skipped; the break below only
                    // leaves the inner loop.
                    if (found)
                    {
                        continue;
                    }
                    object item = items[i];
                    if (item is Choice)
                    {
                        Choice choice = item as Choice;
                        if (choice.Requires != PdfNamedAction.b("òĬĪĮ兟", 9))
                        {
                            continue;
                        }
                        for (int j = 0; j < choice.Items.Length; j++)
                        {
                            if (choice.Items[j].GetType() == type)
                            {
                                result = choice.Items[j];
                                found = true;
                                break;
                            }
                        }
                    }
                    else if (item is Fallback)
                    {
                        Fallback fallback = item as Fallback;
                        for (int j = 0; j < fallback.Items.Length; j++)
                        {
                            if (fallback.Items[j].GetType() == type)
                            {
                                result = fallback.Items[j];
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
    /// Releases the archive first and then clears the caches.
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
        this.resourceDictionaries.Clear();
        if (this.fonts != null)
        {
            this.fonts.Clear();
        }
        if (this.images != null)
        {
            // Bitmaps are collected before Clear and disposed after it, so the dictionary no
            // longer refers to them when they are released; other PdfImage kinds are only dropped.
            List<PdfBitmap> bitmaps = new List<PdfBitmap>();
            foreach (PdfImage image in this.images.Values)
            {
                if (image is PdfBitmap)
                {
                    bitmaps.Add((PdfBitmap) image);
                }
            }
            this.images.Clear();
            for (int i = 0; i < bitmaps.Count; i++)
            {
                bitmaps[i].Dispose();
            }
            bitmaps.Clear();
        }
        if (this.streams != null)
        {
            // Every stream that callers stored in the cache is closed here, so such streams cannot
            // be used after Dispose.
            foreach (Stream stream in this.streams.Values)
            {
                stream.Close();
            }
            this.streams.Clear();
        }
        if (this.partStream != null)
        {
            this.partStream.Dispose();
        }
    }
}
