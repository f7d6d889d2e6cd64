/*
 * Reads a seekable PDF stream into a table of object entries keyed by object number, then resolves
 * references to objects on demand. The constructor finds the end marker, reads the cross-reference
 * offset, and walks the chain of cross-reference sections; each section is added only where its
 * object number is still absent, so the section read first wins. Each ObjectEntry lazily picks a
 * parser: the main file parser for objects at a file offset, or a per-stream parser for objects
 * packed inside an object stream. ResolveObject then parses at the computed offset and caches the
 * result in the entry. Object streams and their parsers are cached by number and by stream.
 */
using System;
using System.IO;
using System.Collections.Generic;
using LanvoDex.Exceptions;

internal class PdfDocumentReader
{
    #region Inner Types
    /// <summary>
    /// The values line up with the type field of cross-reference stream rows: ReadXrefStreamSection
    /// casts 1 to Normal and 2 to Packed, and skips rows with type 0.
    /// </summary>
    internal enum ObjectType
    {
        Free,
        Normal,
        Packed
    }
    /// <summary>
    /// In GetSubsections, StartOffset is the first object number of a subsection and Length is how
    /// many objects follow it.
    /// </summary>
    private struct ObjectIndexEntry
    {
        //--------------------------------------------
        public int StartOffset;
        public int Length;
        //--------------------------------------------
        public ObjectIndexEntry(int start, int length)
        {
            StartOffset = start;
            Length = length;
        }
        /// <summary>
        /// Used when there is no index array, so the single subsection starts at object number 0.
        /// </summary>
        public ObjectIndexEntry(int length)
        {
            StartOffset = 0;
            Length = length;
        }
    }
    /// <summary>
    /// Points at an object packed inside an object stream. In entries built by
    /// ReadXrefStreamSection, offset holds the object stream's number and length holds the object's
    /// index within that stream.
    /// </summary>
    internal class StreamSource
    {
        //--------------------------------------------
        private long offset;
        private long length;
        private PdfStream data = null;
        private StreamLoader loader;
        //--------------------------------------------
        public PdfStream Data
        {
            get
            {
                // The loader runs at most once, on the first read of Data that gets a non-null
                // stream, and its result is cached.
                if (data == null) data = loader(offset);
                return data;
            }
        }
        public long Length
        {
            get
            {
                return length;
            }
        }
        internal long Offset
        {
            get
            {
                return offset;
            }
        }
        //--------------------------------------------
        public StreamSource(long offset, long length, StreamLoader loader)
        {
            this.offset = offset;
            this.length = length;
            this.loader = loader;
        }
    }
    /// <summary>
    /// The argument is the number of the object stream to load, as LoadObjectStream expects.
    /// </summary>
    internal delegate PdfStream StreamLoader(long objectNumber);
    internal class ObjectEntry
    {
        //--------------------------------------------
        private ObjectType type;
        private StreamSource source = null;
        private PdfDocument parser = null;
        private long offset;
        private PdfDocumentReader reader;
        //--------------------------------------------
        public PdfObject Value = null;
        //--------------------------------------------
        public ObjectType Type
        {
            get { return type; }
        }
        public PdfDocument Parser
        {
            get
            {
                // With a null source, GetStreamParser returns the reader's main parser, so Normal
                // entries share it while packed entries get a parser over their decoded stream.
                if (parser == null) parser = reader.GetStreamParser(source);
                return parser;
            }
        }
        public long ComputeOffset
        {
            get
            {
                // Normal entries carry their file offset from the cross-reference table. Packed
                // entries start at 0 and have their offset computed here once; a Normal entry
                // whose offset is 0 just returns 0.
                if (offset == 0)
                {
                    #region 计算此对象的偏移量

                    PdfDocument objectParser = Parser;
                    objectParser.znm(0);

                    int nCount = 0;
                    if (this.Source != null)
                    {
                        PdfObject countObject = this.Source.Data.kiu("");
                        nCount = (countObject as PdfNumber).aeds();
                        // The count must fit the stream, since each object needs at least one
                        // number pair in the header.
                        if (nCount < 0 || nCount > this.Source.Data.Content.Length / 2) throw new PdfDocumentException("对象编号" + this.Source.Offset);
                        int[] nOffset = new int[nCount * 2];
                        Parser.zna().Clear();

                        // Reads count pairs from the start of the stream, where each pair is an
                        // object number and a relative offset; a non-number token leaves that slot
                        // at 0.
                        for (int i0 = 0; i0 < nCount; i0++)
                        {
                            PdfObject objFirstPart = objectParser.znk();
                            if (objFirstPart is PdfNumber) nOffset[i0 * 2] = (objFirstPart as PdfNumber).aeds();

                            PdfObject objLastPart = objectParser.znk();
                            if (objLastPart is PdfNumber) nOffset[i0 * 2 + 1] = (objLastPart as PdfNumber).aeds();
                        }
                        #endregion

                        Parser.zna().Clear();

                        long nRow = this.Source.Length;
                        if (nRow < 0 || nRow * 2 >= nOffset.Length) throw new PdfDocumentException("对象编号" + this.Source.Offset);
                        // Only the pair at the object's index is used. For example, with header
                        // "12 0 13 25 14 40", index 1 and a value of 60 under "N", the offset is
                        // 25 + 60 = 85.
                        offset = nOffset[nRow * 2 + 1];

                        long nFirst = (this.Source.Data.kiu("N") as PdfNumber).aeds();
                        offset += nFirst;
                    }
                }
                return offset;
            }
        }
        public StreamSource Source
        {
            get { return source; }
        }

