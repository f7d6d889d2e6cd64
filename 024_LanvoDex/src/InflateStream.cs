/*
 * Decompresses a Deflate stream, optionally preceded by a zlib header, by pulling bits
 * least-significant first from the underlying stream into a 32-bit buffer and writing decoded
 * bytes into a 65535-byte circular window. The constructor checks the header (unless rawDeflate is
 * set) and reads the first block header. ReadDecompressed then alternates between handing pending
 * window bytes to the caller and refilling the window, either by copying stored-block bytes or
 * through DecodeCompressedData, which walks literal, length and distance symbols. readPosition and
 * writePosition only grow, their difference is the undelivered byte count, and each newly written
 * span is fed into a running checksum that is compared with a trailing big-endian 32-bit value
 * when the stream ends.
 */
using System;
using System.IO;

internal class InflateStream
{
    /// <summary>
    /// Applied to the big-endian 16-bit header, this selects the low nibble of the first byte,
    /// which must equal 2048 (method 8).
    /// </summary>
    private const int CompressionMethodMask = 3840;
    
    /// <summary>
    /// Selects the high nibble of the first byte; (value &gt;&gt; 12) + 8 is the log2 window size,
    /// e.g. 7 gives 2^15 = 32768.
    /// </summary>
    private const int CompressionInfoMask = 61440;
    
    /// <summary>
    /// Equals 31: the two header bytes read as one 16-bit number must be divisible by it.
    /// </summary>
    private const int HeaderCheckModulus = 0b11111;
    
    /// <summary>
    /// Bit 5 of the second header byte; when set, a preset dictionary would be needed and the
    /// constructor throws.
    /// </summary>
    private const int PresetDictionaryFlag = 32;
    
    private const int CompressionLevelMask = 192;
    
    /// <summary>
    /// A trailing checksum equal to this value is accepted whatever was computed.
    /// </summary>
    private const long MissingChecksum = 4294967295L;
    
    /// <summary>
    /// Length of the circular window; positions are reduced with % rather than a bit mask because
    /// it is not a power of two.
    /// </summary>
    private const int WindowLength = 65535;
    
    /// <summary>
    /// DecodeCompressedData stops while less than this much room is left, so one longest match
    /// cannot overwrite bytes not yet delivered.
    /// </summary>
    private const int MaxMatchLength = 258;
    
    private const int EndOfBlockSymbol = 256;
    
    private const int FirstLengthSymbol = 257;
    
    private const int LastLengthSymbol = 285;
    
    /// <summary>
    /// Indexed by code-length symbol minus 16: 16 repeats the previous length 3–6 times, 17 repeats
    /// zero 3–10 times, 18 repeats zero 11–138 times.
    /// </summary>
    private static readonly int[] RepeatBase = { 3, 3, 11 };
    
    private static readonly int[] RepeatExtraBits = { 2, 3, 7 };

    /// <summary>
    /// Indexed by length symbol minus 257; e.g. symbol 269 gives index 12, base 23 plus 2 extra
    /// bits, so lengths 23–26.
    /// </summary>
    private static readonly int[] LengthBase = {
        3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51,
        59, 67, 83, 99, 115, 131, 163, 195, 227, 258
    };

    private static readonly int[] LengthExtraBits = {
        0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4,
        5, 5, 5, 5, 0
    };

    /// <summary>
    /// Indexed by distance symbol; e.g. symbol 10 gives base 33 plus 4 extra bits, so distances
    /// 33–48.
    /// </summary>
    private static readonly int[] DistanceBase = {
        1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385,
        513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
    };

    private static readonly int[] DistanceExtraBits = {
        0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10,
        11, 11, 12, 12, 13, 13
    };
    
    private const int LengthSymbolCount = 29;
    
    private System.IO.Stream input;

    /// <summary>
    /// Starts at 1, the same value ResetChecksum restores.
    /// </summary>
    private long checksum = 1L;

    /// <summary>
    /// Bits are consumed from the low end; only the low bitCount bits are valid.
    /// </summary>
    private uint bitBuffer;
    
    private int bitCount;
    
    /// <summary>
    /// Scratch space for FillBitBuffer, which never asks for more than 4 bytes.
    /// </summary>
    private byte[] readBuffer = new byte[4];

    private byte[] window = new byte[65535];
    
    private bool rawDeflate;

    private int windowSize;
    
