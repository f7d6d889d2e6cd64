/*
 * Fills a 9-byte record with id 3 for a cell. Bytes 0–3 hold the column, and bytes 4–7 hold the
 * int stored in the hashtable under the cell's computed index. Byte 8 stays 0 unless the display
 * text is a key of a seven-entry table that maps it to a fixed code.
 */
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class TableKeyRecordWriter : BiffRecord
{
	internal void WriteKeyRecord(Cell A_0, Hashtable A_1)
	{
		base.recordId = 3;
		base.data = new byte[9];
		System.Array.Copy(System.BitConverter.GetBytes(A_0.Column()), 0, base.data, 0, 4);
		// Unboxing throws if the hashtable has no entry for the index.
		int value = (int)A_1[A_0.ComputeIndex()];
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, base.data, 4, 4);
		string text = A_0.DisplayText();
		if (text == null)
		{
			return;
		}
		// Built on first use and kept in a static field for later calls.
		if (LookupTables.LookupTable021 == null)
		{
			Dictionary<string, int> obj = new Dictionary<string, int>(7)
			{
				{ RecordTableEnumerator.b("", 10), 0 },
				{ RecordTableEnumerator.b("", 10), 1 },
				{ RecordTableEnumerator.b("", 10), 2 },
				{ RecordTableEnumerator.b("", 10), 3 },
				{ RecordTableEnumerator.b("", 10), 4 },
				{ RecordTableEnumerator.b("", 10), 5 },
				{ RecordTableEnumerator.b("", 10), 6 }
			};
			LookupTables.LookupTable021 = obj;
		}
		int num2;
		if (!LookupTables.LookupTable021.TryGetValue(text, out num2))
		{
			return;
		}
		switch (num2)
		{
		case 0:
			base.data[8] = 0;
			break;
		case 1:
			base.data[8] = 7;
			break;
		case 2:
			base.data[8] = 15;
			break;
		case 3:
			base.data[8] = 23;
			break;
		case 4:
			base.data[8] = 29;
			break;
		case 5:
			base.data[8] = 36;
			break;
		case 6:
			base.data[8] = 42;
			break;
		}
	}
}
