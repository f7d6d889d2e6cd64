/*
 * Parses a segmented binary image stream, checking for an eight-byte signature and reading
 * file-level flags and an optional page count. It then reads segment headers in a loop and builds
 * one segment object per recognised type, passing each object this instance so it can read its own
 * data through the forwarding read methods. The three decoders returned by the getters always wrap
 * the reader currently in use, so they are rebuilt whenever that reader is replaced. Pages and
 * segments gathered here can then be found by page number or segment number.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class sprᩱ
{
    private sprἢ mmrDecoder;

    /// <summary>
    /// Filled only by ᜀ(sprᜟ), not by segment parsing, and emptied by Reset on every new parse.
    /// </summary>
    private IList pages = new ArrayList();

    /// <summary>
    /// Set through ᜀ(byte[]) and read only when the stream has no signature; its segments are
    /// parsed first into the same segment list. Reset leaves it in place, so it applies to every
    /// later parse until replaced.
    /// </summary>
    private byte[] globalData;

    private bju arithmeticDecoder;

    private bjt huffmanDecoder;

    /// <summary>
    /// Stays -1 unless a signature is present and the header flags mark the count as known, or
    /// unless the headerless path fixes it at 1.
    /// </summary>
    private int pageCount = -1;

    private bool pageCountKnown;

    private bool randomAccess;

    private aqt reader;

    private IList segments = new ArrayList();

    private vb byteConverter = new vb();

    internal sprἢ ᜊ()
    {
        return mmrDecoder;
    }

    internal bju ᜋ()
    {
        return arithmeticDecoder;
    }

    internal bjt ᜅ()
    {
        return huffmanDecoder;
    }

    internal void ᜀ(sprᜟ page)
    {
        pages.Add(page);
    }

    /// <summary>
    /// Reads eight bytes from the current position and compares them in order, returning false at
    /// the first mismatch. The eight bytes are consumed either way, which is why the headerless
    /// path has to step back.
    /// </summary>
    private bool HasFileHeader()
    {
        short[] signature = new short[8] { 151, 74, 66, 50, 13, 10, 26, 10 };
        short[] header = new short[8];
        reader.ᜀ(header);
        for (int i = 0; i < signature.Length; i++)
        {
            if (signature[i] != header[i])
            {
                return false;
            }
        }
        return true;
    }

    internal void ᜌ()
    {
        reader.ᜀ();
    }

    /// <summary>
    /// Reset runs before anything is read, so segments from an earlier call never mix with this
    /// one.
    /// </summary>
    internal void ᜁ(byte[] data)
    {
        reader = new aqt(data);
        Reset();
        if (HasFileHeader())
        {
            ReadFileHeaderFlags();
            if (pageCountKnown)
            {
                pageCount = ReadPageCount();
            }
        }
        else
        {
            pageCountKnown = true;
            randomAccess = false;
            pageCount = 1;
            // Global segments come first so that later segments can refer to them by number
            // through ᜃ. The decoders are bound to the global reader for that pass and rebuilt
            // below for the main data.
            if (globalData != null)
            {
                reader = new aqt(globalData);
                arithmeticDecoder = new bju(reader);
                huffmanDecoder = new bjt(reader);
                mmrDecoder = new sprἢ(reader);
                ReadSegments();
                reader = new aqt(data);
            }
            else
            {
                // Steps back over the eight bytes consumed by the signature check, so segment
                // parsing starts at offset 0.
                reader.ᜀ(-8);
            }
        }

        arithmeticDecoder = new bju(reader);
        huffmanDecoder = new bjt(reader);
        mmrDecoder = new sprἢ(reader);
        ReadSegments();
    }

    internal sprᜟ ᜀ(int pageNumber)
    {
        IEnumerator enumerator = pages.GetEnumerator();
        while (enumerator.MoveNext())
        {
            sprᜟ page = (sprᜟ)enumerator.Current;
            if (page.ᜈ == pageNumber)
            {
                return page;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first segment of type 48 whose page association equals pageNumber, cast to the
    /// page segment type, or null if none matches.
    /// </summary>
    internal sprᵞ ᜅ(int pageNumber)
    {
        IEnumerator enumerator = segments.GetEnumerator();
        while (enumerator.MoveNext())
        {
            sprᬱ segment = (sprᬱ)enumerator.Current;
            sprᵝ header = segment.hwn;
            if (header.ᜆ() == 48 && header.ᜀ() == pageNumber)
            {
                return (sprᵞ)segment;
            }
        }
        return null;
    }

    internal sprᬱ ᜃ(int segmentNumber)
    {
        IEnumerator enumerator = segments.GetEnumerator();
        while (enumerator.MoveNext())
        {
            sprᬱ segment = (sprᬱ)enumerator.Current;
            if (segment.hwn.ᜃ() == segmentNumber)
            {
                return segment;
            }
        }
        return null;
    }

    private int ReadPageCount()
    {
        short[] buffer = new short[4];
        reader.ᜀ(buffer);
        return byteConverter.ᜁ(buffer);
    }

    internal sprᜟ ᜄ(int pageNumber)
    {
        return ᜅ(1).ᜂ();
    }

    /// <summary>
    /// The header's ᜂ() flag selects a four-byte page association; otherwise a single byte is read.
    /// </summary>
    private void ReadSegmentPageAssociation(sprᵝ header)
    {
        int pageAssociation;
        if (header.ᜂ())
        {
            short[] buffer = new short[4];
            reader.ᜀ(buffer);
            pageAssociation = byteConverter.ᜁ(buffer);
        }
        else
        {
            pageAssociation = reader.ᜁ();
        }
        header.ᜂ(pageAssociation);
    }

    /// <summary>
    /// The width of each referred-to segment number depends on this segment's own number. For
    /// example, segment 300 is above 256 but no more than 65536, so each reference takes two bytes.
    /// The data check before every read turns truncated input into an exception rather than a read
    /// past the end.
    /// </summary>
    private void ReadReferredToSegments(sprᵝ header)
    {
        int count = header.ᜈ();
        if (count < 0)
        {
            throw new InvalidOperationException("Invalid referred-to segment count.");
        }
        List<int> referredSegments = new List<int>();
        int segmentNumber = header.ᜃ();
        if (segmentNumber <= 256)
        {
            for (int i = 0; i < count; i++)
            {
                EnsureDataAvailable();
                referredSegments.Add(reader.ᜁ());
            }
        }
        else if (segmentNumber <= 65536)
        {
            short[] buffer = new short[2];
            for (int i = 0; i < count; i++)
            {
                EnsureDataAvailable();
                reader.ᜀ(buffer);
                referredSegments.Add(byteConverter.ᜀ(buffer));
            }
        }
        else
        {
            short[] buffer = new short[4];
            for (int i = 0; i < count; i++)
            {
                EnsureDataAvailable();
                reader.ᜀ(buffer);
                referredSegments.Add(byteConverter.ᜁ(buffer));
            }
        }
        header.ᜀ(referredSegments.ToArray());
    }

    private void EnsureDataAvailable()
    {
        if (reader.ᜃ())
        {
            throw new InvalidOperationException("Unexpected end of segment header data.");
        }
    }

    /// <summary>
    /// Four bytes are combined into the segment data length. ReadSegmentHeader skips this field for
    /// type 51.
    /// </summary>
    private void ReadSegmentDataLength(sprᵝ header)
    {
        short[] buffer = new short[4];
        reader.ᜀ(buffer);
        int dataLength = byteConverter.ᜁ(buffer);
        header.ᜀ(dataLength);
    }

    private void ReadSegmentHeaderFlags(sprᵝ header)
    {
        short flags = reader.ᜁ();
        header.ᜀ(flags);
    }

    private void ReadSegmentNumber(sprᵝ header)
    {
        short[] buffer = new short[4];
        reader.ᜀ(buffer);
        int segmentNumber = byteConverter.ᜁ(buffer);
        header.ᜄ(segmentNumber);
    }

    /// <summary>
    /// The top three bits of the byte hold the count and the low five bits hold the first retention
    /// flags. A count of 7 switches to a long form, where that masked byte and three more bytes
    /// form a four-byte count. The number of flag bytes is then ceil(4 + (count + 1) / 8) - 4. For
    /// example, a count of 10 gives ceil(5.375) = 6, so two flag bytes follow.
    /// </summary>
    private void ReadReferredToSegmentCount(sprᵝ header)
    {
        short countAndFlags = reader.ᜁ();
        int count = (countAndFlags & 0xE0) >> 5;
        short[] retentionFlags = null;
        short firstFlags = (short)(countAndFlags & 0x1F);
        if (count <= 4)
        {
            retentionFlags = new short[1] { firstFlags };
        }
        else if (count == 7)
        {
            short[] longForm = new short[4];
            longForm[0] = firstFlags;
            for (int i = 1; i < 4; i++)
            {
                longForm[i] = reader.ᜁ();
            }
            count = byteConverter.ᜁ(longForm);
            if (count < 0)
            {
                throw new InvalidOperationException("Invalid referred-to segment count.");
            }
            int totalBytes = (int)Math.Ceiling(4.0 + (count + 1) / 8.0);
            int flagBytes = totalBytes - 4;
            List<short> flagList = new List<short>();
            for (int i = 0; i < flagBytes; i++)
            {
                EnsureDataAvailable();
                flagList.Add(reader.ᜁ());
            }
            retentionFlags = flagList.ToArray();
        }
        header.ᜁ(count);
        header.ᜀ(retentionFlags);
    }

    /// <summary>
    /// Forwards to the reader's positioning call, which ᜁ uses with -8 to step back over the
    /// signature.
    /// </summary>
    internal void ᜂ(int offset)
    {
        reader.ᜀ(offset);
    }

    internal int ᜇ()
    {
        return reader.ᜂ();
    }

    internal int ᜁ(int bits)
    {
        return reader.ᜁ(bits);
    }

    internal short ᜉ()
    {
        return reader.ᜁ();
    }

    internal void ᜀ(short[] buffer)
    {
        reader.ᜀ(buffer);
    }

    /// <summary>
    /// The fields must be read in this order, because each read consumes bytes from the shared
    /// reader. The referred-to list also needs the segment number and count that are read earlier.
    /// </summary>
    private void ReadSegmentHeader(sprᵝ header)
    {
        ReadSegmentNumber(header);
        ReadSegmentHeaderFlags(header);
        ReadReferredToSegmentCount(header);
        ReadReferredToSegments(header);
        ReadSegmentPageAssociation(header);
        if (header.ᜆ() != 51)
        {
            ReadSegmentDataLength(header);
        }
    }

    /// <summary>
    /// Parsing stops at end of data or after a type 51 header. Types 49, 52 and 53 produce no
    /// object, and unknown types only print a message, so none of these reach the segment list.
    /// </summary>
    private void ReadSegments()
    {
        bool finished = false;
        while (!reader.ᜃ() && !finished)
        {
            sprᵝ header = new sprᵝ();
            ReadSegmentHeader(header);
            sprᬱ segment = null;
            int segmentType = header.ᜆ();
            int[] referredSegments = header.ᜁ();
            int referredSegmentCount = header.ᜈ();
            switch (segmentType)
            {
                case 0:
                    segment = new sprᴺ(this);
                    break;
                case 4:
                    segment = new ago(this, false);
                    break;
                case 6:
                case 7:
                    segment = new ago(this, true);
                    break;
                case 16:
                    segment = new baj(this);
                    break;
                case 20:
                    segment = new bxz(this, false);
                    break;
                case 22:
                case 23:
                    segment = new bxz(this, true);
                    break;
                case 36:
                    segment = new sprឌ(this, false);
                    break;
                case 38:
                case 39:
                    segment = new sprឌ(this, true);
                    break;
                case 40:
                    segment = new va(this, false, referredSegments, referredSegmentCount);
                    break;
                case 42:
                case 43:
                    segment = new va(this, true, referredSegments, referredSegmentCount);
                    break;
                case 48:
                    segment = new sprᵞ(this);
                    break;
                case 49:
                    break;
                case 50:
                    segment = new cia(this);
                    break;
                case 51:
                    finished = true;
                    break;
                case 52:
                case 53:
                    break;
                case 62:
                    segment = new jn(this);
                    break;
                default:
                    Console.WriteLine(LanvoDex.Actions.PdfNamedAction.b("", 15));
                    break;
            }

            if (segment != null)
            {
                segment.hwn = header;
            }

            // In sequential mode each segment is decoded right after its header, because its data
            // follows the header in the stream. Decoding is skipped when no bytes remain after the
            // header.
            if (!randomAccess && segment != null && !reader.ᜃ())
            {
                segment.ᜀ();
            }

            if (segment != null)
            {
                segments.Add(segment);
            }
        }

        // In random-access mode all headers come first, so segments are decoded only after the
        // header loop, in the order they were read.
        if (randomAccess)
        {
            IEnumerator enumerator = segments.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ((sprᬱ)enumerator.Current).ᜀ();
            }
        }
    }

    private void Reset()
    {
        pageCountKnown = false;
        randomAccess = false;
        pageCount = -1;
        segments.Clear();
        pages.Clear();
    }

    /// <summary>
    /// Bits 2 to 7 are only reported and do not stop parsing. A clear bit 0 selects random-access
    /// layout, and a clear bit 1 means a four-byte page count follows.
    /// </summary>
    private void ReadFileHeaderFlags()
    {
        short flags = reader.ᜁ();
        if ((flags & 0xFC) != 0)
        {
            Console.WriteLine(LanvoDex.Actions.PdfNamedAction.b("", 19) + flags);
        }
        randomAccess = (flags & 1) == 0;
        pageCountKnown = (flags & 2) == 0;
    }

    internal IList ᜎ()
    {
        return segments;
    }

    /// <summary>
    /// Must be called before ᜁ to take effect, since ᜁ reads this value only at the start of a
    /// headerless parse.
    /// </summary>
    internal void ᜀ(byte[] data)
    {
        globalData = data;
    }

    internal int ᜈ()
    {
        return pageCount;
    }

    internal bool ᜍ()
    {
        return pageCountKnown;
    }

    internal bool ᜆ()
    {
        return randomAccess;
    }
}
