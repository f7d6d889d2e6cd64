/*
 * Decodes zlib-wrapped deflate data from a base stream one byte at a time and exposes it as a
 * read-only Stream, optionally routing reads through an InflateEngine built for a predictor other
 * than 1. ReadHeader checks the two-byte zlib header and arms the decoder; after that, each read
 * calls FillWindow whenever outputAvailable reaches zero, and FillWindow reads a block header, a
 * stored run, a literal or a length/distance match into the 32 KiB circular window. Bits come from
 * the base stream least significant bit first through ReadBits and DecodeSymbol, which share
 * bitBuffer and bitCount, and Huffman codes are looked up in flat tables built by BuildTable or
 * taken from the static fixed tables. End of input and malformed data both end in finalBlock and
 * blockFinished being set, after which the window read methods return -1.
 */
using System.IO;

/// <summary>
/// Read-only stream that inflates zlib/deflate data taken from a backing stream.
/// </summary>
internal class InflaterStream : Stream {
    /// <summary>
    /// The same -1 that ReadDecodedByte, PeekDecodedByte, NextWindowByte, ReadBits and DecodeSymbol
    /// return for end of data or failure.
    /// </summary>
    public const int EndOfData = -1;
    /// <summary>
    /// 32768 bytes, the span of the circular output window; the largest distance code, base 24577
    /// plus 13 extra bits of at most 8191, reaches exactly this far back.
    /// </summary>
    public const int WindowSize = 1 << 15;
    /// <summary>
    /// Because WindowSize is a power of two, "&amp; WindowMask" wraps an index into 0..32767, e.g.
    /// (32767 + 1) &amp; WindowMask is 0 and (5 - 10) &amp; WindowMask is 32763.
    /// </summary>
    public const int WindowMask = WindowSize - 1;
    /// <summary>
    /// Deflate limits: codes of at most 15 bits, 19 code length codes, 288 literal/length codes and
    /// 30 distance codes; ReadDynamicTables checks the declared counts against the last three.
    /// </summary>
    public const int MaxCodeBits = 15;
    public const int MaxCodeLengthCodes = 19;
    public const int MaxLiteralCodes = 288;
    public const int MaxDistanceCodes = 30;
    /// <summary>
    /// Compressed source; ReadHeader may seek it to the start, and every bit read pulls from it one
    /// byte at a time with ReadByte.
    /// </summary>
    protected Stream baseStream;
    /// <summary>
    /// When set, Read returns 0 without touching the decoder.
    /// </summary>
    private bool closed;
    private ErrorBehaviorEnum errorBehavior;
    /// <summary>
    /// Non-null only when the five-argument constructor got a predictor other than 1;
    /// ReadDecodedByte and PeekDecodedByte then delegate to it.
    /// </summary>
    private InflateEngine engine;
    /// <summary>
    /// Window position of the next decoded byte to hand out; it advances as bytes are consumed, and
    /// FillWindow always writes new output starting here.
    /// </summary>
    private int outputIndex;
    /// <summary>
    /// Count of decoded bytes waiting at outputIndex; the read methods call FillWindow only when it
    /// is zero, so new output never overwrites bytes not yet delivered.
    /// </summary>
    private int outputAvailable;
    /// <summary>
    /// Unconsumed input bits, first bit lowest; bits above bitCount stay zero, because bytes are
    /// only ORed in at bitCount and consumed bits are shifted out.
    /// </summary>
    private int bitBuffer;
    private int bitCount;
    /// <summary>
    /// Tables of the current block; Entries is cleared at each block header and then set to the
    /// static fixed arrays or to fresh arrays from BuildTable.
    /// </summary>
    private HuffmanTable literalTable;
    private HuffmanTable distanceTable;
    /// <summary>
    /// True for Huffman-coded blocks (types 1 and 2), false for stored blocks; selects FillWindow's
    /// path.
    /// </summary>
    private bool compressedBlock;
    /// <summary>
    /// Bytes of the current stored block not yet copied into the window.
    /// </summary>
    private int storedRemaining;
    /// <summary>
    /// blockFinished means the next FillWindow must read a new block header; finalBlock means the
    /// current block carries the last-block flag. Both true together is the end-of-data state the
    /// read loops test for.
    /// </summary>
    private bool blockFinished;
    private bool finalBlock;
    /// <summary>
    /// Static tables filled once by the static constructor and shared by every instance.
    /// </summary>
    private static int[] codeLengthOrder;
    private static CodeInfo[] lengthCodes;
    private static CodeInfo[] distanceCodes;
    private static HuffmanEntry[] fixedLiteralEntries;
    private static HuffmanEntry[] fixedDistanceEntries;
    private static HuffmanTable fixedLiteralTable;
    private static HuffmanTable fixedDistanceTable;

    /// <summary>
    /// Value kept by SetErrorBehavior.
    /// </summary>
    internal enum ErrorBehaviorEnum {
        Fail,
        ReturnSuccessBytes,
    }

    /// <summary>
    /// Creates the stream; a predictor other than 1 hands decoding to the inflate engine.
    /// </summary>
    public InflaterStream(Stream input, int predictor, int colors, int bitsPerComponent, int columns) : this(input) {
        // Runs after the chained constructor has stored the base stream and the field initializers
        // have created the window, so the engine is handed a stream that can already read.
        if (predictor == 1) {
            engine = null;
        }
        else {
            engine = new InflateEngine(this, predictor, colors, bitsPerComponent, columns);
        }
        // Both tables start without entries until ReadBlockHeader sets them.
        literalTable.Entries = null;
        distanceTable.Entries = null;
    }

    /// <summary>
    /// An entry with Bits 0, the form DecodeSymbol treats as an invalid code.
    /// </summary>
    public InflaterStream.HuffmanEntry Entry = new InflaterStream.HuffmanEntry(0, 0);

    /// <summary>
    /// Circular buffer holding both pending output and the last 32 KiB of history that
    /// length/distance matches copy from.
    /// </summary>
    private byte[] window = new byte[WindowSize];
    /// <summary>
    /// 318 is 288 literal/length plus 30 distance code lengths, the most a dynamic header can
    /// declare after the range check in ReadDynamicTables; literal lengths come first and distance
    /// lengths follow.
    /// </summary>
    private int[] codeLengths = new int[318];

    /// <summary>
    /// Stores the base stream only. Until ReadHeader runs, blockFinished and finalBlock are both
    /// false, so the first read passes through an empty stored-block step and then reads a block
    /// header straight from the current position of the base stream, with no zlib header check.
    /// </summary>
    public InflaterStream(Stream input) {
        baseStream = input;
    }

    /// <summary>
    /// Stores the behavior on this instance.
    /// </summary>
    internal void SetErrorBehavior(ErrorBehaviorEnum behavior) {
        errorBehavior = behavior;
    }

