/*
 * Builds a two-byte record holding the width times 256 plus padding, rounded; a width of zero or
 * less leaves both bytes zero.
 */
using System;

internal class ColumnWidthRecord : PacketBase
{
	internal ColumnWidthRecord(double width, int padding)
	{
		base.Tag(153);
		base.Size(2);
		this.data = new byte[2];
		if (width > 0.0)
		{
			ushort value = (ushort)Math.Floor(width * 256.0 + padding + 0.5);
			Array.Copy(BitConverter.GetBytes(value), this.data, 2);
		}
	}
}
