/*
 * Builds an 8-byte record of four 16-bit fields whose flag byte 6 starts at 1.
 */
using System;

internal class FlagRecord2 : PacketBase
{
	internal FlagRecord2()
	{
		Tag(4128);
		Size(8);
		data = new byte[8];
		data[0] = 1;
		data[2] = 1;
		data[4] = 1;
		data[6] = 1;
	}

	internal void ResetFlags(Session session, int index)
	{
		data[6] = 0;
	}

	internal void WriteStatusFlags(ChartElementFormat format)
	{
		if (format.ValueMode2() == ValueKind5.FitToPage)
		{
			data[6] |= 2;
		}
		else if (format.ValueMode2() == ValueKind5.Zoom && format.Marker() != Precision2.Default)
		{
			// Scale goes into bytes 0-1; count and index then overwrite bytes 2-5.
			Array.Copy(BitConverter.GetBytes((ushort)format.Scale()), data, 2);
		}
		Array.Copy(BitConverter.GetBytes((ushort)format.ColumnCount()), 0, data, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)format.ColumnIndex()), 0, data, 4, 2);
		if (format.IsLocked())
		{
			data[6] |= 4;
		}
		// Clearing bit 0 undoes the initial 1 set in the constructor.
		if (!format.IsVisible())
		{
			data[6] &= 254;
		}
	}
}
