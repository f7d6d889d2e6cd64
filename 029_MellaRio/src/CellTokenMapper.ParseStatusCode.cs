/*
 * Converts between strings and CellKey values in both directions, and rewrites the start of a
 * path. ParseStatusCode builds a 28-entry string-to-index dictionary on first use and caches it in
 * the shared static FunctionTable.azra. It then maps the found index through a fixed switch to a
 * CellKey. FormatStatusCode maps a CellKey's integer value back to a string. Both throw
 * RecordException with error code 6 for input they do not recognise.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTokenMapper
{

	internal static CellKey ParseStatusCode(string A_0)
	{
		int index;
		if (A_0 != null)
		{
			// The table is built only by a call that finds the field null; every later call reuses
			// the cached dictionary.
			if (FunctionTable.azra == null)
			{
				// The capacity of 28 equals the number of entries added, so the dictionary never
				// needs to grow while it is filled.
				Dictionary<string, int> table = new Dictionary<string, int>(28);
				table.Add(RecordTableEnumerator.b("", 9), 0);
				table.Add(RecordTableEnumerator.b("", 9), 1);
				table.Add(RecordTableEnumerator.b("", 9), 2);
				table.Add(RecordTableEnumerator.b("", 9), 3);
				table.Add(RecordTableEnumerator.b("", 9), 4);
				table.Add(RecordTableEnumerator.b("", 9), 5);
				table.Add(RecordTableEnumerator.b("", 9), 6);
				table.Add(RecordTableEnumerator.b("", 9), 7);
				table.Add(RecordTableEnumerator.b("", 9), 8);
				table.Add(RecordTableEnumerator.b("", 9), 9);
				table.Add(RecordTableEnumerator.b("", 9), 10);
				table.Add(RecordTableEnumerator.b("", 9), 11);
				table.Add(RecordTableEnumerator.b("", 9), 12);
				table.Add(RecordTableEnumerator.b("", 9), 13);
				table.Add(RecordTableEnumerator.b("", 9), 14);
				table.Add(RecordTableEnumerator.b("", 9), 15);
				table.Add(RecordTableEnumerator.b("", 9), 16);
				table.Add(RecordTableEnumerator.b("", 9), 17);
				table.Add(RecordTableEnumerator.b("", 9), 18);
				table.Add(RecordTableEnumerator.b("", 9), 19);
				table.Add(RecordTableEnumerator.b("", 9), 20);
				table.Add(RecordTableEnumerator.b("", 9), 21);
				table.Add(RecordTableEnumerator.b("", 9), 22);
				table.Add(RecordTableEnumerator.b("", 9), 23);
				table.Add(RecordTableEnumerator.b("", 9), 24);
				table.Add(RecordTableEnumerator.b("", 9), 25);
				table.Add(RecordTableEnumerator.b("", 9), 26);
				table.Add(RecordTableEnumerator.b("", 9), 27);
				FunctionTable.azra = table;
			}
			// No comparer is given, so lookup uses default string equality, which is ordinal and
			// case-sensitive.
			if (FunctionTable.azra.TryGetValue(A_0, out index))
			{
				// The 28 cases send indices 0 to 27 onto CellKey values 0 to 27, each value used
				// exactly once. For example, index 0 gives 18, index 14 gives 1 and index 27 gives
				// 0.
				switch (index)
				{
					case 0: return (CellKey)18;
					case 1: return (CellKey)8;
					case 2: return (CellKey)3;
					case 3: return (CellKey)22;
					case 4: return (CellKey)11;
					case 5: return (CellKey)5;
					case 6: return (CellKey)25;
					case 7: return (CellKey)15;
					case 8: return (CellKey)19;
					case 9: return (CellKey)13;
					case 10: return (CellKey)9;
					case 11: return (CellKey)7;
					case 12: return (CellKey)12;
					case 13: return (CellKey)14;
					case 14: return (CellKey)1;
					case 15: return (CellKey)2;
					case 16: return (CellKey)4;
					case 17: return (CellKey)23;
					case 18: return (CellKey)6;
					case 19: return (CellKey)26;
					case 20: return (CellKey)16;
					case 21: return (CellKey)20;
					case 22: return (CellKey)24;
					case 23: return (CellKey)27;
					case 24: return (CellKey)17;
					case 25: return (CellKey)21;
					case 26: return (CellKey)10;
					case 27: return 0;
				}
			}
		}
		// Reached both for null input and for any string missing from the table.
		throw new RecordException((ErrorCode)6, RecordTableEnumerator.b("0f", 9));
	}

	internal static string FormatStatusCode(CellKey A_0)
	{
		// Switching on the integer value sends any number outside 0 to 27 to the throwing arm,
		// even if it was cast into CellKey.
		return (int)A_0 switch
		{
			0 => RecordTableEnumerator.b("'a", 1), 
			1 => RecordTableEnumerator.b("'a", 1), 
			2 => RecordTableEnumerator.b("'a", 1), 
			3 => RecordTableEnumerator.b("'a", 1), 
			4 => RecordTableEnumerator.b("'a", 1), 
			5 => RecordTableEnumerator.b("'a", 1), 
			6 => RecordTableEnumerator.b("'a", 1), 
			7 => RecordTableEnumerator.b("'a", 1), 
			8 => RecordTableEnumerator.b("'a", 1), 
			9 => RecordTableEnumerator.b("'a", 1), 
			10 => RecordTableEnumerator.b("'a", 1), 
			11 => RecordTableEnumerator.b("'a", 1), 
			12 => RecordTableEnumerator.b("'a", 1), 
			13 => RecordTableEnumerator.b("'a", 1), 
			14 => RecordTableEnumerator.b("'a", 1), 
			15 => RecordTableEnumerator.b("'a", 1), 
			16 => RecordTableEnumerator.b("'a", 1), 
			17 => RecordTableEnumerator.b("'a", 1), 
			18 => RecordTableEnumerator.b("'a", 1), 
			19 => RecordTableEnumerator.b("'a", 1), 
			20 => RecordTableEnumerator.b("'a", 1), 
			21 => RecordTableEnumerator.b("'a", 1), 
			22 => RecordTableEnumerator.b("'a", 1), 
			23 => RecordTableEnumerator.b("'a", 1), 
			24 => RecordTableEnumerator.b("'a", 1), 
			25 => RecordTableEnumerator.b("'a", 1), 
			26 => RecordTableEnumerator.b("'a", 1), 
			27 => RecordTableEnumerator.b("'a", 1), 
			_ => throw new RecordException((ErrorCode)6, RecordTableEnumerator.b("0f", 1)), 
		};
	}

	/// <summary>
	/// The input must be non-empty, since an empty string fails at the first-character check. Input
	/// without a leading slash must have at least three characters for Substring(3).
	/// </summary>
	internal static string NormalizePath(string A_0)
	{
		if (A_0[0] == '/')
		{
			// For example, "/abc" becomes "abc".
			return A_0.Substring(1);
		}
		// The first three characters are dropped and replaced by a fixed prefix, so "abcdef" keeps
		// only "def" after that prefix.
		return RecordTableEnumerator.b("XW", 0) + A_0.Substring(3);
	}
}
