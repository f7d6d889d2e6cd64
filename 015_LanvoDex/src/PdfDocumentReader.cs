/*
 * Opens a seekable, readable PDF stream, finds the cross-reference data by searching backwards
 * from the end, and builds a table that maps object numbers to IndirectObjectEntry records. The
 * constructor reads the newest cross-reference section first and then follows each older section
 * that the previous trailer names. Entries are added only when a number is still absent, so the
 * first entry read for a number is the one kept. ResolveObject then loads objects on demand,
 * either from an offset in the file or from the decoded data of a compressed object stream, and
 * caches each result on its entry.
 */
using System;
using System.Collections.Generic;
using System.IO;

using LanvoDex.Actions;
using LanvoDex.Exceptions;

internal class PdfDocumentReader
{
    private Stream baseStream;
    private PdfStreamReader tokenReader;
    private PdfObjectReader objectReader;
    /// <summary>
    /// Keyed by object number. It is filled during construction through ReadXrefSection, which
    /// receives this dictionary and this reader.
    /// </summary>
    internal Dictionary<long, IndirectObjectEntry> objectCache;
    private PdfDictionary trailer;
    private PdfReference catalog;
    private long startXref;
    private PdfEncryptor securityHandler;
    private PdfEncryptionSettings encryptionSettings;
    /// <summary>
    /// sectionStart and sectionCount hold the header of the section that ReadXrefEntries read most
    /// recently. Each call overwrites them.
    /// </summary>
    internal long sectionStart;
    internal long sectionCount;

    /// <summary>
    /// Holds one object reader per decoded object stream, so later lookups in the same stream reuse
    /// one tokenizer over its data.
    /// </summary>
    private Dictionary<CMapDataSink, PdfObjectReader> streamReaders = new Dictionary<CMapDataSink, PdfObjectReader>();
    /// <summary>
    /// Holds decoded object streams keyed by their object number. LoadObjectStream fills it, so
    /// each stream is read, decrypted and decoded only once.
    /// </summary>
    private Dictionary<long, CMapDataSink> objectStreams = new Dictionary<long, CMapDataSink>();

    public PdfDocumentReader(Stream stream, PdfEncryptionSettings settings)
    {
        if (stream == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        if (!stream.CanSeek || !stream.CanRead)
            throw new PdfDocumentException(PdfNamedAction.b("", 2));
        if (settings == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 2));

        baseStream = stream;
        encryptionSettings = settings;
        objectCache = new Dictionary<long, IndirectObjectEntry>();

        PdfStreamReader tokens = TokenReader;
        PdfObjectReader reader = ObjectReader;
        // Seeking to the end returns the stream length, which is compared with the end of the
        // located marker below.
        long length = tokens.Seek(0L, SeekOrigin.End);
        long eofPosition = tokens.FindLast(PdfNamedAction.b("", 2));
        // Trailing bytes after the marker are tolerated when the next line is empty or starts with
        // a zero character. Any other content makes the constructor work on a truncated in-memory
        // copy.
        if (length != eofPosition + 5L)
        {
            tokens.Seek(eofPosition + 5L);
            string tail = tokens.ReadLine();
            if (tail != string.Empty && tail[0] != 0)
            {
                // Drop everything that follows the end-of-file marker.
                Stream truncated = new MemoryStream();
                baseStream.Position = 0L;
                // The copy holds only the bytes up to the end of the marker. The new token and
                // object readers are local, so only the rest of the constructor uses them.
                byte[] data = new byte[eofPosition + 5L];
                baseStream.Read(data, 0, data.Length);
                truncated.Write(data, 0, data.Length);
                tokens = new PdfStreamReader(truncated);
                reader = new PdfObjectReader(this, tokens, encryptionSettings);
            }
        }

        long offset = tokens.FindLast(PdfNamedAction.b("", 2));
        // The number read after the last occurrence of this second marker is the offset of the
        // newest cross-reference section.
        reader.SetPosition(offset);
        offset = reader.ReadNumber();
        startXref = offset;
        reader.SetPosition(offset);
        // The trailer of the newest section becomes the document trailer that Catalog and the
        // other members use.
        trailer = reader.ReadXrefSection(objectCache, this) as PdfDictionary;

        PdfDictionary section = trailer;
        // The loop continues while the current section's dictionary holds the key. Each value
        // found gives the offset of the next section to read, and that section's entries fill only
        // numbers not already present.
        while (section.ContainsKey(PdfNamedAction.b("", 2)))
        {
            offset = (section.GetValue(PdfNamedAction.b("", 2)) as PdfNumber).GetIntValue();
            reader.SetPosition(offset);
            section = reader.ReadXrefSection(objectCache, this) as PdfDictionary;
        }
    }

