/// <summary>
/// Decodes a zlib-wrapped DEFLATE stream read from InnerStream and hands the output out one byte at
/// a time through a read-only Stream. ReadZlibHeader resets all decoder state and checks the two
/// header bytes; only then does decoding run. ReadNextByte, PeekByte, ReadWindowByte and Read take
/// bytes from a 32 KB circular window and call InflateBlock whenever it is empty. InflateBlock uses
/// ReadBlockHeader to choose stored data, the static fixed tables, or tables built by
/// ReadDynamicTables and BuildTable, and all bit input passes through the bitBuffer and bitCount
/// shared by ReadBits and DecodeSymbol. When a predictor other than 1 is given, ReadNextByte and
/// PeekByte route through a DecoderState instead.
/// </summary>
internal class InflateStream : System.IO.Stream
{
    public const int EndOfData = -1;
    public const int WindowSize = 32768;
    public const int WindowMask = 32767;
    public const int MaxCodeBits = 15;
    public const int CodeLengthCodeCount = 19;
    public const int LiteralCodeCount = 288;
    public const int DistanceCodeCount = 30;
    /// <summary>
    /// Source of compressed bytes. ReadBits and DecodeSymbol pull from it one byte at a time, and
    /// stored blocks copy from it directly.
    /// </summary>
    protected System.IO.Stream InnerStream;
    /// <summary>
    /// When set, Read returns 0 without decoding anything.
    /// </summary>
    private bool streamClosed;
    private ErrorBehaviorEnum errorBehavior;
    /// <summary>
    /// Non-null only when the five-argument constructor was given a predictor other than 1;
    /// ReadNextByte and PeekByte then delegate to it.
    /// </summary>
    private DecoderState decoderState;
    public HuffmanCode EmptyEntry = new HuffmanCode(0, 0);
    /// <summary>
    /// Circular history of decoded output. Positions wrap with &amp; 32767, so back-references can
    /// reach up to 32768 bytes behind the current position.
    /// </summary>
    private byte[] window = new byte[32768];
    /// <summary>
    /// Index of the next byte to hand out. InflateBlock only runs once availableBytes is 0, so this
    /// is also where the next decoded byte gets written.
    /// </summary>
    private int windowPosition;
    /// <summary>
    /// Count of decoded bytes waiting in window, starting at windowPosition.
    /// </summary>
    private int availableBytes;
    /// <summary>
    /// Holds input bits with the first bit in the lowest position, and bitCount says how many low
    /// bits are valid. Bits above them stay zero because each new byte is ORed in at bitCount.
    /// </summary>
    private int bitBuffer;
    private int bitCount;
    /// <summary>
    /// Receives the literal/length and distance code lengths of a dynamic block back to back; 288 +
    /// 30 = 318 slots cover the largest counts ReadDynamicTables accepts.
    /// </summary>
    private int[] codeLengths = new int[318];
    private HuffmanTable literalTable;
    private HuffmanTable distanceTable;
    /// <summary>
    /// True for fixed or dynamic Huffman blocks, false for stored blocks.
    /// </summary>
    private bool compressedBlock;
    /// <summary>
    /// Bytes of the current stored block not yet copied into window.
    /// </summary>
    private int storedBytesRemaining;
    /// <summary>
    /// When set, the next InflateBlock call must read a new block header. Together with finalBlock
    /// it marks the end of output, which every read method reports as -1.
    /// </summary>
    private bool blockFinished;
    private bool finalBlock;
    /// <summary>
    /// Positions, in stream order, at which ReadDynamicTables stores the 3-bit lengths of the
    /// 19-symbol code-length alphabet.
    /// </summary>
    private static int[] codeLengthOrder;
    /// <summary>
    /// Indexed by length symbol minus 257.
    /// </summary>
    private static CodeInfo[] lengthCodes;
    /// <summary>
    /// Indexed directly by distance symbol.
    /// </summary>
    private static CodeInfo[] distanceCodes;
    private static HuffmanCode[] fixedLiteralCodes;
    private static HuffmanCode[] fixedDistanceCodes;
    /// <summary>
    /// Shared by every fixed block, because UseFixedTables copies only the array references into
    /// the instance tables.
    /// </summary>
    private static HuffmanTable fixedLiteralTable;
    private static HuffmanTable fixedDistanceTable;
    internal enum ErrorBehaviorEnum
    {
        Fail = 0,
        ReturnSuccessBytes = 1
    }

    public struct HuffmanCode
    {
        /// <summary>
        /// Number of input bits the code uses. A value of 0 marks a table slot no code reaches, and
        /// DecodeSymbol rejects such a slot.
        /// </summary>
        public ushort CodeLength;
        public ushort Symbol;
        public HuffmanCode(ushort codeLength, ushort symbol)
        {
            CodeLength = codeLength;
            Symbol = symbol;
        }

        /// <summary>
        /// True only when both the length and the symbol are equal.
        /// </summary>
        public bool Matches(HuffmanCode other)
        {
            if (CodeLength == other.CodeLength && Symbol == other.Symbol)
            {
                return true;
            }

            return false;
        }
    }

    public struct HuffmanTable
    {
        /// <summary>
        /// Lookup array of 2^MaxBits slots, indexed by the next MaxBits input bits taken first bit
        /// lowest.
        /// </summary>
        public HuffmanCode[] Entries;
        public int MaxBits;
        public HuffmanTable(HuffmanCode[] entries, int maxBits)
        {
            Entries = entries;
            MaxBits = maxBits;
        }
    }

    /// <summary>
    /// The decoded value is BaseValue plus the number read from the next ExtraBits bits. For
    /// example, lengthCodes entry 9 (symbol 266) has 1 extra bit and base 13, giving 13 or 14.
    /// </summary>
    public struct CodeInfo
    {
        public int ExtraBits;
        public int BaseValue;
        public CodeInfo(int extraBits, int baseValue)
        {
            ExtraBits = extraBits;
            BaseValue = baseValue;
        }

        /// <summary>
        /// Writes all of data through a DeflateWriter over a MemoryStream, then calls aaxu on the
        /// writer and returns whatever bytes the memory stream holds at that point.
        /// </summary>
        public byte[] Compress(byte[] data, params object[] args)
        {
            System.IO.MemoryStream output = new System.IO.MemoryStream();
            DeflateWriter writer = new DeflateWriter((System.IO.Stream)output);
            writer.Write(data, 0, data.Length);
            writer.aaxu();
            return output.ToArray();
        }
    }

