/*
 * Packs four fields into eight bytes. A 16-bit word holds a 12-bit code with the mark at bit 12,
 * then comes a 32-bit offset, then a 16-bit word holding the level shifted left by four.
 */
using System.IO;

internal class PackedEntry : RecordBase
{
	private short code;

	private bool marked;

	private uint offset;

	private short level;

	public short Code
	{
		get
		{
			return this.code;
		}
		set
		{
			this.code = value;
		}
	}

	public bool IsMarked
	{
		get
		{
			return this.marked;
		}
		set
		{
			this.marked = value;
		}
	}

	public uint Offset
	{
		get
		{
			return this.offset;
		}
		set
		{
			this.offset = value;
		}
	}

	public short Level
	{
		get
		{
			return this.level;
		}
		set
		{
			this.level = value;
		}
	}

	protected override void ReadFields(BinaryReader A_0)
	{
		ushort num = A_0.ReadUInt16();
		this.code = (short)(num & 0xFFF);
		// Bits 13–15 of the first word are ignored on read.
		this.marked = ((num >> 12) & 0x1) == 1;
		this.offset = A_0.ReadUInt32();
		num = A_0.ReadUInt16();
		this.level = (short)(num >> 4);
	}

	protected override void WriteFields(BinaryWriter A_0)
	{
		ushort num = (ushort)(this.code | (this.marked ? 4096 : 0));
		A_0.Write(num);
		A_0.Write(this.offset);
		// The low four bits are written as zero. For example, level 3 is written as 0x0030 and
		// read back as 3.
		A_0.Write((ushort)(this.level << 4));
	}
}
