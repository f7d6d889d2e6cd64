/*
 * Packs flags and numbers read from a WorkbookContext into a fixed 30-byte payload in the
 * inherited iwr buffer; the constructor sets iws to 137.
 */
using System;

internal class PacketBuilder : RecordBase2
{
	internal PacketBuilder()
	{
		this.iws = 137;
	}

	internal void WritePacket(WorkbookContext context)
	{
		this.iwr = new byte[30];
		// Bit 0 of byte 0 is never set, and the seven checks fill bits 1 through 7.
		byte b = 0;
		if (context.aree())
		{
			b |= 2;
		}
		if (context.areg())
		{
			b |= 4;
		}
		if (context.arei())
		{
			b |= 8;
		}
		if (context.aren())
		{
			b |= 16;
		}
		if (context.areo())
		{
			b |= 32;
		}
		if (context.areq())
		{
			b |= 64;
		}
		if (context.argm())
		{
			b |= 128;
		}
		this.iwr[0] = b;
		b = 0;
		if (context.arep())
		{
			b |= 1;
		}
		this.iwr[1] = b;
		Array.Copy(BitConverter.GetBytes(context.argh()), 0, this.iwr, 6, 4);
		Array.Copy(BitConverter.GetBytes(context.argi()), 0, this.iwr, 10, 4);
		Array.Copy(BitConverter.GetBytes(context.argr()), 0, this.iwr, 14, 4);
		// Casting to ushort keeps only the low 16 bits.
		Array.Copy(BitConverter.GetBytes((ushort)context.argk()), 0, this.iwr, 18, 2);
		this.iwr[20] = 100;
		this.iwr[22] = 60;
		this.iwr[24] = 100;
		this.iwr[26] = 0;
	}
}
