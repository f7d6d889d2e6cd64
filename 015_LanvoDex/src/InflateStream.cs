/*
 * Decodes a zlib-wrapped deflate stream, either as a read-only Stream or one byte at a time, and
 * can hand its output to a PredictorFilter before it reaches the caller. ReadZlibHeader resets the
 * state and checks the two-byte header. Each read method then pulls bytes from a 32 KB circular
 * window and calls FillWindow whenever nothing is pending. FillWindow reads block headers, copies
 * stored bytes, or decodes one Huffman symbol per call into a literal or a back-reference copy.
 * Every decoding step shares one LSB-first bit buffer over BaseStream, and any truncated or
 * malformed input turns into EndOfStream.
 */
using System.IO;

internal class InflateStream : Stream {
    public const int EndOfStream = -1;
    /// <summary>
    /// The window holds the last 32768 output bytes, so back-references can reach at most that far;
    /// WindowMask wraps positions because the size is a power of two.
    /// </summary>
    public const int WindowSize = 32768;
    public const int WindowMask = 32767;
    public const int MaxCodeLength = 15;
    public const int CodeLengthCodeCount = 19;
    public const int LiteralCodeCount = 288;
    public const int DistanceCodeCount = 30;
    public CodeEntry EmptyCode = new CodeEntry(0, 0);
    protected Stream BaseStream;
    private ErrorBehaviorEnum errorBehavior;
    /// <summary>
    /// Circular history buffer: decoded bytes are written here and read back from here, and
    /// back-references copy from earlier positions in it.
    /// </summary>
    private byte[] window = new byte[WindowSize];
    private PredictorFilter predictor;
    /// <summary>
    /// Index of the next byte to hand out; new output from FillWindow is also written starting
    /// here, because FillWindow runs only when availableBytes is zero.
    /// </summary>
    private int windowPosition;
    /// <summary>
    /// Count of decoded bytes, starting at windowPosition, that have not yet been returned.
    /// </summary>
    private int availableBytes;
    /// <summary>
    /// Input bits not yet consumed, kept LSB-first; bitCount says how many of its low bits are
    /// valid.
    /// </summary>
    private int bitBuffer;
    private int bitCount;
    private HuffmanTable literalTable;
    private HuffmanTable distanceTable;
    /// <summary>
    /// True for Huffman-coded blocks and false for stored blocks; FillWindow branches on it.
    /// </summary>
    private bool isCompressedBlock;
    private int storedLength;
    /// <summary>
    /// Set when the next FillWindow must parse a block header. Together with isLastBlock it is the
    /// end-of-data test used by every read loop.
    /// </summary>
    private bool needsBlockHeader;
    private bool isLastBlock;
    /// <summary>
    /// Static lookup tables built once in the static constructor and shared by all instances.
    /// </summary>
    private static int[] CodeLengthOrder;
    private static CodeInfo[] LengthCodes;
    private static CodeInfo[] DistanceCodes;
    private static CodeEntry[] FixedLiteralCodes;
    private static CodeEntry[] FixedDistanceCodes;
    private static HuffmanTable FixedLiteralTable;
    private static HuffmanTable FixedDistanceTable;
    /// <summary>
    /// Holds the literal/length lengths followed directly by the distance lengths of a dynamic
    /// block, so run-length repeats may cross from one part into the other; 288 + 30 = 318 slots
    /// covers the largest allowed total.
    /// </summary>
    private int[] codeLengths = new int[LiteralCodeCount + DistanceCodeCount];

    /// <summary>
    /// predictorType 1 means no prediction and leaves reads going straight to the window; any other
    /// value wraps this stream in a PredictorFilter that receives this instance.
    /// </summary>
    public InflateStream(Stream stream, int predictorType, int colors, int bitsPerComponent,
                   int columns) : this(stream) {
        if (predictorType == 1) {
            predictor = null;
        } else {
            predictor = new PredictorFilter(this, predictorType, colors, bitsPerComponent, columns);
        }
        literalTable.Entries = null;
        distanceTable.Entries = null;
    }

    /// <summary>
    /// Only stores the source stream; decoding state is set by ReadZlibHeader.
    /// </summary>
    public InflateStream(Stream stream) {
        BaseStream = stream;
    }

    /// <summary>
    /// Stores the chosen behavior in errorBehavior.
    /// </summary>
    internal void SetErrorBehavior(ErrorBehaviorEnum behavior) {
        errorBehavior = behavior;
    }

    /// <summary>
    /// Resets every decoding field and consumes the two-byte zlib header. On any check failure it
    /// returns with isLastBlock and needsBlockHeader both true, so every later read returns
    /// EndOfStream at once; only a valid header clears isLastBlock and lets blocks be read.
    /// </summary>
    public void ReadZlibHeader() {
        windowPosition = 0;
        availableBytes = 0;
        bitBuffer = 0;
        bitCount = 0;
        isCompressedBlock = false;
        needsBlockHeader = true;
        isLastBlock = true;
        // Rewinds seekable sources so the header is read from offset 0 even when called again;
        // non-seekable sources are read from where they stand.
        if (BaseStream.CanSeek) {
            BaseStream.Seek(0L, SeekOrigin.Begin);
        }
        int method = BaseStream.ReadByte();
        int flags = BaseStream.ReadByte();
        if (method == EndOfStream || flags == EndOfStream) {
            return;
        }
        // The low four bits of the method byte must be 8 (deflate); 0x78 passes, for example.
        if ((method & 15) != 8) {
            return;
        }
        // The two header bytes read as a big-endian 16-bit number must divide by 31: 0x78, 0x9C
        // gives 30876 = 31 × 996.
        if (((method << 8) + flags) % 31 != 0) {
            return;
        }
        // Bit 5 of the flags byte requests a preset dictionary, which this decoder cannot supply,
        // so such input is treated as empty.
        if ((flags & 32) != 0) {
            return;
        }
        isLastBlock = false;
    }

