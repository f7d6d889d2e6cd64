/*
 * Holds four header values and round-trips them through an eight-byte layout: a 16-bit word
 * carrying index and flag, a 32-bit offset, and a 16-bit word carrying level. ReadFields and
 * WriteFields override RecordBase hooks and must keep the same field order.
 */
using System.IO;


internal class PackedHeader : RecordBase
{
	public short GetIndex()
	{
		return this.index;
	}

	public void SetIndex(short value)
	{
		this.index = value;
	}

	public bool GetIsEnabled()
	{
		return this.isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		this.isEnabled = value;
	}

	public uint GetOffset()
	{
		return this.offset;
	}

	public void SetOffset(uint value)
	{
		this.offset = value;
	}

	public short GetLevel()
	{
		return this.level;
	}

	public void SetLevel(short value)
	{
		this.level = value;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		ushort packed = reader.ReadUInt16();
		// Index is the low 12 bits (mask 4095) and bit 12 is the flag; for example 0x1005 gives
		// index 5, enabled. The top three bits are dropped.
		this.index = (short)(packed & 4095);
		this.isEnabled = (packed >> 12 & 1) == 1;
		this.offset = reader.ReadUInt32();
		packed = reader.ReadUInt16();
		// Level sits in the upper 12 bits, so the low four bits read here are discarded and are
		// written back as zero.
		this.level = (short)(packed >> 4);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		ushort packed = (ushort)(this.index | (this.isEnabled ? 4096 : 0));
		writer.Write(packed);
		writer.Write(this.offset);
		writer.Write((ushort)(this.level << 4));
	}

	public PackedHeader()
	{
	}

	short index;

	bool isEnabled;

	uint offset;

	short level;
}