        //--------------------------------------------
        public static long GetOffsetOf(ObjectEntry entry)
        {
            return entry.ComputeOffset;
        }
        //--------------------------------------------
        public ObjectEntry(ObjectType type, long offset, StreamSource source, PdfDocumentReader reader)
        {
            this.type = type;
            this.offset = offset;
            this.source = source;
            this.reader = reader;
        }
    }
    #endregion

    private Stream stream;
    private ContentReader2 tokenReader;
    /// <summary>
    /// Main parser over the whole file; GetStreamParser returns this field for entries without a
    /// stream source.
    /// </summary>
    private PdfDocument objectReader;
    //文档中所有对象
    internal Dictionary<long, ObjectEntry> objectEntries;
    //文档的Trailer字典
    private PdfDictionary trailer;
    //文档的Catalog字典
    private IndirectReference catalog;
    //XRef表格偏移值
    private long xrefOffset;
    /// <summary>
    /// One parser per decoded object stream, keyed by the stream instance, so each stream's bytes
    /// get one reader.
    /// </summary>
    private Dictionary<PdfStream, PdfDocument> streamParsers = new Dictionary<PdfStream, PdfDocument>();
    //已加载的对象流
    private Dictionary<long, PdfStream> objectStreams = new Dictionary<long, PdfStream>();
    private StandardSecurityHandler securityHandler = null;
    private ObjectResolver resolver;
    /// <summary>
    /// Set by ReadXrefEntries and left at their last values; a free entry can lower subsectionStart
    /// from 1 to 0.
    /// </summary>
    internal long subsectionStart = 0;
    internal long subsectionCount = 0;
    /// <summary>
    /// Cleared when reading the cross-reference chain throws, when the catalog check fails, or when
    /// no entries were found.
    /// </summary>
    internal bool isXrefValid = true;
    //--------------------------------------------
    internal ObjectEntry this[long number]
    {
        get
        {
            // Returns null instead of throwing when the number has no entry; ResolveObject and
            // other callers rely on this.
            ObjectEntry va = null;
            if (this.objectEntries.ContainsKey(number) == true)
            {
                va = this.objectEntries[number];
            }
            return va;
        }
    }
    public long ObjectCount
    {
        get
        {
            return this.objectEntries.Count;
        }
    }
    public IndirectReference Catalog
    {
        get
        {
            // Read once from the trailer and cached; ValidateCatalog resets it to null on failure
            // so a later access reads the trailer again.
            if (catalog == null)
            {
                PdfObject va = Trailer.kiu("");
                if (va is IndirectReference == false) throw new PdfDocumentException("");
                catalog = va as IndirectReference;
            }
            return catalog;
        }
    }
    internal Stream BaseStream
    {
        get { return stream; }
    }
    internal long XrefOffset
    {
        get { return xrefOffset; }
    }
    public ContentReader2 TokenReader
    {
        get
        {
            if (tokenReader == null)
            {
                tokenReader = new ContentReader2(stream);
            }
            return tokenReader;
        }
    }
    public PdfDocument ObjectReader
    {
        get
        {
            if (objectReader == null)
            {
                objectReader = new PdfDocument(this, TokenReader, resolver);
            }
            return objectReader;
        }
    }
    internal PdfDictionary Trailer
    {
        get { return trailer; }
    }
    internal StandardSecurityHandler SecurityHandler
    {
        get { return securityHandler; }
    }
    internal void SetSecurityHandler(StandardSecurityHandler handler)
    {
        if (handler == null) throw new ArgumentNullException("派峒");
        securityHandler = handler;
    }
    //--------------------------------------------
    #region Constructor
    public PdfDocumentReader(Stream input, ObjectResolver objectResolver)
    {
        // Seeking is required because the reader jumps to the end of the file and to offsets found
        // there.
        if (input == null) throw new ArgumentNullException("派庩庪廨彮彅");
        if (input.CanSeek == false) throw new PdfDocumentException("文件格式错误");
        if (input.CanRead == false) throw new PdfDocumentException("文件格式错误");
        if (objectResolver == null) throw new ArgumentNullException("安庩庪廨");
        stream = input;
        resolver = objectResolver;
        objectEntries = new Dictionary<long, ObjectEntry>();
        //
        ContentReader2 tokens = TokenReader;
        PdfDocument parser = ObjectReader;
        //
        long position = tokens.afmv(0, SeekOrigin.End);
        long endMarker = tokens.afmv("祱唴呬唴", "");
        // When bytes follow the marker and they start with a character other than NUL, only the
        // first endMarker + 5 bytes are copied into memory and parsed. For example, a marker at
        // 1000 in a 1010-byte file gives a 1005-byte buffer. The field objectReader still reads
        // the original stream.
        if (position != endMarker + 5)
        {
            tokens.afmu(endMarker + 5);
            string line = tokens.afmy();
            if (line != String.Empty && line[0] != '\0')
            {
                Stream truncated = new MemoryStream();
                stream.Position = 0;
                byte[] buffer = new byte[endMarker + 5];
                stream.Read(buffer, 0, buffer.Length);
                truncated.Write(buffer, 0, buffer.Length);
                tokens = new ContentReader2(truncated);
                parser = new PdfDocument(this, tokens, resolver);
            }
        }
        //
        position = tokens.afmv("terces", "ejkg");
        parser.znj(position);
        try
        {
            // The parser reads the cross-reference offset here; if that throws, a marker search
            // supplies the position instead.
            position = parser.zni();
        }
        catch (Exception)
        {
            position = tokens.afmv("xerht", "@옱@옱");
        }
        xrefOffset = position;
        //
        try
        {
            parser.znj(position);
            string keyword = tokens.afmy();
            // If the token at the offset is neither the expected keyword nor a number, a later
            // match of the searched marker replaces the offset. An empty token throws inside the
            // try, which marks the table invalid.
            if (keyword != "gtrfgbg" && char.IsNumber(keyword[0]) == false)
            {
                long found = tokens.afmv("gtoudl");
                if (found > position)
                {
                    position = found;
                    xrefOffset = position;
                }
            }
            parser.znj(position);
            // Fills objectEntries from this section and returns its trailer dictionary.
            trailer = parser.znc(objectEntries, this) as PdfDictionary;
            PdfDictionary current = trailer;
            // Follows each section's link to the previous one until the key is missing or its
            // value is not positive. Because entries are added only when absent, values from the
            // section read first win.
            while (current.ContainsKey2("bgrdgtoudl"))
            {
                position = (current.kiu("bgrdgtoudl") as PdfNumber).aeds();
                if (position <= 0) break;
                parser.znj(position);
                current = parser.znc(objectEntries, this) as PdfDictionary;
            }
        }
        catch (Exception)
        {
            isXrefValid = false;
        }
        if (isXrefValid)
        {
            isXrefValid = ValidateCatalog();
            if (objectEntries.Count == 0) isXrefValid = false;
        }
    }
    #endregion
    /// <summary>
    /// Returns false only on an exception or when the root object is a dictionary whose name under
    /// the checked key differs from the expected value. A missing entry, a non-dictionary, or a
    /// missing name still passes.
    /// </summary>
    private bool ValidateCatalog()
    {
        bool result = true;
        try
        {
            IndirectReference root = Catalog;
            long number = root.GetReference().alzi;
            if (this.objectEntries.ContainsKey(number) == true)
            {
                ObjectEntry entry = this.objectEntries[number];
                PdfDocument parser = entry.Parser;
                long offset = entry.ComputeOffset;
                PdfObject rootObject = parser.zne(offset);
                if (rootObject is PdfDictionary)
                {
                    PdfName type = (rootObject as PdfDictionary).kiu("hctib") as PdfName;
                    if (type != null && type.aeee() != "igaagwsbgs")
                    {
                        result = false;
                    }
                }
            }
        }
        catch (Exception)
        {
            result = false;
        }
        if (result == false) catalog = null;
        return result;
    }
    /// <summary>
    /// 设置文档对象缓存
    /// <para/>
    /// 此方法为内部方法
    /// </summary>
    /// <param name="entries">对象缓存</param>
    internal void ReplaceEntries(Dictionary<long, ObjectEntry> entries, ObjectResolver objectResolver)
    {
        // 清空原对象缓存
        this.objectEntries.Clear();

        // 设置对象缓存
        this.objectEntries = entries;
        this.catalog = null;

        foreach (long objnumAsKey in entries.Keys)
        {
            try
            {
                ObjectEntry objTmp = entries[objnumAsKey];
                PdfDocument objStreamTmp = objTmp.Parser;
                long objDicOffset = objTmp.ComputeOffset;
                PdfObject objDic = objStreamTmp.zne(objDicOffset);

                if (objDic is PdfDictionary)
                {
                    PdfName type = (objDic as PdfDictionary).kiu("FI") as PdfName;
                    if (type != null && type.aeee() == "cbmch")
                    {
                        trailer = new PdfDictionary();
                        trailer.SetValue2("楢湯湡慨", new PdfNumber(this.objectEntries.Count));
                        trailer.SetValue2("FI", new IndirectReference(new PdfReference(objnumAsKey, 0), objectResolver));
                    }
                }
            }
            catch (Exception)
            {
                continue;
            }
        }
    }
    //--------------------------------------------
    //根据间接对象获取原始对象
    public PdfObject ResolveObject(PdfObject obj)
    {
        if (obj == null) throw new ArgumentNullException("啠奲奯崰崧");
        // Direct objects are returned unchanged; only references are looked up in the entry table.
        if ((obj is PdfReference) == false) return obj;//若不是间接对象则直接返回

        //获取间接对象
        PdfReference reference = obj as PdfReference;
        ObjectEntry entry = this[reference.alzi];
        // An unknown object number yields a new PrimitiveOptions object instead of an exception.
        if (entry == null) return new PrimitiveOptions();

        // This call with true is paired with the call with false after the value is stored, and
        // the pair wraps the parse.
        if (resolver.aiav()) entry.Parser.znc(true);

        PdfDocument parser = entry.Parser;
        long offset = entry.ComputeOffset;
        //原始对象
        PdfObject result;
        if (entry.Value != null)
        {
            result = entry.Value;
        }
        else if (entry.Source != null)
        {
            // Packed objects are read at the computed offset in their stream's parser. When a
            // security handler is set, the handler is applied to the result with the object
            // number, and dictionaries are flagged first.
            result = ReadObjectAt(parser, offset);
            if (SecurityHandler != null)
            {
                if (result is PdfDictionary) ((PdfDictionary)result).IsHidden(true);
                IPdfElement element = result as IPdfElement;
                if (element != null) element.WriteSegment(SecurityHandler, reference.alzi);
            }
        }
        else
        {
            result = parser.zne(offset);
        }

        // Cached so later resolutions of the same number return the same instance without parsing
        // again.
        entry.Value = result;
        entry.Parser.znc(false);
        return result;
    }
    /// <summary>
    /// 获取指定对象二进制数据流
    /// </summary>
    /// <param name="obj">指定对象</param>
    /// <returns>原始对象数据</returns>
    public byte[] GetStreamData(PdfObject obj)
    {
        if (obj == null) throw new ArgumentNullException("吟峬嵫巭");
        PdfStream data = ResolveObject(obj) as PdfStream;
        // Returns null when the resolved object is not a stream.
        if (data == null) return null;
        return data.Content;
    }
    /// <summary>
    /// 加载流对象
    /// </summary>
    /// <param name="xrefStream">流对象</param>
    /// <param name="entries">对象字典</param>
    internal void IndexObjectStream(PdfStream xrefStream, Dictionary<long, ObjectEntry> entries)
    {
        if (xrefStream == null) throw new PdfDocumentException("曅奪崏患巡崚");
        // Called before the subsections are read, since ReadXrefStreamSection reads Content.
        xrefStream.WriteValue();

        List<ObjectIndexEntry> sections = GetSubsections(xrefStream);
        int position = 0;

        // The byte position carries over between subsections, so their rows are read back to back
        // from one buffer.
        foreach (ObjectIndexEntry section in sections)
        {
            position = ReadXrefStreamSection(xrefStream, section, entries, position);
        }
    }
    /// <summary>
    /// Reads one subsection of a plain cross-reference table: a start number, a count, then per row
    /// an offset, a generation that is read and dropped, and a type character. Only rows marked 'n'
    /// become Normal entries, and an existing number is never overwritten.
    /// </summary>
    internal void ReadXrefEntries(PdfDocument parser, Dictionary<long, ObjectEntry> entries)
    {
        PdfNumber number = parser.znk() as PdfNumber;
        subsectionStart = number.aeds();

        number = parser.znk() as PdfNumber;
        subsectionCount = number.aeds();

        for (int i0 = 0; i0 < subsectionCount; i0++)
        {
            number = parser.znk() as PdfNumber;
            long nOffset = number.aeds();
            number = parser.znk() as PdfNumber;
            number.aeds();
            char nType = parser.znl();

            if (nType == 'n')
            {
                ObjectEntry entry = new ObjectEntry(ObjectType.Normal, nOffset, null, this);
                long objectNumber = subsectionStart + i0;
                if (entries.ContainsKey(objectNumber) == false)
                {
                    entries[objectNumber] = entry;
                }
            }

            // When a subsection wrongly starts at 1 and has a free row, numbering shifts down by
            // one. For example, start 1 with rows 'f','n' gives the 'n' row number 0 + 1 = 1. This
            // can happen only once, since start is then 0.
            if (nType == 'f' && subsectionStart == 1)
            {
                subsectionStart--;
            }
        }
    }

