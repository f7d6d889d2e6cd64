/*
 * Decodes Huffman-coded JPEG data for the owning decompressor. BuildDerivedTable turns one of the
 * owner's DC or AC tables into lookup tables, and it must run before DecodeHuffmanValue uses them.
 * EnsureBits keeps a 32-bit buffer supplied from the source, removing stuffed bytes and stopping
 * at markers. DecodeHuffmanValue tries an 8-bit lookahead first and falls back to DecodeSymbol,
 * which reads one code bit at a time. The buffer and its bit count travel through IndexedPair
 * (First, Second, with Payload as the decompressor), and MarkerSeen is shared so the marker
 * warning is raised only once.
 */
using System;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal abstract class JpegEntropyDecoder {
    protected const int WordBits = 32;
    /// <summary>
    /// EnsureBits tries to keep at least this many valid bits. Starting below 25 and adding a byte
    /// at a time, the count never passes 32.
    /// </summary>
    protected const int FillThreshold = 25;

    static JpegEntropyDecoder () {
        // Entry n is 2^(n-1), the smallest n-bit value whose top bit is set.
        ExtendTest = new[]{
            0,
            1,
            2,
            4,
            8,
            16,
            32,
            64,
            128,
            256,
            512,
            1024,
            2048,
            4096,
            8192,
            16384
        };
        // Entry n is 1 - 2^n. Adding it maps an n-bit value with a clear top bit to a negative
        // number.
        ExtendOffset = new[]{
            0,
            -1,
            -3,
            -7,
            -15,
            -31,
            -63,
            -127,
            -255,
            -511,
            -1023,
            -2047,
            -4095,
            -8191,
            -16383,
            -32767
        };
    }

    private static int[] ExtendTest;
    private static int[] ExtendOffset;
    protected JpegDecompressor Owner;
    protected bool MarkerSeen;

    protected JpegEntropyDecoder () {
    }

    public abstract void Decode ();
    public abstract bool DecodeBlocks (CoefficientBlock[] blocks);

    /// <summary>
    /// Applies JPEG sign extension to a value of bitCount bits, where bitCount is 0 to 15. For
    /// example, with bitCount 3, the value 5 (≥4) stays 5, while 2 becomes 2 - 7 = -5.
    /// </summary>
    protected static int Extend (int value, int bitCount) {
        if (value >= ExtendTest[bitCount])
            return value;
        return value + ExtendOffset[bitCount];
    }

    /// <summary>
    /// The bit buffer and count are stored in the SizePair's Width and Height. RestoreState writes
    /// them there, and this method reads them back and points state at Owner.
    /// </summary>
    protected void ExportState (SizePair saved, out int buffer, out int bitsLeft, ref IndexedPair state) {
        state.Payload = Owner;
        buffer = saved.Width;
        bitsLeft = saved.Height;
    }

    protected static void RestoreState (ref SizePair saved, int buffer, int bitsLeft) {
        saved.Width = buffer;
        saved.Height = bitsLeft;
    }

    protected void BuildDerivedTable (bool isDc, int tableIndex, ref DerivedHuffmanTable derived) {
        if (tableIndex < 0 || tableIndex >= 4)
            Owner.RaiseError (J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, new object[] { tableIndex });

        HuffmanTable table = isDc ? Owner.DcHuffmanTables[tableIndex] : Owner.AcHuffmanTables[tableIndex];
        if (table == null)
            Owner.RaiseError (J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, new object[] { tableIndex });

        if (derived == null)
            derived = new DerivedHuffmanTable ();
        derived.State = table;

        // The first pass expands the per-length counts in Bits()[1..16] into one code length per
        // symbol. A zero entry ends the list, and more than 256 symbols raises an error.
        int count = 0;
        char[] sizes = new char[257];
        for (int length = 1; length <= 16; length++) {
            int codes = table.Bits ()[length];
            if (codes < 0 || count + codes > 256)
                ((ErrorReportingDecoder)Owner).RaiseError (J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
            while (codes-- != 0)
                sizes[count++] = (char)length;
        }
        sizes[count] = '\0';
        int symbolCount = count;

        // The second pass assigns canonical codes: they count up within each length and shift left
        // when moving to the next length. For example, two 2-bit symbols and one 3-bit symbol get
        // the codes 00, 01 and 100. A code that reaches 2^size means the table is overfull.
        int code = 0;
        int size = sizes[0];
        int[] huffCodes = new int[257];
        count = 0;
        while (sizes[count] != 0) {
            while (sizes[count] == size) {
                huffCodes[count++] = code;
                code++;
            }
            if (code >= 1 << size)
                ((ErrorReportingDecoder)Owner).RaiseError (J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
            code <<= 1;
            size++;
        }

        count = 0;
        // ShortCodes[length] holds the largest code of that length, or -1 if there is none.
        // IntCodes[length] is added to a code to give its index in Values().
        for (int length = 1; length <= 16; length++) {
            if (table.Bits ()[length] == 0) {
                derived.ShortCodes[length] = -1;
            } else {
                derived.IntCodes[length] = count - huffCodes[count];
                count += table.Bits ()[length];
                derived.ShortCodes[length] = huffCodes[count - 1];
            }
        }
        // This sentinel exceeds any 17-bit code, so DecodeSymbol's loop always stops by length 17.
        derived.ShortCodes[17] = 1048575;

        Array.Clear (derived.Masks, 0, derived.Masks.Length);
        count = 0;
        // Every code of up to 8 bits fills each 8-bit pattern that begins with it. For example,
        // code 100 fills indexes 128 to 159 with length 3. A Masks entry left at 0 means the code
        // is longer than 8 bits.
        for (int length = 1; length <= 8; length++) {
            for (int index = 1; index <= table.Bits ()[length]; index++, count++) {
                int lookBits = huffCodes[count] << 8 - length;
                for (int repeat = 1 << 8 - length; repeat > 0; repeat--) {
                    derived.Masks[lookBits] = length;
                    derived.States[lookBits] = table.Values ()[count];
                    lookBits++;
                }
            }
        }

        // DC symbols are bit counts used with Extend, whose tables have 16 entries.
        if (isDc) {
            for (int index = 0; index < symbolCount; index++) {
                int symbol = table.Values ()[index];
                if (symbol < 0 || symbol > 15)
                    ((ErrorReportingDecoder)Owner).RaiseError (J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
            }
        }
    }

    /// <summary>
    /// Refills only when fewer than needed bits remain, then takes the new buffer and count from
    /// state.
    /// </summary>
    protected static bool FillBitBuffer (ref IndexedPair state, int needed, ref int buffer, ref int bitsLeft) {
        if (bitsLeft < needed) {
            if (!EnsureBits (ref state, buffer, bitsLeft, needed))
                return false;
            buffer = state.First;
            bitsLeft = state.Second;
        }
        return true;
    }

    /// <summary>
    /// Valid bits sit in the low bitsLeft bits of buffer, so reading from just below bitsLeft takes
    /// the oldest bits first.
    /// </summary>
    protected static int ReadBits (int count, int buffer, ref int bitsLeft) {
        return buffer >> (bitsLeft = bitsLeft - count) & (1 << count) - 1;
    }

    protected static int PeekBits (int count, int buffer, int bitsLeft) {
        return buffer >> bitsLeft - count & (1 << count) - 1;
    }

    protected static void DropBits (int count, ref int bitsLeft) {
        bitsLeft = bitsLeft - count;
    }

    /// <summary>
    /// The buffer is passed by value, and the result comes back through state.First and
    /// state.Second. Once a marker is pending, no more bytes are read.
    /// </summary>
    protected static bool EnsureBits (ref IndexedPair state, int buffer, int bitsLeft, int needed) {
        bool noMoreBytes = false;
        if (state.Payload.UnreadMarker != 0) {
            noMoreBytes = true;
        } else {
            while (bitsLeft < FillThreshold) {
                int value;
                state.Payload.Source.ReadByte (out value);
                // The byte pair 0xFF 0x00 stands for a data byte of 0xFF, and repeated 0xFF bytes
                // are fill. Any other byte that follows is a marker code, so it is kept in
                // UnreadMarker and loading stops.
                if (value == 255) {
                    do {
                        state.Payload.Source.ReadByte (out value);
                    } while (value == 255);
                    if (value != 0) {
                        state.Payload.UnreadMarker = value;
                        noMoreBytes = true;
                        break;
                    }
                    value = 255;
                }
                buffer = buffer << 8 | value;
                bitsLeft += 8;
            }
        }

        // When a marker blocks the needed bits, zero bits are shifted in up to 25 so that decoding
        // can still finish.
        if (noMoreBytes && needed > bitsLeft) {
            if (!state.Payload.EntropyDecoder.MarkerSeen) {
                ((ErrorReportingDecoder)state.Payload).Warn (J_MESSAGE_CODE.JWRN_HIT_MARKER);
                state.Payload.EntropyDecoder.MarkerSeen = true;
            }
            buffer <<= FillThreshold - bitsLeft;
            bitsLeft = FillThreshold;
        }

        state.First = buffer;
        state.Second = bitsLeft;
        return true;
    }

    protected static bool DecodeHuffmanValue (out int result, ref IndexedPair state, DerivedHuffmanTable table, ref int buffer, ref int bitsLeft) {
        int length = 0;
        bool slowPath = false;
        // If a marker leaves fewer than 8 bits, the lookahead cannot be used, so the search starts
        // at 1 bit. EnsureBits pads nothing here because needed is 0.
        if (bitsLeft < 8) {
            if (!EnsureBits (ref state, buffer, bitsLeft, 0)) {
                result = -1;
                return false;
            }
            buffer = state.First;
            bitsLeft = state.Second;
            if (bitsLeft < 8) {
                length = 1;
                slowPath = true;
            }
        }

        if (!slowPath) {
            int look = PeekBits (8, buffer, bitsLeft);
            if ((length = table.Masks[look]) != 0) {
                DropBits (length, ref bitsLeft);
                result = table.States[look];
                return true;
            }
            // There was no lookahead hit, so the code is longer than 8 bits.
            length = 9;
        }

        result = DecodeSymbol (ref state, buffer, bitsLeft, table, length);
        if (result < 0)
            return false;
        buffer = state.First;
        bitsLeft = state.Second;
        return true;
    }

    protected static int DecodeSymbol (ref IndexedPair state, int buffer, int bitsLeft, DerivedHuffmanTable table, int minBits) {
        int length = minBits;
        if (!FillBitBuffer (ref state, length, ref buffer, ref bitsLeft))
            return -1;
        int code = ReadBits (length, buffer, ref bitsLeft);
        // The code is extended one bit at a time while it is larger than the largest code of its
        // current length.
        while (code > table.ShortCodes[length]) {
            code <<= 1;
            if (!FillBitBuffer (ref state, 1, ref buffer, ref bitsLeft))
                return -1;
            code |= ReadBits (1, buffer, ref bitsLeft);
            length++;
        }

        state.First = buffer;
        state.Second = bitsLeft;
        // A length over 16 is an invalid code. After the warning, the symbol 0 is returned.
        if (length > 16) {
            ((ErrorReportingDecoder)state.Payload).Warn (J_MESSAGE_CODE.JWRN_HUFF_BAD_CODE);
            return 0;
        }
        return table.State.Values ()[code + table.IntCodes[length]];
    }
}
