/*
 * Decodes a fixed-layout binary header into booleans, small bit-fields and plain integers from one
 * BinaryReader. Packed 16-bit words are read into a uint and split with the static TestBit and
 * ExtractBits helpers, which the other flag and page records also call. Plain 16- and 32-bit
 * integers, three 4-byte blocks and two ignored words sit between the packed words. ReadContent
 * reads 84 bytes in all, and since every read moves the stream forward, the order of fields here
 * is the order in the data.
 */
using System.IO;


internal class HeaderFlags : BinaryRecord
{
    private bool word1Bit0;
    private bool word1Bit1;
    private bool word1Bit2;
    private short word1Bits3;
    private short word1Bits5;
    private short word2Bits0;
    private int word2Bits2;
    private bool word3Bit0;
    private bool word3Bit8;
    private bool word3Bit9;
    private bool word3Bit10;
    private bool word3Bit11;
    private bool word3Bit12;
    private bool word3Bit13;
    private bool word3Bit14;
    private bool word3Bit15;
    private bool word4Bit0;
    private bool word4Bit1;
    private bool word4Bit2;
    private bool word4Bit3;
    private bool word4Bit4;
    private bool word4Bit5;
    private bool word4Bit7;
    private bool word4Bit8;
    private bool word4Bit9;
    private bool word4Bit10;
    private bool word4Bit11;
    private bool word4Bit14;
    private bool word4Bit15;
    private bool word5Bit0;
    private bool word5Bit1;
    private bool word5Bit2;
    private bool word5Bit3;
    private bool word5Bit4;
    private bool word5Bit5;
    private bool word5Bit6;
    private bool word5Bit7;
    private bool word5Bit8;
    private bool word5Bit9;
    private bool word5Bit10;
    private bool word5Bit11;
    private ushort value1;
    private ushort value2;
    private ushort value3;
    private byte[] bytes1;
    private byte[] bytes2;
    private byte[] bytes3;
    private short value4;
    private int value5;
    private int value6;
    private int value7;
    private short value8;
    private int value9;
    private short word6Bits0;
    private int word6Bits2;
    private short word7Bits0;
    private short word7Bits2;
    private short word7Bits6;
    private bool word7Bit10;
    private bool word7Bit11;
    private bool word7Bit12;
    private bool word7Bit15;
    private int value10;
    private int value11;
    private int value12;
    private short value13;
    private int value14;
    private int value15;
    private int value16;
    private int word8Bits0;
    private int word8Bits3;
    private int word8Bits12;
    private bool word8Bit14;
    private bool word8Bit15;

    /// <summary>
    /// Returns whether bit number bit (0 = least significant) is set; the mask is built as a long,
    /// so a shift of up to 31 stays positive. Example: value 5, bit 2 gives 5 &amp; 4 = 4, so true.
    /// </summary>
    internal static bool TestBit(uint value, int bit)
    {
        return (value & (1L << bit)) != 0;
    }

    /// <summary>
    /// Returns count bits starting at bit start, moved down to bit 0. Example: value 104, start 3,
    /// count 2 gives 104 &gt;&gt; 3 = 13, and 13 &amp; 3 = 1. The mask comes from an int shift, and
    /// C# reduces an int shift count to 0–31, so count must be at most 31.
    /// </summary>
    internal static long ExtractBits(uint value, int start, int count)
    {
        return (value >> start) & ((1 << count) - 1);
    }

