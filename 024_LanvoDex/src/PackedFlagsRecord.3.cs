/*
 * Unpacks a fixed binary layout into fields, reading 16-bit words whose single bits become bools
 * and whose bit ranges become small integers, along with raw 16- and 32-bit values and three
 * 4-byte arrays. TestBit and ExtractBits do all of the bit decoding. With full reads the layout
 * takes 84 bytes. A short stream makes ReadUInt16 or ReadInt32 throw, while ReadBytes can return
 * fewer than 4 bytes without throwing.
 */
using System.IO;

internal partial class PackedFlagsRecord : ActionBase
{
	/// <summary>
	/// Example: value 0x0005 with bit 2 gives 0x0005 &amp; 0x0004 = 4, which is nonzero, so the
	/// result is true.
	/// </summary>
	internal static bool TestBit(uint value, int bit)
	{
		return (value & (1u << bit)) != 0u;
	}

	/// <summary>
	/// Shifts the range down to bit 0 and masks it to count bits; count must stay below 31 for the
	/// int mask to be correct. Example: value 0x68 (104), shift 3, count 2 gives 104 &gt;&gt; 3 =
	/// 13, and 13 &amp; 3 = 1.
	/// </summary>
	internal static long ExtractBits(uint value, int shift, int count)
	{
		return (value >> shift) & ((1 << count) - 1);
	}

	protected override void Deserialize(BinaryReader reader)
	{
		uint num = reader.ReadUInt16();
		word1Bit0 = TestBit(num, 0);
		word1Bit1 = TestBit(num, 1);
		word1Bit2 = TestBit(num, 2);
		// The short casts are lossless because every range taken here is at most 14 bits, so
		// values stay below 16384.
		word1Bits3To4 = (short)ExtractBits(num, 3, 2);
		word1Bits5To6 = (short)ExtractBits(num, 5, 2);
		num = reader.ReadUInt16();
		word2Bits0To1 = (short)ExtractBits(num, 0, 2);
		word2Bits2To15 = (int)ExtractBits(num, 2, 14);
		num = reader.ReadUInt16();
		// Bits 1 to 7 of this word are not stored, and some bits of other words are also skipped,
		// such as bit 6 of the fourth word and bits 12 to 15 of the fifth.
		word3Bit0 = TestBit(num, 0);
		word3Bit8 = TestBit(num, 8);
		word3Bit9 = TestBit(num, 9);
		word3Bit10 = TestBit(num, 10);
		word3Bit11 = TestBit(num, 11);
		word3Bit12 = TestBit(num, 12);
		word3Bit13 = TestBit(num, 13);
		word3Bit14 = TestBit(num, 14);
		word3Bit15 = TestBit(num, 15);
		num = reader.ReadUInt16();
		word4Bit0 = TestBit(num, 0);
		word4Bit1 = TestBit(num, 1);
		word4Bit2 = TestBit(num, 2);
		word4Bit3 = TestBit(num, 3);
		word4Bit4 = TestBit(num, 4);
		word4Bit5 = TestBit(num, 5);
		word4Bit7 = TestBit(num, 7);
		word4Bit8 = TestBit(num, 8);
		word4Bit9 = TestBit(num, 9);
		word4Bit10 = TestBit(num, 10);
		word4Bit11 = TestBit(num, 11);
		word4Bit14 = TestBit(num, 14);
		word4Bit15 = TestBit(num, 15);
		num = reader.ReadUInt16();
		word5Bit0 = TestBit(num, 0);
		word5Bit1 = TestBit(num, 1);
		word5Bit2 = TestBit(num, 2);
		word5Bit3 = TestBit(num, 3);
		word5Bit4 = TestBit(num, 4);
		word5Bit5 = TestBit(num, 5);
		word5Bit6 = TestBit(num, 6);
		word5Bit7 = TestBit(num, 7);
		word5Bit8 = TestBit(num, 8);
		word5Bit9 = TestBit(num, 9);
		word5Bit10 = TestBit(num, 10);
		word5Bit11 = TestBit(num, 11);
		word6 = reader.ReadUInt16();
		reader.ReadUInt16();
		word8 = reader.ReadUInt16();
		word9 = reader.ReadUInt16();
		reader.ReadUInt16();
		bytes1 = reader.ReadBytes(4);
		bytes2 = reader.ReadBytes(4);
		bytes3 = reader.ReadBytes(4);
		shortValue1 = reader.ReadInt16();
		intValue1 = reader.ReadInt32();
		intValue2 = reader.ReadInt32();
		intValue3 = reader.ReadInt32();
		shortValue2 = reader.ReadInt16();
		intValue4 = reader.ReadInt32();
		num = reader.ReadUInt16();
		word11Bits0To1 = (short)ExtractBits(num, 0, 2);
		word11Bits2To15 = (int)ExtractBits(num, 2, 14);
		num = reader.ReadUInt16();
		word12Bits0To1 = (short)ExtractBits(num, 0, 2);
		word12Bits2To5 = (short)ExtractBits(num, 2, 4);
		word12Bits6To9 = (short)ExtractBits(num, 6, 4);
		word12Bit10 = TestBit(num, 10);
		word12Bit11 = TestBit(num, 11);
		word12Bit12 = TestBit(num, 12);
		word12Bit15 = TestBit(num, 15);
		intValue5 = reader.ReadInt32();
		intValue6 = reader.ReadInt32();
		intValue7 = reader.ReadInt32();
		shortValue3 = reader.ReadInt16();
		intValue8 = reader.ReadInt32();
		intValue9 = reader.ReadInt32();
		intValue10 = reader.ReadInt32();
		num = reader.ReadUInt16();
		word13Bits0To2 = (short)ExtractBits(num, 0, 3);
		word13Bits3To11 = (short)ExtractBits(num, 3, 9);
		word13Bits12To13 = (short)ExtractBits(num, 12, 2);
		word13Bit14 = TestBit(num, 14);
		word13Bit15 = TestBit(num, 15);
	}
}
