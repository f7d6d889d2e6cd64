/*
 * Builds record 165, an 8-byte payload with byte 0 set to 1 for an active series and bytes 4–7
 * holding a code for its label. LookupIndex finds that code in a name table built on first use and
 * kept in FunctionTable.azfe. It returns one more than the stored position, and 0 for a null or
 * unlisted name.
 */
using System;
using System.Collections.Generic;

internal class NameRecord3 : BiffRecord
{
	internal NameRecord3(ElementCollection3 series)
	{
		recordId = 165;
		payload = new byte[8];
		if (series.IsActive())
		{
			payload[0] = 1;
		}
		// A null label leaves bytes 4–7 zero, the same as an unlisted name.
		if (series.label != null)
		{
			Array.Copy(BitConverter.GetBytes(LookupIndex(series.label)), 0, payload, 4, 4);
		}
	}

	internal static int LookupIndex(string funName)
	{
		int value;
		if (funName == null)
		{
			return 0;
		}
		// The table is built only once and reused by every later call.
		if (FunctionTable.azfe == null)
		{
			// Dictionary.Add needs distinct keys, so the twelve names from RecordTableEnumerator.b
			// must all differ or Add throws ArgumentException.
			Dictionary<string, int> table = new Dictionary<string, int>(12);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 0);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 1);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 2);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 3);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 4);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 5);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 6);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 7);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 8);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 9);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 10);
			table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 11);
			FunctionTable.azfe = table;
		}
		if (FunctionTable.azfe.TryGetValue(funName, out value))
		{
			// Stored positions 0 to 11 map to codes 1 to 12. For example, position 4 gives 5, and
			// any other value gives 0.
			return value switch
			{
				0 => 1, 
				1 => 2, 
				2 => 3, 
				3 => 4, 
				4 => 5, 
				5 => 6, 
				6 => 7, 
				7 => 8, 
				8 => 9, 
				9 => 10, 
				10 => 11, 
				11 => 12, 
				_ => 0, 
			};
		}
		return 0;
	}
}
