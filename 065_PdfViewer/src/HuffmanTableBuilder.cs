using System;
using Spire.PdfViewer.Decode.Jpeg.Classic;

internal abstract class HuffmanTableBuilder
{
    /// <value>The number of lookup bits.</value>
    protected static int LookupBits = 10;
    /// <value>The longest code length allowed while building optimal tables.</value>
    private static int MaxCodeLength = 32;

    protected DecoderContext Context;

    public abstract void ResetState(bool isDcBand);

    public abstract bool TryDecode(CoefficientBlock[][] data);

    public abstract void Execute();

    /// <summary>
    /// Creates the code and size lookup table from the given Huffman table.
    /// </summary>
    /// <param name="isDcTable">
    /// True if a DC table is to be created, false else.
    /// </param>
    /// <param name="tblNo">Destination of the table (0..3).</param>
    /// <param name="table">The lookup table, created if null.</param>
    protected void BuildLookupTable(bool isDcTable, int tblNo, ref LookupTable table)
    {
        if (tblNo < 0 || tblNo >= 4)
        {
            ((IErrorReporter)this.Context).ReportError(J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, new object[] { tblNo });
        }

        HuffmanSpec spec = isDcTable ? this.Context.DcHuffmanTables[tblNo] : this.Context.AcHuffmanTables[tblNo];
        if (spec == null)
        {
            ((IErrorReporter)this.Context).ReportError(J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, new object[] { tblNo });
        }

        if (table == null)
        {
            table = new LookupTable();
        }

        // Generate the code lengths
        int p = 0;
        char[] huffSizeTable = new char[257];
        {
            int i = 1;
            while (i <= 16)
            {
                int count = spec.GetBits()[i];
                if (count < 0 || p + count > 256)
                {
                    ((IErrorReporter)this.Context).ReportError(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
                }
                while (count-- != 0)
                {
                    huffSizeTable[p++] = (char)i;
                }
                i++;
            }
            huffSizeTable[p] = '\0';
        }
        int lastP = p;

        // Generate the codes
        int[] huffCodeTable = new int[257];
        {
            int code = 0;
            int cntr = huffSizeTable[0];
            p = 0;
            while (huffSizeTable[p] != 0)
            {
                while (huffSizeTable[p] == cntr)
                {
                    huffCodeTable[p++] = code;
                    code++;
                }
                if (code >= (1 << cntr))
                {
                    ((IErrorReporter)this.Context).ReportError(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
                }
                code <<= 1;
                cntr++;
            }
        }

        // Fill the lookup table by symbol
        Array.Clear(table.Sizes, 0, table.Sizes.Length);
        int maxSymbol = isDcTable ? 15 : 255;
        for (p = 0; p < lastP; p++)
        {
            int symbol = spec.GetValues()[p];
            if (symbol < 0 || symbol > maxSymbol || table.Sizes[symbol] != 0)
            {
                ((IErrorReporter)this.Context).ReportError(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
            }
            table.Codes[symbol] = huffCodeTable[p];
            table.Sizes[symbol] = huffSizeTable[p];
        }
    }

    /// <summary>
    /// Computes optimal code lengths from the given symbol frequencies and
    /// stores the resulting bits and values in the Huffman table.
    /// </summary>
    protected void ComputeCodeSizes(HuffmanSpec spec, long[] freq)
    {
        byte[] bits = new byte[MaxCodeLength + 1];
        int[] codeSize = new int[257];
        int[] others = new int[257];
        for (int i = 0; i < 257; i++)
        {
            others[i] = -1;
        }

        // reserve one code point so that no real code is all ones
        freq[256] = 1;

        while (true)
        {
            // find the smallest nonzero frequency
            int c1 = -1;
            long v = 1000000000L;
            for (int i = 0; i <= 256; i++)
            {
                if (freq[i] != 0 && freq[i] <= v)
                {
                    v = freq[i];
                    c1 = i;
                }
            }

            // find the next smallest nonzero frequency
            int c2 = -1;
            v = 1000000000L;
            for (int i = 0; i <= 256; i++)
            {
                if (freq[i] != 0 && freq[i] <= v && i != c1)
                {
                    v = freq[i];
                    c2 = i;
                }
            }

            if (c2 < 0)
                break;

            freq[c1] += freq[c2];
            freq[c2] = 0;

            codeSize[c1]++;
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

        // count the codes of each length
        for (int i = 0; i <= 256; i++)
        {
            if (codeSize[i] != 0)
            {
                if (codeSize[i] > MaxCodeLength)
                {
                    ((IErrorReporter)this.Context).ReportError(J_MESSAGE_CODE.JERR_HUFF_CLEN_OVERFLOW);
                }
                bits[codeSize[i]]++;
            }
        }

        // limit the code lengths to 16 bits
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

        // remove the reserved code point
        int last = 16;
        while (bits[last] == 0)
        {
            last--;
        }
        bits[last]--;

        Buffer.BlockCopy(bits, 0, spec.GetBits(), 0, spec.GetBits().Length);

        // list the symbols sorted by code length
        int p = 0;
        for (int i = 1; i <= MaxCodeLength; i++)
        {
            for (int j = 0; j <= 255; j++)
            {
                if (codeSize[j] == i)
                {
                    spec.GetValues()[p] = (byte)j;
                    p++;
                }
            }
        }

        spec.SetSent(false);
    }

    protected class LookupTable
    {
        public int[] Codes = new int[256];
        public char[] Sizes = new char[256];
    }
}