    /// <summary>
    /// A predictor of 1 leaves decoderState null, so bytes come straight from the inflater. Any
    /// other value wraps this instance in a DecoderState built from the colour, bit and column
    /// values.
    /// </summary>
    public InflateStream(System.IO.Stream stream, int predictor, int colors, int bitsPerComponent, int columns) : this(stream)
    {
        if (predictor != 1)
        {
            decoderState = new DecoderState(this, predictor, colors, bitsPerComponent, columns);
        }
        else
        {
            decoderState = null;
        }

        // Cleared so no symbol can be decoded until ReadBlockHeader installs a table.
        literalTable.Entries = null;
        distanceTable.Entries = null;
    }

    /// <summary>
    /// Stores the source only. All decoder fields keep their default values until ReadZlibHeader
    /// resets them.
    /// </summary>
    public InflateStream(System.IO.Stream stream)
    {
        InnerStream = stream;
    }

    internal void SetErrorBehavior(ErrorBehaviorEnum behavior)
    {
        errorBehavior = behavior;
    }

    /// <summary>
    /// Starts from an ended state: blockFinished and finalBlock are true and the window and bit
    /// buffer are empty, so any early return below leaves every read method returning -1 at once.
    /// If InnerStream can seek, it is rewound first, so calling this again restarts decoding from
    /// the start of the data.
    /// </summary>
    public void ReadZlibHeader()
    {
        windowPosition = 0;
        availableBytes = 0;
        bitBuffer = 0;
        bitCount = 0;
        compressedBlock = false;
        blockFinished = true;
        finalBlock = true;
        if (InnerStream.CanSeek)
        {
            InnerStream.Seek(0L, System.IO.SeekOrigin.Begin);
        }

        finalBlock = blockFinished = true;
        // The first byte carries the compression method in its low four bits and the second holds
        // flag bits. Both are read before either is checked, and a missing byte leaves the stream
        // ended.
        int method = InnerStream.ReadByte();
        int flags = InnerStream.ReadByte();
        if (method == -1)
        {
            return;
        }

        if (flags == -1)
        {
            return;
        }

        // Method 8 is DEFLATE; any other method leaves the stream ended.
        if ((method & 15) != 8)
        {
            return;
        }

        // Read as a big-endian 16-bit number, the two bytes must be a multiple of 31. For example,
        // 0x78 0x9C gives 30876 = 31 × 996, which passes.
        if (((method << 8) + flags) % 31 != 0)
        {
            return;
        }

        // Flag bit 32 announces a preset dictionary, and such streams end here.
        if ((flags & 32) != 0)
        {
            return;
        }

        // Only a header that passes every check clears finalBlock. blockFinished stays true, so
        // the first read begins by parsing a block header.
        finalBlock = false;
    }

    /// <summary>
    /// Returns the next output byte as 0–255, or -1 at the end. Without a DecoderState it hands out
    /// window bytes, advancing windowPosition modulo 32768, and calls InflateBlock until bytes
    /// appear or both end flags are set.
    /// </summary>
    public int ReadNextByte()
    {
        if (decoderState != null)
        {
            return decoderState.ott();
        }

        while (true)
        {
            if (availableBytes != 0)
            {
                int value = window[windowPosition];
                windowPosition = windowPosition + 1 & 32767;
                --availableBytes;
                return value;
            }

            if (blockFinished && finalBlock)
            {
                return -1;
            }

            // A single InflateBlock call may produce nothing, for example when it only reads a
            // block header or meets the end-of-block symbol, so the loop tries again.
            InflateBlock();
        }
    }

    /// <summary>
    /// Runs the same decoding loop as ReadNextByte but leaves windowPosition and availableBytes
    /// unchanged, so the following ReadNextByte returns the same byte. It may still decode new data
    /// in order to have a byte to show.
    /// </summary>
    public int PeekByte()
    {
        if (decoderState != null)
        {
            return decoderState.ots();
        }

        while (true)
        {
            if (availableBytes != 0)
            {
                return window[windowPosition];
            }

            if (blockFinished && finalBlock)
            {
                return -1;
            }

            InflateBlock();
        }
    }

    /// <summary>
    /// Same as ReadNextByte except that it never consults decoderState, so it always returns the
    /// inflated bytes themselves.
    /// </summary>
    public int ReadWindowByte()
    {
        while (true)
        {
            if (availableBytes != 0)
            {
                int value = window[windowPosition];
                windowPosition = windowPosition + 1 & 32767;
                --availableBytes;
                return value;
            }

            if (blockFinished && finalBlock)
            {
                return -1;
            }

            InflateBlock();
        }
    }

    /// <summary>
    /// Refills the window once availableBytes is 0. It reads a block header when the last block has
    /// finished, then either copies up to 32768 stored bytes or decodes exactly one compressed
    /// symbol. Every failure sets both end flags, so callers stop with -1 instead of looping
    /// forever.
    /// </summary>
    private void InflateBlock()
    {
        if (blockFinished && !ReadBlockHeader())
        {
            return;
        }

        if (!compressedBlock)
        {
            // A stored block longer than the window is handed out in slices. A 40000-byte block
            // yields 32768 bytes, then 7232 on the next call, after which storedBytesRemaining is
            // 0 and blockFinished is set.
            int length = storedBytesRemaining < 32768 ? storedBytesRemaining : 32768;
            int count = 0;
            // Writing starts at windowPosition, which the readers have advanced past all earlier
            // output, so the new bytes follow it and the older history stays behind it.
            int position = windowPosition;
            while (count < length)
            {
                int value = InnerStream.ReadByte();
                if (value == -1)
                {
                    // Input ended inside the block. The bytes copied so far are still handed out
                    // before the stream reports its end.
                    finalBlock = blockFinished = true;
                    break;
                }

                window[position] = (byte)(value & 255);
                ++count;
                position = position + 1 & 32767;
            }

            availableBytes = count;
            storedBytesRemaining -= length;
            if (storedBytesRemaining == 0)
            {
                blockFinished = true;
            }

            return;
        }

        // The compressed path decodes one literal/length symbol per call and, for a length, the
        // distance that follows it.
        int symbol = DecodeSymbol(literalTable);
        if (symbol == -1)
        {
            finalBlock = blockFinished = true;
            availableBytes = 0;
            return;
        }

        // Symbols 0–255 are literal bytes, written at windowPosition, which is exactly where the
        // reader takes its next byte.
        if (symbol < 256)
        {
            window[windowPosition] = (byte)symbol;
            availableBytes = 1;
            return;
        }

        // Symbol 256 ends the block. Nothing is output, and the next call reads a new header, or
        // the stream ends if this was the final block.
        if (symbol == 256)
        {
            blockFinished = true;
            availableBytes = 0;
            return;
        }

        // Symbols 257 and above become indexes into lengthCodes; for example, 266 becomes 9,
        // giving base 13 plus one extra bit.
        symbol -= 257;
        int extra = lengthCodes[symbol].ExtraBits;
        if (extra > 0)
        {
            extra = ReadBits(extra);
            if (extra == -1)
            {
                finalBlock = blockFinished = true;
                availableBytes = 0;
                return;
            }
        }

        int copyLength = lengthCodes[symbol].BaseValue + extra;
        symbol = DecodeSymbol(distanceTable);
        if (symbol == -1)
        {
            finalBlock = blockFinished = true;
            availableBytes = 0;
            return;
        }

        extra = distanceCodes[symbol].ExtraBits;
        if (extra > 0)
        {
            extra = ReadBits(extra);
            if (extra == -1)
            {
                finalBlock = blockFinished = true;
                availableBytes = 0;
                return;
            }
        }

        // For example, distance symbol 4 has base 5 and one extra bit, so the distance is 5 or 6.
        int distance = distanceCodes[symbol].BaseValue + extra;
        int target = windowPosition;
        // The source wraps modulo 32768, so a reference reaching before index 0 reads from the end
        // of the window. For example, windowPosition 2 with distance 5 gives source 32765.
        int source = windowPosition - distance & 32767;
        // Copies one byte at a time so that overlapping references work. With distance 1 and
        // length 5, each copied byte becomes the source of the next, repeating the last byte five
        // times.
        for (int copied = 0; copied < copyLength; copied++)
        {
            window[target] = window[source];
            target = target + 1 & 32767;
            source = source + 1 & 32767;
        }

        availableBytes = copyLength;
    }

