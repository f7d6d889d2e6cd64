/*
 * Inflates a zlib-wrapped or raw deflate stream from a seekable Stream into caller buffers. A
 * 32-bit LSB-first bit buffer feeds the header, Huffman table and block readers, and decoded bytes
 * land in a circular window indexed by absolute positions modulo 0xffff. Read alternates two
 * phases: it refills the window from a stored block or through InflateBlock, and it copies unread
 * window bytes out, updating a running checksum over each newly written span. Once block headers
 * run out, unless noWrap is set, it compares that checksum with the 4-byte big-endian trailer.
 */
using System;
using System.IO;

internal class DeflateCompressor {
    const int HeaderCompressionMethodMask = 0x0f00;
    const int HeaderWindowSizeMask = 0xf000;
    const int HeaderCheckMask = 0x1f;
    const int HeaderPresetDictionaryMask = 0x20;
    const int HeaderCompressionLevelMask = 0xc0;
    const int WindowSize = 0xffff;
    const int MaxMatchLength = 258;
    const int EndOfBlockCode = 256;
    const int FirstLengthCode = 257;
    const int LastLengthCode = 285;
    const int LengthCodeCount = 29;
    /// <summary>
    /// Indexed by symbol - 16: code 16 repeats the previous length 3 to 6 times with 2 extra bits,
    /// code 17 writes 3 to 10 zeros with 3 extra bits, and code 18 writes 11 to 138 zeros with 7
    /// extra bits.
    /// </summary>
    private static readonly int[] RepeatBase = new int[] {3, 3, 11};
    private static readonly int[] RepeatExtraBits = new int[] {2, 3, 7};
    /// <summary>
    /// Indexed by symbol - 257; the final length is the base plus LengthExtraBits extra bits, so
    /// symbol 265 gives 11 plus 1 bit, which is 11 or 12.
    /// </summary>
    private static readonly int[] LengthBase = new int[] {
        3,
        4,
        5,
        6,
        7,
        8,
        9,
        10,
        11,
        13,
        15,
        17,
        19,
        23,
        27,
        31,
        35,
        43,
        51,
        59,
        67,
        83,
        99,
        115,
        131,
        163,
        195,
        227,
        258
    };
    private static readonly int[] LengthExtraBits = new int[] {
        0,
        0,
        0,
        0,
        0,
        0,
        0,
        0,
        1,
        1,
        1,
        1,
        2,
        2,
        2,
        2,
        3,
        3,
        3,
        3,
        4,
        4,
        4,
        4,
        5,
        5,
        5,
        5,
        0
    };
    /// <summary>
    /// Indexed by the decoded distance symbol and extended by DistanceExtraBits extra bits, so
    /// symbol 6 gives 9 plus 2 bits, which is 9 to 12.
    /// </summary>
    private static readonly int[] DistanceBase = new int[] {
        1,
        2,
        3,
        4,
        5,
        7,
        9,
        13,
        17,
        25,
        33,
        49,
        65,
        97,
        129,
        193,
        257,
        385,
        513,
        769,
        1025,
        1537,
        2049,
        3073,
        4097,
        6145,
        8193,
        12289,
        16385,
        24577
    };
    private static readonly int[] DistanceExtraBits = new int[] {
        0,
        0,
        0,
        0,
        1,
        1,
        2,
        2,
        3,
        3,
        4,
        4,
        5,
        5,
        6,
        6,
        7,
        7,
        8,
        8,
        9,
        9,
        10,
        10,
        11,
        11,
        12,
        12,
        13,
        13
    };
    private Stream inputStream;
    /// <summary>
    /// Starts at 1 and is restored to 1 by ResetChecksum; Read folds every decoded byte into it and
    /// then compares it with the trailer.
    /// </summary>
    private long checksum = 1;
    private byte[] readBuffer = new byte[4];
    /// <summary>
    /// Bits are consumed from the low end, and new bytes are ORed in above the bitCount bits
    /// already held.
    /// </summary>
    private uint bitBuffer;
    private int bitCount;
    /// <summary>
    /// Circular output window; a byte at absolute position p lives at index p % 0xffff.
    /// </summary>
    private byte[] slidingWindow = new byte[0xffff];
    private bool noWrap;
    private int windowSize;
    /// <summary>
    /// readPosition and writePosition count bytes ever handed out and ever decoded; InflateBlock
    /// keeps their difference within the window size, so unread bytes are never overwritten.
    /// </summary>
    private long readPosition;
    private long writePosition;
    private bool isStoredBlock;
    private int storedBlockLength;
    private bool hasMoreBlocks = true;
    private bool canReadMore = true;
    private HuffmanTree literalTree;
    private HuffmanTree distanceTree;
    private bool checksumVerified;

