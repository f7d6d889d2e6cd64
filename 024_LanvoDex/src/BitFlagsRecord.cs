/*
 * Decodes a fixed-layout record from a BinaryReader, splitting each 16-bit word into single-bit
 * booleans and small unsigned bit-field integers, with plain 16- and 32-bit values and three
 * 4-byte arrays in between. TestBit and ExtractBits do all the masking, and Read consumes the
 * stream strictly in sequence, so the order of statements in Read is the byte layout. Moving,
 * adding or dropping any read shifts every later field.
 */
using System.IO;
internal partial class BitFlagsRecord : FlagRecordBase
{
    /// <summary>
    /// Masks one bit with 1u &lt;&lt; bit. For example, value 5 (binary 101) with bit 2 gives mask
    /// 4 and returns true. C# keeps only the low five bits of a uint shift count, so bit must stay
    /// within 0..31.
    /// </summary>
    internal static bool TestBit(uint value, int bit)
    {
        return (value & (1u << bit)) != 0;
    }
    /// <summary>
    /// Shifts the wanted field down to bit 0, then keeps its low count bits through the mask (1
    /// &lt;&lt; count) - 1. For example, value 0x18 (binary 11000) with shift 3 and count 2 gives
    /// 0x18 &gt;&gt; 3 = 3, masked by 3, so the result is 3.
    /// </summary>
    internal static long ExtractBits(uint value, int shift, int count)
    {
        return (value >> shift) & ((1 << count) - 1);
    }
    protected override void Read(BinaryReader reader)
    {
        // BinaryReader reads little-endian, and each ReadUInt16 advances two bytes. The variable
        // bits is reused for each new flag word.
        uint bits = reader.ReadUInt16();
        option1Bit0 = TestBit(bits, 0);
        option1Bit1 = TestBit(bits, 1);
        option1Bit2 = TestBit(bits, 2);
        // This takes bits 3 and 4, so the result ranges from 0 to 3.
        option1Bits3To4 = (short)ExtractBits(bits, 3, 2);
        option1Bits5To6 = (short)ExtractBits(bits, 5, 2);
        bits = reader.ReadUInt16();
        option2Bits0To1 = (short)ExtractBits(bits, 0, 2);
        // This 14-bit field ranges from 0 to 16383.
        option2Bits2To15 = (int)ExtractBits(bits, 2, 14);
        bits = reader.ReadUInt16();
        // Bits 1 through 7 of this word are never examined.
        option3Bit0 = TestBit(bits, 0);
        option3Bit8 = TestBit(bits, 8);
        option3Bit9 = TestBit(bits, 9);
        option3Bit10 = TestBit(bits, 10);
        option3Bit11 = TestBit(bits, 11);
        option3Bit12 = TestBit(bits, 12);
        option3Bit13 = TestBit(bits, 13);
        option3Bit14 = TestBit(bits, 14);
        option3Bit15 = TestBit(bits, 15);
        bits = reader.ReadUInt16();
        // Bits 6, 12 and 13 of this word are not decoded.
        option4Bit0 = TestBit(bits, 0);
        option4Bit1 = TestBit(bits, 1);
        option4Bit2 = TestBit(bits, 2);
        option4Bit3 = TestBit(bits, 3);
        option4Bit4 = TestBit(bits, 4);
        option4Bit5 = TestBit(bits, 5);
        option4Bit7 = TestBit(bits, 7);
        option4Bit8 = TestBit(bits, 8);
        option4Bit9 = TestBit(bits, 9);
        option4Bit10 = TestBit(bits, 10);
        option4Bit11 = TestBit(bits, 11);
        option4Bit14 = TestBit(bits, 14);
        option4Bit15 = TestBit(bits, 15);
        bits = reader.ReadUInt16();
        option5Bit0 = TestBit(bits, 0);
        option5Bit1 = TestBit(bits, 1);
        option5Bit2 = TestBit(bits, 2);
        option5Bit3 = TestBit(bits, 3);
        option5Bit4 = TestBit(bits, 4);
        option5Bit5 = TestBit(bits, 5);
        option5Bit6 = TestBit(bits, 6);
        option5Bit7 = TestBit(bits, 7);
        option5Bit8 = TestBit(bits, 8);
        option5Bit9 = TestBit(bits, 9);
        option5Bit10 = TestBit(bits, 10);
        option5Bit11 = TestBit(bits, 11);
        wordValue1 = reader.ReadUInt16();
        // The value is discarded, but the read still has to happen so the two bytes are skipped
        // and the fields after it line up.
        reader.ReadUInt16();
        wordValue2 = reader.ReadUInt16();
        wordValue3 = reader.ReadUInt16();
        reader.ReadUInt16();
        // ReadBytes returns fewer than 4 bytes if the stream ends early, so these arrays are not
        // guaranteed to have length 4.
        stamp1 = reader.ReadBytes(4);
        stamp2 = reader.ReadBytes(4);
        stamp3 = reader.ReadBytes(4);
        shortValue1 = reader.ReadInt16();
        intValue1 = reader.ReadInt32();
        intValue2 = reader.ReadInt32();
        intValue3 = reader.ReadInt32();
        shortValue2 = reader.ReadInt16();
        intValue4 = reader.ReadInt32();
        bits = reader.ReadUInt16();
        option6Bits0To1 = (short)ExtractBits(bits, 0, 2);
        option6Bits2To15 = (int)ExtractBits(bits, 2, 14);
        bits = reader.ReadUInt16();
        option7Bits0To1 = (short)ExtractBits(bits, 0, 2);
        // These are two 4-bit fields, each from 0 to 15.
        option7Bits2To5 = (short)ExtractBits(bits, 2, 4);
        option7Bits6To9 = (short)ExtractBits(bits, 6, 4);
        option7Bit10 = TestBit(bits, 10);
        option7Bit11 = TestBit(bits, 11);
        option7Bit12 = TestBit(bits, 12);
        option7Bit15 = TestBit(bits, 15);
        intValue5 = reader.ReadInt32();
        intValue6 = reader.ReadInt32();
        intValue7 = reader.ReadInt32();
        shortValue3 = reader.ReadInt16();
        intValue8 = reader.ReadInt32();
        intValue9 = reader.ReadInt32();
        intValue10 = reader.ReadInt32();
        bits = reader.ReadUInt16();
        // The word splits into bits 0–2 (0..7), bits 3–11 (0..511) and bits 12–13 (0..3), followed
        // by two single flags.
        option8Bits0To2 = (short)ExtractBits(bits, 0, 3);
        option8Bits3To11 = (short)ExtractBits(bits, 3, 9);
        option8Bits12To13 = (short)ExtractBits(bits, 12, 2);
        option8Bit14 = TestBit(bits, 14);
        option8Bit15 = TestBit(bits, 15);
    }
    public BitFlagsRecord()
    {
    }
}
