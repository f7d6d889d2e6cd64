/*
 * Fills a 9-byte record with id 3 from one cell. Bytes 0–3 hold the column, 4–7 an index looked up
 * by the cell's computed key, and byte 8 a code chosen from the cell's display text.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class KeyedRecordWriter : BiffRecord
{
	internal KeyedRecordWriter()
	{
	}

	internal void WriteKeyedRecord(Cell3 cell, Hashtable indexes)
	{
		recordId = 3;
		payload = new byte[9];
		Array.Copy(BitConverter.GetBytes(cell.GetColumn()), 0, payload, 0, 4);
		int num = (int)indexes[cell.ComputeIndex()];
		Array.Copy(BitConverter.GetBytes(num), 0, payload, 4, 4);
		string text = cell.GetDisplayText();
		if (text == null)
		{
			return;
		}
		if (FunctionTable.KeyTable == null)
		{
			FunctionTable.KeyTable = new Dictionary<string, int>(7)
			{
				{ "0", 0 },
				{ "7", 1 },
				{ "15", 2 },
				{ "23", 3 },
				{ "29", 4 },
				{ "36", 5 },
				{ "42", 6 }
			};
		}
		int value;
		// Null or unlisted text returns early, leaving byte 8 at 0; a match writes the number its
		// key spells, e.g. "29" → 4 → 29.
		if (!FunctionTable.KeyTable.TryGetValue(text, out value))
		{
			return;
		}
		switch (value)
		{
		case 0:
			payload[8] = 0;
			break;
		case 1:
			payload[8] = 7;
			break;
		case 2:
			payload[8] = 15;
			break;
		case 3:
			payload[8] = 23;
			break;
		case 4:
			payload[8] = 29;
			break;
		case 5:
			payload[8] = 36;
			break;
		case 6:
			payload[8] = 42;
			break;
		}
	}
}
