/*
 * Decompresses a DEFLATE stream, optionally wrapped in a zlib header, reading bits
 * least-significant first from a 32-bit buffer refilled from the underlying stream. The
 * constructor checks the header and reads the first block header, after which each Read call first
 * hands out bytes already waiting in a 65535-byte ring window and only then decodes more. Stored
 * blocks are copied straight into the ring, while fixed and dynamic Huffman blocks are decoded by
 * DecodeHuffmanBlock using the literal and distance tables built by ReadBlockHeader. The absolute
 * counters windowStart and windowEnd, shared by Read and the decoders, track how much has been
 * produced and delivered, and each newly produced range of the ring is folded into the running
 * checksum.
 */
using System;
using System.IO;

internal class Inflater
{
    /// <summary>
    /// Applied to the big-endian 16-bit header (first byte high), this mask keeps the low nibble of
    /// the first byte, the compression method; ReadZlibHeader requires it to be 8.
    /// </summary>
    private const int CompressionMethodMask = 3840;
    /// <summary>
    /// Keeps the high nibble of the first header byte, which ReadZlibHeader turns into a window
    /// size of 2^(nibble+8).
    /// </summary>
    private const int CompressionInfoMask = 61440;
    private const int HeaderCheckDivisor = 31;
    private const int PresetDictionaryFlag = 32;
    private const int CompressionLevelMask = 192;
    private const long AllOnesChecksum = 4294967295L;
    /// <summary>
    /// Size of the output ring; windowStart and windowEnd grow without bound and are reduced modulo
    /// this value to index outWindow.
    /// </summary>
    private const int WindowLength = 65535;
    /// <summary>
    /// DecodeHuffmanBlock keeps at least this much free room before decoding a symbol, so even the
    /// longest match cannot overwrite bytes the caller has not yet read.
    /// </summary>
    private const int MaxMatchLength = 258;
    private const int EndOfBlock = 256;
    private const int FirstLengthCode = 257;
    private const int LastLengthCode = 285;
    private const int LengthCodeCount = 29;

    private System.IO.Stream inStream;
    private long checksum = 1L;
    /// <summary>
    /// Bits not yet consumed, with the next bit in bit 0; bitCount says how many of its low bits
    /// are valid.
    /// </summary>
    private uint bitBuffer;
    private int bitCount;
    /// <summary>
    /// Scratch space for FillBits, which never loads more than four bytes at once.
    /// </summary>
    private byte[] byteBuffer = new byte[4];
    private byte[] outWindow = new byte[65535];
    private bool noWrap;
    private int windowSize;
    /// <summary>
    /// Absolute count of bytes already copied out to callers by Read.
    /// </summary>
    private long windowStart;
    /// <summary>
    /// Absolute count of bytes produced into outWindow; windowEnd - windowStart is the number of
    /// unread bytes.
    /// </summary>
    private long windowEnd;
    private bool isStoredBlock;
    private bool huffmanBlockSeen;
    /// <summary>
    /// Bytes left in the current stored block; set to -1 while a Huffman block is active.
    /// </summary>
    private int storedRemaining;
    /// <summary>
    /// Cleared once a block with the final flag set has been read, so ReadBlockHeader then returns
    /// false.
    /// </summary>
    private bool hasNextBlock = true;
    /// <summary>
    /// Becomes false when ReadBlockHeader finds no further block, which stops Read from decoding.
    /// </summary>
    private bool blockAvailable = true;
    private HuffmanTable literalTable;
    private HuffmanTable distanceTable;
    private bool checksumDone;

    public Inflater(System.IO.Stream stream)
        : this(stream, false)
    { }
    /// <summary>
    /// Rejects null and zero-length streams, then reads the zlib header unless noWrap is set, and
    /// always reads the first block header so that Read can begin decoding immediately.
    /// </summary>
    public Inflater(System.IO.Stream stream, bool noWrap)
    {
        if (stream == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("桟摢椥摨潨汯楳浹渨湵㵺▢\n攢", 8));
        if (stream.Length == 0)
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("桟摢椥摨潨汯楳浹渨湵㵺▢", 8));

