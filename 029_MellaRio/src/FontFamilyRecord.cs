/*
 * Builds an 8-byte record 165 from a condition collection. Byte 0 is 1 when the collection is
 * dirty, and bytes 4–7 hold an index looked up by name. GetFamilyIndex returns the stored table
 * value plus one, or 0 for a null or unknown name.
 */
using System;
using System.Collections.Generic;

internal class FontFamilyRecord : BiffRecord
{
	internal FontFamilyRecord(ConditionCollection conditions)
	{
		recordId = 165;
		data = new byte[8];
		if (conditions.IsDirty)
		{
			data[0] = 1;
		}
		// A null name leaves bytes 4–7 zero, the same value GetFamilyIndex returns for null.
		if (conditions.name != null)
		{
			Array.Copy(BitConverter.GetBytes(GetFamilyIndex(conditions.name)), 0, data, 4, 4);
		}
	}

	internal static int GetFamilyIndex(string name)
	{
		if (name == null)
		{
			return 0;
		}
		// The table is built on the first call and kept in LookupTables for later calls.
		if (LookupTables.LookupTable045 == null)
		{
			LookupTables.LookupTable045 = new Dictionary<string, int>(12)
			{
				{ "", 0 },
				{ "", 1 },
				{ "", 2 },
				{ "", 3 },
				{ "", 4 },
				{ "", 5 },
				{ "", 6 },
				{ "", 7 },
				{ "", 8 },
				{ "", 9 },
				{ "", 10 },
				{ "", 11 }
			};
		}
		if (LookupTables.LookupTable045.TryGetValue(name, out var value))
		{
			// Each stored value is shifted up by one, so 0 comes back only for a null or unmatched
			// name.
			switch (value)
			{
			case 0:
				return 1;
			case 1:
				return 2;
			case 2:
				return 3;
			case 3:
				return 4;
			case 4:
				return 5;
			case 5:
				return 6;
			case 6:
				return 7;
			case 7:
				return 8;
			case 8:
				return 9;
			case 9:
				return 10;
			case 10:
				return 11;
			case 11:
				return 12;
			}
		}
		return 0;
	}
}
