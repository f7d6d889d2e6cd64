/*
 * Provides shared machinery for JPEG Huffman entropy decoding. It turns a stored Huffman table
 * into canonical-code and lookahead tables, then decodes symbols from a bit buffer held in two
 * ints, getBuffer and bitsLeft. Subclasses load that buffer from a saved state, decode with
 * DecodeHuffman, GetBits and Extend, and save it back. A refill goes through FillBitBuffer, which
 * returns the new buffer in state.First and state.Second, so each caller copies those back. Byte
 * stuffing and markers are handled during refills.
 */
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal abstract class HuffmanDecoderBase
{
    protected const int WordBits = 32;

    /// <summary>
    /// Refills stop once at least 25 bits are buffered; each step adds 8 bits, so starting below 25
    /// never gives more than 32 valid bits.
    /// </summary>
    protected const int FillThreshold = 25;

    /// <summary>
    /// ExtendTest[s] is 2^(s-1) and ExtendOffset[s] is 1 - 2^s, as used by Extend.
    /// </summary>
    private static int[] ExtendTest;

    private static int[] ExtendOffset;

    protected JpegErrorHandler Decoder;

    protected bool MarkerHit;

    public abstract void StartPass();

    public abstract bool DecodeMcu(ShortTable[] blocks);

    /// <summary>
    /// Maps a raw s-bit value to its signed value, where values below 2^(s-1) are negative: s = 3
    /// with value 2 gives 2 - 7 = -5, while value 5 stays 5. bitCount must be 0..15.
    /// </summary>
    protected static int Extend(int value, int bitCount)
    {
        if (value >= ExtendTest[bitCount])
        {
            return value;
        }
        return value + ExtendOffset[bitCount];
    }

    protected void BitreadLoadState(spr5527 savedState, out int getBuffer, out int bitsLeft, ref IntIntRef state)
    {
        state.Target = Decoder;
        getBuffer = savedState.ajkb;
        bitsLeft = savedState.ajkc;
    }

    protected static void BitreadSaveState(ref spr5527 savedState, int getBuffer, int bitsLeft)
    {
        savedState.ajkb = getBuffer;
        savedState.ajkc = bitsLeft;
    }

    /// <summary>
    /// Builds the tables from the DC (hbv) or AC (hbw) table at tableIndex, reusing derived when it
    /// is not null.
    /// </summary>
    protected void MakeDerivedTable(bool isDC, int tableIndex, ref HuffmanTables derived)
    {
        if (tableIndex < 0 || tableIndex >= 4)
        {
            Decoder.hah(J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, new object[] { tableIndex });
        }
        HuffmanTable table = isDC ? Decoder.hbv[tableIndex] : Decoder.hbw[tableIndex];
        if (table == null)
        {
            Decoder.hah(J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, new object[] { tableIndex });
        }
        if (derived == null)
        {
            derived = new HuffmanTables();
        }
        derived.Owner = table;

        int position = 0;
        char[] codeSizes = new char[257];
        for (int length = 1; length <= 16; length++)
        {
            int count = table.CodeLengths()[length];
            // At most 256 symbols fit, which leaves the last slot of codeSizes for the zero
            // terminator.
            if (count < 0 || position + count > 256)
            {
                Decoder.hah(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
            }
            while (count-- != 0)
            {
                codeSizes[position++] = (char)length;
            }
        }
        codeSizes[position] = '\0';
        int symbolCount = position;

        int code = 0;
        int size = codeSizes[0];
        int[] codes = new int[257];
        position = 0;
        // Codes of one length are consecutive, and the next length starts at double the following
        // value. Two length-2 codes get 00 and 01, and a length-3 code then gets 100.
        while (codeSizes[position] != 0)
        {
            while (codeSizes[position] == size)
            {
                codes[position++] = code;
                code++;
            }
            // If the codes overflow their bit length, the table is invalid.
            if (code >= 1 << size)
            {
                Decoder.hah(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
            }
            code <<= 1;
            size++;
        }

        position = 0;
        for (int length = 1; length <= 16; length++)
        {
            if (table.CodeLengths()[length] != 0)
            {
                // SymbolOffsets turns a code into an index into the symbol values. FirstCodes
                // holds the largest code of each length, or -1 when there is none. In the example,
                // length 3 has offset 2 - 4 = -2, so code 100 maps to index 2.
                derived.SymbolOffsets[length] = position - codes[position];
                position += table.CodeLengths()[length];
                derived.FirstCodes[length] = codes[position - 1];
            }
            else
            {
                derived.FirstCodes[length] = -1;
            }
        }
        // This sentinel exceeds any code SlowDecode can build, so its loop stops by length 17.
        derived.FirstCodes[17] = 1048575;

        System.Array.Clear(derived.akwe, 0, derived.akwe.Length);
        position = 0;
        for (int length = 1; length <= 8; length++)
        {
            for (int i = 1; i <= table.CodeLengths()[length]; i++, position++)
            {
                // Each code of up to 8 bits fills every 8-bit pattern that begins with it, so
                // length-3 code 100 fills entries 128 to 159. akwe stays 0 for patterns that start
                // longer codes.
                int lookBits = codes[position] << 8 - length;
                for (int repeat = 1 << 8 - length; repeat > 0; repeat--)
                {
                    derived.akwe[lookBits] = length;
                    derived.SymbolBits[lookBits] = table.SymbolValues()[position];
                    lookBits++;
                }
            }
        }

        if (isDC)
        {
            for (int i = 0; i < symbolCount; i++)
            {
                int symbol = table.SymbolValues()[i];
                // In JPEG, DC symbols are bit counts for the difference value, so they must be
                // 0..15.
                if (symbol < 0 || symbol > 15)
                {
                    Decoder.hah(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
                }
            }
        }
    }

    protected static bool CheckBitBuffer(ref IntIntRef state, int neededBits, ref int getBuffer, ref int bitsLeft)
    {
        // The refilled buffer comes back through state, not through the ref parameters.
        if (bitsLeft < neededBits)
        {
            if (!FillBitBuffer(ref state, getBuffer, bitsLeft, neededBits))
            {
                return false;
            }
            getBuffer = state.First;
            bitsLeft = state.Second;
        }
        return true;
    }

    protected static int GetBits(int bitCount, int getBuffer, ref int bitsLeft)
    {
        // bitsLeft is decreased first, then the bitCount bits just below it are taken. For
        // getBuffer 0b10110110, bitsLeft 8 and bitCount 3, this leaves bitsLeft 5 and returns
        // 0b101 = 5.
        return getBuffer >> (bitsLeft -= bitCount) & (1 << bitCount) - 1;
    }

    protected static int PeekBits(int bitCount, int getBuffer, int bitsLeft)
    {
        // Works like GetBits but leaves bitsLeft unchanged; stale bits above bitsLeft are masked
        // off.
        return getBuffer >> bitsLeft - bitCount & (1 << bitCount) - 1;
    }

    protected static void DropBits(int bitCount, ref int bitsLeft)
    {
        bitsLeft -= bitCount;
    }

    protected static bool FillBitBuffer(ref IntIntRef state, int getBuffer, int bitsLeft, int neededBits)
    {
        bool noMoreBytes = false;
        // Bytes are read only while hdb is 0; once it holds a marker, no further data is taken.
        if (state.Target.hdb == 0)
        {
            while (bitsLeft < FillThreshold)
            {
                int data;
                state.Target.han.__n5feceb66ffc86f38d952786c(out data);
                // After a 255 byte, further 255 bytes are skipped. A following 0 stands for a
                // literal 255, and any other byte is a marker, which is stored in hdb and ends the
                // refill.
                if (data == 255)
                {
                    do
                    {
                        state.Target.han.__n5feceb66ffc86f38d952786c(out data);
                    }
                    while (data == 255);

                    if (data == 0)
                    {
                        data = 255;
                    }
                    else
                    {
                        state.Target.hdb = data;
                        noMoreBytes = true;
                        break;
                    }
                }
                getBuffer = getBuffer << 8 | data;
                bitsLeft += 8;
            }
        }
        else
        {
            noMoreBytes = true;
        }

        // When a marker is reached and too few bits remain, the warning is raised once per
        // hdi.MarkerHit flag. Zero bits are then shifted in to make 25 available, so decoding goes
        // on over zeros.
        if (noMoreBytes && neededBits > bitsLeft)
        {
            if (!state.Target.hdi.MarkerHit)
            {
                state.Target.haj(J_MESSAGE_CODE.JWRN_HIT_MARKER);
                state.Target.hdi.MarkerHit = true;
            }
            getBuffer <<= FillThreshold - bitsLeft;
            bitsLeft = FillThreshold;
        }

        state.First = getBuffer;
        state.Second = bitsLeft;
        return true;
    }

    protected static bool DecodeHuffman(out int result, ref IntIntRef state, HuffmanTables table, ref int getBuffer, ref int bitsLeft)
    {
        int bitCount = 0;
        bool slowPath = false;
        // The fast path needs 8 buffered bits. A refill here passes neededBits 0, so after a
        // marker fewer bits may remain, and decoding then starts at 1 bit on the slow path.
        if (bitsLeft < 8)
        {
            if (!FillBitBuffer(ref state, getBuffer, bitsLeft, 0))
            {
                result = -1;
                return false;
            }
            getBuffer = state.First;
            bitsLeft = state.Second;
            if (bitsLeft < 8)
            {
                bitCount = 1;
                slowPath = true;
            }
        }

        if (!slowPath)
        {
            int look = PeekBits(8, getBuffer, bitsLeft);
            // A nonzero akwe entry is the length of a code of at most 8 bits. Zero means the code
            // is longer, so the slow path starts at 9 bits.
            if ((bitCount = table.akwe[look]) != 0)
            {
                DropBits(bitCount, ref bitsLeft);
                result = table.SymbolBits[look];
                return true;
            }
            bitCount = 9;
        }

        // SlowDecode returns its buffer through state, and it is copied back below.
        result = SlowDecode(ref state, getBuffer, bitsLeft, table, bitCount);
        if (result < 0)
        {
            return false;
        }
        getBuffer = state.First;
        bitsLeft = state.Second;
        return true;
    }

    protected static int SlowDecode(ref IntIntRef state, int getBuffer, int bitsLeft, HuffmanTables table, int minBits)
    {
        int length = minBits;
        if (!CheckBitBuffer(ref state, length, ref getBuffer, ref bitsLeft))
        {
            return -1;
        }
        int code = GetBits(length, getBuffer, ref bitsLeft);
        // Bits are added one at a time until the code is no greater than the largest code of its
        // length.
        while (code > table.FirstCodes[length])
        {
            code <<= 1;
            if (!CheckBitBuffer(ref state, 1, ref getBuffer, ref bitsLeft))
            {
                return -1;
            }
            code |= GetBits(1, getBuffer, ref bitsLeft);
            length++;
        }

        // The buffer is stored before the length check, so bits read for a bad code stay consumed.
        state.First = getBuffer;
        state.Second = bitsLeft;

        // A code longer than 16 bits raises a warning and decodes as symbol 0.
        if (length > 16)
        {
            state.Target.haj(J_MESSAGE_CODE.JWRN_HUFF_BAD_CODE);
            return 0;
        }
        return table.Owner.SymbolValues()[code + table.SymbolOffsets[length]];
    }

    static HuffmanDecoderBase()
    {
        ExtendTest = new int[16]
        {
        0, 1, 2, 4, 8, 16, 32, 64, 128, 256,
        512, 1024, 2048, 4096, 8192, 16384
        };
        ExtendOffset = new int[16]
        {
        0, -1, -3, -7, -15, -31, -63, -127, -255, -511,
        -1023, -2047, -4095, -8191, -16383, -32767
        };
    }
}
