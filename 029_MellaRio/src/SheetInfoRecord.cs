/*
 * Builds record 251 with four data bytes: byte 0 holds the cursor state, and bytes 2 and 3 hold
 * the flags.
 */
using System;

internal class SheetInfoRecord : PacketBase
{
	private EntryCursor cursor;

	internal SheetInfoRecord(EntryCursor A_0)
	{
		cursor = A_0;
		Tag((short)251);
		BuildRecord();
	}

	internal void BuildRecord()
	{
		byte b = 4;
		Size(b);
		data = new byte[Size()];
		data[0] = cursor.state;
	}

	internal void SetFlags(short A_0)
	{
		byte[] array = BitConverter.GetBytes(A_0);
		// Needs data from BuildRecord, which the constructor runs.
		Array.Copy(array, 0, data, 2, 2);
	}
}