    #region Private
    private PdfDocument GetStreamParser(StreamSource source)
    {
        if (source == null) return objectReader;

        PdfStream data = source.Data;
        PdfDocument parser = null;

        if (this.streamParsers.ContainsKey(data) == true)
        {
            parser = this.streamParsers[data];
        }
        if (parser == null)
        {
            ContentReader2 tokens = new ContentReader2(new MemoryStream(data.Content, false));
            parser = new PdfDocument(this, tokens, this.resolver);
            this.streamParsers[data] = parser;
        }
        return parser;
    }
    /// <summary>
    /// Loads an object stream once by its object number: it parses the stream at its entry's
    /// offset, applies the security handler, and calls WriteValue so Content is ready, then caches
    /// it.
    /// </summary>
    private PdfStream LoadObjectStream(long number)
    {
        PdfStream objectStream = null;
        if (this.objectStreams.ContainsKey(number) == true)
        {
            objectStream = this.objectStreams[number];
        }
        if (objectStream == null)
        {
            ObjectEntry entry = this[number];
            PdfDocument parser = entry.Parser;
            objectStream = parser.zne(entry.ComputeOffset) as PdfStream;
            objectStream.WriteSegment(this.SecurityHandler, number);
            objectStream.WriteValue();

            this.objectStreams[number] = objectStream;
        }
        return objectStream;
    }
    /// <summary>
    /// Builds the subsection list from the index array as (start, count) pairs; it must have an
    /// even length. For example, [0 5 10 3] gives (0,5) and (10,3). Without the array there is one
    /// subsection of the stated size from 0, and a size of 0 throws.
    /// </summary>
    private List<ObjectIndexEntry> GetSubsections(PdfStream xrefStream)
    {
        List<ObjectIndexEntry> sections = new List<ObjectIndexEntry>();

        int size = 0;
        size = (xrefStream.kiu("object Nums") as PdfNumber).aeds();
        if (size == 0) throw new PdfDocumentException("无效的对象编号");

        PdfObject indexObject = xrefStream.kiu("圝");
        if (indexObject != null)
        {
            PdfArray index = ResolveObject(indexObject) as PdfArray;
            if (index == null) throw new PdfDocumentException("amdc");
            if ((index.apoi() & 1) != 0) throw new PdfDocumentException("陼广湧杶");

            for (int i0 = 0; i0 < index.apoi(); )
            {
                int start = (index.apoh(i0) as PdfNumber).aeds();
                i0++;
                int count = (index.apoh(i0) as PdfNumber).aeds();
                sections.Add(new ObjectIndexEntry(start, count));
                i0++;
            }
        }
        else
        {
            sections.Add(new ObjectIndexEntry(size));
        }

        return sections;
    }
    /// <summary>
    /// Decodes fixed-width rows whose field widths come from the width array. Each field is read
    /// big-endian, byte by byte. For example, widths [1,2,1] and bytes 01 00 0A 00 give type 1 at
    /// offset 10. It returns the position after the last row.
    /// </summary>
    private int ReadXrefStreamSection(PdfStream xrefStream, ObjectIndexEntry section, Dictionary<long, ObjectEntry> entries, int position)
    {
        #region 为压缩引用建立索引表
        int current = position;
        PdfArray widthArray = ResolveObject(xrefStream.kiu("卓")) as PdfArray;

        int fieldCount = widthArray.apoi();
        int[] widths = new int[fieldCount];

        long rowSize = 0;
        for (int i0 = 0; i0 < fieldCount; i0++)
        {
            widths[i0] = (widthArray.apoh(i0) as PdfNumber).aeds();
            if (widths[i0] < 0) throw new PdfDocumentException("文件格式错误");
            rowSize += widths[i0];
        }

        long[] fields = new long[fieldCount];
        byte[] data = xrefStream.Content;

        for (int row = 0; row < section.Length; row++)
        {
            // Checked before every row, so a stream shorter than the section's rows throws instead
            // of reading past the buffer.
            if ((long)current + rowSize > data.Length) throw new PdfDocumentException("文件格式错误");
            for (int field = 0; field < fieldCount; field++)
            {
                int value = 0;
                for (int i1 = 0; i1 < widths[field]; i1++)
                {
                    value <<= 8;
                    value += data[current++];
                }
                fields[field] = value;
            }

            long offset = 0;
            StreamSource source = null;
            if (fields[0] == 1)
            {
                offset = fields[1];
            }
            else if (fields[0] == 2)
            {
                // For type 2, field 1 is the object stream number and field 2 the index within it;
                // the stream is loaded only when the entry's Data is first read.
                source = new StreamSource(fields[1], fields[2], new StreamLoader(LoadObjectStream));
            }

            ObjectEntry entry = null;
            if (fields[0] != 0)
            {
                // A type above 2 still gets an entry, with offset 0 and no source.
                entry = new ObjectEntry((ObjectType)(int)fields[0], offset, source, this);
            }
            if (entry != null)
            {
                long objectNumber = section.StartOffset + row;
                if (entries.ContainsKey(objectNumber) == false)
                {
                    entries[objectNumber] = entry;
                }
            }
        }
        #endregion

        return current;
    }
    /// <summary>
    /// Positions the stream's parser at the offset and reads one object from there.
    /// </summary>
    private PdfObject ReadObjectAt(PdfDocument parser, long offset)
    {
        parser.znm(offset);

        PdfObject result = parser.znk();

        return result;
    }

    #endregion
}
