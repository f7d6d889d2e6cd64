/*
 * Parses a segmented bitmap stream held in a byte array into handler objects that later code looks
 * up by segment number, page or type. Load resets state and checks for an eight-value file header.
 * With a header it reads the header flags and an optional page count; without one it first parses
 * any GlobalData segments, then the main data into the same list. ReadSegments reads each header's
 * fields in a fixed order, creates a handler by segment type and calls its kpw. It does this at
 * once, or after all headers in random-access mode. Handlers receive this instance, whose
 * forwarding methods expose the same reader.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class Jbig2Document2
{
    private SegmentHeaderReader segmentHeaderReader;

    /// <summary>
    /// Set through GlobalData before Load. When the data has no file header, these segments are
    /// parsed first, so their handlers end up in the same lists as the page's own.
    /// </summary>
    private byte[] globalData;

    private LookupTable2 lookupTable;

    private RegionInfoReader regionInfoReader;

    /// <summary>
    /// Both flags come from the file header, or are fixed to true and false when there is no
    /// header.
    /// </summary>
    private bool hasKnownPageCount;

    private bool randomAccess;
    private BitStreamReader reader;
    /// <summary>
    /// Length of the array the reader currently wraps. ReadReferredSegmentCount uses it as the
    /// upper bound for a long-form referred count.
    /// </summary>
    private int dataLength;

    /// <summary>
    /// Filled only through AddSegment, searched by FindSegment and cleared by Reset.
    /// </summary>
    private IList bitmaps = new ArrayList();
    /// <summary>
    /// Stays -1 when a file header says the page count is unknown. A headerless stream sets it to
    /// 1.
    /// </summary>
    private int pageNumber = -1;

    /// <summary>
    /// Holds every handler ReadSegments creates, in stream order. Global segments stay at the
    /// front, since Reset runs only once per Load.
    /// </summary>
    private IList regionSegments = new ArrayList();
    private FlagCodec flagCodec = new FlagCodec();

    internal SegmentHeaderReader SegmentHeaderParser
    {
        get
        {
            return segmentHeaderReader;
        }
    }

    internal byte[] GlobalData
    {
        set
        {
            globalData = value;
        }
    }

    internal LookupTable2 PageParser
    {
        get
        {
            return lookupTable;
        }
    }

    internal RegionInfoReader RegionParser
    {
        get
        {
            return regionInfoReader;
        }
    }

    internal IList RegionSegmentList
    {
        get
        {
            return regionSegments;
        }
    }

    internal int PageNumber
    {
        get
        {
            return pageNumber;
        }
    }

    internal bool HasKnownPageCountFlag
    {
        get
        {
            return hasKnownPageCount;
        }
    }

    internal bool IsRandomAccessFlag
    {
        get
        {
            return randomAccess;
        }
    }

    internal void AddSegment(BitmapSurface bitmap)
    {
        bitmaps.Add(bitmap);
    }

    /// <summary>
    /// The eight values are passed to zgq before any comparison, whatever the outcome. Returns
    /// false at the first value that differs from the fixed signature.
    /// </summary>
    private bool HasFileHeader()
    {
        short[] signature, header;
        signature = new short[] { 151, 74, 66, 50, 13, 10, 26, 10 };
        header = new short[8];
        reader.zgq(header);
        for (int i = 0; i < signature.Length; i++)
        {
            if (signature[i] != header[i])
            {
                return false;
            }
        }

        return true;
    }

    internal void AlignToByte()
    {
        reader.zgq();
    }

    /// <summary>
    /// Reset runs first so that a reused instance does not keep segments from an earlier call.
    /// </summary>
    internal void Load(byte[] data)
    {
        reader = new BitStreamReader(data);
        dataLength = data.Length;
        Reset();
        if (HasFileHeader())
        {
            ReadFileHeaderFlags();
            if (hasKnownPageCount)
            {
                pageNumber = ReadFourByteInteger();
            }
        }
        else
        {
            // Without a file header the stream is treated as one page read sequentially.
            hasKnownPageCount = true;
            randomAccess = false;
            pageNumber = 1;
            if (globalData != null)
            {
                // Globals are parsed over their own reader. Then reader and dataLength switch back
                // to the page data before the parsers below are rebuilt over it.
                reader = new BitStreamReader(globalData);
                dataLength = globalData.Length;
                lookupTable = new LookupTable2(reader);
                regionInfoReader = new RegionInfoReader(reader);
                segmentHeaderReader = new SegmentHeaderReader(reader);
                ReadSegments();
                reader = new BitStreamReader(data);
                dataLength = data.Length;
            }
            else
            {
                // With no globals, zgq receives -8, the same count of values that HasFileHeader
                // passed to zgq.
                reader.zgq(-8);
            }
        }

        // Built after any reader switch, so they wrap the reader the page segments are read from.
        lookupTable = new LookupTable2(reader);
        regionInfoReader = new RegionInfoReader(reader);
        segmentHeaderReader = new SegmentHeaderReader(reader);
        ReadSegments();
    }

    internal BitmapSurface FindSegment(int number)
    {
        foreach (BitmapSurface bitmap in bitmaps)
        {
            if (bitmap.anim == number)
            {
                return bitmap;
            }
        }

        return null;
    }

    /// <summary>
    /// Only type 48 headers are checked, and ReadSegments creates a PageHandle for exactly that
    /// type, so the cast holds. Returns null when no page matches.
    /// </summary>
    internal PageHandle FindRegionSegment(int page)
    {
        foreach (ImageHandle segment in regionSegments)
        {
            SegmentHeader header;
            header = segment.kpq;
            if (header.nee() != 48)
            {
                continue;
            }

            if (header.nei() == page)
            {
                return (PageHandle)segment;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first segment in list order whose nec() equals number, globals included, or null
    /// if none does.
    /// </summary>
    internal ImageHandle FindRegionByNumber(int number)
    {
        foreach (ImageHandle segment in regionSegments)
        {
            if (segment.kpq.nec() == number)
            {
                return segment;
            }
        }

        return null;
    }

    private int ReadFourByteInteger()
    {
        short[] buffer;
        buffer = new short[4];
        reader.zgq(buffer);
        return flagCodec.pzv(buffer);
    }

    internal BitmapSurface FindSegmentForRegion(int page)
    {
        return FindRegionSegment(1).tes();
    }

    /// <summary>
    /// The nef() flag chooses between a four-value field combined by pzv and a single zgp value.
    /// Either way the result is stored back with nef(page).
    /// </summary>
    private void ReadPageAssociation(SegmentHeader header)
    {
        int page;
        if (header.nef())
        {
            short[] buffer;
            buffer = new short[4];
            reader.zgq(buffer);
            page = flagCodec.pzv(buffer);
        }
        else
        {
            page = reader.zgp();
        }

        header.nef(page);
    }

    /// <summary>
    /// The width of each referred number depends on this segment's own number from nec(). Up to 256
    /// it is one zgp value; up to 65536 a two-value buffer combined by pzw; above that four values
    /// combined by pzv. For example, segment 300 with three references reads three two-value
    /// buffers.
    /// </summary>
    private void ReadReferredSegments(SegmentHeader header)
    {
        int count = header.neg();
        int[] referredSegments = new int[count];
        int segmentNumber = header.nec();
        if (segmentNumber <= 256)
        {
            for (int i = 0; i < count; i++)
            {
                referredSegments[i] = reader.zgp();
            }
        }
        else if (segmentNumber <= 65536)
        {
            short[] buffer = new short[2];
            for (int i = 0; i < count; i++)
            {
                reader.zgq(buffer);
                referredSegments[i] = flagCodec.pzw(buffer);
            }
        }
        else
        {
            short[] buffer = new short[4];
            for (int i = 0; i < count; i++)
            {
                reader.zgq(buffer);
                referredSegments[i] = flagCodec.pzv(buffer);
            }
        }

        header.nei(referredSegments);
    }

    private void ReadDataLength(SegmentHeader header)
    {
        short[] buffer;
        buffer = new short[4];
        reader.zgq(buffer);
        int length = flagCodec.pzv(buffer);
        header.nei(length);
    }

    private void ReadSegmentFlags(SegmentHeader header)
    {
        short flags = reader.zgp();
        header.nei(flags);
    }

    private void ReadSegmentNumber(SegmentHeader header)
    {
        short[] buffer;
        buffer = new short[4];
        reader.zgq(buffer);
        int number = flagCodec.pzv(buffer);
        header.ned(number);
    }

    /// <summary>
    /// The top three bits of the first value give a short count, and its low five bits are kept as
    /// retain flags.
    /// </summary>
    private void ReadReferredSegmentCount(SegmentHeader header)
    {
        short flags = reader.zgp();
        int count = (flags & 224) >> 5;
        short[] retainFlags = null;
        short firstBits = (short)(flags & 31);
        // Counts 0 to 4 keep the single retain value. Counts 5 and 6 leave retainFlags null and
        // store the short count unchanged.
        if (count <= 4)
        {
            retainFlags = new short[] { firstBits };
        }
        else if (count == 7)
        {
            // Count 7 marks the long form. The low five bits plus three more zgp values make four
            // values, which pzv combines into the real count.
            short[] countBytes = new short[4];
            countBytes[0] = firstBits;
            for (int i = 1; i < 4; i++)
            {
                countBytes[i] = reader.zgp();
            }

            count = flagCodec.pzv(countBytes);
            // A negative count, or one larger than the data length, is rejected before it can size
            // an array.
            if (count < 0 || count > dataLength)
            {
                throw new InvalidDataException();
            }

            // Allows one retain bit per referred segment plus one, rounded up to whole bytes on
            // top of the four count bytes. For count 10, 4 + 11/8 = 5.375 rounds up to 6, so two
            // retain values are read.
            int byteCount = (int)Math.Ceiling(4d + (count + 1) / 8d);
            retainFlags = new short[byteCount - 4];
            reader.zgq(retainFlags);
        }

        header.neh(count);
        header.nei(retainFlags);
    }

    /// <summary>
    /// Forwarders over the shared reader for handlers built with this instance. They move the same
    /// position that ReadSegments uses.
    /// </summary>
    internal void WriteInteger(int value)
    {
        reader.zgq(value);
    }

    internal int ReadInt32()
    {
        return reader.zgr();
    }

    internal int ReadBits(int count)
    {
        return reader.zgp(count);
    }

    internal short ReadShort()
    {
        return reader.zgp();
    }

    internal void WriteShorts(short[] buffer)
    {
        reader.zgq(buffer);
    }

    /// <summary>
    /// Field order follows the stream, and ReadReferredSegments needs the number and count read
    /// before it. Any reorder would misalign every later field. Type 51 headers carry no data
    /// length.
    /// </summary>
    private void ReadSegmentHeader(SegmentHeader header)
    {
        ReadSegmentNumber(header);
        ReadSegmentFlags(header);
        ReadReferredSegmentCount(header);
        ReadReferredSegments(header);
        ReadPageAssociation(header);
        if (header.nee() != 51)
        {
            ReadDataLength(header);
        }
    }

    private void ReadSegments()
    {
        bool endOfFile = false;
        // Stops when zgs reports the end of data, or after a type 51 segment.
        while (!reader.zgs() && !endOfFile)
        {
            SegmentHeader header = new SegmentHeader();
            ReadSegmentHeader(header);
            ImageHandle segment = null;
            int segmentType = header.nee();
            int[] referredSegments = header.neh();
            int referredCount = header.neg();
            switch (segmentType)
            {
                case 0:
                    segment = new ListItem(this);
                    break;
                case 4:
                    segment = new SegmentTableReader(this, false);
                    break;
                case 6:
                case 7:
                    segment = new SegmentTableReader(this, true);
                    break;
                case 16:
                    segment = new PathBuilder3(this);
                    break;
                case 20:
                    segment = new ImageRasterizer(this, false);
                    break;
                case 22:
                case 23:
                    segment = new ImageRasterizer(this, true);
                    break;
                case 36:
                    segment = new PatternDictionary(this, false);
                    break;
                case 38:
                case 39:
                    segment = new PatternDictionary(this, true);
                    break;
                case 40:
                    segment = new GenericRegion(this, false, referredSegments, referredCount);
                    break;
                case 42:
                case 43:
                    segment = new GenericRegion(this, true, referredSegments, referredCount);
                    break;
                case 48:
                    segment = new PageHandle(this);
                    break;
                case 49:
                    break;
                case 50:
                    segment = new ColorPalette2(this);
                    break;
                case 51:
                    endOfFile = true;
                    break;
                case 52:
                case 53:
                    break;
                case 62:
                    segment = new CountedActionRunner(this);
                    break;
                // Unknown types only write a console message and are then treated like 49, 52 and
                // 53.
                default:
                    Console.WriteLine(PdfNamedAction.b("", 1));
                    break;
            }

            // Types without a handler are not listed and kpw is not called for them. The next
            // header read starts wherever the reader now stands.
            if (segment == null)
            {
                continue;
            }

            segment.kpq = header;
            // In sequential mode each handler processes its data right after its header. When zgs
            // reports the end, kpw is skipped but the handler is still listed.
            if (!randomAccess && !reader.zgs())
            {
                segment.kpw();
            }

            regionSegments.Add(segment);
        }

        // In random-access mode all headers come first, so the handlers run afterwards in list
        // order.
        if (randomAccess)
        {
            foreach (ImageHandle segment in regionSegments)
            {
                segment.kpw();
            }
        }
    }

    /// <summary>
    /// globalData is not cleared here, so globals set earlier apply to every later Load.
    /// </summary>
    private void Reset()
    {
        hasKnownPageCount = false;
        randomAccess = false;
        pageNumber = -1;
        regionSegments.Clear();
        bitmaps.Clear();
    }

    private void ReadFileHeaderFlags()
    {
        short flags = reader.zgp();
        // Bits outside the low two only produce a console message, and parsing continues.
        if ((flags & 252) != 0)
        {
            Console.WriteLine(string.Concat(PdfNamedAction.b("", 19), flags));
        }

        // A clear bit turns its feature on. For example, flags 1 gives sequential reading with a
        // known page count, so Load then reads a four-value page count.
        randomAccess = (flags & 1) == 0;
        hasKnownPageCount = (flags & 2) == 0;
    }
}