    /// <summary>
    /// Returns the next output byte (0–255) or EndOfStream, going through the predictor when one
    /// was set up in the constructor.
    /// </summary>
    public int ReadDecodedByte() {
        if (predictor != null) {
            return predictor.ReadPredictedByte();
        }
        // Looped because FillWindow can return without output, as after an end-of-block symbol or
        // a new block header; stops once the last block's end has been reached or any failure
        // called MarkEndOfData.
        while (availableBytes == 0) {
            if (needsBlockHeader && isLastBlock) {
                return EndOfStream;
            }
            FillWindow();
        }
        int value = window[windowPosition];
        // Advances with wrap-around: position 32767 plus 1 masks to 0.
        windowPosition = windowPosition + 1 & WindowMask;
        availableBytes--;
        return value;
    }

    /// <summary>
    /// Same as ReadDecodedByte but leaves windowPosition and availableBytes unchanged, so the next
    /// read returns the same byte; with a predictor it calls ReadNextByte on the predictor instead.
    /// </summary>
    public int PeekByte() {
        if (predictor != null) {
            return predictor.ReadNextByte();
        }
        while (availableBytes == 0) {
            if (needsBlockHeader && isLastBlock) {
                return EndOfStream;
            }
            FillWindow();
        }
        return window[windowPosition];
    }

    /// <summary>
    /// Reads straight from the decoded window and ignores any predictor.
    /// </summary>
    public int ReadBufferedByte() {
        while (availableBytes == 0) {
            if (needsBlockHeader && isLastBlock) {
                return EndOfStream;
            }
            FillWindow();
        }
        int value = window[windowPosition];
        windowPosition = windowPosition + 1 & WindowMask;
        availableBytes--;
        return value;
    }

    /// <summary>
    /// Puts the reader into its terminal state: with both flags set, the read loops return
    /// EndOfStream rather than calling FillWindow again.
    /// </summary>
    private void MarkEndOfData() {
        isLastBlock = true;
        needsBlockHeader = true;
    }

    /// <summary>
    /// Produces the next run of output at windowPosition and sets availableBytes: up to 32768 bytes
    /// for a stored block, one byte for a literal, or the copy length for a back-reference. It may
    /// also produce nothing, after an end-of-block symbol or a failure.
    /// </summary>
    private void FillWindow() {
        // A failed header has already called MarkEndOfData, so returning with no output ends the
        // caller's loop.
        if (needsBlockHeader && !ReadBlockHeader()) {
            return;
        }
        if (!isCompressedBlock) {
            // A stored block longer than the window is handed out in pieces; a 40000-byte block
            // gives 32768 bytes now and 7232 on the next call.
            int count = storedLength < WindowSize ? storedLength : WindowSize;
            int read = 0;
            int position = windowPosition;
            while (read < count) {
                int value = BaseStream.ReadByte();
                if (value == EndOfStream) {
                    MarkEndOfData();
                    break;
                }
                window[position] = (byte)(value & 255);
                read++;
                position = position + 1 & WindowMask;
            }
            availableBytes = read;
            // Subtracts the planned count even if input ran out early; MarkEndOfData has then
            // ended the stream anyway.
            storedLength -= count;
            if (storedLength == 0) {
                needsBlockHeader = true;
            }
            return;
        }
        // In a Huffman block each call decodes one literal/length symbol.
        int symbol = DecodeSymbol(literalTable);
        if (symbol == EndOfStream) {
            MarkEndOfData();
            availableBytes = 0;
            return;
        }
        // Symbols 0–255 are literal bytes placed directly in the window.
        if (symbol < 256) {
            window[windowPosition] = (byte)symbol;
            availableBytes = 1;
            return;
        }
        // Symbol 256 closes the block; the next FillWindow reads a new header, or reading ends if
        // this was the last block.
        if (symbol == 256) {
            needsBlockHeader = true;
            availableBytes = 0;
            return;
        }
        // Symbols 257 and up index LengthCodes from 0.
        symbol -= 257;
        // In LengthCodes the first field is the count of extra bits to read and the second is the
        // base length. Symbol 265 → index 8 → read 1 bit, base 11, so the length is 11 or 12;
        // symbol 257 reads no bits and gives 3.
        int bits = LengthCodes[symbol].BaseValue;
        if (bits > 0 && (bits = ReadBits(bits)) == EndOfStream) {
            MarkEndOfData();
            availableBytes = 0;
            return;
        }
        // Adds the extra-bit value to the base taken from the second field.
        int length = LengthCodes[symbol].ExtraBits + bits;
        int distanceSymbol = DecodeSymbol(distanceTable);
        if (distanceSymbol == EndOfStream) {
            MarkEndOfData();
            availableBytes = 0;
            return;
        }
        // Same scheme for distances: symbol 4 reads 1 extra bit over base 5, giving a distance of
        // 5 or 6.
        bits = DistanceCodes[distanceSymbol].BaseValue;
        if (bits > 0 && (bits = ReadBits(bits)) == EndOfStream) {
            MarkEndOfData();
            availableBytes = 0;
            return;
        }
        int distance = DistanceCodes[distanceSymbol].ExtraBits + bits;
        int target = windowPosition;
        // Source lies distance bytes behind the write position, wrapped within the window.
        int source = windowPosition - distance & WindowMask;
        // Copies byte by byte so an overlap repeats recent output: distance 1 with length 5 writes
        // the previous byte five times.
        for (int i = 0; i < length; i++) {
            window[target] = window[source];
            target = target + 1 & WindowMask;
            source = source + 1 & WindowMask;
        }
        availableBytes = length;
    }

