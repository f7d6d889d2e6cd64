/*
 * Fills this record's id and payload from one cell, choosing the id and value layout by the cell's
 * value type. Bytes 0–3 hold the column and 4–7 an index looked up by the cell's computed key. The
 * value starts at 8, a marker byte sits where it ends, and the cell's encoded data follows two
 * bytes later.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class IndexedRecordWriter : BiffRecord
{
	internal IndexedRecordWriter()
	{
	}

	internal void WriteIndexedRecord(Cell3 cell, Hashtable indexes)
	{
		// Offset just past the value; the marker goes here and the encoded data at num + 2.
		int num = 0;
		byte[] array = cell.GetEncodedData();
		int dataLength = array.Length;
		object obj = cell.Value2;
		switch (cell.ValueType)
		{
		case CellType2.Boolean:
			recordId = 10;
			payload = new byte[11 + dataLength];
			if ((bool)obj)
			{
				payload[8] = 1;
			}
			num = 9;
			break;
		case CellType2.Number:
		case CellType2.DateTime:
		{
			recordId = 9;
			payload = new byte[18 + dataLength];
			double number = cell.ConvertToDouble();
			Array.Copy(BitConverter.GetBytes(number), 0, payload, 8, 8);
			num = 16;
			break;
		}
		case CellType2.Error:
		{
			recordId = 11;
			payload = new byte[11 + dataLength];
			string errorText = (string)obj;
			if (errorText != null)
			{
				// The shared table is built on first use. Text not in it leaves byte 8 at 0, and
				// each match maps back to the number its key spells, e.g. "15" → 2 → 15.
				if (FunctionTable.IndexTable == null)
				{
					FunctionTable.IndexTable = new Dictionary<string, int>(7)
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
				int errorIndex;
				if (FunctionTable.IndexTable.TryGetValue(errorText, out errorIndex))
				{
					switch (errorIndex)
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
			num = 9;
			break;
		}
		case CellType2.String:
		case CellType2.RichText:
		{
			recordId = 8;
			string text = (string)obj;
			if (text == null)
			{
				text = "";
			}
			payload = new byte[14 + text.Length * 2 + dataLength];
			num = 8;
			BinarySerializer.WriteString(payload, ref num, text);
			break;
		}
		}
		Array.Copy(BitConverter.GetBytes(cell.GetColumn()), 0, payload, 0, 4);
		// A key missing from indexes gives null, and unboxing it throws.
		int index = (int)indexes[cell.ComputeIndex()];
		Array.Copy(BitConverter.GetBytes(index), 0, payload, 4, 4);
		if (cell.Workbook2.aebi().rdq().BookModel.xgg())
		{
			payload[num] = 2;
		}
		Array.Copy(array, 0, payload, num + 2, array.Length);
	}
}
