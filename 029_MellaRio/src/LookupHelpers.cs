/*
 * Converts between text and several enum types: Parse methods map a string to an enum, and ToText
 * overloads map an enum back to text, all taking their strings from RecordTableEnumerator.b. Parse
 * methods compare in a fixed order and fall back to a default value when nothing matches. Some
 * lowercase the input first and so throw on null, while ParseBoolFlag and ParseColorIndex compare
 * exactly and accept null. ParseNumberFormat keeps a lazily built lookup dictionary in the shared
 * LookupTables.LookupTable191.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class LookupHelpers
{
	/// <summary>
	/// Each listed value and the default branch make their own call, and values outside 0 to 2 take
	/// the default.
	/// </summary>
	internal static string ToText(CellFormat9 value)
	{
		switch (value)
		{
		case 0:
			return RecordTableEnumerator.b("", 15);
		case (CellFormat9)1:
			return RecordTableEnumerator.b("", 15);
		case (CellFormat9)2:
			return RecordTableEnumerator.b("", 15);
		default:
			return RecordTableEnumerator.b("", 15);
		}
	}

	internal static CellFormat9 ParsePageOrientation(string text)
	{
		// Lowercasing the input lets differently cased text match; the first matching branch wins,
		// and unmatched text gives 0.
		string lower = text.ToLower();
		if (lower == RecordTableEnumerator.b("", 10))
		{
			return 0;
		}
		if (lower == RecordTableEnumerator.b("", 10))
		{
			return (CellFormat9)1;
		}
		if (lower == RecordTableEnumerator.b("", 10))
		{
			return (CellFormat9)2;
		}
		return 0;
	}

	internal static FormatKind ParseNumberFormat(string text)
	{
		string lower = text.ToLower();
		// The table is built only on the first call and reused afterwards, so later calls do a
		// single dictionary lookup.
		if (LookupTables.LookupTable191 == null)
		{
			LookupTables.LookupTable191 = new Dictionary<string, int>(8)
			{
				{
					RecordTableEnumerator.b("", 2),
					0
				},
				{
					RecordTableEnumerator.b("", 2),
					1
				},
				{
					RecordTableEnumerator.b("", 2),
					2
				},
				{
					RecordTableEnumerator.b("", 2),
					3
				},
				{
					RecordTableEnumerator.b("", 2),
					4
				},
				{
					RecordTableEnumerator.b("", 2),
					5
				},
				{
					RecordTableEnumerator.b("", 2),
					6
				},
				{
					RecordTableEnumerator.b("", 2),
					7
				}
			};
		}
		int num;
		// The stored index is then remapped to a FormatKind, for example index 3 gives FormatKind
		// 1 and index 6 gives 0; unknown text also gives 0.
		if (LookupTables.LookupTable191.TryGetValue(lower, out num))
		{
			switch (num)
			{
			case 0:
				return (FormatKind)2;
			case 1:
				return (FormatKind)3;
			case 2:
				return (FormatKind)6;
			case 3:
				return (FormatKind)1;
			case 4:
				return (FormatKind)5;
			case 5:
				return (FormatKind)7;
			case 6:
				return 0;
			case 7:
				return (FormatKind)4;
			}
		}
		return 0;
	}

	internal static string ToText(FormatKind value)
	{
		switch (value)
		{
		case 0:
			return RecordTableEnumerator.b("", 19);
		case (FormatKind)1:
			return RecordTableEnumerator.b("", 19);
		case (FormatKind)2:
			return RecordTableEnumerator.b("", 19);
		case (FormatKind)3:
			return RecordTableEnumerator.b("", 19);
		case (FormatKind)4:
			return RecordTableEnumerator.b("", 19);
		case (FormatKind)5:
			return RecordTableEnumerator.b("", 19);
		case (FormatKind)6:
			return RecordTableEnumerator.b("", 19);
		case (FormatKind)7:
			return RecordTableEnumerator.b("", 19);
		default:
			return RecordTableEnumerator.b("", 19);
		}
	}

	internal static DataLabelPosition ParseHorizontalAlignment(string text)
	{
		string lower = text.ToLower();
		if (lower == RecordTableEnumerator.b("", 8))
		{
			return 0;
		}
		if (lower == RecordTableEnumerator.b("", 8))
		{
			return (DataLabelPosition)1;
		}
		if (lower == RecordTableEnumerator.b("", 8))
		{
			return (DataLabelPosition)2;
		}
		if (lower == RecordTableEnumerator.b("", 8))
		{
			return (DataLabelPosition)4;
		}
		// Unmatched text falls back to 3, which ToText below handles in the same branch as its
		// default.
		return (DataLabelPosition)3;
	}

	internal static string ToText(DataLabelPosition value)
	{
		switch (value)
		{
		case 0:
			return RecordTableEnumerator.b("", 8);
		case (DataLabelPosition)1:
			return RecordTableEnumerator.b("", 8);
		case (DataLabelPosition)2:
			return RecordTableEnumerator.b("", 8);
		case (DataLabelPosition)4:
			return RecordTableEnumerator.b("", 8);
		case (DataLabelPosition)3:
		default:
			return RecordTableEnumerator.b("", 8);
		}
	}

	internal static BorderStyle3 ParseBorderStyle(string text)
	{
		string lower = text.ToLower();
		if (lower == RecordTableEnumerator.b("", 18))
		{
			return 0;
		}
		if (lower == RecordTableEnumerator.b("", 18))
		{
			return (BorderStyle3)1;
		}
		if (lower == RecordTableEnumerator.b("", 18))
		{
			return (BorderStyle3)3;
		}
		// The fallback is 2, the same value that ToText groups with its default branch.
		return (BorderStyle3)2;
	}

	internal static string ToText(BorderStyle3 value)
	{
		switch (value)
		{
		case 0:
			return RecordTableEnumerator.b("", 14);
		case (BorderStyle3)1:
			return RecordTableEnumerator.b("", 14);
		case (BorderStyle3)3:
			return RecordTableEnumerator.b("", 14);
		case (BorderStyle3)2:
		default:
			return RecordTableEnumerator.b("", 14);
		}
	}

	internal static FillPattern3 ParseBoolFlag(string text)
	{
		// The comparison is exact and case-sensitive; null or any other text gives 0.
		if (text != null && text == RecordTableEnumerator.b("", 6))
		{
			return (FillPattern3)1;
		}
		return 0;
	}

	internal static string ToText(FillPattern3 value)
	{
		if (value == (FillPattern3)1)
		{
			return RecordTableEnumerator.b("", 0);
		}
		return RecordTableEnumerator.b("", 0);
	}

	internal static CellErrorValue ParseColorIndex(string text)
	{
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("", 8))
			{
				return (CellErrorValue)1;
			}
			if (text == RecordTableEnumerator.b("", 8))
			{
				return (CellErrorValue)3;
			}
			// The third match returns the same 4095 as the fallback, so that branch and unmatched
			// or null text end alike.
			if (text == RecordTableEnumerator.b("", 8))
			{
				return (CellErrorValue)4095;
			}
		}
		return (CellErrorValue)4095;
	}

	internal static string ToText(CellErrorValue value)
	{
		switch (value)
		{
		case (CellErrorValue)1:
			return RecordTableEnumerator.b("", 13);
		case (CellErrorValue)3:
			return RecordTableEnumerator.b("", 13);
		// Value 2 and any value other than 1, 3 or 4095 leave the switch and reach the final
		// return.
		case (CellErrorValue)2:
			break;
		default:
			if (value == (CellErrorValue)4095)
			{
				return RecordTableEnumerator.b("", 13);
			}
			break;
		}
		return RecordTableEnumerator.b("", 13);
	}

	internal static string ToText(FillKind value)
	{
		switch (value)
		{
		case (FillKind)1:
			return RecordTableEnumerator.b("", 1);
		case (FillKind)2:
			return RecordTableEnumerator.b("", 1);
		case (FillKind)3:
			return RecordTableEnumerator.b("", 1);
		case (FillKind)4:
			return RecordTableEnumerator.b("", 1);
		case (FillKind)5:
			return RecordTableEnumerator.b("", 1);
		// 0 shares the default branch, so it and any value outside 1 to 5 yield the same call.
		case 0:
		default:
			return RecordTableEnumerator.b("", 1);
		}
	}
}