    /// <summary>
    /// Reads the 3-bit block header, first bit lowest. Bit 0 marks the last block, and the next two
    /// bits choose stored (0), fixed (1) or dynamic (2) coding. On type 3 or truncated input it
    /// ends the stream and returns false; on success it clears blockFinished so InflateBlock
    /// decodes the body.
    /// </summary>
    private bool ReadBlockHeader()
    {
        // The previous block's tables are dropped, so a stored block never carries them along.
        literalTable.Entries = null;
        distanceTable.Entries = null;
        // At end of input ReadBits returns -1. Its low bit sets finalBlock, and the arithmetic
        // shift keeps the value at -1, which falls through to the error branch below.
        int header = ReadBits(3);
        if ((header & 1) != 0)
        {
            finalBlock = true;
        }

        header >>= 1;
        if (header == 0)
        {
            compressedBlock = false;
            int value;
            // Drops the bits left over from the partly used byte, so the length field starts on a
            // byte boundary.
            ReadBits(bitCount & 7);
            if ((value = ReadBits(8)) == -1)
            {
                finalBlock = blockFinished = true;
                return false;
            }

            // The block length is 16 bits, low byte first.
            storedBytesRemaining = value & 255;
            if ((value = ReadBits(8)) == -1)
            {
                finalBlock = blockFinished = true;
                return false;
            }

            storedBytesRemaining |= (value & 255) << 8;
            // The next two bytes are read and discarded; their value is not compared with the
            // length.
            if (ReadBits(8) == -1)
            {
                finalBlock = blockFinished = true;
                return false;
            }

            if (ReadBits(8) == -1)
            {
                finalBlock = blockFinished = true;
                return false;
            }

            // Emptying the bit buffer lets InflateBlock read the stored bytes straight from
            // InnerStream.
            bitBuffer = 0;
            bitCount = 0;
        }
        else if (header == 1)
        {
            compressedBlock = true;
            UseFixedTables();
        }
        else if (header == 2)
        {
            compressedBlock = true;
            if (!ReadDynamicTables())
            {
                finalBlock = blockFinished = true;
                return false;
            }
        }
        else
        {
            finalBlock = blockFinished = true;
            return false;
        }

        blockFinished = false;
        return true;
    }

    /// <summary>
    /// Points both tables at the static fixed arrays instead of building new ones. BuildTable
    /// always allocates a fresh array, so these shared arrays are never written to.
    /// </summary>
    private void UseFixedTables()
    {
        literalTable.Entries = fixedLiteralTable.Entries;
        literalTable.MaxBits = fixedLiteralTable.MaxBits;
        distanceTable.Entries = fixedDistanceTable.Entries;
        distanceTable.MaxBits = fixedDistanceTable.MaxBits;
    }

