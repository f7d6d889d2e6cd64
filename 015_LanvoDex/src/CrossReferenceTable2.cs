/*
 * Reads the cross-reference data of a PDF from a seekable, readable stream into Entries, a map
 * from object number to XRefEntry, and resolves indirect references through it. The constructor
 * finds a keyword near the end of the stream, reads the starting position it points to, and parses
 * the first section, which becomes the trailer. It then keeps parsing further sections as long as
 * each section dictionary holds a positive position under a given name. Entries for packed objects
 * record their containing stream and index, and that stream is loaded through LoadObjectStream
 * only when first needed. Each decoded stream gets one cached reader, and ResolveObject caches
 * every object it resolves on its entry.
 */
using System;
using System.IO;
using System.Collections.Generic;

using LanvoDex.Actions;
using LanvoDex.Exceptions;

internal class CrossReferenceTable2
{
    #region Nested Types
    /// <summary>
    /// A run of consecutive object numbers: Start is the first number and Count is how many rows of
    /// the cross-reference stream belong to it.
    /// </summary>
    private struct SubsectionRange
    {
        public int Start;
        public int Count;

        public SubsectionRange(int start, int count)
        {
            this.Start = start;
            this.Count = count;
        }

        /// <summary>
        /// Used when the stream dictionary has no index array, so numbering starts at object 0 (see
        /// GetSubsectionRanges).
        /// </summary>
        public SubsectionRange(int count)
        {
            this.Start = 0;
            this.Count = count;
        }
    }

    /// <summary>
    /// The values match the numeric first field of a cross-reference stream row, and
    /// ReadXRefStreamSubsection casts that field directly. Only rows with 1 or 2 produce entries.
    /// </summary>
    internal enum ObjectType : int
    {
        Free = 0,
        Normal = 1,
        Packed = 2
    }

    /// <summary>
    /// Supplies the decoded object stream for a given object number; ReadXRefStreamSubsection
    /// passes LoadObjectStream here.
    /// </summary>
    internal delegate PdfStream ObjectStreamLoader(long streamNumber);

    /// <summary>
    /// Position of a packed object: the number of the stream that contains it and its index among
    /// that stream's objects.
    /// </summary>
    internal class ObjectStreamLocation
    {
        private long streamNumber;
        private long index;
        private PdfStream stream;
        private ObjectStreamLoader loader;

        /// <summary>
        /// The first access calls the loader and keeps the result, so later accesses reuse the same
        /// stream without loading it again.
        /// </summary>
        public PdfStream ObjectStream
        {
            get
            {
                if (this.stream == null)
                {
                    this.stream = this.loader(this.streamNumber);
                }
                return this.stream;
            }
        }

        public long Index
        {
            get
            {
                return this.index;
            }
        }

        internal long StreamNumber2
        {
            get
            {
                return this.streamNumber;
            }
        }

        public ObjectStreamLocation(long streamNumber, long index, ObjectStreamLoader loader)
        {
            this.streamNumber = streamNumber;
            this.index = index;
            this.loader = loader;
        }
    }

    /// <summary>
    /// One object's record. For Normal entries the offset is a file position. For Packed entries it
    /// starts at zero and is computed on demand within the decoded object stream.
    /// </summary>
    internal class XRefEntry
    {
        private ObjectType type;
        private ObjectStreamLocation location;
        private StreamObject reader;
        private long offset;
        private CrossReferenceTable2 table;
        /// <summary>
        /// Set by ResolveObject after the first resolution and returned on later calls instead of
        /// parsing again.
        /// </summary>
        public IEnabledState CachedValue;

        public ObjectType Type2
        {
            get
            {
                return this.type;
            }
        }

        /// <summary>
        /// Fetched lazily from the table: the table's main reader when there is no packed location,
        /// otherwise the reader cached for the containing object stream.
        /// </summary>
        public StreamObject Reader2
        {
            get
            {
                if (this.reader == null)
                {
                    this.reader = this.table.GetReader(this.location);
                }
                return this.reader;
            }
        }

        public ObjectStreamLocation PackedLocation2
        {
            get
            {
                return this.location;
            }
        }

