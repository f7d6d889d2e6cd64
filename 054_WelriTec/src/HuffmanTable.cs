/*
 * Builds and reads a two-level lookup table for DEFLATE Huffman codes from a code length per
 * symbol. The first 512 slots are indexed by the next 9 input bits, and subtables for longer codes
 * follow them. A leaf slot packs symbol << 4 | length, while a pointer slot packs a negated
 * subtable offset << 4 with the subtable's width. Build runs CountCodes, which counts lengths and
 * sizes the array, then BuildTree, which depends on those counts, first codes and the final code
 * value. DecodeSymbol walks the table through a BitReader, and static instances hold the fixed
 * literal/length and distance tables.
 */
using System;

internal class HuffmanTable
{
    /// <summary>
    /// Longest allowed code length; blCount and nextCode are indexed 1..15.
    /// </summary>
    private static int maxBitLength = 15;

    private short[] tree;

    private static HuffmanTable fixedLiteralTree;

    private static HuffmanTable fixedDistanceTree;

    static HuffmanTable()
    {
        try
        {
            // These are the DEFLATE fixed lengths. Symbols 0–143 get 8 bits, 144–255 get 9,
            // 256–279 get 7 and 280–287 get 8, and all 32 distance symbols get 5 bits.
            byte[] array = new byte[288];
            int index = 0;
            while (index < 144)
            {
                array[index++] = 8;
            }
            while (index < 256)
            {
                array[index++] = 9;
            }
            while (index < 280)
            {
                array[index++] = 7;
            }
            while (index < 288)
            {
                array[index++] = 8;
            }
            HuffmanTable.fixedLiteralTree = new HuffmanTable(array);
            array = new byte[32];
            index = 0;
            while (index < 32)
            {
                array[index++] = 5;
            }
            HuffmanTable.fixedDistanceTree = new HuffmanTable(array);
        }
        catch (Exception ex)
        {
            // Any failure while building the fixed tables surfaces wrapped in a new Exception.
            throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("", 6), ex);
        }
    }

    public HuffmanTable(byte[] codeLengths)
    {
        this.Build(codeLengths);
    }

    private int CountCodes(int[] blCount, int[] nextCode, byte[] codeLengths, out int treeSize)
    {
        int code = 0;
        // The size starts at the 512 root slots, and subtable space is added below.
        treeSize = 512;
        for (int i = 0; i < codeLengths.Length; i++)
        {
            int length = codeLengths[i];
            if (length > 0)
            {
                blCount[length]++;
            }
        }
        for (int bits = 1; bits <= HuffmanTable.maxBitLength; bits++)
        {
            nextCode[bits] = code;
            // Codes are kept left-aligned in 16 bits, so each code of a given length advances by 1
            // << (16 - bits). For example, three 8-bit codes advance the value by 3 << 8 = 768.
            code += blCount[bits] << 16 - bits;
            // For lengths 10 and up, the masked start and end bound the 9-bit prefixes those codes
            // use, one per step of 128. Each prefix needs 2^(bits-9) subtable slots, which is (end
            // - start) >> (16 - bits). For example, bits 10 with end - start of 256 covers two
            // prefixes, so 256 >> 6 adds 4 slots.
            if (bits >= 10)
            {
                int start = nextCode[bits] & 130944;
                int end = code & 130944;
                treeSize += end - start >> 16 - bits;
            }
        }
        return code;
    }

    private short[] BuildTree(int[] blCount, int[] nextCode, byte[] codeLengths, int code, int treeSize)
    {
        short[] array = new short[treeSize];
        int treePointer = 512;
        int increment = 128;
        // The loop walks lengths from longest down, stepping the total code back by each length's
        // span. It gives every 9-bit prefix of a long code its own subtable placed after the root
        // slots.
        for (int bits = HuffmanTable.maxBitLength; bits >= 10; bits--)
        {
            int end = code & 130944;
            code -= blCount[bits] << 16 - bits;
            int start = code & 130944;
            for (int i = start; i < end; i += increment)
            {
                // A negative entry marks a pointer: -offset << 4 with the code length in the low 4
                // bits, which DecodeSymbol reads as the subtable's width.
                array[BitZalnenor.ReverseBits(i)] = (short)(-treePointer << 4 | bits);
                treePointer += 1 << bits - 9;
            }
        }
        for (int symbol = 0; symbol < codeLengths.Length; symbol++)
        {
            int bits = codeLengths[symbol];
            if (bits == 0)
            {
                continue;
            }
            code = nextCode[bits];
            int reversed = BitZalnenor.ReverseBits(code);
            // A short code fills every root slot whose low bits match it. For example, a 7-bit
            // code fills 512 / 128 = 4 slots.
            if (bits <= 9)
            {
                do
                {
                    array[reversed] = (short)(symbol << 4 | bits);
                    reversed += 1 << bits;
                }
                while (reversed < 512);
            }
            else
            {
                // A long code first finds its subtable pointer through its low 9 bits, then stores
                // its leaf at the subtable offset plus the bits above those 9.
                int subTree = array[reversed & 511];
                int subTreeLength = 1 << (subTree & 15);
                subTree = -(subTree >> 4);
                do
                {
                    array[subTree | reversed >> 9] = (short)(symbol << 4 | bits);
                    reversed += 1 << bits;
                }
                while (reversed < subTreeLength);
            }
            // The next symbol of this length receives the next canonical code.
            nextCode[bits] = code + (1 << 16 - bits);
        }
        return array;
    }

    private void Build(byte[] codeLengths)
    {
        int[] blCount = new int[HuffmanTable.maxBitLength + 1];
        int[] nextCode = new int[HuffmanTable.maxBitLength + 1];
        int treeSize;
        int code = this.CountCodes(blCount, nextCode, codeLengths, out treeSize);
        this.tree = this.BuildTree(blCount, nextCode, codeLengths, code, treeSize);
    }

    /// <summary>
    /// Returns the decoded symbol, or -1 when the available bits cannot resolve a complete code. On
    /// -1 no bits are dropped, so the caller can retry after more input.
    /// </summary>
    public int DecodeSymbol(BitReader input)
    {
        int lookahead;
        int symbol;
        // A negative PeekBits result is treated as fewer than nine bits being available.
        if ((lookahead = input.PeekBits(9)) >= 0)
        {
            symbol = this.tree[lookahead];
            if (symbol >= 0)
            {
                input.DropBits(symbol & 15);
                return symbol >> 4;
            }
            // The arithmetic shift keeps the sign, so negating it recovers the subtable offset.
            // The low 4 bits give how many bits the subtable lookup peeks.
            int subTree = -(symbol >> 4);
            int bitLength = symbol & 15;
            if ((lookahead = input.PeekBits(bitLength)) >= 0)
            {
                symbol = this.tree[subTree | lookahead >> 9];
                input.DropBits(symbol & 15);
                return symbol >> 4;
            }
            // With too few bits for the full subtable width, the lookup uses whatever is available
            // and fails if the resolved code is longer than that.
            int available = input.GetAvailixneNex();
            lookahead = input.PeekBits(available);
            symbol = this.tree[subTree | lookahead >> 9];
            if ((symbol & 15) > available)
            {
                return -1;
            }
            input.DropBits(symbol & 15);
            return symbol >> 4;
        }
        // With fewer than nine bits, only a root leaf no longer than the available bits can be
        // returned.
        int bits = input.GetAvailixneNex();
        lookahead = input.PeekBits(bits);
        symbol = this.tree[lookahead];
        if (symbol < 0 || (symbol & 15) > bits)
        {
            return -1;
        }
        input.DropBits(symbol & 15);
        return symbol >> 4;
    }

    public static HuffmanTable GetFixedLiteralTree()
    {
        return HuffmanTable.fixedLiteralTree;
    }

    public static HuffmanTable GetFixedDistanceTree()
    {
        return HuffmanTable.fixedDistanceTree;
    }
}
