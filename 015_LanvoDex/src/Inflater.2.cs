/*
 * Decompresses a deflate stream, optionally wrapped in a zlib header and trailer, from a seekable
 * Stream into a 65535-byte circular window. The constructor consumes the header and the first
 * block header. Each Read call copies already decoded bytes out of the window, then refills it
 * from the current block: stored blocks through ReadBytes, coded blocks through InflateBlock. All
 * bit-level input goes through one little-endian bit buffer that PeekBits, ReadBits and SkipBits
 * share. Each newly written window range is passed to UpdateChecksum, and when noWrap is false the
 * stored checksum is read once the last block is exhausted.
 */
using System;
using System.IO;

internal class Inflater {
    /// <summary>
    /// The two masks select the compression-method and window-bits nibbles of the 16-bit big-endian
    /// zlib header word, and the divisor is the header's check modulus.
    /// </summary>
    private const int CompressionMethodMask = 3840;
    private const int WindowBitsMask = 61440;
    private const int HeaderCheckDivisor = 31;
    private const int PresetDictionaryFlag = 32;
    private const int CompressionLevelMask = 192;
    private const long InvalidChecksum = 4294967295L;
    /// <summary>
    /// Size of the circular window and the modulus for every window index; also the limit on window
    /// size and stored block length.
    /// </summary>
    private const int BufferSize = 65535;
    /// <summary>
    /// The longest match a length code can produce; InflateBlock stops decoding while less than
    /// this much room is free, so a match never overruns unread output.
    /// </summary>
    private const int MaxMatch = 258;
    private const int EndOfBlock = 256;
    private const int FirstLengthCode = 257;
    private const int LastLengthCode = 285;
    private const int LengthCodeCount = 29;

    /// <summary>
    /// Indexed by code-length symbol minus 16: symbol 16 repeats 3 to 6 times, symbol 17 gives 3 to
    /// 10 zeros, and symbol 18 gives 11 to 138 zeros.
    /// </summary>
    private static readonly int[] RepeatBase = new int[] { 3, 3, 11 };
    private static readonly int[] RepeatBits = new int[] { 2, 3, 7 };

    /// <summary>
    /// Indexed by length symbol minus 257. The base plus the value of the matching extra bits gives
    /// the match length.
    /// </summary>
    private static readonly int[] LengthBase = new int[] {
        3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59,
        67, 83, 99, 115, 131, 163, 195, 227, 258
    };

    private static readonly int[] LengthExtraBits = new int[] {
        0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0
    };

    /// <summary>
    /// Indexed by distance code. The base plus the extra bits gives how far back in the window a
    /// match starts.
    /// </summary>
    private static readonly int[] DistanceBase = new int[] {
        1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513,
        769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
    };

    private static readonly int[] DistanceExtraBits = new int[] {
        0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13
    };

    private Stream baseStream;
    /// <summary>
    /// Pending input bits, least significant bit first; bitCount says how many low bits of it are
    /// valid, and is at most 32.
    /// </summary>
    private uint bitBuffer;
    private int bitCount;
    private bool noWrap;
    private int windowSize;
    /// <summary>
    /// readPosition and writePosition count bytes from the start of output and are never reduced;
    /// the window index is the position modulo BufferSize, and their difference is the number of
    /// decoded bytes not yet returned by Read.
    /// </summary>
    private long readPosition;
    private long writePosition;
    private bool storedBlock;
    private bool usedDynamicBlock;
    /// <summary>
    /// Bytes still to copy from the current stored block, or -1 while a coded block is active.
    /// </summary>
    private int storedBytesRemaining;
    private HuffmanTable literalTable;
    private HuffmanTable distanceTable;
    private bool streamFinished;

    /// <summary>
    /// Running checksum state; it starts at 1, and ResetChecksum restores that value.
    /// </summary>
    private long checksum = 1L;
    /// <summary>
    /// Scratch space for FillByteBuffer, which reads at most four bytes at a time.
    /// </summary>
    private byte[] byteBuffer = new byte[4];
    private byte[] window = new byte[65535];
    private bool hasMoreBlocks = true;
    /// <summary>
    /// Becomes false once ReadBlockHeader reports no further block, which ends decoding in Read.
    /// </summary>
    private bool hasBlock = true;

    public Inflater(Stream stream)
        : this(stream, false) {
    }

