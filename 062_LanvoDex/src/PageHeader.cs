/*
 * Decodes a page header that starts with a nested CombinedFlags block. In fixed stream order it
 * then reads a 16-bit value, raw blocks of 310 and 10 bytes, two packed flag words, a 12-byte
 * block, 32-bit values, a packed 32-bit word and four trailing 16-bit values. After the nested
 * block, ReadContent reads 412 bytes.
 */
using System.IO;


internal class PageHeader : BinaryRecord
{
    private ushort value1;
    private byte[] block1;
    private byte[] block2;
    private short word1Bits1;
    private bool word1Bit5;
    private bool word1Bit6;
    private bool word1Bit7;
    private bool word1Bit8;
    private bool word1Bit9;
    private bool word1Bit11;
    private bool word1Bit12;
    private bool word1Bit13;
    private bool word1Bit14;
    private bool word1Bit15;
    private bool word2Bit0;
    private bool word2Bit1;
    private byte[] block3;
    private int value2;
    private int value3;
    private int value4;
    private bool dword1Bit0;
    private bool dword1Bit1;
    private int dword1Bits2;
    private int value5;
    private int value6;
    private short value7;
    private short value8;
    private short value9;
    private short value10;
    private CombinedFlags flags = new CombinedFlags();

    protected override void ReadContent(BinaryReader reader)
    {
        uint bits;

        flags.Load(reader);
        value1 = reader.ReadUInt16();
        block1 = reader.ReadBytes(310);
        block2 = reader.ReadBytes(10);
        bits = reader.ReadUInt16();
        // Bit 0 and bit 10 of this word are not kept; bits 1–4 form a 4-bit field (0–15).
        word1Bits1 = (short)HeaderFlags.ExtractBits(bits, 1, 4);
        word1Bit5 = HeaderFlags.TestBit(bits, 5);
        word1Bit6 = HeaderFlags.TestBit(bits, 6);
        word1Bit7 = HeaderFlags.TestBit(bits, 7);
        word1Bit8 = HeaderFlags.TestBit(bits, 8);
        word1Bit9 = HeaderFlags.TestBit(bits, 9);
        word1Bit11 = HeaderFlags.TestBit(bits, 11);
        word1Bit12 = HeaderFlags.TestBit(bits, 12);
        word1Bit13 = HeaderFlags.TestBit(bits, 13);
        word1Bit14 = HeaderFlags.TestBit(bits, 14);
        word1Bit15 = HeaderFlags.TestBit(bits, 15);
        bits = reader.ReadUInt16();
        word2Bit0 = HeaderFlags.TestBit(bits, 0);
        word2Bit1 = HeaderFlags.TestBit(bits, 1);
        block3 = reader.ReadBytes(12);
        value2 = reader.ReadInt32();
        value3 = reader.ReadInt32();
        value4 = reader.ReadInt32();
        // A full 32-bit word: bits 0 and 1 become flags and the upper 30 bits a value up to
        // 0x3FFFFFFF.
        bits = reader.ReadUInt32();
        dword1Bit0 = HeaderFlags.TestBit(bits, 0);
        dword1Bit1 = HeaderFlags.TestBit(bits, 1);
        dword1Bits2 = (int)HeaderFlags.ExtractBits(bits, 2, 30);
        // The 38 skipped bytes here and the discarded uint below must still be read so the
        // trailing values land at their offsets.
        reader.ReadBytes(38);
        value5 = reader.ReadInt32();
        value6 = reader.ReadInt32();
        reader.ReadUInt32();
        // value8 is read before value7, so this order follows the stream, not the field numbering.
        value8 = reader.ReadInt16();
        value7 = reader.ReadInt16();
        value9 = reader.ReadInt16();
        value10 = reader.ReadInt16();
    }
}
