/*
 * Builds an object-number-to-location map for a PDF by reading its cross-reference data from the
 * end of a seekable stream, then resolves indirect references to parsed objects on demand. The
 * constructor finds the final marker, reads the start offset, and follows each chained section.
 * Both plain-text tables and binary cross-reference streams feed one shared dictionary, where the
 * first entry seen for a number is kept. Entries lazily obtain a reader and, for objects packed
 * inside object streams, compute their offset from that stream's header. Resolved objects are
 * cached on the entry, and object streams and their readers are cached per table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Exceptions;

/// <summary>
/// Holds the cross-reference entries of a PDF file and resolves indirect objects.
/// </summary>
internal class PdfCrossReferenceTable
{
    #region Fields
    private Stream stream;
    private PdfLexer lexer;
    private PdfObjectReader documentReader;
    /// <summary>
    /// Keyed by object number; the newest section is read first and later sections never overwrite
    /// a number, so the newest definition wins.
    /// </summary>
    internal Dictionary<long, XrefEntry> entries;
    private PdfDictionary trailer;
    private CosReference catalog;
    private long startXref;
    private PdfSecurityHandler securityHandler;
    private ObjectResolver resolver;
    /// <summary>
    /// Set from the most recent plain-text subsection header and shifted by ReadXrefSubsection when
    /// that subsection starts with a free row.
    /// </summary>
    internal long firstObjectNumber;
    internal long sectionCount;
    /// <summary>
    /// One reader per decoded object stream, so every packed entry in the same stream shares a
    /// single reader.
    /// </summary>
    private Dictionary<PdfContentStream, PdfObjectReader> streamReaders = new Dictionary<PdfContentStream, PdfObjectReader>();
    /// <summary>
    /// Decrypted, decoded object streams keyed by their object number, filled by GetObjectStream.
    /// </summary>
    private Dictionary<long, PdfContentStream> objectStreams = new Dictionary<long, PdfContentStream>();
    /// <summary>
    /// Cleared when parsing the sections throws, when the catalog check fails, or when no entries
    /// were found; the constructor does not throw in these cases.
    /// </summary>
    internal bool isValid = true;
    #endregion

    #region Constructor
    /// <summary>
    /// Throws on a null resolver or stream, or on a stream that cannot both seek and read; parse
    /// failures only clear isValid.
    /// </summary>
    public PdfCrossReferenceTable(Stream stream, ObjectResolver resolver)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        if (!stream.CanSeek || !stream.CanRead)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 2));
        }
        if (resolver == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }

        this.stream = stream;
        this.resolver = resolver;
        entries = new Dictionary<long, XrefEntry>();

        // Reading these properties creates the table's own lexer and reader. Entries later resolve
        // through that reader, which works over the whole original stream.
        PdfLexer lexer = Lexer;
        PdfObjectReader reader = DocumentReader;
        long position = lexer.Seek(0L, SeekOrigin.End);
        // Searches backward from the end for the end marker and yields its position.
        long eofPosition = lexer.FindLast(PdfNamedAction.b("", 2), "");

        // The stream ends exactly five bytes past the marker's position only when nothing follows
        // it.
        if (position != eofPosition + 5L)
        {
            lexer.Seek(eofPosition + 5L);
            string tail = lexer.ReadToken();
            // A non-empty token whose first character is not zero counts as real trailing data.
            // Whitespace or padding with zero bytes leaves the original lexer in use.
            if (tail != string.Empty && tail[0] != 0)
            {
                // Data follows the end marker: parse a copy that ends at the marker.
                Stream truncated = new MemoryStream();
                this.stream.Position = 0L;
                // The copy holds every byte from the start up to five bytes past the marker, so
                // later backward searches start at the marker rather than in the trailing data.
                byte[] data = new byte[eofPosition + 5L];
                this.stream.Read(data, 0, data.Length);
                truncated.Write(data, 0, data.Length);
                lexer = new PdfLexer(truncated);
                reader = new PdfObjectReader(this, lexer, resolver);
            }
        }

        // Seeks the keyword that precedes the start offset, searching from the end of whichever
        // stream is in use.
        position = lexer.FindLast(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));
        reader.MoveTo(position);
        try
        {
            position = reader.ReadStartXref();
        }
        catch (Exception)
        {
            // If the number after the keyword cannot be read, the keyword's own position is used
            // as the section start.
            position = lexer.FindLast(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));
        }
        startXref = position;

        try
        {
            reader.MoveTo(position);
            string token = lexer.ReadToken();
            // The section must start with the expected keyword or a digit; otherwise the lexer
            // skips forward to the next occurrence of a keyword.
            if (!(token == PdfNamedAction.b("", 2) || char.IsNumber(token[0])))
            {
                long found = lexer.SkipTo(PdfNamedAction.b("", 2));
                // Only a match further forward replaces the offset, and it becomes the recorded
                // start as well.
                if (found != position && found > position)
                {
                    position = found;
                    startXref = position;
                }
            }
            reader.MoveTo(position);

            trailer = reader.ReadCrossReference(entries, this) as PdfDictionary;
            PdfDictionary section = trailer;
            // Each section may name the offset of an older one under a key. The chain ends when
            // the key is missing or the offset is zero or negative.
            while (section.ContainsKey(PdfNamedAction.b("", 2)))
            {
                position = (section.Get(PdfNamedAction.b("", 2)) as PdfNumber).IntValue;
                if (position <= 0L)
                {
                    break;
                }
                reader.MoveTo(position);
                section = reader.ReadCrossReference(entries, this) as PdfDictionary;
            }
        }
        catch (Exception)
        {
            isValid = false;
        }

        // The catalog check runs only if all sections parsed. An empty entry map makes the table
        // invalid even when the catalog check passed.
        if (isValid)
        {
            isValid = CheckCatalog();
            if (entries.Count == 0)
            {
                isValid = false;
            }
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Returns null for object numbers with no entry instead of throwing.
    /// </summary>
    internal XrefEntry this[long objectNumber]
    {
        get
        {
            object entry = entries.ContainsKey(objectNumber) ? entries[objectNumber] : null;
            return entry != null ? entry as XrefEntry : null;
        }
    }

    public long EntryCount
    {
        get { return entries.Count; }
    }

    /// <summary>
    /// Read lazily from the trailer on first use and cached. A trailer value that is not a
    /// reference throws PdfDocumentException.
    /// </summary>
    public CosReference Catalog
    {
        get
        {
            if (catalog == null)
            {
                PdfDictionary trailer = Trailer;
                PdfObject root = trailer.Get(PdfNamedAction.b("", 1));
                if (!(root is CosReference))
                {
                    throw new PdfDocumentException(PdfNamedAction.b("", 1));
                }
                catalog = root as CosReference;
            }
            return catalog;
        }
    }

    internal Stream BaseStream
    {
        get { return stream; }
    }

    internal long StartXref
    {
        get { return startXref; }
    }

    /// <summary>
    /// Created on first access over the base stream, not over any truncated copy made by the
    /// constructor.
    /// </summary>
    public PdfLexer Lexer
    {
        get
        {
            if (lexer == null)
            {
                lexer = new PdfLexer(stream);
            }
            return lexer;
        }
    }

    public PdfObjectReader DocumentReader
    {
        get
        {
            if (documentReader == null)
            {
                documentReader = new PdfObjectReader(this, Lexer, resolver);
            }
            return documentReader;
        }
    }

    internal PdfDictionary Trailer
    {
        get { return trailer; }
    }

    internal PdfSecurityHandler SecurityHandler
    {
        get { return securityHandler; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Rejects null. The handler is consulted when resolving packed objects and when opening object
    /// streams.
    /// </summary>
    internal void SetSecurityHandler(PdfSecurityHandler handler)
    {
        if (handler == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        securityHandler = handler;
    }

    /// <summary>
    /// Reads the object the catalog reference points to. The check fails if that object is a
    /// dictionary whose type name is present and differs from the expected name, or if any step
    /// throws. A catalog number with no entry passes.
    /// </summary>
    private bool CheckCatalog()
    {
        bool valid = true;
        try
        {
            CosReference reference = Catalog;
            if (entries.ContainsKey(reference.Id.ObjectNumber))
            {
                XrefEntry entry = entries[reference.Id.ObjectNumber];
                PdfObjectReader reader = entry.Reader;
                long offset = entry.ResolvedOffset;
                PdfObject obj = reader.ReadObjectAt(offset);
                if (obj is PdfDictionary)
                {
                    PdfDictionary dictionary = obj as PdfDictionary;
                    PdfName type = dictionary.Get(PdfNamedAction.b("", 17)) as PdfName;
                    if (type != null && type.Value != PdfNamedAction.b("", 17))
                    {
                        valid = false;
                    }
                }
            }
        }
        catch (Exception)
        {
            valid = false;
        }

        if (!valid)
        {
            // Clearing the cached reference makes the next Catalog access read the trailer again.
            catalog = null;
        }
        return valid;
    }

    /// <summary>
    /// Replaces the whole entry map and rebuilds a trailer by scanning entries. Any entry whose
    /// object is a dictionary with the matching type name produces a new trailer holding the entry
    /// count and a generation-0 reference to that object number. With several matches, the last one
    /// enumerated wins.
    /// </summary>
    internal void LoadEntries(Dictionary<long, XrefEntry> entries, ObjectResolver resolver)
    {
        this.entries.Clear();
        this.entries = entries;
        catalog = null;

        foreach (long objectNumber in entries.Keys)
        {
            try
            {
                XrefEntry entry = entries[objectNumber];
                PdfObjectReader reader = entry.Reader;
                long offset = entry.ResolvedOffset;
                PdfObject obj = reader.ReadObjectAt(offset);
                if (obj is PdfDictionary)
                {
                    PdfDictionary dictionary = obj as PdfDictionary;
                    PdfName type = dictionary.Get(PdfNamedAction.b("", 14)) as PdfName;
                    if (type != null && type.Value == PdfNamedAction.b("", 14))
                    {
                        trailer = new PdfDictionary();
                        trailer.Set(PdfNamedAction.b("", 14), new PdfNumber(this.entries.Count));
                        trailer.Set(PdfNamedAction.b("", 14), new CosReference(new PdfObjectId(objectNumber, 0), resolver));
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Non-reference objects are returned unchanged, and unknown object numbers give a CosNull
    /// rather than an exception. Packed objects are read at their computed offset and then
    /// decrypted when a security handler is set. Other entries are read directly at their offset.
    /// Every result is cached on the entry.
    /// </summary>
    public PdfObject ResolveObject(PdfObject obj)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        if (!(obj is PdfObjectId))
        {
            return obj;
        }

        PdfObjectId id = obj as PdfObjectId;
        XrefEntry entry = this[id.ObjectNumber];
        if (entry == null)
        {
            return new CosNull();
        }

        // The reader is locked only when the resolver asks for it, but it is unlocked after every
        // resolution.
        if (resolver.ShouldLockReaders())
        {
            entry.Reader.SetLocked(true);
        }

        PdfObjectReader reader = entry.Reader;
        long offset = entry.ResolvedOffset;
        PdfObject result;
        // A cached value is returned without reading again, so decryption of a packed object
        // happens at most once per entry.
        if (entry.CachedValue != null)
        {
            result = entry.CachedValue;
        }
        else if (entry.StreamLocation != null)
        {
            result = ReadObject(reader, offset);
            if (SecurityHandler != null)
            {
                if (result is PdfDictionary)
                {
                    (result as PdfDictionary).SetEncrypted(true);
                }
                PdfEncryptedObject encrypted = result as PdfEncryptedObject;
                if (encrypted != null)
                {
                    encrypted.Decrypt(SecurityHandler, id.ObjectNumber);
                }
            }
        }
        else
        {
            result = reader.ReadObjectAt(offset);
        }

        entry.CachedValue = result;
        entry.Reader.SetLocked(false);
        return result;
    }

    /// <summary>
    /// Returns the stream's bytes when the resolved object is a content stream, and null for any
    /// other object type.
    /// </summary>
    public byte[] GetObjectBytes(PdfObject obj)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        PdfContentStream contentStream = ResolveObject(obj) as PdfContentStream;
        if (contentStream != null)
        {
            return contentStream.GetBytes();
        }
        return null;
    }

    /// <summary>
    /// Decodes a binary cross-reference stream and adds its rows to the given map. The byte
    /// position carries over from one subsection to the next because their rows are stored back to
    /// back.
    /// </summary>
    internal void LoadObjectStream(PdfContentStream xrefStream, Dictionary<long, XrefEntry> entries)
    {
        if (xrefStream == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 15));
        }
        xrefStream.Decode();
        List<SubsectionHeader> sections = ReadSubsections(xrefStream);
        int position = 0;
        foreach (SubsectionHeader section in sections)
        {
            position = ReadStreamSubsection(xrefStream, section, entries, position);
        }
    }

    /// <summary>
    /// Reads one plain-text subsection: a first object number, a row count, then per row an offset,
    /// a generation and a type character. Only 'n' rows create entries, and existing numbers are
    /// not replaced.
    /// </summary>
    internal void ReadXrefSubsection(PdfObjectReader reader, Dictionary<long, XrefEntry> entries)
    {
        PdfNumber number = reader.ReadObject() as PdfNumber;
        firstObjectNumber = number.IntValue;
        number = reader.ReadObject() as PdfNumber;
        sectionCount = number.IntValue;

        for (int i = 0; i < sectionCount; i++)
        {
            number = reader.ReadObject() as PdfNumber;
            long offset = number.IntValue;
            number = reader.ReadObject() as PdfNumber;
            int generation = number.IntValue;
            char type = reader.ReadChar();

            if (type == 'n')
            {
                XrefEntry entry = new XrefEntry(ObjectType.Normal, offset, null, this);
                long objectNumber = firstObjectNumber + i;
                if (!entries.ContainsKey(objectNumber))
                {
                    entries[objectNumber] = entry;
                }
            }
            // A free row in a subsection that starts at 1 lowers the base by one. For a header of
            // 1 and 3 whose first row is free, rows 1 and 2 then become objects 1 and 2.
            if (type == 'f' && firstObjectNumber == 1L)
            {
                firstObjectNumber--;
            }
        }
    }

    /// <summary>
    /// A null location means an object stored directly in the file, read by the table's document
    /// reader. A packed object gets the cached reader over a read-only memory copy of its object
    /// stream's bytes.
    /// </summary>
    private PdfObjectReader GetReader(ObjectStreamLocation location)
    {
        if (location == null)
        {
            return documentReader;
        }

        PdfContentStream contentStream = location.Stream;
        PdfObjectReader reader = null;
        if (streamReaders.ContainsKey(contentStream))
        {
            reader = streamReaders[contentStream];
        }
        if (reader == null)
        {
            PdfLexer streamLexer = new PdfLexer(new MemoryStream(contentStream.GetBytes(), false));
            reader = new PdfObjectReader(this, streamLexer, resolver);
            streamReaders[contentStream] = reader;
        }
        return reader;
    }

    /// <summary>
    /// Loads an object stream the first time its number is requested. It is read through its own
    /// entry, then decrypted before it is decoded, and cached for later lookups. Passed to
    /// ObjectStreamLocation as the StreamLoader.
    /// </summary>
    private PdfContentStream GetObjectStream(long objectNumber)
    {
        PdfContentStream contentStream = null;
        if (objectStreams.ContainsKey(objectNumber))
        {
            contentStream = objectStreams[objectNumber];
        }
        if (contentStream == null)
        {
            XrefEntry entry = this[objectNumber];
            PdfObjectReader reader = entry.Reader;
            contentStream = reader.ReadObjectAt(entry.ResolvedOffset) as PdfContentStream;
            contentStream.Decrypt(SecurityHandler, objectNumber);
            contentStream.Decode();
            objectStreams[objectNumber] = contentStream;
        }
        return contentStream;
    }

    /// <summary>
    /// Without the optional array, one subsection covers objects 0 up to the size value. With it,
    /// each pair of numbers is a first number and a count: an array of 0 5 10 3 gives subsections
    /// (0,5) and (10,3).
    /// </summary>
    private List<SubsectionHeader> ReadSubsections(PdfContentStream xrefStream)
    {
        List<SubsectionHeader> sections = new List<SubsectionHeader>();
        int size = 0;
        size = (xrefStream.Get(PdfNamedAction.b("", 13)) as PdfNumber).IntValue;
        // A size of zero is rejected before any rows are read.
        if (size == 0)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 13));
        }

        PdfObject index = xrefStream.Get(PdfNamedAction.b("", 13));
        if (index == null)
        {
            sections.Add(new SubsectionHeader(size));
        }
        else
        {
            PdfArray array = ResolveObject(index) as PdfArray;
            if (array == null)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 13));
            }
            // An odd element count cannot form complete pairs and is rejected.
            if ((array.Count & 1) != 0)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 13));
            }
            for (int i = 0; i < array.Count; i++)
            {
                int first = 0;
                int count = 0;
                first = (array[i] as PdfNumber).IntValue;
                i++;
                count = (array[i] as PdfNumber).IntValue;
                sections.Add(new SubsectionHeader(first, count));
            }
        }
        return sections;
    }

    /// <summary>
    /// Each row has one field per width in the stream's width array, and each field is read as a
    /// big-endian number. With widths 1 2 1, the bytes 01 00 2A 00 give type 1, offset 42 and a
    /// third field of 0. Returns the byte position after the last row so the next subsection
    /// continues from there.
    /// </summary>
    private int ReadStreamSubsection(PdfContentStream xrefStream, SubsectionHeader header, Dictionary<long, XrefEntry> entries, int startPosition)
    {
        int position = startPosition;
        PdfArray widthArray = ResolveObject(xrefStream.Get(PdfNamedAction.b("", 16))) as PdfArray;
        int fieldCount = widthArray.Count;
        int[] widths = new int[fieldCount];
        long rowWidth = 0L;
        for (int i = 0; i < fieldCount; i++)
        {
            widths[i] = (widthArray[i] as PdfNumber).IntValue;
            // Negative widths are rejected. A width of zero leaves that field at 0.
            if (widths[i] < 0)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 16));
            }
            rowWidth += widths[i];
        }

        long[] fields = new long[fieldCount];
        byte[] data = xrefStream.GetBytes();
        int count = header.Count;

        for (int i = 0; i < count; i++)
        {
            // Checked before each row, so a stream too short for the declared rows throws instead
            // of reading past the data.
            if ((long)position + rowWidth > data.Length)
            {
                throw new PdfDocumentException(PdfNamedAction.b("", 16));
            }
            for (int j = 0; j < fieldCount; j++)
            {
                int value = 0;
                for (int k = 0; k < widths[j]; k++)
                {
                    value <<= 8;
                    value += data[position++];
                }
                fields[j] = value;
            }

            long offset = 0L;
            ObjectStreamLocation location = null;
            // Type 1 stores a file offset. Type 2 stores the object-stream number and the object's
            // index inside it, with the offset left at 0 so it is computed later.
            if (fields[0] == 1L)
            {
                offset = fields[1];
            }
            else if (fields[0] == 2L)
            {
                location = new ObjectStreamLocation(fields[1], fields[2], new StreamLoader(GetObjectStream));
            }

            XrefEntry entry = null;
            // Type 0 rows are free and create no entry. Any other non-zero type still gets an
            // entry, with offset 0 and no stream location.
            if (fields[0] != 0L)
            {
                entry = new XrefEntry((ObjectType)(int)fields[0], offset, location, this);
            }
            if (entry != null)
            {
                long objectNumber = header.FirstNumber + i;
                if (!entries.ContainsKey(objectNumber))
                {
                    entries[objectNumber] = entry;
                }
            }
        }
        return position;
    }

    /// <summary>
    /// Seeks before reading, unlike ReadObjectAt, and is used for packed objects.
    /// </summary>
    private PdfObject ReadObject(PdfObjectReader reader, long offset)
    {
        reader.Seek(offset);
        PdfObject obj = reader.ReadObject();
        return obj;
    }
    #endregion

    #region Nested Types
    /// <summary>
    /// Points to an object inside an object stream. The stream itself is loaded through the
    /// delegate on first access and then kept.
    /// </summary>
    internal class ObjectStreamLocation
    {
        private long streamNumber;
        private long index;
        private PdfContentStream stream;
        private StreamLoader loader;

        public ObjectStreamLocation(long streamNumber, long index, StreamLoader loader)
        {
            this.streamNumber = streamNumber;
            this.index = index;
            this.loader = loader;
        }

        public PdfContentStream Stream
        {
            get
            {
                if (stream == null)
                {
                    stream = loader.Invoke(streamNumber);
                }
                return stream;
            }
        }

        public long Index
        {
            get { return index; }
        }

        internal long StreamNumber
        {
            get { return streamNumber; }
        }
    }

    /// <summary>
    /// One cross-reference row. Its reader and its offset inside an object stream are both computed
    /// lazily, and the parsed object is cached in CachedValue.
    /// </summary>
    internal class XrefEntry
    {
        private ObjectType type;
        private ObjectStreamLocation streamLocation;
        private PdfObjectReader reader;
        private long offset;
        private PdfCrossReferenceTable table;
        public PdfObject CachedValue;

        public XrefEntry(ObjectType type, long offset, ObjectStreamLocation streamLocation, PdfCrossReferenceTable table)
        {
            this.type = type;
            this.offset = offset;
            this.streamLocation = streamLocation;
            this.table = table;
        }

        public ObjectType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Resolved once through the table: the document reader for direct objects, or the shared
        /// object-stream reader for packed ones.
        /// </summary>
        public PdfObjectReader Reader
        {
            get
            {
                if (reader == null)
                {
                    reader = table.GetReader(streamLocation);
                }
                return reader;
            }
        }

        /// <summary>
        /// A zero offset on a packed entry is computed from the object stream's header. That header
        /// holds count pairs of numbers, and the second number of the pair at Index is added to a
        /// base value from the stream dictionary. With pairs 7 0 9 15, index 1 and a base of 20,
        /// the offset is 35. The result is stored, so the header is parsed only once.
        /// </summary>
        public long ResolvedOffset
        {
            get
            {
                if (offset == 0L)
                {
                    PdfObjectReader objectReader = this.Reader;
                    objectReader.Seek(0L);
                    int count = 0;
                    if (StreamLocation != null)
                    {
                        PdfObject countObject = StreamLocation.Stream.Get(PdfNamedAction.b("", 2));
                        count = (countObject as PdfNumber).IntValue;
                        // The count must be non-negative and at most half the stream's byte
                        // length, which caps the size of the pairs array.
                        if (count < 0 || count > StreamLocation.Stream.GetBytes().Length / 2)
                        {
                            throw new PdfDocumentException(PdfNamedAction.b("", 2) + StreamLocation.StreamNumber);
                        }
                        int[] pairs = new int[count * 2];
                        // The reader's cache is cleared before and after the header numbers are
                        // read, so the header scan starts and ends with an empty cache.
                        this.Reader.Cache.Clear();

                        for (int i = 0; i < count; i++)
                        {
                            PdfObject value = objectReader.ReadObject();
                            // A header value that is not a number leaves its slot at zero rather
                            // than throwing.
                            if (value is PdfNumber)
                            {
                                pairs[i * 2] = (value as PdfNumber).IntValue;
                            }
                            value = objectReader.ReadObject();
                            if (value is PdfNumber)
                            {
                                pairs[i * 2 + 1] = (value as PdfNumber).IntValue;
                            }
                        }

                        this.Reader.Cache.Clear();
                        long index = StreamLocation.Index;
                        // An index past the last pair throws, naming the stream's object number in
                        // the message.
                        if (index * 2L >= pairs.Length)
                        {
                            throw new PdfDocumentException(PdfNamedAction.b("", 2) + StreamLocation.StreamNumber);
                        }
                        offset = pairs[index * 2L + 1L];
                        long first = (StreamLocation.Stream.Get(PdfNamedAction.b("", 2)) as PdfNumber).IntValue;
                        offset += first;
                    }
                }
                return offset;
            }
        }

        public ObjectStreamLocation StreamLocation
        {
            get { return streamLocation; }
        }

        /// <summary>
        /// Static wrapper around ResolvedOffset, so the offset can be passed as a method.
        /// </summary>
        public static long GetResolvedOffset(XrefEntry entry)
        {
            return entry.ResolvedOffset;
        }
    }

    private struct SubsectionHeader
    {
        public int FirstNumber;
        public int Count;

        public SubsectionHeader(int firstNumber, int count)
        {
            FirstNumber = firstNumber;
            Count = count;
        }

        /// <summary>
        /// A header with only a count starts numbering at object 0.
        /// </summary>
        public SubsectionHeader(int count)
        {
            FirstNumber = 0;
            Count = count;
        }
    }

    internal delegate PdfContentStream StreamLoader(long objectNumber);

    /// <summary>
    /// The numeric values match the type field of binary cross-reference rows, so a row's first
    /// field is cast straight to this type.
    /// </summary>
    internal enum ObjectType : int
    {
        Free = 0,
        Normal = 1,
        Packed = 2,
    }
    #endregion
}