    /// <summary>
    /// Returns null for an unknown object number instead of throwing.
    /// </summary>
    internal IndirectObjectEntry this[long objectNumber]
    {
        get
        {
            IndirectObjectEntry entry = objectCache.ContainsKey(objectNumber) ? objectCache[objectNumber] : null;
            return entry;
        }
    }

    public long ObjectCount
    {
        get { return objectCache.Count; }
    }

    public PdfReference Catalog
    {
        get
        {
            // The catalog reference is looked up in the trailer once and then cached. If the
            // trailer value is not a reference, the getter throws.
            if (catalog == null)
            {
                IToggle root = Trailer.GetValue(PdfNamedAction.b("", 16));
                if (!(root is PdfReference))
                    throw new PdfDocumentException(PdfNamedAction.b("", 16));
                catalog = root as PdfReference;
            }
            return catalog;
        }
    }

    internal Stream BaseStream
    {
        get { return baseStream; }
    }

    internal long StartXref
    {
        get { return startXref; }
    }

    public PdfStreamReader TokenReader
    {
        get
        {
            // Created lazily. The constructor touches this property and ObjectReader, so both
            // exist once construction finishes.
            if (tokenReader == null)
                tokenReader = new PdfStreamReader(baseStream);
            return tokenReader;
        }
    }

    public PdfObjectReader ObjectReader
    {
        get
        {
            if (objectReader == null)
                objectReader = new PdfObjectReader(this, TokenReader, encryptionSettings);
            return objectReader;
        }
    }

    internal PdfDictionary Trailer
    {
        get { return trailer; }
    }

