/*
 * Builds a table of object numbers for a PDF-style file from a seekable, readable stream and
 * resolves indirect references through it. The constructor finds the start of the cross-reference
 * data near the end of the stream and parses that section. It then follows links to earlier
 * sections, filling objectEntries, and keeps the first dictionary it parsed as the trailer.
 * Entries come from text tables (ReadXrefSection) or binary stream tables (LoadCompressedObjects),
 * and the first entry recorded for a number is never replaced. ResolveObject later reads each
 * object on demand, from the main stream or from inside a decoded object stream, and caches it on
 * its ObjectEntry.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class PdfCrossRefReader {
    private Stream stream;
    private PdfLexer lexer;
    private PdfNull parser;
    /// <summary>
    /// Keyed by object number and filled only while sections are parsed. An existing key is never
    /// overwritten, so the section read first decides each number.
    /// </summary>
    internal Dictionary<long, ObjectEntry> objectEntries;
    private PdfDictionary trailer;
    private PdfCatalog catalog;
    /// <summary>
    /// Offset of the first section parsed, which the constructor's fallback search may move
    /// forward.
    /// </summary>
    private long startXref;
    private EncryptionHandler securityHandler;
    private PdfDocumentWriter2 writer;
    /// <summary>
    /// Both describe only the last text section read by ReadXrefSection; each section overwrites
    /// them.
    /// </summary>
    internal long FirstObjectNumber;
    internal long ObjectCount;

    /// <summary>
    /// Yields null, not an exception, for a number with no entry.
    /// </summary>
    internal ObjectEntry this[long A_0] => GetEntry(A_0);

    [System.Runtime.CompilerServices.SpecialName]
    internal ObjectEntry GetEntry(long A_0)
    {
        return objectEntries.ContainsKey(A_0) ? objectEntries[A_0] : null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long EntryCount()
    {
        return objectEntries.Count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfCatalog Catalog()
    {
        PdfObject a;
        // Cached once found. While the trailer value is not a catalog, every call raises
        // PdfDocumentException again.
        if (PdfCatalog.AreEqual(catalog, null)) {
            a = Trailer().GetValue("");
            if (a is PdfCatalog) {
                catalog = a as PdfCatalog;
            } else {
                throw new LanvoDex.Exceptions.PdfDocumentException("");
            }
        }
        return catalog;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Stream BaseStream()
    {
        return stream;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal long StartXref()
    {
        return startXref;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfLexer Lexer()
    {
        if (lexer == null) {
            lexer = new PdfLexer(stream);
        }
        return lexer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfNull Parser()
    {
        // Built on Lexer(), so this parser reads the stream given to the constructor even when the
        // constructor parses a truncated copy.
        if (parser == null) {
            parser = new PdfNull(this, Lexer(), writer);
        }
        return parser;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PdfDictionary Trailer()
    {
        return trailer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal EncryptionHandler SecurityHandler()
    {
        return securityHandler;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSecurityHandler(EncryptionHandler A_0)
    {
        // Objects already cached on an ObjectEntry are not passed through a handler set later, so
        // this must be set before objects are resolved.
        if (A_0 == null) {
            throw new ArgumentNullException("");
        }
        securityHandler = A_0;
    }

    ~PdfCrossRefReader()
    {
        // Only drops the reference; the stream is not closed here.
        stream = null;
    }

    /// <summary>
    /// One parser per decoded object stream, so repeated lookups into the same stream reuse its
    /// lexer.
    /// </summary>
    private Dictionary<ContentStream, PdfNull> objectStreamParsers = new Dictionary<ContentStream, PdfNull>();
    private Dictionary<long, ContentStream> objectStreams = new Dictionary<long, ContentStream>();

    public PdfCrossRefReader(Stream A_0, PdfDocumentWriter2 A_1) {
        PdfLexer a;
        PdfNull b;
        long c, d;
        string e;
        Stream f;
        byte[] g;
        string h;
        long i;
        PdfDictionary l;

        // The stream must allow seeking and reading because sections are reached by absolute
        // offsets.
        if (A_0 == null)
            throw new ArgumentNullException("");
        if (!A_0.CanSeek)
            throw new LanvoDex.Exceptions.PdfDocumentException("");
        if (!A_0.CanRead)
            throw new LanvoDex.Exceptions.PdfDocumentException("");
        if (A_1 == null)
            throw new ArgumentNullException("");
        stream = A_0;
        writer = A_1;
        objectEntries = new Dictionary<long, ObjectEntry>();
        a = Lexer();
        b = Parser();
        // c is the stream length and d the position FindLast reports; the five bytes after d are
        // taken as the end of the usable data.
        c = a.Seek(0L, SeekOrigin.End);
        d = a.FindLast("", "");
        // When more data follows and its first token is non-empty and does not start with NUL, the
        // first d + 5 bytes are copied into memory and parsed instead. Example: length 1000 and d
        // 900 copy 905 bytes. The fields lexer, parser and stream stay on the original data.
        if (c != d + 5L) {
            a.SetPosition(d + 5L);
            e = a.ReadToken();
            if (e != string.Empty) {
                if (e[0] != 0) {
                    f = new MemoryStream();
                    stream.Position = 0L;
                    g = new byte[d + 5L];
                    stream.Read(g, 0, g.Length);
                    f.Write(g, 0, g.Length);
                    a = new PdfLexer(f);
                    b = new PdfNull(this, a, writer);
                }
            }
        }
        // From here a and b may read the copy. If ReadStartXref throws, the raw FindLast position
        // is used as the start offset.
        c = a.FindLast("", "");
        b.Seek(c);
        try {
            c = b.ReadStartXref();
        } catch (Exception) {
            c = a.FindLast("", "");
        }
        startXref = c;
        b.Seek(c);
        h = a.ReadToken();
        // A non-numeric first token at the start offset lets a position from FindFirst replace it,
        // but only when that position lies past the current offset.
        if (h != "" && !char.IsNumber(h[0])) {
            i = a.FindFirst("");
            if (i > c) {
                c = i;
                startXref = c;
            }
        }
        b.Seek(c);
        // The first section's dictionary becomes the trailer; later dictionaries are only read for
        // their link.
        l = b.ParseXref(objectEntries, this) as PdfDictionary;
        trailer = l;
        // Follows each dictionary's stored offset to an earlier section until the offset is zero
        // or negative. Older sections only fill numbers not yet present.
        while (l.ContainsKey("")) {
            c = (l.GetValue("") as PdfNumber).GetStatus();
            if (c <= 0L)
                break;
            b.Seek(c);
            l = b.ParseXref(objectEntries, this) as PdfDictionary;
        }
    }

    public PdfObject ResolveObject(PdfObject A_0)
    {
        PdfObject a;
        IndirectReference b;
        ObjectEntry c;
        PdfNull d;
        long e;
        IBoolLong f;

        if (A_0 == null)
            throw new ArgumentNullException("");
        b = A_0 as IndirectReference;
        if (b == null)
            return A_0;
        c = GetEntry(b.ObjectNumber);
        // An unknown object number gives a new PrimitiveState instead of throwing.
        if (c == null)
            return new PrimitiveState();
        // Saving mode is switched on only while the writer saves, and it is switched off again at
        // the end of every lookup that gets this far.
        if (writer.IsSaving()) {
            c.Value().SetSavingMode(true);
        }
        d = c.Value();
        // For a packed entry the first call computes and caches its position inside the object
        // stream.
        e = c.ComputeOffset();
        // A cached object skips parsing, though the offset above is still computed.
        if (c.Object != null) {
            a = c.Object;
        } else if (c.Reference() != null) {
            // Packed objects are read with a plain ReadObject at their position inside the stream,
            // and only they pass through the security handler here. Main-stream objects go through
            // ParseAt.
            a = ReadObjectAt(d, e);
            if (SecurityHandler() != null) {
                if (a is PdfDictionary) {
                    (a as PdfDictionary).SetEncrypted(true);
                }
                f = a as IBoolLong;
                if (f != null) {
                    f.Write(SecurityHandler(), b.ObjectNumber);
                }
            }
        } else {
            a = d.ParseAt(e);
        }
        c.Object = a;
        c.Value().SetSavingMode(false);
        return a;
    }

    public byte[] GetStreamBytes(PdfObject A_0)
    {
        ContentStream a;
        if (A_0 == null)
            throw new ArgumentNullException("");
        a = ResolveObject(A_0) as ContentStream;
        if (a != null)
            return a.ToBytes();
        return null;
    }

    internal void LoadCompressedObjects(ContentStream A_0, Dictionary<long, ObjectEntry> A_1) {
        int b;
        List<IndexPair> a;
        if (A_0 == null)
            throw new LanvoDex.Exceptions.PdfDocumentException("");
        A_0.WriteObjectTree();
        a = ReadIndexPairs(A_0);
        // Each ReadCompressedEntries call returns its byte cursor, and that cursor starts the next
        // call, so subsections are decoded back to back from one run of rows.
        b = 0;
        foreach (IndexPair c in a) {
            b = ReadCompressedEntries(A_0, c, A_1, b);
        }
    }

    internal void ReadXrefSection(PdfNull A_0, Dictionary<long, ObjectEntry> A_1) {
        long c;
        char d;
        ObjectEntry e;
        long f;
        PdfNumber a;
        int b;

        // The section header gives the first object number and the entry count. Each line then
        // gives an offset, a generation and a type character.
        a = A_0.ReadObject() as PdfNumber;
        FirstObjectNumber = a.GetStatus();
        a = A_0.ReadObject() as PdfNumber;
        ObjectCount = a.GetStatus();
        for (b = 0; b < ObjectCount; b++) {
            a = A_0.ReadObject() as PdfNumber;
            c = a.GetStatus();
            a = A_0.ReadObject() as PdfNumber;
            // The generation is read and discarded.
            a.GetStatus();
            d = A_0.ReadChar();
            // Only entries of type n create entries. Object number is FirstObjectNumber plus the
            // line index.
            if (d == 'n') {
                e = new ObjectEntry(ObjectType.Normal, c, null, this);
                f = FirstObjectNumber + b;
                if (!A_1.ContainsKey(f))
                    A_1[f] = e;
            } else if (d == 'f') {
                // Shifts later lines down by one. Example: header 1 3 with lines f, n, n gives
                // FirstObjectNumber 0, so the two n lines become objects 1 and 2.
                if (FirstObjectNumber == 1L)
                    FirstObjectNumber--;
            }
        }
    }

    private PdfNull GetObjectStreamParser(XrefEntry A_0) {
        ContentStream a;
        PdfNull b;
        PdfLexer c;

        // A null reference means a main-stream object, which uses the shared parser.
        if (A_0 == null)
            return parser;
        a = A_0.LoadedObject();
        b = null;
        if (objectStreamParsers.ContainsKey(a)) {
            b = objectStreamParsers[a];
        } else {
            // Reads the stream's decoded bytes through a read-only MemoryStream.
            c = new PdfLexer(new MemoryStream(a.ToBytes(), false));
            b = new PdfNull(this, c, writer);
            objectStreamParsers[a] = b;
        }
        return b;
    }

    private ContentStream LoadObjectStream(long A_0) {
        ContentStream a;
        ObjectEntry b;
        PdfNull c;

        if (objectStreams.ContainsKey(A_0))
            return objectStreams[A_0];
        b = GetEntry(A_0);
        c = b.Value();
        // The object number must have an entry whose object is a stream. The stream is passed
        // through the security handler before use, then cached.
        a = c.ParseAt(b.ComputeOffset()) as ContentStream;
        a.Write(SecurityHandler(), A_0);
        a.WriteObjectTree();
        objectStreams[A_0] = a;
        return a;
    }

    private List<IndexPair> ReadIndexPairs(ContentStream A_0) {
        PdfObject c;
        PdfArray d;
        int e;
        List<IndexPair> a = new List<IndexPair>();
        int b = 0;
        // The first value must be nonzero. If the second value is absent, it becomes the count of
        // one pair starting at object 0.
        b = (A_0.GetValue("") as PdfNumber).GetStatus();
        if (b != 0) {
            c = A_0.GetValue("");
            if (c != null) {
                d = ResolveObject(c) as PdfArray;
                if (d != null) {
                    // The array holds start and count pairs, so an odd length is rejected.
                    // Example: [0 5 10 3] gives (0,5) and (10,3).
                    if (((d.Count) & 1) != 0) {
                        throw new LanvoDex.Exceptions.PdfDocumentException("");
                    }
                    e = 0;
                    while (e < d.Count) {
                        int f = 0;
                        int g = 0;
                        f = ((d.GetAt(e) as PdfNumber)).GetStatus();
                        e++;
                        g = ((d.GetAt(e) as PdfNumber)).GetStatus();
                        a.Add(new IndexPair(f, g));
                        e++;
                    }
                } else {
                    throw new LanvoDex.Exceptions.PdfDocumentException("");
                }
            } else {
                a.Add(new IndexPair(b));
            }
        } else {
            throw new LanvoDex.Exceptions.PdfDocumentException("");
        }
        return a;
    }

    private int ReadCompressedEntries(ContentStream A_0, IndexPair A_1, Dictionary<long, ObjectEntry> A_2, int A_3) {
        long[] f;
        byte[] g;
        int h, i, l, m, n;
        long o;
        XrefEntry p;
        ObjectEntry r;
        long s;
        int a = A_3;
        // The widths array gives the byte width of each field in a row.
        PdfArray b = ResolveObject(A_0.GetValue("")) as PdfArray;
        int c = b.Count;
        int[] d = new int[c];
        int e = 0;
        while (e < c) {
            d[e] = ((b.GetAt(e) as PdfNumber)).GetStatus();
            e++;
        }
        // Holds at least three slots so that the type field and the two fields after it can be
        // indexed even when fewer widths are given.
        f = new long[Math.Max(c, 3)];
        g = A_0.ToBytes();
        h = 0;
        i = A_1.Value;
        while (h < i) {
            l = 0;
            while (l < c) {
                m = 0;
                n = 0;
                // Each field is read big-endian, and a width of 0 leaves it 0. Example: widths
                // [1,2,1] and bytes 01 00 2A 00 give {1, 42, 0}, a type-1 entry at offset 42.
                while (n < d[l]) {
                    if (a < 0 || a >= g.Length)
                        throw new LanvoDex.Exceptions.PdfDocumentException("");
                    m <<= 8;
                    m += g[a++];
                    n++;
                }
                f[l] = m;
                l++;
            }
            o = 0L;
            p = null;
            // Type 1 stores an offset. Type 2 stores the containing stream's number and an index,
            // loaded lazily through LoadObjectStream. Type 0 adds no entry.
            if (f[0] == 1L) {
                o = f[1];
            } else if (f[0] == 2L) {
                p = new XrefEntry(f[1], f[2], new ObjectLoader(LoadObjectStream));
            }
            r = null;
            if (f[0] != 0L) {
                r = new ObjectEntry((ObjectType)f[0], o, p, this);
            }
            if (r != null) {
                // Row h of a subsection belongs to object Number + h, and an existing number keeps
                // its entry.
                s = A_1.Number + h;
                if (!A_2.ContainsKey(s))
                    A_2[s] = r;
            }
            h++;
        }
        return a;
    }

    private PdfObject ReadObjectAt(PdfNull A_0, long A_1) {
        // Moves the shared parser, so callers cannot rely on its earlier position.
        A_0.SetPosition(A_1);
        PdfObject a = A_0.ReadObject();
        return a;
    }

    /// <summary>
    /// Locates a packed object: streamNumber is the number of the containing object stream and
    /// index its position among that stream's objects. Generation() returns the index and Offset()
    /// returns the stream number.
    /// </summary>
    internal class XrefEntry {
        private long streamNumber;
        private long index;
        private ContentStream stream;
        private ObjectLoader loader;

        [System.Runtime.CompilerServices.SpecialName]
        public ContentStream LoadedObject()
        {
            // The loader runs once and its result is reused.
            if (stream == null) {
                stream = loader(streamNumber);
            }
            return stream;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public long Generation()
        {
            return index;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal long Offset()
        {
            return streamNumber;
        }

        public XrefEntry(long A_0, long A_1, ObjectLoader A_2) {
            streamNumber = A_0;
            index = A_1;
            loader = A_2;
        }
    }

    internal class ObjectEntry {
        private ObjectType type;
        private XrefEntry xrefEntry;
        private PdfNull parser;
        private long offset;
        private PdfCrossRefReader owner;
        public PdfObject Object;

        [System.Runtime.CompilerServices.SpecialName]
        public ObjectType Type()
        {
            return type;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PdfNull Value()
        {
            // Resolves to the main parser or to the parser of the containing object stream, and is
            // cached.
            if (parser == null)
                parser = owner.GetObjectStreamParser(xrefEntry);
            return parser;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public long ComputeOffset()
        {
            PdfNull a;
            int b;
            int[] d;
            int e;
            PdfObject f;
            long g;

            // Packed entries are built with offset 0, so they compute it here once. A main-stream
            // entry at offset 0 is returned as is.
            if (offset == 0L) {
                a = Value();
                a.SetPosition(0L);
                b = 0;
                if (Reference() != null) {
                    var c = Reference().LoadedObject().GetValue("");
                    b = (c as PdfNumber).GetStatus();
                    // The stream's object count must lie between 0 and its decoded length.
                    if (b < 0 || b > Reference().LoadedObject().ToBytes().Length)
                        throw new LanvoDex.Exceptions.PdfDocumentException("" + Reference().Offset());
                    d = new int[b * 2];
                    // The parser's object stack is cleared before and after reading the header
                    // pairs, so those numbers do not remain on it.
                    Value().ObjectStack().Clear();
                    e = 0;
                    // Reads count pairs of object number and relative offset from the start of the
                    // decoded stream.
                    while (e < b) {
                        f = a.ReadObject();
                        if (f is PdfNumber) {
                            d[e * 2] = (f as PdfNumber).GetStatus();
                        }
                        f = a.ReadObject();
                        if (f is PdfNumber) {
                            d[e * 2 + 1] = (f as PdfNumber).GetStatus();
                        }
                        e++;
                    }
                    Value().ObjectStack().Clear();
                    g = Reference().Generation();
                    // Offset is the pair's relative offset plus the stream's base value. Example:
                    // index 1, pairs (12,0),(15,40) and base 30 give 70.
                    if (g >= 0L && g * 2L < d.Length) {
                        offset = d[g * 2L + 1L];
                        var h = Reference().LoadedObject().GetValue("");
                        long j = (h as PdfNumber).GetStatus();
                        offset += j;
                    } else {
                        throw new LanvoDex.Exceptions.PdfDocumentException("" + Reference().Offset());
                    }
                }
            }
            return offset;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public XrefEntry Reference()
        {
            return xrefEntry;
        }

        public static long GetOffset(ObjectEntry A_0)
        {
            // Same as calling ComputeOffset on the entry.
            return A_0.ComputeOffset();
        }

        public ObjectEntry(ObjectType A_0, long A_1, XrefEntry A_2, PdfCrossRefReader A_3) {
            type = A_0;
            offset = A_1;
            xrefEntry = A_2;
            owner = A_3;
        }
    }

    /// <summary>
    /// Number is the first object number of a subsection and Value its entry count.
    /// </summary>
    private struct IndexPair {

        public int Number;
        public int Value;

        public IndexPair(int A_0, int A_1) {
            Number = A_0;
            Value = A_1;
        }

        /// <summary>
        /// With only a count, numbering starts at object 0.
        /// </summary>
        public IndexPair(int A_0) {
            Number = 0;
            Value = A_0;
        }

    }

    /// <summary>
    /// Values match the type field decoded in ReadCompressedEntries.
    /// </summary>
    internal enum ObjectType {
        Free = 0,
        Normal = 1,
        Packed = 2,
    }
    /// <summary>
    /// XrefEntry calls this with the stream's object number; LoadObjectStream is the bound method.
    /// </summary>
    internal delegate ContentStream ObjectLoader(long A_0);
}
