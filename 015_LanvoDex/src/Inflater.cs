/// <summary>
/// Decompresses a zlib-wrapped or raw deflate stream into a 65535-byte circular window, from which
/// Read copies bytes out to the caller. The constructor checks the zlib header unless noWrap is
/// set, then reads the first block header. Each Read drains unread window bytes first. When the
/// window is empty, it either copies a stored block straight from the stream or calls InflateBlock,
/// which calls ReadBlockHeader at each block end. Bits are consumed least-significant first through
/// bitBuffer and bitCount, and every bit reader returns -1 once the stream runs dry. readPosition
/// and dataLength are absolute byte counts whose remainder modulo 65535 indexes the window, and
/// newly produced bytes feed the running checksum kept by Adler322.Update.
/// </summary>
internal class Inflater {
    /// <summary>
    /// Selects bits 8 to 11 of the big-endian header word, the low nibble of its first byte;
    /// ReadZlibHeader requires the value 2048 there, that is, method 8.
    /// </summary>
    private const int CompressionMethodMask = 3840;
    /// <summary>
    /// Selects the top nibble of the header word, which gives the window size exponent.
    /// </summary>
    private const int CompressionInfoMask = 61440;
    private const int HeaderCheckDivisor = 31;
    private const int PresetDictionaryFlag = 32;
    private const int CompressionLevelMask = 192;
    /// <summary>
    /// Equal to uint.MaxValue; Read accepts this trailer value in place of the computed checksum.
    /// </summary>
    private const long EndOfStreamChecksum = 4294967295L;
    private const int WindowSize = 65535;
    /// <summary>
    /// InflateBlock stops once free window space drops below this, so the longest possible match
    /// always fits without overwriting unread bytes.
    /// </summary>
    private const int MaxMatchLength = 258;
    private const int EndOfBlock = 256;
    private const int FirstLengthCode = 257;
    private const int MaxLengthCode = 285;
    private const int LengthCodeCount = 29;
    /// <summary>
    /// Repeat tables are indexed by code-length symbol minus 16, length tables by length code minus
    /// 257, and distance tables by distance code.
    /// </summary>
    private static readonly int[] RepeatBase;
    private static readonly int[] RepeatBits;
    private static readonly int[] LengthBase;
    private static readonly int[] LengthExtraBits;
    private static readonly int[] DistanceBase;
    private static readonly int[] DistanceExtraBits;
    private System.IO.Stream stream;
    private long checksum = 1L;
    /// <summary>
    /// Holds pending input bits with the next bit to consume in bit 0; bitCount says how many of
    /// its 32 bits are valid.
    /// </summary>
    private uint bitBuffer;
    private int bitCount;
    /// <summary>
    /// Four bytes are enough because FillBitBuffer never reads more than four at once.
    /// </summary>
    private byte[] tempBuffer = new byte[4];
    private bool noWrap;
    private int headerWindowSize;
    /// <summary>
    /// readPosition counts bytes already handed to callers and dataLength counts bytes produced;
    /// their difference is the unread part of the window and stays at most 65535.
    /// </summary>
    private long readPosition;
    private long dataLength;
    private bool isStoredBlock;
    private bool hasDynamicBlocks;
    /// <summary>
    /// Bytes still to copy from the current stored block, or -1 while a compressed block is active.
    /// </summary>
    private int storedBlockLength;
    private byte[] window = new byte[65535];
    /// <summary>
    /// moreBlocks turns false after the final-block bit is read, and hasBlock turns false when no
    /// further block header can be obtained, which ends Read's loop.
    /// </summary>
    private bool moreBlocks = true;
    private bool hasBlock = true;
    private HuffmanTree literalTree;
    private HuffmanTree distanceTree;
    private bool checksumChecked;
    public Inflater(System.IO.Stream stream) : this(stream, false) {
    }
    /// <summary>
    /// Rejects a null or zero-length stream, so the stream must report Length; noWrap skips both
    /// the header check and the trailer checksum.
    /// </summary>
    public Inflater(System.IO.Stream stream, bool noWrap) {
        if (stream == null) {
            throw new System.ArgumentNullException(spr69.aox(140339, 14));
        }
        if (stream.Length == 0L) {
            throw new System.ArgumentException(spr69.aox(140333, 14));
        }
        this.stream = stream;
        this.noWrap = noWrap;
        if (!this.noWrap) {
            ReadZlibHeader();
        }
        // Loading the first block here lets the first Read start producing output at once.
        ReadBlockHeader();
    }
    protected internal int BufferedBits {
        get {
            return bitCount;
        }
    }
    protected internal long AvailableBytes {
        get {
            return stream.Length - stream.Position + bitCount >> 3;
        }
    }
    protected void ResetChecksum() {
        checksum = 1L;
    }
    protected void UpdateChecksum(byte[] buffer, int offset, int length) {
        Adler322.Update(ref checksum, buffer, offset, length);
    }
    protected internal void AlignToByte() {
        // Drops the bits of a partly consumed byte; for example, bitCount 13 shifts out 5 bits and
        // leaves 8.
        bitBuffer >>= bitCount & 7;
        bitCount &= -8;
    }
    protected internal int ReadAlignedBytes(byte[] buffer, int offset, int length) {
        if (buffer == null) {
            throw new System.ArgumentNullException(spr69.aox(140062, 8));
        }
        if (offset < 0 || offset > buffer.Length - 1) {
            throw new System.ArgumentOutOfRangeException(spr69.aox(140153, 8), spr69.aox(140222, 8));
        }
        if (length < 0) {
            throw new System.ArgumentOutOfRangeException(spr69.aox(140109, 8), spr69.aox(140165, 8));
        }
        if (length > buffer.Length - offset) {
            throw new System.ArgumentOutOfRangeException(spr69.aox(140028, 8), spr69.aox(139907, 8));
        }
        // Byte reads require alignment, so callers run AlignToByte first.
        if ((bitCount & 7) != 0) {
            throw new System.NotSupportedException(spr69.aox(140216, 8));
        }
        if (length == 0) {
            return 0;
        }
        int bytesRead = 0;
        // Whole bytes already pulled into bitBuffer must be handed out before reading the stream
        // again, or they would be lost.
        while (bitCount > 0 && length > 0) {
            buffer[offset++] = (byte)bitBuffer;
            bitCount -= 8;
            bitBuffer >>= 8;
            length--;
            bytesRead++;
        }
        if (length > 0) {
            // The stream may return fewer bytes than asked, so the total can fall short of length.
            bytesRead += stream.Read(buffer, offset, length);
        }
        return bytesRead;
    }
    protected void FillBitBuffer() {
        // Counts whole free bytes in the 32-bit buffer; with bitCount 13 it reads 4 - 1 - 1 = 2
        // bytes, giving 29 bits.
        int bytesToRead = 4 - (bitCount >> 3) - ((bitCount & 7) != 0 ? 1 : 0);
        if (bytesToRead == 0) {
            return;
        }
        int bytesRead = stream.Read(tempBuffer, 0, bytesToRead);
        for (int i = 0; i < bytesRead; i++) {
            // Each new byte goes above the existing bits, preserving least-significant-first
            // order.
            bitBuffer |= (uint)tempBuffer[i] << bitCount;
            bitCount += 8;
        }
    }
    protected internal int PeekBits(int count) {
        if (count < 0) {
            throw new System.ArgumentOutOfRangeException(spr69.aox(139879, 14), spr69.aox(139875, 14));
        }
        if (count > 32) {
            throw new System.ArgumentOutOfRangeException(spr69.aox(139836, 14), spr69.aox(139875, 14));
        }
        // Refills only once; if the stream is exhausted the bits stay short and -1 is returned
        // without consuming anything.
        if (bitCount < count) {
            FillBitBuffer();
        }
        if (bitCount < count) {
            return -1;
        }
        // Keeps the low count bits; count 3 gives mask 0b111.
        uint mask = ~(uint.MaxValue << count);
        int result = (int)(bitBuffer & mask);
        return result;
    }
    protected internal void SkipBits(int count) {
        if (count < 0) {
            throw new System.ArgumentOutOfRangeException(spr69.aox(139767, 16), spr69.aox(139822, 16));
        }
        if (count == 0) {
            return;
        }
        if (count < bitCount) {
            bitCount -= count;
            bitBuffer >>= count;
            return;
        }
        // When the skip goes past the buffer, the buffer is emptied, whole bytes are skipped by
        // moving stream.Position, and the leftover bits are dropped after a refill. For example,
        // bitCount 5 and count 20 seek 1 byte and then drop 7 bits.
        count -= bitCount;
        bitCount = 0;
        bitBuffer = 0u;
        if (count <= 0) {
            return;
        }
        stream.Position += count >> 3;
        count &= 7;
        if (count <= 0) {
            return;
        }
        FillBitBuffer();
        bitCount -= count;
        bitBuffer >>= count;
    }
    protected internal int ReadBits(int count) {
        // Peek followed by a shift consumes the bits; a -1 result leaves the buffer untouched.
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
        // Casting to uint before widening keeps a byte shifted into bit 31 from turning the long
        // negative.
        long result = (uint)(ReadBits(8) << 24);
        result |= (uint)(ReadBits(8) << 16);
        result |= (uint)(ReadBits(8) << 8);
        result |= (uint)ReadBits(8);
        return result;
    }
    protected void ReadZlibHeader() {
        // The header is the method byte followed by the flag byte, read as one big-endian word
        // that must be a multiple of 31.
        int header = ReadUInt16BigEndian();
        if (header == -1) {
            throw new System.Exception(spr69.aox(139637, 19));
        }
        if (header % HeaderCheckDivisor != 0) {
            throw new System.FormatException(spr69.aox(139593, 19));
        }
        if ((header & CompressionMethodMask) != 2048) {
            throw new System.FormatException(spr69.aox(139744, 19));
        }
        // The window is 2 to the power of the top nibble plus 8; nibble 7 gives 32768, while
        // nibble 8 gives 65536 and is rejected below.
        headerWindowSize = (int)System.Math.Pow(2d, (double)(((header & CompressionInfoMask) >> 12) + 8));
        if (headerWindowSize > WindowSize) {
            throw new System.FormatException(spr69.aox(139706, 19));
        }
        // Bit 5 of the flag byte marks a preset dictionary, which this reader does not support.
        if ((header & PresetDictionaryFlag) >> 5 == 1) {
            throw new System.NotImplementedException(spr69.aox(139675, 19));
        }
    }
    /// <summary>
    /// Builds the low count bits as text, most significant bit first, inserting the
    /// spr69.aox(140303, 1) string every eighth bit.
    /// </summary>
    protected string FormatBits(int value, int count) {
        string result = "";
        for (int i = 0; i < count; i++) {
            if ((i & 7) == 0) {
                result = spr69.aox(140303, 1) + result;
            }
            int bit = value & 1;
            result = bit.ToString() + result;
            value >>= 1;
        }
        return result;
    }
    protected void ReadDynamicHuffmanTables(out HuffmanTree literalCodes, out HuffmanTree distanceCodes) {
        byte lastLength = 0;
        // Reads 5, 5 and 4 bits, stored as offsets from 257 literal/length codes, 1 distance code
        // and 4 code-length codes.
        int literalCount = ReadBits(5);
        int distanceCount = ReadBits(5);
        int codeLengthCount = ReadBits(4);
        if (literalCount < 0 || distanceCount < 0 || codeLengthCount < 0) {
            throw new System.FormatException(spr69.aox(139557, 3));
        }
        literalCount += 257;
        distanceCount++;
        int totalCount = literalCount + distanceCount;
        byte[] lengths = new byte[totalCount];
        byte[] codeLengths = new byte[19];
        codeLengthCount += 4;
        int index = 0;
        while (index < codeLengthCount) {
            int length = ReadBits(3);
            if (length < 0) {
                throw new System.FormatException(spr69.aox(139579, 3));
            }
            // Code-length code lengths arrive 3 bits each in the order given by
            // DeflateTables.aonv; any not sent stay zero.
            codeLengths[DeflateTables.aonv[index++]] = (byte)length;
        }
        HuffmanTree codeLengthTree = new HuffmanTree(codeLengths);
        index = 0;
        while (true) {
            int symbol = codeLengthTree.afwi(this);
            // Symbols 0 to 15 are direct code lengths, remembered in lastLength for a later
            // repeat.
            if ((symbol & -16) == 0) {
                lengths[index++] = lastLength = (byte)symbol;
                if (index == totalCount) {
                    break;
                }
                continue;
            }
            if (symbol < 0) {
                throw new System.FormatException(spr69.aox(139675, 3));
            }
            // Symbol 16 repeats the previous length, so it cannot come first, while 17 and 18
            // repeat zero. For example, symbol 18 with 7 extra bits valued 10 writes 11 + 10 = 21
            // zeros.
            if (symbol >= 17) {
                lastLength = 0;
            } else if (index == 0) {
                throw new System.FormatException(spr69.aox(139283, 3));
            }
            int repeatIndex = symbol - 16;
            int repeatCount = ReadBits(RepeatBits[repeatIndex]);
            if (repeatCount < 0) {
                throw new System.FormatException(spr69.aox(139635, 3));
            }
            repeatCount += RepeatBase[repeatIndex];
            // Literal and distance lengths share one array, so a run may cross between them but
            // not past the end.
            if (index + repeatCount > totalCount) {
                throw new System.FormatException(spr69.aox(139619, 3));
            }
            while (repeatCount-- > 0) {
                lengths[index++] = lastLength;
            }
            if (index == totalCount) {
                break;
            }
        }
        // The combined lengths are split into the literal/length tree and the distance tree.
        byte[] treeLengths = new byte[literalCount];
        System.Array.Copy(lengths, 0, treeLengths, 0, literalCount);
        literalCodes = new HuffmanTree(treeLengths);
        treeLengths = new byte[distanceCount];
        System.Array.Copy(lengths, literalCount, treeLengths, 0, distanceCount);
        distanceCodes = new HuffmanTree(treeLengths);
    }
    protected bool ReadBlockHeader() {
        if (!moreBlocks) {
            return false;
        }
        // A block header is a final-block bit followed by a 2-bit type, read least-significant
        // first.
        int finalBit = ReadBits(1);
        if (finalBit == -1) {
            return false;
        }
        int blockType = ReadBits(2);
        if (blockType == -1) {
            return false;
        }
        moreBlocks = finalBit == 0;
        switch (blockType) {
        case 0:
            isStoredBlock = true;
            // A stored block starts on a byte boundary, with a little-endian length followed by
            // its ones' complement.
            AlignToByte();
            int length = ReadUInt16LittleEndian();
            int lengthComplement = ReadUInt16LittleEndian();
            if (length != (lengthComplement ^ 65535)) {
                throw new System.FormatException(spr69.aox(139512, 3));
            }
            if (length > 65535) {
                throw new System.FormatException(spr69.aox(139540, 3));
            }
            storedBlockLength = length;
            literalTree = null;
            distanceTree = null;
            return true;
        case 1:
            isStoredBlock = false;
            storedBlockLength = -1;
            // Type 1 reads no tables and takes its trees from HuffmanTree's static afwj and afwi.
            literalTree = HuffmanTree.afwj();
            distanceTree = HuffmanTree.afwi();
            return true;
        case 2:
            isStoredBlock = false;
            hasDynamicBlocks = true;
            storedBlockLength = -1;
            ReadDynamicHuffmanTables(out literalTree, out distanceTree);
            return true;
        default:
            throw new System.FormatException(spr69.aox(140371, 3));
        }
    }
    private bool InflateBlock() {
        // Free space is the window capacity minus bytes produced but not yet read.
        int freeSpace = 65535 - (int)(dataLength - readPosition);
        bool dataRead = false;
        while (freeSpace >= MaxMatchLength) {
            int symbol;
            // Any value with no bits above the low 8 is a literal byte and goes straight into the
            // window.
            while (((symbol = literalTree.afwi(this)) & -256) == 0) {
                window[dataLength++ % 65535L] = (byte)symbol;
                dataRead = true;
                if (--freeSpace < MaxMatchLength) {
                    return true;
                }
            }
            // -1 means the input ran out in the middle of the block.
            if (symbol == -1) {
                return false;
            }
            // Code 256 ends the block. The method reports progress if it produced bytes or loaded
            // another block, so Read keeps looping.
            if (symbol < FirstLengthCode) {
                if (symbol < EndOfBlock) {
                    throw new System.FormatException(spr69.aox(140345, 9));
                }
                bool hadData = dataRead;
                bool nextBlock;
                hasBlock = nextBlock = ReadBlockHeader();
                return hadData | nextBlock;
            }
            if (symbol > MaxLengthCode) {
                throw new System.FormatException(spr69.aox(140357, 9));
            }
            // Symbol 266 maps to index 9, which has base 13 and 1 extra bit, so the length is 13
            // or 14.
            int length = LengthBase[symbol - FirstLengthCode];
            int extraBits = LengthExtraBits[symbol - FirstLengthCode];
            if (extraBits > 0) {
                int extra = ReadBits(extraBits);
                if (extra < 0) {
                    throw new System.FormatException(spr69.aox(140375, 9));
                }
                length += extra;
            }
            int distanceCode = distanceTree.afwi(this);
            if (distanceCode < 0 || distanceCode >= DistanceBase.Length) {
                throw new System.FormatException(spr69.aox(140256, 9));
            }
            // Distance code 4 has base 5 and 1 extra bit, giving 5 or 6.
            int distance = DistanceBase[distanceCode];
            extraBits = DistanceExtraBits[distanceCode];
            if (extraBits > 0) {
                int extra = ReadBits(extraBits);
                if (extra < 0) {
                    throw new System.FormatException(spr69.aox(140315, 9));
                }
                distance += extra;
            }
            // A back-reference may not reach before the first byte ever produced.
            if (distance > dataLength) {
                throw new System.FormatException(spr69.aox(140256, 9));
            }
            // The copy goes byte by byte so that overlapping matches work; distance 1 with length
            // 5 repeats the last byte five times.
            for (int i = 0; i < length; i++) {
                window[dataLength % 65535L] = window[(dataLength - distance) % 65535L];
                dataLength++;
                freeSpace--;
            }
            dataRead = true;
        }
        return dataRead;
    }
    /// <summary>
    /// Fills the buffer until count is met or input ends and returns the number of bytes copied,
    /// which can be fewer than asked.
    /// </summary>
    public int Read(byte[] buffer, int offset, int count) {
        if (buffer == null) {
            throw new System.ArgumentNullException(spr69.aox(136135, 8));
        }
        if (offset < 0 || offset > buffer.Length - 1) {
            throw new System.ArgumentOutOfRangeException(spr69.aox(136135, 8), spr69.aox(136061, 8));
        }
        if (count < 0 || count > buffer.Length - offset) {
            throw new System.ArgumentOutOfRangeException(spr69.aox(136061, 8), spr69.aox(140204, 8));
        }
        int requested = count;
        while (count > 0) {
            // Copies stop at the end of the window array, so unread bytes that wrap take two
            // passes.
            if (readPosition < dataLength) {
                int start = (int)(readPosition % 65535L);
                int copyLength = System.Math.Min(65535 - start, (int)(dataLength - readPosition));
                copyLength = System.Math.Min(copyLength, count);
                System.Array.Copy(window, start, buffer, offset, copyLength);
                readPosition += copyLength;
                offset += copyLength;
                count -= copyLength;
                continue;
            }
            if (!hasBlock) {
                break;
            }
            long previousLength = dataLength;
            // Stored bytes are read straight into the window, up to its end; a short read throws.
            if (isStoredBlock) {
                if (storedBlockLength != 0) {
                    int start = (int)(dataLength % 65535L);
                    int toRead = System.Math.Min(storedBlockLength, 65535 - start);
                    int bytesRead = ReadAlignedBytes(window, start, toRead);
                    if (toRead != bytesRead) {
                        throw new System.FormatException(spr69.aox(140233, 8));
                    }
                    storedBlockLength -= bytesRead;
                    dataLength += bytesRead;
                } else {
                    bool nextBlock;
                    hasBlock = nextBlock = ReadBlockHeader();
                    if (!nextBlock) {
                        break;
                    }
                }
            } else if (!InflateBlock()) {
                break;
            }
            // Only the newly produced bytes are checksummed, in two pieces if they wrap. For
            // example, 65530 to 65540 covers 5 bytes at the end, then 5 at the start.
            if (previousLength < dataLength) {
                int from = (int)(previousLength % 65535L);
                int to = (int)(dataLength % 65535L);
                if (from < to) {
                    UpdateChecksum(window, from, to - from);
                } else {
                    UpdateChecksum(window, from, 65535 - from);
                    if (to > 0) {
                        UpdateChecksum(window, 0, to);
                    }
                }
            }
        }
        // Runs once, after the last block, unless noWrap is set. The trailer is compared only when
        // the final block was not stored and no dynamic block appeared.
        if (!hasBlock && !checksumChecked && !noWrap) {
            AlignToByte();
            if (!isStoredBlock && !hasDynamicBlocks) {
                long storedChecksum = ReadUInt32BigEndian();
                if (storedChecksum != checksum && storedChecksum != EndOfStreamChecksum) {
                    throw new System.Exception(spr69.aox(140196, 8));
                }
            }
            checksumChecked = true;
        }
        return requested - count;
    }
    static Inflater() {
        // Runs for symbols 16, 17 and 18 span 3 to 6, 3 to 10 and 11 to 138.
        RepeatBase = new int[]{3, 3, 11};
        RepeatBits = new int[]{2, 3, 7};
        // Length code 285 maps to 258 with no extra bits.
        LengthBase = new int[]{3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258};
        LengthExtraBits = new int[]{0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0};
        DistanceBase = new int[]{1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577};
        DistanceExtraBits = new int[]{0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13};
    }
}
