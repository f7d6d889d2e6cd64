/*
 * Builds the 20-byte record 396. Three 4-byte values go at offsets 0, 4 and 8, taken from a
 * ColorAdjustment or a ColumnRange. Byte 12 is set to 1 and the rest stay zero. Each Write call
 * replaces the whole buffer.
 */
using System;

internal class HeaderWriter : BiffRecord
{
	internal HeaderWriter()
	{
		this.recordId = 396;
	}

	internal void WriteVector(ColorAdjustment adjustment)
	{
		this.data = new byte[20];
		Array.Copy(BitConverter.GetBytes(adjustment.BaseValue), 0, this.data, 0, 4);
		Array.Copy(BitConverter.GetBytes(adjustment.Offset), 0, this.data, 4, 4);
		Array.Copy(BitConverter.GetBytes(adjustment.Maximum), 0, this.data, 8, 4);
		this.data[12] = 1;
	}

	internal void WritePackedVector(ColumnRange range)
	{
		this.data = new byte[20];
		Array.Copy(BitConverter.GetBytes(range.GetStart()), 0, this.data, 0, 4);
		Array.Copy(BitConverter.GetBytes(range.GetEnd()), 0, this.data, 4, 4);
		Array.Copy(BitConverter.GetBytes(range.GetExtent()), 0, this.data, 8, 4);
		this.data[12] = 1;
	}
}