    /// <summary>
    /// The stream must support Length, and it must not be empty. Construction already consumes
    /// input: the zlib header unless noWrap is set, then the first block header.
    /// </summary>
    public Inflater(Stream stream, bool noWrap) {
        if (stream == null) {
            throw new ArgumentNullException("baseStream");
        }
        if (stream.Length == 0L) {
            throw new ArgumentException("Base stream has to be opened for reading");
        }
        this.baseStream = stream;
        this.noWrap = noWrap;
        if (!this.noWrap) {
            ReadZlibHeader();
        }
        ReadBlockHeader();
    }

    protected internal int AvailixneNex {
        get {
            return this.bitCount;
        }
    }

    protected internal long AvailableBytes {
        get {
            return (this.baseStream.Length - this.baseStream.Position + this.bitCount) >> 3;
        }
    }

    protected void ResetChecksum() {
        this.checksum = 1L;
    }

    protected void UpdateChecksum(byte[] buffer, int offset, int count) {
        Adler32.ᜀ(ref this.checksum, buffer, offset, count);
    }

    /// <summary>
    /// Drops the bits left over from a partly used byte so that the next read starts on a byte
    /// boundary; whole buffered bytes stay in bitBuffer.
    /// </summary>
    protected internal void AlignToByte() {
        this.bitBuffer >>= (this.bitCount & 7);
        this.bitCount &= ~7;
    }

