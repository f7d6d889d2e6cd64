/*
 * Decompresses a DEFLATE stream, either raw or wrapped in a two-byte zlib header and a four-byte
 * checksum trailer, read from a seekable Stream. Bits are taken least significant first through a
 * 32-bit buffer that FillBitBuffer tops up one whole byte at a time; PeekBits, ReadBits and
 * SkipBits consume from it. The constructor checks the zlib header and reads the first block
 * header. After that, each Read first drains decoded bytes from a circular output window and only
 * then refills it, by copying a stored block or by InflateBlock decoding Huffman symbols. Every
 * refill feeds the running checksum, which is compared with the trailer once the blocks run out.
 */
using System;
using System.IO;

class BitReader
{
    /// <summary>
    /// Masks for the 16-bit header read high byte first: 3840 (0x0F00) selects the low four bits of
    /// the first byte and 61440 (0xF000) its high four bits.
    /// </summary>
    private const int CompressionMethodMask = 3840;
    private const int CompressionInfoMask = 61440;
    private const int HeaderCheckModulus = 31;
    private const int PresetDictionaryFlag = 32;
    private const int CompressionLevelMask = 192;
    private const long MaxChecksum = 4294967295L;
    private const int BufferSize = 65535;
    private const int MaxMatchLength = 258;
    private const int EndOfBlockSymbol = 256;
    private const int FirstLengthSymbol = 257;
    private const int LastLengthSymbol = 285;
    private const int LastDistanceSymbol = 29;
    /// <summary>
    /// Indexed by code-length symbol minus 16: symbol 16 repeats the previous length 3–6 times (2
    /// extra bits), 17 writes 3–10 zeros (3 bits) and 18 writes 11–138 zeros (7 bits).
    /// </summary>
    private static readonly int[] RepeatMinimum;
    private static readonly int[] RepeatExtraBits;
    /// <summary>
    /// Indexed by length symbol minus 257, one entry for each of 257..285. For example, symbol 266
    /// gives index 9, base 13 and 1 extra bit, so length 13 or 14.
    /// </summary>
    private static readonly int[] LengthBase;
    private static readonly int[] LengthExtraBits;
    /// <summary>
    /// Indexed by distance symbol 0..29. For example, symbol 4 has base 5 and 1 extra bit, giving
    /// distance 5 or 6.
    /// </summary>
    private static readonly int[] DistanceBase;
    private static readonly int[] DistanceExtraBits;
    private System.IO.Stream inputStream;
    /// <summary>
    /// Unread bits sit in the low bitCount bits, with the next bit to read at bit 0.
    /// </summary>
    private uint bitBuffer;
    private int bitCount;
    /// <summary>
    /// Starts at 1, the initial Adler-32 value, and ResetChecksum restores it.
    /// </summary>
    private long checksum = 1L;
    private bool rawDeflate;
    private int windowSize;
    /// <summary>
    /// readPosition and writePosition are absolute byte counts, never wrapped. The window index is
    /// the position modulo 65535, and their difference is the number of decoded bytes Read has not
    /// yet handed out.
    /// </summary>
    private long readPosition;
    private long writePosition;
    private byte[] fillBuffer = new byte[4];
    private bool isStoredBlock;
    private bool isCompressedBlock;
    /// <summary>
    /// Byte count left in the current stored block; compressed blocks set it to -1.
    /// </summary>
    private int storedBytesRemaining;
    /// <summary>
    /// Circular buffer that holds the history for back-references and also the output still waiting
    /// to be read.
    /// </summary>
    private byte[] outputWindow = new byte[65535];
    private HuffmanDecodeTable literalTable;
    private HuffmanDecodeTable distanceTable;
    private bool checksumVerified;
    /// <summary>
    /// hasMoreBlocks turns false after a block whose final-block bit is 1. canReadBlock turns false
    /// once no further header can be read, which ends Read's refilling and allows the trailer
    /// check.
    /// </summary>
    private bool hasMoreBlocks = true;
    private bool canReadBlock = true;

