/// <summary>
/// Decodes a zlib or raw deflate stream, pulling bits least-significant first from a 32-bit buffer
/// that FillBitBuffer tops up from the input. The constructor checks the two-byte header, unless
/// raw, and reads the first block header. ReadDecompressed then drains a 65535-byte circular window
/// and refills it by copying stored blocks or by decoding Huffman symbols in InflateBlock, chaining
/// to ReadNextBlock at each end-of-block code. Every produced byte goes into the running checksum,
/// which is compared with the big-endian trailer once no block remains.
/// </summary>
internal class BitReader {
    /// <summary>
    /// WindowSize is both the length of the circular window and the upper bound accepted for a
    /// header window and a stored block length; MaxMatchLength is the free space InflateBlock keeps
    /// before decoding another symbol.
    /// </summary>
    private const int CompressionMethodMask = 3840, WindowBitsMask = 61440, HeaderCheckDivisor = 31, PresetDictionaryFlag = 32,
        CompressionLevelMask = 192, WindowSize = 65535, MaxMatchLength = 258, EndOfBlockCode = 256,
        FirstLengthCode = 257, LastLengthCode = 285, LengthCodeCount = 29;
    /// <summary>
    /// Base values and extra-bit counts, indexed by symbol minus the first code of each range,
    /// filled in the static constructor.
    /// </summary>
    private static readonly int[] RepeatBase, RepeatExtraBits, LengthBase, LengthExtraBits, DistanceBase, DistanceExtraBits;
    private System.IO.Stream input;
    /// <summary>
    /// Holds bitCount valid bits, with the next bit to consume in bit 0.
    /// </summary>
    private uint bitBuffer;
    private int bitCount;
    private bool noHeader;
    private int windowSize;
    /// <summary>
    /// Absolute byte counts that never wrap; each is reduced modulo WindowSize to index the window,
    /// and their difference is the number of decoded bytes not yet handed out.
    /// </summary>
    private long readPosition, writePosition;
    private bool storedBlock;
    /// <summary>
    /// Bytes still to copy from the current stored block; set to -1 for Huffman blocks.
    /// </summary>
    private int storedRemaining;
    private HuffmanTable literalTree, distanceTree;
    private bool checksumVerified;
    public BitReader(System.IO.Stream stream) : this(stream, false) {
    }
    /// <summary>
    /// Starts at 1, the Adler-32 initial value, and ResetChecksum restores it.
    /// </summary>
    private long checksum = 1L;
    private byte[] byteBuffer = new byte[4], window = new byte[65535];
    /// <summary>
    /// moreBlocks turns false once a block with the final flag is read; hasData turns false when no
    /// further block could be started.
    /// </summary>
    private bool moreBlocks = true, hasData = true;
    public BitReader(System.IO.Stream stream, bool raw) {
        int key = 6;
        if (stream == null)
            throw new System.ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        // An empty stream is rejected before any header bits are read.
        if (stream.Length == 0)
            throw new System.ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        input = stream;
        noHeader = raw;
        if (!noHeader)
            ReadZlibHeader();
        // Reads the first block header here, so construction already consumes input and fails on a
        // malformed start.
        ReadNextBlock();
    }
    protected internal int BufferedBitCount {
        get {
            return bitCount;
        }
    }
    protected internal long RemainingInputBytes {
        get {
            // Counts only whole buffered bytes: with 13 bits buffered, one byte is added to what
            // the stream still holds.
            return input.Length - input.Position + (bitCount >> 3);
        }
    }
    protected void ResetChecksum() {
        checksum = 1L;
    }
    protected void UpdateChecksum(byte[] buffer, int offset, int count) {
        // Folds the given bytes into the running checksum through Adler32.ppz.
        Adler32.ppz(ref checksum, buffer, offset, count);
    }
    /// <summary>
    /// Drops the bits left over from a partly used byte, so that the next read starts at a byte
    /// boundary.
    /// </summary>
    protected internal void AlignToByte() {
        // With bitCount 13, this shifts out 5 bits and the next line leaves 8.
        bitBuffer >>= bitCount & 7;
        bitCount &= -8;
    }
    /// <summary>
    /// Reads raw bytes after alignment: whole bytes still held in the bit buffer come first, then
    /// the rest comes straight from the stream. The result can be smaller than count when the
    /// stream ends.
    /// </summary>
    protected internal int ReadBytes(byte[] buffer, int offset, int count) {
        int read = 0;
        int key = 13;
        if (buffer == null)
            throw new System.ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (offset < 0)
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (offset > buffer.Length - 1)
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (count < 0)
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (count > buffer.Length - offset)
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        // Byte copying would misplace data if a partial byte were buffered, so callers must align
        // first.
        if ((bitCount & 7) != 0)
            throw new System.NotSupportedException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (count == 0)
            return 0;
        while (count > 0 && bitCount > 0) {
            buffer[offset++] = (byte)bitBuffer;
            bitCount -= 8;
            bitBuffer >>= 8;
            count--;
            read++;
        }
        if (count > 0)
            read += input.Read(buffer, offset, count);
        return read;
    }
    protected void FillBitBuffer() {
        int wanted, read, index;
        // free is the number of whole bytes the 32-bit buffer can take; one less is requested when
        // a partial byte is held, so the shifted bytes do not pass bit 31.
        int free = 4 - (bitCount >> 3), partial = (bitCount & 7) > 0 ? 1 : 0;
        wanted = free - partial;
        if (wanted != 0) {
            // The read may return fewer bytes near the end of the stream, and only those bytes are
            // added.
            read = input.Read(byteBuffer, 0, wanted);
            index = 0;
            while (index < read) {
                bitBuffer |= (uint)byteBuffer[index] << bitCount;
                bitCount += 8;
                index++;
            }
        }
    }
    /// <summary>
    /// Returns the next count bits without consuming them, or -1 when the input cannot supply that
    /// many.
    /// </summary>
    protected internal int PeekBits(int count) {
        if (count < 0)
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 8), Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        if (count > 32)
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 8), Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        if (bitCount < count) {
            FillBitBuffer();
            if (bitCount < count)
                return -1;
        }
        // For count 3 the mask is 7, keeping the three lowest buffered bits.
        uint mask = ~(uint.MaxValue << count);
        int value = (int)(bitBuffer & mask);
        return value;
    }
    /// <summary>
    /// Discards count bits: first from the buffer, then whole bytes by moving the stream position,
    /// then the leftover bits from a fresh fill. For example, with 5 bits buffered and count 20,
    /// the 5 are dropped, the stream moves forward one byte, and 7 bits of the next fill are
    /// dropped.
    /// </summary>
    protected internal void SkipBits(int count) {
        int key = 11;
        if (count < 0)
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (count == 0)
            return;
        if (count < bitCount) {
            bitCount -= count;
            bitBuffer >>= count;
            return;
        }
        count -= bitCount;
        bitCount = 0;
        bitBuffer = 0;
        if (count <= 0)
            return;
        input.Position += count >> 3;
        count &= 7;
        if (count <= 0)
            return;
        FillBitBuffer();
        bitCount -= count;
        bitBuffer >>= count;
    }
    /// <summary>
    /// Consumes count bits only when they were all available, so a -1 result leaves the buffer
    /// unchanged.
    /// </summary>
    protected internal int ReadBits(int count) {
        int value = PeekBits(count);
        if (value == -1)
            return -1;
        bitCount -= count;
        bitBuffer >>= count;
        return value;
    }
    protected internal int ReadUInt16BigEndian() {
        int value = ReadBits(8) << 8;
        value |= ReadBits(8);
        return value;
    }
    protected internal int ReadUInt16LittleEndian() {
        int value = ReadBits(8);
        value |= ReadBits(8) << 8;
        return value;
    }
    /// <summary>
    /// Each byte is cast to uint before it is widened, so a top byte of 0x80 or more does not
    /// sign-extend into the long result.
    /// </summary>
    protected internal long ReadUInt32BigEndian() {
        long value = (uint)(ReadBits(8) << 24);
        value |= (uint)(ReadBits(8) << 16);
        value |= (uint)(ReadBits(8) << 8);
        value |= (uint)ReadBits(8);
        return value;
    }
    /// <summary>
    /// Checks the two big-endian header bytes and stores the window size they declare. For 0x789C
    /// (30876): 30876 is 31 × 996, the method bits 0x0800 match 2048, the window field 7 gives 2^15
    /// = 32768, and the preset dictionary bit is clear.
    /// </summary>
    protected void ReadZlibHeader() {
        int header;
        int key = 0;
        header = ReadUInt16BigEndian();
        if (header == -1)
            throw new System.Exception(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (header % HeaderCheckDivisor != 0)
            throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if ((header & CompressionMethodMask) != 2048)
            throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        windowSize = (int)System.Math.Pow(2, ((header & WindowBitsMask) >> 12) + 8);
        if (windowSize > WindowSize)
            throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if ((header & PresetDictionaryFlag) >> 5 == 1)
            throw new System.NotImplementedException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
    }
    /// <summary>
    /// Builds a text form of the lowest length bits, with bit 0 rightmost, and adds a separator
    /// string from ClipboardData.b at the start of each group of eight bits.
    /// </summary>
    protected string FormatBits(int value, int length) {
        int index;
        int bit;
        string result;
        int key = 0;
        result = "";
        for (index = 0; index < length; index++) {
            if ((index & 7) == 0)
                result = Spire.CompoundFile.Doc.ClipboardData.b("", key) + result;
            bit = value & 1;
            result = bit.ToString() + result;
            value >>= 1;
        }
        return result;
    }
    /// <summary>
    /// Reads the header of a dynamic block. The counts give 257–288 literal lengths, 1–32 distance
    /// lengths, and 4–19 code-length code lengths, stored at positions taken from BitZalnenor.seb.
    /// The remaining lengths are decoded with those codes into one array, which is then split into
    /// the two trees.
    /// </summary>
    protected void ReadDynamicTables(out HuffmanTable literals, out HuffmanTable distances) {
        byte[] codeLengths, lengths;
        int total = 0, index = 0, length = 0;
        int symbol, repeatIndex, repeat;
        HuffmanTable codeLengthTree;
        byte last;
        int literalCount, distanceCount, codeLengthCount;
        byte[] table;
        int key = 5;
        last = 0;
        literalCount = ReadBits(5);
        distanceCount = ReadBits(5);
        codeLengthCount = ReadBits(4);
        if (literalCount < 0)
            throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (distanceCount < 0)
            throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (codeLengthCount < 0)
            throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        literalCount += 257;
        distanceCount++;
        total = literalCount + distanceCount;
        lengths = new byte[total];
        codeLengths = new byte[19];
        codeLengthCount += 4;
        for (index = 0; index < codeLengthCount;) {
            length = ReadBits(3);
            if (length < 0)
                throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
            codeLengths[BitZalnenor.seb[index++]] = (byte)length;
        }
        codeLengthTree = new HuffmanTable(codeLengths);
        index = 0;
        while (index < total) {
            symbol = codeLengthTree.DecodeSymbol(this);
            // Symbols 0–15 are literal code lengths and also become the value that symbol 16
            // repeats.
            if ((symbol & ~15) == 0) {
                lengths[index++] = last = (byte)symbol;
                continue;
            }
            if (symbol < 0)
                throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
            // Symbol 16 repeats the previous length, so it cannot come first. Symbols 17 and 18
            // repeat zero, so last is reset.
            if (symbol < 17) {
                if (index == 0)
                    throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
            }
            else
                last = 0;
            // From the tables, symbol 16 gives 3–6 copies (2 extra bits), 17 gives 3–10 (3 bits)
            // and 18 gives 11–138 (7 bits).
            repeatIndex = symbol - 16;
            repeat = ReadBits(RepeatExtraBits[repeatIndex]);
            if (repeat < 0)
                throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
            repeat += RepeatBase[repeatIndex];
            // A run may not cross the end of the combined length array, though it may span from
            // the literal lengths into the distance lengths.
            if (index + repeat > total)
                throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
            while (repeat-- > 0)
                lengths[index++] = last;
        }
        table = new byte[literalCount];
        System.Array.Copy(lengths, 0, table, 0, literalCount);
        literals = new HuffmanTable(table);
        table = new byte[distanceCount];
        System.Array.Copy(lengths, literalCount, table, 0, distanceCount);
        distances = new HuffmanTable(table);
    }
    /// <summary>
    /// Reads the 3-bit block header and prepares the state for that block type. It returns false
    /// once the final block has passed or the input has run out.
    /// </summary>
    protected bool ReadNextBlock() {
        int finalFlag, blockType, length, complement;
        int key = 5;
        if (!moreBlocks)
            return false;
        finalFlag = ReadBits(1);
        if (finalFlag == -1)
            return false;
        blockType = ReadBits(2);
        if (blockType == -1)
            return false;
        // The final flag is stored before the type is known, so the block after a final one is
        // never requested.
        moreBlocks = finalFlag == 0;
        switch (blockType) {
        case 0:
            storedBlock = true;
            AlignToByte();
            length = ReadUInt16LittleEndian();
            complement = ReadUInt16LittleEndian();
            // The stored length must equal the one's complement of the next field; for example,
            // length 5 pairs with 65530.
            if (length != (complement ^ 65535))
                throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
            if (length > WindowSize)
                throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
            storedRemaining = length;
            // Stored blocks are copied by ReadDecompressed, so no trees are kept.
            literalTree = null;
            distanceTree = null;
            return true;
        case 1:
            storedBlock = false;
            storedRemaining = -1;
            literalTree = HuffmanTable.GetFixedLiteralTree();
            distanceTree = HuffmanTable.GetFixedDistanceTree();
            return true;
        case 2:
            storedBlock = false;
            storedRemaining = -1;
            ReadDynamicTables(out literalTree, out distanceTree);
            return true;
        default:
            throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }
    }
    /// <summary>
    /// Decodes symbols into the window while at least one maximum-length match still fits without
    /// overwriting bytes that have not been read. It returns whether any byte was produced or a
    /// further block was started.
    /// </summary>
    private bool InflateBlock() {
        int symbol, length, extra, bits, distance, copied;
        int space;
        bool produced;
        bool more;
        int key = 5;
        space = WindowSize - (int)(writePosition - readPosition);
        produced = false;
        while (space >= MaxMatchLength) {
            symbol = literalTree.DecodeSymbol(this);
            // Symbols 0–255 are literal bytes.
            if ((symbol & ~255) == 0) {
                window[writePosition++ % WindowSize] = (byte)symbol;
                produced = true;
                space--;
                continue;
            }
            // Only 256 can reach this point, and it ends the block. The next block header is read
            // at once, and hasData records whether one followed.
            if (symbol < FirstLengthCode) {
                if (symbol < EndOfBlockCode)
                    throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
                bool previous = produced;
                hasData = more = ReadNextBlock();
                return previous | more;
            }
            if (symbol > LastLengthCode)
                throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
            // For example, symbol 266 has base 13 and 1 extra bit, giving a length of 13 or 14.
            length = LengthBase[symbol - FirstLengthCode];
            extra = LengthExtraBits[symbol - FirstLengthCode];
            if (extra > 0) {
                bits = ReadBits(extra);
                if (bits < 0)
                    throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
                length += bits;
            }
            symbol = distanceTree.DecodeSymbol(this);
            if (symbol < 0)
                throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
            if (symbol >= DistanceBase.Length)
                throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
            // For example, distance symbol 4 has base 5 and 1 extra bit, giving 5 or 6.
            distance = DistanceBase[symbol];
            extra = DistanceExtraBits[symbol];
            if (extra > 0) {
                bits = ReadBits(extra);
                if (bits < 0)
                    throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
                distance += bits;
            }
            // The copy goes one byte at a time so that a distance shorter than the length repeats
            // fresh output; distance 1 with length 10 writes the same byte ten times.
            for (copied = 0; copied < length; copied++) {
                window[writePosition % WindowSize] = window[(writePosition - distance) % WindowSize];
                writePosition++;
                space--;
            }
            produced = true;
        }
        return produced;
    }
    /// <summary>
    /// Fills buffer with up to count decompressed bytes and returns how many were written. A result
    /// below count means the data has ended.
    /// </summary>
    public int ReadDecompressed(byte[] buffer, int offset, int count) {
        int requested, start, available, position, wanted, read, from, to;
        long blockStart;
        long expected;
        int key = 6;
        if (buffer == null)
            throw new System.ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (offset < 0)
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (offset > buffer.Length - 1)
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (count < 0)
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        if (count > buffer.Length - offset)
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        requested = count;
        while (count > 0) {
            // Unread window bytes are handed out first, at most up to the physical end of the
            // window in one copy, so a wrapped range takes two passes.
            if (readPosition < writePosition) {
                start = (int)(readPosition % WindowSize);
                available = System.Math.Min(WindowSize - start, (int)(writePosition - readPosition));
                available = System.Math.Min(available, count);
                System.Array.Copy(window, start, buffer, offset, available);
                readPosition += available;
                offset += available;
                count -= available;
                continue;
            }
            if (!hasData)
                break;
            // Marks where new output begins, so that only the bytes produced in this pass are
            // added to the checksum.
            blockStart = writePosition;
            if (storedBlock) {
                if (storedRemaining != 0) {
                    position = (int)(writePosition % WindowSize);
                    // A stored copy stops at the end of the window; the rest is read on a later
                    // pass at position 0.
                    wanted = System.Math.Min(storedRemaining, WindowSize - position);
                    read = ReadBytes(window, position, wanted);
                    // A short read means the stream ended inside a stored block.
                    if (wanted != read)
                        throw new System.FormatException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
                    storedRemaining -= read;
                    writePosition += read;
                }
                else {
                    hasData = ReadNextBlock();
                    if (!hasData)
                        break;
                }
            }
            else if (!InflateBlock())
                break;
            if (blockStart < writePosition) {
                from = (int)(blockStart % WindowSize);
                to = (int)(writePosition % WindowSize);
                // When the new bytes wrap, the checksum is updated in two parts: from 65530 to 4
                // covers 5 bytes at the end of the window, then 4 bytes at the start.
                if (from < to)
                    UpdateChecksum(window, from, to - from);
                else {
                    UpdateChecksum(window, from, WindowSize - from);
                    if (to > 0)
                        UpdateChecksum(window, 0, to);
                }
            }
        }
        // After the last block, the four-byte big-endian trailer is read once and compared with
        // the running checksum. Raw streams have no trailer.
        if (!hasData && !checksumVerified && !noHeader) {
            AlignToByte();
            expected = ReadUInt32BigEndian();
            if (expected != checksum)
                throw new System.Exception(Spire.CompoundFile.Doc.ClipboardData.b("", key));
            checksumVerified = true;
        }
        return requested - count;
    }
    /// <summary>
    /// The last length entry is MaxMatchLength, with no extra bits, so symbol 285 always means a
    /// length of 258.
    /// </summary>
    static BitReader() {
        RepeatBase = new int[] { 3, 3, 11 };
        RepeatExtraBits = new int[] { 2, 3, 7 };
        LengthBase = new int[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, MaxMatchLength };
        LengthExtraBits = new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };
        DistanceBase = new int[] { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };
        DistanceExtraBits = new int[] { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };
    }
}
