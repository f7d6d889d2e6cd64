internal partial class FlagRecord : RecordBase
{
	public FlagRecord()
	{
	}

	public short Code
	{
		get
		{
			return flagBits;
		}
		set
		{
			level = value;
		}
	}

	public void SetFlagBits(short value)
	{
		flagBits = value;
	}

	public bool Enabled
	{
		get
		{
			return isFlagged;
		}
		set
		{
			isFlagged = value;
		}
	}

	public uint Length
	{
		get
		{
			return timestamp;
		}
		set
		{
			timestamp = value;
		}
	}

	public short Level
	{
		get
		{
			return level;
		}
	}

	protected override void ReadPayload(System.IO.BinaryReader reader)
	{
		// The first field keeps the flag bits in its low 12 bits and Enabled in bit 12, and bits
		// 13 to 15 are dropped; for example 0x1ABC gives flagBits 0xABC and isFlagged true.
		ushort header = reader.ReadUInt16();
		flagBits = (short)(header & 0xFFF);
		isFlagged = ((header >> 12) & 1) == 1;
		timestamp = reader.ReadUInt32();
		header = reader.ReadUInt16();
		// Level comes from the upper 12 bits of the last field, and its low 4 bits are discarded.
		level = (short)(header >> 4);
	}

	protected override void WritePayload(System.IO.BinaryWriter writer)
	{
		// Fields are written in the order ReadPayload reads them; 4096 is bit 12, and level is
		// shifted back by 4, so the low nibble is written as zero.
		ushort value = (ushort)(flagBits | (isFlagged ? 4096 : 0));
		writer.Write(value);
		writer.Write(timestamp);
		writer.Write((ushort)(level << 4));
	}
}
