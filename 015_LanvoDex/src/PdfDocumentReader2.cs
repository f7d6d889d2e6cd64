/*
 * Parses a stream of segments: each header is read field by field into a ValueReader and then
 * becomes a ContentNode4 subclass chosen by its type code, with gdt holding the header. Load
 * checks an eight-value signature and, if present, reads a flags value and possibly a four-value
 * number; without it, bytes set through SourceBytes are parsed first by the same steps. Nodes
 * collect in Nodes and are found by number. Unless the read-only flag is set, each node's gdz runs
 * as soon as it is built; otherwise all run after the stream ends.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;

internal class PdfDocumentReader2
{
    private ObjectTable2 objects;
    private byte[] sourceBytes;
    private LayoutTable resources;
    private PageTree pages;
    private bool isFinal;
    private bool isReadOnly;
    /// <summary>
    /// Shared cursor behind every read method; Load replaces it, and the tables and ReadSegments
    /// work from whichever instance is current.
    /// </summary>
    private SourceReader reader;
    /// <summary>
    /// Length of the array behind the current reader; it bounds the long-form referred segment
    /// count.
    /// </summary>
    private int sourceLength;
    /// <summary>
    /// BitmapBuffer2 objects added through AddElement, matched by their zup value and cleared on
    /// each Load.
    /// </summary>
    private IList elements = new ArrayList();
    /// <summary>
    /// Stays -1 until Load sets it: 1 without a signature, or the read four-value number when the
    /// signature is present and isFinal is set.
    /// </summary>
    private int formatVersion = -1;
    /// <summary>
    /// Entries in segment order; types 52, 53 and unlisted ones add a null entry, while 49 and 51
    /// add nothing.
    /// </summary>
    private IList nodes = new ArrayList();
    private ByteConverter converter = new ByteConverter();

    internal ObjectTable2 Objects
    {
        get { return objects; }
    }

    internal LayoutTable Resources
    {
        get { return resources; }
    }

    internal PageTree Pages
    {
        get { return pages; }
    }

    internal IList Nodes
    {
        get { return nodes; }
    }

    internal byte[] SourceBytes
    {
        set { sourceBytes = value; }
    }

    internal int FormatVersion
    {
        get { return formatVersion; }
    }

    internal bool IsFinal
    {
        get { return isFinal; }
    }

    internal bool IsReadOnly
    {
        get { return isReadOnly; }
    }

    internal void AddElement(BitmapBuffer2 element)
    {
        elements.Add(element);
    }

    private bool HasFileHeader()
    {
        short[] expected = new short[] { 151, 74, 66, 50, 13, 10, 26, 10 };
        short[] actual = new short[8];
        reader.pid(actual);
        return expected.SequenceEqual(actual);
    }

    internal void ResetReader()
    {
        reader.pid();
    }

    internal void Load(byte[] data)
    {
        reader = new SourceReader(data);
        sourceLength = data.Length;
        // Flags, version and both lists are reset first, so a reused reader keeps nothing from an
        // earlier Load.
        ClearState();
        if (HasFileHeader())
        {
            ReadFileHeader();
            // The four-value number follows only when bit 1 of the flags value is clear.
            if (isFinal)
            {
                formatVersion = ReadPageCount();
            }
        }
        else
        {
            isFinal = true;
            isReadOnly = false;
            formatVersion = 1;
            // With no SourceBytes the reader gets -8, the negative of the signature length, and
            // segments are then read from data.
            if (sourceBytes == null)
            {
                reader.pid(-8);
            }
            else
            {
                // SourceBytes are parsed first; their nodes stay in Nodes since nothing clears
                // them, but their tables are replaced once the reader switches back to data.
                reader = new SourceReader(sourceBytes);
                sourceLength = sourceBytes.Length;
                resources = new LayoutTable(reader);
                pages = new PageTree(reader);
                objects = new ObjectTable2(reader);
                ReadSegments();
                reader = new SourceReader(data);
                sourceLength = data.Length;
            }
        }
        resources = new LayoutTable(reader);
        pages = new PageTree(reader);
        objects = new ObjectTable2(reader);
        ReadSegments();
    }

    internal BitmapBuffer2 FindElement(int number)
    {
        IEnumerator enumerator = elements.GetEnumerator();
        while (enumerator.MoveNext())
        {
            BitmapBuffer2 element = (BitmapBuffer2)enumerator.Current;
            if (element.zup == number)
            {
                return element;
            }
        }
        return null;
    }

    /// <summary>
    /// First node whose header has type 48 and whose hlc() equals number; ReadSegments builds a
    /// ChainFactory for type 48, which the cast relies on. Null when none matches.
    /// </summary>
    internal ChainFactory FindObjectNode(int number)
    {
        IEnumerator enumerator = nodes.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ContentNode4 node = (ContentNode4)enumerator.Current;
            ValueReader header = node.gdt;
            if (header.hky() == 48 && header.hlc() == number)
            {
                return (ChainFactory)node;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on hkw(), the same value that picks the field width in ReadReferredSegments; first
    /// match or null.
    /// </summary>
    internal ContentNode4 FindContentNode(int number)
    {
        IEnumerator enumerator = nodes.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ContentNode4 node = (ContentNode4)enumerator.Current;
            if (node.gdt.hkw() == number)
            {
                return node;
            }
        }
        return null;
    }

    private int ReadPageCount()
    {
        short[] buffer = new short[4];
        reader.pid(buffer);
        return converter.ToInt32(buffer);
    }

    internal BitmapBuffer2 FirstElement(int number)
    {
        return FindObjectNode(1).ldy();
    }

    /// <summary>
    /// When hkz() is true the page association takes four values, otherwise one; the result goes
    /// back into the header through hkz(int).
    /// </summary>
    private void ReadPageAssociation(ValueReader header)
    {
        int page;
        if (header.hkz())
        {
            short[] buffer = new short[4];
            reader.pid(buffer);
            page = converter.ToInt32(buffer);
        }
        else
        {
            page = reader.pic();
        }
        header.hkz(page);
    }

    private void ReadReferredSegments(ValueReader header)
    {
        // The count comes from header.hla(); ReadSegmentHeader calls this only after
        // ReadReferredSegmentCount.
        int count = header.hla();
        int[] referred = new int[count];
        int segmentNumber = header.hkw();
        // Each referred number's width follows hkw(): up to 256 one value, up to 65536 two, beyond
        // that four; hkw() of 300 reads two values per entry.
        if (segmentNumber <= 256)
        {
            for (int i = 0; i < count; i++)
            {
                referred[i] = reader.pic();
            }
        }
        else if (segmentNumber <= 65536)
        {
            short[] buffer = new short[2];
            for (int i = 0; i < count; i++)
            {
                reader.pid(buffer);
                referred[i] = converter.ToInt16(buffer);
            }
        }
        else
        {
            short[] buffer = new short[4];
            for (int i = 0; i < count; i++)
            {
                reader.pid(buffer);
                referred[i] = converter.ToInt32(buffer);
            }
        }
        header.hlc(referred);
    }

    private void ReadDataLength(ValueReader header)
    {
        short[] buffer = new short[4];
        reader.pid(buffer);
        int length = converter.ToInt32(buffer);
        header.hlc(length);
    }

    private void ReadSegmentFlags(ValueReader header)
    {
        short flags = reader.pic();
        header.hlc(flags);
    }

    private void ReadSegmentNumber(ValueReader header)
    {
        short[] buffer = new short[4];
        reader.pid(buffer);
        int number = converter.ToInt32(buffer);
        header.hkx(number);
    }

    private void ReadReferredSegmentCount(ValueReader header)
    {
        short flags = reader.pic();
        // The top three bits give the count and the low five are kept as flags; flags 67 gives
        // count 2 and firstFlags 3, taking the short form.
        int count = (flags & 224) >> 5;
        short[] retainFlags = null;
        short firstFlags = (short)(flags & 31);
        if (count <= 4)
        {
            retainFlags = new short[] { firstFlags };
        }
        else if (count == 7)
        {
            short[] longCount = new short[4];
            longCount[0] = firstFlags;
            for (int i = 1; i < 4; i++)
            {
                longCount[i] = reader.pic();
            }
            count = converter.ToInt32(longCount);
            // A negative count or one larger than the whole stream is rejected before it sizes the
            // buffer below.
            if (count < 0 || count > sourceLength)
            {
                throw new InvalidDataException("Referred segment count exceeds the stream length.");
            }
            // For count 10, 4 + 11/8 = 5.375 rounds up to 6, so 2 retain values are read after the
            // four count values.
            int totalBytes = (int)Math.Ceiling(4d + (count + 1) / 8d);
            int remainingBytes = totalBytes - 4;
            retainFlags = new short[remainingBytes];
            reader.pid(retainFlags);
        }
        header.hlb(count);
        header.hlc(retainFlags);
    }

    internal void WriteInt(int value)
    {
        reader.pid(value);
    }

    internal int ReadInt()
    {
        return reader.pie();
    }

    internal int ReadBits(int count)
    {
        return reader.pic(count);
    }

    internal short ReadShort()
    {
        return reader.pic();
    }

    internal void ReadShorts(short[] buffer)
    {
        reader.pid(buffer);
    }

    private void ReadSegmentHeader(ValueReader header)
    {
        // Each step reads the next header fields from the shared reader, so this order must match
        // the stream layout.
        ReadSegmentNumber(header);
        ReadSegmentFlags(header);
        ReadReferredSegmentCount(header);
        ReadReferredSegments(header);
        ReadPageAssociation(header);
        // Type 51 carries no data length, and ReadSegments stops after it.
        if (header.hky() != 51)
        {
            ReadDataLength(header);
        }
    }

    private void ReadSegments()
    {
        bool finished = false;
        // Reading stops when pif() reports true or a type-51 header has been read.
        while (!reader.pif() && !finished)
        {
            ValueReader header = new ValueReader();
            ReadSegmentHeader(header);
            ContentNode4 node = null;
            int type = header.hky();
            int[] referred = header.hlb();
            int referredCount = header.hla();
            switch (type)
            {
                case 0:
                    node = new TableDecoder(this);
                    break;
                case 4:
                    node = new FontTableBuilder(this, false);
                    break;
                case 6:
                case 7:
                    node = new FontTableBuilder(this, true);
                    break;
                case 16:
                    node = new DictionaryNode(this);
                    break;
                case 20:
                    node = new ContourTracer(this, false);
                    break;
                case 22:
                case 23:
                    node = new ContourTracer(this, true);
                    break;
                case 36:
                    node = new GenericRegionDecoder(this, false);
                    break;
                case 38:
                case 39:
                    node = new GenericRegionDecoder(this, true);
                    break;
                case 40:
                    node = new TableSource(this, false, referred, referredCount);
                    break;
                case 42:
                case 43:
                    node = new TableSource(this, true, referred, referredCount);
                    break;
                case 48:
                    node = new ChainFactory(this);
                    break;
                case 49:
                    // continue skips the setup and the Add below, so type 49 leaves no entry in
                    // Nodes.
                    continue;
                case 50:
                    node = new NumberNode(this);
                    break;
                case 51:
                    // finished ends the loop at the next check; like 49, type 51 adds no entry.
                    finished = true;
                    continue;
                case 52:
                case 53:
                    break;
                case 62:
                    node = new RepeatLoop(this);
                    break;
                default:
                    // Unlisted types write a message to the console and, like 52 and 53, leave
                    // node null.
                    Console.WriteLine(LanvoDex.Actions.PdfNamedAction.b("", 14));
                    break;
            }
            if (node != null)
            {
                node.gdt = header;
            }
            if (!isReadOnly && node != null)
            {
                node.gdz();
            }
            nodes.Add(node);
        }
        // In read-only mode gdz is deferred until every segment has been read, so it runs with
        // Nodes complete.
        if (isReadOnly)
        {
            IEnumerator enumerator = nodes.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ((ContentNode4)enumerator.Current).gdz();
            }
        }
    }

    private void ClearState()
    {
        isFinal = false;
        isReadOnly = false;
        formatVersion = -1;
        nodes.Clear();
        elements.Clear();
    }

    private void ReadFileHeader()
    {
        short flags = reader.pic();
        // Any of bits 2 to 7 set is reported to the console, but loading goes on.
        if ((flags & 252) != 0)
        {
            Console.WriteLine(LanvoDex.Actions.PdfNamedAction.b("", 8) + flags);
        }
        // A clear bit 0 means read-only and a clear bit 1 means final; flags 2 gives isReadOnly
        // true and isFinal false.
        isReadOnly = (flags & 1) == 0;
        isFinal = (flags & 2) == 0;
    }
}