    /// <summary>
    /// Reads the 3-bit block header (bit 0 marks the last block, bits 1–2 the type) and prepares
    /// the tables or stored length. Returns false and ends the stream on truncated input, a bad
    /// dynamic table or the reserved type 3.
    /// </summary>
    private bool ReadBlockHeader() {
        // Drops the previous block's tables so none carries over into a stored block.
        literalTable.Entries = null;
        distanceTable.Entries = null;
        int header = ReadBits(3);
        if ((header & 1) != 0) {
            isLastBlock = true;
        }
        header >>= 1;
        if (header == 0) {
            isCompressedBlock = false;
            int value;
            // Stored blocks start on a byte boundary: the partial byte left in the buffer is
            // discarded before the length fields.
            bitBuffer >>= bitCount & 7;
            bitCount -= bitCount & 7;
            if ((value = ReadBits(8)) == EndOfStream) {
                MarkEndOfData();
                return false;
            }
            // The 16-bit length is little-endian: bytes 0x10, 0x00 give 16.
            storedLength = value & 255;
            if ((value = ReadBits(8)) == EndOfStream) {
                MarkEndOfData();
                return false;
            }
            storedLength |= (value & 255) << 8;
            // The two following bytes are read only to move past them; their values are not
            // checked.
            if (ReadBits(8) == EndOfStream || ReadBits(8) == EndOfStream) {
                MarkEndOfData();
                return false;
            }
            // Clearing the bit buffer here means the stored bytes that follow are taken directly
            // from BaseStream, byte by byte.
            bitBuffer = 0;
            bitCount = 0;
        } else if (header == 1) {
            isCompressedBlock = true;
            UseFixedTables();
        } else if (header == 2) {
            isCompressedBlock = true;
            if (!ReadDynamicTables()) {
                MarkEndOfData();
                return false;
            }
        } else {
            // Type 3 has no meaning here and ends decoding.
            MarkEndOfData();
            return false;
        }
        needsBlockHeader = false;
        return true;
    }

    /// <summary>
    /// Shares the prebuilt static fixed-code arrays rather than copying them; they are never
    /// written through these fields.
    /// </summary>
    private void UseFixedTables() {
        literalTable.Entries = FixedLiteralTable.Entries;
        literalTable.TixneNex = FixedLiteralTable.TixneNex;
        distanceTable.Entries = FixedDistanceTable.Entries;
        distanceTable.TixneNex = FixedDistanceTable.TixneNex;
    }

    /// <summary>
    /// Reads a dynamic block's table description: the counts, the lengths of the code-length code,
    /// and then the run-length-coded lengths of both the literal/length and distance codes. Builds
    /// literalTable and distanceTable from them and returns false on truncation or any count or run
    /// that overruns.
    /// </summary>
    private bool ReadDynamicTables() {
        int[] lengthCodeLengths = new int[CodeLengthCodeCount];
        HuffmanTable codeLengthTable = default(HuffmanTable);
        codeLengthTable.Entries = null;
        // 5 bits + 257 gives 257–288 literal/length codes; distances take 5 bits + 1 (1–32) and
        // code-length codes 4 bits + 4 (4–19).
        int literalCount = ReadBits(5);
        if (literalCount == EndOfStream) {
            return false;
        }
        literalCount += 257;
        int distanceCount = ReadBits(5);
        if (distanceCount == EndOfStream) {
            return false;
        }
        distanceCount++;
        int codeLengthCount = ReadBits(4);
        if (codeLengthCount == EndOfStream) {
            return false;
        }
        codeLengthCount += 4;
        // Rejects counts that would index past the shared tables, such as 31 or 32 distance codes.
        if (literalCount > LiteralCodeCount || distanceCount > DistanceCodeCount || codeLengthCount > CodeLengthCodeCount) {
            return false;
        }
        // The code-length code lengths arrive in CodeLengthOrder order; slots not sent stay 0 and
        // get no code.
        for (int i = 0; i < codeLengthCount; i++) {
            int bits = ReadBits(3);
            lengthCodeLengths[CodeLengthOrder[i]] = bits;
            if (bits == EndOfStream) {
                return false;
            }
        }
        // The code-length code is itself canonical Huffman, with symbols 0–18.
        BuildTable(lengthCodeLengths, 0, CodeLengthCodeCount, ref codeLengthTable);
        int total = literalCount + distanceCount;
        // previous starts at 0, so a 16 at the very start repeats a zero length.
        int previous = 0;
        int index = 0;
        while (index < total) {
            int symbol = DecodeSymbol(codeLengthTable);
            if (symbol == EndOfStream) {
                return false;
            }
            int repeat;
            // 16 repeats the previous length 3–6 times; the run check makes sure no run writes
            // past total.
            if (symbol == 16) {
                if ((repeat = ReadBits(2)) == EndOfStream) {
                    return false;
                }
                repeat += 3;
                if (index + repeat > total) {
                    return false;
                }
                while (repeat > 0) {
                    codeLengths[index++] = previous;
                    repeat--;
                }
            } else if (symbol == 17) {
                // 17 writes 3–10 zero lengths and resets previous to 0.
                if ((repeat = ReadBits(3)) == EndOfStream) {
                    return false;
                }
                repeat += 3;
                if (index + repeat > total) {
                    return false;
                }
                previous = 0;
                while (repeat > 0) {
                    codeLengths[index++] = 0;
                    repeat--;
                }
            } else if (symbol == 18) {
                // 18 writes 11–138 zero lengths: 7 bits plus 11.
                if ((repeat = ReadBits(7)) == EndOfStream) {
                    return false;
                }
                repeat += 11;
                if (index + repeat > total) {
                    return false;
                }
                previous = 0;
                while (repeat > 0) {
                    codeLengths[index++] = 0;
                    repeat--;
                }
            } else {
                // Symbols 0–15 are literal code lengths and become the value a later 16 repeats.
                codeLengths[index++] = previous = symbol;
            }
        }
        // The first literalCount lengths define the literal/length code and the rest define the
        // distance code.
        BuildTable(codeLengths, 0, literalCount, ref literalTable);
        BuildTable(codeLengths, literalCount, distanceCount, ref distanceTable);
        return true;
    }

