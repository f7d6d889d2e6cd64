internal partial class PackedHeader : RecordBase
{
	internal long Bits
	{
		get
		{
			return bits;
		}
		set
		{
			bits = value;
		}
	}

	internal bool Flag
	{
		get
		{
			return flag;
		}
		set
		{
			flag = value;
		}
	}

	/// <summary>
	/// The low 30 bits become Bits, bit 30 becomes Flag, and a set bit 31 throws. Example:
	/// 0x40000005 gives Bits 5 and Flag true.
	/// </summary>
	protected override void ReadContent(System.IO.BinaryReader reader)
	{
		long value = BinaryHelper.pvg(reader);
		Bits = value & 1073741823L;
		Flag = (value >> 30 & 1L) == 1L;
		if ((value >> 31 & 1L) != 0L)
		{
			throw new System.Exception(LanvoDex.ColorSpace.PdfICCColor.b("", 8));
		}
	}

	/// <summary>
	/// This mirrors ReadContent: Flag is written back as bit 30 above Bits.
	/// </summary>
	protected override void WriteContent(System.IO.BinaryWriter writer)
	{
		long value = Bits;
		if (Flag)
		{
			value |= 1073741824L;
		}
		BinaryHelper.pvf(writer, value);
	}

	public PackedHeader()
	{
	}
}
