/*
 * Translates between text and numeric codes, and formats or parses numbers without regard to the
 * current culture. Text lookups go through dictionaries held in static fields of LookupTables.
 * Each dictionary is filled on its first use and then reused by every later call. A matched key
 * yields a table index, which a switch turns into the result. GetFunctionName goes the other way
 * using a switch alone. The number helpers wrap the framework's ToString and Parse with the
 * invariant culture.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;
using System.Globalization;

internal partial class EnumTextConverter2
{
	/// <summary>
	/// Works in two steps: the name gives a table index, and the switch remaps that index to a
	/// LineStyle5 value, so index order and enum order differ. For example, index 3 returns 15 and
	/// index 13 returns 6. A null name, an unmatched name and index 2 all give (LineStyle5)1.
	/// </summary>
	internal static LineStyle5 LookupFunctionId(string name)
	{
		int num;
		string text;
		if ((text = name) != null)
		{
			// Built only on the first non-null call. The capacity of 17 equals the entry count, so
			// the dictionary never resizes while it is filled. Keys use the default ordinal,
			// case-sensitive string comparison.
			if (LookupTables.LookupTable149 == null)
			{
				LookupTables.LookupTable149 = new Dictionary<string, int>(17)
				{
					{ RecordTableEnumerator.b("", 7), 0 },
					{ RecordTableEnumerator.b("", 7), 1 },
					{ RecordTableEnumerator.b("", 7), 2 },
					{ RecordTableEnumerator.b("", 7), 3 },
					{ RecordTableEnumerator.b("", 7), 4 },
					{ RecordTableEnumerator.b("", 7), 5 },
					{ RecordTableEnumerator.b("", 7), 6 },
					{ RecordTableEnumerator.b("", 7), 7 },
					{ RecordTableEnumerator.b("", 7), 8 },
					{ RecordTableEnumerator.b("", 7), 9 },
					{ RecordTableEnumerator.b("", 7), 10 },
					{ RecordTableEnumerator.b("", 7), 11 },
					{ RecordTableEnumerator.b("", 7), 12 },
					{ RecordTableEnumerator.b("", 7), 13 },
					{ RecordTableEnumerator.b("", 7), 14 },
					{ RecordTableEnumerator.b("", 7), 15 },
					{ RecordTableEnumerator.b("", 7), 16 }
				};
			}
			// This table and the switch below must change together: a new key needs a new index
			// and a matching case, or it ends at the fallback below.
			if (LookupTables.LookupTable149.TryGetValue(text, out num))
			{
				switch (num)
				{
					case 0:
						return 0;
					case 1:
						return (LineStyle5)2;
					case 2:
						return (LineStyle5)1;
					case 3:
						return (LineStyle5)15;
					case 4:
						return (LineStyle5)13;
					case 5:
						return (LineStyle5)14;
					case 6:
						return (LineStyle5)5;
					case 7:
						return (LineStyle5)8;
					case 8:
						return (LineStyle5)9;
					case 9:
						return (LineStyle5)10;
					case 10:
						return (LineStyle5)11;
					case 11:
						return (LineStyle5)7;
					case 12:
						return (LineStyle5)12;
					case 13:
						return (LineStyle5)6;
					case 14:
						return (LineStyle5)16;
					case 15:
						return (LineStyle5)18;
					case 16:
						return (LineStyle5)17;
				}
			}
		}
		// Fallback for null or unmatched input; the caller cannot tell it apart from a name whose
		// index maps to 1.
		return (LineStyle5)1;
	}

	/// <summary>
	/// Maps an id straight to a string with no table. Several ids share one result: for example 27,
	/// 36, 50, 52 and 57 share one branch. Ids 23 to 26 and every unlisted id, including negatives,
	/// take the default branch.
	/// </summary>
	internal static string GetFunctionName(int id)
	{
		switch (id)
		{
			case 0:
				return RecordTableEnumerator.b("", 8);
			case 1:
				return RecordTableEnumerator.b("", 8);
			case 2:
				return RecordTableEnumerator.b("", 8);
			case 3:
				return RecordTableEnumerator.b("", 8);
			case 4:
				return RecordTableEnumerator.b("", 8);
			case 5:
				return RecordTableEnumerator.b("", 8);
			case 6:
				return RecordTableEnumerator.b("", 8);
			case 7:
				return RecordTableEnumerator.b("", 8);
			case 8:
				return RecordTableEnumerator.b("", 8);
			case 9:
				return RecordTableEnumerator.b("", 8);
			case 10:
				return RecordTableEnumerator.b("", 8);
			case 11:
				return RecordTableEnumerator.b("", 8);
			case 12:
				return RecordTableEnumerator.b("", 8);
			case 13:
				return RecordTableEnumerator.b("", 8);
			case 14:
				return RecordTableEnumerator.b("", 8);
			case 15:
				return RecordTableEnumerator.b("", 8);
			case 16:
				return RecordTableEnumerator.b("", 8);
			case 17:
				return RecordTableEnumerator.b("", 8);
			case 18:
				return RecordTableEnumerator.b("", 8);
			case 19:
				return RecordTableEnumerator.b("", 8);
			case 20:
				return RecordTableEnumerator.b("", 8);
			case 21:
				return RecordTableEnumerator.b("", 8);
			case 22:
				return RecordTableEnumerator.b("", 8);
			case 27:
			case 36:
			case 50:
			case 52:
			case 57:
				return RecordTableEnumerator.b("", 8);
			case 28:
			case 29:
			case 51:
			case 53:
			case 54:
			case 58:
				return RecordTableEnumerator.b("", 8);
			case 30:
				return RecordTableEnumerator.b("", 8);
			case 31:
				return RecordTableEnumerator.b("", 8);
			case 32:
				return RecordTableEnumerator.b("", 8);
			case 33:
				return RecordTableEnumerator.b("", 8);
			case 34:
			case 55:
				return RecordTableEnumerator.b("", 8);
			case 35:
			case 56:
				return RecordTableEnumerator.b("", 8);
			case 37:
				return RecordTableEnumerator.b("", 8);
			case 38:
				return RecordTableEnumerator.b("", 8);
			case 39:
				return RecordTableEnumerator.b("", 8);
			case 40:
				return RecordTableEnumerator.b("", 8);
			case 41:
				return RecordTableEnumerator.b("", 8);
			case 42:
				return RecordTableEnumerator.b("", 8);
			case 43:
				return RecordTableEnumerator.b("", 8);
			case 44:
				return RecordTableEnumerator.b("", 8);
			case 45:
				return RecordTableEnumerator.b("", 8);
			case 46:
				return RecordTableEnumerator.b("", 8);
			case 47:
				return RecordTableEnumerator.b("", 8);
			case 48:
				return RecordTableEnumerator.b("", 8);
			case 49:
				return RecordTableEnumerator.b("", 8);
			case 23:
			case 24:
			case 25:
			case 26:
			default:
				return RecordTableEnumerator.b("", 8);
		}
	}

	/// <summary>
	/// The invariant culture keeps output independent of the thread's culture: 1.5 stays 1.5 even
	/// where the local decimal separator is a comma.
	/// </summary>
	internal static string ToInvariantString(double value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string ToInvariantString(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string ToInvariantString(uint value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string ToInvariantString(float value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string ToInvariantString(short value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string ToInvariantString(byte value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Mirrors the invariant formatters above, so their output reads back. Like the framework Parse
	/// methods, it throws on null, malformed or out-of-range text; for example, ParseShort on 40000
	/// overflows.
	/// </summary>
	internal static double ParseDouble(string text)
	{
		return double.Parse(text, CultureInfo.InvariantCulture);
	}

	internal static int ParseInt(string text)
	{
		return int.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Negative text such as -1 throws OverflowException rather than wrapping around.
	/// </summary>
	internal static uint ParseUInt(string text)
	{
		return uint.Parse(text, CultureInfo.InvariantCulture);
	}

	internal static short ParseShort(string text)
	{
		return short.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Returns true exactly when the name is one of the 18 keys in its own table, which is separate
	/// from the one LookupFunctionId uses. A null name returns false before the table is touched.
	/// </summary>
	internal static bool IsKnownFunctionName(string name)
	{
		if (name == null)
		{
			return false;
		}
		if (LookupTables.LookupTable150 == null)
		{
			LookupTables.LookupTable150 = new Dictionary<string, int>(18)
			{
				{ RecordTableEnumerator.b("", 7), 0 },
				{ RecordTableEnumerator.b("", 7), 1 },
				{ RecordTableEnumerator.b("", 7), 2 },
				{ RecordTableEnumerator.b("", 7), 3 },
				{ RecordTableEnumerator.b("", 7), 4 },
				{ RecordTableEnumerator.b("", 7), 5 },
				{ RecordTableEnumerator.b("", 7), 6 },
				{ RecordTableEnumerator.b("", 7), 7 },
				{ RecordTableEnumerator.b("", 7), 8 },
				{ RecordTableEnumerator.b("", 7), 9 },
				{ RecordTableEnumerator.b("", 7), 10 },
				{ RecordTableEnumerator.b("", 7), 11 },
				{ RecordTableEnumerator.b("", 7), 12 },
				{ RecordTableEnumerator.b("", 7), 13 },
				{ RecordTableEnumerator.b("", 7), 14 },
				{ RecordTableEnumerator.b("", 7), 15 },
				{ RecordTableEnumerator.b("", 7), 16 },
				{ RecordTableEnumerator.b("", 7), 17 }
			};
		}
		// Every index from 0 to 17 returns true, so a match alone decides the result.
		if (LookupTables.LookupTable150.TryGetValue(name, out var value))
		{
			switch (value)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
					return true;
			}
		}
		return false;
	}
}
