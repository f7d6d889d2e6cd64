/*
 * Builds and queries a two-level lookup table for canonical Huffman codes, as used by Deflate. The
 * static constructor prebuilds the fixed literal/length table, with 288 code lengths of 8, 9, 7
 * and 8, and the fixed distance table, with 32 lengths of 5. Build first uses ComputeCodes to
 * count codes per length, assign each length its first left-aligned 16-bit code and size the
 * table. BuildTable then fills 512 primary slots keyed by 9 bits of each code and adds subtables
 * for codes longer than 9 bits. DecodeSymbol reads bits through the BitReader and follows at most
 * one pointer from the primary part into a subtable.
 */
using System;

internal class HuffmanDecodeTable
{
    /// <summary>
    /// Codes may be 1 to 15 bits long. Because 15 fits in 4 bits, every entry packs its length into
    /// the low 4 bits and the symbol above them.
    /// </summary>
    private static int maxBits = 15;
    /// <summary>
    /// The first 512 entries form the primary table. A negative entry is a pointer: -(entry
    /// &gt;&gt; 4) is the start of its subtable, and the low 4 bits are that subtable's code
    /// length.
    /// </summary>
    private short[] table;
    private static HuffmanDecodeTable fixedLiteralTable;
    private static HuffmanDecodeTable fixedDistanceTable;