    /// <summary>
    /// Builds a direct lookup table with 2^TixneNex entries, where TixneNex is the longest code
    /// length. Codes are assigned canonically, shortest first and by symbol order within each
    /// length. Each is stored bit-reversed, because the stream is read LSB-first, and repeated at
    /// every slot whose low bits match it.
    /// </summary>
    private void BuildTable(int[] lengths, int offset, int count, ref HuffmanTable table) {
        table.TixneNex = 0;
        // Zero lengths never raise TixneNex; if all are zero the table has one empty slot and
        // DecodeSymbol reports EndOfStream.
        for (int symbol = 0; symbol < count; symbol++) {
            if (lengths[symbol + offset] > table.TixneNex) {
                table.TixneNex = lengths[symbol + offset];
            }
        }
        // Longest length 9 gives 512 slots.
        int size = 1 << table.TixneNex;
        table.Entries = new CodeEntry[size];
        int code = 0;
        // step is 2^length, the spacing between slots that share a code's low length bits.
        int step = 2;
        for (int length = 1; length <= table.TixneNex; length++) {
            for (int symbol = 0; symbol < count; symbol++) {
                if (lengths[symbol + offset] != length) {
                    continue;
                }
                // Reverses the low length bits of code: length 3, code 0b110 becomes 0b011.
                int reversed = 0;
                int bits = code;
                for (int i = 0; i < length; i++) {
                    reversed = reversed << 1 | bits & 1;
                    bits >>= 1;
                }
                // Worked case, lengths A=1, B=2, C=2: A gets code 0 in slots 0 and 2, B gets code
                // 10 reversed into slot 1, C gets code 11 into slot 3.
                for (int i = reversed; i < size; i += step) {
                    table.Entries[i].Length = (ushort)length;
                    table.Entries[i].Value = (ushort)symbol;
                }
                code++;
            }
            // Moving to the next length appends a zero bit to the next free code, as canonical
            // ordering requires.
            code <<= 1;
            step <<= 1;
        }
    }

    /// <summary>
    /// Returns the next symbol from table, or EndOfStream if the input cannot supply a full valid
    /// code.
    /// </summary>
    private int DecodeSymbol(HuffmanTable table) {
        // Stops filling at end of input instead of failing, so a short code near the end still
        // decodes from the bits already held.
        while (bitCount < table.TixneNex) {
            int value = BaseStream.ReadByte();
            if (value == EndOfStream) {
                break;
            }
            bitBuffer |= (value & 255) << bitCount;
            bitCount += 8;
        }
        // Indexes with the next TixneNex bits; the slot's Length says how many of them the code
        // actually uses.
        CodeEntry entry = table.Entries[bitBuffer & (1 << table.TixneNex) - 1];
        // Fails when no bits remain, when the slot's code needs more bits than are held, or when
        // the slot is empty (Length 0), meaning the bit pattern has no symbol.
        if (bitCount == 0 || bitCount < entry.Length || entry.Length == 0) {
            return EndOfStream;
        }
        bitBuffer >>= entry.Length;
        bitCount -= entry.Length;
        return entry.Value;
    }

    /// <summary>
    /// Returns the next count bits as an integer, first stream bit lowest, or EndOfStream if input
    /// runs out; bits already buffered stay there on failure.
    /// </summary>
    private int ReadBits(int count) {
        while (bitCount < count) {
            int value = BaseStream.ReadByte();
            if (value == EndOfStream) {
                return EndOfStream;
            }
            bitBuffer |= (value & 255) << bitCount;
            bitCount += 8;
        }
        // Mask of count ones: count 3 keeps bitBuffer & 0b111.
        int result = bitBuffer & (1 << count) - 1;
        bitBuffer >>= count;
        bitCount -= count;
        return result;
    }

    /// <summary>
    /// The Stream members below make this a read-only forward stream: Seek, SetLength and Write do
    /// nothing, and Length and Position report 0.
    /// </summary>
    public override void Flush() {
    }

    public override long Seek(long offset, SeekOrigin origin) {
        return 0L;
    }

    public override void SetLength(long value) {
    }