        inStream = stream;
        this.noWrap = noWrap;
        if (!this.noWrap)
            ReadZlibHeader();

        ReadBlockHeader();
    }
    protected internal int AvailixneNex
    {
        get
        {
            return bitCount;
        }
    }
    protected internal long RemainingLength
    {
        get
        {
            // Counts bytes left in the stream plus whole bytes still held in bitBuffer, e.g. 10
            // bytes left and 24 buffered bits give 13.
            return inStream.Length - inStream.Position + (bitCount >> 3);
        }
    }
    protected void ResetChecksum()
    {
        checksum = 1L;
    }

    protected void UpdateChecksum(byte[] buffer, int offset, int count)
    {
        Adler32.adkp(ref checksum, buffer, offset, count);
    }
    /// <summary>
    /// Drops the 0 to 7 bits that precede the next byte boundary, e.g. bitCount 13 loses 5 bits and
    /// keeps 8.
    /// </summary>
    protected internal void AlignToByte()
    {
        bitBuffer >>= (bitCount & 0x7);
        bitCount &= ~0x7;
    }
    /// <summary>
    /// Copies raw bytes, first draining whole bytes still held in bitBuffer and then reading the
    /// rest from the stream; it requires byte alignment, so callers call AlignToByte first.
    /// </summary>
    protected internal int ReadBytes(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("桟摢椥摨潨汯楳浹渨湵㵺▢椢獟湵潣獲㴺浧汥数湩⁯档楳淠浳来椠潮⁴湵污潬敷⁤牯 散潬摥▢慢⁳畴汢獩⁥畓獥捯獩橡⁔獩潳敲敬淠敥⁹浧汥灳㩳稢痦汵䰠敥ㄠ㈠ㄠ⠠湩⁤渨湭㵺稢湵潣獲灳漠浧汥整畂⁦湨湵∢♠", 10));
        }
        // An offset must point inside the buffer, so an empty buffer is rejected even when count
        // is zero.
        if (offset < 0 || offset > buffer.Length - 1)
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
        if (count < 0)
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
        if (count > buffer.Length - offset)
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
        if ((bitCount & 0x7) != 0)
            throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        if (count == 0)
            return 0;

        int read = 0;
        while (bitCount > 0 && count > 0)
        {
            buffer[offset++] = (byte)bitBuffer;
            bitCount -= 8;
            bitBuffer >>= 8;
            --count;
            ++read;
        }
        if (count > 0)
            read += inStream.Read(buffer, offset, count);
        return read;
    }
    protected void FillBits()
    {
        // Loads as many whole bytes as fit in the 32 bits, e.g. bitCount 13 gives 4 - 1 = 3, and
        // the partial byte lowers this to 2, leaving 29 bits; loading 3 would need 37 bits and
        // overflow.
        int i, count = 4 - (bitCount >> 3);
        count -= ((bitCount & 0x7) != 0) ? 1 : 0;
        if (count == 0)
            return;

        // At the end of the stream fewer bytes arrive, so bitCount can stay below what a caller
        // needs.
        count = inStream.Read(byteBuffer, 0, count);
        for (i = 0; i < count; ++i)
        {
            bitBuffer |= (uint)byteBuffer[i] << bitCount;
            bitCount += 8;
        }
    }
    /// <summary>
    /// Returns the next count bits without consuming them, or -1 if the buffer still holds too few
    /// after one refill; e.g. count 3 masks with binary 111.
    /// </summary>
    protected internal int PeekBits(int count)
    {
        if (count < 0)
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("桟摢椥䁯潢敵潴昮潲敬楴牯瀨数慤", 3), LanvoDex.Actions.PdfNamedAction.b("桟摢椥䁯潢敵潴漮浵湢獥⁮湥牥敳摨數慤", 3));
        if (count > 32)
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("桟摢椥䁯潢敵潴昮潲敬楴牯瀨数慤", 3), LanvoDex.Actions.PdfNamedAction.b("桟摢椥䁯潢敵潴昮潲敬楴牯瀨数慤", 3));
        if (bitCount < count)
            FillBits();
        if (bitCount < count)
            return -1;

        uint mask = ~(uint.MaxValue << count);
        int bits = (int)(bitBuffer & mask);
        return bits;
    }
    protected internal void SkipBits(int count)
    {
        if (count < 0)
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("桟摢椥䁯潢敵潴昮潲敬楴牯瀨数慤", 6), LanvoDex.Actions.PdfNamedAction.b("桟摢椥䁯潢敵潴漮浵湢獥⁮湥牥敳摨數慤", 6));
        if (count == 0)
            return;

        // Skips that fit inside the buffer are just a shift.
        if (count < bitCount)
        {
            bitCount -= count;
            bitBuffer >>= count;
            return;
        }
        // Larger skips empty the buffer, seek the stream past whole bytes by setting Position, and
        // then refill to drop the leftover bits; e.g. 5 buffered bits and a skip of 20 seek 1 byte
        // and then drop 7 bits.
        count -= bitCount;
        bitCount = 0;
        bitBuffer = 0;
        if (count <= 0)
            return;

        inStream.Position += count >> 3;
        count &= 0x7;
        if (count <= 0)
            return;

        FillBits();
        bitCount -= count;
        bitBuffer >>= count;
    }
    /// <summary>
    /// Same as PeekBits but consumes the bits; -1 leaves the buffer untouched.
    /// </summary>
    protected internal int ReadBits(int count)
    {
        int bits = PeekBits(count);
        if (bits == -1)
            return -1;

        bitCount -= count;
        bitBuffer >>= count;
        return bits;
    }
    protected internal int ReadUInt16BigEndian()
    {
        int value = ReadBits(8) << 8;
        value |= ReadBits(8);
        return value;
    }
    protected internal int ReadUInt16LittleEndian()
    {
        int value = ReadBits(8);
        value |= ReadBits(8) << 8;
        return value;
    }
    protected internal long ReadUInt32BigEndian()
    {
        // The uint cast stops sign extension when a byte of 0x80 or more is shifted into the top,
        // e.g. 0xFF << 24 is negative as an int but becomes 4278190080 here.
        long value = (uint)(ReadBits(8) << 24);
        value |= (uint)(ReadBits(8) << 16);
        value |= (uint)(ReadBits(8) << 8);
        value |= (uint)ReadBits(8);
        return value;
    }
    /// <summary>
    /// Checks the two zlib header bytes: the 16-bit value must divide by 31 (e.g. 0x789C = 31 *
    /// 996), the method must be 8, the window must fit the ring, and no preset dictionary may be
    /// flagged.
    /// </summary>
    protected void ReadZlibHeader()
    {
        int header = ReadUInt16BigEndian();
        if (header == -1)
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 19));
        if ((header % HeaderCheckDivisor) != 0)
            throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        if ((header & CompressionMethodMask) != 0x0800)
            throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 19));

        // For a first byte of 0x78 the nibble is 7, giving 2^15 = 32768; nibble 8 gives 65536,
        // which is larger than the ring and is rejected.
        windowSize = (int)Math.Pow(2, (((header & CompressionInfoMask) >> 12) + 8));
        if (windowSize > WindowLength)
            throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 19));

        if (((header & PresetDictionaryFlag) >> 5) == 1)
            throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }

    /// <summary>
    /// Builds a binary string with the most significant bit on the left; the separator is inserted
    /// whenever a new group of eight bits starts, so for input 5 and len 3 the result is "101"
    /// followed by the separator.
    /// </summary>
    protected string FormatBits(int input, int len)
    {
        string result = "";
        int bits = 0;
        while (bits < len)
        {
            if ((bits & 7) == 0)
                result = LanvoDex.Actions.PdfNamedAction.b("", 3) + result;

            int bit = input & 1;
            result = bit.ToString() + result;
            input >>= 1;
            bits++;
        }
        return result;
    }
    /// <summary>
    /// Reads a dynamic block's code-length header, decodes one run of lengths that covers both
    /// alphabets, and then splits it into the literal/length table and the distance table.
    /// </summary>
    protected void ReadDynamicTables(out HuffmanTable literals, out HuffmanTable distances)
    {
        byte lastLength = 0;
        int numLitLenCodes = ReadBits(5);
        int numDistCodes = ReadBits(5);
        int codes = ReadBits(4);
        if (numLitLenCodes < 0 || numDistCodes < 0 || codes < 0)
            throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b("桟摢椥⁈可孴汬瀠捬摥⁳畛扭具敬慮桔摥獳琠⁯啹蠴卲睃杭⁳桬瀠捬摥⁳畛扭獍版瀧慤䐠畣楴湯捡橯椅潲渠湵ㄠ㌠∢敓≣", 6));

        // The stored counts are biased, e.g. raw values 29, 29 and 15 give 286 literal/length
        // codes, 30 distance codes and 19 code-length codes.
        numLitLenCodes += 257;
        numDistCodes++;
        int totalCodes = numLitLenCodes + numDistCodes;
        byte[] bitLengths = new byte[totalCodes];
        byte[] codeLengthCodes = new byte[19];
        codes += 4;

        int code = 0;
        while (code < codes)
        {
            int bits = ReadBits(3);
            if (bits < 0)
                throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b("", 6));
            // Each 3-bit length is stored at the slot that DeflateConstants.aszm gives for its
            // position, and unread slots stay zero.
            codeLengthCodes[DeflateConstants.aszm[code++]] = (byte)bits;
        }

        HuffmanTable codeLengthTree = new HuffmanTable(codeLengthCodes);
        code = 0;
        while (true)
        {
            int symbol;
            bool complete = false;
            // Symbols 0 to 15 are lengths in their own right and are stored directly, with the
            // last one remembered for symbol 16.
            while (((symbol = codeLengthTree.ajao(this)) & ~15) == 0)
            {
                bitLengths[code++] = lastLength = (byte)symbol;
                if (code == totalCodes)
                {
                    complete = true;
                    break;
                }
            }
            if (complete)
                break;

            if (symbol < 0)
                throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b("", 6));
            // Symbols 17 and 18 repeat zero; symbol 16 repeats the previous length, so it cannot
            // come first.
            if (symbol >= 17)
                lastLength = 0;
            else if (code == 0)
                throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b("", 6));

            // Indexes repeatBase and repeatBits by symbol - 16: 16 gives 3 to 6 copies, 17 gives 3
            // to 10, and 18 gives 11 to 138.
            int repeatIndex = symbol - 16;
            int repeatCnt = ReadBits(repeatBits[repeatIndex]);
            if (repeatCnt < 0)
                throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b("", 6));
            repeatCnt += repeatBase[repeatIndex];
            // A repeat may not run past the combined literal and distance length count.
            if (code + repeatCnt > totalCodes)
                throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b("桟摢椥䕖捣搠蠧湥牥瀧牥潦瀭摥⁳湥祴整瀥瑳⁲湨湵∢敓≣", 6));

            while (repeatCnt-- > 0)
                bitLengths[code++] = lastLength;

            if (code == totalCodes)
                break;
        }

        byte[] lengths = new byte[numLitLenCodes];
        Array.Copy(bitLengths, 0, lengths, 0, numLitLenCodes);
        literals = new HuffmanTable(lengths);
        lengths = new byte[numDistCodes];
        Array.Copy(bitLengths, numLitLenCodes, lengths, 0, numDistCodes);
        distances = new HuffmanTable(lengths);
    }
    /// <summary>
    /// Reads the final flag and the 2-bit type, then sets up a stored, fixed or dynamic block; it
    /// returns false once the final block has been handled or the stream runs out of bits.
    /// </summary>
    protected bool ReadBlockHeader()
    {
        if (!hasNextBlock)
            return false;

        int finalFlag = ReadBits(1);
        if (finalFlag == -1)
            return false;
        int blockType = ReadBits(2);
        if (blockType == -1)
            return false;

        hasNextBlock = finalFlag == 0;
        switch (blockType)
        {
            case 0:
                isStoredBlock = true;
                // Stored data starts on a byte boundary, followed by LEN and its complement NLEN
                // as little-endian 16-bit values.
                AlignToByte();
                int len = ReadUInt16LittleEndian();
                int nlen = ReadUInt16LittleEndian();

                if (len == (nlen ^ 0xFFFF))
                {
                    if (len > WindowLength)
                        throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 10));
                }

                storedRemaining = len;
                literalTable = null;
                distanceTable = null;
                break;
            case 1:
                isStoredBlock = false;
                huffmanBlockSeen = true;
                storedRemaining = -1;

                // Fixed blocks take their tables from static HuffmanTable factories instead of
                // reading them from the stream.
                literalTable = HuffmanTable.ajap();
                distanceTable = HuffmanTable.ajao();
                break;
            case 2:
                isStoredBlock = false;
                huffmanBlockSeen = true;
                storedRemaining = -1;

                ReadDynamicTables(out literalTable, out distanceTable);
                break;
            default:
                throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }

        return true;
    }
    /// <summary>
    /// Decodes symbols into the ring until free room drops below MaxMatchLength, the block ends or
    /// the input runs out; it returns whether decoding made progress or another block follows.
    /// </summary>
    private bool DecodeHuffmanBlock()
    {
        int free = WindowLength - (int)(windowEnd - windowStart);
        bool decoded = false;
        while (free >= MaxMatchLength)
        {
            int sym;
            // A symbol with no bits above 0xFF is a literal byte from 0 to 255.
            while (((sym = literalTable.ajao(this)) & ~0xFF) == 0)
            {
                outWindow[windowEnd++ % WindowLength] = (byte)sym;
                decoded = true;
                // Returning early lets Read drain the ring before decoding continues.
                if (--free < MaxMatchLength)
                    return true;
            }
            if (sym == -1)
                return false;
            if (sym < FirstLengthCode)
            {
                if (sym < EndOfBlock)
                    throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 4));

                // Symbol 256 ends the block; the next header is read at once, and the result still
                // reports true if bytes were decoded before the end.
                bool hadData = decoded;
                bool more = ReadBlockHeader();
                blockAvailable = more;
                return hadData | more;
            }
            if (sym > LastLengthCode)
                throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 4));

            // Length symbols map to a base plus extra bits, e.g. symbol 266 gives index 9, base 13
            // and 1 extra bit, so 13 or 14.
            int len = lengthBase[sym - FirstLengthCode];
            int extra = lengthExtraBits[sym - FirstLengthCode];
            if (extra > 0)
            {
                int bits = ReadBits(extra);
                if (bits < 0)
                    throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 4));
                len += bits;
            }

            // Distance codes work the same way, e.g. code 4 gives base 5 with 1 extra bit, so 5 or
            // 6.
            int code = distanceTable.ajao(this);
            if (code < 0 || code >= distanceBase.Length)
                throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 4));
            int dist = distanceBase[code];
            extra = distanceExtraBits[code];
            if (extra > 0)
            {
                int bits = ReadBits(extra);
                if (bits < 0)
                    throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 4));
                dist += bits;
            }

            // Copying one byte at a time lets a match overlap its own output, e.g. distance 1 with
            // length 5 repeats the last byte five times.
            for (int i = 0; i < len; i++)
            {
                outWindow[windowEnd % WindowLength] = outWindow[(windowEnd - dist) % WindowLength];
                windowEnd++;
                free--;
            }
            decoded = true;
        }
        return decoded;
    }
    /// <summary>
    /// Fills buffer from the ring first, decodes more only when the ring is empty, and returns the
    /// number of bytes delivered, which is less than count once the data ends.
    /// </summary>
    public int Read(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("桟摢椥数慣䥥祮慣牂湇慩⁴猑農楴摉渨湵拺唢汢捯⁫畎汬∢敓≣", 13));
        if (offset < 0 || offset > buffer.Length - 1)
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("桟摢椥坥瑡䍥慮⁴搨略桴湥⁇畴汬∢敓≣", 13), LanvoDex.Actions.PdfNamedAction.b("桟摢椥坥瑡䍥慮⁴搨略桴湥⁇畴汬椬獮湵捴捩桩湥戨捩敯⧩氮湥桴䑥畣测杩桴湥瀭摥■ㄢ㴰♠", 13));
        if (count < 0 || count > buffer.Length - offset)
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("桟摢椥坥瑡䍥慮⁴搨略桴湥⁇畴汬∢敓≣", 13), LanvoDex.Actions.PdfNamedAction.b("桟摢椥坥瑡䍥慮⁴搨略桴湥慨⁳祎瑢⁥敬瀠慦整攠捸灥獥⁥潓慥瀮摥■ㄢ㴰♠", 13));

        int requested = count;
        while (count > 0)
        {
            if (windowStart < windowEnd)
            {
                int curWindowStart = (int)(windowStart % WindowLength);
                // A copy stops at the end of the ring and the loop continues from index 0, e.g. 20
                // unread bytes at index 65530 are copied as 5 and then 15.
                int copyLength = Math.Min(WindowLength - curWindowStart, (int)(windowEnd - windowStart));
                copyLength = Math.Min(copyLength, count);
                Array.Copy(outWindow, curWindowStart, buffer, offset, copyLength);
                windowStart += copyLength;
                offset += copyLength;
                count -= copyLength;
                continue;
            }

            if (!blockAvailable)
                break;

            long checksumStart = windowEnd;
            if (isStoredBlock)
            {
                // This runs only when the ring has been drained, so a stored copy may fill the
                // ring up to its end without losing unread bytes.
                if (storedRemaining != 0)
                {
                    int start = (int)(windowEnd % WindowLength);
                    int length = Math.Min(storedRemaining, WindowLength - start);
                    int read = ReadBytes(outWindow, start, length);
                    if (length != read)
                        throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 13));
                    storedRemaining -= read;
                    windowEnd += read;
                }
                else
                {
                    bool more = ReadBlockHeader();
                    blockAvailable = more;
                    if (!more)
                        break;
                }
            }
            else if (!DecodeHuffmanBlock())
            {
                break;
            }

            // Folds only the newly produced bytes into the checksum, in two parts when they wrap,
            // e.g. 5 bytes from 65530 and then 10 from 0.
            if (checksumStart < windowEnd)
            {
                int from = (int)(checksumStart % WindowLength);
                int to = (int)(windowEnd % WindowLength);
                if (from < to)
                {
                    UpdateChecksum(outWindow, from, to - from);
                }
                else
                {
                    UpdateChecksum(outWindow, from, WindowLength - from);
                    if (to > 0)
                        UpdateChecksum(outWindow, 0, to);
                }
            }
        }

        // Runs once when no block remains, realigning to a byte boundary before the trailer;
        // checksumDone stops it from repeating on later calls.
        if (!blockAvailable && !checksumDone && !noWrap)
        {
            AlignToByte();
            if (!isStoredBlock && !huffmanBlockSeen)
            {
                long expected = ReadUInt32BigEndian();
                if (expected != checksum && expected != AllOnesChecksum)
                    throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 13));
            }
            checksumDone = true;
        }

        return requested - count;
    }
    static readonly int[] repeatBase, repeatBits, lengthBase, lengthExtraBits, distanceBase, distanceExtraBits;
    static Inflater()
    {
        // Indexed by code-length symbol - 16 for symbols 16, 17 and 18.
        repeatBase = new int[] { 3, 3, 11 };
        repeatBits = new int[] { 2, 3, 7 };

        // Indexed by length symbol - 257; the last entry, 258 with no extra bits, belongs to
        // symbol 285.
        lengthBase = new int[] {
            3,	 4,	 5,	 6,	 7,	 8,	 9,	10,	11,	13,
            15,	17,	19,	23,	27,	31,	35,	43,	51,	59,
            67,	83, 99,	115, 131, 163, 195, 227,258};

        lengthExtraBits = new int[] {
            0,0,0,0,0,0,0,0,1,1,1,1,2,2,2,2,3,3,3,3,4,4,4,4,5,5,5,5,0
        };

        // Thirty entries for distance codes 0 to 29; the largest, 24577 plus 13 extra bits,
        // reaches 32768.
        distanceBase = new int[] {
            1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193,
            257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145,
            8193, 12289, 16385, 24577};

        distanceExtraBits = new int[] {
            0,0,0,0,1,1,2,2,3,3,4,4,5,5,6,6,7,7,8,8,9,9,10,10,11,11,12,12,13,13};
    }
}