    public DeflateCompressor(Stream input) : this(input, false) {
    }

    /// <summary>
    /// With noWrap set, the two-byte zlib header is not read and no trailer is checked at the end.
    /// The first block header is read here, so a stream that fails to parse throws from the
    /// constructor. Reading Length requires a seekable stream.
    /// </summary>
    public DeflateCompressor(Stream input, bool noWrap) {
        if (input == null) {
            throw new ArgumentNullException("input");
        }
        if (input.Length == 0) {
            throw new ArgumentException("Can not accept empty stream");
        }
        inputStream = input;
        this.noWrap = noWrap;
        if (!this.noWrap) {
            ReadZlibHeader();
        }
        ReadBlockHeader();
    }

    protected internal int AvailixneNex {
        get {
            return bitCount;
        }
    }

    protected internal long AvailableBytes {
        get {
            // Adds the buffered bit count to the remaining byte count before the shift by 3.
            return (inputStream.Length - inputStream.Position + (long) bitCount) >> 3;
        }
    }

    protected void ResetChecksum() {
        checksum = 1L;
    }

    protected void UpdateChecksum(byte[] buffer, int offset, int length) {
        Adler32.acfp(ref checksum, buffer, offset, length);
    }

    protected internal void AlignToByte() {
        // Drops the partial byte, for example bitCount 13 shifts out 5 bits and leaves 8 whole
        // buffered bits.
        bitBuffer >>= (bitCount & 7);
        bitCount &= (~7);
    }

    /// <summary>
    /// Requires a byte-aligned bit buffer. Whole bytes still held in bitBuffer are returned first,
    /// lowest byte first, and the rest comes straight from the stream, so the count may fall short
    /// at end of input.
    /// </summary>
    protected internal int ReadBytes(byte[] output, int offset, int length) {
        if (output == null) {
            throw new ArgumentNullException("output");
        }
        if (offset < 0) {
            throw new ArgumentOutOfRangeException("offset", "Can not be negative");
        }
        if (offset > output.Length - 1) {
            throw new ArgumentOutOfRangeException("offset", "Can custruct outstream only if there will be at least 1 byte free in buffer; Offset out of buffer bounds");
        }
        if (length < 0) {
            throw new ArgumentOutOfRangeException("length", "Can not be negative");
        }
        if (length > output.Length - offset) {
            throw new ArgumentOutOfRangeException("length", "Requested block does not fit buffer; Length out of buffer bounds");
        }
        if ((bitCount & 7) != 0) {
            throw new NotSupportedException();
        }
        if (length == 0) {
            return 0;
        }
        int read = 0;
        while (bitCount > 0 && length > 0) {
            output[offset++] = (byte) bitBuffer;
            bitCount -= 8;
            bitBuffer >>= 8;
            length--;
            read++;
        }
        if (length > 0) {
            read += inputStream.Read(output, offset, length);
        }
        return read;
    }

    protected void FillBitBuffer() {
        // Computes how many whole bytes fit without overflowing 32 bits: bitCount 0 reads 4 bytes,
        // and bitCount 13 reads 4 - 1 - 1 = 2 bytes, reaching 29 bits.
        int count = (4 - (bitCount >> 3)) - ((bitCount & 7) != 0 ? 1 : 0);
        if (count == 0) {
            return;
        }
        int bytesRead = inputStream.Read(readBuffer, 0, count);
        int i = 0;
        // Only the bytes actually read are merged, so near end of stream bitCount can stay below
        // what the caller wants.
        while (bytesRead > i) {
            bitBuffer |= (uint) readBuffer[i] << bitCount;
            bitCount += 8;
            i++;
        }
    }

    /// <summary>
    /// Returns the low count bits without consuming them, for example count 3 uses mask 0b111. It
    /// returns -1 when even a refill cannot supply count bits, which callers treat as end of input.
    /// </summary>
    protected internal int PeekBits(int count) {
        if (count < 0 || count > 32) {
            throw new ArgumentOutOfRangeException("requestedBitsCount", "Can not request that number of bits");
        }
        if (bitCount < count) {
            FillBitBuffer();
        }
        if (bitCount >= count) {
            uint mask = ~(uint.MaxValue << count);
            int result = (int) (bitBuffer & mask);
            return result;
        }
        return -1;
    }

