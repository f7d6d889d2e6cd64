internal partial class PackedFlagsRecord : RecordBase
{
	public short Generation()
	{
		return mzr;
	}

	public void SetGeneration(short value)
	{
		mzr = value;
	}

	public bool IsCompressed()
	{
		return mzs;
	}

	public void IsCompressed(bool value)
	{
		mzs = value;
	}

	public uint Offset()
	{
		return mzt;
	}

	public void Offset(uint value)
	{
		mzt = value;
	}

	public short Level()
	{
		return mzu;
	}

	public void Generation(short value)
	{
		mzu = value;
	}

	protected override void ReadFields(System.IO.BinaryReader reader)
	{
		// The first word packs mzr in bits 0–11 and mzs in bit 12, so 0x1005 gives mzr 5 and mzs
		// true; the last word's upper 12 bits give mzu.
		ushort num = reader.ReadUInt16();
		mzr = (short)(num & 0xFFF);
		mzs = (((int)num >> 12) & 1) == 1;
		mzt = reader.ReadUInt32();
		num = reader.ReadUInt16();
		mzu = (short)(num >> 4);
	}

	protected override void WriteFields(System.IO.BinaryWriter writer)
	{
		// This is the inverse of ReadFields: mzs sets bit 12 (4096), and mzu is shifted left 4,
		// leaving the low 4 bits zero.
		short num = mzr;
		int num2 = mzs ? 4096 : 0;
		ushort packed = (ushort)(num | num2);
		writer.Write(packed);
		writer.Write(mzt);
		writer.Write((ushort)(mzu << 4));
	}

	public PackedFlagsRecord()
	{
	}
}
