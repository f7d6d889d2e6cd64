/*
 * Holds a header packed into 8 bytes: a 16-bit word carrying a 12-bit index and a visibility bit,
 * then a 32-bit offset, then a 16-bit word whose upper 12 bits hold the mode.
 */
using System;
using System.IO;

internal class RecordHeader : RecordBase
{
	public short Index
	{
		get
		{
			return this.Index2;
		}
		set
		{
			this.Index2 = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return this.IsVisible2;
		}
		set
		{
			this.IsVisible2 = value;
		}
	}

	public uint Offset
	{
		get
		{
			return this.Offset2;
		}
		set
		{
			this.Offset2 = value;
		}
	}

	public short Mode
	{
		get
		{
			return this.Mode2;
		}
		set
		{
			this.Mode2 = value;
		}
	}

	protected override void ReadFields(BinaryReader reader)
	{
		ushort num = reader.ReadUInt16();
		this.Index2 = (short)(num & 4095);
		// Bit 12 is the visibility flag, and bits 13 to 15 are ignored on read.
		this.IsVisible2 = (num >> 12 & 1) == 1;
		this.Offset2 = reader.ReadUInt32();
		num = reader.ReadUInt16();
		this.Mode2 = (short)(num >> 4);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		short index = this.Index2;
		int num;
		if (this.IsVisible2)
		{
			num = 4096;
		}
		else
		{
			num = 0;
		}

		// Only an index from 0 to 4095 round-trips, because higher bits would land on the
		// visibility bit.
		ushort value = (ushort)(index | num);
		writer.Write(value);
		writer.Write(this.Offset2);
		// The low 4 bits are written as zero, so Mode 5 is stored as 0x0050 and read back as 5.
		writer.Write((ushort)(this.Mode2 << 4));
	}

	public RecordHeader()
	{
	}

	private short Index2;
	private bool IsVisible2;
	private uint Offset2;
	private short Mode2;
}