    protected override void ReadContent(BinaryReader reader)
    {
        uint bits;

        // First word: bits 0–2 become flags, then come two 2-bit fields at bits 3–4 and 5–6; bits
        // 7–15 are not kept.
        bits = reader.ReadUInt16();
        word1Bit0 = TestBit(bits, 0);
        word1Bit1 = TestBit(bits, 1);
        word1Bit2 = TestBit(bits, 2);
        word1Bits3 = (short)ExtractBits(bits, 3, 2);
        word1Bits5 = (short)ExtractBits(bits, 5, 2);
        // Second word: a 2-bit field (0–3) and the upper 14 bits (0–16383).
        bits = reader.ReadUInt16();
        word2Bits0 = (short)ExtractBits(bits, 0, 2);
        word2Bits2 = (int)ExtractBits(bits, 2, 14);
        // Only bit 0 and bits 8–15 of the third word are kept.
        bits = reader.ReadUInt16();
        word3Bit0 = TestBit(bits, 0);
        word3Bit8 = TestBit(bits, 8);
        word3Bit9 = TestBit(bits, 9);
        word3Bit10 = TestBit(bits, 10);
        word3Bit11 = TestBit(bits, 11);
        word3Bit12 = TestBit(bits, 12);
        word3Bit13 = TestBit(bits, 13);
        word3Bit14 = TestBit(bits, 14);
        word3Bit15 = TestBit(bits, 15);
        bits = reader.ReadUInt16();
        word4Bit0 = TestBit(bits, 0);
        word4Bit1 = TestBit(bits, 1);
        word4Bit2 = TestBit(bits, 2);
        word4Bit3 = TestBit(bits, 3);
        word4Bit4 = TestBit(bits, 4);
        word4Bit5 = TestBit(bits, 5);
        word4Bit7 = TestBit(bits, 7);
        word4Bit8 = TestBit(bits, 8);
        word4Bit9 = TestBit(bits, 9);
        word4Bit10 = TestBit(bits, 10);
        word4Bit11 = TestBit(bits, 11);
        word4Bit14 = TestBit(bits, 14);
        word4Bit15 = TestBit(bits, 15);
        bits = reader.ReadUInt16();
        word5Bit0 = TestBit(bits, 0);
        word5Bit1 = TestBit(bits, 1);
        word5Bit2 = TestBit(bits, 2);
        word5Bit3 = TestBit(bits, 3);
        word5Bit4 = TestBit(bits, 4);
        word5Bit5 = TestBit(bits, 5);
        word5Bit6 = TestBit(bits, 6);
        word5Bit7 = TestBit(bits, 7);
        word5Bit8 = TestBit(bits, 8);
        word5Bit9 = TestBit(bits, 9);
        word5Bit10 = TestBit(bits, 10);
        word5Bit11 = TestBit(bits, 11);
        // The two discarded ReadUInt16 calls still move the stream forward two bytes each, which
        // keeps every later field at its offset.
        value1 = reader.ReadUInt16();
        reader.ReadUInt16();
        value2 = reader.ReadUInt16();
        value3 = reader.ReadUInt16();
        reader.ReadUInt16();
        // Three raw 4-byte blocks; ReadBytes returns fewer bytes rather than throwing if the
        // stream ends early.
        bytes1 = reader.ReadBytes(4);
        bytes2 = reader.ReadBytes(4);
        bytes3 = reader.ReadBytes(4);
        value4 = reader.ReadInt16();
        value5 = reader.ReadInt32();
        value6 = reader.ReadInt32();
        value7 = reader.ReadInt32();
        value8 = reader.ReadInt16();
        value9 = reader.ReadInt32();
        bits = reader.ReadUInt16();
        word6Bits0 = (short)ExtractBits(bits, 0, 2);
        word6Bits2 = (int)ExtractBits(bits, 2, 14);
        // Seventh word: a 2-bit field, two 4-bit fields (0–15) at bits 2–5 and 6–9, and flags at
        // bits 10, 11, 12 and 15.
        bits = reader.ReadUInt16();
        word7Bits0 = (short)ExtractBits(bits, 0, 2);
        word7Bits2 = (short)ExtractBits(bits, 2, 4);
        word7Bits6 = (short)ExtractBits(bits, 6, 4);
        word7Bit10 = TestBit(bits, 10);
        word7Bit11 = TestBit(bits, 11);
        word7Bit12 = TestBit(bits, 12);
        word7Bit15 = TestBit(bits, 15);
        value10 = reader.ReadInt32();
        value11 = reader.ReadInt32();
        value12 = reader.ReadInt32();
        value13 = reader.ReadInt16();
        value14 = reader.ReadInt32();
        value15 = reader.ReadInt32();
        value16 = reader.ReadInt32();
        // Eighth word: a 3-bit field (0–7), a 9-bit field (0–511) at bits 3–11, a 2-bit field at
        // bits 12–13 and two top-bit flags.
        bits = reader.ReadUInt16();
        word8Bits0 = (short)ExtractBits(bits, 0, 3);
        word8Bits3 = (short)ExtractBits(bits, 3, 9);
        word8Bits12 = (short)ExtractBits(bits, 12, 2);
        word8Bit14 = TestBit(bits, 14);
        word8Bit15 = TestBit(bits, 15);
    }
}