    /// <summary>
    /// Read and validate the ZLIB header.  Restore the necessary state.
    /// </summary>
    public void ReadHeader() {
        // Output and bit state are reset first so decoding can restart here; blockFinished and
        // finalBlock both true is the end state, so any check below that fails leaves the stream
        // reporting end of data.
        outputIndex = 0;
        outputAvailable = 0;
        bitBuffer = 0;
        bitCount = 0;
        compressedBlock = false;
        blockFinished = true;
        finalBlock = true;
        // On a seekable source decoding restarts at byte 0; otherwise the header is read from the
        // current position.
        if (baseStream.CanSeek) {
            baseStream.Seek(0, SeekOrigin.Begin);
        }
        int first = baseStream.ReadByte();
        int second = baseStream.ReadByte();
        // Fewer than two bytes leaves nothing to decode.
        if (first == -1 || second == -1) {
            return;
        }
        // The low four bits of the first byte must be compression method 8, deflate.
        if ((first & 0x0f) != 8) {
            return;
        }
        // Read as a big-endian 16-bit value the two bytes must be a multiple of 31; e.g. 0x78 0x9C
        // gives 30876 = 31 × 996 and passes.
        if ((((first << 8) + second) % 31) != 0) {
            return;
        }
        // Decoding is armed only when bit 32 of the second byte, the preset-dictionary flag, is
        // clear; 0x9C has it clear, so finalBlock becomes false and the next FillWindow reads the
        // first block header.
        if ((second & 32) == 0) {
            finalBlock = false;
        }
    }

    /// <summary>
    /// Reads a byte from the stream.
    /// </summary>
    /// <returns>the byte read, or -1 on EOF.</returns>
    public int ReadDecodedByte() {
        // With an engine present every byte comes from its owx method instead of the window.
        if (engine != null) {
            return engine.owx();
        }
        // Loops because one FillWindow call can yield no bytes, e.g. after a block header or an
        // end-of-block symbol; it stops on output or on the end state.
        while (outputAvailable == 0) {
            if (blockFinished && finalBlock) {
                return -1;
            }
            FillWindow();
        }
        int data = window[outputIndex];
        // Consumes the byte and wraps the index at the window end.
        outputIndex = (outputIndex + 1) & WindowMask;
        outputAvailable--;
        return data;
    }

    /// <summary>
    /// Returns the next decoded byte without consuming it, or -1 on EOF.
    /// </summary>
    public int PeekDecodedByte() {
        if (engine != null) {
            // With an engine present the peek is answered by its oww method.
            return engine.oww();
        }
        // Same refill loop as ReadDecodedByte, but outputIndex and outputAvailable stay unchanged,
        // so repeated peeks return the same byte until a read consumes it.
        while (outputAvailable == 0) {
            if (blockFinished && finalBlock) {
                return -1;
            }
            FillWindow();
        }
        return window[outputIndex];
    }

    /// <summary>
    /// Reads the next byte from the decoded window, or -1 on EOF.
    /// </summary>
    public int NextWindowByte() {
        // Reads straight from the window even when an engine is present, the same path
        // ReadDecodedByte takes without one.
        while (outputAvailable == 0) {
            if (blockFinished && finalBlock) {
                return -1;
            }
            FillWindow();
        }
        int data = window[outputIndex];
        outputIndex = (outputIndex + 1) & WindowMask;
        outputAvailable--;
        return data;
    }

    /// <summary>
    /// Produces the next output at outputIndex: part or all of a stored run, one literal, or one
    /// match; a block header or an end-of-block symbol yields zero bytes and the caller loops
    /// again.
    /// </summary>
    private void FillWindow() {
        // A failed header read has already set the end state, so returning with outputAvailable
        // still 0 ends the caller's loop.
        if (blockFinished && !ReadBlockHeader()) {
            return;
        }
        if (!compressedBlock) {
            // Stored data is copied in pieces no larger than the window; e.g. 40000 remaining
            // gives 32768 bytes now and 7232 on the next call.
            int length = storedRemaining < WindowSize ? storedRemaining : WindowSize;
            int copied = 0;
            int index = outputIndex;
            while (copied < length) {
                int data = baseStream.ReadByte();
                // A source that ends early cuts the run short; the bytes copied so far are still
                // delivered.
                if (data == -1) {
                    finalBlock = blockFinished = true;
                    break;
                }
                window[index] = (byte)(data & 0xff);
                copied++;
                index = (index + 1) & WindowMask;
            }
            outputAvailable = copied;
            // Subtracts the planned length, not the copied count; after an early end the block is
            // already marked finished above.
            storedRemaining -= length;
            if (storedRemaining == 0) {
                blockFinished = true;
            }
            return;
        }

        // -1 means an invalid code or exhausted input, and either ends all decoding, not only this
        // block.
        int symbol = DecodeSymbol(literalTable);
        if (symbol == -1) {
            finalBlock = blockFinished = true;
            outputAvailable = 0;
            return;
        }
        // A literal 0..255 is one output byte, written at outputIndex where the next read picks it
        // up.
        if (symbol < 256) {
            window[outputIndex] = (byte)symbol;
            outputAvailable = 1;
            return;
        }
        // 256 ends the block; the next FillWindow reads another header unless this block was the
        // final one.
        if (symbol == 256) {
            blockFinished = true;
            outputAvailable = 0;
            return;
        }

        // Symbols 257..287 index lengthCodes from 0; e.g. 266 becomes index 9, CodeInfo(1, 13), so
        // one extra bit gives a length of 13 or 14.
        symbol -= 257;
        int extra = lengthCodes[symbol].ExtraBits;
        if (extra > 0) {
            extra = ReadBits(extra);
            // ReadBits gives -1 only when input runs out, as a successful read is never negative,
            // so an extra value of 0 is still valid.
            if (extra == -1) {
                finalBlock = blockFinished = true;
                outputAvailable = 0;
                return;
            }
        }
        int matchLength = lengthCodes[symbol].BaseValue + extra;

        // Distance symbol; in the fixed table codes 30 and 31 have zero-bit entries and come back
        // as -1.
        int distanceCode = DecodeSymbol(distanceTable);
        if (distanceCode == -1) {
            finalBlock = blockFinished = true;
            outputAvailable = 0;
            return;
        }
        extra = distanceCodes[distanceCode].ExtraBits;
        if (extra > 0) {
            extra = ReadBits(extra);
            if (extra == -1) {
                finalBlock = blockFinished = true;
                outputAvailable = 0;
                return;
            }
        }
        // E.g. distance code 4, CodeInfo(1, 5), with extra bit 1 gives distance 6.
        int distance = distanceCodes[distanceCode].BaseValue + extra;

        // Copies forward one byte at a time from distance bytes behind outputIndex, so an
        // overlapping match repeats freshly written bytes: distance 1 with length 5 writes the
        // previous byte five times. matchLength is at most 258, so the copy stays well inside the
        // window.
        int target = outputIndex;
        int source = (outputIndex - distance) & WindowMask;
        for (int count = 0; count < matchLength; count++) {
            window[target] = window[source];
            target = (target + 1) & WindowMask;
            source = (source + 1) & WindowMask;
        }
        // All copied bytes become pending output starting at outputIndex.
        outputAvailable = matchLength;
    }

