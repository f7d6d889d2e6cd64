/*
 * Reads and writes a fixed 8-byte header: a 16-bit word with a 12-bit kind and one flag bit, then
 * a 32-bit offset, then a 16-bit word whose upper 12 bits hold a level.
 */
#region System

using System.IO;

#endregion

internal partial class PackedHeaderRecord : RecordBase
{
	public short GetKind()
	{
		return this.tnx;
	}

	public void SetRecordKind(short value)
	{
		this.tnx = value;
	}

	public bool IsFlagged()
	{
		return this.tny;
	}

	public void SetFlagged(bool value)
	{
		this.tny = value;
	}

	public uint GetOffset()
	{
		return this.tnz;
	}

	public void SetOffset(uint value)
	{
		this.tnz = value;
	}

	public short GetLevel()
	{
		return this.toa;
	}

	public void SetKind(short value)
	{
		this.toa = value;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		ushort num = reader.ReadUInt16();
		// Kind is the low 12 bits and the flag is bit 12. For example, 0x1ABC gives kind 0xABC and
		// flag true. Bits 13 to 15 are dropped.
		this.tnx = (short)((int)num & 4095);
		this.tny = (num >> 12 & 1) == 1;
		this.tnz = reader.ReadUInt32();
		num = reader.ReadUInt16();
		// The low 4 bits of the last word are discarded, and WriteFields writes them back as zero.
		this.toa = (short)(num >> 4);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		writer.Write((ushort)((int)this.tnx | (this.tny ? 4096 : 0)));
		writer.Write(this.tnz);
		writer.Write((ushort)(this.toa << 4));
	}

	public PackedHeaderRecord()
	{
	}
}
