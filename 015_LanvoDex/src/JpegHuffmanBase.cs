/*
 * Huffman table support for the classic JPEG codec, built around a shared Decoder context through
 * which errors are signalled via hae. Subclasses implement a pass cycle: StartPass, then EncodeMcu
 * per MCU, then FinishPass. MakeDerivedTable expands a table's 16 length counts and symbol list
 * into a per-symbol code and length. GenerateOptimalTable builds counts and symbols from gathered
 * frequencies, for example from a statistics pass, and writes them into a HuffmanTable.
 */
using System;

using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal abstract class JpegHuffmanBase
{
    protected static int LookupBits = 10;
    private static int MaxCodeLength = 32;
    protected JpegDecoderContext Decoder;

    public abstract void StartPass(bool gatherStatistics);

    public abstract bool EncodeMcu(QuantizationTable[][] blocks);

    public abstract void FinishPass();

    /// <summary>
    /// Only indices 0 to 3 are accepted. An existing derived table is reused and its lengths are
    /// cleared before filling.
    /// </summary>
    protected void MakeDerivedTable(bool isDC, int tableIndex, ref JpegHuffmanBase.DerivedHuffmanTable derived)
    {
        if (tableIndex < 0 || tableIndex >= 4)
        {
            Decoder.hae(J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, new object[] { tableIndex });
        }

        HuffmanTable table = isDC ? Decoder.jno[tableIndex] : Decoder.jnp[tableIndex];
        if (table == null)
        {
            Decoder.hae(J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, new object[] { tableIndex });
        }

        if (derived == null)
        {
            derived = new JpegHuffmanBase.DerivedHuffmanTable();
        }

        int p = 0;
        char[] huffSize = new char[257];
        // Flattens the counts into one length per code, rejecting negative counts or a total above
        // 256.
        for (int length = 1; length <= 16; length++)
        {
            int count = table.GetBits()[length];
            if (count < 0 || p + count > 256)
            {
                Decoder.hae(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
            }

            while (count-- != 0)
            {
                huffSize[p++] = (char)length;
            }
        }

        // The zero terminator ends the code-assignment loop below. If the table has no codes, that
        // loop never runs.
        huffSize[p] = '\0';
        int lastP = p;
        int code = 0;
        int si = huffSize[0];
        p = 0;
        int[] huffCode = new int[257];
        // Assigns canonical codes. Codes of equal length are consecutive, and the code is doubled
        // when moving to the next length. For example, two codes of length 2 and one of length 3
        // give 00, 01 and 100. A code that reaches 1<<si cannot fit its length and is rejected.
        while (huffSize[p] != 0)
        {
            while (huffSize[p] == si)
            {
                huffCode[p++] = code;
                code++;
            }

            if (code >= 1 << si)
            {
                Decoder.hae(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
            }

            code <<= 1;
            si++;
        }

        Array.Clear(derived.CodeLengths, 0, derived.CodeLengths.Length);
        // DC symbols are limited to 0..15 and AC symbols to 0..255. A nonzero CodeLengths entry
        // marks a duplicate symbol.
        int maxSymbol = isDC ? 15 : 255;
        for (p = 0; p < lastP; p++)
        {
            int symbol = table.GetValues()[p];
            if (symbol < 0 || symbol > maxSymbol || derived.CodeLengths[symbol] != 0)
            {
                Decoder.hae(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
            }

            derived.MaxCodes[symbol] = huffCode[p];
            derived.CodeLengths[symbol] = huffSize[p];
        }
    }

    protected void GenerateOptimalTable(HuffmanTable table, long[] frequencies)
    {
        byte[] bits = new byte[MaxCodeLength + 1];
        int[] codeSize = new int[257];
        int[] others = new int[257];
        for (int i = 0; i < 257; i++)
        {
            others[i] = -1;
        }

        // Symbol 256 is a reserved extra entry with frequency 1, so no real symbol receives the
        // longest code. The caller's frequencies array is changed by the merging.
        frequencies[256] = 1L;
        for (;;)
        {
            // Picks the two smallest nonzero frequencies, with ties going to the higher index, and
            // merges them. The loop stops when only one remains.
            int c1 = -1;
            long v = 1000000000L;
            for (int i = 0; i <= 256; i++)
            {
                if (frequencies[i] != 0L && frequencies[i] <= v)
                {
                    v = frequencies[i];
                    c1 = i;
                }
            }

            int c2 = -1;
            v = 1000000000L;
            for (int i = 0; i <= 256; i++)
            {
                if (frequencies[i] != 0L && frequencies[i] <= v && i != c1)
                {
                    v = frequencies[i];
                    c2 = i;
                }
            }

            if (c2 < 0)
            {
                break;
            }

            frequencies[c1] += frequencies[c2];
            frequencies[c2] = 0L;
            codeSize[c1]++;
            // others links symbols into each merged subtree. Every member of both subtrees gets
            // one bit longer.
            while (others[c1] >= 0)
            {
                c1 = others[c1];
                codeSize[c1]++;
            }

            others[c1] = c2;
            codeSize[c2]++;
            while (others[c2] >= 0)
            {
                c2 = others[c2];
                codeSize[c2]++;
            }
        }

        for (int i = 0; i <= 256; i++)
        {
            if (codeSize[i] != 0)
            {
                if (codeSize[i] > MaxCodeLength)
                {
                    Decoder.hae(J_MESSAGE_CODE.JERR_HUFF_CLEN_OVERFLOW);
                }

                bits[codeSize[i]]++;
            }
        }

        // Shortens codes longer than 16 bits. Two symbols at length i become one at i-1, and a
        // shorter code at j is split into two at j+1, so the count of codes is unchanged.
        for (int i = MaxCodeLength; i > 16; i--)
        {
            while (bits[i] > 0)
            {
                int j = i - 2;
                while (bits[j] == 0)
                {
                    j--;
                }

                bits[i] -= 2;
                bits[i - 1]++;
                bits[j + 1] += 2;
                bits[j]--;
            }
        }

        int last = 16;
        while (bits[last] == 0)
        {
            last--;
        }

        // Removes the reserved symbol's code from the longest length that remains.
        bits[last]--;
        Buffer.BlockCopy(bits, 0, table.GetBits(), 0, table.GetBits().Length);
        // Lists symbols 0..255 ordered by code length, then by symbol value, which excludes the
        // reserved 256.
        int p = 0;
        for (int length = 1; length <= MaxCodeLength; length++)
        {
            for (int symbol = 0; symbol <= 255; symbol++)
            {
                if (codeSize[symbol] == length)
                {
                    table.GetValues()[p] = (byte)symbol;
                    p++;
                }
            }
        }

        table.SetIsReady(false);
    }

    protected class DerivedHuffmanTable
    {
        public int[] MaxCodes = new int[256];
        public char[] CodeLengths = new char[256];
    }
}