    /// <summary>
    /// Reads a dynamic block's table description: three counts, the lengths of the code-length
    /// code, and then the run-length-coded lengths of the literal/length and distance codes. From
    /// these it builds literalTable and distanceTable, and it returns false on truncated input or
    /// counts out of range.
    /// </summary>
    private bool ReadDynamicTables()
    {
        int[] lengthCodeLengths = new int[19];
        HuffmanTable lengthTable = default(HuffmanTable);
        int literalCount;
        int distanceCount;
        int lengthCodeCount;
        if ((literalCount = ReadBits(5)) == -1)
        {
            return false;
        }

        // A 5-bit field plus 257; for example, a field value of 29 gives 286 literal/length codes.
        literalCount += 257;
        if ((distanceCount = ReadBits(5)) == -1)
        {
            return false;
        }

        distanceCount++;
        if ((lengthCodeCount = ReadBits(4)) == -1)
        {
            return false;
        }

        lengthCodeCount += 4;
        // The 5-bit distance field allows up to 32 and the literal field up to 288, so only counts
        // beyond the sizes of the tables are rejected here.
        if (literalCount > 288 || distanceCount > 30 || lengthCodeCount > 19)
        {
            return false;
        }

        // Lengths that are not sent stay 0, which BuildTable leaves as empty slots.
        for (int i = 0; i < 19; i++)
        {
            lengthCodeLengths[i] = 0;
        }

        for (int i = 0; i < lengthCodeCount; i++)
        {
            int length;
            // Each 3-bit length goes to the symbol named by codeLengthOrder. With lengthCodeCount
            // 4, only symbols 16, 17, 18 and 0 receive lengths.
            lengthCodeLengths[codeLengthOrder[i]] = length = ReadBits(3);
            if (length == -1)
            {
                return false;
            }
        }

        BuildTable(lengthCodeLengths, 0, 19, ref lengthTable);
        int previous = 0;
        int repeat;
        int index = 0;
        // One sequence covers both alphabets, so a run may cross from the literal lengths into the
        // distance lengths.
        int total = literalCount + distanceCount;
        while (index < total)
        {
            int code = DecodeSymbol(lengthTable);
            if (code == -1)
            {
                return false;
            }

            // Code 16 repeats the previous length 3–6 times, using 2 extra bits; previous starts
            // at 0 for each block.
            if (code == 16)
            {
                if ((repeat = ReadBits(2)) == -1)
                {
                    return false;
                }

                repeat += 3;
                // Each run is checked against total before anything is written, so codeLengths
                // never receives more than literalCount + distanceCount values.
                if (index + repeat > total)
                {
                    return false;
                }

                while (repeat > 0)
                {
                    codeLengths[index++] = previous;
                    repeat--;
                }
            }
            else if (code == 17)
            {
                // Code 17 writes 3–10 zero lengths from 3 extra bits, and code 18 below writes
                // 11–138 from 7. Both reset previous to 0, so a following 16 repeats zero.
                if ((repeat = ReadBits(3)) == -1)
                {
                    return false;
                }

                repeat += 3;
                if (index + repeat > total)
                {
                    return false;
                }

                previous = 0;
                while (repeat > 0)
                {
                    codeLengths[index++] = 0;
                    repeat--;
                }
            }
            else if (code == 18)
            {
                if ((repeat = ReadBits(7)) == -1)
                {
                    return false;
                }

                // For example, 7 extra bits holding 127 give 138 zeros.
                repeat += 11;
                if (index + repeat > total)
                {
                    return false;
                }

                previous = 0;
                while (repeat > 0)
                {
                    codeLengths[index++] = 0;
                    repeat--;
                }
            }
            else
            {
                // Codes 0–15 are lengths themselves and become the value that a later 16 repeats.
                codeLengths[index++] = previous = code;
            }
        }

        // The distance lengths start right after the literalCount literal lengths in the same
        // array.
        BuildTable(codeLengths, 0, literalCount, ref literalTable);
        BuildTable(codeLengths, literalCount, distanceCount, ref distanceTable);
        return true;
    }

    /// <summary>
    /// Builds a canonical Huffman lookup table from count lengths starting at offset. Codes are
    /// handed out in order of length, then of symbol, and each is bit-reversed to match the input
    /// order and stored at every index whose low bits equal it. For example, lengths A=1, B=2, C=2
    /// give codes 0, 10 and 11 and the table [A, B, A, C].
    /// </summary>
    private void BuildTable(int[] lengths, int offset, int count, ref HuffmanTable table)
    {
        table.MaxBits = 0;
        for (int i = 0; i < count; i++)
        {
            if (lengths[i + offset] > table.MaxBits)
            {
                table.MaxBits = lengths[i + offset];
            }
        }

        // If every length is 0, MaxBits is 0 and the table has a single empty slot, so
        // DecodeSymbol rejects any symbol.
        int size = 1 << table.MaxBits;
        table.Entries = new HuffmanCode[size];
        for (int i = 0; i < size; i++)
        {
            table.Entries[i].CodeLength = 0;
            table.Entries[i].Symbol = 0;
        }

        int code = 0;
        // step is 2^bits. Index reversed plus every multiple of step shares the same low bits, so
        // all longer bit patterns that begin with this code resolve to it.
        int step = 2;
        for (int bits = 1; bits <= table.MaxBits; bits++)
        {
            for (int symbol = 0; symbol < count; symbol++)
            {
                if (lengths[symbol + offset] != bits)
                {
                    continue;
                }

                int reversed = 0;
                int remaining = code;
                for (int n = 0; n < bits; n++)
                {
                    // Reverses the low bits of code; code 2 at 2 bits (10) becomes 1 (01).
                    reversed = reversed << 1 | remaining & 1;
                    remaining >>= 1;
                }

                for (int index = reversed; index < size; index += step)
                {
                    table.Entries[index].CodeLength = (ushort)bits;
                    table.Entries[index].Symbol = (ushort)symbol;
                }

                code++;
            }

            // Shifting after each length moves the next code to the first code of the next longer
            // length, as canonical coding requires.
            code <<= 1;
            step <<= 1;
        }
    }

    /// <summary>
    /// Reads enough whole bytes to hold table.MaxBits bits, looks up the low MaxBits bits, and
    /// consumes only the matched code's length, keeping the rest for the next call. Returns -1 when
    /// input is exhausted, when fewer bits remain than the code needs, or when the slot is empty.
    /// </summary>
    private int DecodeSymbol(HuffmanTable table)
    {
        int value;
        // Stops early at end of input. Near the end, the zero bits above bitCount fill out the
        // index, and the length check below rejects any code that would need them.
        while (bitCount < table.MaxBits)
        {
            if ((value = InnerStream.ReadByte()) == -1)
            {
                break;
            }

            bitBuffer |= (value & 255) << bitCount;
            bitCount += 8;
        }

        // The mask keeps the index below the 2^MaxBits entries, whatever extra bits the buffer
        // holds.
        HuffmanCode entry = table.Entries[bitBuffer & (1 << table.MaxBits) - 1];
        if (bitCount == 0)
        {
            return -1;
        }

        if (bitCount < entry.CodeLength)
        {
            return -1;
        }

        if (entry.CodeLength == 0)
        {
            return -1;
        }

        bitBuffer >>= entry.CodeLength;
        bitCount -= entry.CodeLength;
        return entry.Symbol;
    }

    /// <summary>
    /// Returns the next count bits as a number with the first bit lowest, and removes them from the
    /// buffer. Returns -1 without consuming anything when input runs out, and 0 for a count of 0.
    /// For example, a buffer holding 5 (bits 101) with count 2 returns 1 and keeps one bit.
    /// </summary>
    private int ReadBits(int count)
    {
        while (bitCount < count)
        {
            int value = InnerStream.ReadByte();
            if (value == -1)
            {
                return -1;
            }

            bitBuffer |= (value & 255) << bitCount;
            bitCount += 8;
        }

        int result = bitBuffer & (1 << count) - 1;
        bitBuffer >>= count;
        bitCount -= count;
        return result;
    }

    public override void Flush()
    {
    }

