/*
 * Builds an index from object number to file location for a PDF file, and resolves indirect
 * objects through that index. The constructor finds a starting offset near the end of the stream
 * and parses one section into `entries`. It then follows offsets stored in each returned
 * dictionary through earlier sections, and finally checks the catalog reference. Entries stored
 * inside compressed object streams are decoded by `LoadPackedObjects`. They are resolved lazily:
 * `ObjectStreamLocation` fetches its stream through `GetObjectStream`, and
 * `CrossReferenceEntry.Parser` and `ResolvedOffset` locate the object inside that stream.
 * `ResolveObject` caches each parsed object on its entry, so later lookups of the same number skip
 * parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Exceptions;

internal class CrossReferenceTable
{
    private Stream stream;
    private PdfLexer2 lexer;
    private PdfObjectParser parser;
    /// <summary>
    /// Maps object number to its entry. When two sections list the same number, the one added first
    /// is kept.
    /// </summary>
    internal Dictionary<long, CrossReferenceEntry> entries;
    private PdfDictionary trailer;
    private PdfReference catalog;
    private long lastXrefOffset;
    /// <summary>
    /// Cleared when parsing throws, when the catalog check fails, or when no entries were found.
    /// </summary>
    internal bool IsUsable = true;
    /// <summary>
    /// One parser per object stream, each reading an in-memory copy of that stream's bytes, so
    /// every packed object in a stream reuses it.
    /// </summary>
    private Dictionary<ContentStream, PdfObjectParser> streamParsers = new Dictionary<ContentStream, PdfObjectParser>();
    /// <summary>
    /// Object streams already read and prepared, keyed by their object number.
    /// </summary>
    private Dictionary<long, ContentStream> objectStreams = new Dictionary<long, ContentStream>();
    private IPdfEncryptor document;
    private PdfCrossTable crossTable;
    /// <summary>
    /// Start and count of the last section read by `ReadXrefSection`. The start may be lowered by
    /// one there.
    /// </summary>
    internal long sectionStart;
    internal long sectionCount;

    /// <summary>
    /// Throws for a null stream or cross table, and for a stream that cannot both seek and read.
    /// Parse failures do not throw; they clear `IsUsable` instead.
    /// </summary>
    public CrossReferenceTable(Stream stream, PdfCrossTable crossTable)
    {
        int pwd = 19;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\a\x10\x1F\x02:!\x19'^\x13&\x02\x13'\x00\x02+\x1B\x1E;\f\x10_*\x01\x1D'K", pwd));
        }

        if (!stream.CanSeek || !stream.CanRead)
        {
            throw new PdfDocumentException(PdfNamedAction.b("^\x1F\x1E'\x14\x04!\x10\x07^'\x01\x03;\x1B\b<R:\x11\x02\x013\r\x0F'K", pwd));
        }
        if (crossTable == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("'\x1A\x04 \x13\x19.\x1B\x042\x0E@,\x1D\x19_/\x1C\x10\x02\x17'\x01+\x1B\x03!\rM>]_", pwd));
        }
        this.stream = stream;
        this.crossTable = crossTable;
        this.entries = new Dictionary<long, CrossReferenceEntry>();
        PdfLexer2 lexer = this.Lexer;
        PdfObjectParser parser = this.Parser;
        // If the value from seeking to the end differs from the found position plus 5, and a
        // non-empty token that does not start with NUL follows that point, the first `xrefPosition
        // + 5` bytes are copied into memory. A new local lexer and parser then read only that
        // prefix. Example: with a found position of 1000, bytes 0 through 1004 are kept.
        long offset = lexer.ᜀ(0L, SeekOrigin.End);
        long xrefPosition = lexer.ᜀ(PdfNamedAction.b("^\x18\x13,", pwd), "");
        if (offset != xrefPosition + 5L)
        {
            lexer.ᜁ(xrefPosition + 5L);
            string text = lexer.ᜂ();
            if (text != string.Empty && text[0] != '\0')
            {
                MemoryStream memoryStream = new MemoryStream();
                this.stream.Position = 0L;
                byte[] buffer = new byte[xrefPosition + 5L];
                this.stream.Read(buffer, 0, buffer.Length);
                memoryStream.Write(buffer, 0, buffer.Length);
                lexer = new PdfLexer2(memoryStream);
                parser = new PdfObjectParser(this, lexer, this.crossTable);
            }
        }
        offset = lexer.ᜀ(PdfNamedAction.b("", pwd), PdfNamedAction.b("", pwd));
        parser.ᜀ(offset);
        // If reading the start offset throws, the position found by a second lexer search is used
        // instead.
        try
        {
            offset = parser.ᜍ();
        }
        catch (Exception)
        {
            offset = lexer.ᜀ(PdfNamedAction.b("^\x18\x13,", pwd), PdfNamedAction.b("^\x18\x13,", pwd));
        }
        this.lastXrefOffset = offset;
        try
        {
            // When the token at the offset is neither the expected literal nor starts with a
            // digit, a later position found by the lexer replaces the offset, but only if it lies
            // beyond it.
            parser.ᜀ(offset);
            string token = lexer.ᜂ();
            if (token != PdfNamedAction.b("C", pwd) && !char.IsNumber(token[0]))
            {
                long located = lexer.ᜁ(PdfNamedAction.b("", pwd));
                if (located > offset)
                {
                    offset = located;
                    this.lastXrefOffset = offset;
                }
            }
            parser.ᜀ(offset);
            // Each parsed section adds its entries to `entries`, and the first returned dictionary
            // becomes the trailer. The loop then reads a number from the current dictionary as the
            // next section's offset and stops on a zero or negative value.
            this.trailer = (parser.ᜀ(this.entries, this) as PdfDictionary);
            PdfDictionary current = this.trailer;
            while (current.ᜆ(PdfNamedAction.b("x(-", pwd)))
            {
                offset = (current.ᜈ(PdfNamedAction.b("x(-", pwd)) as PdfNumber).IntValue;
                if (offset <= 0L)
                {
                    break;
                }
                parser.ᜀ(offset);
                current = (parser.ᜀ(this.entries, this) as PdfDictionary);
            }
        }
        catch (Exception)
        {
            this.IsUsable = false;
        }
        if (this.IsUsable)
        {
            // Even when parsing succeeded, a failed catalog check or an empty entry map leaves the
            // table unusable.
            this.IsUsable = this.ValidateCatalog();
            if (this.entries.Count == 0)
            {
                this.IsUsable = false;
            }
        }
    }

    /// <summary>
    /// Returns null for unknown object numbers rather than throwing.
    /// </summary>
    internal CrossReferenceEntry this[long objectNumber]
    {
        get
        {
            if (this.entries.ContainsKey(objectNumber))
            {
                return this.entries[objectNumber];
            }
            return null;
        }
    }

    public long EntryCount
    {
        get
        {
            return this.entries.Count;
        }
    }

    /// <summary>
    /// Read once from the trailer and cached. Throws `PdfDocumentException` when that trailer value
    /// is not a reference. `ValidateCatalog` and `InitializeFromEntries` reset the cache.
    /// </summary>
    public PdfReference Catalog
    {
        get
        {
            if (this.catalog == null)
            {
                PdfDictionary trailer = this.Trailer;
                IStatusHolder root = trailer.ᜈ(PdfNamedAction.b("", 3));
                if (!(root is PdfReference))
                {
                    throw new PdfDocumentException(PdfNamedAction.b("", 3));
                }
                this.catalog = root as PdfReference;
            }
            return this.catalog;
        }
    }

    /// <summary>
    /// Parses the object the catalog reference points to. The check fails only when that object is
    /// a dictionary carrying a name value that differs from the expected one, or when any step
    /// throws. A catalog number that is absent from `entries` passes.
    /// </summary>
    private bool ValidateCatalog()
    {
        bool flag = true;
        try
        {
            PdfReference reference = this.Catalog;
            if (this.entries.ContainsKey(reference.Source.FirstValue))
            {
                CrossReferenceEntry entry = this.entries[reference.Source.FirstValue];
                PdfObjectParser parser = entry.Parser;
                long offset = entry.ResolvedOffset;
                IStatusHolder obj = parser.ᜁ(offset);
                if (obj is PdfDictionary)
                {
                    PdfName type = (obj as PdfDictionary).ᜈ(PdfNamedAction.b("x(-", 6)) as PdfName;
                    if (type != null && type.ᜅ() != PdfNamedAction.b("x(-", 6))
                    {
                        flag = false;
                    }
                }
            }
        }
        catch (Exception)
        {
            flag = false;
        }
        // Clearing the cache on failure makes the next `Catalog` read look up the trailer again.
        if (!flag)
        {
            this.catalog = null;
        }
        return flag;
    }

    /// <summary>
    /// Replaces the index with the given map; the map itself is kept, not copied. It then scans
    /// every object for a dictionary whose name value matches the expected one, and builds a new
    /// trailer with the entry count and a reference to that object at generation 0.
    /// </summary>
    internal void InitializeFromEntries(Dictionary<long, CrossReferenceEntry> objects, PdfCrossTable crossTable)
    {
        this.entries.Clear();
        this.entries = objects;
        this.catalog = null;
        foreach (long item in objects.Keys)
        {
            // Exceptions for a single object are swallowed, so one unreadable object does not stop
            // the scan. When several objects match, the last one enumerated sets the trailer.
            try
            {
                CrossReferenceEntry entry = objects[item];
                PdfObjectParser parser = entry.Parser;
                long offset = entry.ResolvedOffset;
                IStatusHolder obj = parser.ᜁ(offset);
                if (obj is PdfDictionary)
                {
                    PdfName type = (obj as PdfDictionary).ᜈ(PdfNamedAction.b("x(-", 11)) as PdfName;
                    if (type != null)
                    {
                        if (type.ᜅ() == PdfNamedAction.b("x(-", 11))
                        {
                            this.trailer = new PdfDictionary();
                            this.trailer.ᜀ(PdfNamedAction.b("x(-", 11), new PdfNumber(this.entries.Count));
                            this.trailer.ᜀ(PdfNamedAction.b("x(-", 11), new PdfReference(new OptionalContentMembership(item, (short)0), crossTable));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    ///  Gets the stream which used to read pdf file.
    /// </summary>
    internal Stream SourceStream
    {
        get
        {
            return this.stream;
        }
    }

    internal long LastXrefOffset
    {
        get
        {
            return this.lastXrefOffset;
        }
    }

    /// <summary>
    ///  Gets the lexer instance.
    /// </summary>
    public PdfLexer2 Lexer
    {
        get
        {
            if (this.lexer == null)
            {
                this.lexer = new PdfLexer2(this.stream);
            }
            return this.lexer;
        }
    }

    /// <summary>
    ///  Gets PdfObjectParser class instance.
    /// </summary>
    public PdfObjectParser Parser
    {
        get
        {
            if (this.parser == null)
            {
                this.parser = new PdfObjectParser(this, this.Lexer, this.crossTable);
            }
            return this.parser;
        }
    }

    /// <summary>
    ///  Gets the trailer of this file.
    /// </summary>
    internal PdfDictionary Trailer
    {
        get
        {
            return this.trailer;
        }
    }

    internal IPdfEncryptor Document
    {
        get
        {
            return this.document;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("G>3'F\x17>\a?*W?!\x17>\x0E\x10w\x0F$ \x10,V@,\x1D\x19_/\x1C\x10", 14));
            }
            this.document = value;
        }
    }

    /// <summary>
    /// Values other than `OptionalContentMembership` are returned unchanged. An object number with
    /// no entry yields a `PdfNullValue` instead of throwing.
    /// </summary>
    public IStatusHolder ResolveObject(IStatusHolder obj)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("G>3'F\x17>\a?*W?!\x17>\x0E\x10w\x0F$ \x10,V@,\x1D\x19_/\x1C\x10", 18));
        }
        if (!(obj is OptionalContentMembership))
        {
            return obj;
        }
        OptionalContentMembership reference = obj as OptionalContentMembership;
        CrossReferenceEntry entry = this[reference.FirstValue];
        if (entry == null)
        {
            return new PdfNullValue();
        }
        // While the cross table reports `IsResolving`, the entry's parser receives `ᜀ(true)`. It
        // is reset with `ᜀ(false)` after every resolution.
        if (this.crossTable.IsResolving)
        {
            entry.Parser.ᜀ(true);
        }
        PdfObjectParser parser = entry.Parser;
        long offset = entry.ResolvedOffset;
        IStatusHolder result;
        // A cached object is returned as is. Packed objects are read through `ReadObjectAt`. When
        // `Document` is set, a packed object is marked encrypted if it is a dictionary and is
        // passed to `Write` with the object number if it implements `IBoolLong`.
        if (entry.CachedObject != null)
        {
            result = entry.CachedObject;
        }
        else if (entry.Location != null)
        {
            result = this.ReadObjectAt(parser, offset);
            if (this.Document != null)
            {
                if (result is PdfDictionary)
                {
                    (result as PdfDictionary).SetEncrypted(true);
                }
                IBoolLong encryptable = result as IBoolLong;
                if (encryptable != null)
                {
                    encryptable.Write(this.Document, reference.FirstValue);
                }
            }
        }
        else
        {
            result = parser.ᜁ(offset);
        }
        // Caching here means a second request for the same number returns the same instance
        // without reparsing.
        entry.CachedObject = result;
        entry.Parser.ᜀ(false);
        return result;
    }

    /// <summary>
    /// Returns null when the resolved object is not a `ContentStream`, for example when the object
    /// number has no entry and a `PdfNullValue` comes back.
    /// </summary>
    public byte[] ReadStreamBytes(IStatusHolder obj)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("G>3'F\x17>\a?*W?!\x17>\x0E\x10w\x0F$ \x10,V@,\x1D\x19_/\x1C\x10", 9));
        }
        ContentStream contentStream = this.ResolveObject(obj) as ContentStream;
        if (contentStream != null)
        {
            return contentStream.ToBytes();
        }
        return null;
    }

    /// <summary>
    /// Throws for a null stream. The stream is prepared with `WriteObjectTree` before its
    /// subsection ranges are read.
    /// </summary>
    internal void LoadPackedObjects(ContentStream xrefStream, Dictionary<long, CrossReferenceEntry> objects)
    {
        if (xrefStream == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("^\x1F\x1E'\x14\x04!\x10\x07^'\x01\x03;\x1B\b", 9));
        }
        xrefStream.WriteObjectTree();
        List<IndexRange> list = this.GetIndexRanges(xrefStream);
        // The byte position carries from one range to the next because the rows of all subsections
        // sit back to back in the decoded data.
        int position = 0;
        using (List<IndexRange>.Enumerator enumerator = list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                IndexRange current = enumerator.Current;
                position = this.ReadXrefStreamRange(xrefStream, current, objects, position);
            }
        }
    }

    /// <summary>
    /// Parses the specified pdf xref table and puts the objects that were found in
    /// the dictionary.
    /// </summary>
    /// <param name = "parser">the pdf parser</param>
    /// <param name = "objects">the dictionary in which the objects have to be put</param>
    internal void ReadXrefSection(PdfObjectParser parser, Dictionary<long, CrossReferenceEntry> objects)
    {
        // Reads the section's first object number and count, then one row per entry: an offset, a
        // generation and a type character.
        this.sectionStart = (parser.ᜑ() as PdfNumber).IntValue;
        this.sectionCount = (parser.ᜑ() as PdfNumber).IntValue;
        int index = 0;
        while (index < this.sectionCount)
        {
            long offset = (parser.ᜑ() as PdfNumber).IntValue;
            int generation = (parser.ᜑ() as PdfNumber).IntValue;
            char c = parser.ᜏ();
            // Only rows marked 'n' create entries, keyed by start plus row index, and an existing
            // key is not overwritten.
            if (c == 'n')
            {
                CrossReferenceEntry entry = new CrossReferenceEntry(ObjectType.Normal, offset, null, this);
                long key = this.sectionStart + index;
                if (!objects.ContainsKey(key))
                {
                    objects[key] = entry;
                }
            }
            // A free row in a section starting at 1 lowers the start to 0, so later rows map to
            // keys one lower. Example: for "1 3" with a free first row, the rows at index 1 and 2
            // become objects 1 and 2. This happens at most once, because the start is no longer 1
            // afterwards.
            if (c == 'f' && this.sectionStart == 1L)
            {
                this.sectionStart -= 1L;
            }
            index++;
        }
    }

    /// <summary>
    /// Entries that are not in an object stream share the table's own parser field.
    /// </summary>
    private PdfObjectParser GetStreamParser(ObjectStreamLocation location)
    {
        if (location == null)
        {
            return this.parser;
        }
        ContentStream contentStream = location.ObjectStream;
        PdfObjectParser streamParser = null;
        if (this.streamParsers.ContainsKey(contentStream))
        {
            streamParser = this.streamParsers[contentStream];
        }
        if (streamParser == null)
        {
            // The stream's bytes are copied into a read-only `MemoryStream`, so this parser's
            // positions are relative to the stream data, not to the file.
            PdfLexer2 streamLexer = new PdfLexer2(new MemoryStream(contentStream.ToBytes(), false));
            streamParser = new PdfObjectParser(this, streamLexer, this.crossTable);
            this.streamParsers[contentStream] = streamParser;
        }
        return streamParser;
    }

    /// <summary>
    /// Each object stream is parsed and prepared once, then served from `objectStreams`. This is
    /// the `ObjectResolver` that `ReadXrefStreamRange` gives to every packed location.
    /// </summary>
    private ContentStream GetObjectStream(long objectNumber)
    {
        ContentStream contentStream = null;
        if (this.objectStreams.ContainsKey(objectNumber))
        {
            contentStream = this.objectStreams[objectNumber];
        }
        if (contentStream == null)
        {
            CrossReferenceEntry entry = this[objectNumber];
            PdfObjectParser parser = entry.Parser;
            contentStream = (parser.ᜁ(entry.ResolvedOffset) as ContentStream);
            // The stream is passed to `Write` with the document and its object number, then to
            // `WriteObjectTree`, before its bytes are read through `ToBytes`.
            contentStream.Write(this.Document, objectNumber);
            contentStream.WriteObjectTree();
            this.objectStreams[objectNumber] = contentStream;
        }
        return contentStream;
    }

    /// <summary>
    /// A size of zero throws. Without the second key there is a single range from 0 covering the
    /// size. Otherwise the resolved array must hold an even number of values, read as start and
    /// count pairs. Example: [3 2 10 1] gives ranges (3,2) and (10,1).
    /// </summary>
    private List<IndexRange> GetIndexRanges(ContentStream xrefStream)
    {
        List<IndexRange> list = new List<IndexRange>();
        int size = (xrefStream.ᜈ(PdfNamedAction.b("PD", 6)) as PdfNumber).IntValue;
        if (size == 0)
        {
            throw new PdfDocumentException(PdfNamedAction.b("PD", 6));
        }
        IStatusHolder indexValue = xrefStream.ᜈ(PdfNamedAction.b("PD", 6));
        if (indexValue == null)
        {
            list.Add(new IndexRange(size));
            return list;
        }
        PdfArray indexArray = (this.ResolveObject(indexValue) as PdfArray);
        if (indexArray == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("PD", 6));
        }
        if ((indexArray.Count & 1) != 0)
        {
            throw new PdfDocumentException(PdfNamedAction.b("PD", 6));
        }
        int position = 0;
        while (position < indexArray.Count)
        {
            int start = (indexArray.ᜂ(position) as PdfNumber).IntValue;
            position++;
            int count = (indexArray.ᜂ(position) as PdfNumber).IntValue;
            list.Add(new IndexRange(start, count));
            position++;
        }
        return list;
    }

    /// <summary>
    /// Row field widths come from the stream's width array. Each field is read as a big-endian
    /// number of that many bytes. Example: widths [1 2 1] and bytes 01 00 0F 00 give type 1, offset
    /// 15 and a third field of 0.
    /// </summary>
    private int ReadXrefStreamRange(ContentStream xrefStream, IndexRange range, Dictionary<long, CrossReferenceEntry> objects, int position)
    {
        int index = position;
        PdfArray widthArray = (this.ResolveObject(xrefStream.ᜈ(PdfNamedAction.b("XA", 14))) as PdfArray);
        int fieldCount = widthArray.Count;
        int[] widths = new int[fieldCount];
        for (int i = 0; i < fieldCount; i++)
        {
            widths[i] = (widthArray.ᜂ(i) as PdfNumber).IntValue;
        }
        // Sized at least 3, so `fields[1]` and `fields[2]` can be read even when fewer widths are
        // given.
        long[] fields = new long[Math.Max(fieldCount, 3)];
        byte[] data = xrefStream.ToBytes();
        int count = range.Count;
        for (int entryIndex = 0; entryIndex < count; entryIndex++)
        {
            for (int field = 0; field < fieldCount; field++)
            {
                int value = 0;
                for (int byteIndex = 0; byteIndex < widths[field]; byteIndex++)
                {
                    // Running past the decoded data throws instead of reading out of range.
                    if (data == null || index < 0 || index >= data.Length)
                    {
                        throw new PdfDocumentException(PdfNamedAction.b("PD", 6));
                    }
                    value <<= 8;
                    value += data[index++];
                }
                fields[field] = value;
            }
            long offset = 0L;
            ObjectStreamLocation location = null;
            // Type 1 stores a file offset. Type 2 stores the containing stream's number and the
            // object's index within it, and the stream is resolved only on first use.
            if (fields[0] == 1L)
            {
                offset = fields[1];
            }
            else if (fields[0] == 2L)
            {
                location = new ObjectStreamLocation(fields[1], fields[2], new ObjectResolver(this.GetObjectStream));
            }
            CrossReferenceEntry entry = null;
            // Rows of type 0 create no entry. As in `ReadXrefSection`, an existing key keeps its
            // first entry.
            if (fields[0] != 0L)
            {
                entry = new CrossReferenceEntry((ObjectType)fields[0], offset, location, this);
            }
            if (entry != null)
            {
                long key = range.Start + entryIndex;
                if (!objects.ContainsKey(key))
                {
                    objects[key] = entry;
                }
            }
        }
        // Returns the byte position after the last row, so the next range continues from there.
        return index;
    }

    /// <summary>
    /// Calls `ᜃ` with the position and then `ᜑ` on the given parser. `ResolveObject` uses this for
    /// entries with a stream location.
    /// </summary>
    private IStatusHolder ReadObjectAt(PdfObjectParser parser, long position)
    {
        parser.ᜃ(position);
        IStatusHolder obj = parser.ᜑ();
        return obj;
    }

    /// <summary>
    /// Records which object stream holds a packed object and at what index. The stream is fetched
    /// once through the resolver and then kept.
    /// </summary>
    internal class ObjectStreamLocation
    {
        private long streamNumber;
        private long objectIndex;
        private ContentStream objectStream;
        private ObjectResolver resolver;

        public ContentStream ObjectStream
        {
            get
            {
                if (this.objectStream == null)
                {
                    this.objectStream = this.resolver(this.streamNumber);
                }
                return this.objectStream;
            }
        }

        public long ObjectIndex
        {
            get
            {
                return this.objectIndex;
            }
        }

        internal long StreamNumber
        {
            get
            {
                return this.streamNumber;
            }
        }

        public ObjectStreamLocation(long streamNumber, long objectIndex, ObjectResolver resolver)
        {
            this.streamNumber = streamNumber;
            this.objectIndex = objectIndex;
            this.resolver = resolver;
        }
    }

    /// <summary>
    /// One index entry. `CachedObject` is filled by `ResolveObject`. The parser and, for packed
    /// entries, the offset are computed on first use.
    /// </summary>
    internal class CrossReferenceEntry
    {
        private ObjectType type;
        private ObjectStreamLocation location;
        private PdfObjectParser parser;
        private long offset;
        private CrossReferenceTable table;
        public IStatusHolder CachedObject;

        public ObjectType EntryType
        {
            get
            {
                return this.type;
            }
        }

        /// <summary>
        /// Chosen by the owning table: the shared parser for plain entries, or the per-stream
        /// parser for packed ones.
        /// </summary>
        public PdfObjectParser Parser
        {
            get
            {
                if (this.parser == null)
                {
                    this.parser = this.table.GetStreamParser(this.location);
                }
                return this.parser;
            }
        }

        /// <summary>
        /// An offset of 0 means it has not been computed yet. For packed entries, the stream's
        /// header holds `count` pairs of numbers, and the pair at `ObjectIndex` supplies a relative
        /// offset that is added to the stream's base number. Example: pairs [12 0 13 45], index 1
        /// and base 100 give offset 145.
        /// </summary>
        public long ResolvedOffset
        {
            get
            {
                if (this.offset == 0L)
                {
                    PdfObjectParser streamParser = this.Parser;
                    streamParser.ᜃ(0L);
                    if (this.Location != null)
                    {
                        IStatusHolder countValue = this.Location.ObjectStream.ᜈ(PdfNamedAction.b("LC", 8));
                        int count = (countValue as PdfNumber).IntValue;
                        byte[] streamData = this.Location.ObjectStream.ToBytes();
                        int dataLength = (streamData != null) ? streamData.Length : 0;
                        // A count below zero or above half the data length throws. Each pair needs
                        // at least two bytes, so a larger count cannot fit.
                        if (count < 0 || count > dataLength / 2)
                        {
                            throw new PdfDocumentException(PdfNamedAction.b("", 8) + this.Location.StreamNumber);
                        }
                        int[] pairs = new int[count * 2];
                        // The parser's `nul()` collection is cleared before and after reading the
                        // header pairs.
                        this.Parser.nul().Clear();
                        for (int i = 0; i < count; i++)
                        {
                            IStatusHolder value = streamParser.ᜑ();
                            if (value is PdfNumber)
                            {
                                pairs[i * 2] = (value as PdfNumber).IntValue;
                            }
                            value = streamParser.ᜑ();
                            if (value is PdfNumber)
                            {
                                pairs[i * 2 + 1] = (value as PdfNumber).IntValue;
                            }
                        }
                        this.Parser.nul().Clear();
                        long index = this.Location.ObjectIndex;
                        // An index outside the pairs that were read throws, naming the containing
                        // stream number.
                        if (index < 0L || index * 2L >= pairs.Length)
                        {
                            throw new PdfDocumentException(PdfNamedAction.b("", 8) + this.Location.StreamNumber);
                        }
                        this.offset = pairs[index * 2L + 1L];
                        long first = (this.Location.ObjectStream.ᜈ(PdfNamedAction.b("", 8)) as PdfNumber).IntValue;
                        this.offset += first;
                    }
                }
                return this.offset;
            }
        }

        /// <summary>
        /// Static form of `ResolvedOffset`, usable as a method reference.
        /// </summary>
        public static long GetOffset(CrossReferenceEntry entry)
        {
            return entry.ResolvedOffset;
        }

        public ObjectStreamLocation Location
        {
            get
            {
                return this.location;
            }
        }

        public CrossReferenceEntry(ObjectType type, long offset, ObjectStreamLocation location, CrossReferenceTable table)
        {
            this.type = type;
            this.offset = offset;
            this.location = location;
            this.table = table;
        }
    }

    /// <summary>
    /// Start and count of one subsection of a compressed index. The single-argument form starts at
    /// object 0.
    /// </summary>
    private struct IndexRange
    {
        public int Start;
        public int Count;

        public IndexRange(int start, int count)
        {
            this.Start = start;
            this.Count = count;
        }
        public IndexRange(int count)
        {
            this.Start = 0;
            this.Count = count;
        }
    }

    /// <summary>
    /// Numeric values 0, 1 and 2 match the type field of compressed index rows, which
    /// `ReadXrefStreamRange` casts directly to this enum.
    /// </summary>
    internal enum ObjectType
    {
        /// <summary>Indicates that the object is free.
        ///             </summary>
        Free,
        /// <summary>Indicates that the object is normal.
        ///             </summary>
        Normal,
        /// <summary>Indicates that the object is packed.
        ///             </summary>
        Packed
    }

    /// <summary>
    /// Supplies an object stream by its object number. `GetObjectStream` is the implementation
    /// passed in by this table.
    /// </summary>
    internal delegate ContentStream ObjectResolver(long objectNumber);
}