        /// <summary>
        /// Zero means the offset has not been computed yet. For a packed entry, reads count pairs
        /// of numbers from the start of the object stream and takes the second number of the pair
        /// at Index. It then adds a base value read from the stream dictionary. Example: count 2,
        /// pairs {10,0,11,25}, Index 1 gives 25 plus the base. A non-packed entry with offset 0
        /// stays 0.
        /// </summary>
        public long ResolveOffset
        {
            get
            {
                if (this.offset == 0L)
                {
                    StreamObject reader = this.Reader2;
                    reader.wur(0L);
                    int count = 0;
                    if (this.PackedLocation2 != null)
                    {
                        IEnabledState countValue = this.PackedLocation2.ObjectStream.izy(PdfNamedAction.b("ô舱缭അ▸慈ጢ昉漍┏Ṑᐒ᠔螖穘ౚ叜❞Ḡം戦㐤㈦敨㜪㨬ᜮ", 4));
                        count = (countValue as PdfNumber).IntValue;
                        byte[] streamBytes = this.PackedLocation2.ObjectStream.Bytes;
                        // Rejects a negative count, a stream without bytes, or a count above half
                        // the byte length before the pair array of count*2 ints is allocated.
                        if (count < 0 || streamBytes == null || count > streamBytes.Length / 2)
                        {
                            throw new PdfDocumentException(PdfNamedAction.b("", 4) + this.PackedLocation2.StreamNumber2);
                        }
                        int[] pairs = new int[count * 2];
                        this.Reader2.wug().Clear();
                        for (int i = 0; i < count; i++)
                        {
                            // A token that is not a number leaves its slot at zero.
                            IEnabledState value = reader.wup();
                            if (value is PdfNumber)
                            {
                                pairs[i * 2] = (value as PdfNumber).IntValue;
                            }
                            value = reader.wup();
                            if (value is PdfNumber)
                            {
                                pairs[i * 2 + 1] = (value as PdfNumber).IntValue;
                            }
                        }
                        this.Reader2.wug().Clear();
                        long index = this.PackedLocation2.Index;
                        // An index beyond the pair table throws instead of reading past the array.
                        if (index * 2L < pairs.Length)
                        {
                            this.offset = pairs[index * 2L + 1L];
                            long first = (this.PackedLocation2.ObjectStream.izy(PdfNamedAction.b("〠䘢༤ጦ㌨ܪबമ向ᔀᰄ䨆഼ࡀ转戠ⵢ可萦စ㜺嘼栾ᄀຂ伄堆て）嬉㱋最堍❏㸑㜓洕㾗㔙屛⢝ ं摡㦣㽥㵧敩㙫ྭᩯऱ帳堵灷㦹昻≽ᒿᆁृⅅ㩇౉цㅍ慏⥑嵓茕❗慙㭛ଢ଼╟⌡慥嵧㭩⍫榭ፑᡓढ", 4)) as PdfNumber).IntValue;
                            this.offset += first;
                        }
                        else
                        {
                            throw new PdfDocumentException(PdfNamedAction.b("", 4) + this.PackedLocation2.StreamNumber2);
                        }
                    }
                }
                return this.offset;
            }
        }

        /// <summary>
        /// Static form of ResolveOffset, for callers that need a method rather than a property.
        /// </summary>
        public static long GetResolvedOffset(XRefEntry entry)
        {
            return entry.ResolveOffset;
        }

        public XRefEntry(ObjectType type, long offset, ObjectStreamLocation location, CrossReferenceTable2 table)
        {
            this.type = type;
            this.offset = offset;
            this.location = location;
            this.table = table;
        }
    }
    #endregion