    static BitReader()
    {
        RepeatMinimum = new int[] { 3, 3, 11 };
        RepeatExtraBits = new int[] { 2, 3, 7 };
        LengthBase = new int[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };
        LengthExtraBits = new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };
        DistanceBase = new int[] { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };
        DistanceExtraBits = new int[] { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };
    }

    public BitReader(System.IO.Stream stream)
        : this(stream, false)
    {
    }

    /// <summary>
    /// Stream.Length is read here and Position is set by SkipBits, so the stream must support
    /// seeking. The zlib header is parsed before the first block header because the block bits
    /// begin right after those two bytes.
    /// </summary>
    public BitReader(System.IO.Stream stream, bool raw)
    {
        if (stream == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 8));
        }

        if (stream.Length == 0L)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 8));
        }

        inputStream = stream;
        rawDeflate = raw;
        if (!rawDeflate)
        {
            ReadZlibHeader();
        }

        ReadBlockHeader();
    }

    protected internal int BufferedBits
    {
        get
        {
            return bitCount;
        }
    }
    protected internal long AvailableBytes
    {
        get
        {
            return (inputStream.Length - inputStream.Position) + bitCount >> 3;
        }
    }

    protected void ResetChecksum()
    {
        checksum = 1L;
    }
    protected void UpdateChecksum(byte[] buffer, int offset, int count)
    {
        Adler32Checksum.aedh(ref checksum, buffer, offset, count);
    }
    /// <summary>
    /// Bytes are loaded whole, so bitCount &amp; 7 is the unread rest of a partly consumed byte.
    /// For example, bitCount 13 drops 5 bits and leaves 8.
    /// </summary>
    protected internal void AlignToByte()
    {
        bitBuffer >>= bitCount & 7;
        bitCount &= ~7;
    }
    /// <summary>
    /// Needs byte alignment. It first hands out whole bytes still in bitBuffer, then reads the rest
    /// straight from the stream, so it can return fewer than count bytes at end of stream. The
    /// offset check needs an existing element, so an empty buffer is rejected even when count is 0.
    /// </summary>
    protected internal int ReadAligned(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1));
        }

        if (offset < 0)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1));
        }

        if (offset > buffer.Length - 1)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1));
        }

        if (count < 0)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1));
        }

        if (count > buffer.Length - offset)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1));
        }

        if ((bitCount & 7) != 0)
        {
            throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 1));
        }

        if (count == 0)
        {
            return 0;
        }

        int decoded = 0;
        while (count > 0 && bitCount > 0)
        {
            buffer[offset++] = (byte)bitBuffer;
            bitCount -= 8;
            bitBuffer >>= 8;
            count--;
            decoded++;
        }

        if (count > 0)
        {
            decoded += inputStream.Read(buffer, offset, count);
        }

        return decoded;
    }
    /// <summary>
    /// Adds only as many whole bytes as still fit in 32 bits. For example, bitCount 13 gives 4 - 1
    /// = 3, then one less for the partial byte, so 2 bytes are added and bitCount reaches 29. At
    /// end of stream fewer bytes arrive and bitCount stays short.
    /// </summary>
    protected void FillBitBuffer()
    {
        int delta = 4 - (bitCount >> 3);
        if ((bitCount & 7) != 0)
        {
            delta--;
        }

        if (delta > 0)
        {
            int offset = 0;
            int num = inputStream.Read(fillBuffer, 0, delta);
            while (offset < num)
            {
                bitBuffer |= (uint)fillBuffer[offset] << bitCount;
                bitCount += 8;
                offset++;
            }
        }
    }

    /// <summary>
    /// Returns the next count bits without consuming them, or -1 if even a refill cannot supply
    /// that many. For count 3 the mask is 7.
    /// </summary>
    protected internal int PeekBits(int count)
    {
        if (count < 0)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 8), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 8));
        }

        if (count > 32)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 8), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 8));
        }

        if (bitCount < count)
        {
            FillBitBuffer();
        }

        if (bitCount < count)
        {
            return -1;
        }

        uint mask = ~(uint.MaxValue << count);
        int result = (int)(bitBuffer & mask);
        return result;
    }
    /// <summary>
    /// When the skip reaches past the buffer, the buffer is emptied, the stream is seeked forward
    /// by whole bytes, and the leftover bits are dropped after a refill. For example, bitCount 5
    /// and count 23 leave 18 bits: seek 2 bytes, then drop 2 bits.
    /// </summary>
    protected internal void SkipBits(int count)
    {
        if (count < 0)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 16), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 16));
        }

        if (count == 0)
        {
            return;
        }

        if (count < bitCount)
        {
            bitCount -= count;
            bitBuffer >>= count;
            return;
        }

        count -= bitCount;
        bitCount = 0;
        bitBuffer = 0u;

        if (count > 0)
        {
            inputStream.Position += count >> 3;
            count &= 7;
        }

        if (count > 0)
        {
            FillBitBuffer();
            bitCount -= count;
            bitBuffer >>= count;
        }
    }
    /// <summary>
    /// On -1 nothing is consumed, so the caller can tell a shortage from data.
    /// </summary>
    protected internal int ReadBits(int count)
    {
        int bits = PeekBits(count);
        if (bits == -1)
        {
            return -1;
        }

        bitCount -= count;
        bitBuffer >>= count;
        return bits;
    }
    protected internal int ReadUInt16BigEndian()
    {
        int bits = ReadBits(8) << 8;
        bits |= ReadBits(8);
        return bits;
    }
    protected internal int ReadUInt16LittleEndian()
    {
        int bits = ReadBits(8);
        bits |= ReadBits(8) << 8;
        return bits;
    }
    /// <summary>
    /// Each shifted byte is cast to uint so a top byte of 0x80 or more is not sign-extended when it
    /// is widened into the long.
    /// </summary>
    protected internal long ReadUInt32BigEndian()
    {
        long bits = (uint)(ReadBits(8) << 24);
        bits |= (uint)(ReadBits(8) << 16);
        bits |= (uint)(ReadBits(8) << 8);
        bits |= (uint)ReadBits(8);
        return bits;
    }
    /// <summary>
    /// The header value must be a multiple of 31. Its method bits must equal 8 (2048 is 8 &lt;&lt;
    /// 8). The window is 2^(top four bits + 8), so a value of 7 gives 32768 and anything from 8 up
    /// exceeds 65535. Bit 5, the preset dictionary flag, is rejected, and the level bits are not
    /// checked.
    /// </summary>
    protected void ReadZlibHeader()
    {
        int num = ReadUInt16BigEndian();
        if (num == -1)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 7));
        }

        if (num % 31 != 0)
        {
            throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 7));
        }

        if ((num & 3840) != 2048)
        {
            throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 7));
        }

        windowSize = (int)System.Math.Pow(2.0, ((num & 61440) >> 12) + 8);
        if (windowSize > 65535)
        {
            throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 7));
        }

        if ((num & 32) >> 5 == 1)
        {
            throw new System.NotImplementedException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 7));
        }
    }

    /// <summary>
    /// Prints the low length bits, most significant first, with a space placed before each group of
    /// 8 counted from bit 0. For example, value 5 with length 3 gives "101 " with a trailing space.
    /// </summary>
    protected string BuildBitString(int value, int length)
    {
        string result = "";
        int count = 0;
        while (count < length)
        {
            if ((count & 7) == 0)
            {
                result = " " + result;
            }

            int bit = value & 1;
            result = bit.ToString() + result;
            value >>= 1;
            count++;
        }

        return result;
    }


    /// <summary>
    /// HLIT, HDIST and HCLEN arrive as 5, 5 and 4 bits, offset by 257, 1 and 4. The code-length
    /// code lengths are 3 bits each and are stored in the slot order given by ReverseBits.atsa.
    /// Their table then decodes one combined run of literal and distance lengths, which is split at
    /// hlit.
    /// </summary>
    protected void ReadDynamicTrees(out HuffmanDecodeTable literals, out HuffmanDecodeTable distances)
    {
        byte lastlen = 0;
        int hlit = ReadBits(5);
        int hdist = ReadBits(5);
        int hclen = ReadBits(4);
        if (hlit < 0)
        {
            throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 17));
        }

        if (hdist < 0)
        {
            throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 17));
        }

        if (hclen < 0)
        {
            throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 17));
        }

        hlit += 257;
        hdist++;
        int len = hlit + hdist;
        byte[] lenths = new byte[len];
        byte[] lenlens = new byte[19];
        hclen += 4;
        int i = 0;
        while (i < hclen)
        {
            int v = ReadBits(3);
            if (v < 0)
            {
                throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 17));
            }

            lenlens[ReverseBits.atsa[i++]] = (byte)v;
        }

        HuffmanDecodeTable huffman = new HuffmanDecodeTable(lenlens);
        i = 0;
        while (i < len)
        {
            int lenlen = huffman.DecodeSymbol(this);
            // Symbols 0–15 are literal lengths and become the value that symbol 16 repeats.
            // Negative results fail this mask test and fall through to the error below.
            if ((lenlen & -16) == 0)
            {
                lenths[i++] = lastlen = (byte)lenlen;
                continue;
            }

            if (lenlen < 0)
            {
                throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 17));
            }

            // Symbol 16 needs an earlier length to repeat. Symbols 17 and 18 repeat zero, so a 16
            // that follows them also repeats zero.
            if (lenlen < 17)
            {
                if (i == 0)
                {
                    throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 17));
                }
            }
            else
            {
                lastlen = 0;
            }

            int code = lenlen - 16;
            int rep = ReadBits(RepeatExtraBits[code]);
            if (rep < 0)
            {
                throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 17));
            }

            // For example, symbol 18 with extra bits 127 gives 11 + 127 = 138 zeros. A run may
            // cross from literal lengths into distance lengths but may not pass the end of the
            // combined array.
            rep += RepeatMinimum[code];
            if (i + rep > len)
            {
                throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 17));
            }

            while (rep-- > 0)
                lenths[i++] = lastlen;
        }

        byte[] lb = new byte[hlit];
        System.Array.Copy(lenths, 0, lb, 0, hlit);
        literals = new HuffmanDecodeTable(lb);
        byte[] ld = new byte[hdist];
        System.Array.Copy(lenths, hlit, ld, 0, hdist);
        distances = new HuffmanDecodeTable(ld);
    }
    /// <summary>
    /// Reads BFINAL (1 bit) and then BTYPE (2 bits). It returns false when the previous block was
    /// final or the input has run out. Type 3 is reserved and throws.
    /// </summary>
    protected bool ReadBlockHeader()
    {
        if (!hasMoreBlocks)
        {
            return false;
        }

        int hdr = ReadBits(1);
        if (hdr == -1)
        {
            return false;
        }

        int method = ReadBits(2);
        if (method == -1)
        {
            return false;
        }

        hasMoreBlocks = hdr == 0;
        switch (method)
        {
            // A stored block's LEN and NLEN start at the next byte boundary, little-endian. Its
            // bytes are copied later by Read, and storedBytesRemaining counts them down.
            case 0:
                {
                    isStoredBlock = true;
                    AlignToByte();
                    int v = ReadUInt16LittleEndian();
                    int nv = ReadUInt16LittleEndian();
                    if (v == (nv ^ 65535))
                    {
                        if (v > 65535)
                        {
                            throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 13));
                        }
                    }

                    storedBytesRemaining = v;
                    literalTable = null;
                    distanceTable = null;
                    return true;
                }

            case 1:
                {
                    isStoredBlock = false;
                    isCompressedBlock = true;
                    storedBytesRemaining = -1;
                    literalTable = HuffmanDecodeTable.FixedLiteralTable();
                    distanceTable = HuffmanDecodeTable.FixedDistanceTable();
                    return true;
                }

            case 2:
                {
                    isStoredBlock = false;
                    isCompressedBlock = true;
                    storedBytesRemaining = -1;
                    ReadDynamicTrees(out literalTable, out distanceTable);
                    return true;
                }

            default:
                {
                    throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 13));
                }
        }
    }

    /// <summary>
    /// Runs only after Read has emptied the window, so a starts at 65535 free bytes. Decoding stops
    /// while fewer than 258 bytes are free, the longest match, so no copy can overwrite bytes not
    /// yet read. It returns whether anything was written, or whether another block header was read.
    /// </summary>
    private bool InflateBlock()
    {
        int a = 65535 - (int)(writePosition - readPosition);
        bool r = false;
        while (a >= 258)
        {
            int symbol = literalTable.DecodeSymbol(this);
            // Literals 0–255 pass the mask test. The early return hands control back to Read to
            // drain the window before space runs out.
            if ((symbol & -256) == 0)
            {
                outputWindow[writePosition++ % 65535L] = (byte)symbol;
                r = true;
                if (--a < 258)
                {
                    return true;
                }

                continue;
            }

            // -1 means the input ran out of bits in the middle of a symbol.
            if (symbol == -1)
            {
                return false;
            }

            // Symbol 256 ends the block, and the next header is read here. Any other value below
            // 257 at this point is a negative error code.
            if (symbol < 257)
            {
                if (symbol < 256)
                {
                    throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 2));
                }

                canReadBlock = ReadBlockHeader();
                return r | canReadBlock;
            }

            if (symbol > 285)
            {
                throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 2));
            }

            // For example, symbol 266 becomes index 9, base 13 and 1 extra bit, so an extra value
            // of 1 gives length 14.
            symbol -= FirstLengthSymbol;
            int len = LengthBase[symbol];
            int lenlen = LengthExtraBits[symbol];
            if (lenlen > 0)
            {
                int extra = ReadBits(lenlen);
                if (extra < 0)
                {
                    throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 2));
                }

                len += extra;
            }

            symbol = distanceTable.DecodeSymbol(this);
            if (symbol < 0 || symbol >= DistanceBase.Length)
            {
                throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 2));
            }

            int dist = DistanceBase[symbol];
            int distlen = DistanceExtraBits[symbol];
            if (distlen > 0)
            {
                int extra = ReadBits(distlen);
                if (extra < 0)
                {
                    throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 2));
                }

                dist += extra;
            }

            // A distance larger than the bytes produced so far would reach before the start of the
            // output.
            if (dist > writePosition)
            {
                throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 2));
            }

            // Copies one byte at a time so an overlapping match repeats recent bytes. For example,
            // distance 1 and length 5 writes the last byte five more times.
            int copied = 0;
            while (copied < len)
            {
                outputWindow[writePosition % 65535L] = outputWindow[(writePosition - dist) % 65535L];
                writePosition++;
                a--;
                copied++;
            }

            r = true;
        }

        return r;
    }

    /// <summary>
    /// Returns the number of bytes copied, which is less than count once the data ends. The offset
    /// rules match ReadAligned, so an empty buffer is rejected.
    /// </summary>
    public int Read(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14));
        }

        if (offset < 0)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14));
        }

        if (offset > buffer.Length - 1)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14));
        }

        if (count < 0)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14));
        }

        if (count > buffer.Length - offset)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14), LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14));
        }

        int value = count;
        while (count > 0)
        {
            // Pending bytes are copied at most up to the physical end of the window so one
            // Array.Copy stays contiguous. For example, at index 65530 with 20 pending, 5 bytes
            // are copied, then 15 on the next pass from index 0.
            if (readPosition < writePosition)
            {
                int address = (int)(readPosition % 65535L);
                int length = Math.Min(65535 - address, (int)(writePosition - readPosition));
                length = Math.Min(length, count);
                System.Array.Copy(outputWindow, address, buffer, offset, length);
                readPosition += length;
                offset += length;
                count -= length;
                continue;
            }

            if (!canReadBlock)
            {
                break;
            }

            // Control reaches here only when nothing is pending, so a stored block may fill the
            // window up to its wrap point.
            long start = writePosition;
            if (isStoredBlock)
            {
                if (storedBytesRemaining == 0)
                {
                    canReadBlock = ReadBlockHeader();
                    if (!canReadBlock)
                    {
                        break;
                    }
                }
                else
                {
                    int position = (int)(writePosition % 65535L);
                    int len0 = Math.Min(storedBytesRemaining, 65535 - position);
                    int len = ReadAligned(outputWindow, position, len0);
                    // A short read means the stream ended inside a stored block.
                    if (len != len0)
                    {
                        throw new System.FormatException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14));
                    }

                    storedBytesRemaining -= len;
                    writePosition += len;
                }
            }
            else if (!InflateBlock())
            {
                break;
            }

            // Feeds the newly written range to the checksum, in two parts when it wraps. For
            // example, from 65530 to 10 covers 5 bytes and then 10 bytes.
            if (start < writePosition)
            {
                int from = (int)(start % 65535L);
                int to = (int)(writePosition % 65535L);
                if (from < to)
                {
                    UpdateChecksum(outputWindow, from, to - from);
                }
                else
                {
                    UpdateChecksum(outputWindow, from, 65535 - from);
                    if (to > 0)
                    {
                        UpdateChecksum(outputWindow, 0, to);
                    }
                }
            }
        }

        // checksumVerified makes this trailer step run only once across calls. The trailer begins
        // at a byte boundary and is read high byte first. A trailer of all one bits is accepted in
        // place of a match.
        if (!canReadBlock && !checksumVerified && !rawDeflate)
        {
            AlignToByte();
            if (!isStoredBlock && !isCompressedBlock)
            {
                long stored = ReadUInt32BigEndian();
                if (stored != checksum && stored != 4294967295L)
                {
                    throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14));
                }
            }

            checksumVerified = true;
        }

        return value - count;
    }
}