    /// <summary>
    /// Fills buffer one decoded byte at a time; returns fewer than count at end of data and 0 once
    /// the stream is exhausted.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count) {
        int read = 0;
        for (int i = 0; i < count; i++) {
            int value = ReadDecodedByte();
            if (value == EndOfStream) {
                break;
            }
            read++;
            buffer[offset + i] = (byte)value;
        }
        return read;
    }

    public override void Write(byte[] buffer, int offset, int count) {
    }

    public override bool CanRead {
        get {
            return true;
        }
    }

    public override bool CanSeek {
        get {
            return false;
        }
    }

    public override bool CanWrite {
        get {
            return false;
        }
    }

    public override long Length {
        get {
            return 0L;
        }
    }

    public override long Position {
        get {
            return 0L;
        }
        set {
        }
    }

    /// <summary>
    /// Builds the shared tables once per process, before any instance exists.
    /// </summary>
    static InflateStream() {
        // The order in which the code-length code lengths are sent in a dynamic block header.
        CodeLengthOrder = new int[] {
                16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15
            };
        // Lengths for symbols 257–287: first field is the extra-bit count, second the base length.
        // The final entries all give 258.
        LengthCodes = new CodeInfo[] {
                new CodeInfo(0, 3), new CodeInfo(0, 4), new CodeInfo(0, 5), new CodeInfo(0, 6),
                new CodeInfo(0, 7), new CodeInfo(0, 8), new CodeInfo(0, 9), new CodeInfo(0, 10),
                new CodeInfo(1, 11), new CodeInfo(1, 13), new CodeInfo(1, 15), new CodeInfo(1, 17),
                new CodeInfo(2, 19), new CodeInfo(2, 23), new CodeInfo(2, 27), new CodeInfo(2, 31),
                new CodeInfo(3, 35), new CodeInfo(3, 43), new CodeInfo(3, 51), new CodeInfo(3, 59),
                new CodeInfo(4, 67), new CodeInfo(4, 83), new CodeInfo(4, 99), new CodeInfo(4, 115),
                new CodeInfo(5, 131), new CodeInfo(5, 163), new CodeInfo(5, 195), new CodeInfo(5, 227),
                new CodeInfo(0, 258), new CodeInfo(0, 258), new CodeInfo(0, 258)
            };
        // Distance symbols 0–29 in the same layout; the largest base is 24577 with 13 extra bits.
        DistanceCodes = new CodeInfo[] {
                new CodeInfo(0, 1), new CodeInfo(0, 2), new CodeInfo(0, 3), new CodeInfo(0, 4),
                new CodeInfo(1, 5), new CodeInfo(1, 7), new CodeInfo(2, 9), new CodeInfo(2, 13),
                new CodeInfo(3, 17), new CodeInfo(3, 25), new CodeInfo(4, 33), new CodeInfo(4, 49),
                new CodeInfo(5, 65), new CodeInfo(5, 97), new CodeInfo(6, 129), new CodeInfo(6, 193),
                new CodeInfo(7, 257), new CodeInfo(7, 385), new CodeInfo(8, 513), new CodeInfo(8, 769),
                new CodeInfo(9, 1025), new CodeInfo(9, 1537), new CodeInfo(10, 2049), new CodeInfo(10, 3073),
                new CodeInfo(11, 4097), new CodeInfo(11, 6145), new CodeInfo(12, 8193), new CodeInfo(12, 12289),
                new CodeInfo(13, 16385), new CodeInfo(13, 24577)
            };
        // Prebuilt 512-slot lookup for the fixed literal/length code, indexed by the next 9 input
        // bits the way BuildTable would lay it out; slot 0 holds the 7-bit end-of-block code.
        FixedLiteralCodes = new CodeEntry[] {
                new CodeEntry(7, 256), new CodeEntry(8, 80), new CodeEntry(8, 16), new CodeEntry(8, 280), new CodeEntry(7, 272), new CodeEntry(8, 112), new CodeEntry(8, 48), new CodeEntry(9, 192),
                new CodeEntry(7, 264), new CodeEntry(8, 96), new CodeEntry(8, 32), new CodeEntry(9, 160), new CodeEntry(8, 0), new CodeEntry(8, 128), new CodeEntry(8, 64), new CodeEntry(9, 224),
                new CodeEntry(7, 260), new CodeEntry(8, 88), new CodeEntry(8, 24), new CodeEntry(9, 144), new CodeEntry(7, 276), new CodeEntry(8, 120), new CodeEntry(8, 56), new CodeEntry(9, 208),
                new CodeEntry(7, 268), new CodeEntry(8, 104), new CodeEntry(8, 40), new CodeEntry(9, 176), new CodeEntry(8, 8), new CodeEntry(8, 136), new CodeEntry(8, 72), new CodeEntry(9, 240),
                new CodeEntry(7, 258), new CodeEntry(8, 84), new CodeEntry(8, 20), new CodeEntry(8, 284), new CodeEntry(7, 274), new CodeEntry(8, 116), new CodeEntry(8, 52), new CodeEntry(9, 200),
                new CodeEntry(7, 266), new CodeEntry(8, 100), new CodeEntry(8, 36), new CodeEntry(9, 168), new CodeEntry(8, 4), new CodeEntry(8, 132), new CodeEntry(8, 68), new CodeEntry(9, 232),
                new CodeEntry(7, 262), new CodeEntry(8, 92), new CodeEntry(8, 28), new CodeEntry(9, 152), new CodeEntry(7, 278), new CodeEntry(8, 124), new CodeEntry(8, 60), new CodeEntry(9, 216),
                new CodeEntry(7, 270), new CodeEntry(8, 108), new CodeEntry(8, 44), new CodeEntry(9, 184), new CodeEntry(8, 12), new CodeEntry(8, 140), new CodeEntry(8, 76), new CodeEntry(9, 248),
                new CodeEntry(7, 257), new CodeEntry(8, 82), new CodeEntry(8, 18), new CodeEntry(8, 282), new CodeEntry(7, 273), new CodeEntry(8, 114), new CodeEntry(8, 50), new CodeEntry(9, 196),
                new CodeEntry(7, 265), new CodeEntry(8, 98), new CodeEntry(8, 34), new CodeEntry(9, 164), new CodeEntry(8, 2), new CodeEntry(8, 130), new CodeEntry(8, 66), new CodeEntry(9, 228),
                new CodeEntry(7, 261), new CodeEntry(8, 90), new CodeEntry(8, 26), new CodeEntry(9, 148), new CodeEntry(7, 277), new CodeEntry(8, 122), new CodeEntry(8, 58), new CodeEntry(9, 212),
                new CodeEntry(7, 269), new CodeEntry(8, 106), new CodeEntry(8, 42), new CodeEntry(9, 180), new CodeEntry(8, 10), new CodeEntry(8, 138), new CodeEntry(8, 74), new CodeEntry(9, 244),
                new CodeEntry(7, 259), new CodeEntry(8, 86), new CodeEntry(8, 22), new CodeEntry(8, 286), new CodeEntry(7, 275), new CodeEntry(8, 118), new CodeEntry(8, 54), new CodeEntry(9, 204),
                new CodeEntry(7, 267), new CodeEntry(8, 102), new CodeEntry(8, 38), new CodeEntry(9, 172), new CodeEntry(8, 6), new CodeEntry(8, 134), new CodeEntry(8, 70), new CodeEntry(9, 236),
                new CodeEntry(7, 263), new CodeEntry(8, 94), new CodeEntry(8, 30), new CodeEntry(9, 156), new CodeEntry(7, 279), new CodeEntry(8, 126), new CodeEntry(8, 62), new CodeEntry(9, 220),
                new CodeEntry(7, 271), new CodeEntry(8, 110), new CodeEntry(8, 46), new CodeEntry(9, 188), new CodeEntry(8, 14), new CodeEntry(8, 142), new CodeEntry(8, 78), new CodeEntry(9, 252),
                new CodeEntry(7, 256), new CodeEntry(8, 81), new CodeEntry(8, 17), new CodeEntry(8, 281), new CodeEntry(7, 272), new CodeEntry(8, 113), new CodeEntry(8, 49), new CodeEntry(9, 194),
                new CodeEntry(7, 264), new CodeEntry(8, 97), new CodeEntry(8, 33), new CodeEntry(9, 162), new CodeEntry(8, 1), new CodeEntry(8, 129), new CodeEntry(8, 65), new CodeEntry(9, 226),
                new CodeEntry(7, 260), new CodeEntry(8, 89), new CodeEntry(8, 25), new CodeEntry(9, 146), new CodeEntry(7, 276), new CodeEntry(8, 121), new CodeEntry(8, 57), new CodeEntry(9, 210),
                new CodeEntry(7, 268), new CodeEntry(8, 105), new CodeEntry(8, 41), new CodeEntry(9, 178), new CodeEntry(8, 9), new CodeEntry(8, 137), new CodeEntry(8, 73), new CodeEntry(9, 242),
                new CodeEntry(7, 258), new CodeEntry(8, 85), new CodeEntry(8, 21), new CodeEntry(8, 285), new CodeEntry(7, 274), new CodeEntry(8, 117), new CodeEntry(8, 53), new CodeEntry(9, 202),
                new CodeEntry(7, 266), new CodeEntry(8, 101), new CodeEntry(8, 37), new CodeEntry(9, 170), new CodeEntry(8, 5), new CodeEntry(8, 133), new CodeEntry(8, 69), new CodeEntry(9, 234),
                new CodeEntry(7, 262), new CodeEntry(8, 93), new CodeEntry(8, 29), new CodeEntry(9, 154), new CodeEntry(7, 278), new CodeEntry(8, 125), new CodeEntry(8, 61), new CodeEntry(9, 218),
                new CodeEntry(7, 270), new CodeEntry(8, 109), new CodeEntry(8, 45), new CodeEntry(9, 186), new CodeEntry(8, 13), new CodeEntry(8, 141), new CodeEntry(8, 77), new CodeEntry(9, 250),
                new CodeEntry(7, 257), new CodeEntry(8, 83), new CodeEntry(8, 19), new CodeEntry(8, 283), new CodeEntry(7, 273), new CodeEntry(8, 115), new CodeEntry(8, 51), new CodeEntry(9, 198),
                new CodeEntry(7, 265), new CodeEntry(8, 99), new CodeEntry(8, 35), new CodeEntry(9, 166), new CodeEntry(8, 3), new CodeEntry(8, 131), new CodeEntry(8, 67), new CodeEntry(9, 230),
                new CodeEntry(7, 261), new CodeEntry(8, 91), new CodeEntry(8, 27), new CodeEntry(9, 150), new CodeEntry(7, 277), new CodeEntry(8, 123), new CodeEntry(8, 59), new CodeEntry(9, 214),
                new CodeEntry(7, 269), new CodeEntry(8, 107), new CodeEntry(8, 43), new CodeEntry(9, 182), new CodeEntry(8, 11), new CodeEntry(8, 139), new CodeEntry(8, 75), new CodeEntry(9, 246),
                new CodeEntry(7, 259), new CodeEntry(8, 87), new CodeEntry(8, 23), new CodeEntry(8, 287), new CodeEntry(7, 275), new CodeEntry(8, 119), new CodeEntry(8, 55), new CodeEntry(9, 206),
                new CodeEntry(7, 267), new CodeEntry(8, 103), new CodeEntry(8, 39), new CodeEntry(9, 174), new CodeEntry(8, 7), new CodeEntry(8, 135), new CodeEntry(8, 71), new CodeEntry(9, 238),
                new CodeEntry(7, 263), new CodeEntry(8, 95), new CodeEntry(8, 31), new CodeEntry(9, 158), new CodeEntry(7, 279), new CodeEntry(8, 127), new CodeEntry(8, 63), new CodeEntry(9, 222),
                new CodeEntry(7, 271), new CodeEntry(8, 111), new CodeEntry(8, 47), new CodeEntry(9, 190), new CodeEntry(8, 15), new CodeEntry(8, 143), new CodeEntry(8, 79), new CodeEntry(9, 254),
                new CodeEntry(7, 256), new CodeEntry(8, 80), new CodeEntry(8, 16), new CodeEntry(8, 280), new CodeEntry(7, 272), new CodeEntry(8, 112), new CodeEntry(8, 48), new CodeEntry(9, 193),
                new CodeEntry(7, 264), new CodeEntry(8, 96), new CodeEntry(8, 32), new CodeEntry(9, 161), new CodeEntry(8, 0), new CodeEntry(8, 128), new CodeEntry(8, 64), new CodeEntry(9, 225),
                new CodeEntry(7, 260), new CodeEntry(8, 88), new CodeEntry(8, 24), new CodeEntry(9, 145), new CodeEntry(7, 276), new CodeEntry(8, 120), new CodeEntry(8, 56), new CodeEntry(9, 209),
                new CodeEntry(7, 268), new CodeEntry(8, 104), new CodeEntry(8, 40), new CodeEntry(9, 177), new CodeEntry(8, 8), new CodeEntry(8, 136), new CodeEntry(8, 72), new CodeEntry(9, 241),
                new CodeEntry(7, 258), new CodeEntry(8, 84), new CodeEntry(8, 20), new CodeEntry(8, 284), new CodeEntry(7, 274), new CodeEntry(8, 116), new CodeEntry(8, 52), new CodeEntry(9, 201),
                new CodeEntry(7, 266), new CodeEntry(8, 100), new CodeEntry(8, 36), new CodeEntry(9, 169), new CodeEntry(8, 4), new CodeEntry(8, 132), new CodeEntry(8, 68), new CodeEntry(9, 233),
                new CodeEntry(7, 262), new CodeEntry(8, 92), new CodeEntry(8, 28), new CodeEntry(9, 153), new CodeEntry(7, 278), new CodeEntry(8, 124), new CodeEntry(8, 60), new CodeEntry(9, 217),
                new CodeEntry(7, 270), new CodeEntry(8, 108), new CodeEntry(8, 44), new CodeEntry(9, 185), new CodeEntry(8, 12), new CodeEntry(8, 140), new CodeEntry(8, 76), new CodeEntry(9, 249),
                new CodeEntry(7, 257), new CodeEntry(8, 82), new CodeEntry(8, 18), new CodeEntry(8, 282), new CodeEntry(7, 273), new CodeEntry(8, 114), new CodeEntry(8, 50), new CodeEntry(9, 197),
                new CodeEntry(7, 265), new CodeEntry(8, 98), new CodeEntry(8, 34), new CodeEntry(9, 165), new CodeEntry(8, 2), new CodeEntry(8, 130), new CodeEntry(8, 66), new CodeEntry(9, 229),
                new CodeEntry(7, 261), new CodeEntry(8, 90), new CodeEntry(8, 26), new CodeEntry(9, 149), new CodeEntry(7, 277), new CodeEntry(8, 122), new CodeEntry(8, 58), new CodeEntry(9, 213),
                new CodeEntry(7, 269), new CodeEntry(8, 106), new CodeEntry(8, 42), new CodeEntry(9, 181), new CodeEntry(8, 10), new CodeEntry(8, 138), new CodeEntry(8, 74), new CodeEntry(9, 245),
                new CodeEntry(7, 259), new CodeEntry(8, 86), new CodeEntry(8, 22), new CodeEntry(8, 286), new CodeEntry(7, 275), new CodeEntry(8, 118), new CodeEntry(8, 54), new CodeEntry(9, 205),
                new CodeEntry(7, 267), new CodeEntry(8, 102), new CodeEntry(8, 38), new CodeEntry(9, 173), new CodeEntry(8, 6), new CodeEntry(8, 134), new CodeEntry(8, 70), new CodeEntry(9, 237),
                new CodeEntry(7, 263), new CodeEntry(8, 94), new CodeEntry(8, 30), new CodeEntry(9, 157), new CodeEntry(7, 279), new CodeEntry(8, 126), new CodeEntry(8, 62), new CodeEntry(9, 221),
                new CodeEntry(7, 271), new CodeEntry(8, 110), new CodeEntry(8, 46), new CodeEntry(9, 189), new CodeEntry(8, 14), new CodeEntry(8, 142), new CodeEntry(8, 78), new CodeEntry(9, 253),
                new CodeEntry(7, 256), new CodeEntry(8, 81), new CodeEntry(8, 17), new CodeEntry(8, 281), new CodeEntry(7, 272), new CodeEntry(8, 113), new CodeEntry(8, 49), new CodeEntry(9, 195),
                new CodeEntry(7, 264), new CodeEntry(8, 97), new CodeEntry(8, 33), new CodeEntry(9, 163), new CodeEntry(8, 1), new CodeEntry(8, 129), new CodeEntry(8, 65), new CodeEntry(9, 227),
                new CodeEntry(7, 260), new CodeEntry(8, 89), new CodeEntry(8, 25), new CodeEntry(9, 147), new CodeEntry(7, 276), new CodeEntry(8, 121), new CodeEntry(8, 57), new CodeEntry(9, 211),
                new CodeEntry(7, 268), new CodeEntry(8, 105), new CodeEntry(8, 41), new CodeEntry(9, 179), new CodeEntry(8, 9), new CodeEntry(8, 137), new CodeEntry(8, 73), new CodeEntry(9, 243),
                new CodeEntry(7, 258), new CodeEntry(8, 85), new CodeEntry(8, 21), new CodeEntry(8, 285), new CodeEntry(7, 274), new CodeEntry(8, 117), new CodeEntry(8, 53), new CodeEntry(9, 203),
                new CodeEntry(7, 266), new CodeEntry(8, 101), new CodeEntry(8, 37), new CodeEntry(9, 171), new CodeEntry(8, 5), new CodeEntry(8, 133), new CodeEntry(8, 69), new CodeEntry(9, 235),
                new CodeEntry(7, 262), new CodeEntry(8, 93), new CodeEntry(8, 29), new CodeEntry(9, 155), new CodeEntry(7, 278), new CodeEntry(8, 125), new CodeEntry(8, 61), new CodeEntry(9, 219),
                new CodeEntry(7, 270), new CodeEntry(8, 109), new CodeEntry(8, 45), new CodeEntry(9, 187), new CodeEntry(8, 13), new CodeEntry(8, 141), new CodeEntry(8, 77), new CodeEntry(9, 251),
                new CodeEntry(7, 257), new CodeEntry(8, 83), new CodeEntry(8, 19), new CodeEntry(8, 283), new CodeEntry(7, 273), new CodeEntry(8, 115), new CodeEntry(8, 51), new CodeEntry(9, 199),
                new CodeEntry(7, 265), new CodeEntry(8, 99), new CodeEntry(8, 35), new CodeEntry(9, 167), new CodeEntry(8, 3), new CodeEntry(8, 131), new CodeEntry(8, 67), new CodeEntry(9, 231),
                new CodeEntry(7, 261), new CodeEntry(8, 91), new CodeEntry(8, 27), new CodeEntry(9, 151), new CodeEntry(7, 277), new CodeEntry(8, 123), new CodeEntry(8, 59), new CodeEntry(9, 215),
                new CodeEntry(7, 269), new CodeEntry(8, 107), new CodeEntry(8, 43), new CodeEntry(9, 183), new CodeEntry(8, 11), new CodeEntry(8, 139), new CodeEntry(8, 75), new CodeEntry(9, 247),
                new CodeEntry(7, 259), new CodeEntry(8, 87), new CodeEntry(8, 23), new CodeEntry(8, 287), new CodeEntry(7, 275), new CodeEntry(8, 119), new CodeEntry(8, 55), new CodeEntry(9, 207),
                new CodeEntry(7, 267), new CodeEntry(8, 103), new CodeEntry(8, 39), new CodeEntry(9, 175), new CodeEntry(8, 7), new CodeEntry(8, 135), new CodeEntry(8, 71), new CodeEntry(9, 239),
                new CodeEntry(7, 263), new CodeEntry(8, 95), new CodeEntry(8, 31), new CodeEntry(9, 159), new CodeEntry(7, 279), new CodeEntry(8, 127), new CodeEntry(8, 63), new CodeEntry(9, 223),
                new CodeEntry(7, 271), new CodeEntry(8, 111), new CodeEntry(8, 47), new CodeEntry(9, 191), new CodeEntry(8, 15), new CodeEntry(8, 143), new CodeEntry(8, 79), new CodeEntry(9, 255)
            };
        // Prebuilt 32-slot lookup for the fixed distance code, all 5 bits long; slots with Length
        // 0 make DecodeSymbol return EndOfStream.
        FixedDistanceCodes = new CodeEntry[] {
                new CodeEntry(5, 0), new CodeEntry(5, 16), new CodeEntry(5, 8), new CodeEntry(5, 24),
                new CodeEntry(5, 4), new CodeEntry(5, 20), new CodeEntry(5, 12), new CodeEntry(5, 28),
                new CodeEntry(5, 2), new CodeEntry(5, 18), new CodeEntry(5, 10), new CodeEntry(5, 26),
                new CodeEntry(5, 6), new CodeEntry(5, 22), new CodeEntry(5, 14), new CodeEntry(0, 0),
                new CodeEntry(5, 1), new CodeEntry(5, 17), new CodeEntry(5, 9), new CodeEntry(5, 25),
                new CodeEntry(5, 5), new CodeEntry(5, 21), new CodeEntry(5, 13), new CodeEntry(5, 29),
                new CodeEntry(5, 3), new CodeEntry(5, 19), new CodeEntry(5, 11), new CodeEntry(5, 27),
                new CodeEntry(5, 7), new CodeEntry(5, 23), new CodeEntry(5, 15), new CodeEntry(0, 0)
            };
        // The second argument is the number of bits each lookup takes, matching the array sizes
        // 2^9 and 2^5.
        FixedLiteralTable = new HuffmanTable(FixedLiteralCodes, 9);
        FixedDistanceTable = new HuffmanTable(FixedDistanceCodes, 5);
    }

    /// <summary>
    /// One lookup slot: Length is how many bits the code uses and Value the decoded symbol. A
    /// Length of 0 marks an empty slot.
    /// </summary>
    public struct CodeEntry {
        public ushort Length;
        public ushort Value;

        public CodeEntry(ushort length, ushort value) {
            this.Length = length;
            this.Value = value;
        }

        /// <summary>
        /// Matches only when both the length and the symbol agree.
        /// </summary>
        public bool IsSameCode(CodeEntry other) {
            return this.Length == other.Length && this.Value == other.Value;
        }
    }

    /// <summary>
    /// Entries is indexed by the next TixneNex bits; its length must be 2^TixneNex for
    /// DecodeSymbol's mask to stay in range.
    /// </summary>
    public struct HuffmanTable {
        public CodeEntry[] Entries;
        public int TixneNex;

        public HuffmanTable(CodeEntry[] entries, int tixneNex) {
            this.Entries = entries;
            this.TixneNex = tixneNex;
        }
    }

    /// <summary>
    /// Decode parameters for one length or distance symbol; FillWindow reads BaseValue as the
    /// extra-bit count and ExtraBits as the value added to those bits.
    /// </summary>
    public struct CodeInfo {
        public int BaseValue;
        public int ExtraBits;

        public CodeInfo(int baseValue, int extraBits) {
            this.BaseValue = baseValue;
            this.ExtraBits = extraBits;
        }

        /// <summary>
        /// Runs data through a DeflateWriter into memory, calls abdg on the writer, and returns the
        /// bytes collected in the MemoryStream.
        /// </summary>
        public byte[] Compress(byte[] data, params object[] args) {
            MemoryStream output = new MemoryStream();
            DeflateWriter writer = new DeflateWriter(output);
            writer.Write(data, 0, data.Length);
            writer.abdg();
            return output.ToArray();
        }
    }

    /// <summary>
    /// Values that SetErrorBehavior stores in errorBehavior.
    /// </summary>
    internal enum ErrorBehaviorEnum {
        Fail = 0,
        ReturnSuccessBytes = 1
    }
}