    static HuffmanDecodeTable()
    {
        try
        {
            byte[] array = new byte[288];
            int i = 0;
            while (i < 144)
            {
                array[i++] = 8;
            }

            while (i < 256)
            {
                array[i++] = 9;
            }

            while (i < 280)
            {
                array[i++] = 7;
            }

            while (i < 288)
            {
                array[i++] = 8;
            }

            fixedLiteralTable = new HuffmanDecodeTable(array);

            array = new byte[32];
            i = 0;
            while (i < 32)
            {
                array[i++] = 5;
            }

            fixedDistanceTable = new HuffmanDecodeTable(array);
        }
        catch (Exception innerException)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 11), innerException);
        }
    }

    public HuffmanDecodeTable(byte[] codeLengths)
    {
        this.Build(codeLengths);
    }

    /// <summary>
    /// Code lengths of 0 are not counted, so those symbols get no code. Codes are kept left-aligned
    /// in 16 bits, so a complete code set ends with code equal to 1 &lt;&lt; 16.
    /// </summary>
    private int ComputeCodes(int[] counts, int[] nextCodes, byte[] codeLengths, out int tableSize)
    {
        int code = 0;
        tableSize = 512;
        for (int i = 0; i < codeLengths.Length; i++)
        {
            int length = codeLengths[i];
            if (length > 0)
            {
                counts[length]++;
            }
        }

        for (int bits = 1; bits <= maxBits; bits++)
        {
            nextCodes[bits] = code;
            code += counts[bits] << (16 - bits);
            // Only lengths of 10 or more need subtables. The mask 0x1FF80 rounds down to a
            // multiple of 128, which is one 9-bit prefix of a 16-bit code. The difference (end -
            // start) >> (16 - bits) equals the number of prefixes times the subtable size, 1 <<
            // (bits - 9).
            if (bits >= 10)
            {
                int start = nextCodes[bits] & 0x1FF80;
                int end = code & 0x1FF80;
                tableSize += (end - start) >> (16 - bits);
            }
        }

        return code;
    }

    /// <summary>
    /// Assigns subtables first and leaf entries second, because long codes look up their prefix's
    /// pointer entry when they are placed.
    /// </summary>
    private short[] BuildTable(int[] counts, int[] nextCodes, byte[] codeLengths, int code, int tableSize)
    {
        short[] array = new short[tableSize];
        int subTableOffset = 512;
        int increment = 128;
        // Lengths are walked from 15 down, and each range stops at a prefix already assigned by a
        // longer length. Each prefix therefore gets a single subtable, sized for the longest code
        // that shares it.
        for (int bits = maxBits; bits >= 10; bits--)
        {
            int end = code & 0x1FF80;
            code -= counts[bits] << (16 - bits);
            int start = code & 0x1FF80;
            for (int i = start; i < end; i += increment)
            {
                array[ReverseBits.atsb(i)] = (short)((-subTableOffset << 4) | bits);
                // Subtables are placed one after another starting at index 512, which matches the
                // total size computed by ComputeCodes.
                subTableOffset += 1 << (bits - 9);
            }
        }

        for (int symbol = 0; symbol < codeLengths.Length; symbol++)
        {
            int bits = codeLengths[symbol];
            if (bits == 0)
            {
                continue;
            }

            code = nextCodes[bits];
            int reversed = ReverseBits.atsb(code);
            // A code of n ≤ 9 bits is repeated every 1 << n slots, so a lookup with any trailing
            // bits finds it. For example, a 7-bit code fills 4 of the 512 slots.
            if (bits <= 9)
            {
                do
                {
                    array[reversed] = (short)((symbol << 4) | bits);
                    reversed += 1 << bits;
                }
                while (reversed < 512);
            }
            else
            {
                // The pointer entry gives the subtable's offset and size. The bits above the low 9
                // of the index select the slot inside the subtable.
                int entry = array[reversed & 511];
                int limit = 1 << (entry & 0xF);
                int offset = -(entry >> 4);
                do
                {
                    array[offset | (reversed >> 9)] = (short)((symbol << 4) | bits);
                    reversed += 1 << bits;
                }
                while (reversed < limit);
            }

            // Canonical codes of the same length are consecutive. Adding 1 << (16 - bits) moves to
            // the next code of this length for the next symbol.
            nextCodes[bits] = code + (1 << (16 - bits));
        }

        return array;
    }

    private void Build(byte[] codeLengths)
    {
        int[] counts = new int[maxBits + 1];
        int[] nextCodes = new int[maxBits + 1];
        int tableSize;
        int code = ComputeCodes(counts, nextCodes, codeLengths, out tableSize);
        table = BuildTable(counts, nextCodes, codeLengths, code, tableSize);
    }

    /// <summary>
    /// Returns the decoded symbol, or -1 when the bits available cannot form a complete code. aecw
    /// is called only with the length of the entry actually chosen.
    /// </summary>
    public int DecodeSymbol(BitReader input)
    {
        int lookup;
        int entry;
        if ((lookup = input.aecy(9)) >= 0)
        {
            entry = table[lookup];
            // A non-negative primary entry is a complete code of at most 9 bits.
            if (entry >= 0)
            {
                input.aecw(entry & 0xF);
                return entry >> 4;
            }

            int subTable = -(entry >> 4);
            int subBits = entry & 0xF;
            if ((lookup = input.aecy(subBits)) >= 0)
            {
                entry = table[subTable | (lookup >> 9)];
                input.aecw(entry & 0xF);
                return entry >> 4;
            }

            // This path is taken when aecy(subBits) returns a negative value. It retries with the
            // count from aect() and rejects the entry if its code is longer than that count.
            int available = input.aect();
            lookup = input.aecy(available);
            entry = table[subTable | (lookup >> 9)];
            if ((entry & 0xF) > available)
            {
                return -1;
            }

            input.aecw(entry & 0xF);
            return entry >> 4;
        }

        // This is the same fallback for the primary table. A pointer entry here also yields -1,
        // because its subtable cannot be reached with the bits available.
        int remaining = input.aect();
        lookup = input.aecy(remaining);
        entry = table[lookup];
        if (entry < 0)
        {
            return -1;
        }

        if ((entry & 0xF) > remaining)
        {
            return -1;
        }

        input.aecw(entry & 0xF);
        return entry >> 4;
    }

    public static HuffmanDecodeTable FixedLiteralTable
    {
        get { return fixedLiteralTable; }
    }

    public static HuffmanDecodeTable FixedDistanceTable
    {
        get { return fixedDistanceTable; }
    }
}
