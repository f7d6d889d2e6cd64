/*
 * Builds a map from object numbers to entries that say where each object lives, starting from a
 * seekable stream, and resolves references through those entries lazily. The constructor finds a
 * start offset and reads the first section with the lexer's zoa into the shared entries
 * dictionary. It then keeps reading sections while each section dictionary names a further
 * positive offset. An entry holds either a direct byte offset, read through the main ObjectReader,
 * or an ObjectSource that names a containing stream object; that stream is loaded on demand,
 * cached by number and parsed through its own cached reader. ResolveReference stores each resolved
 * object on its entry's Value, so later lookups skip parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class CrossReferenceTable
{
    /// <summary>
    /// Maps a container object number to its loaded stream; ReadXrefStreamSubsection binds it to
    /// LoadObjectStreamByNumber so each ObjectSource can load its container only when first needed.
    /// </summary>
    internal delegate PdfStream ObjectLoader(long objectNumber);

    private Stream stream;
    private PdfReaderStream readerStream;
    private ObjectReader objectReader;
    /// <summary>
    /// Keyed by object number. The readers shown here add a number only when it is absent, so the
    /// first section that defines a number wins over sections read after it.
    /// </summary>
    internal Dictionary<long, CrossReferenceTable.XrefEntry> entries;
    private PdfDictionary trailer;
    /// <summary>
    /// Cached by Root(); ValidateRoot and LoadEntries reset it to null so the next Root() call
    /// reads the trailer again.
    /// </summary>
    private PdfReference root;
    private long startOffset;
    private IPdfReader securityHandler;
    private ObjectResolver2 resolver;
    /// <summary>
    /// Set by ReadObjectStreamEntries from each header; subsectionStart can be decremented while
    /// rows are read.
    /// </summary>
    internal long subsectionStart;
    internal long subsectionCount;
    /// <summary>
    /// One ObjectReader per container stream instance, so a container's bytes are wrapped in a
    /// parser once.
    /// </summary>
    private Dictionary<PdfStream, ObjectReader> readerCache = new Dictionary<PdfStream, ObjectReader>();
    /// <summary>
    /// Keyed by container object number, so each container is read, handed the security handler and
    /// passed through thp once.
    /// </summary>
    private Dictionary<long, PdfStream> objectStreams = new Dictionary<long, PdfStream>();
    /// <summary>
    /// Starts true and is cleared if section parsing throws, the root check fails or no entries
    /// were read.
    /// </summary>
    internal bool isValid = true;

    /// <summary>
    /// Returns null for an unknown number instead of throwing; ResolveReference relies on this to
    /// return an ObjectState.
    /// </summary>
    internal CrossReferenceTable.XrefEntry GetEntry(long number)
    {
        return entries.ContainsKey(number) ? entries[number] : null;
    }

    public long EntryCount()
    {
        return entries.Count;
    }

    public PdfReference Root()
    {
        // Reads the trailer value once. Anything other than a PdfReference throws, so the trailer
        // must already be set.
        if (root == null)
        {
            PdfObject2 value = this.Trailer().kkq(LanvoDex.Actions.PdfNamedAction.b("", 10));
            if (!(value is PdfReference))
            {
                throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
            }
            root = value as PdfReference;
        }
        return root;
    }

    internal Stream BaseStream()
    {
        return stream;
    }

    internal long StartOffset()
    {
        return startOffset;
    }

    public PdfReaderStream Parser()
    {
        // Wraps the base stream; the constructor may parse a truncated copy through locals without
        // replacing this field.
        if (readerStream == null)
        {
            readerStream = new PdfReaderStream(stream);
        }
        return readerStream;
    }

    public ObjectReader ObjectReader()
    {
        // GetReader returns this field for entries without a source, so it has to exist before any
        // entry is read; the constructor creates it early for that reason.
        if (objectReader == null)
        {
            objectReader = new ObjectReader(this, Parser(), resolver);
        }
        return objectReader;
    }

    internal PdfDictionary Trailer()
    {
        return trailer;
    }

    internal IPdfReader SecurityHandler()
    {
        return securityHandler;
    }

    internal void SetSecurityHandler(IPdfReader handler)
    {
        // Once a handler is set, ResolveReference and LoadObjectStreamByNumber pass it to each
        // object together with that object's number.
        if (handler == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        securityHandler = handler;
    }

    public CrossReferenceTable(Stream input, ObjectResolver2 objectResolver)
    {
        // The input must be non-null, seekable and readable, and a resolver is required, because
        // all later reads seek by offset.
        if (input == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        if (!input.CanSeek)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        if (!input.CanRead)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        if (objectResolver == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        this.stream = input;
        this.resolver = objectResolver;
        entries = new Dictionary<long, XrefEntry>();
        PdfReaderStream parser = this.Parser();
        ObjectReader lexer = this.ObjectReader();
        long offset = parser.afoa(0L, SeekOrigin.End);
        long length = parser.afoa(LanvoDex.Actions.PdfNamedAction.b("", 5), "");
        // When the two afoa results differ by anything other than 5, the token at length + 5 is
        // checked. If it is non-empty and does not start with a zero char, the first length + 5
        // bytes are copied into memory and parsed instead, which ignores the trailing bytes. For
        // example, length 995 copies 1000 bytes.
        if (offset != length + 5)
        {
            parser.afnz(length + 5);
            string tail = parser.afod();
            if (tail != string.Empty)
            {
                if (tail[0] != 0)
                {
                    Stream s = new MemoryStream();
                    stream.Position = 0;
                    byte[] bs = new byte[length + 5];
                    stream.Read(bs, 0, bs.Length);
                    s.Write(bs, 0, bs.Length);
                    parser = new PdfReaderStream(s);
                    // Only the local parser and lexer switch to the copy; Parser(), ObjectReader()
                    // and GetReader still use the original stream.
                    lexer = new ObjectReader(this, parser, resolver);
                }
            }
        }
        // Positions the lexer at the afoa result and asks zog for the start offset; if zog throws,
        // the afoa result itself is used.
        offset = parser.afoa(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
        lexer.zoh(offset);
        try
        {
            offset = lexer.zog();
        }
        catch (Exception)
        {
            offset = parser.afoa(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        this.startOffset = offset;

        try
        {
            lexer.zoh(offset);
            string response = parser.afod();
            // A token that is neither the expected string nor starts with a digit triggers a
            // search with afoa, and the result is taken only if it lies past the current offset.
            if (response != LanvoDex.Actions.PdfNamedAction.b("", 5) && !char.IsNumber(response[0]))
            {
                long num_next = parser.afoa(LanvoDex.Actions.PdfNamedAction.b("", 5));
                if (num_next > offset)
                {
                    offset = num_next;
                    this.startOffset = offset;
                }
            }
            lexer.zoh(offset);
            // zoa fills the shared entries dictionary and returns the first section's dictionary,
            // which becomes the trailer.
            this.trailer = lexer.zoa(entries, this) as PdfDictionary;
            PdfDictionary section = this.trailer;
            // Follows the chain of sections while the key is present; an offset of zero or less
            // ends the loop.
            while (section.kla(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                offset = (section.kkq(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfNumber).aeex();
                if (offset <= 0)
                {
                    break;
                }
                lexer.zoh(offset);
                section = lexer.zoa(entries, this) as PdfDictionary;
            }
        }
        catch (Exception)
        {
            // Any failure marks the table invalid, but entries already read stay in the
            // dictionary.
            isValid = false;
        }
        if (isValid)
        {
            // The root is checked only after a clean parse; a table with no entries is invalid
            // even if the root check passes.
            isValid = ValidateRoot();
            if (entries.Count == 0)
                isValid = false;
        }
    }

    private bool ValidateRoot()
    {
        // Fails only when the root's object is a dictionary whose named value is present and
        // differs from the expected name, or when a step throws. A root number missing from
        // entries, a non-dictionary object or a missing name all count as valid.
        bool valid = true;
        try
        {
            PdfReference reference = this.Root();
            if (entries.ContainsKey(reference.ambi().amau))
            {
                XrefEntry entry = entries[reference.ambi().amau];
                ObjectReader reader = entry.Reader();
                long offset = entry.ResolvedOffset();
                PdfObject2 @o = reader.zoc(offset);
                if (@o is PdfDictionary)
                {
                    PdfName @o2 = (@o as PdfDictionary).kkq(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfName;
                    if (@o2 != null && @o2.aefj() != LanvoDex.Actions.PdfNamedAction.b("", 10))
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
            // Clearing the cached root makes a later Root() call read the trailer again instead of
            // returning the rejected reference.
            this.root = null;
        }
        return valid;
    }

    internal void LoadEntries(Dictionary<long, CrossReferenceTable.XrefEntry> newEntries, ObjectResolver2 objectResolver)
    {
        // Clear runs on the current dictionary first, so newEntries must be a different instance
        // or it would be emptied.
        entries.Clear();
        entries = newEntries;
        this.root = null;
        // Reads every entry's object and treats each dictionary whose named value matches as the
        // root. A matching dictionary replaces the trailer with one holding the entry count and a
        // reference to that object with generation 0. A later match overwrites an earlier one,
        // entries that throw are skipped, and the trailer stays unchanged when nothing matches.
        foreach (long num in newEntries.Keys)
        {
            try
            {
                XrefEntry entry = newEntries[num];
                ObjectReader reader = entry.Reader();
                long offset = entry.ResolvedOffset();
                PdfObject2 @o = reader.zoc(offset);
                if (@o is PdfDictionary)
                {
                    PdfName @o2 = (@o as PdfDictionary).kkq(LanvoDex.Actions.PdfNamedAction.b("", 15)) as PdfName;
                    if (@o2 != null && @o2.aefj() == LanvoDex.Actions.PdfNamedAction.b("", 15))
                    {
                        this.trailer = new PdfDictionary();
                        this.trailer.kkp(LanvoDex.Actions.PdfNamedAction.b("", 15), new PdfNumber(entries.Count));
                        this.trailer.kkp(LanvoDex.Actions.PdfNamedAction.b("", 15), new PdfReference(new ObjectRecord(num, 0), objectResolver));
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }

    public PdfObject2 ResolveReference(PdfObject2 obj)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
        // Direct objects pass through unchanged; only ObjectRecord values are looked up.
        if (!(obj is ObjectRecord))
        {
            return obj;
        }
        ObjectRecord hs = obj as ObjectRecord;
        XrefEntry ks_obj = this.GetEntry(hs.amau);
        //next if is to enabling behaviour of xpdf&adobe which ignores invalid 
        //references to objects.
        if (ks_obj == null)
        {
            return new ObjectState();
        }
        // When the resolver's aich() is true, the entry's reader gets zoa(true) before reading;
        // zoa(false) always runs after the lookup, including cached hits.
        if (resolver.aich())
        {
            ks_obj.Reader().zoa(true);
        }
        ObjectReader st = ks_obj.Reader();
        long ofs = ks_obj.ResolvedOffset();
        PdfObject2 result;
        // A cached Value is returned without re-reading, so repeated calls give the same instance.
        if (ks_obj.Value != null)
        {
            result = ks_obj.Value;
        }
        else if (ks_obj.Source() != null)
        {
            // Objects inside a container are read with zok/zoi at the computed offset. Only these
            // objects, not direct ones, receive the security handler here; dictionaries first get
            // kko(true).
            result = ReadObjectAt(st, ofs);
            if (this.SecurityHandler() != null)
            {
                if (result is PdfDictionary)
                {
                    (result as PdfDictionary).kko(true);
                }
                IPdfSerializable serializable = result as IPdfSerializable;
                if (serializable != null)
                {
                    serializable.__nd4735e3a265e16eee03f5971(this.SecurityHandler(), hs.amau);
                }
            }
        }
        else
        {
            result = st.zoc(ofs);
        }
        // Caches the result on the entry; a missing number is not cached because it returned
        // earlier.
        ks_obj.Value = result;
        ks_obj.Reader().zoa(false);
        return result;
    }

    public byte[] ReadStreamBytes(PdfObject2 obj)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        // Returns null when the resolved object is not a PdfStream.
        PdfStream mp = (this.ResolveReference(obj) as PdfStream);
        if (mp != null)
        {
            return mp.thl();
        }
        else return null;
    }

    internal void LoadObjectStream(PdfStream xrefStream, Dictionary<long, CrossReferenceTable.XrefEntry> target)
    {
        if (xrefStream == null)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        // thp runs before the subsections are read, and the position returned by each decoding
        // call is the start for the next. The rows of all subsections lie back to back in one byte
        // block. With widths 1, 2 and 1 each row is 4 bytes, so a first subsection of 3 rows ends
        // at byte 12, where the second one begins.
        xrefStream.thp();
        List<CrossReferenceTable.Subsection> subsections = ReadSubsections(xrefStream);
        int num_1 = 0;
        foreach (CrossReferenceTable.Subsection subsection in subsections)
        {
            num_1 = ReadXrefStreamSubsection(xrefStream, subsection, target, num_1);
        }
    }

    internal void ReadObjectStreamEntries(ObjectReader reader, Dictionary<long, CrossReferenceTable.XrefEntry> target)
    {
        // The header gives the first object number and the row count; each row gives an offset, a
        // number that is read and discarded, and a type char.
        subsectionStart = (reader.zoi() as PdfNumber).aeex();
        subsectionCount = (reader.zoi() as PdfNumber).aeex();
        for (int num_8 = 0; num_8 < subsectionCount; num_8++)
        {
            long num_offset = (reader.zoi() as PdfNumber).aeex();
            (reader.zoi() as PdfNumber).aeex();
            char num_type = reader.zoj();
            // Only 'n' rows create Normal entries, at subsectionStart plus the row index, and only
            // if the number is absent.
            if (num_type == 'n')
            {
                XrefEntry temp_entry = new XrefEntry(ObjectType.Normal, num_offset, null, this);
                long num_index = subsectionStart + num_8;
                if (!target.ContainsKey(num_index))
                {
                    target[num_index] = temp_entry;
                }
            }
            else if (num_type == 'f' && subsectionStart == 1)
            {
                // A free row while the start is 1 shifts numbering down by one. With start 1 and
                // row 0 'f', the start becomes 0, so row 1 maps to number 1 rather than 2. This
                // happens at most once, because the start is then 0.
                subsectionStart--;
            }
        }
    }

    private ObjectReader GetReader(CrossReferenceTable.ObjectSource source)
    {
        // Entries without a source read from the main reader.
        if (source == null)
        {
            return objectReader;
        }
        PdfStream ms = source.Load();
        ObjectReader sp = null;
        if (readerCache.ContainsKey(ms))
        {
            sp = readerCache[ms];
        }
        if (sp == null)
        {
            // Builds a read-only parser over the container's bytes from thl() and caches it under
            // the stream instance.
            PdfReaderStream parser = new PdfReaderStream(new MemoryStream(ms.thl(), false));
            sp = new ObjectReader(this, parser, resolver);
            readerCache[ms] = sp;
        }
        return sp;
    }

    private PdfStream LoadObjectStreamByNumber(long objectNumber)
    {
        PdfStream ms = null;
        if (objectStreams.ContainsKey(objectNumber))
        {
            ms = objectStreams[objectNumber];
        }
        if (ms == null)
        {
            // The number must have an entry whose object is a PdfStream; otherwise the following
            // calls dereference null.
            XrefEntry sn = this.GetEntry(objectNumber);
            ObjectReader lx = sn.Reader();
            ms = lx.zoc(sn.ResolvedOffset()) as PdfStream;
            ms.__nd4735e3a265e16eee03f5971(this.SecurityHandler(), objectNumber);
            ms.thp();
            objectStreams[objectNumber] = ms;
        }
        return ms;
    }

    private List<CrossReferenceTable.Subsection> ReadSubsections(PdfStream xrefStream)
    {
        List<CrossReferenceTable.Subsection> hl = new List<Subsection>();
        int num_first = 0;
        // A zero value throws. When the array is absent, one subsection starting at 0 covers that
        // many objects.
        num_first = (xrefStream.kkq(LanvoDex.Actions.PdfNamedAction.b("", 13)) as PdfNumber).aeex();
        if (num_first == 0)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        PdfObject2 index = xrefStream.kkq(LanvoDex.Actions.PdfNamedAction.b("", 13));
        if (index == null)
        {
            hl.Add(new Subsection(num_first));
            return hl;
        }
        PdfArray ss = this.ResolveReference(index) as PdfArray;
        if (ss == null)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        // The array holds pairs of first number and count, so an odd length throws. For example,
        // [0 5 10 2] yields (0, 5) and (10, 2).
        if ((ss.GetCount() & 1) != 0)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        for (int num_i = 0; num_i < ss.GetCount(); num_i++)
        {
            int num_id, num_location;
            num_id = (ss.GetAt(num_i) as PdfNumber).aeex();
            num_i++;
            num_location = (ss.GetAt(num_i) as PdfNumber).aeex();
            hl.Add(new Subsection(num_id, num_location));
        }
        return hl;
    }

    private int ReadXrefStreamSubsection(PdfStream xrefStream, CrossReferenceTable.Subsection subsection, Dictionary<long, CrossReferenceTable.XrefEntry> target, int position)
    {
        int num_next = position;
        // Each array element gives the byte width of one field; the array is resolved again on
        // every call.
        PdfArray array_w = (this.ResolveReference(xrefStream.kkq(LanvoDex.Actions.PdfNamedAction.b("", 13))) as PdfArray);
        int arr_length = array_w.GetCount();
        int[] widths = new int[arr_length];
        for (int num_i = 0; num_i < arr_length; num_i++)
        {
            widths[num_i] = (array_w.GetAt(num_i) as PdfNumber).aeex();
        }
        long[] fields = new long[arr_length];
        byte[] data = xrefStream.thl();
        int num_offset = 0;
        int cur_size = subsection.count;
        while (num_offset < cur_size)
        {
            for (int num_l = 0; num_l < arr_length; num_l++)
            {
                int num_field = 0;
                // Fields are read big-endian. A 2-byte field holding 0x01 0x2C gives 300, and a
                // zero-width field reads as 0.
                for (int num_byte = 0; num_byte < widths[num_l]; num_byte++)
                {
                    num_field <<= 8;
                    num_field += data[num_next++];
                }
                fields[num_l] = num_field;
            }
            long entry_offset = 0;
            ObjectSource entry_source = null;
            // Type 1 takes its offset from field 1. Type 2 records field 1 as the container's
            // number and field 2 as the index within it.
            if (fields[0] == 1)
            {
                entry_offset = fields[1];
            }
            else if (fields[0] == 2)
            {
                entry_source = new ObjectSource(fields[1], fields[2], new ObjectLoader(this.LoadObjectStreamByNumber));
            }
            // Type 0 rows add no entry, but their bytes are still consumed and the object number
            // still advances.
            if (fields[0] != 0)
            {
                // The cast works because ObjectType values equal the type field's numbers 0, 1 and
                // 2.
                XrefEntry o_new_entry = new XrefEntry((ObjectType)fields[0], entry_offset, entry_source, this);
                long num_index = subsection.firstNumber + num_offset;
                if (!target.ContainsKey(num_index))
                {
                    target[num_index] = o_new_entry;
                }
            }
            num_offset++;
        }
        return num_next;
    }

    private PdfObject2 ReadObjectAt(ObjectReader reader, long offset)
    {
        // Unlike zoc, which direct entries use, this positions the reader with zok and then reads
        // one object with zoi.
        reader.zok(offset);
        PdfObject2 obj = reader.zoi();
        return obj;
    }

    internal class ObjectSource
    {
        public ObjectSource(long streamObjectNumber, long index, CrossReferenceTable.ObjectLoader loader)
        {
            this.streamObjectNumber = streamObjectNumber;
            this.index = index;
            this.loader = loader;
        }

        /// <summary>
        /// Calls the loader once and keeps the stream for later calls.
        /// </summary>
        public PdfStream Load()
        {
            if (this.stream == null)
            {
                this.stream = this.loader(this.streamObjectNumber);
            }
            return this.stream;
        }

        /// <summary>
        /// Returns the index given at construction, which ResolvedOffset uses as the position
        /// inside the container.
        /// </summary>
        public long StreamNumber()
        {
            return this.index;
        }

        /// <summary>
        /// Returns the container's object number; it is used only in the exception text when the
        /// index is out of range.
        /// </summary>
        internal long ObjectIndex()
        {
            return this.streamObjectNumber;
        }

        private long streamObjectNumber;
        private long index;
        private PdfStream stream;
        private CrossReferenceTable.ObjectLoader loader;
    }

    internal class XrefEntry
    {
        public XrefEntry(CrossReferenceTable.ObjectType type, long offset, CrossReferenceTable.ObjectSource source, CrossReferenceTable owner)
        {
            this.type = type;
            this.offset = offset;
            this.source = source;
            this.owner = owner;
        }

        public CrossReferenceTable.ObjectType Type()
        {
            return this.type;
        }

        public ObjectReader Reader()
        {
            // Created on first use from the owner's GetReader, so entries that share a container
            // share its cached reader.
            if (this.reader == null)
            {
                this.reader = this.owner.GetReader(this.source);
            }
            return this.reader;
        }

        public long ResolvedOffset()
        {
            // Zero marks an offset not yet computed. A direct entry with offset 0 returns 0 after
            // its reader has been moved to 0.
            if (this.offset == 0L)
            {
                ObjectReader ips_lexer = this.Reader();
                ips_lexer.zok(0L);
                int num_ofs = 0;
                if (this.Source() == null)
                {
                    return this.offset;
                }
                PdfObject2 obj_array_size = this.Source().Load().kkq(LanvoDex.Actions.PdfNamedAction.b("", 4));
                num_ofs = (obj_array_size as PdfNumber).aeex();
                long num_first_offset = this.Source().StreamNumber();
                // The index must lie in [0, N), where N is the first number read from the
                // container.
                if (num_ofs < 0 || num_first_offset < 0 || num_first_offset >= num_ofs)
                {
                    throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("", 4) + this.Source().ObjectIndex());
                }
                int num_obj_offset = 0;
                // The reader's zny collection is cleared before and after the scan so that tokens
                // left by earlier reads do not mix in.
                this.Reader().zny().Clear();
                // Reads token pairs from the start of the container up to the index and keeps the
                // second value of the final pair. For the pairs 10 0, 11 25 and 12 60 with index 2
                // this gives 60; a second container number of 300 then makes the offset 360.
                for (long num_index = 0; num_index <= num_first_offset; num_index++)
                {
                    PdfObject2 obj = ips_lexer.zoi();
                    obj = ips_lexer.zoi();
                    if (num_index == num_first_offset && obj is PdfNumber)
                    {
                        num_obj_offset = (obj as PdfNumber).aeex();
                    }
                }
                this.Reader().zny().Clear();
                // Storing the result means later calls skip the scan, unless the sum comes to 0.
                this.offset = num_obj_offset;
                long num_firstObject = (this.Source().Load().kkq(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfNumber).aeex();
                this.offset += num_firstObject;
            }
            return this.offset;
        }

        public CrossReferenceTable.ObjectSource Source()
        {
            return this.source;
        }

        /// <summary>
        /// A static form of ResolvedOffset.
        /// </summary>
        public static long GetOffset(CrossReferenceTable.XrefEntry entry)
        {
            return entry.ResolvedOffset();
        }

        private CrossReferenceTable.ObjectType type;
        private CrossReferenceTable.ObjectSource source;
        private ObjectReader reader;
        private long offset;
        private CrossReferenceTable owner;
        /// <summary>
        /// Set by ResolveReference after the first successful lookup.
        /// </summary>
        public PdfObject2 Value;
    }

    private struct Subsection
    {
        public Subsection(int firstNumber, int count)
        {
            this.firstNumber = firstNumber;
            this.count = count;
        }

        /// <summary>
        /// With only a count, numbering starts at object 0.
        /// </summary>
        public Subsection(int count)
        {
            this.firstNumber = 0;
            this.count = count;
        }

        public int firstNumber;
        public int count;
    }

    internal enum ObjectType
    {
        Free = 0,
        Normal = 1,
        Packed = 2
    }
}