    protected internal void SkipBits(int count) {
        if (count < 0) {
            throw new ArgumentOutOfRangeException("bitsToSkip", "(?) Unexpected, can not skip negative bits count");
        }
        if (count == 0) {
            return;
        }
        if (count < bitCount) {
            bitCount -= count;
            bitBuffer >>= count;
            return;
        }
        // The skip reaches past the buffer: buffered bits are discarded, whole bytes are skipped
        // by seeking, and a remaining 1 to 7 bits are dropped after a refill. For example, 20 bits
        // with 4 buffered seeks 2 bytes and leaves no remainder.
        count -= bitCount;
        bitCount = 0;
        bitBuffer = 0;
        if (count <= 0) {
            return;
        }
        inputStream.Position += count >> 3;
        count &= 0x0007;
        if (count <= 0) {
            return;
        }
        FillBitBuffer();
        bitCount -= count;
        bitBuffer >>= count;
    }

    /// <summary>
    /// Same -1 contract as PeekBits; bits are consumed only on success.
    /// </summary>
    protected internal int ReadBits(int count) {
        int result = PeekBits(count);
        if (result == -1) {
            return -1;
        }
        bitCount -= count;
        bitBuffer >>= count;
        return result;
    }

    protected internal int ReadUInt16BigEndian() {
        int result = ReadBits(8) << 8;
        result |= ReadBits(8);
        return result;
    }

    protected internal int ReadUInt16LittleEndian() {
        int result = ReadBits(8);
        result |= ReadBits(8) << 8;
        return result;
    }

    protected internal long ReadUInt32BigEndian() {
        long result = (uint) (ReadBits(8) << 24);
        result |= (uint) (ReadBits(8) << 16);
        result |= (uint) (ReadBits(8) << 8);
        result |= (uint) ReadBits(8);
        return result;
    }

    protected void ReadZlibHeader() {
        // zlib header: the method nibble must be 8 and the whole 16-bit value must be divisible by
        // 31.
        int header = ReadUInt16BigEndian();
        if (header == -1) {
            throw new Exception();
        }
        if ((header % 31) != 0) {
            throw new FormatException("Header reading is invalid");
        }
        if ((header & 0x0f00) >> 8 != 8) {
            throw new FormatException("Archive is invalid or not Huffman encoded");
        }
        // Window exponent is the top nibble plus 8, so nibble 7 gives 32768. Nibble 8 gives 65536,
        // which the next check rejects.
        windowSize = (int) Math.Pow(2, ((header & 0xf000) >> 12) + 8);
        if (windowSize > 0xffff) {
            throw new FormatException("LZ77 window size field is invalid or too large (not supported by deflater)");
        }
        // Bit 0x20 marks a preset dictionary, which is rejected.
        if ((header & 0x0020) >> 5 == 1) {
            throw new NotImplementedException("Built in dictionaries are not supported");
        }
    }

    /// <summary>
    /// Builds a binary string with the first bit taken, the lowest, at the right, so value 5 with
    /// count 4 yields "0101".
    /// </summary>
    protected string FormatBits(int value, int count) {
        string result = "";
        int i = 0;
        while (i < count) {
            if ((i & 0x0007) == 0) {
                result = "" + result;
            }
            int bit = value & 0x00000001;
            result = bit + result;
            value >>= 1;
            i++;
        }
        return result;
    }