    /// <summary>
    /// The stream cannot seek: Seek returns 0 and changes nothing, and Length and Position report
    /// 0.
    /// </summary>
    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        return 0L;
    }

    public override void SetLength(long value)
    {
    }

    /// <summary>
    /// Fills buffer one ReadNextByte at a time and stops at -1. It returns fewer than count bytes
    /// only at the end of data, and after that a call returns 0.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        int read = 0;
        if (streamClosed)
        {
            return read;
        }

        for (int i = 0; i < count; i++)
        {
            int value = ReadNextByte();
            if (value == -1)
            {
                break;
            }

            read++;
            buffer[offset + i] = (byte)value;
        }

        return read;
    }

    /// <summary>
    /// Discards all input, since the stream only reads.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count)
    {
    }

    public override bool CanRead
    {
        get
        {
            return true;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return false;
        }
    }

    public override long Length
    {
        get
        {
            return 0L;
        }
    }

    public override long Position
    {
        get
        {
            return 0L;
        }

        set
        {
        }
    }

    /// <summary>
    /// Builds the constant tables once, shared by all instances.
    /// </summary>
    static InflateStream()
    {
        codeLengthOrder = new int[19]
        {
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
        // Length symbols 257–287 in order. The last three all give 258 with no extra bits; for
        // example, symbol 285 maps to index 28 and base 258.
        lengthCodes = new CodeInfo[31]
        {
            new CodeInfo(0, 3),
            new CodeInfo(0, 4),
            new CodeInfo(0, 5),
            new CodeInfo(0, 6),
            new CodeInfo(0, 7),
            new CodeInfo(0, 8),
            new CodeInfo(0, 9),
            new CodeInfo(0, 10),
            new CodeInfo(1, 11),
            new CodeInfo(1, 13),
            new CodeInfo(1, 15),
            new CodeInfo(1, 17),
            new CodeInfo(2, 19),
            new CodeInfo(2, 23),
            new CodeInfo(2, 27),
            new CodeInfo(2, 31),
            new CodeInfo(3, 35),
            new CodeInfo(3, 43),
            new CodeInfo(3, 51),
            new CodeInfo(3, 59),
            new CodeInfo(4, 67),
            new CodeInfo(4, 83),
            new CodeInfo(4, 99),
            new CodeInfo(4, 115),
            new CodeInfo(5, 131),
            new CodeInfo(5, 163),
            new CodeInfo(5, 195),
            new CodeInfo(5, 227),
            new CodeInfo(0, 258),
            new CodeInfo(0, 258),
            new CodeInfo(0, 258)
        };
        // Distance symbols 0–29. Extra bits grow by one every two symbols, and the largest, symbol
        // 29, reaches 24577 + 8191 = 32768, the window size.
        distanceCodes = new CodeInfo[30]
        {
            new CodeInfo(0, 1),
            new CodeInfo(0, 2),
            new CodeInfo(0, 3),
            new CodeInfo(0, 4),
            new CodeInfo(1, 5),
            new CodeInfo(1, 7),
            new CodeInfo(2, 9),
            new CodeInfo(2, 13),
            new CodeInfo(3, 17),
            new CodeInfo(3, 25),
            new CodeInfo(4, 33),
            new CodeInfo(4, 49),
            new CodeInfo(5, 65),
            new CodeInfo(5, 97),
            new CodeInfo(6, 129),
            new CodeInfo(6, 193),
            new CodeInfo(7, 257),
            new CodeInfo(7, 385),
            new CodeInfo(8, 513),
            new CodeInfo(8, 769),
            new CodeInfo(9, 1025),
            new CodeInfo(9, 1537),
            new CodeInfo(10, 2049),
            new CodeInfo(10, 3073),
            new CodeInfo(11, 4097),
            new CodeInfo(11, 6145),
            new CodeInfo(12, 8193),
            new CodeInfo(12, 12289),
            new CodeInfo(13, 16385),
            new CodeInfo(13, 24577)
        };
        // Ready-made lookup table for fixed blocks. Its 512 entries are indexed by the next nine
        // input bits, first bit lowest, and each gives the code length actually consumed and the
        // symbol.
        fixedLiteralCodes = new HuffmanCode[]
        {
            new HuffmanCode(7, 256),
            new HuffmanCode(8, 80),
            new HuffmanCode(8, 16),
            new HuffmanCode(8, 280),
            new HuffmanCode(7, 272),
            new HuffmanCode(8, 112),
            new HuffmanCode(8, 48),
            new HuffmanCode(9, 192),
            new HuffmanCode(7, 264),
            new HuffmanCode(8, 96),
            new HuffmanCode(8, 32),
            new HuffmanCode(9, 160),
            new HuffmanCode(8, 0),
            new HuffmanCode(8, 128),
            new HuffmanCode(8, 64),
            new HuffmanCode(9, 224),
            new HuffmanCode(7, 260),
            new HuffmanCode(8, 88),
            new HuffmanCode(8, 24),
            new HuffmanCode(9, 144),
            new HuffmanCode(7, 276),
            new HuffmanCode(8, 120),
            new HuffmanCode(8, 56),
            new HuffmanCode(9, 208),
            new HuffmanCode(7, 268),
            new HuffmanCode(8, 104),
            new HuffmanCode(8, 40),
            new HuffmanCode(9, 176),
            new HuffmanCode(8, 8),
            new HuffmanCode(8, 136),
            new HuffmanCode(8, 72),
            new HuffmanCode(9, 240),
            new HuffmanCode(7, 258),
            new HuffmanCode(8, 84),
            new HuffmanCode(8, 20),
            new HuffmanCode(8, 284),
            new HuffmanCode(7, 274),
            new HuffmanCode(8, 116),
            new HuffmanCode(8, 52),
            new HuffmanCode(9, 200),
            new HuffmanCode(7, 266),
            new HuffmanCode(8, 100),
            new HuffmanCode(8, 36),
            new HuffmanCode(9, 168),
            new HuffmanCode(8, 4),
            new HuffmanCode(8, 132),
            new HuffmanCode(8, 68),
            new HuffmanCode(9, 232),
            new HuffmanCode(7, 262),
            new HuffmanCode(8, 92),
            new HuffmanCode(8, 28),
            new HuffmanCode(9, 152),
            new HuffmanCode(7, 278),
            new HuffmanCode(8, 124),
            new HuffmanCode(8, 60),
            new HuffmanCode(9, 216),
            new HuffmanCode(7, 270),
            new HuffmanCode(8, 108),
            new HuffmanCode(8, 44),
            new HuffmanCode(9, 184),
            new HuffmanCode(8, 12),
            new HuffmanCode(8, 140),
            new HuffmanCode(8, 76),
            new HuffmanCode(9, 248),
            new HuffmanCode(7, 257),
            new HuffmanCode(8, 82),
            new HuffmanCode(8, 18),
            new HuffmanCode(8, 282),
            new HuffmanCode(7, 273),
            new HuffmanCode(8, 114),
            new HuffmanCode(8, 50),
            new HuffmanCode(9, 196),
            new HuffmanCode(7, 265),
            new HuffmanCode(8, 98),
            new HuffmanCode(8, 34),
            new HuffmanCode(9, 164),
            new HuffmanCode(8, 2),
            new HuffmanCode(8, 130),
            new HuffmanCode(8, 66),
            new HuffmanCode(9, 228),
            new HuffmanCode(7, 261),
            new HuffmanCode(8, 90),
            new HuffmanCode(8, 26),
            new HuffmanCode(9, 148),
            new HuffmanCode(7, 277),
            new HuffmanCode(8, 122),
            new HuffmanCode(8, 58),
            new HuffmanCode(9, 212),
            new HuffmanCode(7, 269),
            new HuffmanCode(8, 106),
            new HuffmanCode(8, 42),
            new HuffmanCode(9, 180),
            new HuffmanCode(8, 10),
            new HuffmanCode(8, 138),
            new HuffmanCode(8, 74),
            new HuffmanCode(9, 244),
            new HuffmanCode(7, 259),
            new HuffmanCode(8, 86),
            new HuffmanCode(8, 22),
            new HuffmanCode(8, 286),
            new HuffmanCode(7, 275),
            new HuffmanCode(8, 118),
            new HuffmanCode(8, 54),
            new HuffmanCode(9, 204),
            new HuffmanCode(7, 267),
            new HuffmanCode(8, 102),
            new HuffmanCode(8, 38),
            new HuffmanCode(9, 172),
            new HuffmanCode(8, 6),
            new HuffmanCode(8, 134),
            new HuffmanCode(8, 70),
            new HuffmanCode(9, 236),
            new HuffmanCode(7, 263),
            new HuffmanCode(8, 94),
            new HuffmanCode(8, 30),
            new HuffmanCode(9, 156),
            new HuffmanCode(7, 279),
            new HuffmanCode(8, 126),
            new HuffmanCode(8, 62),
            new HuffmanCode(9, 220),
            new HuffmanCode(7, 271),
            new HuffmanCode(8, 110),
            new HuffmanCode(8, 46),
            new HuffmanCode(9, 188),
            new HuffmanCode(8, 14),
            new HuffmanCode(8, 142),
            new HuffmanCode(8, 78),
            new HuffmanCode(9, 252),
            new HuffmanCode(7, 256),
            new HuffmanCode(8, 81),
            new HuffmanCode(8, 17),
            new HuffmanCode(8, 281),
            new HuffmanCode(7, 272),
            new HuffmanCode(8, 113),
            new HuffmanCode(8, 49),
            new HuffmanCode(9, 194),
            new HuffmanCode(7, 264),
            new HuffmanCode(8, 97),
            new HuffmanCode(8, 33),
            new HuffmanCode(9, 162),
            new HuffmanCode(8, 1),
            new HuffmanCode(8, 129),
            new HuffmanCode(8, 65),
            new HuffmanCode(9, 226),
            new HuffmanCode(7, 260),
            new HuffmanCode(8, 89),
            new HuffmanCode(8, 25),
            new HuffmanCode(9, 146),
            new HuffmanCode(7, 276),
            new HuffmanCode(8, 121),
            new HuffmanCode(8, 57),
            new HuffmanCode(9, 210),
            new HuffmanCode(7, 268),
            new HuffmanCode(8, 105),
            new HuffmanCode(8, 41),
            new HuffmanCode(9, 178),
            new HuffmanCode(8, 9),
            new HuffmanCode(8, 137),
            new HuffmanCode(8, 73),
            new HuffmanCode(9, 242),
            new HuffmanCode(7, 258),
            new HuffmanCode(8, 85),
            new HuffmanCode(8, 21),
            new HuffmanCode(8, 285),
            new HuffmanCode(7, 274),
            new HuffmanCode(8, 117),
            new HuffmanCode(8, 53),
            new HuffmanCode(9, 202),
            new HuffmanCode(7, 266),
            new HuffmanCode(8, 101),
            new HuffmanCode(8, 37),
            new HuffmanCode(9, 170),
            new HuffmanCode(8, 5),
            new HuffmanCode(8, 133),
            new HuffmanCode(8, 69),
            new HuffmanCode(9, 234),
            new HuffmanCode(7, 262),
            new HuffmanCode(8, 93),
            new HuffmanCode(8, 29),
            new HuffmanCode(9, 154),
            new HuffmanCode(7, 278),
            new HuffmanCode(8, 125),
            new HuffmanCode(8, 61),
            new HuffmanCode(9, 218),
            new HuffmanCode(7, 270),
            new HuffmanCode(8, 109),
            new HuffmanCode(8, 45),
            new HuffmanCode(9, 186),
            new HuffmanCode(8, 13),
            new HuffmanCode(8, 141),
            new HuffmanCode(8, 77),
            new HuffmanCode(9, 250),
            new HuffmanCode(7, 257),
            new HuffmanCode(8, 83),
            new HuffmanCode(8, 19),
            new HuffmanCode(8, 283),
            new HuffmanCode(7, 273),
            new HuffmanCode(8, 115),
            new HuffmanCode(8, 51),
            new HuffmanCode(9, 198),
            new HuffmanCode(7, 265),
            new HuffmanCode(8, 99),
            new HuffmanCode(8, 35),
            new HuffmanCode(9, 166),
            new HuffmanCode(8, 3),
            new HuffmanCode(8, 131),
            new HuffmanCode(8, 67),
            new HuffmanCode(9, 230),
            new HuffmanCode(7, 261),
            new HuffmanCode(8, 91),
            new HuffmanCode(8, 27),
            new HuffmanCode(9, 150),
            new HuffmanCode(7, 277),
            new HuffmanCode(8, 123),
            new HuffmanCode(8, 59),
            new HuffmanCode(9, 214),
            new HuffmanCode(7, 269),
            new HuffmanCode(8, 107),
            new HuffmanCode(8, 43),
            new HuffmanCode(9, 182),
            new HuffmanCode(8, 11),
            new HuffmanCode(8, 139),
            new HuffmanCode(8, 75),
            new HuffmanCode(9, 246),
            new HuffmanCode(7, 259),
            new HuffmanCode(8, 87),
            new HuffmanCode(8, 23),
            new HuffmanCode(8, 287),
            new HuffmanCode(7, 275),
            new HuffmanCode(8, 119),
            new HuffmanCode(8, 55),
            new HuffmanCode(9, 206),
            new HuffmanCode(7, 267),
            new HuffmanCode(8, 103),
            new HuffmanCode(8, 39),
            new HuffmanCode(9, 174),
            new HuffmanCode(8, 7),
            new HuffmanCode(8, 135),
            new HuffmanCode(8, 71),
            new HuffmanCode(9, 238),
            new HuffmanCode(7, 263),
            new HuffmanCode(8, 95),
            new HuffmanCode(8, 31),
            new HuffmanCode(9, 158),
            new HuffmanCode(7, 279),
            new HuffmanCode(8, 127),
            new HuffmanCode(8, 63),
            new HuffmanCode(9, 222),
            new HuffmanCode(7, 271),
            new HuffmanCode(8, 111),
            new HuffmanCode(8, 47),
            new HuffmanCode(9, 190),
            new HuffmanCode(8, 15),
            new HuffmanCode(8, 143),
            new HuffmanCode(8, 79),
            new HuffmanCode(9, 254),
            new HuffmanCode(7, 256),
            new HuffmanCode(8, 80),
            new HuffmanCode(8, 16),
            new HuffmanCode(8, 280),
            new HuffmanCode(7, 272),
            new HuffmanCode(8, 112),
            new HuffmanCode(8, 48),
            new HuffmanCode(9, 193),
            new HuffmanCode(7, 264),
            new HuffmanCode(8, 96),
            new HuffmanCode(8, 32),
            new HuffmanCode(9, 161),
            new HuffmanCode(8, 0),
            new HuffmanCode(8, 128),
            new HuffmanCode(8, 64),
            new HuffmanCode(9, 225),
            new HuffmanCode(7, 260),
            new HuffmanCode(8, 88),
            new HuffmanCode(8, 24),
            new HuffmanCode(9, 145),
            new HuffmanCode(7, 276),
            new HuffmanCode(8, 120),
            new HuffmanCode(8, 56),
            new HuffmanCode(9, 209),
            new HuffmanCode(7, 268),
            new HuffmanCode(8, 104),
            new HuffmanCode(8, 40),
            new HuffmanCode(9, 177),
            new HuffmanCode(8, 8),
            new HuffmanCode(8, 136),
            new HuffmanCode(8, 72),
            new HuffmanCode(9, 241),
            new HuffmanCode(7, 258),
            new HuffmanCode(8, 84),
            new HuffmanCode(8, 20),
            new HuffmanCode(8, 284),
            new HuffmanCode(7, 274),
            new HuffmanCode(8, 116),
            new HuffmanCode(8, 52),
            new HuffmanCode(9, 201),
            new HuffmanCode(7, 266),
            new HuffmanCode(8, 100),
            new HuffmanCode(8, 36),
            new HuffmanCode(9, 169),
            new HuffmanCode(8, 4),
            new HuffmanCode(8, 132),
            new HuffmanCode(8, 68),
            new HuffmanCode(9, 233),
            new HuffmanCode(7, 262),
            new HuffmanCode(8, 92),
            new HuffmanCode(8, 28),
            new HuffmanCode(9, 153),
            new HuffmanCode(7, 278),
            new HuffmanCode(8, 124),
            new HuffmanCode(8, 60),
            new HuffmanCode(9, 217),
            new HuffmanCode(7, 270),
            new HuffmanCode(8, 108),
            new HuffmanCode(8, 44),
            new HuffmanCode(9, 185),
            new HuffmanCode(8, 12),
            new HuffmanCode(8, 140),
            new HuffmanCode(8, 76),
            new HuffmanCode(9, 249),
            new HuffmanCode(7, 257),
            new HuffmanCode(8, 82),
            new HuffmanCode(8, 18),
            new HuffmanCode(8, 282),
            new HuffmanCode(7, 273),
            new HuffmanCode(8, 114),
            new HuffmanCode(8, 50),
            new HuffmanCode(9, 197),
            new HuffmanCode(7, 265),
            new HuffmanCode(8, 98),
            new HuffmanCode(8, 34),
            new HuffmanCode(9, 165),
            new HuffmanCode(8, 2),
            new HuffmanCode(8, 130),
            new HuffmanCode(8, 66),
            new HuffmanCode(9, 229),
            new HuffmanCode(7, 261),
            new HuffmanCode(8, 90),
            new HuffmanCode(8, 26),
            new HuffmanCode(9, 149),
            new HuffmanCode(7, 277),
            new HuffmanCode(8, 122),
            new HuffmanCode(8, 58),
            new HuffmanCode(9, 213),
            new HuffmanCode(7, 269),
            new HuffmanCode(8, 106),
            new HuffmanCode(8, 42),
            new HuffmanCode(9, 181),
            new HuffmanCode(8, 10),
            new HuffmanCode(8, 138),
            new HuffmanCode(8, 74),
            new HuffmanCode(9, 245),
            new HuffmanCode(7, 259),
            new HuffmanCode(8, 86),
            new HuffmanCode(8, 22),
            new HuffmanCode(8, 286),
            new HuffmanCode(7, 275),
            new HuffmanCode(8, 118),
            new HuffmanCode(8, 54),
            new HuffmanCode(9, 205),
            new HuffmanCode(7, 267),
            new HuffmanCode(8, 102),
            new HuffmanCode(8, 38),
            new HuffmanCode(9, 173),
            new HuffmanCode(8, 6),
            new HuffmanCode(8, 134),
            new HuffmanCode(8, 70),
            new HuffmanCode(9, 237),
            new HuffmanCode(7, 263),
            new HuffmanCode(8, 94),
            new HuffmanCode(8, 30),
            new HuffmanCode(9, 157),
            new HuffmanCode(7, 279),
            new HuffmanCode(8, 126),
            new HuffmanCode(8, 62),
            new HuffmanCode(9, 221),
            new HuffmanCode(7, 271),
            new HuffmanCode(8, 110),
            new HuffmanCode(8, 46),
            new HuffmanCode(9, 189),
            new HuffmanCode(8, 14),
            new HuffmanCode(8, 142),
            new HuffmanCode(8, 78),
            new HuffmanCode(9, 253),
            new HuffmanCode(7, 256),
            new HuffmanCode(8, 81),
            new HuffmanCode(8, 17),
            new HuffmanCode(8, 281),
            new HuffmanCode(7, 272),
            new HuffmanCode(8, 113),
            new HuffmanCode(8, 49),
            new HuffmanCode(9, 195),
            new HuffmanCode(7, 264),
            new HuffmanCode(8, 97),
            new HuffmanCode(8, 33),
            new HuffmanCode(9, 163),
            new HuffmanCode(8, 1),
            new HuffmanCode(8, 129),
            new HuffmanCode(8, 65),
            new HuffmanCode(9, 227),
            new HuffmanCode(7, 260),
            new HuffmanCode(8, 89),
            new HuffmanCode(8, 25),
            new HuffmanCode(9, 147),
            new HuffmanCode(7, 276),
            new HuffmanCode(8, 121),
            new HuffmanCode(8, 57),
            new HuffmanCode(9, 211),
            new HuffmanCode(7, 268),
            new HuffmanCode(8, 105),
            new HuffmanCode(8, 41),
            new HuffmanCode(9, 179),
            new HuffmanCode(8, 9),
            new HuffmanCode(8, 137),
            new HuffmanCode(8, 73),
            new HuffmanCode(9, 243),
            new HuffmanCode(7, 258),
            new HuffmanCode(8, 85),
            new HuffmanCode(8, 21),
            new HuffmanCode(8, 285),
            new HuffmanCode(7, 274),
            new HuffmanCode(8, 117),
            new HuffmanCode(8, 53),
            new HuffmanCode(9, 203),
            new HuffmanCode(7, 266),
            new HuffmanCode(8, 101),
            new HuffmanCode(8, 37),
            new HuffmanCode(9, 171),
            new HuffmanCode(8, 5),
            new HuffmanCode(8, 133),
            new HuffmanCode(8, 69),
            new HuffmanCode(9, 235),
            new HuffmanCode(7, 262),
            new HuffmanCode(8, 93),
            new HuffmanCode(8, 29),
            new HuffmanCode(9, 155),
            new HuffmanCode(7, 278),
            new HuffmanCode(8, 125),
            new HuffmanCode(8, 61),
            new HuffmanCode(9, 219),
            new HuffmanCode(7, 270),
            new HuffmanCode(8, 109),
            new HuffmanCode(8, 45),
            new HuffmanCode(9, 187),
            new HuffmanCode(8, 13),
            new HuffmanCode(8, 141),
            new HuffmanCode(8, 77),
            new HuffmanCode(9, 251),
            new HuffmanCode(7, 257),
            new HuffmanCode(8, 83),
            new HuffmanCode(8, 19),
            new HuffmanCode(8, 283),
            new HuffmanCode(7, 273),
            new HuffmanCode(8, 115),
            new HuffmanCode(8, 51),
            new HuffmanCode(9, 199),
            new HuffmanCode(7, 265),
            new HuffmanCode(8, 99),
            new HuffmanCode(8, 35),
            new HuffmanCode(9, 167),
            new HuffmanCode(8, 3),
            new HuffmanCode(8, 131),
            new HuffmanCode(8, 67),
            new HuffmanCode(9, 231),
            new HuffmanCode(7, 261),
            new HuffmanCode(8, 91),
            new HuffmanCode(8, 27),
            new HuffmanCode(9, 151),
            new HuffmanCode(7, 277),
            new HuffmanCode(8, 123),
            new HuffmanCode(8, 59),
            new HuffmanCode(9, 215),
            new HuffmanCode(7, 269),
            new HuffmanCode(8, 107),
            new HuffmanCode(8, 43),
            new HuffmanCode(9, 183),
            new HuffmanCode(8, 11),
            new HuffmanCode(8, 139),
            new HuffmanCode(8, 75),
            new HuffmanCode(9, 247),
            new HuffmanCode(7, 259),
            new HuffmanCode(8, 87),
            new HuffmanCode(8, 23),
            new HuffmanCode(8, 287),
            new HuffmanCode(7, 275),
            new HuffmanCode(8, 119),
            new HuffmanCode(8, 55),
            new HuffmanCode(9, 207),
            new HuffmanCode(7, 267),
            new HuffmanCode(8, 103),
            new HuffmanCode(8, 39),
            new HuffmanCode(9, 175),
            new HuffmanCode(8, 7),
            new HuffmanCode(8, 135),
            new HuffmanCode(8, 71),
            new HuffmanCode(9, 239),
            new HuffmanCode(7, 263),
            new HuffmanCode(8, 95),
            new HuffmanCode(8, 31),
            new HuffmanCode(9, 159),
            new HuffmanCode(7, 279),
            new HuffmanCode(8, 127),
            new HuffmanCode(8, 63),
            new HuffmanCode(9, 223),
            new HuffmanCode(7, 271),
            new HuffmanCode(8, 111),
            new HuffmanCode(8, 47),
            new HuffmanCode(9, 191),
            new HuffmanCode(8, 15),
            new HuffmanCode(8, 143),
            new HuffmanCode(8, 79),
            new HuffmanCode(9, 255)
        };
        // Fixed distance lookup indexed by five bits. The two entries with length 0 make
        // DecodeSymbol return -1 for those bit patterns.
        fixedDistanceCodes = new HuffmanCode[32]
        {
            new HuffmanCode(5, 0),
            new HuffmanCode(5, 16),
            new HuffmanCode(5, 8),
            new HuffmanCode(5, 24),
            new HuffmanCode(5, 4),
            new HuffmanCode(5, 20),
            new HuffmanCode(5, 12),
            new HuffmanCode(5, 28),
            new HuffmanCode(5, 2),
            new HuffmanCode(5, 18),
            new HuffmanCode(5, 10),
            new HuffmanCode(5, 26),
            new HuffmanCode(5, 6),
            new HuffmanCode(5, 22),
            new HuffmanCode(5, 14),
            new HuffmanCode(0, 0),
            new HuffmanCode(5, 1),
            new HuffmanCode(5, 17),
            new HuffmanCode(5, 9),
            new HuffmanCode(5, 25),
            new HuffmanCode(5, 5),
            new HuffmanCode(5, 21),
            new HuffmanCode(5, 13),
            new HuffmanCode(5, 29),
            new HuffmanCode(5, 3),
            new HuffmanCode(5, 19),
            new HuffmanCode(5, 11),
            new HuffmanCode(5, 27),
            new HuffmanCode(5, 7),
            new HuffmanCode(5, 23),
            new HuffmanCode(5, 15),
            new HuffmanCode(0, 0)
        };
        // The MaxBits values 9 and 5 must match the array sizes 512 and 32, since DecodeSymbol
        // masks its index with 2^MaxBits - 1.
        fixedLiteralTable = new HuffmanTable(fixedLiteralCodes, 9);
        fixedDistanceTable = new HuffmanTable(fixedDistanceCodes, 5);
    }
}