    /// <summary>
    /// Reads the three-bit block header and prepares the state for that block type; returns false,
    /// with the end state set, on end of input, a short stored header, the reserved type 3 or bad
    /// dynamic tables.
    /// </summary>
    private bool ReadBlockHeader() {
        // Cleared at every header so a table from an earlier block is never reused.
        literalTable.Entries = null;
        distanceTable.Entries = null;
        // Bit 0 is the last-block flag and bits 1-2 the type. At end of input ReadBits gives -1:
        // its low bit sets finalBlock and the shifted value stays -1, which falls to the invalid
        // branch.
        int header = ReadBits(3);
        if ((header & 1) != 0) {
            finalBlock = true;
        }
        header >>= 1;

        bool valid;
        if (header == 0) {
            compressedBlock = false;
            // Starts false so that running out of input in any of the four length bytes makes the
            // block invalid.
            valid = false;
            // Stored data starts on a byte boundary: the rest of the partial byte is dropped, and
            // whole bytes already in the bit buffer are read before the base stream.
            bitBuffer >>= bitCount & 7;
            bitCount -= bitCount & 7;
            int data = ReadBits(8);
            if (data != -1) {
                // The length is little-endian, low byte first; e.g. bytes 0x10 then 0x01 give 272.
                storedRemaining = data & 0xff;
                data = ReadBits(8);
                if (data != -1) {
                    storedRemaining |= (data & 0xff) << 8;
                    // the one's complement of the length is read and skipped
                    if (ReadBits(8) != -1 && ReadBits(8) != -1) {
                        // The stored bytes are read straight from the base stream, and the bit
                        // buffer is empty by now.
                        bitBuffer = 0;
                        bitCount = 0;
                        valid = true;
                    }
                }
            }
        }
        else if (header == 1) {
            compressedBlock = true;
            // Type 1 uses the fixed code, which needs no further header bits.
            UseFixedTables();
            valid = true;
        }
        else if (header == 2) {
            compressedBlock = true;
            // Type 2 carries its own code definitions right after the header bits.
            valid = ReadDynamicTables();
        }
        else {
            // Type 3 is reserved and fails.
            valid = false;
        }

        if (!valid) {
            finalBlock = blockFinished = true;
            return false;
        }
        // A valid header leaves blockFinished false so FillWindow decodes the block body next.
        blockFinished = false;
        return true;
    }

    /// <summary>
    /// Entries are shared by reference with the static arrays used by every instance, not copied,
    /// so those arrays must stay unchanged.
    /// </summary>
    private void UseFixedTables() {
        literalTable.Entries = fixedLiteralTable.Entries;
        literalTable.Bits = fixedLiteralTable.Bits;
        distanceTable.Entries = fixedDistanceTable.Entries;
        distanceTable.Bits = fixedDistanceTable.Bits;
    }

