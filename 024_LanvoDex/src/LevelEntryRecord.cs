/*
 * Reads and writes a record of three little-endian fields: a word packing a 12-bit offset and a
 * hidden bit, a 32-bit length, and a word holding the level above its low four bits.
 */
using System.IO;

internal partial class LevelEntryRecord : RecordBase
{
	public short GetOffset()
	{
		return offset;
	}

	public void SetOffset(short value)
	{
		offset = value;
	}

	public bool GetHidden()
	{
		return hidden;
	}

	public void SetHidden(bool value)
	{
		hidden = value;
	}

	public uint GetLength()
	{
		return length;
	}

	public void SetLength(uint value)
	{
		length = value;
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
		// For example, 0x1ABC gives offset 0xABC and hidden true.
		offset = (short)(num & 0xFFF);
		hidden = ((num >> 12) & 1) == 1;
		length = reader.ReadUInt32();
		num = reader.ReadUInt16();
		level = (short)(num >> 4);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		// 4096 is bit 12, so offset must fit in 12 bits to read back unchanged.
		int num = hidden ? 4096 : 0;
		ushort b = (ushort)(offset | num);
		writer.Write(b);
		writer.Write(length);
		writer.Write((ushort)(level << 4));
	}
}
