/*
 * Builds JPEG Huffman tables in both directions: one method expands a table's per-length code
 * counts and symbol list into a code and bit length for each symbol, and the other derives those
 * counts and the symbol order from symbol frequencies, with lengths capped at 16 bits. Context
 * supplies the stored tables and reports malformed ones through ErrExit.
 */
using System;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

abstract class HuffmanDecoder
{
    protected static int DefaultThreshold = 10;

    protected DecoderState Context;
    private static int MaxCodeLength = 32;

    public abstract void Flush(bool isDCTable);
    public abstract bool ValidateBlocks(CoefficientBlock[][] blocks);
    public abstract void Reset();

    protected void BuildDecodeTable(bool isDcTable, int tableIndex, ref DecodeTable table)
    {
        // Only slots 0 to 3 exist; an out-of-range slot and an empty one raise the same error.
        if (tableIndex < 0 || tableIndex >= 4)
            ((JpegErrorManager)Context).ErrExit(J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, tableIndex);

        HuffmanTable2 source = isDcTable ? Context.DcHuffmanTables[tableIndex] : Context.AcHuffmanTables[tableIndex];
        if (source == null)
            ((JpegErrorManager)Context).ErrExit(J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, tableIndex);

        if (table == null)
            table = new DecodeTable();

        // Expands the counts, indexed 1 to 16 by bit length, into one length per symbol in order:
        // bits[2]=2 and bits[3]=1 give sizes {2,2,3}. At most 256 symbols fit, which leaves
        // sizes[count] free for the zero terminator.
        int count = 0;
        char[] sizes = new char[257];
        for (int length = 1; length <= 16; length++)
        {
            int codes = source.GetBits()[length];
            if (codes < 0 || count + codes > 256)
                ((JpegErrorManager)Context).ErrExit(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);

            while (codes-- != 0)
                sizes[count++] = (char)length;
        }

        sizes[count] = '\0';
        int lastIndex = count;

        // Assigns canonical codes: codes of the same length are consecutive, and each step to the
        // next length doubles the counter. For {2,2,3} this gives 00 and 01, then the counter 2
        // shifts to 4, giving 100. A counter reaching 1<<size means that length holds more codes
        // than its bits allow.
        int code = 0;
        int size = sizes[0];
        int index = 0;
        int[] huffCodes = new int[257];
        while (sizes[index] != 0)
        {
            while (sizes[index] == size)
            {
                huffCodes[index++] = code;
                code++;
            }

            if (code >= (1 << size))
                ((JpegErrorManager)Context).ErrExit(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);

            code <<= 1;
            size++;
        }

        // Cleared so that a nonzero size flags a duplicate symbol in the value list.
        Array.Clear(table.Sizes, 0, table.Sizes.Length);

        int maxSymbol = isDcTable ? 15 : 255;
        for (index = 0; index < lastIndex; index++)
        {
            int symbol = source.GetValues()[index];
            if (symbol < 0 || symbol > maxSymbol || table.Sizes[symbol] != 0)
                ((JpegErrorManager)Context).ErrExit(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);

            table.Codes[symbol] = huffCodes[index];
            table.Sizes[symbol] = sizes[index];
        }
    }

    protected void BuildSizeTable(HuffmanTable2 table, long[] frequencies)
    {
        byte[] bits = new byte[MaxCodeLength + 1];
        int[] codeSize = new int[257];
        int[] others = new int[257];

        for (int i = 0; i < 257; i++)
            others[i] = -1;

        // Pseudo-symbol 256 gets the lowest frequency, so it lands among the longest codes. The
        // merging also consumes the caller's frequencies array.
        frequencies[256] = 1;

        // Merges the two least frequent live entries until one is left, with ties going to the
        // higher index. The others array chains each group's members, so every member gains one
        // bit per merge.
        for (;;)
        {
            int first = -1;
            long value = 1000000000L;
            for (int i = 0; i <= 256; i++)
            {
                if (frequencies[i] != 0 && frequencies[i] <= value)
                {
                    value = frequencies[i];
                    first = i;
                }
            }

            int second = -1;
            value = 1000000000L;
            for (int i = 0; i <= 256; i++)
            {
                if (frequencies[i] != 0 && frequencies[i] <= value && i != first)
                {
                    value = frequencies[i];
                    second = i;
                }
            }

            if (second < 0)
                break;

            frequencies[first] += frequencies[second];
            frequencies[second] = 0;

            codeSize[first]++;
            while (others[first] >= 0)
            {
                first = others[first];
                codeSize[first]++;
            }

            others[first] = second;

            codeSize[second]++;
            while (others[second] >= 0)
            {
                second = others[second];
                codeSize[second]++;
            }
        }

        for (int i = 0; i <= 256; i++)
        {
            if (codeSize[i] != 0)
            {
                if (codeSize[i] > MaxCodeLength)
                    ((JpegErrorManager)Context).ErrExit(J_MESSAGE_CODE.JERR_HUFF_CLEN_OVERFLOW);

                bits[codeSize[i]]++;
            }
        }

        // Cuts lengths over 16: two codes at length i become one at i-1, and the nearest shorter
        // code at j splits into two at j+1. For example, bits[17]=2, bits[15]=1 becomes
        // bits[16]=3, bits[15]=0.
        for (int i = MaxCodeLength; i > 16; i--)
        {
            while (bits[i] > 0)
            {
                int j = i - 2;
                while (bits[j] == 0)
                    j--;

                bits[i] -= 2;
                bits[i - 1]++;
                bits[j + 1] += 2;
                bits[j]--;
            }
        }

        int last = 16;
        while (bits[last] == 0)
            last--;

        // Removes the reserved code, leaving the all-ones code of the longest length unused.
        bits[last]--;

        Buffer.BlockCopy(bits, 0, table.GetBits(), 0, table.GetBits().Length);

        // Orders the real symbols by code length and then by value, which is the canonical order
        // in which codes are assigned.
        int position = 0;
        for (int length = 1; length <= MaxCodeLength; length++)
        {
            for (int symbol = 0; symbol <= 255; symbol++)
            {
                if (codeSize[symbol] == length)
                {
                    table.GetValues()[position] = (byte)symbol;
                    position++;
                }
            }
        }

        table.SetSentTable(false);
    }

    protected class DecodeTable
    {
        public int[] Codes = new int[256];
        public char[] Sizes = new char[256];
    }
}
