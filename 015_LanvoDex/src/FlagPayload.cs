/*
 * Keeps two short values packed into one integer whose lowest bit stays clear, and can peek a
 * stream byte to test that bit.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;


internal partial class FlagPayload : ValueRecord
{
	[SpecialName]
	public short Low()
	{
		return this.low;
	}

	[SpecialName]
	public void Low(short A_0)
	{
		this.low = A_0;
	}

	[SpecialName]
	public short High()
	{
		return this.high;
	}

	[SpecialName]
	public void High(short A_0)
	{
		this.high = A_0;
	}

	protected override int Encode()
	{
		// Low sits from bit 1 and high above it, so high 1 and low 2 give (256 | 2) << 1 = 516.
		return ((int)this.high << 8 | (int)this.Low()) << 1;
	}

	protected override void Decode(int A_0)
	{
		// Odd input throws, low comes from bits 1 to 7 and high from the bits above 7.
		if ((A_0 & 1) == 1)
		{
			throw new Exception(PdfNamedAction.b("", 16));
		}
		this.Low((short)(A_0 >> 1 & 127));
		this.high = (short)(A_0 >> 8);
	}

	public bool ReadFlag(BinaryReader A_0)
	{
		bool result = true;
		if ((A_0.ReadByte() & 1) == 1)
		{
			result = false;
		}
		// Steps back one byte so the stream position is unchanged, which needs a seekable stream.
		A_0.BaseStream.Position -= 1L;
		return result;
	}

	public override bool Equals6(object A_0)
	{
		FlagPayload other = A_0 as FlagPayload;
		return other != null && other.GetEncodedValue().Equals(this.GetEncodedValue());
	}

	public FlagPayload()
	{
	}
}
