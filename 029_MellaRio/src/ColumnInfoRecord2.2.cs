/*
 * Fills an 8-byte record 517 body in place: the row in bytes 0–1, the column in byte 2, the format
 * index in bytes 4–5, a value byte at 6 and a flag byte at 7.
 */
using System;
internal class ColumnInfoRecord2 : RecordBase
{
	internal ColumnInfoRecord2()
	{
		SetRecordType((short)517);
		SetSize(8);
		data = new byte[8];
	}

	internal void WriteSizeRecord(ushort row, byte column, ushort formatIndex, bool value)
	{
		System.Array.Copy(System.BitConverter.GetBytes(row), data, 2);
		data[2] = column;
		System.Array.Copy(System.BitConverter.GetBytes(formatIndex), 0, data, 4, 2);
		if (value)
		{
			data[6] = 1;
			return;
		}
		data[6] = 0;
	}

	internal void WriteSizeRecordWithFlag(ushort row, byte column, ushort formatIndex, byte value)
	{
		System.Array.Copy(System.BitConverter.GetBytes(row), data, 2);
		data[2] = column;
		System.Array.Copy(System.BitConverter.GetBytes(formatIndex), 0, data, 4, 2);
		data[6] = value;
		data[7] = 1;
	}

	internal void WriteSizeRecordFull(ushort row, byte column, ushort formatIndex, byte value, bool isError)
	{
		System.Array.Copy(System.BitConverter.GetBytes(row), data, 2);
		data[2] = column;
		System.Array.Copy(System.BitConverter.GetBytes(formatIndex), 0, data, 4, 2);
		data[6] = value;
		// Byte 7 is only ever set to 1 here, so a false isError leaves whatever an earlier call
		// wrote there.
		if (isError)
		{
			data[7] = 1;
		}
	}
}
