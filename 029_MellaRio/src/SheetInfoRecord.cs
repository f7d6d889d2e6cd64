using System;

internal class SheetInfoRecord : RecordBase
{
	private EntryCursor cursor;

	internal SheetInfoRecord(EntryCursor A_0)
	{
		cursor = A_0;
		eml((short)251);
		BuildRecord();
	}

	internal void BuildRecord()
	{
		byte b = 4;
		emh(b);
		emd = new byte[emg()];
		emd[0] = cursor.adam;
	}

	internal void SetFlags(short A_0)
	{
		byte[] array = BitConverter.GetBytes(A_0);
		Array.Copy(array, 0, emd, 2, 2);
	}
}