    internal PdfEncryptor SecurityHandler
    {
        get { return securityHandler; }
        // Null is rejected. While no handler has been set, ResolveObject skips the decryption step
        // for packed objects.
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("", 16));
            securityHandler = value;
        }
    }

    /// <summary>
    /// Resolves a reference through the entry table. Any other value comes back unchanged. The
    /// lookup uses the first number of the IntegerPair as the object number.
    /// </summary>
    public IToggle ResolveObject(IToggle value)
    {
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        if (!(value is IntegerPair))
            return value;

        IntegerPair reference = value as IntegerPair;
        IndirectObjectEntry entry = this[reference.First];
        // An unknown object number yields a new StatusHolder rather than null.
        if (entry == null)
            return new StatusHolder();

        // The decrypting flag on the entry's reader stays set only for this one read and is
        // cleared before the method returns.
        if (encryptionSettings.IsEncrypted())
            entry.Reader.SetDecrypting(true);

        PdfObjectReader reader = entry.Reader;
        long offset = entry.ResolveOffset;
        IToggle result;
        if (entry.Value != null)
        {
            result = entry.Value;
        }
        else if (entry.StreamEntry != null)
        {
            // A packed object is read as a plain object at the offset computed inside the decoded
            // stream data, and is then decrypted with the referenced object number.
            result = ReadObjectAt(reader, offset);
            if (SecurityHandler != null)
            {
                if (result is PdfDictionary)
                    (result as PdfDictionary).SetDecrypted(true);
                IPdfSaveable saveable = result as IPdfSaveable;
                if (saveable != null)
                    saveable.Decrypt(SecurityHandler, reference.First);
            }
        }
        else
        {
            // An object stored directly in the file is read as a full indirect object at its file
            // offset.
            result = reader.ReadIndirectObject(offset);
        }

        // The result is cached on the entry, so later calls return it without reading again.
        entry.Value = result;
        entry.Reader.SetDecrypting(false);
        return result;
    }

    public byte[] GetObjectBytes(IToggle value)
    {
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        // Returns null when the resolved value is not a CMapDataSink.
        CMapDataSink stream = ResolveObject(value) as CMapDataSink;
        if (stream == null)
            return null;
        return stream.GetData();
    }

    /// <summary>
    /// Decodes a cross-reference stream and adds its entries for each declared range. The byte
    /// position is passed from range to range, so each range continues where the previous one
    /// stopped in the same data.
    /// </summary>
    internal void RegisterStreamObjects(CMapDataSink stream, Dictionary<long, IndirectObjectEntry> entries)
    {
        if (stream == null)
            throw new PdfDocumentException(PdfNamedAction.b("", 5));
        stream.Decode();
        List<ObjectRange> ranges = GetObjectRanges(stream);
        int position = 0;
        foreach (ObjectRange range in ranges)
        {
            position = ReadStreamEntries(stream, range, entries, position);
        }
    }

    /// <summary>
    /// Reads a section header (first object number and entry count) and then, for each entry, an
    /// offset, a second number that is discarded, and a kind character. Only entries of kind 'n'
    /// are recorded, under the number sectionStart + i.
    /// </summary>
    internal void ReadXrefEntries(PdfObjectReader reader, Dictionary<long, IndirectObjectEntry> entries)
    {
        PdfNumber number = reader.ReadObject() as PdfNumber;
        sectionStart = number.GetIntValue();
        number = reader.ReadObject() as PdfNumber;
        sectionCount = number.GetIntValue();

        for (int i = 0; i < sectionCount; i++)
        {
            number = reader.ReadObject() as PdfNumber;
            long offset = number.GetIntValue();
            number = reader.ReadObject() as PdfNumber;
            number.GetIntValue();
            char kind = reader.ReadChar();
            if (kind == 'n')
            {
                IndirectObjectEntry entry = new IndirectObjectEntry(ObjectType.Normal, offset, null, this);
                long objectNumber = sectionStart + i;
                if (!entries.ContainsKey(objectNumber))
                    entries[objectNumber] = entry;
            }
            // The decrement happens inside the loop, so it affects later entries of the same
            // section. For example, with start 1 and entries f, n, n, the entry at i = 1 becomes
            // object 1 and the one at i = 2 becomes object 2. The condition holds only once,
            // because sectionStart is 0 afterwards.
            if (kind == 'f' && sectionStart == 1L)
            {
                // A section wrongly starting at 1 with a free entry is shifted to 0.
                sectionStart--;
            }
        }
    }

    /// <summary>
    /// Direct objects share the main object reader. A packed object gets a cached reader over a
    /// read-only MemoryStream of its decoded stream data.
    /// </summary>
    private PdfObjectReader GetReader(ObjectStreamEntry streamEntry)
    {
        if (streamEntry == null)
            return objectReader;

        CMapDataSink stream = streamEntry.LoadedObject;
        PdfObjectReader reader = null;
        if (streamReaders.ContainsKey(stream))
            reader = streamReaders[stream];
        if (reader == null)
        {
            PdfStreamReader tokens = new PdfStreamReader(new MemoryStream(stream.GetData(), false));
            reader = new PdfObjectReader(this, tokens, encryptionSettings);
            streamReaders[stream] = reader;
        }
        return reader;
    }

    /// <summary>
    /// Used as the ObjectResolver that packed entries call lazily. It reads the stream object
    /// through its own entry, then decrypts and decodes it before caching it.
    /// </summary>
    private CMapDataSink LoadObjectStream(long streamNumber)
    {
        CMapDataSink stream = null;
        if (objectStreams.ContainsKey(streamNumber))
            stream = objectStreams[streamNumber];
        if (stream == null)
        {
            IndirectObjectEntry entry = this[streamNumber];
            PdfObjectReader reader = entry.Reader;
            stream = reader.ReadIndirectObject(entry.ResolveOffset) as CMapDataSink;
            stream.Decrypt(SecurityHandler, streamNumber);
            stream.Decode();
            objectStreams[streamNumber] = stream;
        }
        return stream;
    }

    /// <summary>
    /// Builds the object-number ranges that a cross-reference stream covers. A zero size throws.
    /// With no index value, one range covers 0 up to size. Otherwise the array is read as
    /// start/count pairs, for example [3 2 10 1] gives (3,2) and (10,1).
    /// </summary>
    private List<ObjectRange> GetObjectRanges(CMapDataSink stream)
    {
        List<ObjectRange> ranges = new List<ObjectRange>();
        int size = (stream.GetValue(PdfNamedAction.b("", 15)) as PdfNumber).GetIntValue();
        if (size == 0)
            throw new PdfDocumentException(PdfNamedAction.b("", 15));

        IToggle indexValue = stream.GetValue(PdfNamedAction.b("", 15));
        if (indexValue == null)
        {
            ranges.Add(new ObjectRange(size));
            return ranges;
        }

        PdfArray index = ResolveObject(indexValue) as PdfArray;
        if (index == null)
            throw new PdfDocumentException(PdfNamedAction.b("", 15));
        // An odd item count cannot form start/count pairs, so it throws.
        if ((index.GetCount() & 1) != 0)
            throw new PdfDocumentException(PdfNamedAction.b("", 15));

        for (int i = 0; i < index.GetCount(); i++)
        {
            int start = (index.GetItem(i) as PdfNumber).GetIntValue();
            i++;
            int count = (index.GetItem(i) as PdfNumber).GetIntValue();
            ranges.Add(new ObjectRange(start, count));
        }
        return ranges;
    }

    /// <summary>
    /// Each entry is made of fieldCount big-endian fields, whose byte widths come from the array in
    /// the stream dictionary. For example, widths [1 2 1] and bytes 01 00 0A 00 give type 1 and
    /// offset 10.
    /// </summary>
    private int ReadStreamEntries(CMapDataSink stream, ObjectRange range, Dictionary<long, IndirectObjectEntry> entries, int position)
    {
        int index = position;
        PdfArray widthArray = ResolveObject(stream.GetValue(PdfNamedAction.b("", 19))) as PdfArray;
        int fieldCount = widthArray.GetCount();
        int[] widths = new int[fieldCount];
        for (int i = 0; i < fieldCount; i++)
        {
            widths[i] = (widthArray.GetItem(i) as PdfNumber).GetIntValue();
        }

        long[] fields = new long[fieldCount];
        byte[] data = stream.GetData();
        for (int entryIndex = 0; entryIndex < range.Count; entryIndex++)
        {
            for (int field = 0; field < fieldCount; field++)
            {
                // Checked before each field, so a truncated stream throws instead of reading past
                // the end of the data.
                if (index + (long)widths[field] > data.Length)
                    throw new PdfDocumentException(PdfNamedAction.b("", 19));
                int value = 0;
                for (int b = 0; b < widths[field]; b++)
                {
                    // Shifting by one byte before each add builds the value in big-endian order.
                    value <<= 8;
                    value += data[index++];
                }
                fields[field] = value;
            }

            long offset = 0L;
            ObjectStreamEntry streamEntry = null;
            // Type 1 carries a file offset. Type 2 carries the containing stream number and the
            // object's index in it; its offset stays 0 until ResolveOffset computes it.
            if (fields[0] == 1L)
                offset = fields[1];
            else if (fields[0] == 2L)
                streamEntry = new ObjectStreamEntry(fields[1], fields[2], new ObjectResolver(LoadObjectStream));

            IndirectObjectEntry entry = null;
            // Type 0 entries produce no record, so free numbers stay absent from the table.
            if (fields[0] != 0L)
                entry = new IndirectObjectEntry((ObjectType)fields[0], offset, streamEntry, this);

            if (entry != null)
            {
                long objectNumber = range.Start + entryIndex;
                if (!entries.ContainsKey(objectNumber))
                    entries[objectNumber] = entry;
            }
        }
        // The returned position lets the next range continue reading from the same data.
        return index;
    }

    /// <summary>
    /// Seeks and reads a single object, without the indirect-object wrapper that ReadIndirectObject
    /// expects.
    /// </summary>
    private IToggle ReadObjectAt(PdfObjectReader reader, long offset)
    {
        reader.Seek(offset);
        IToggle result = reader.ReadObject();
        return result;
    }

    /// <summary>
    /// Locates a packed object by the number of its containing stream and its index there. The
    /// stream is loaded through the resolver on first access to LoadedObject and is then kept.
    /// </summary>
    internal class ObjectStreamEntry
    {
        private long streamNumber;
        private long indexInStream;
        private CMapDataSink loadedObject;
        private ObjectResolver resolver;

        public ObjectStreamEntry(long streamNumber, long indexInStream, ObjectResolver resolver)
        {
            this.streamNumber = streamNumber;
            this.indexInStream = indexInStream;
            this.resolver = resolver;
        }

        public CMapDataSink LoadedObject
        {
            get
            {
                if (loadedObject == null)
                    loadedObject = resolver(streamNumber);
                return loadedObject;
            }
        }

        public long IndexInStream
        {
            get { return indexInStream; }
        }

        internal long StreamNumber
        {
            get { return streamNumber; }
        }
    }

    /// <summary>
    /// One record per object number, with its kind, where to read it and the cached resolved value.
    /// </summary>
    internal class IndirectObjectEntry
    {
        private ObjectType kind;
        private ObjectStreamEntry streamEntry;
        private PdfObjectReader reader;
        private long offset;
        private PdfDocumentReader owner;
        /// <summary>
        /// Null until ResolveObject first stores the object read for this entry.
        /// </summary>
        public IToggle Value;

        public IndirectObjectEntry(ObjectType kind, long offset, ObjectStreamEntry streamEntry, PdfDocumentReader owner)
        {
            this.kind = kind;
            this.offset = offset;
            this.streamEntry = streamEntry;
            this.owner = owner;
        }

        public ObjectType Kind
        {
            get { return kind; }
        }

        /// <summary>
        /// Obtained lazily from the owner, which returns the main reader for direct objects and a
        /// stream-data reader for packed objects.
        /// </summary>
        public PdfObjectReader Reader
        {
            get
            {
                if (reader == null)
                    reader = owner.GetReader(streamEntry);
                return reader;
            }
        }

        /// <summary>
        /// A nonzero offset is returned at once. A packed entry starts at 0, so the first call
        /// parses the header of the decoded stream: it reads a count of number pairs, takes the
        /// second member of the pair at the entry's index, and adds a value from the stream
        /// dictionary. For example, pairs 12 0 15 40, index 1 and a dictionary value of 20 give 60.
        /// The result is stored, so later calls return it at once.
        /// </summary>
        public long ResolveOffset
        {
            get
            {
                if (offset != 0L)
                    return offset;

                PdfObjectReader objectReader = Reader;
                // The number pairs sit at the start of the decoded data. A direct entry with
                // offset 0 also passes through here and returns 0.
                objectReader.Seek(0L);
                if (StreamEntry == null)
                    return offset;

                IToggle countValue = StreamEntry.LoadedObject.GetValue(PdfNamedAction.b("", 1));
                int count = (countValue as PdfNumber).GetIntValue();
                // Bounding the count by the data length also limits the size of the array
                // allocated below.
                if (count < 0 || count > StreamEntry.LoadedObject.GetData().Length)
                    throw new PdfDocumentException(string.Concat(PdfNamedAction.b("", 1), StreamEntry.StreamNumber));
                int[] pairs = new int[count * 2];
                for (int i = 0; i < count; i++)
                {
                    IToggle item = objectReader.ReadObject();
                    // A header item that is not a number leaves its slot at zero.
                    if (item is PdfNumber)
                        pairs[i * 2] = (item as PdfNumber).GetIntValue();
                    item = objectReader.ReadObject();
                    if (item is PdfNumber)
                        pairs[i * 2 + 1] = (item as PdfNumber).GetIntValue();
                }

                long index = StreamEntry.IndexInStream;
                // An index outside the pairs read throws, and the message includes the containing
                // stream number.
                if (index < 0L || index * 2L >= pairs.Length)
                    throw new PdfDocumentException(string.Concat(PdfNamedAction.b("", 1), StreamEntry.StreamNumber));

                offset = pairs[index * 2L + 1L];
                long first = (StreamEntry.LoadedObject.GetValue(PdfNamedAction.b("", 1)) as PdfNumber).GetIntValue();
                offset += first;
                return offset;
            }
        }

        public ObjectStreamEntry StreamEntry
        {
            get { return streamEntry; }
        }

        public static long GetResolvedOffset(IndirectObjectEntry entry)
        {
            return entry.ResolveOffset;
        }
    }

    /// <summary>
    /// A run of consecutive object numbers, from Start through Start + Count - 1.
    /// </summary>
    private struct ObjectRange
    {
        public int Start;
        public int Count;

        public ObjectRange(int start, int count)
        {
            Start = start;
            Count = count;
        }

        /// <summary>
        /// The single-argument form starts at object 0 and is used when the stream lists no index
        /// array.
        /// </summary>
        public ObjectRange(int count)
        {
            Start = 0;
            Count = count;
        }
    }

    /// <summary>
    /// LoadObjectStream matches this signature and is passed as the loader of each packed entry.
    /// </summary>
    internal delegate CMapDataSink ObjectResolver(long streamNumber);

    /// <summary>
    /// Type of cross-reference entries.
    /// </summary>
    internal enum ObjectType
    {
        /// <summary>
        /// The numeric values match the type field read in ReadStreamEntries, which casts that
        /// field directly to this enum.
        /// </summary>
        Free = 0,
        Normal = 1,
        Packed = 2
    }
}
