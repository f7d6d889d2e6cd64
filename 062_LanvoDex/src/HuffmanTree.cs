/*
 * Builds a canonical Huffman decoding table from per-symbol code lengths and decodes one symbol at
 * a time from a BitInputBuffer. Build first counts the codes of each length and computes each
 * length's starting code. BuildTable then fills a 512-entry primary table indexed by 9 bits, plus
 * sub-tables for codes of 10 to 15 bits. The static constructor prepares the fixed DEFLATE
 * literal/length and distance trees, which are shared through two static properties.
 */
using System;
class HuffmanTree
{
    static int maxBitLength;
    short[] tree;
    static HuffmanTree fixedLiteralTree;
    static HuffmanTree fixedDistanceTree;
    static HuffmanTree()
    {
        maxBitLength = 15;
        try
        {
            // Fixed literal/length code lengths: symbols 0-143 use 8 bits, 144-255 use 9, 256-279
            // use 7 and 280-287 use 8.
            byte[] L_0 = new byte[288];
            int L_1 = 0;
            for (; L_1 < 144; L_1++)
                L_0[L_1] = 8;
            for (; L_1 < 256; L_1++)
                L_0[L_1] = 9;
            for (; L_1 < 280; L_1++)
                L_0[L_1] = 7;
            for (; L_1 < 288; L_1++)
                L_0[L_1] = 8;
            fixedLiteralTree = new HuffmanTree(L_0);
            L_0 = new byte[32];
            for (L_1 = 0; L_1 < 32; L_1++)
                L_0[L_1] = 5;
            fixedDistanceTree = new HuffmanTree(L_0);
        }
        catch (Exception L_2)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), L_2);
        }
    }
    public HuffmanTree(byte[] A_0) { this.Build(A_0); }
    int BuildCodes(int[] A_0, int[] A_1, byte[] A_2, out int A_3)
    {
        int L_0 = 0, L_1 = 0;
        // A_3 starts at the 512 primary entries and grows by the sub-table space needed for codes
        // longer than 9 bits. A_1[len] receives the first code of each length, left-aligned in 16
        // bits.
        A_3 = 512;
        for (int L_2 = 0; L_2 < A_2.Length; L_2++)
        {
            L_1 = A_2[L_2];
            if (L_1 > 0)
                A_0[L_1]++;
        }
        for (int L_3 = 1; L_3 <= maxBitLength; L_3++)
        {
            A_1[L_3] = L_0;
            // Each code of length len takes 1 << (16 - len) of the 16-bit space, so a complete
            // code set sums to 65536 in the returned value.
            L_0 += A_0[L_3] << 16 - L_3;
            if (L_3 >= 10)
                A_3 = A_3 + ((L_0 & 0x1FF80) - (A_1[L_3] & 0x1FF80) >> 16 - L_3);
        }
        return L_0;
    }
    short[] BuildTable(int[] A_0, int[] A_1, byte[] A_2, int A_3, int A_4)
    {
        int L_0, L_1 = 0, L_2, L_3, L_4, L_5;
        short[] L_6 = new short[A_4];
        L_2 = 512;
        L_5 = 128;
        int L_7 = maxBitLength;
        // Lengths run from 15 down to 10. Each 9-bit prefix (step 128 in 16-bit space) in a
        // length's code range gets a pointer entry holding the negated sub-table start shifted
        // left by 4, OR the length, which reserves 2^(len-9) slots.
        for (; L_7 >= 10; L_7--)
        {
            L_0 = A_3 & 0x1FF80;
            A_3 -= A_0[L_7] << 16 - L_7;
            L_1 = A_3 & 0x1FF80;
            for (; L_1 < L_0; L_1 += L_5)
            {
                L_6[BitReverser.Reverse(L_1)] = (short)(-L_2 << 4 | L_7);
                L_2 += 1 << L_7 - 9;
            }
        }
        for (L_4 = 0; L_4 < A_2.Length; L_4++)
        {
            L_7 = A_2[L_4];
            if (L_7 == 0)
                continue;
            A_3 = A_1[L_7];
            L_0 = BitReverser.Reverse(A_3);
            if (L_7 <= 9)
            {
                // Entries pack symbol << 4 | length. A code of 9 bits or fewer is copied into
                // every primary slot whose low bits match it, so a 7-bit code fills 512 / 128 = 4
                // slots.
                do
                {
                    L_6[L_0] = (short)(L_4 << 4 | L_7);
                    L_0 += 1 << L_7;
                }
                while (L_0 < 512);
            }
            else
            {
                // A longer code reads the pointer entry for its first 9 bits to get the sub-table
                // start and size. It then fills the sub-table slots chosen by its remaining bits.
                L_1 = L_6[L_0 & 511];
                L_3 = 1 << (L_1 & 15);
                L_1 = -(L_1 >> 4);
                do
                {
                    L_6[L_1 | L_0 >> 9] = (short)(L_4 << 4 | L_7);
                    L_0 += 1 << L_7;
                }
                while (L_0 < L_3);
            }
            // Advances to the next canonical code of this length.
            A_1[L_7] = A_3 + (1 << 16 - L_7);
        }
        return L_6;
    }
    void Build(byte[] A_0)
    {
        int[] L_0 = new int[maxBitLength + 1];
        int[] L_1 = new int[maxBitLength + 1];
        int L_2;
        int L_3 = this.BuildCodes(L_0, L_1, A_0, out L_2);
        tree = this.BuildTable(L_0, L_1, A_0, L_3, L_2);
    }
    public int DecodeSymbol(BitInputBuffer A_0)
    {
        int L_0, L_1, L_2, L_3, L_5;
        // A negative peek is taken to mean fewer than 9 bits are available.
        if ((L_0 = A_0.PeekBits(9)) >= 0)
        {
            L_1 = tree[L_0];
            if (L_1 >= 0)
            {
                A_0.SkipBits(L_1 & 15);
                return L_1 >> 4;
            }
            // A negative entry points into a sub-table, so the full sub-table length is peeked to
            // index it.
            L_2 = -(L_1 >> 4);
            L_3 = L_1 & 15;
            if ((L_0 = A_0.PeekBits(L_3)) >= 0)
            {
                L_1 = tree[L_2 | L_0 >> 9];
                A_0.SkipBits(L_1 & 15);
                return L_1 >> 4;
            }
            // With too few bits for the sub-table, decoding uses only the bits available. It
            // returns -1 without consuming any bits if the matched code is longer than that.
            L_5 = A_0.GetAvailixneNex();
            L_0 = A_0.PeekBits(L_5);
            L_1 = tree[L_2 | L_0 >> 9];
            if ((L_1 & 15) > L_5)
                return -1;
            A_0.SkipBits(L_1 & 15);
            return L_1 >> 4;
        }
        L_5 = A_0.GetAvailixneNex();
        L_0 = A_0.PeekBits(L_5);
        L_1 = tree[L_0];
        // With fewer than 9 bits, a sub-table pointer can't be resolved, so -1 is returned.
        if (L_1 < 0)
            return -1;
        if ((L_1 & 15) > L_5)
            return -1;
        A_0.SkipBits(L_1 & 15);
        return L_1 >> 4;
    }
    public static HuffmanTree FixedLiteralTree { get { return fixedLiteralTree; } }
    public static HuffmanTree FixedDistanceTree { get { return fixedDistanceTree; } }
}
