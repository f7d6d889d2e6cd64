/*
 * Stores one index entry as eight bytes: a ushort with the number in bits 0 to 11 and the flag in
 * bit 12, then the uint offset, then a ushort with the level in its upper twelve bits.
 */
using System.IO;

internal partial class FlaggedIndexEntry : EntryBase
{
	public short GetNumber()
	{
		return number;
	}

	public void SetNumber(short value)
	{
		number = value;
	}

	public bool GetFlagged()
	{
		return isFlagged;
	}

	public void SetFlagged(bool value)
	{
		isFlagged = value;
	}

	public uint GetOffset()
	{
		return offset;
	}

	public void SetOffset(uint value)
	{
		offset = value;
	}

	public short GetLevel()
	{
		return level;
	}

	public void SetLevel(short value)
	{
		level = value;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		ushort num = reader.ReadUInt16();
		// Bits 13 to 15 are dropped on read, so 0x1ABC reads as number 0xABC with the flag set.
		number = (short)(num & 0xFFF);
		isFlagged = ((num >> 12) & 1) == 1;
		offset = reader.ReadUInt32();
		num = reader.ReadUInt16();
		level = (short)(num >> 4);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		short num = number;
		int num2;
		if (!isFlagged)
		{
			num2 = 0;
		}
		else
		{
			num2 = 4096;
		}
		ushort value = (ushort)(num | num2);
		writer.Write(value);
		writer.Write(offset);
		writer.Write((ushort)(level << 4));
	}
}