    /// <summary>
    /// Total bytes handed to callers; writePosition minus this is what is still waiting in the
    /// window.
    /// </summary>
    private long readPosition;
    
    private long writePosition;

    private bool isStoredBlock;

    private bool isCompressedBlock;

    /// <summary>
    /// Bytes left to copy from the current stored block; -1 while a Huffman-coded block is active.
    /// </summary>
    private int storedRemaining;

    private HuffmanTree literalTree;

    private HuffmanTree distanceTree;

    private bool finished;

    /// <summary>
    /// Cleared once a block header with the final bit set has been read.
    /// </summary>
    private bool moreBlocks = true;

    /// <summary>
    /// Becomes false when ReadBlock reports that no further block could be read.
    /// </summary>
    private bool hasData = true;
    
    public InflateStream(System.IO.Stream stream)
        : this(stream, false)
    {
    }

    public InflateStream(System.IO.Stream stream, bool rawDeflate)
    {
        if (stream == null)
        {
            throw new System.ArgumentNullException(nameof(stream));
        }

        // Reading Length needs a seekable stream; an empty one is rejected.
        if (stream.Length == 0L)
        {
            throw new System.ArgumentException(nameof(stream));
        }

        input = stream;
        this.rawDeflate = rawDeflate;
        if (!this.rawDeflate)
        {
            ReadZlibHeader();
        }

        // Loads the first block header so the first ReadDecompressed call can decode straight
        // away.
        ReadBlock();
    }
    
    protected internal int AvailixneNex()
    {
        return bitCount;
    }

    protected internal long RemainingInputBytes()
    {
        return input.Length - input.Position + bitCount >> 3;
    }

    protected void ResetChecksum()
    {
        checksum = 1L;
    }

    protected void UpdateChecksum(byte[] buffer, int offset, int count)
    {
        Adler32.ᜀ(ref checksum, buffer, offset, count);
    }

    protected internal void AlignToByte()
    {
        // Drops the bits of a partly used byte so the buffer begins on a byte boundary; e.g.
        // bitCount 13 shifts out 5 and leaves 8.
        bitBuffer >>= bitCount & 7;
        bitCount &= -8;
    }

    protected internal int ReadAlignedBytes(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new System.ArgumentNullException(nameof(buffer));
        }

        if (offset < 0 || offset > buffer.Length - 1)
        {
            throw new System.ArgumentOutOfRangeException(nameof(offset), nameof(offset));
        }

        if (count < 0 || count > buffer.Length - offset)
        {
            throw new System.ArgumentOutOfRangeException(nameof(count), nameof(count));
        }

        // Callers must be byte-aligned, normally via AlignToByte, before reading raw bytes.
        if ((bitCount & 7) != 0)
        {
            throw new System.NotSupportedException(nameof(bitCount));
        }

        if (count == 0)
        {
            return 0;
        }

        int num = 0;
        // Whole bytes still in the bit buffer come before the stream's current position, so they
        // are handed out first, low byte first.
        while (bitCount > 0 && count > 0)
        {
            buffer[offset++] = (byte)bitBuffer;
            bitCount -= 8;
            bitBuffer >>= 8;
            count--;
            num++;
        }

        if (count > 0)
        {
            // The rest comes straight from the stream and may fall short at end of input.
            num += input.Read(buffer, offset, count);
        }

