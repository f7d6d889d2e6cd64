/*
 * Record 168, whose 8-byte payload WriteNumericValue builds: the ColumnIndex value in bytes 0–3,
 * with byte 4 set when visible.
 */
using System;

internal class NumericValueRecord : BiffRecord
{
	internal NumericValueRecord()
	{
		recordId = 168;
	}

	internal void WriteNumericValue(CellStyle10 style)
	{
		data = new byte[8];
		Array.Copy(BitConverter.GetBytes(style.ColumnIndex()), 0, data, 0, 4);
		if (style.Visible())
		{
			data[4] = 1;
		}
	}
}