    #region Fields
    /// <summary>
    /// The stream given to the constructor. Parser2 and ObjectReader2 wrap it, even when the
    /// constructor parsed a truncated in-memory copy.
    /// </summary>
    private Stream source;
    private PdfStreamReader streamReader;
    private StreamObject objectReader;
    internal Dictionary<long, XRefEntry> Entries;
    private PdfObjectDictionary trailer;
    private IndirectObjectEntry catalog;
    private long startXRef;
    /// <summary>
    /// One reader per decoded object stream, keyed by the stream instance, so packed objects from
    /// the same stream share a parser.
    /// </summary>
    private Dictionary<PdfStream, StreamObject> objectStreamReaders = new Dictionary<PdfStream, StreamObject>();
    /// <summary>
    /// Decoded object streams keyed by their object number and filled by LoadObjectStream.
    /// </summary>
    private Dictionary<long, PdfStream> objectStreams = new Dictionary<long, PdfStream>();
    private PdfStandardSecurity security;
    private PdfCrossTable writer;
    /// <summary>
    /// Start and count from the last subsection header read by ReadXRefTable. The start may be
    /// lowered by one during reading.
    /// </summary>
    internal long SubsectionStart;
    internal long SubsectionCount;
    /// <summary>
    /// Cleared when parsing throws, when the catalog check fails, or when no entries were found.
    /// The constructor never throws for these cases.
    /// </summary>
    internal bool IsValid = true;
    #endregion

