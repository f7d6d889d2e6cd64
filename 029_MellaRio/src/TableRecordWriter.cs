/*
 * Encodes one cell as a record whose id and layout follow its value kind. Kind 0 becomes id 10
 * with a bool byte, kinds 1 and 4 become id 9 with a double, kind 2 becomes id 11 with its text
 * mapped to a code byte, and kinds 3 and 5 become id 8 with the string written out. Every layout
 * starts with the column and a hashtable-looked-up int in bytes 0–7. The cell's ToRecord bytes
 * follow two bytes after the value's end offset.
 */
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class TableRecordWriter : BiffRecord
{
	internal void WriteTableRecord(Cell A_0, Hashtable A_1)
	{
		int num = 0;
		int num2 = 0;
		byte[] array = A_0.ToRecord();
		num2 = array.Length;
		object obj = A_0.ComputedValue();
		int num3 = 5;
		switch (A_0.ValueKind())
		{
		case 0:
			base.recordId = 10;
			// 11 is 8 header bytes, the value byte at 8, and two bytes before the appended record
			// bytes at 11.
			base.data = new byte[11 + num2];
			if ((bool)obj)
			{
				base.data[8] = 1;
			}
			num = 9;
			break;
		case (ValueKind8)1:
		case (ValueKind8)4:
		{
			base.recordId = 9;
			// Example: with a 5-byte record, data is 23 bytes, the double fills 8–15, and the
			// record bytes land at 18–22.
			base.data = new byte[18 + num2];
			double value = 0.0;
			value = A_0.ToDouble();
			System.Array.Copy(System.BitConverter.GetBytes(value), 0, base.data, 8, 8);
			num = 16;
			break;
		}
		case (ValueKind8)2:
		{
			base.recordId = 11;
			base.data = new byte[11 + num2];
			string text = (string)obj;
			if (text != null)
			{
				// Shared cache, built on the first text cell and reused afterwards.
				if (LookupTables.LookupTable020 == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
					dictionary.Add(RecordTableEnumerator.b("", num3), 0);
					dictionary.Add(RecordTableEnumerator.b("", num3), 1);
					dictionary.Add(RecordTableEnumerator.b("", num3), 2);
					dictionary.Add(RecordTableEnumerator.b("", num3), 3);
					dictionary.Add(RecordTableEnumerator.b("", num3), 4);
					dictionary.Add(RecordTableEnumerator.b("", num3), 5);
					dictionary.Add(RecordTableEnumerator.b("", num3), 6);
					LookupTables.LookupTable020 = dictionary;
				}
				int num4;
				// Text that is not a key leaves byte 8 at 0.
				if (LookupTables.LookupTable020.TryGetValue(text, out num4))
				{
					switch (num4)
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
			num = 9;
			break;
		}
		case (ValueKind8)3:
		case (ValueKind8)5:
		{
			base.recordId = 8;
			string text2 = (string)obj;
			if (text2 == null)
			{
				// A null string is written as empty, so the buffer is 14 + num2 bytes.
				text2 = "";
			}
			// Sized for 8 header bytes, two bytes per character plus six more, then num2 bytes;
			// WriteString moves num past the string, and the tail goes at num+2.
			base.data = new byte[14 + text2.Length * 2 + num2];
			num = 8;
			BinaryCodec.WriteString(base.data, ref num, text2);
			break;
		}
		}
		// Written after the switch because each case allocates data itself.
		System.Array.Copy(System.BitConverter.GetBytes(A_0.Column()), 0, base.data, 0, 4);
		int value2 = (int)A_1[A_0.ComputeIndex()];
		System.Array.Copy(System.BitConverter.GetBytes(value2), 0, base.data, 4, 4);
		if (A_0.Context().Context().rgl().Document().UseCompatibility())
		{
			// The byte right after the value becomes 2 only in compatibility mode; otherwise it
			// stays 0.
			base.data[num] = 2;
		}
		System.Array.Copy(array, 0, base.data, num + 2, array.Length);
	}
}