    protected void ReadDynamicTables(out HuffmanTree literals, out HuffmanTree distances) {
        byte[] lengths;
        int totalCount, literalCount, distanceCount, codeLengthCount;
        byte[] codeLengths;
        byte lastLength = 0;
        int index;
        // The counts are stored minus their minimums: literal/length codes 257 plus 5 bits,
        // distance codes 1 plus 5 bits, and code-length codes 4 plus 4 bits.
        literalCount = ReadBits(5);
        distanceCount = ReadBits(5);
        codeLengthCount = ReadBits(4);
        if (literalCount < 0 || distanceCount < 0 || codeLengthCount < 0) {
            throw new FormatException();
        }
        literalCount += 257;
        distanceCount++;
        codeLengthCount += 4;
        totalCount = literalCount + distanceCount;
        lengths = new byte[totalCount];
        codeLengths = new byte[19];
        index = 0;
        while (index < codeLengthCount) {
            int length = ReadBits(3);
            if (length < 0) {
                throw new FormatException();
            }
            // Each 3-bit code-length length is stored at the slot given by BitReverser.afgg for
            // its read order, not at its read position.
            codeLengths[BitReverser.afgg[index++]] = (byte) length;
        }
        HuffmanTree codeLengthTree = new HuffmanTree(codeLengths);
        index = 0;
        // Decodes the literal and distance code lengths as one sequence, so a repeat run may cross
        // from the literal part into the distance part before the split below.
        while (index < totalCount) {
            int symbol = codeLengthTree.Decode(this);
            // Symbols 0 to 15 are literal lengths and also become the value a later code 16
            // repeats.
            if ((symbol & ~15) == 0) {
                lengths[index++] = lastLength = (byte) symbol;
            } else {
                if (symbol < 0) {
                    throw new FormatException();
                }
                if (symbol < 17) {
                    // Code 16 needs a previous length, so it cannot be the first symbol.
                    if (index == 0) {
                        throw new FormatException();
                    }
                } else {
                    // Codes 17 and 18 emit zeros and also leave 0 as the value a following code 16
                    // would repeat.
                    lastLength = 0;
                }
                int repeatIndex = symbol - 16;
                int extraBits = RepeatExtraBits[repeatIndex];
                int repeatCount = ReadBits(extraBits);
                if (repeatCount < 0) {
                    throw new FormatException();
                }
                // For example, symbol 18 with extra bits 5 gives 11 + 5 = 16 zeros; runs that
                // would overshoot totalCount are rejected.
                repeatCount += RepeatBase[repeatIndex];
                if (index + repeatCount > totalCount) {
                    throw new FormatException();
                }
                while (repeatCount-- > 0) {
                    lengths[index++] = lastLength;
                }
            }
        }
        byte[] part = new byte[literalCount];
        System.Array.Copy(lengths, 0, part, 0, literalCount);
        literals = new HuffmanTree(part);
        part = new byte[distanceCount];
        System.Array.Copy(lengths, literalCount, part, 0, distanceCount);
        distances = new HuffmanTree(part);
    }

    /// <summary>
    /// Reads the final-block bit and the 2-bit block type and sets up either a stored-byte count or
    /// the two Huffman trees. It returns false when no block follows the last one or when the input
    /// has no bits left.
    /// </summary>
    protected bool ReadBlockHeader() {
        if (!hasMoreBlocks) {
            return false;
        }
        int isLast = ReadBits(1);
        if (isLast == -1) {
            return false;
        }
        int blockType = ReadBits(2);
        if (blockType == -1) {
            return false;
        }
        hasMoreBlocks = isLast == 0;
        switch (blockType) {
            case 0:
                isStoredBlock = true;
                // Stored blocks start on a byte boundary, followed by a little-endian length and
                // its one's complement, for example 0x0010 and 0xffef.
                AlignToByte();
                int length = ReadUInt16LittleEndian();
                int complement = ReadUInt16LittleEndian();
                if (length != (complement ^ 0xffff)) {
                    throw new FormatException();
                }
                if (length > 0xffff) {
                    throw new FormatException();
                }
                storedBlockLength = length;
                literalTree = null;
                distanceTree = null;
                break;
            case 1:
                isStoredBlock = false;
                storedBlockLength = -1;
                literalTree = HuffmanTree.FixedLiterals;
                distanceTree = HuffmanTree.FixedDistances;
                break;
            case 2:
                isStoredBlock = false;
                storedBlockLength = -1;
                ReadDynamicTables(out literalTree, out distanceTree);
                break;
            default:
                throw new FormatException();
        }
        return true;
    }