    /// <summary>
    /// Reads a dynamic block's code definitions: three counts, the code length code lengths, then
    /// all literal/length and distance code lengths in run-length form, and builds both tables from
    /// them. Returns false on end of input or on any count or run that does not fit.
    /// </summary>
    private bool ReadDynamicTables() {
        int[] lengthLengths = new int[19];
        HuffmanTable lengthTable = default(HuffmanTable);
        lengthTable.Entries = null;

        // 5 bits plus 257 gives 257..288 literal/length codes.
        int literalCount = ReadBits(5);
        if (literalCount == -1) {
            return false;
        }
        literalCount += 257;
        // 5 bits plus 1 gives 1..32 distance codes; more than 30 is rejected below.
        int distanceCount = ReadBits(5);
        if (distanceCount == -1) {
            return false;
        }
        distanceCount++;
        // 4 bits plus 4 gives 4..19 code length codes.
        int codeLengthCount = ReadBits(4);
        if (codeLengthCount == -1) {
            return false;
        }
        codeLengthCount += 4;
        if (literalCount > MaxLiteralCodes || distanceCount > MaxDistanceCodes || codeLengthCount > MaxCodeLengthCodes) {
            return false;
        }

        // Code length codes that are not sent keep length 0 and get no table entry.
        for (int i = 0; i < 19; i++) {
            lengthLengths[i] = 0;
        }
        // Lengths arrive in codeLengthOrder order, 3 bits each (0..7); e.g. with codeLengthCount 4
        // only symbols 16, 17, 18 and 0 get a length.
        for (int i = 0; i < codeLengthCount; i++) {
            int value = ReadBits(3);
            lengthLengths[codeLengthOrder[i]] = value;
            if (value == -1) {
                return false;
            }
        }
        // Builds the 19-symbol table used only to decode the length sequence that follows.
        BuildTable(lengthLengths, 0, 19, ref lengthTable);

        // previous is the last explicit length, repeated by symbol 16; it starts at 0 for each
        // block and is reset to 0 by runs of zeros.
        int previous = 0;
        int total = literalCount + distanceCount;
        int index = 0;
        // One sequence covers both tables, so a run may cross from the last literal/length entries
        // into the first distance entries.
        while (index < total) {
            int symbol = DecodeSymbol(lengthTable);
            if (symbol == -1) {
                return false;
            }
            int repeat;
            // Symbol 16: 2 extra bits plus 3 repeat the previous length 3..6 times.
            if (symbol == 16) {
                if ((repeat = ReadBits(2)) == -1) {
                    return false;
                }
                repeat += 3;
                // A run reaching past total fails the whole block rather than being cut short.
                if (index + repeat > total) {
                    return false;
                }
                while (repeat > 0) {
                    codeLengths[index++] = previous;
                    repeat--;
                }
            }
            else if (symbol == 17) {
                if ((repeat = ReadBits(3)) == -1) {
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
            }
            else if (symbol == 18) {
                if ((repeat = ReadBits(7)) == -1) {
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
            }
            else {
                // Symbols 0..15 are explicit code lengths.
                codeLengths[index++] = previous = symbol;
            }
        }

        BuildTable(codeLengths, 0, literalCount, ref literalTable);
        // Distance lengths start at offset literalCount; e.g. literalCount 260 and distanceCount
        // 20 take entries 260..279.
        BuildTable(codeLengths, literalCount, distanceCount, ref distanceTable);
        return true;
    }

    /// <summary>
    /// Builds a lookup table indexed by bit-reversed canonical Huffman codes.
    /// </summary>
    private void BuildTable(int[] lengths, int offset, int count, ref HuffmanTable table) {
        // Table width is the longest code length among the count entries from offset; all-zero
        // lengths give width 0 and one empty entry, which DecodeSymbol always rejects.
        table.Bits = 0;
        for (int i = 0; i < count; i++) {
            if (lengths[i + offset] > table.Bits) {
                table.Bits = lengths[i + offset];
            }
        }

        // E.g. a longest length of 15 gives 32768 entries; indexes that no code fills keep Bits 0
        // and decode as invalid.
        int size = 1 << table.Bits;
        table.Entries = new InflaterStream.HuffmanEntry[size];
        for (int i = 0; i < size; i++) {
            table.Entries[i].Bits = 0;
            table.Entries[i].Value = 0;
        }

        // Canonical codes: shorter lengths first, and within one length consecutive values in
        // symbol order, with code shifted left on each move to the next length. Lengths A=1, B=2,
        // C=2 give A=0, B=10, C=11.
        int code = 0;
        int step = 2;
        for (int bits = 1; bits <= table.Bits; bits++) {
            for (int symbol = 0; symbol < count; symbol++) {
                if (lengths[symbol + offset] != bits) {
                    continue;
                }
                // Deflate sends Huffman code bits most significant first while bitBuffer yields
                // input least significant first, so the code is bit-reversed to match; B's code 10
                // becomes index 1.
                int reversed = 0;
                int remaining = code;
                for (int i = 0; i < bits; i++) {
                    reversed = (reversed << 1) | (remaining & 1);
                    remaining >>= 1;
                }
                // A code of this length fills every index whose low bits equal it, step = 1 <<
                // bits apart; in the example (width 2) A fills 0 and 2, B fills 1 and C fills 3.
                for (int i = reversed; i < size; i += step) {
                    table.Entries[i].Bits = (ushort)bits;
                    table.Entries[i].Value = (ushort)symbol;
                }
                code++;
            }
            code <<= 1;
            step <<= 1;
        }
    }

    /// <summary>
    /// Tops up the bit buffer to the table width if input allows, then decodes one symbol with a
    /// single lookup on the low table.Bits bits. Near end of input the missing high bits read as
    /// zero; a code longer than the real bits left is rejected, as are an index with no code (Bits
    /// 0) and an empty buffer. Only the matched code's bits are consumed, so the rest stay for the
    /// next read.
    /// </summary>
    private int DecodeSymbol(HuffmanTable table) {
        while (bitCount < table.Bits) {
            int data = baseStream.ReadByte();
            if (data == -1) {
                break;
            }
            bitBuffer |= (data & 0xff) << bitCount;
            bitCount += 8;
        }

        HuffmanEntry entry = table.Entries[bitBuffer & ((1 << table.Bits) - 1)];
        if (bitCount == 0 || bitCount < entry.Bits || entry.Bits == 0) {
            return -1; // invalid code
        }
        bitBuffer >>= entry.Bits;
        bitCount -= entry.Bits;
        return entry.Value;
    }

    /// <summary>
    /// Returns the next count bits as a number with the first input bit lowest; e.g. count 3 on an
    /// empty buffer reading byte 0xB5 returns 5 and keeps the five bits 10110. Returns -1 if input
    /// ends first, and bytes already taken stay in the buffer. Calls here use at most 13 bits, so
    /// the buffer never exceeds 20 bits.
    /// </summary>
    private int ReadBits(int count) {
        while (bitCount < count) {
            int data = baseStream.ReadByte();
            if (data == -1) {
                return -1;
            }
            // Each new byte goes above the bits already held, keeping input order from low to
            // high.
            bitBuffer |= (data & 0xff) << bitCount;
            bitCount += 8;
        }
        int value = bitBuffer & ((1 << count) - 1);
        bitBuffer >>= count;
        bitCount -= count;
        return value;
    }

    /// <summary>
    /// Nothing is buffered for writing.
    /// </summary>
    public override void Flush() {
    }

    /// <summary>
    /// This method seeks to the stream position.
    /// </summary>
    /// <remarks>
    /// This stream cannot seek. 
    /// </remarks>
    public override long Seek(long offset, SeekOrigin origin) {
        // The position is not changed; 0 is returned.
        return 0;
    }

    /// <summary>
    /// This method sets the length of the stream.
    /// </summary>
    /// <remarks>
    /// This stream cannot seek. 
    /// </remarks>
    public override void SetLength(long value) {
    }

    /// <summary>
    /// Read data from the stream.
    /// </summary>
    /// <returns>the number of bytes actually read</returns>
    public override int Read(byte[] buffer, int offset, int count) {
        // Pulls one byte at a time through ReadDecodedByte, so engine output and window output
        // take the same path; returns fewer than count only at end of data, e.g. 4 when 10 are
        // asked with 4 left, and 0 on every later call.
        int read = 0;
        if (closed) {
            return read;
        }
        for (int index = 0; index < count; index++) {
            int data = ReadDecodedByte();
            if (data == -1) {
                break;
            }
            buffer[offset + index] = (byte)data;
            read++;
        }
        return read;
    }

    /// <summary>
    /// Writing is not supported; the data is ignored.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count) {
    }

    /// <summary>
    /// Returns true.
    /// </summary>
    public override bool CanRead {
        get {
            return true;
        }
    }

    /// <summary>
    /// Returns false.
    /// </summary>
    public override bool CanSeek {
        get {
            return false;
        }
    }

    /// <summary>
    /// Returns false.
    /// </summary>
    public override bool CanWrite {
        get {
            return false;
        }
    }

    /// <summary>
    /// This property always returns zero.
    /// </summary>
    public override long Length {
        get {
            return (0);
        }
    }

    /// <summary>
    /// This property always returns zero.
    /// </summary>
    public override long Position {
        get {
            return 0;
        }
        // Setting the position has no effect.
        set {
        }
    }

    /// <summary>
    /// Fills the shared lookup tables once, before any instance uses them.
    /// </summary>
    static InflaterStream() {
        // Order in which a dynamic header lists the 3-bit lengths of the 19 code length codes;
        // ReadDynamicTables stores the i-th value read at symbol codeLengthOrder[i].
        codeLengthOrder = new int[] {
            16,
            17,
            18,
            0,
            8,
            7,
            9,
            6,
            10,
            5,
            11,
            4,
            12,
            3,
            13,
            2,
            14,
            1,
            15
        };
        // Indexed by length symbol minus 257, as extra bits then base; the largest reachable
        // length is 227 + 31 = 258, and the last three entries all give 258 with no extra bits.
        lengthCodes = new InflaterStream.CodeInfo[] {
            new InflaterStream.CodeInfo(0, 3),
            new InflaterStream.CodeInfo(0, 4),
            new InflaterStream.CodeInfo(0, 5),
            new InflaterStream.CodeInfo(0, 6),
            new InflaterStream.CodeInfo(0, 7),
            new InflaterStream.CodeInfo(0, 8),
            new InflaterStream.CodeInfo(0, 9),
            new InflaterStream.CodeInfo(0, 10),
            new InflaterStream.CodeInfo(1, 11),
            new InflaterStream.CodeInfo(1, 13),
            new InflaterStream.CodeInfo(1, 15),
            new InflaterStream.CodeInfo(1, 17),
            new InflaterStream.CodeInfo(2, 19),
            new InflaterStream.CodeInfo(2, 23),
            new InflaterStream.CodeInfo(2, 27),
            new InflaterStream.CodeInfo(2, 31),
            new InflaterStream.CodeInfo(3, 35),
            new InflaterStream.CodeInfo(3, 43),
            new InflaterStream.CodeInfo(3, 51),
            new InflaterStream.CodeInfo(3, 59),
            new InflaterStream.CodeInfo(4, 67),
            new InflaterStream.CodeInfo(4, 83),
            new InflaterStream.CodeInfo(4, 99),
            new InflaterStream.CodeInfo(4, 115),
            new InflaterStream.CodeInfo(5, 131),
            new InflaterStream.CodeInfo(5, 163),
            new InflaterStream.CodeInfo(5, 195),
            new InflaterStream.CodeInfo(5, 227),
            new InflaterStream.CodeInfo(0, 258),
            new InflaterStream.CodeInfo(0, 258),
            new InflaterStream.CodeInfo(0, 258)
        };
        // Indexed by distance symbol 0..29, as extra bits then base; e.g. code 29 covers
        // 24577..32768, the full window.
        distanceCodes = new InflaterStream.CodeInfo[] {
            new InflaterStream.CodeInfo(0, 1),
            new InflaterStream.CodeInfo(0, 2),
            new InflaterStream.CodeInfo(0, 3),
            new InflaterStream.CodeInfo(0, 4),
            new InflaterStream.CodeInfo(1, 5),
            new InflaterStream.CodeInfo(1, 7),
            new InflaterStream.CodeInfo(2, 9),
            new InflaterStream.CodeInfo(2, 13),
            new InflaterStream.CodeInfo(3, 17),
            new InflaterStream.CodeInfo(3, 25),
            new InflaterStream.CodeInfo(4, 33),
            new InflaterStream.CodeInfo(4, 49),
            new InflaterStream.CodeInfo(5, 65),
            new InflaterStream.CodeInfo(5, 97),
            new InflaterStream.CodeInfo(6, 129),
            new InflaterStream.CodeInfo(6, 193),
            new InflaterStream.CodeInfo(7, 257),
            new InflaterStream.CodeInfo(7, 385),
            new InflaterStream.CodeInfo(8, 513),
            new InflaterStream.CodeInfo(8, 769),
            new InflaterStream.CodeInfo(9, 1025),
            new InflaterStream.CodeInfo(9, 1537),
            new InflaterStream.CodeInfo(10, 2049),
            new InflaterStream.CodeInfo(10, 3073),
            new InflaterStream.CodeInfo(11, 4097),
            new InflaterStream.CodeInfo(11, 6145),
            new InflaterStream.CodeInfo(12, 8193),
            new InflaterStream.CodeInfo(12, 12289),
            new InflaterStream.CodeInfo(13, 16385),
            new InflaterStream.CodeInfo(13, 24577)
        };
        // The fixed literal/length code as a 9-bit lookup table of 512 entries indexed by the
        // bit-reversed next input bits; each entry holds its code length (7, 8 or 9) and symbol,
        // so codes shorter than 9 bits appear at several indexes.
        fixedLiteralEntries = new HuffmanEntry[] {
            new HuffmanEntry(7, 256),
            new HuffmanEntry(8, 80),
            new HuffmanEntry(8, 16),
            new HuffmanEntry(8, 280),
            new HuffmanEntry(7, 272),
            new HuffmanEntry(8, 112),
            new HuffmanEntry(8, 48),
            new HuffmanEntry(9, 192),
            new HuffmanEntry(7, 264),
            new HuffmanEntry(8, 96),
            new HuffmanEntry(8, 32),
            new HuffmanEntry(9, 160),
            new HuffmanEntry(8, 0),
            new HuffmanEntry(8, 128),
            new HuffmanEntry(8, 64),
            new HuffmanEntry(9, 224),
            new HuffmanEntry(7, 260),
            new HuffmanEntry(8, 88),
            new HuffmanEntry(8, 24),
            new HuffmanEntry(9, 144),
            new HuffmanEntry(7, 276),
            new HuffmanEntry(8, 120),
            new HuffmanEntry(8, 56),
            new HuffmanEntry(9, 208),
            new HuffmanEntry(7, 268),
            new HuffmanEntry(8, 104),
            new HuffmanEntry(8, 40),
            new HuffmanEntry(9, 176),
            new HuffmanEntry(8, 8),
            new HuffmanEntry(8, 136),
            new HuffmanEntry(8, 72),
            new HuffmanEntry(9, 240),
            new HuffmanEntry(7, 258),
            new HuffmanEntry(8, 84),
            new HuffmanEntry(8, 20),
            new HuffmanEntry(8, 284),
            new HuffmanEntry(7, 274),
            new HuffmanEntry(8, 116),
            new HuffmanEntry(8, 52),
            new HuffmanEntry(9, 200),
            new HuffmanEntry(7, 266),
            new HuffmanEntry(8, 100),
            new HuffmanEntry(8, 36),
            new HuffmanEntry(9, 168),
            new HuffmanEntry(8, 4),
            new HuffmanEntry(8, 132),
            new HuffmanEntry(8, 68),
            new HuffmanEntry(9, 232),
            new HuffmanEntry(7, 262),
            new HuffmanEntry(8, 92),
            new HuffmanEntry(8, 28),
            new HuffmanEntry(9, 152),
            new HuffmanEntry(7, 278),
            new HuffmanEntry(8, 124),
            new HuffmanEntry(8, 60),
            new HuffmanEntry(9, 216),
            new HuffmanEntry(7, 270),
            new HuffmanEntry(8, 108),
            new HuffmanEntry(8, 44),
            new HuffmanEntry(9, 184),
            new HuffmanEntry(8, 12),
            new HuffmanEntry(8, 140),
            new HuffmanEntry(8, 76),
            new HuffmanEntry(9, 248),
            new HuffmanEntry(7, 257),
            new HuffmanEntry(8, 82),
            new HuffmanEntry(8, 18),
            new HuffmanEntry(8, 282),
            new HuffmanEntry(7, 273),
            new HuffmanEntry(8, 114),
            new HuffmanEntry(8, 50),
            new HuffmanEntry(9, 196),
            new HuffmanEntry(7, 265),
            new HuffmanEntry(8, 98),
            new HuffmanEntry(8, 34),
            new HuffmanEntry(9, 164),
            new HuffmanEntry(8, 2),
            new HuffmanEntry(8, 130),
            new HuffmanEntry(8, 66),
            new HuffmanEntry(9, 228),
            new HuffmanEntry(7, 261),
            new HuffmanEntry(8, 90),
            new HuffmanEntry(8, 26),
            new HuffmanEntry(9, 148),
            new HuffmanEntry(7, 277),
            new HuffmanEntry(8, 122),
            new HuffmanEntry(8, 58),
            new HuffmanEntry(9, 212),
            new HuffmanEntry(7, 269),
            new HuffmanEntry(8, 106),
            new HuffmanEntry(8, 42),
            new HuffmanEntry(9, 180),
            new HuffmanEntry(8, 10),
            new HuffmanEntry(8, 138),
            new HuffmanEntry(8, 74),
            new HuffmanEntry(9, 244),
            new HuffmanEntry(7, 259),
            new HuffmanEntry(8, 86),
            new HuffmanEntry(8, 22),
            new HuffmanEntry(8, 286),
            new HuffmanEntry(7, 275),
            new HuffmanEntry(8, 118),
            new HuffmanEntry(8, 54),
            new HuffmanEntry(9, 204),
            new HuffmanEntry(7, 267),
            new HuffmanEntry(8, 102),
            new HuffmanEntry(8, 38),
            new HuffmanEntry(9, 172),
            new HuffmanEntry(8, 6),
            new HuffmanEntry(8, 134),
            new HuffmanEntry(8, 70),
            new HuffmanEntry(9, 236),
            new HuffmanEntry(7, 263),
            new HuffmanEntry(8, 94),
            new HuffmanEntry(8, 30),
            new HuffmanEntry(9, 156),
            new HuffmanEntry(7, 279),
            new HuffmanEntry(8, 126),
            new HuffmanEntry(8, 62),
            new HuffmanEntry(9, 220),
            new HuffmanEntry(7, 271),
            new HuffmanEntry(8, 110),
            new HuffmanEntry(8, 46),
            new HuffmanEntry(9, 188),
            new HuffmanEntry(8, 14),
            new HuffmanEntry(8, 142),
            new HuffmanEntry(8, 78),
            new HuffmanEntry(9, 252),
            new HuffmanEntry(7, 256),
            new HuffmanEntry(8, 81),
            new HuffmanEntry(8, 17),
            new HuffmanEntry(8, 281),
            new HuffmanEntry(7, 272),
            new HuffmanEntry(8, 113),
            new HuffmanEntry(8, 49),
            new HuffmanEntry(9, 194),
            new HuffmanEntry(7, 264),
            new HuffmanEntry(8, 97),
            new HuffmanEntry(8, 33),
            new HuffmanEntry(9, 162),
            new HuffmanEntry(8, 1),
            new HuffmanEntry(8, 129),
            new HuffmanEntry(8, 65),
            new HuffmanEntry(9, 226),
            new HuffmanEntry(7, 260),
            new HuffmanEntry(8, 89),
            new HuffmanEntry(8, 25),
            new HuffmanEntry(9, 146),
            new HuffmanEntry(7, 276),
            new HuffmanEntry(8, 121),
            new HuffmanEntry(8, 57),
            new HuffmanEntry(9, 210),
            new HuffmanEntry(7, 268),
            new HuffmanEntry(8, 105),
            new HuffmanEntry(8, 41),
            new HuffmanEntry(9, 178),
            new HuffmanEntry(8, 9),
            new HuffmanEntry(8, 137),
            new HuffmanEntry(8, 73),
            new HuffmanEntry(9, 242),
            new HuffmanEntry(7, 258),
            new HuffmanEntry(8, 85),
            new HuffmanEntry(8, 21),
            new HuffmanEntry(8, 285),
            new HuffmanEntry(7, 274),
            new HuffmanEntry(8, 117),
            new HuffmanEntry(8, 53),
            new HuffmanEntry(9, 202),
            new HuffmanEntry(7, 266),
            new HuffmanEntry(8, 101),
            new HuffmanEntry(8, 37),
            new HuffmanEntry(9, 170),
            new HuffmanEntry(8, 5),
            new HuffmanEntry(8, 133),
            new HuffmanEntry(8, 69),
            new HuffmanEntry(9, 234),
            new HuffmanEntry(7, 262),
            new HuffmanEntry(8, 93),
            new HuffmanEntry(8, 29),
            new HuffmanEntry(9, 154),
            new HuffmanEntry(7, 278),
            new HuffmanEntry(8, 125),
            new HuffmanEntry(8, 61),
            new HuffmanEntry(9, 218),
            new HuffmanEntry(7, 270),
            new HuffmanEntry(8, 109),
            new HuffmanEntry(8, 45),
            new HuffmanEntry(9, 186),
            new HuffmanEntry(8, 13),
            new HuffmanEntry(8, 141),
            new HuffmanEntry(8, 77),
            new HuffmanEntry(9, 250),
            new HuffmanEntry(7, 257),
            new HuffmanEntry(8, 83),
            new HuffmanEntry(8, 19),
            new HuffmanEntry(8, 283),
            new HuffmanEntry(7, 273),
            new HuffmanEntry(8, 115),
            new HuffmanEntry(8, 51),
            new HuffmanEntry(9, 198),
            new HuffmanEntry(7, 265),
            new HuffmanEntry(8, 99),
            new HuffmanEntry(8, 35),
            new HuffmanEntry(9, 166),
            new HuffmanEntry(8, 3),
            new HuffmanEntry(8, 131),
            new HuffmanEntry(8, 67),
            new HuffmanEntry(9, 230),
            new HuffmanEntry(7, 261),
            new HuffmanEntry(8, 91),
            new HuffmanEntry(8, 27),
            new HuffmanEntry(9, 150),
            new HuffmanEntry(7, 277),
            new HuffmanEntry(8, 123),
            new HuffmanEntry(8, 59),
            new HuffmanEntry(9, 214),
            new HuffmanEntry(7, 269),
            new HuffmanEntry(8, 107),
            new HuffmanEntry(8, 43),
            new HuffmanEntry(9, 182),
            new HuffmanEntry(8, 11),
            new HuffmanEntry(8, 139),
            new HuffmanEntry(8, 75),
            new HuffmanEntry(9, 246),
            new HuffmanEntry(7, 259),
            new HuffmanEntry(8, 87),
            new HuffmanEntry(8, 23),
            new HuffmanEntry(8, 287),
            new HuffmanEntry(7, 275),
            new HuffmanEntry(8, 119),
            new HuffmanEntry(8, 55),
            new HuffmanEntry(9, 206),
            new HuffmanEntry(7, 267),
            new HuffmanEntry(8, 103),
            new HuffmanEntry(8, 39),
            new HuffmanEntry(9, 174),
            new HuffmanEntry(8, 7),
            new HuffmanEntry(8, 135),
            new HuffmanEntry(8, 71),
            new HuffmanEntry(9, 238),
            new HuffmanEntry(7, 263),
            new HuffmanEntry(8, 95),
            new HuffmanEntry(8, 31),
            new HuffmanEntry(9, 158),
            new HuffmanEntry(7, 279),
            new HuffmanEntry(8, 127),
            new HuffmanEntry(8, 63),
            new HuffmanEntry(9, 222),
            new HuffmanEntry(7, 271),
            new HuffmanEntry(8, 111),
            new HuffmanEntry(8, 47),
            new HuffmanEntry(9, 190),
            new HuffmanEntry(8, 15),
            new HuffmanEntry(8, 143),
            new HuffmanEntry(8, 79),
            new HuffmanEntry(9, 254),
            new HuffmanEntry(7, 256),
            new HuffmanEntry(8, 80),
            new HuffmanEntry(8, 16),
            new HuffmanEntry(8, 280),
            new HuffmanEntry(7, 272),
            new HuffmanEntry(8, 112),
            new HuffmanEntry(8, 48),
            new HuffmanEntry(9, 193),
            new HuffmanEntry(7, 264),
            new HuffmanEntry(8, 96),
            new HuffmanEntry(8, 32),
            new HuffmanEntry(9, 161),
            new HuffmanEntry(8, 0),
            new HuffmanEntry(8, 128),
            new HuffmanEntry(8, 64),
            new HuffmanEntry(9, 225),
            new HuffmanEntry(7, 260),
            new HuffmanEntry(8, 88),
            new HuffmanEntry(8, 24),
            new HuffmanEntry(9, 145),
            new HuffmanEntry(7, 276),
            new HuffmanEntry(8, 120),
            new HuffmanEntry(8, 56),
            new HuffmanEntry(9, 209),
            new HuffmanEntry(7, 268),
            new HuffmanEntry(8, 104),
            new HuffmanEntry(8, 40),
            new HuffmanEntry(9, 177),
            new HuffmanEntry(8, 8),
            new HuffmanEntry(8, 136),
            new HuffmanEntry(8, 72),
            new HuffmanEntry(9, 241),
            new HuffmanEntry(7, 258),
            new HuffmanEntry(8, 84),
            new HuffmanEntry(8, 20),
            new HuffmanEntry(8, 284),
            new HuffmanEntry(7, 274),
            new HuffmanEntry(8, 116),
            new HuffmanEntry(8, 52),
            new HuffmanEntry(9, 201),
            new HuffmanEntry(7, 266),
            new HuffmanEntry(8, 100),
            new HuffmanEntry(8, 36),
            new HuffmanEntry(9, 169),
            new HuffmanEntry(8, 4),
            new HuffmanEntry(8, 132),
            new HuffmanEntry(8, 68),
            new HuffmanEntry(9, 233),
            new HuffmanEntry(7, 262),
            new HuffmanEntry(8, 92),
            new HuffmanEntry(8, 28),
            new HuffmanEntry(9, 153),
            new HuffmanEntry(7, 278),
            new HuffmanEntry(8, 124),
            new HuffmanEntry(8, 60),
            new HuffmanEntry(9, 217),
            new HuffmanEntry(7, 270),
            new HuffmanEntry(8, 108),
            new HuffmanEntry(8, 44),
            new HuffmanEntry(9, 185),
            new HuffmanEntry(8, 12),
            new HuffmanEntry(8, 140),
            new HuffmanEntry(8, 76),
            new HuffmanEntry(9, 249),
            new HuffmanEntry(7, 257),
            new HuffmanEntry(8, 82),
            new HuffmanEntry(8, 18),
            new HuffmanEntry(8, 282),
            new HuffmanEntry(7, 273),
            new HuffmanEntry(8, 114),
            new HuffmanEntry(8, 50),
            new HuffmanEntry(9, 197),
            new HuffmanEntry(7, 265),
            new HuffmanEntry(8, 98),
            new HuffmanEntry(8, 34),
            new HuffmanEntry(9, 165),
            new HuffmanEntry(8, 2),
            new HuffmanEntry(8, 130),
            new HuffmanEntry(8, 66),
            new HuffmanEntry(9, 229),
            new HuffmanEntry(7, 261),
            new HuffmanEntry(8, 90),
            new HuffmanEntry(8, 26),
            new HuffmanEntry(9, 149),
            new HuffmanEntry(7, 277),
            new HuffmanEntry(8, 122),
            new HuffmanEntry(8, 58),
            new HuffmanEntry(9, 213),
            new HuffmanEntry(7, 269),
            new HuffmanEntry(8, 106),
            new HuffmanEntry(8, 42),
            new HuffmanEntry(9, 181),
            new HuffmanEntry(8, 10),
            new HuffmanEntry(8, 138),
            new HuffmanEntry(8, 74),
            new HuffmanEntry(9, 245),
            new HuffmanEntry(7, 259),
            new HuffmanEntry(8, 86),
            new HuffmanEntry(8, 22),
            new HuffmanEntry(8, 286),
            new HuffmanEntry(7, 275),
            new HuffmanEntry(8, 118),
            new HuffmanEntry(8, 54),
            new HuffmanEntry(9, 205),
            new HuffmanEntry(7, 267),
            new HuffmanEntry(8, 102),
            new HuffmanEntry(8, 38),
            new HuffmanEntry(9, 173),
            new HuffmanEntry(8, 6),
            new HuffmanEntry(8, 134),
            new HuffmanEntry(8, 70),
            new HuffmanEntry(9, 237),
            new HuffmanEntry(7, 263),
            new HuffmanEntry(8, 94),
            new HuffmanEntry(8, 30),
            new HuffmanEntry(9, 157),
            new HuffmanEntry(7, 279),
            new HuffmanEntry(8, 126),
            new HuffmanEntry(8, 62),
            new HuffmanEntry(9, 221),
            new HuffmanEntry(7, 271),
            new HuffmanEntry(8, 110),
            new HuffmanEntry(8, 46),
            new HuffmanEntry(9, 189),
            new HuffmanEntry(8, 14),
            new HuffmanEntry(8, 142),
            new HuffmanEntry(8, 78),
            new HuffmanEntry(9, 253),
            new HuffmanEntry(7, 256),
            new HuffmanEntry(8, 81),
            new HuffmanEntry(8, 17),
            new HuffmanEntry(8, 281),
            new HuffmanEntry(7, 272),
            new HuffmanEntry(8, 113),
            new HuffmanEntry(8, 49),
            new HuffmanEntry(9, 195),
            new HuffmanEntry(7, 264),
            new HuffmanEntry(8, 97),
            new HuffmanEntry(8, 33),
            new HuffmanEntry(9, 163),
            new HuffmanEntry(8, 1),
            new HuffmanEntry(8, 129),
            new HuffmanEntry(8, 65),
            new HuffmanEntry(9, 227),
            new HuffmanEntry(7, 260),
            new HuffmanEntry(8, 89),
            new HuffmanEntry(8, 25),
            new HuffmanEntry(9, 147),
            new HuffmanEntry(7, 276),
            new HuffmanEntry(8, 121),
            new HuffmanEntry(8, 57),
            new HuffmanEntry(9, 211),
            new HuffmanEntry(7, 268),
            new HuffmanEntry(8, 105),
            new HuffmanEntry(8, 41),
            new HuffmanEntry(9, 179),
            new HuffmanEntry(8, 9),
            new HuffmanEntry(8, 137),
            new HuffmanEntry(8, 73),
            new HuffmanEntry(9, 243),
            new HuffmanEntry(7, 258),
            new HuffmanEntry(8, 85),
            new HuffmanEntry(8, 21),
            new HuffmanEntry(8, 285),
            new HuffmanEntry(7, 274),
            new HuffmanEntry(8, 117),
            new HuffmanEntry(8, 53),
            new HuffmanEntry(9, 203),
            new HuffmanEntry(7, 266),
            new HuffmanEntry(8, 101),
            new HuffmanEntry(8, 37),
            new HuffmanEntry(9, 171),
            new HuffmanEntry(8, 5),
            new HuffmanEntry(8, 133),
            new HuffmanEntry(8, 69),
            new HuffmanEntry(9, 235),
            new HuffmanEntry(7, 262),
            new HuffmanEntry(8, 93),
            new HuffmanEntry(8, 29),
            new HuffmanEntry(9, 155),
            new HuffmanEntry(7, 278),
            new HuffmanEntry(8, 125),
            new HuffmanEntry(8, 61),
            new HuffmanEntry(9, 219),
            new HuffmanEntry(7, 270),
            new HuffmanEntry(8, 109),
            new HuffmanEntry(8, 45),
            new HuffmanEntry(9, 187),
            new HuffmanEntry(8, 13),
            new HuffmanEntry(8, 141),
            new HuffmanEntry(8, 77),
            new HuffmanEntry(9, 251),
            new HuffmanEntry(7, 257),
            new HuffmanEntry(8, 83),
            new HuffmanEntry(8, 19),
            new HuffmanEntry(8, 283),
            new HuffmanEntry(7, 273),
            new HuffmanEntry(8, 115),
            new HuffmanEntry(8, 51),
            new HuffmanEntry(9, 199),
            new HuffmanEntry(7, 265),
            new HuffmanEntry(8, 99),
            new HuffmanEntry(8, 35),
            new HuffmanEntry(9, 167),
            new HuffmanEntry(8, 3),
            new HuffmanEntry(8, 131),
            new HuffmanEntry(8, 67),
            new HuffmanEntry(9, 231),
            new HuffmanEntry(7, 261),
            new HuffmanEntry(8, 91),
            new HuffmanEntry(8, 27),
            new HuffmanEntry(9, 151),
            new HuffmanEntry(7, 277),
            new HuffmanEntry(8, 123),
            new HuffmanEntry(8, 59),
            new HuffmanEntry(9, 215),
            new HuffmanEntry(7, 269),
            new HuffmanEntry(8, 107),
            new HuffmanEntry(8, 43),
            new HuffmanEntry(9, 183),
            new HuffmanEntry(8, 11),
            new HuffmanEntry(8, 139),
            new HuffmanEntry(8, 75),
            new HuffmanEntry(9, 247),
            new HuffmanEntry(7, 259),
            new HuffmanEntry(8, 87),
            new HuffmanEntry(8, 23),
            new HuffmanEntry(8, 287),
            new HuffmanEntry(7, 275),
            new HuffmanEntry(8, 119),
            new HuffmanEntry(8, 55),
            new HuffmanEntry(9, 207),
            new HuffmanEntry(7, 267),
            new HuffmanEntry(8, 103),
            new HuffmanEntry(8, 39),
            new HuffmanEntry(9, 175),
            new HuffmanEntry(8, 7),
            new HuffmanEntry(8, 135),
            new HuffmanEntry(8, 71),
            new HuffmanEntry(9, 239),
            new HuffmanEntry(7, 263),
            new HuffmanEntry(8, 95),
            new HuffmanEntry(8, 31),
            new HuffmanEntry(9, 159),
            new HuffmanEntry(7, 279),
            new HuffmanEntry(8, 127),
            new HuffmanEntry(8, 63),
            new HuffmanEntry(9, 223),
            new HuffmanEntry(7, 271),
            new HuffmanEntry(8, 111),
            new HuffmanEntry(8, 47),
            new HuffmanEntry(9, 191),
            new HuffmanEntry(8, 15),
            new HuffmanEntry(8, 143),
            new HuffmanEntry(8, 79),
            new HuffmanEntry(9, 255)
        };
        // The fixed distance code: 32 five-bit entries indexed by the reversed code; the two
        // entries with Bits 0 stand for codes 30 and 31, which DecodeSymbol rejects.
        fixedDistanceEntries = new HuffmanEntry[] {
            new HuffmanEntry(5, 0),
            new HuffmanEntry(5, 16),
            new HuffmanEntry(5, 8),
            new HuffmanEntry(5, 24),
            new HuffmanEntry(5, 4),
            new HuffmanEntry(5, 20),
            new HuffmanEntry(5, 12),
            new HuffmanEntry(5, 28),
            new HuffmanEntry(5, 2),
            new HuffmanEntry(5, 18),
            new HuffmanEntry(5, 10),
            new HuffmanEntry(5, 26),
            new HuffmanEntry(5, 6),
            new HuffmanEntry(5, 22),
            new HuffmanEntry(5, 14),
            new HuffmanEntry(0, 0),
            new HuffmanEntry(5, 1),
            new HuffmanEntry(5, 17),
            new HuffmanEntry(5, 9),
            new HuffmanEntry(5, 25),
            new HuffmanEntry(5, 5),
            new HuffmanEntry(5, 21),
            new HuffmanEntry(5, 13),
            new HuffmanEntry(5, 29),
            new HuffmanEntry(5, 3),
            new HuffmanEntry(5, 19),
            new HuffmanEntry(5, 11),
            new HuffmanEntry(5, 27),
            new HuffmanEntry(5, 7),
            new HuffmanEntry(5, 23),
            new HuffmanEntry(5, 15),
            new HuffmanEntry(0, 0)
        };
        // Widths 9 and 5 must match the array lengths 512 and 32, because DecodeSymbol indexes
        // with a mask of that many bits.
        fixedLiteralTable = new HuffmanTable(fixedLiteralEntries, 9);
        fixedDistanceTable = new HuffmanTable(fixedDistanceEntries, 5);
    }

    /// <summary>
    /// One entry of a Huffman lookup table.
    /// </summary>
    public struct HuffmanEntry {
        /// <summary>
        /// The number of bits in this code to grab from the source.
        /// </summary>
        public ushort Bits;
        /// <summary>
        /// Literal code, length or distance symbol.
        /// </summary>
        public ushort Value;
        public HuffmanEntry(ushort bits, ushort value) {
            Bits = bits;
            Value = value;
        }
        /// <summary>
        /// Compare to a second entry.
        /// </summary>
        public bool Matches(HuffmanEntry other) {
            // Two entries match only when both the code length and the symbol are equal.
            if (Bits != other.Bits) {
                return false;
            }
            if (Value != other.Value) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Huffman lookup table indexed by the next Bits bits of input.
    /// </summary>
    public struct HuffmanTable {
        /// <summary>
        /// Must hold 1 &lt;&lt; Bits entries, as DecodeSymbol masks input with that many bits;
        /// passing a table by value still shares this array.
        /// </summary>
        public InflaterStream.HuffmanEntry[] Entries;
        public int Bits;
        public HuffmanTable(HuffmanEntry[] entries, int bits) {
            Entries = entries;
            Bits = bits;
        }
    }

    /// <summary>
    /// Extra bits and base value of a length or distance code.
    /// </summary>
    public struct CodeInfo {
        /// <summary>
        /// Number of extra bits to read.
        /// </summary>
        public int ExtraBits;
        /// <summary>
        /// Base value of the length or distance.
        /// </summary>
        public int BaseValue;
        public CodeInfo(int extraBits, int baseValue) {
            ExtraBits = extraBits;
            BaseValue = baseValue;
        }
        /// <summary>
        /// Writes all of data into a CompressionWriter over a new MemoryStream, calls its abck
        /// method, and returns the memory stream's bytes as they stand after that call.
        /// </summary>
        public byte[] Compress(byte[] data, params object[] args) {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CompressionWriter compressor = new CompressionWriter(ms);
            compressor.Write(data, 0, data.Length);
            compressor.abck();
            return ms.ToArray();
        }
    }
}
