/*
 * Keeps an 8-byte payload for tag 4128 that starts with bytes 0, 2, 4 and 6 set to 1. Cell
 * properties then overwrite the 16-bit slots at 0, 2 and 4, and byte 6 collects bit flags.
 */
using System;

internal class FlagsRecord3 : PacketBase
{
	internal FlagsRecord3()
	{
		base.Tag(4128);
		this.Size(8);
		this.data = new byte[8];
		this.data[0] = 1;
		this.data[2] = 1;
		this.data[4] = 1;
		this.data[6] = 1;
	}

	/// <summary>
	/// Zeros byte 6 regardless of its arguments.
	/// </summary>
	internal void ClearFlagsByte(RecordContext context, int value)
	{
		this.data[6] = 0;
	}

	internal void WriteStateRecord(CellProperties properties)
	{
		if (properties.rzr() == ValueKind5.Kind1)
		{
			// Bit 2 is set for Kind1. The else branch copies the scale into bytes 0–1.
			this.data[6] |= 2;
		}
		else if (properties.rzr() == ValueKind5.Kind2 && properties.Validation() != AlignmentKind2.Kind2)
		{
			Array.Copy(BitConverter.GetBytes((ushort)properties.Scale()), this.data, 2);
		}
		Array.Copy(BitConverter.GetBytes((ushort)properties.Priority()), 0, this.data, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)properties.Index()), 0, this.data, 4, 2);
		if (properties.IsHidden())
		{
			this.data[6] |= 4;
		}
		// When rzx is false, bit 1 is cleared.
		if (!properties.rzx())
		{
			this.data[6] &= 254;
		}
	}
}