    /// <summary>
    /// Decodes literal/length symbols into the window until it ends the current block or until
    /// fewer than 258 free slots remain, so a maximum-length match always fits. It returns true if
    /// it produced bytes or if another block follows.
    /// </summary>
    private bool InflateBlock() {
        int symbol = 0;
        int length = 0;
        int extraBits = 0;
        // Free slots are the window bytes not holding unread data.
        int free = 0xffff - (int) (writePosition - readPosition);
        bool produced = false;
        while (free >= 258) {
            // Symbols 0 to 255 are literal bytes.
            while (((symbol = literalTree.Decode(this)) & ~0xff) == 0) {
                slidingWindow[writePosition++ % 0xffff] = (byte) symbol;
                produced = true;
                if (--free < 258) {
                    return true;
                }
            }
            // Symbol 256 ends the block, and the next header is read at once so the following call
            // decodes under the new block type.
            if (symbol < 257) {
                if (symbol < 256) {
                    throw new FormatException();
                }
                bool result = produced;
                bool more;
                canReadMore = more = ReadBlockHeader();
                return result | more;
            }
            if (symbol > LastLengthCode) {
                throw new FormatException();
            }
            length = LengthBase[symbol - 257];
            extraBits = LengthExtraBits[symbol - 257];
            if (extraBits > 0) {
                int extra = ReadBits(extraBits);
                if (extra < 0) {
                    throw new FormatException();
                }
                length += extra;
            }
            symbol = distanceTree.Decode(this);
            if (symbol < 0) {
                throw new FormatException();
            }
            if (symbol >= DistanceBase.Length) {
                throw new FormatException();
            }
            int distance = DistanceBase[symbol];
            extraBits = DistanceExtraBits[symbol];
            if (extraBits > 0) {
                int extra = ReadBits(extraBits);
                if (extra < 0) {
                    throw new FormatException();
                }
                distance += extra;
            }
            // The copy may not reach before the first decoded byte.
            if (distance > writePosition) {
                throw new FormatException();
            }
            // Copying byte by byte lets overlapping matches repeat data: distance 1 with length 5
            // writes the previous byte five times.
            for (int i = 0; i < length; i++) {
                slidingWindow[writePosition % 0xffff] = slidingWindow[(writePosition - distance) % 0xffff];
                writePosition++;
                free--;
            }
            produced = true;
        }
        return produced;
    }

    /// <summary>
    /// Returns how many bytes were copied, which is fewer than count only when the input ends; 0
    /// means the stream is exhausted.
    /// </summary>
    public int Read(byte[] buffer, int offset, int count) {
        if (buffer == null) {
            throw new ArgumentNullException("buffer");
        }
        if (offset < 0) {
            throw new ArgumentOutOfRangeException("offset", "Can not be negative");
        }
        if (offset > buffer.Length - 1) {
            throw new ArgumentOutOfRangeException("offset", "Can not be larger than buffer size");
        }
        if (count < 0) {
            throw new ArgumentOutOfRangeException("count", "Can not be negative");
        }
        if (count > buffer.Length - offset) {
            throw new ArgumentOutOfRangeException("count", "Requested count is too large: can not save to buffer passed");
        }
        int requested = count;
        while (count > 0) {
            // With nothing unread, the window is refilled before anything is copied.
            if (readPosition >= writePosition) {
                if (!canReadMore) {
                    break;
                }
                long previousPosition = writePosition;
                if (isStoredBlock) {
                    if (storedBlockLength != 0) {
                        int start = (int) (writePosition % 0xffff);
                        // A stored chunk stops at the end of the window array, and a wrap
                        // continues on the next pass.
                        int toRead = System.Math.Min(storedBlockLength, 0xffff - start);
                        int bytesRead = ReadBytes(slidingWindow, start, toRead);
                        if (toRead != bytesRead) {
                            throw new FormatException();
                        }
                        storedBlockLength -= bytesRead;
                        writePosition += bytesRead;
                    } else {
                        // A finished stored block moves on to the next block header.
                        canReadMore = ReadBlockHeader();
                        if (!canReadMore) {
                            break;
                        }
                    }
                } else {
                    if (!InflateBlock()) {
                        break;
                    }
                }
                // Checksums the newly written span in window order. For example, a write from
                // 65530 to 65540 covers indexes 65530 to 65534 and then 0 to 4.
                if (previousPosition < writePosition) {
                    int from = (int) (previousPosition % 0xffff);
                    int to = (int) (writePosition % 0xffff);
                    if (from < to) {
                        UpdateChecksum(slidingWindow, from, to - from);
                    } else {
                        UpdateChecksum(slidingWindow, from, 0xffff - from);
                        if (to > 0) {
                            UpdateChecksum(slidingWindow, 0, to);
                        }
                    }
                }
                continue;
            }
            {
                int start = (int) (readPosition % 0xffff);
                // The copy stops at the end of the window array, at the unread data, or at the
                // request size, whichever comes first.
                int length = System.Math.Min(0xffff - start, (int) (writePosition - readPosition));
                length = System.Math.Min(length, count);
                System.Array.Copy(slidingWindow, start, buffer, offset, length);
                readPosition += length;
                offset += length;
                count -= length;
            }
        }
        // Runs once after the last block, reading the trailer from the next byte boundary. A
        // mismatch throws.
        if (!canReadMore && !checksumVerified && !noWrap) {
            AlignToByte();
            long storedChecksum = ReadUInt32BigEndian();
            if (storedChecksum != checksum) {
                throw new Exception();
            }
            checksumVerified = true;
        }
        return requested - count;
    }
}