    #region Indexers
    /// <summary>
    /// Returns null for an object number that has no entry instead of throwing.
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("Item")]
    internal XRefEntry this[long objectNumber]
    {
        get
        {
            XRefEntry entry = null;
            if (this.Entries.ContainsKey(objectNumber))
            {
                entry = this.Entries[objectNumber];
            }
            return entry;
        }
    }
    #endregion

    #region Properties
    public long EntryCount
    {
        get
        {
            return this.Entries.Count;
        }
    }

    /// <summary>
    /// Looked up from the trailer on first access, and again after ValidateCatalog or
    /// ReplaceEntries reset it to null. Throws if the trailer value is not an indirect object.
    /// </summary>
    public IndirectObjectEntry Catalog2
    {
        get
        {
            if (IndirectObjectEntry.AreEqual(this.catalog, null))
            {
                PdfObjectDictionary trailer = this.Trailer2;
                IEnabledState root = trailer.izy(PdfNamedAction.b("썤尦㹨㽪瑬穮愰", 8));
                if (!(root is IndirectObjectEntry))
                {
                    throw new PdfDocumentException(PdfNamedAction.b("", 8));
                }
                this.catalog = root as IndirectObjectEntry;
            }
            return this.catalog;
        }
    }

    internal Stream SourceStream2
    {
        get
        {
            return this.source;
        }
    }

    internal long StartXRef2
    {
        get
        {
            return this.startXRef;
        }
    }

    public PdfStreamReader Parser2
    {
        get
        {
            if (this.streamReader == null)
            {
                this.streamReader = new PdfStreamReader(this.source);
            }
            return this.streamReader;
        }
    }

    /// <summary>
    /// Built lazily on top of Parser2, so both share the same parser over the source stream.
    /// </summary>
    public StreamObject ObjectReader2
    {
        get
        {
            if (this.objectReader == null)
            {
                this.objectReader = new StreamObject(this, this.Parser2, this.writer);
            }
            return this.objectReader;
        }
    }

    internal PdfObjectDictionary Trailer2
    {
        get
        {
            return this.trailer;
        }
    }

    /// <summary>
    /// The setter rejects null, but the getter can return null until a handler is assigned.
    /// ResolveObject and LoadObjectStream read it without a check.
    /// </summary>
    internal PdfStandardSecurity SecurityHandler2
    {
        get
        {
            return this.security;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("索ງਥబ", 6));

            this.security = value;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Requires a seekable, readable stream and a non-null writer. Parsing failures only clear
    /// IsValid; they do not escape.
    /// </summary>
    public CrossReferenceTable2(Stream stream, PdfCrossTable writer)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("搤妦昨横求測ᔮ", 18));
        }
        if (!stream.CanSeek || !stream.CanRead)
        {
            throw new PdfDocumentException(PdfNamedAction.b("굤疦渨眪ᘬᜮ䈰㌲㌴㘶įⴸㄺě䴼䌾", 18));
        }
        if (writer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }

        this.source = stream;
        this.writer = writer;
        this.Entries = new Dictionary<long, XRefEntry>();
        PdfStreamReader parser = this.Parser2;
        StreamObject reader = this.ObjectReader2;
        // The length of the stream, used to see whether anything follows the keyword found near
        // the end.
        long position = parser.SeekBase(0L, SeekOrigin.End);
        long end = parser.FindKeywordBefore(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        // If the keyword plus 5 bytes does not reach the end of the stream and a non-empty token
        // follows, only the first end+5 bytes are copied into memory and parsed. Example: keyword
        // at 995 in a 1200-byte stream with trailing data gives a 1000-byte copy.
        if (position != end + 5L)
        {
            parser.SetStreamPosition(end + 5L);
            string token = parser.ReadToken();
            if (token != string.Empty && token[0] != 0)
            {
                Stream truncated = new MemoryStream();
                this.source.Position = 0L;
                byte[] data = new byte[end + 5L];
                this.source.Read(data, 0, data.Length);
                truncated.Write(data, 0, data.Length);
                parser = new PdfStreamReader(truncated);
                reader = new StreamObject(this, parser, this.writer);
            }
        }

        // Searched again because parser may now be the truncated copy.
        position = parser.FindKeywordBefore(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        reader.wui(position);
        try
        {
            // If the position value cannot be read, the keyword search result is used instead.
            position = reader.wuo();
        }
        catch (Exception)
        {
            position = parser.FindKeywordBefore(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        }
        this.startXRef = position;

        try
        {
            reader.wui(position);
            string keyword = parser.ReadToken();
            // When the token at the position is neither the expected keyword nor starts with a
            // digit, a later match found by a forward search replaces the position.
            if (keyword != PdfNamedAction.b("", 18) && !char.IsNumber(keyword[0]))
            {
                long found = parser.FindKeywordForward(PdfNamedAction.b("", 18));
                if (found > position)
                {
                    position = found;
                    this.startXRef = position;
                }
            }
            reader.wui(position);
            // Reading the first section fills Entries and yields the dictionary kept as the
            // trailer.
            this.trailer = reader.wui(this.Entries, this) as PdfObjectDictionary;
            PdfObjectDictionary section = this.trailer;
            // Follows the chain of sections and stops at a non-positive position. Both readers
            // skip object numbers that already have an entry, so sections read first take
            // precedence.
            while (section.ContainsName(PdfNamedAction.b("", 18)))
            {
                position = (section.izy(PdfNamedAction.b("", 18)) as PdfNumber).IntValue;
                if (position <= 0L)
                {
                    break;
                }
                reader.wui(position);
                section = reader.wui(this.Entries, this) as PdfObjectDictionary;
            }
        }
        catch (Exception)
        {
            this.IsValid = false;
        }

        if (!this.IsValid)
        {
            return;
        }
        // Runs only when parsing succeeded. An empty Entries map also counts as invalid.
        this.IsValid = this.ValidateCatalog();
        if (this.Entries.Count == 0)
        {
            this.IsValid = false;
        }
    }

    /// <summary>
    /// Reads the catalog object and fails only on an exception or on a dictionary whose name value
    /// differs from the expected one. A catalog number absent from Entries still passes. On failure
    /// the cached catalog is dropped.
    /// </summary>
    private bool ValidateCatalog()
    {
        bool valid = true;
        try
        {
            IndirectObjectEntry catalog = this.Catalog2;
            if (this.Entries.ContainsKey(catalog.GetReference().ObjectNumber))
            {
                XRefEntry entry = this.Entries[catalog.GetReference().ObjectNumber];
                StreamObject reader = entry.Reader2;
                long offset = entry.ResolveOffset;
                IEnabledState value = reader.wuk(offset);
                if (value is PdfObjectDictionary)
                {
                    PdfObjectDictionary dictionary = value as PdfObjectDictionary;
                    PdfName type = dictionary.izy(PdfNamedAction.b("圤毦堨昪堬ᘮ崰李", 5)) as PdfName;
                    if (PdfName.NotEqual(type, null) && type.Encoded != PdfNamedAction.b("圤毦堨昪堬ᘮ崰李", 5))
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
            this.catalog = null;
        }
        return valid;
    }

    /// <summary>
    /// Clear empties the previous dictionary instance before the new one is installed, so any other
    /// holder of that instance sees it empty. Each entry is then read, and every dictionary whose
    /// name matches builds a fresh trailer holding the entry count and a reference to that object.
    /// If several match, the last one enumerated wins. Errors on individual entries are ignored.
    /// </summary>
    internal void ReplaceEntries(Dictionary<long, XRefEntry> entries, PdfCrossTable writer)
    {
        this.Entries.Clear();
        this.Entries = entries;
        this.catalog = null;
        Dictionary<long, XRefEntry>.KeyCollection.Enumerator keys = entries.Keys.GetEnumerator();
        try
        {
            while (keys.MoveNext())
            {
                long objectNumber = keys.Current;
                try
                {
                    XRefEntry entry = entries[objectNumber];
                    StreamObject reader = entry.Reader2;
                    long offset = entry.ResolveOffset;
                    IEnabledState value = reader.wuk(offset);
                    if (value is PdfObjectDictionary)
                    {
                        PdfObjectDictionary dictionary = value as PdfObjectDictionary;
                        PdfName type = dictionary.izy(PdfNamedAction.b("嘮熰椲炴拶嘸噺格堾", 13)) as PdfName;
                        if (PdfName.NotEqual(type, null) && type.Encoded == PdfNamedAction.b("嘮熰椲炴拶嘸噺格堾", 13))
                        {
                            this.trailer = new PdfObjectDictionary();
                            this.trailer.izx(PdfNamedAction.b("嘮熰椲炴拶嘸噺格堾", 13), (IEnabledState)new PdfNumber(this.Entries.Count));
                            this.trailer.izx(PdfNamedAction.b("嘮熰椲炴拶嘸噺格堾", 13), (IEnabledState)new IndirectObjectEntry(new IndirectReference(objectNumber, 0), writer));
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        finally
        {
            keys.Dispose();
        }
    }

    /// <summary>
    /// Values that are not IndirectReference come back unchanged. An unknown object number yields a
    /// new PrimitiveStateHolder instead of null. The result is cached on the entry, so later calls
    /// skip parsing.
    /// </summary>
    public IEnabledState ResolveObject(IEnabledState value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("演惪掮崨", 3));
        }
        IndirectReference reference = value as IndirectReference;
        if (reference == null)
        {
            return value;
        }
        XRefEntry entry = this[reference.ObjectNumber];
        if (entry == null)
        {
            return new PrimitiveStateHolder();
        }
        // When the writer is encrypting, wui(true) is called on the entry's reader before reading,
        // and wui(false) is called after the result is cached.
        if (this.writer.GetIsEncrypting())
        {
            entry.Reader2.wui(true);
        }
        StreamObject reader = entry.Reader2;
        // The offset is computed before the cache check, so a packed entry still has its object
        // stream header parsed on a call that returns the cached value.
        long offset = entry.ResolveOffset;
        IEnabledState result;
        if (entry.CachedValue != null)
        {
            result = entry.CachedValue;
        }
        else if (entry.PackedLocation2 != null)
        {
            // Packed objects are read with ReadObject. When a security handler is set,
            // dictionaries are sealed and encodable results get EncryptContent with the object
            // number.
            result = this.ReadObject(reader, offset);
            if (this.SecurityHandler2 != null)
            {
                if (result is PdfObjectDictionary)
                {
                    (result as PdfObjectDictionary).SetIsSealed(true);
                }
                IPdfEncodable encodable = result as IPdfEncodable;
                if (encodable != null)
                {
                    encodable.EncryptContent(this.SecurityHandler2, reference.ObjectNumber);
                }
            }
        }
        else
        {
            result = reader.wuk(offset);
        }
        entry.CachedValue = result;
        entry.Reader2.wui(false);
        return result;
    }

    /// <summary>
    /// Returns null when the value does not resolve to a stream.
    /// </summary>
    public byte[] GetObjectBytes(IEnabledState value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("漤有洦搨", 7));
        }
        PdfStream stream = this.ResolveObject(value) as PdfStream;
        if (stream == null)
        {
            return null;
        }
        return stream.Bytes;
    }

    /// <summary>
    /// The byte position returned for each subsection is passed to the next, so the rows of all
    /// ranges are read back to back from the decoded stream bytes.
    /// </summary>
    internal void ReadXRefStream(PdfStream stream, Dictionary<long, XRefEntry> entries)
    {
        if (stream == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("개湦栨横匬瀮", 2));
        }
        stream.WriteReferencedObjects();
        List<SubsectionRange> ranges = this.GetSubsectionRanges(stream);
        int position = 0;
        List<SubsectionRange>.Enumerator enumerator = ranges.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                SubsectionRange range = enumerator.Current;
                position = this.ReadXRefStreamSubsection(stream, range, entries, position);
            }
        }
        finally
        {
            enumerator.Dispose();
        }
    }

    /// <summary>
    /// Reads a start number and a count, then count rows of offset, generation and a type
    /// character. Only 'n' rows create entries, and object numbers that already have an entry are
    /// kept.
    /// </summary>
    internal void ReadXRefTable(StreamObject reader, Dictionary<long, XRefEntry> entries)
    {
        PdfNumber number = reader.wup() as PdfNumber;
        this.SubsectionStart = number.IntValue;
        number = reader.wup() as PdfNumber;
        this.SubsectionCount = number.IntValue;
        for (int i = 0; i < this.SubsectionCount; i++)
        {
            number = reader.wup() as PdfNumber;
            long offset = number.IntValue;
            number = reader.wup() as PdfNumber;
            int generation = number.IntValue;
            char type = reader.wuq();
            if (type == 'n')
            {
                XRefEntry entry = new XRefEntry(ObjectType.Normal, offset, null, this);
                long objectNumber = this.SubsectionStart + i;
                if (!entries.ContainsKey(objectNumber))
                {
                    entries[objectNumber] = entry;
                }
            }
            // A free row while start is 1 lowers the start for the following rows. Example: header
            // "1 3" with an 'f' first row numbers the next two rows 1 and 2.
            if (type == 'f' && this.SubsectionStart == 1L)
            {
                this.SubsectionStart--;
            }
        }
    }

    /// <summary>
    /// Null location means a normal entry, which uses the table's main object reader. Packed
    /// locations get one reader per stream, created on first use.
    /// </summary>
    private StreamObject GetReader(ObjectStreamLocation location)
    {
        if (location == null)
        {
            return this.objectReader;
        }
        PdfStream stream = location.ObjectStream;
        StreamObject reader = null;
        if (this.objectStreamReaders.ContainsKey(stream))
        {
            reader = this.objectStreamReaders[stream];
        }
        if (reader == null)
        {
            // The reader parses the decoded bytes through a non-writable MemoryStream.
            PdfStreamReader parser = new PdfStreamReader(new MemoryStream(stream.Bytes, false));
            reader = new StreamObject(this, parser, this.writer);
            this.objectStreamReaders[stream] = reader;
        }
        return reader;
    }

    /// <summary>
    /// Returns the cached stream if present. Otherwise it reads the object through its own entry,
    /// applies EncryptContent with the security handler and the stream's number, and caches the
    /// result.
    /// </summary>
    private PdfStream LoadObjectStream(long streamNumber)
    {
        PdfStream stream = null;
        if (this.objectStreams.ContainsKey(streamNumber))
        {
            stream = this.objectStreams[streamNumber];
        }
        if (stream == null)
        {
            XRefEntry entry = this[streamNumber];
            StreamObject reader = entry.Reader2;
            stream = reader.wuk(entry.ResolveOffset) as PdfStream;
            stream.EncryptContent(this.SecurityHandler2, streamNumber);
            stream.WriteReferencedObjects();
            this.objectStreams[streamNumber] = stream;
        }
        return stream;
    }

    /// <summary>
    /// A size of zero throws. Without an index array there is one range from 0 of that size.
    /// Otherwise the array is read as start/count pairs and must have an even length. Example: [0 5
    /// 20 3] gives (0,5) and (20,3).
    /// </summary>
    private List<SubsectionRange> GetSubsectionRanges(PdfStream stream)
    {
        List<SubsectionRange> ranges = new List<SubsectionRange>();
        int size = (stream.izy(PdfNamedAction.b("甤畦漨瘪ᔬᜮ", 13)) as PdfNumber).IntValue;
        if (size == 0)
        {
            throw new PdfDocumentException(PdfNamedAction.b("甤畦漨ᰪ㔬匮愰瘲㔴␶␸಺渼栾Ė簀體╂蔄Ỉ┊瘌　儎猐䤒㤔ように執", 13));
        }
        IEnabledState indexValue = stream.izy(PdfNamedAction.b("溤焦溨爪礬湮椰洲眴瞶캸洺ാ挀⨂蜄ᤆ耈ࠊ昌猎栐㘒⠔簖", 13));
        if (indexValue == null)
        {
            ranges.Add(new SubsectionRange(size));
            return ranges;
        }
        PdfArray2 index = this.ResolveObject(indexValue) as PdfArray2;
        if (index == null)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 13));
        }
        if ((index.ItemCount & 1) != 0)
        {
            throw new PdfDocumentException(PdfNamedAction.b("", 13));
        }
        int i = 0;
        while (i < index.ItemCount)
        {
            int start = (index.akro(i) as PdfNumber).IntValue;
            i++;
            int count = (index.akro(i) as PdfNumber).IntValue;
            ranges.Add(new SubsectionRange(start, count));
            i++;
        }
        return ranges;
    }

    /// <summary>
    /// Reads the field widths once, then decodes each row's fields as big-endian byte sequences,
    /// where a width of zero gives 0. Example: widths [1,2,1] and bytes 01 00 1A 00 give type 1 at
    /// offset 26. Type 0 rows consume their bytes but create no entry. Returns the position after
    /// the last row.
    /// </summary>
    private int ReadXRefStreamSubsection(PdfStream stream, SubsectionRange range, Dictionary<long, XRefEntry> entries, int position)
    {
        int current = position;
        PdfArray2 widthArray = this.ResolveObject(stream.izy(PdfNamedAction.b("䀤伦漨娪", 10))) as PdfArray2;
        int fieldCount = widthArray.ItemCount;
        int[] widths = new int[fieldCount];
        for (int i = 0; i < fieldCount; i++)
        {
            widths[i] = (widthArray.akro(i) as PdfNumber).IntValue;
        }
        long[] fields = new long[fieldCount];
        byte[] data = stream.Bytes;
        for (int row = 0; row < range.Count; row++)
        {
            for (int field = 0; field < fieldCount; field++)
            {
                int value = 0;
                for (int b = 0; b < widths[field]; b++)
                {
                    value <<= 8;
                    value += data[current++];
                }
                fields[field] = value;
            }
            long offset = 0L;
            ObjectStreamLocation location = null;
            // Type 1 rows use the second field as a file offset. Type 2 rows use the second field
            // as the containing stream's number and the third as the index, with loading deferred
            // to the delegate.
            if (fields[0] == 1L)
            {
                offset = fields[1];
            }
            else if (fields[0] == 2L)
            {
                location = new ObjectStreamLocation(fields[1], fields[2], new ObjectStreamLoader(this.LoadObjectStream));
            }
            XRefEntry entry = null;
            if (fields[0] != 0L)
            {
                entry = new XRefEntry((ObjectType)fields[0], offset, location, this);
            }
            if (entry != null)
            {
                long objectNumber = range.Start + row;
                if (!entries.ContainsKey(objectNumber))
                {
                    entries[objectNumber] = entry;
                }
            }
        }
        return current;
    }

    /// <summary>
    /// Positions the reader at the offset with wur, then returns the next object read by wup.
    /// </summary>
    private IEnabledState ReadObject(StreamObject reader, long offset)
    {
        reader.wur(offset);
        IEnabledState value = reader.wup();
        return value;
    }
    #endregion
}
