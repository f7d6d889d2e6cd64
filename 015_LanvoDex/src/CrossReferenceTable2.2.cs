/*
 * Maps object numbers to cross-reference entries and turns indirect references into parsed
 * objects. ParseXrefEntries fills an entry dictionary from "n"/"f" table lines, and
 * LoadObjectStream fills one from a stream's ranges. ResolveObject looks an entry up, gets a
 * parser through XrefEntry.ObjectStream, parses the object once and caches it on the entry.
 * Entries without a loader are read by the main parser at their file offset. Entries with a loader
 * are read by a parser built over their object stream's decoded bytes, and only these objects
 * receive the catalog handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Exceptions;

internal partial class CrossReferenceTable2
{
    private Stream stream;
    private PdfStreamReader reader;
    private PdfObjectParser parser;
    /// <summary>
    /// Keyed by object number; ParseXrefEntries keeps the first entry seen for each number.
    /// </summary>
    internal Dictionary<long, CrossReferenceTable2.XrefEntry> entries;
    private PdfDictionary securityHandler;
    private IndirectObjectHolder objectHolder;
    private long xrefOffset;
    private EncryptionHandler catalog;
    private CrossReferenceTable3 owner;
    internal long firstObjectNumber;
    internal long objectCount;
    /// <summary>
    /// One parser per object stream content, so that content's bytes are wrapped in a MemoryStream
    /// only once.
    /// </summary>
    private Dictionary<PdfStreamContent, PdfObjectParser> objectStreamParsers;
    private Dictionary<long, PdfStreamContent> objectStreams;
    internal bool hasChanges;

    /// <summary>
    /// Returns null rather than throwing when no entry exists for the number.
    /// </summary>
    internal CrossReferenceTable2.XrefEntry this[long objectNumber]
    {
        get
        {
            if (this.entries.ContainsKey(objectNumber))
                return this.entries[objectNumber];
            return null;
        }
    }

    public long Count()
    {
        return this.entries.Count;
    }

    internal Stream BaseStream()
    {
        return this.stream;
    }

    internal long XrefOffset()
    {
        return this.xrefOffset;
    }

    public PdfStreamReader Reader()
    {
        // Created on first use and reused afterwards, so every caller shares one reader over the
        // stream.
        if (this.reader == null)
            this.reader = new PdfStreamReader(this.stream);
        return this.reader;
    }

    public PdfObjectParser Trailer()
    {
        // GetObjectParser hands out this same field for entries without a loader, so for them it
        // stays null until this method has run once.
        if (this.parser == null)
            this.parser = new PdfObjectParser(this, this.Reader(), this.owner);
        return this.parser;
    }

    internal PdfDictionary SecurityHandler()
    {
        return this.securityHandler;
    }

    internal EncryptionHandler Catalog()
    {
        return this.catalog;
    }

    internal void SetCatalog(EncryptionHandler handler)
    {
        // A null handler is rejected, so Catalog() can only be null before the first successful
        // call.
        if (handler == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        this.catalog = handler;
    }

    ~CrossReferenceTable2()
    {
        this.stream = null;
    }

    public IFlagHolder ResolveObject(IFlagHolder obj)
    {
        if (obj == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        // Direct objects come back unchanged; only indirect references are looked up in the table.
        if (!(obj is IndirectReference))
            return obj;

        IndirectReference reference = obj as IndirectReference;
        CrossReferenceTable2.XrefEntry entry = this[reference.ObjectNumber];
        // An unknown object number yields a new PageActionState instead of null.
        if (entry == null)
            return new PageActionState();

        // When the owner is locked, the entry's parser gets wpe(true) here and wpe(false) at the
        // end, including on a cache hit.
        if (this.owner.IsLocked())
            entry.ObjectStream().wpe(true);

        PdfObjectParser objectParser = entry.ObjectStream();
        long offset = entry.Offset();
        IFlagHolder result;
        // Each entry is parsed at most once; later calls return the cached object.
        if (entry.cachedObject != null)
        {
            result = entry.cachedObject;
        }
        else if (entry.Loader() != null)
        {
            // An entry with a loader lives inside an object stream, so its offset is read through
            // the parser over that stream's bytes.
            result = this.ParseObjectAt(objectParser, offset);
            // Only objects read this way get the catalog handler and their object number, and
            // dictionaries get izz(true) first.
            if (this.Catalog() != null)
            {
                if (result is PdfDictionary)
                    ((PdfDictionary)result).izz(true);
                IPdfSerializable serializable = result as IPdfSerializable;
                if (serializable != null)
                    serializable.__nd4735e3a265e16eee03f5971(this.Catalog(), reference.ObjectNumber);
            }
        }
        else
        {
            result = objectParser.wpg(offset);
        }

        entry.cachedObject = result;
        entry.ObjectStream().wpe(false);
        return result;
    }

    public byte[] ReadObjectBytes(IFlagHolder obj)
    {
        if (obj == null)
            throw new ArgumentNullException("deepClonableObject");
        // Returns null when the object does not resolve to stream content, for example an unknown
        // number, which resolves to a PageActionState.
        PdfStreamContent content = this.ResolveObject(obj) as PdfStreamContent;
        if (content == null)
            return null;
        return content.GetContentBytes();
    }

    internal void LoadObjectStream(PdfStreamContent xrefStream, Dictionary<long, CrossReferenceTable2.XrefEntry> xrefEntries)
    {
        if (xrefStream == null)
            throw new PdfDocumentException("xrefStream can not be null");
        xrefStream.rdp();
        List<CrossReferenceTable2.ObjectRange> ranges = this.GetObjectRanges(xrefStream);
        // index carries across ranges: each ParseObjectStreamRange call starts where the previous
        // one stopped.
        int index = 0;
        foreach (CrossReferenceTable2.ObjectRange range in ranges)
            index = this.ParseObjectStreamRange(xrefStream, range, xrefEntries, index);
    }

    internal void ParseXrefEntries(PdfObjectParser objectParser, Dictionary<long, CrossReferenceTable2.XrefEntry> xrefEntries)
    {
        // The subsection header is two numbers, the first object number and the entry count.
        PdfNumber number = objectParser.wpl() as PdfNumber;
        this.firstObjectNumber = number.IntValue();
        number = objectParser.wpl() as PdfNumber;
        this.objectCount = number.IntValue();

        for (int index = 0; index < this.objectCount; index++)
        {
            number = objectParser.wpl() as PdfNumber;
            long offset = number.IntValue();
            number = objectParser.wpl() as PdfNumber;
            // The generation number is read only to advance the parser; its value is dropped.
            number.IntValue();
            char entryType = objectParser.wpm();

            // Only in-use ('n') entries are stored, under firstObjectNumber + index.
            if (entryType == 'n')
            {
                CrossReferenceTable2.XrefEntry entry = new CrossReferenceTable2.XrefEntry(ObjectType.Normal, offset, null, this);
                long objectNumber = this.firstObjectNumber + index;
                if (!xrefEntries.ContainsKey(objectNumber))
                    xrefEntries[objectNumber] = entry;
            }

            // A free entry while numbering starts at 1 shifts it down by one. For example, header
            // "1 3" whose first entry is 'f' gives firstObjectNumber 0, so index 1 becomes object
            // 1, not 2. After the shift the test is false, so it applies at most once.
            if (entryType == 'f' && this.firstObjectNumber == 1L)
                this.firstObjectNumber--;
        }
    }

    private PdfObjectParser GetObjectParser(CrossReferenceTable2.ObjectLoader loader)
    {
        if (loader == null)
            return this.parser;

        PdfStreamContent content = loader.LoadedObject();
        PdfObjectParser result = null;
        // Entries from the same object stream share one parser, keyed by the content instance.
        if (this.objectStreamParsers.ContainsKey(content))
            result = this.objectStreamParsers[content];

        if (result == null)
        {
            PdfStreamReader contentReader = new PdfStreamReader((Stream)new MemoryStream(content.GetContentBytes(), false));
            result = new PdfObjectParser(this, contentReader, this.owner);
            this.objectStreamParsers[content] = result;
        }
        return result;
    }

    private PdfStreamContent GetObjectStreamContent(long objectNumber)
    {
        PdfStreamContent content = null;
        if (this.objectStreams.ContainsKey(objectNumber))
            content = this.objectStreams[objectNumber];

        // On a miss, the stream object is read at its entry's offset, given the catalog and its
        // number, has rdp called, and is then cached.
        if (content == null)
        {
            CrossReferenceTable2.XrefEntry entry = this[objectNumber];
            PdfObjectParser objectParser = entry.ObjectStream();
            content = objectParser.wpg(entry.Offset()) as PdfStreamContent;
            content.__nd4735e3a265e16eee03f5971(this.Catalog(), objectNumber);
            content.rdp();
            this.objectStreams[objectNumber] = content;
        }
        return content;
    }

    private IFlagHolder ParseObjectAt(PdfObjectParser objectParser, long offset)
    {
        // Moves the parser to offset with wpn, then reads one object with wpl.
        objectParser.wpn(offset);
        IFlagHolder result = objectParser.wpl();
        return result;
    }

    /// <summary>
    /// Holds an object's number, a position and a factory that produces the containing stream
    /// content on demand.
    /// </summary>
    internal class ObjectLoader
    {
        private long objectNumber;
        private long position;
        private PdfStreamContent loadedObject;
        private CrossReferenceTable2.ObjectFactory factory;

        public PdfStreamContent LoadedObject()
        {
            // The result is cached only when it is not null, so a null result makes the factory
            // run again on the next call.
            if (this.loadedObject == null)
                this.loadedObject = this.factory(this.objectNumber);
            return this.loadedObject;
        }

        public long Position()
        {
            return this.position;
        }

        internal long ObjectNumber()
        {
            return this.objectNumber;
        }

        public ObjectLoader(long objectNumber, long position, CrossReferenceTable2.ObjectFactory factory)
        {
            this.objectNumber = objectNumber;
            this.position = position;
            this.factory = factory;
        }
    }

    internal partial class XrefEntry
    {
        /// <summary>
        /// ParseXrefEntries creates Normal entries with no loader.
        /// </summary>
        private CrossReferenceTable2.ObjectType type;
        private CrossReferenceTable2.ObjectLoader loader;
        private PdfObjectParser parser;
        private long offset;
        private CrossReferenceTable2 table;
        public IFlagHolder cachedObject;

        public CrossReferenceTable2.ObjectType Type()
        {
            return this.type;
        }

        public PdfObjectParser ObjectStream()
        {
            // Chosen once per entry: the main parser when loader is null, otherwise the parser
            // over the loader's stream content.
            if (this.parser == null)
                this.parser = this.table.GetObjectParser(this.loader);
            return this.parser;
        }

        public CrossReferenceTable2.ObjectLoader Loader()
        {
            return this.loader;
        }

        public static long GetObjectNumber(CrossReferenceTable2.XrefEntry entry)
        {
            return entry.Offset();
        }

        public XrefEntry(CrossReferenceTable2.ObjectType type, long offset, CrossReferenceTable2.ObjectLoader loader, CrossReferenceTable2 table)
        {
            this.type = type;
            this.offset = offset;
            this.loader = loader;
            this.table = table;
        }
    }

    /// <summary>
    /// Start and Length of one range from GetObjectRanges, consumed by LoadObjectStream.
    /// </summary>
    private struct ObjectRange
    {
        public int Start;
        public int Length;

        public ObjectRange(int start, int length)
        {
            this.Start = start;
            this.Length = length;
        }

        public ObjectRange(int length)
        {
            this.Start = 0;
            this.Length = length;
        }
    }

    /// <summary>
    /// Supplies the stream content for an object number; ObjectLoader calls it on first access.
    /// </summary>
    internal delegate PdfStreamContent ObjectFactory(long objectNumber);

    internal enum ObjectType
    {
        Free = 0,
        Normal = 1,
        Packed = 2,
    }
}