        return num;
    }

    protected void FillBitBuffer()
    {
        // Requests as many whole bytes as fit into 32 bits; a partial byte costs one slot, e.g.
        // bitCount 13 asks for 2 bytes, reaching 29 bits, since 3 would need 37.
        int num = 4 - (bitCount >> 3);
        if ((bitCount & 7) != 0)
        {
            num--;
        }

        if (num != 0)
        {
            byte[] array = readBuffer;
            int num2 = input.Read(array, 0, num);
            int num3 = 0;
            while (num3 < num2)
            {
                // Each new byte sits above the bits already held, keeping stream order when
                // consuming from the low end.
                bitBuffer |= (uint)array[num3++] << bitCount;
                bitCount += 8;
            }
        }
    }

    protected internal int PeekBits(int count)
    {
        if (count < 0 || count > 32)
        {
            throw new System.ArgumentOutOfRangeException(nameof(count), nameof(count));
        }

        // One refill attempt; if the input ran out and too few bits remain, -1 is returned and
        // nothing is consumed.
        if (bitCount < count)
        {
            FillBitBuffer();
        }

        if (bitCount < count)
        {
            return -1;
        }

        // Mask of the low count bits; e.g. count 3 gives 0b111.
        uint num = ~(uint.MaxValue << count);
        int result = (int)(bitBuffer & num);
        return result;
    }

    protected internal void DiscardBits(int count)
    {
        if (count < 0)
        {
            throw new System.ArgumentOutOfRangeException(nameof(count), nameof(count));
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

        // The request goes past the buffer: empty it, skip whole bytes by moving the stream
        // Position, then refill and drop the remaining bits; e.g. count 20 with 4 buffered skips 2
        // bytes and 0 bits.
        count -= bitCount;
        bitCount = 0;
        bitBuffer = 0u;
        if (count <= 0)
        {
            return;
        }

        input.Position += count >> 3;
        count &= 7;
        if (count <= 0)
        {
            return;
        }

        FillBitBuffer();
        bitCount -= count;
        bitBuffer >>= count;
    }

    protected internal int ReadBits(int count)
    {
        // -1 signals missing input; callers check for it rather than this method throwing.
        int num = PeekBits(count);
        if (num == -1)
        {
            return -1;
        }

        bitCount -= count;
        bitBuffer >>= count;
        return num;
    }

    protected internal int ReadBigEndianUInt16()
    {
        // Most significant byte first, as the zlib header and trailer use.
        int num = ReadBits(8) << 8;
        num |= ReadBits(8);
        return num;
    }

    protected internal int ReadLittleEndianUInt16()
    {
        // Least significant byte first, as the stored-block LEN and NLEN fields use.
        int num = ReadBits(8);
        num |= ReadBits(8) << 8;
        return num;
    }

    protected internal long ReadBigEndianUInt32()
    {
        // Each shifted byte is cast to uint before widening so a top byte of 0x80 or more does not
        // sign-extend into the long.
        long num = (uint)(ReadBits(8) << 24);
        num |= (uint)(ReadBits(8) << 16);
        num |= (uint)(ReadBits(8) << 8);
        return num | (uint)ReadBits(8);
    }
    
    protected void ReadZlibHeader()
    {
        // CMF and FLG read together as one big-endian value.
        int num = ReadBigEndianUInt16();
        if (num == -1)
        {
            throw new System.Exception("The Deflate stream must contains zlib header!");
        }

        if (num % HeaderCheckModulus != 0)
        {
            throw new System.FormatException("(((CMF*256) + FLG) mod 31) must be zero!");
        }

        if ((num & CompressionMethodMask) != 2048)
        {
            throw new System.FormatException("The background compression method identified by Deflate not equal 8!");
        }

        windowSize = (int)System.Math.Pow(2.0, (double)(((num & CompressionInfoMask) >> 12) + 8));
        // CINFO values up to 7 pass (32768); 8 would give 65536 and is rejected.
        if (windowSize > 65535)
        {
            throw new System.FormatException("32K windows size (i.e. 15 window bits) is exceeded!");
        }

        if ((num & PresetDictionaryFlag) >> 5 == 1)
        {
            throw new System.NotImplementedException("The FDICT flag is set!");
        }
    }

    /// <summary>
    /// Builds the low count bits of value, most significant first, putting a space before each
    /// group of 8 counted from the low end; e.g. (5, 4) gives "0101 ".
    /// </summary>
    protected string ToBinaryString(int value, int count)
    {
        string text = "";
        int num = 0;
        while (num < count)
        {
            if ((num & 7) == 0)
            {
                text = " " + text;
            }

            int num2 = value & 1;
            text = num2.ToString() + text;
            value >>= 1;
            num++;
        }

        return text;
    }

    protected void ReadDynamicTrees(out HuffmanTree literals, out HuffmanTree distances)
    {
        // HLIT, HDIST and HCLEN fields, in stream order.
        int num = ReadBits(5);
        int num2 = ReadBits(5);
        int num3 = ReadBits(4);
        if (num < 0 || num2 < 0 || num3 < 0)
        {
            throw new System.FormatException();
        }

        // Gives 257–288 literal/length and 1–32 distance lengths, held in one array because a
        // repeat run may cross from one part into the other.
        num += 257;
        num2++;
        byte[] array = new byte[num + num2];
        byte[] array2 = new byte[19];
        // HCLEN + 4 three-bit lengths are read, each stored at the index DeflateTables.ᜁ gives for
        // its position; entries not read stay zero.
        num3 += 4;
        int num4 = 0;
        while (num4 < num3)
        {
            int num5 = ReadBits(3);
            if (num5 < 0)
            {
                throw new System.FormatException();
            }

            array2[DeflateTables.ᜁ[num4++]] = (byte)num5;
        }

        int num6 = 0;
        byte b = 0;
        HuffmanTree codeLengthTree = new HuffmanTree(array2);
        while (num6 < array.Length)
        {
            int num5 = codeLengthTree.ᜀ(this);
            // Symbols 0–15 are code lengths themselves and become the value symbol 16 repeats.
            if ((num5 & -16) == 0)
            {
                array[num6++] = (byte)num5;
                b = (byte)num5;
                continue;
            }

            if (num5 < 0)
            {
                throw new System.FormatException();
            }

            // Symbol 16 repeats the previous length, so it cannot be the first entry; 17 and 18
            // repeat zeros and reset the previous value.
            if (num5 < 17)
            {
                if (num6 == 0)
                {
                    throw new System.FormatException();
                }
            }
            else
            {
                b = 0;
            }

            int num8 = num5 - 16;
            int num11 = ReadBits(RepeatExtraBits[num8]);
            if (num11 < 0)
            {
                throw new System.FormatException();
            }

            num11 += RepeatBase[num8];
            // A run may not extend past the combined length table.
            if (num6 + num11 > array.Length)
            {
                throw new System.FormatException();
            }

            while (num11-- > 0)
            {
                array[num6++] = b;
            }
        }

        // Splits the combined lengths back into the literal/length and distance trees.
        byte[] array3 = new byte[num];
        System.Array.Copy(array, 0, array3, 0, num);
        literals = new HuffmanTree(array3);
        array3 = new byte[num2];
        System.Array.Copy(array, num, array3, 0, num2);
        distances = new HuffmanTree(array3);
    }
    
    protected bool ReadBlock()
    {
        if (!moreBlocks)
        {
            return false;
        }

        // BFINAL comes first, then the two-bit BTYPE; missing input makes ReadBlock report no
        // block.
        int num = ReadBits(1);
        if (num == -1)
        {
            return false;
        }

        int num2 = ReadBits(2);
        if (num2 == -1)
        {
            return false;
        }

        moreBlocks = num == 0;
        switch (num2)
        {
            case 0:
            {
                isStoredBlock = true;
                // Stored blocks start on a byte boundary, followed by little-endian LEN and NLEN.
                AlignToByte();
                int num4 = ReadLittleEndianUInt16();
                int num5 = ReadLittleEndianUInt16();
                if (num4 == (num5 ^ 0xFFFF) && num4 > 65535)
                {
                    throw new System.FormatException();
                }

                storedRemaining = num4;
                literalTree = null;
                distanceTree = null;
                break;
            }
            case 1:
                isStoredBlock = false;
                isCompressedBlock = true;
                storedRemaining = -1;
                // Type 1 takes both trees from HuffmanTree.ᜁ and HuffmanTree.ᜀ instead of reading
                // them from the stream.
                literalTree = HuffmanTree.ᜁ();
                distanceTree = HuffmanTree.ᜀ();
                break;
            case 2:
                isStoredBlock = false;
                isCompressedBlock = true;
                storedRemaining = -1;
                ReadDynamicTrees(out literalTree, out distanceTree);
                break;
            // BTYPE 3 is not a valid block type.
            default:
                throw new System.FormatException();
        }

        return true;
    }

    private bool DecodeCompressedData()
    {
        // Free room in the window, i.e. its length minus the bytes not yet delivered.
        int space = WindowLength - (int)(writePosition - readPosition);
        bool result = false;
        while (space >= MaxMatchLength)
        {
            int num = literalTree.ᜀ(this);
            // Symbols 0–255 are literal bytes written directly into the window.
            if ((num & -256) == 0)
            {
                window[writePosition++ % 65535L] = (byte)num;
                result = true;
                space--;
                continue;
            }

            if (num == -1)
            {
                return false;
            }

            // Symbol 256 ends the block; the next header is read at once, and the result reports
            // whether bytes were produced or another block follows.
            if (num < FirstLengthSymbol)
            {
                if (num < EndOfBlockSymbol)
                {
                    throw new System.FormatException();
                }

                bool produced = result;
                hasData = ReadBlock();
                return produced | hasData;
            }

            if (num > LastLengthSymbol)
            {
                throw new System.FormatException();
            }

            int length = LengthBase[num - FirstLengthSymbol];
            int extraBits = LengthExtraBits[num - FirstLengthSymbol];
            if (extraBits > 0)
            {
                int extra = ReadBits(extraBits);
                if (extra < 0)
                {
                    throw new System.FormatException();
                }

                length += extra;
            }

            int distanceSymbol = distanceTree.ᜀ(this);
            if (distanceSymbol < 0 || distanceSymbol >= DistanceBase.Length)
            {
                throw new System.FormatException();
            }

            int distance = DistanceBase[distanceSymbol];
            extraBits = DistanceExtraBits[distanceSymbol];
            if (extraBits > 0)
            {
                int extra = ReadBits(extraBits);
                if (extra < 0)
                {
                    throw new System.FormatException();
                }

                distance += extra;
            }

            // A match may not reach before the first byte ever decoded.
            if (distance > writePosition)
            {
                throw new System.FormatException();
            }

            // Copies one byte at a time so overlapping matches work; distance 1 with length 5
            // repeats the last byte five times.
            for (int i = 0; i < length; i++)
            {
                window[writePosition % 65535L] = window[(writePosition - distance) % 65535L];
                writePosition++;
                space--;
            }

            result = true;
        }

        return result;
    }
    
    /// <summary>
    /// Fills up to count bytes and returns how many were copied, which is fewer only once decoding
    /// stops.
    /// </summary>
    public int ReadDecompressed(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new System.ArgumentNullException(nameof(buffer));
        }

        if (offset < 0 || offset > buffer.Length - 1)
        {
            throw new System.ArgumentOutOfRangeException(nameof(offset), nameof(offset));
        }

        if (count < 0 || count > buffer.Length - offset)
        {
            throw new System.ArgumentOutOfRangeException(nameof(count), nameof(count));
        }

        int num = count;
        while (count > 0)
        {
            if (readPosition < writePosition)
            {
                // Copies as far as the window end; a wrapped pending span is finished on the next
                // pass of the loop.
                int num2 = (int)(readPosition % 65535L);
                int num3 = Math.Min(65535 - num2, (int)(writePosition - readPosition));
                num3 = Math.Min(num3, count);
                System.Array.Copy(window, num2, buffer, offset, num3);
                readPosition += num3;
                offset += num3;
                count -= num3;
                continue;
            }

            if (!hasData)
            {
                break;
            }

            // Marks where this pass starts writing so only the new bytes go into the checksum.
            long start = writePosition;
            if (isStoredBlock)
            {
                if (storedRemaining != 0)
                {
                    int num4 = (int)(writePosition % 65535L);
                    int num5 = Math.Min(storedRemaining, 65535 - num4);
                    // Stored bytes are read straight into the window, stopping at its end so a
                    // wrap takes another pass; a short read means the input is truncated.
                    int num6 = ReadAlignedBytes(window, num4, num5);
                    if (num5 != num6)
                    {
                        throw new System.FormatException();
                    }

                    storedRemaining -= num6;
                    writePosition += num6;
                }
                else
                {
                    hasData = ReadBlock();
                    if (!hasData)
                    {
                        break;
                    }
                }
            }
            else if (!DecodeCompressedData())
            {
                break;
            }

            // Checksums just the span written this pass, in two pieces when it wraps; e.g. start
            // 65530 and writePosition 65540 give 5 bytes at the end and 5 at the start.
            if (start < writePosition)
            {
                int from = (int)(start % 65535L);
                int to = (int)(writePosition % 65535L);
                if (from < to)
                {
                    UpdateChecksum(window, from, to - from);
                }
                else
                {
                    UpdateChecksum(window, from, 65535 - from);
                    if (to > 0)
                    {
                        UpdateChecksum(window, 0, to);
                    }
                }
            }
        }

        // Raw Deflate has no trailer, and finished prevents the trailer from being read twice.
        if (hasData || finished || rawDeflate)
        {
            return num - count;
        }

        AlignToByte();
        if (!isStoredBlock && !isCompressedBlock)
        {
            long storedChecksum = ReadBigEndianUInt32();
            // A mismatch throws unless the stored value is MissingChecksum.
            if (storedChecksum != checksum && storedChecksum != MissingChecksum)
            {
                throw new System.Exception();
            }
        }

        finished = true;
        return num - count;
    }
}