    /// <summary>
    /// Requires byte alignment. Whole bytes still in bitBuffer are returned first, lowest first,
    /// then the rest come straight from the stream, so the result can be short if the stream ends.
    /// </summary>
    protected internal int ReadBytes(byte[] buffer, int offset, int count) {
        if (buffer == null) {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        if (offset < 0 || offset > buffer.Length - 1) {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        if (count < 0) {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        if (count > buffer.Length - offset) {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        if ((this.bitCount & 7) != 0) {
            throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        }
        if (count == 0) {
            return 0;
        }

        int n = 0;
        while (this.bitCount > 0 && count > 0) {
            buffer[offset++] = (byte)this.bitBuffer;
            this.bitCount -= 8;
            this.bitBuffer >>= 8;
            count--;
            n++;
        }
        if (count > 0) {
            n += this.baseStream.Read(buffer, offset, count);
        }
        return n;
    }

    /// <summary>
    /// Tops up bitBuffer toward 32 bits without splitting a byte. For example, with bitCount 13
    /// there is room for 4 - 1 = 3 bytes, less one for the partial byte, so two bytes are read and
    /// bitCount becomes 29.
    /// </summary>
    protected void FillByteBuffer() {
        int num2 = 4 - (this.bitCount >> 3);
        int num3 = (this.bitCount & 7) != 0 ? 1 : 0;
        int num4 = num2 - num3;
        if (num4 == 0) {
            return;
        }
        int read = this.baseStream.Read(this.byteBuffer, 0, num4);
        for (int num5 = 0; num5 < read; num5++) {
            this.bitBuffer |= (uint)this.byteBuffer[num5] << this.bitCount;
            this.bitCount += 8;
        }
    }

    /// <summary>
    /// Returns the next count bits without consuming them, or -1 when the stream cannot supply that
    /// many.
    /// </summary>
    protected internal int PeekBits(int count) {
        if (count < 0) {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        if (count > 32) {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        if (this.bitCount < count) {
            FillByteBuffer();
        }
        if (this.bitCount < count) {
            return -1;
        }
        uint mask = ~(uint.MaxValue << count);
        return (int)(this.bitBuffer & mask);
    }

    /// <summary>
    /// Consumes buffered bits first. Any remaining whole bytes are skipped by moving the stream
    /// position, which requires a seekable stream, and a leftover of 1 to 7 bits is removed after
    /// refilling.
    /// </summary>
    protected internal void SkipBits(int count) {
        if (count < 0) {
            throw new ArgumentOutOfRangeException("n", "n should be positive");
        }
        if (count == 0) {
            return;
        }
        if (count < this.bitCount) {
            this.bitCount -= count;
            this.bitBuffer >>= count;
            return;
        }
        count -= this.bitCount;
        this.bitCount = 0;
        this.bitBuffer = 0u;
        if (count <= 0) {
            return;
        }
        this.baseStream.Position += count >> 3;
        count &= 7;
        if (count <= 0) {
            return;
        }
        FillByteBuffer();
        this.bitCount -= count;
        this.bitBuffer >>= count;
    }

    /// <summary>
    /// Returns -1 and consumes nothing when input runs out; callers check for that value.
    /// </summary>
    protected internal int ReadBits(int count) {
        int num = this.PeekBits(count);
        if (num == -1) {
            return -1;
        }
        this.bitCount -= count;
        this.bitBuffer >>= count;
        return num;
    }

    /// <summary>
    /// The zlib header word is big-endian, so the first byte read is the high byte.
    /// </summary>
    protected internal int ReadBigEndianUInt16() {
        int num = this.ReadBits(8) << 8;
        num |= this.ReadBits(8);
        return num;
    }

    /// <summary>
    /// Stored block lengths are little-endian, so the first byte read is the low byte.
    /// </summary>
    protected internal int ReadLittleEndianUInt16() {
        int num = this.ReadBits(8);
        num |= this.ReadBits(8) << 8;
        return num;
    }

    protected internal long ReadBigEndianUInt32() {
        long num = (uint)(this.ReadBits(8) << 24);
        num |= (uint)(this.ReadBits(8) << 16);
        num |= (uint)(this.ReadBits(8) << 8);
        num |= (uint)this.ReadBits(8);
        return num;
    }

    /// <summary>
    /// Example header 0x789C: 30876 is divisible by 31, the method nibble 0x0800 passes, the window
    /// bits give 2^(7+8) = 32768, which is within BufferSize, and bit 0x20 is clear, so no preset
    /// dictionary is required.
    /// </summary>
    protected void ReadZlibHeader() {
        int num = this.ReadBigEndianUInt16();
        if (num == -1) {
            throw new Exception("error");
        }
        if (num % HeaderCheckDivisor != 0) {
            throw new FormatException("FCHECK failed");
        }
        if ((num & CompressionMethodMask) != 2048) {
            throw new FormatException("Unknown block type");
        }
        this.windowSize = (int)Math.Pow(2.0, (double)(((num & WindowBitsMask) >> 12) + 8));
        if (this.windowSize > BufferSize) {
            throw new FormatException("Forbidden window size");
        }
        if ((num & PresetDictionaryFlag) >> 5 == 1) {
            throw new NotSupportedException("FDICT not supported");
        }
    }

    /// <summary>
    /// Builds the low length bits of value with the most significant bit first, and prepends the
    /// result of PdfNamedAction.b before each group of eight bits.
    /// </summary>
    protected string ToBinaryString(int value, int length) {
        string text = "";
        for (int i = 0; i < length; i++) {
            if ((i & 7) == 0) {
                text = LanvoDex.Actions.PdfNamedAction.b("", 11) + text;
            }
            int bit = value & 1;
            text = bit.ToString() + text;
            value >>= 1;
        }
        return text;
    }

    /// <summary>
    /// Reads the header of a dynamic block. The 5-, 5- and 4-bit counts are offsets from 257
    /// literal/length codes, 1 distance code and 4 code-length codes. A table built from the 3-bit
    /// code lengths then decodes one run of lengths, which is split between the two tables.
    /// </summary>
    protected void ReadDynamicTables(out HuffmanTable literals, out HuffmanTable distances) {
        byte lastLength = 0;
        int literalCount = this.ReadBits(5);
        int distanceCount = this.ReadBits(5);
        int codeLengthCount = this.ReadBits(4);
        if (literalCount < 0 || distanceCount < 0 || codeLengthCount < 0) {
            throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        literalCount += 257;
        distanceCount++;
        int total = literalCount + distanceCount;
        byte[] lengths = new byte[total];
        byte[] codeLengths = new byte[19];
        codeLengthCount += 4;

        int index = 0;
        while (index < codeLengthCount) {
            int length = this.ReadBits(3);
            if (length < 0) {
                throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 13));
            }
            // Each 3-bit length is stored at the slot that CodeLengthOrder.ᜁ gives for its
            // position, not at the position itself.
            codeLengths[CodeLengthOrder.ᜁ[index++]] = (byte)length;
        }

        HuffmanTable codeLengthTable = new HuffmanTable(codeLengths);
        index = 0;
        while (true) {
            int symbol = codeLengthTable.ᜀ(this);
            // Values 0 to 15 are literal code lengths and also become the value that symbol 16
            // repeats.
            if ((symbol & -16) == 0) {
                lengths[index++] = lastLength = (byte)symbol;
                if (index == total) {
                    break;
                }
                continue;
            }
            if (symbol < 0) {
                throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 13));
            }
            // Symbol 16 repeats the previous length, so it cannot come first. Symbols 17 and 18
            // repeat zero, which is why lastLength is cleared.
            if (symbol < 17) {
                if (index == 0) {
                    throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 13));
                }
            } else {
                lastLength = 0;
            }
            int repeatIndex = symbol - 16;
            int repeat = this.ReadBits(RepeatBits[repeatIndex]);
            if (repeat < 0) {
                throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 13));
            }
            repeat += RepeatBase[repeatIndex];
            // A run may not go past the combined literal and distance count. One run can span both
            // parts, which is why they are decoded as one array.
            if (index + repeat > total) {
                throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 13));
            }
            while (repeat-- > 0) {
                lengths[index++] = lastLength;
            }
            if (index == total) {
                break;
            }
        }

        byte[] part = new byte[literalCount];
        Array.Copy(lengths, 0, part, 0, literalCount);
        literals = new HuffmanTable(part);
        part = new byte[distanceCount];
        Array.Copy(lengths, literalCount, part, 0, distanceCount);
        distances = new HuffmanTable(part);
    }

    /// <summary>
    /// Returns false when the final block has already been handled or when input runs out before
    /// the three header bits; otherwise it prepares decoding state for the new block.
    /// </summary>
    protected bool ReadBlockHeader() {
        if (!this.hasMoreBlocks) {
            return false;
        }
        int finalBit = this.ReadBits(1);
        if (finalBit == -1) {
            return false;
        }
        int blockType = this.ReadBits(2);
        if (blockType == -1) {
            return false;
        }
        // The first bit set marks the last block, so no header is read after it.
        this.hasMoreBlocks = finalBit == 0;
        switch (blockType) {
            // Stored block: after byte alignment, LEN must equal the ones' complement of NLEN. For
            // example, LEN 5 needs NLEN 0xFFFA.
            case 0:
                this.storedBlock = true;
                this.AlignToByte();
                int length = this.ReadLittleEndianUInt16();
                int inverted = this.ReadLittleEndianUInt16();
                if (length != (inverted ^ 65535)) {
                    throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 18));
                }
                if (length > BufferSize) {
                    throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 18));
                }
                this.storedBytesRemaining = length;
                this.literalTable = null;
                this.distanceTable = null;
                return true;
            case 1:
                this.storedBlock = false;
                this.storedBytesRemaining = -1;
                // Block type 1 takes both tables from static HuffmanTable calls that read nothing
                // from the stream.
                this.literalTable = HuffmanTable.ᜁ();
                this.distanceTable = HuffmanTable.ᜀ();
                return true;
            case 2:
                this.storedBlock = false;
                this.usedDynamicBlock = true;
                this.storedBytesRemaining = -1;
                this.ReadDynamicTables(out this.literalTable, out this.distanceTable);
                return true;
            default:
                throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
    }

    /// <summary>
    /// Decodes symbols into the window until the block ends or less than MaxMatch bytes are free.
    /// It returns true when it wrote output or a further block header was read. It is only called
    /// when all output has been read, so free starts at the full BufferSize.
    /// </summary>
    private bool InflateBlock() {
        int free = BufferSize - (int)(this.writePosition - this.readPosition);
        bool produced = false;
        while (free >= MaxMatch) {
            int symbol = this.literalTable.ᜀ(this);
            // Values 0 to 255 are literal bytes, written directly at the next window position.
            if ((symbol & -256) == 0) {
                this.window[this.writePosition++ % BufferSize] = (byte)symbol;
                produced = true;
                if (--free < MaxMatch) {
                    return true;
                }
                continue;
            }
            // A symbol below 257 that is not a literal ends the block, and the next block header
            // is read at once.
            if (symbol < FirstLengthCode) {
                bool result = produced;
                bool more;
                this.hasBlock = more = this.ReadBlockHeader();
                return result | more;
            }
            if (symbol > LastLengthCode) {
                throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
            // For example, symbol 266 gives index 9, base 13 and one extra bit, so a length of 13
            // or 14.
            int length = LengthBase[symbol - FirstLengthCode];
            int extraBits = LengthExtraBits[symbol - FirstLengthCode];
            if (extraBits > 0) {
                int extra = this.ReadBits(extraBits);
                if (extra < 0) {
                    throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 9));
                }
                length += extra;
            }
            int distanceCode = this.distanceTable.ᜀ(this);
            if (distanceCode < 0 || distanceCode >= DistanceBase.Length) {
                throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
            // For example, distance code 4 gives base 5 and one extra bit, so a distance of 5 or
            // 6.
            int distance = DistanceBase[distanceCode];
            extraBits = DistanceExtraBits[distanceCode];
            if (extraBits > 0) {
                int extra = this.ReadBits(extraBits);
                if (extra < 0) {
                    throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 9));
                }
                distance += extra;
            }
            // A distance may not reach before the first byte ever written.
            if (distance > this.writePosition) {
                throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
            // The copy goes one byte at a time so that a match can overlap its own output.
            // Distance 1 with length 5 repeats the last byte five times.
            for (int i = 0; i < length; i++) {
                this.window[this.writePosition % BufferSize] = this.window[(this.writePosition - distance) % BufferSize];
                this.writePosition++;
                free--;
            }
            produced = true;
        }
        return produced;
    }

    /// <summary>
    /// Returns the number of bytes copied. This is less than count only when decoding ends or a
    /// block produces nothing; that happens when the last block is exhausted or input runs out.
    /// </summary>
    public int Read(byte[] buffer, int offset, int count) {
        if (buffer == null) {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        if (offset < 0 || offset > buffer.Length - 1) {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        if (count < 0 || count > buffer.Length - offset) {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        int requested = count;
        while (count > 0) {
            // Pending output is copied first, in at most two passes when it wraps past the end of
            // the window, because each pass copies only up to the window's end.
            if (this.readPosition < this.writePosition) {
                int start = (int)(this.readPosition % BufferSize);
                int copied = Math.Min(BufferSize - start, (int)(this.writePosition - this.readPosition));
                copied = Math.Min(copied, count);
                Array.Copy(this.window, start, buffer, offset, copied);
                this.readPosition += copied;
                offset += copied;
                count -= copied;
                continue;
            }
            if (!this.hasBlock) {
                break;
            }
            long written = this.writePosition;
            bool produced;
            // A stored block is copied only up to the window's end per pass. The whole window is
            // free here because all earlier output has been read. A short read means the input is
            // truncated.
            if (this.storedBlock) {
                if (this.storedBytesRemaining != 0) {
                    int position = (int)(this.writePosition % BufferSize);
                    int wanted = Math.Min(this.storedBytesRemaining, BufferSize - position);
                    int got = this.ReadBytes(this.window, position, wanted);
                    if (wanted != got) {
                        throw new FormatException(LanvoDex.Actions.PdfNamedAction.b("", 8));
                    }
                    this.storedBytesRemaining -= got;
                    this.writePosition += got;
                    produced = true;
                } else {
                    bool more;
                    // With the stored bytes used up, the next block header decides whether
                    // decoding continues.
                    this.hasBlock = more = this.ReadBlockHeader();
                    produced = more;
                }
            } else {
                produced = this.InflateBlock();
            }
            if (!produced) {
                break;
            }
            // Only the newly written range is passed to UpdateChecksum, split in two when it
            // wraps. For example, from 65000 to 500 covers 65000 to 65535 and then 0 to 500.
            if (written < this.writePosition) {
                int from = (int)(written % BufferSize);
                int to = (int)(this.writePosition % BufferSize);
                if (from >= to) {
                    this.UpdateChecksum(this.window, from, BufferSize - from);
                    if (to > 0) {
                        this.UpdateChecksum(this.window, 0, to);
                    }
                } else {
                    this.UpdateChecksum(this.window, from, to - from);
                }
            }
        }
        // Runs once after the last block, if a zlib wrapper is expected, and aligns to a byte
        // boundary before the trailer is read.
        if (!this.hasBlock && !this.streamFinished && !this.noWrap) {
            this.AlignToByte();
            if (!this.storedBlock && !this.usedDynamicBlock) {
                long expected = this.ReadBigEndianUInt32();
                if (expected != this.checksum && expected != InvalidChecksum) {
                    throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 8));
                }
            }
            this.streamFinished = true;
        }
        return requested - count;
    }
}
