using System.IO;
using System;

internal partial class FlagsRecord2 : RecordBase2
{
	[System.Runtime.CompilerServices.SpecialName]
	internal long RawOffset()
	{
		return this.peg;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void RawOffset(long value)
	{
		this.peg = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsCompressed()
	{
		return this.peh;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void IsCompressed(bool value)
	{
		this.peh = value;
	}
	protected override void Read(System.IO.BinaryReader reader)
	{
		const int stringKey = 2;

		long value = 0;
		value = BinaryCodec.hmx(reader);
		this.RawOffset(value & 0x3FFFFFFFL);
		this.IsCompressed((value >> 30 & 1L) == 1L);
		if ((value >> 31 & 1L) != 0L)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		}
	}
	protected override void Write(System.IO.BinaryWriter writer)
	{
		long value = this.RawOffset();
		if (this.IsCompressed())
		{
			value |= (1L << 30);
		}
		BinaryCodec.hmw(writer, value);
	}
	public FlagsRecord2()
	{
	}
}
