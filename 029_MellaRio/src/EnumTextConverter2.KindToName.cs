/*
 * Converts between enum values (FlagId, DataValidationType, NumberFormatKind, CommentVisibility,
 * Underline2) and text, and builds a text header from a file path. Each *ToName method switches on
 * the enum and returns a string from RecordTableEnumerator.b. The Parse* methods go the other way
 * and fall back to a fixed default on null or unmatched text. Three of them fill a shared static
 * dictionary in LookupTables on first use and reuse it on later calls, then map the stored index
 * to an enum member. The other two compare the text against candidates one after another.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Text;
internal partial class EnumTextConverter2
{
	/// <summary>
	/// An enum value with no case here, such as FlagId.Unknown, falls to the default branch and
	/// yields null, so callers must handle a null name.
	/// </summary>
	internal static string KindToName(FlagId value)
	{
		switch (value)
		{
		case FlagId.Option1:
			return RecordTableEnumerator.b("U", 1);
		case FlagId.Option2:
			return RecordTableEnumerator.b("U", 1);
		case FlagId.Option3:
			return RecordTableEnumerator.b("U", 1);
		case FlagId.Option4:
			return RecordTableEnumerator.b("U", 1);
		case FlagId.Option5:
			return RecordTableEnumerator.b("U", 1);
		case FlagId.Option6:
			return RecordTableEnumerator.b("U", 1);
		case FlagId.Option7:
			return RecordTableEnumerator.b("U", 1);
		case FlagId.Option8:
			return RecordTableEnumerator.b("U", 1);
		case FlagId.Option9:
			return RecordTableEnumerator.b("U", 1);
		case FlagId.Option10:
			return RecordTableEnumerator.b("U", 1);
		default:
			return null;
		}
	}

	internal static FlagId ParseKind(string text)
	{
		string key;
		int value;
		// The null check must come before the lookup, because Dictionary.TryGetValue throws
		// ArgumentNullException for a null key.
		if ((key = text) == null)
		{
			return FlagId.Unknown;
		}
		// The table is built only when the shared field is still null, so later calls reuse the
		// same instance. The capacity of 10 matches the number of entries.
		if (LookupTables.LookupTable185 == null)
		{
			LookupTables.LookupTable185 = new Dictionary<string, int>(10)
			{
				{
					RecordTableEnumerator.b("q", 17),
					0
				},
				{
					RecordTableEnumerator.b("q", 17),
					1
				},
				{
					RecordTableEnumerator.b("q", 17),
					2
				},
				{
					RecordTableEnumerator.b("q", 17),
					3
				},
				{
					RecordTableEnumerator.b("q", 17),
					4
				},
				{
					RecordTableEnumerator.b("q", 17),
					5
				},
				{
					RecordTableEnumerator.b("q", 17),
					6
				},
				{
					RecordTableEnumerator.b("q", 17),
					7
				},
				{
					RecordTableEnumerator.b("q", 17),
					8
				},
				{
					RecordTableEnumerator.b("q", 17),
					9
				}
			};
		}
		// Text with no entry in the table maps to FlagId.Unknown, the same result as null input.
		if (!LookupTables.LookupTable185.TryGetValue(key, out value))
		{
			return FlagId.Unknown;
		}
		// The stored integer is an index, not the enum value: index 0 becomes Option1 and index 9
		// becomes Option10. Any other index returns Unknown.
		switch (value)
		{
		case 0:
			return FlagId.Option1;
		case 1:
			return FlagId.Option2;
		case 2:
			return FlagId.Option3;
		case 3:
			return FlagId.Option4;
		case 4:
			return FlagId.Option5;
		case 5:
			return FlagId.Option6;
		case 6:
			return FlagId.Option7;
		case 7:
			return FlagId.Option8;
		case 8:
			return FlagId.Option9;
		case 9:
			return FlagId.Option10;
		default:
			return FlagId.Unknown;
		}
	}

	/// <summary>
	/// Unlike KindToName, an unhandled value here yields an empty string rather than null.
	/// </summary>
	internal static string StyleToName(DataValidationType value)
	{
		switch (value)
		{
		case DataValidationType.AnyValue:
			return RecordTableEnumerator.b("3", 13);
		case DataValidationType.WholeNumber:
			return RecordTableEnumerator.b("3", 13);
		case DataValidationType.Decimal:
			return RecordTableEnumerator.b("3", 13);
		case DataValidationType.List:
			return RecordTableEnumerator.b("3", 13);
		case DataValidationType.Date:
			return RecordTableEnumerator.b("3", 13);
		case DataValidationType.Time:
			return RecordTableEnumerator.b("3", 13);
		case DataValidationType.TextLength:
			return RecordTableEnumerator.b("3", 13);
		case DataValidationType.Custom:
			return RecordTableEnumerator.b("3", 13);
		default:
			return "";
		}
	}

	internal static DataValidationType ParseStyle(string text)
	{
		string key;
		int value;
		if ((key = text) == null)
		{
			// Null text, unmatched text and an unexpected index all resolve to AnyValue.
			return DataValidationType.AnyValue;
		}
		if (LookupTables.LookupTable186 == null)
		{
			LookupTables.LookupTable186 = new Dictionary<string, int>(8)
			{
				{
					RecordTableEnumerator.b("\u0010", 4),
					0
				},
				{
					RecordTableEnumerator.b("\u0010", 4),
					1
				},
				{
					RecordTableEnumerator.b("\u0010", 4),
					2
				},
				{
					RecordTableEnumerator.b("\u0010", 4),
					3
				},
				{
					RecordTableEnumerator.b("\u0010", 4),
					4
				},
				{
					RecordTableEnumerator.b("\u0010", 4),
					5
				},
				{
					RecordTableEnumerator.b("\u0010", 4),
					6
				},
				{
					RecordTableEnumerator.b("\u0010", 4),
					7
				}
			};
		}
		if (!LookupTables.LookupTable186.TryGetValue(key, out value))
		{
			return DataValidationType.AnyValue;
		}
		// The index order here does not follow the order of StyleToName's cases. Index 0 gives
		// Date and index 5 gives AnyValue, so a new entry needs a matching case here at the same
		// index.
		switch (value)
		{
		case 0:
			return DataValidationType.Date;
		case 1:
			return DataValidationType.List;
		case 2:
			return DataValidationType.Decimal;
		case 3:
			return DataValidationType.Time;
		case 4:
			return DataValidationType.TextLength;
		case 5:
			return DataValidationType.AnyValue;
		case 6:
			return DataValidationType.WholeNumber;
		case 7:
			return DataValidationType.Custom;
		default:
			return DataValidationType.AnyValue;
		}
	}

	/// <summary>
	/// Covers fifteen NumberFormatKind members. Any other value yields an empty string.
	/// </summary>
	internal static string TypeToName(NumberFormatKind value)
	{
		switch (value)
		{
		case NumberFormatKind.General:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.Number:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.Currency:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.Accounting:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.Date:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.Time:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.Percentage:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.Fraction:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.Scientific:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.Text:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.Special:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.Custom:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.Boolean:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.DateTime:
			return RecordTableEnumerator.b("pp", 9);
		case NumberFormatKind.Duration:
			return RecordTableEnumerator.b("pp", 9);
		default:
			return "";
		}
	}

	internal static NumberFormatKind ParseType(string text)
	{
		string key;
		int value;
		if ((key = text) == null)
		{
			// The fallback for null or unknown text is Number, not General. The same fallback
			// applies on a table miss and on an unexpected index.
			return NumberFormatKind.Number;
		}
		if (LookupTables.LookupTable187 == null)
		{
			LookupTables.LookupTable187 = new Dictionary<string, int>(15)
			{
				{
					RecordTableEnumerator.b("pp", 6),
					0
				},
				{
					RecordTableEnumerator.b("pp", 6),
					1
				},
				{
					RecordTableEnumerator.b("pp", 6),
					2
				},
				{
					RecordTableEnumerator.b("pp", 6),
					3
				},
				{
					RecordTableEnumerator.b("pp", 6),
					4
				},
				{
					RecordTableEnumerator.b("pp", 6),
					5
				},
				{
					RecordTableEnumerator.b("pp", 6),
					6
				},
				{
					RecordTableEnumerator.b("pp", 6),
					7
				},
				{
					RecordTableEnumerator.b("pp", 6),
					8
				},
				{
					RecordTableEnumerator.b("pp", 6),
					9
				},
				{
					RecordTableEnumerator.b("pp", 6),
					10
				},
				{
					RecordTableEnumerator.b("pp", 6),
					11
				},
				{
					RecordTableEnumerator.b("pp", 6),
					12
				},
				{
					RecordTableEnumerator.b("pp", 6),
					13
				},
				{
					RecordTableEnumerator.b("pp", 6),
					14
				}
			};
		}
		if (!LookupTables.LookupTable187.TryGetValue(key, out value))
		{
			return NumberFormatKind.Number;
		}
		// Indices map in their own order. For example, index 2 yields Time and index 11 yields
		// Currency, while General is index 0 and Duration is index 14.
		switch (value)
		{
		case 0:
			return NumberFormatKind.General;
		case 1:
			return NumberFormatKind.Number;
		case 2:
			return NumberFormatKind.Time;
		case 3:
			return NumberFormatKind.Date;
		case 4:
			return NumberFormatKind.Accounting;
		case 5:
			return NumberFormatKind.DateTime;
		case 6:
			return NumberFormatKind.Percentage;
		case 7:
			return NumberFormatKind.Fraction;
		case 8:
			return NumberFormatKind.Scientific;
		case 9:
			return NumberFormatKind.Text;
		case 10:
			return NumberFormatKind.Special;
		case 11:
			return NumberFormatKind.Currency;
		case 12:
			return NumberFormatKind.Custom;
		case 13:
			return NumberFormatKind.Boolean;
		case 14:
			return NumberFormatKind.Duration;
		default:
			return NumberFormatKind.Number;
		}
	}

	internal static string ModeToName(CommentVisibility value)
	{
		switch (value)
		{
		case CommentVisibility.Visible:
			return RecordTableEnumerator.b("\u001a", 10);
		case CommentVisibility.Hidden:
			return RecordTableEnumerator.b("\u001a", 10);
		// The default branch still returns text rather than null or empty, so every
		// CommentVisibility value, including ones outside the named cases, produces a string.
		default:
			return RecordTableEnumerator.b("\u001a", 10);
		}
	}

	internal static CommentVisibility ParseMode(string text)
	{
		string key;
		if ((key = text) == null)
		{
			// Null text maps to Default, which is also the result when no comparison matches.
			return CommentVisibility.Default;
		}
		// The comparisons run in order and the first match wins. If an earlier candidate equals a
		// later one, the later branch is never reached.
		if (key == RecordTableEnumerator.b("\u001b", 14))
		{
			return CommentVisibility.Visible;
		}
		if (key == RecordTableEnumerator.b("\u001b", 14))
		{
			return CommentVisibility.Hidden;
		}
		if (key == RecordTableEnumerator.b("\u001b", 14))
		{
			return CommentVisibility.Default;
		}
		return CommentVisibility.Default;
	}

	/// <summary>
	/// Every branch, including default, returns text, so this method never returns null or empty
	/// from its own code.
	/// </summary>
	internal static string PositionToName(Underline2 value)
	{
		switch (value)
		{
		case Underline2.None:
			return RecordTableEnumerator.b("G", 10);
		case Underline2.Single:
			return RecordTableEnumerator.b("G", 10);
		case Underline2.Double:
			return RecordTableEnumerator.b("G", 10);
		case Underline2.SingleAccounting:
			return RecordTableEnumerator.b("G", 10);
		case Underline2.DoubleAccounting:
			return RecordTableEnumerator.b("G", 10);
		default:
			return RecordTableEnumerator.b("G", 10);
		}
	}

	internal static Underline2 ParsePosition(string text)
	{
		string key;
		if ((key = text) == null)
		{
			// Null or unmatched text yields Single rather than None.
			return Underline2.Single;
		}
		if (key == RecordTableEnumerator.b("7", 12))
		{
			return Underline2.None;
		}
		if (key == RecordTableEnumerator.b("7", 12))
		{
			return Underline2.Single;
		}
		if (key == RecordTableEnumerator.b("7", 12))
		{
			return Underline2.Double;
		}
		if (key == RecordTableEnumerator.b("7", 12))
		{
			return Underline2.SingleAccounting;
		}
		if (key == RecordTableEnumerator.b("7", 12))
		{
			return Underline2.DoubleAccounting;
		}
		return Underline2.Single;
	}

	/// <summary>
	/// Returns the part of the path between the last backslash and the last occurrence of the
	/// separator string. A null path throws NullReferenceException on the first call.
	/// </summary>
	internal static string GetFileBaseName(string path)
	{
		int num2 = path.LastIndexOf(RecordTableEnumerator.b("7", 6));
		// Only a backslash counts as a directory separator here. When there is none, num3 is -1
		// and the slice starts at index 0.
		int num3 = path.LastIndexOf('\\');
		// If the separator is absent, the result is an empty string.
		if (num2 != -1)
		{
			// Example: with the last backslash at index 3 and the separator at index 10, this is
			// Substring(4, 6), which covers characters 4 through 9. If the separator sits before
			// the last backslash, the length is negative and Substring throws
			// ArgumentOutOfRangeException.
			return path.Substring(num3 + 1, num2 - num3 - 1);
		}
		return "";
	}

	/// <summary>
	/// Assembles the header in a fixed order: an opening fragment, a count, the file's base name,
	/// further fixed fragments, then the full path and closing fragments.
	/// </summary>
	internal static string BuildRecordHeader(string path, RecordList4 records)
	{
		// The initial capacity of 8000 only reserves room. The builder still grows if the text is
		// longer.
		StringBuilder stringBuilder = new StringBuilder(8000);
		stringBuilder.Append(RecordTableEnumerator.b("G", 16));
		// A null list or a null Items collection writes a fixed fragment in place of the count, so
		// neither case throws.
		if (records == null || records.Items == null)
		{
			stringBuilder.Append(RecordTableEnumerator.b("3", 16));
		}
		else
		{
			// The count written is one more than the number of items. For example, 4 items writes
			// 5.
			stringBuilder.Append(records.Items.Count + 1);
		}
		stringBuilder.Append(RecordTableEnumerator.b("\u0003", 16));
		stringBuilder.Append(RecordTableEnumerator.b("\u0003", 16));
		// GetFileBaseName may throw or return an empty string, depending on the path's shape.
		stringBuilder.Append(GetFileBaseName(path));
		stringBuilder.Append(RecordTableEnumerator.b("9", 16));
		stringBuilder.Append(RecordTableEnumerator.b("\t", 16));
		stringBuilder.Append(RecordTableEnumerator.b("\u001d", 16));
		stringBuilder.Append(RecordTableEnumerator.b("\u0017", 16));
		stringBuilder.Append(RecordTableEnumerator.b("\u0017", 16));
		stringBuilder.Append(RecordTableEnumerator.b("*", 16));
		stringBuilder.Append(RecordTableEnumerator.b("\u0017", 16));
		stringBuilder.Append(RecordTableEnumerator.b("\u001d", 16));
		stringBuilder.Append(RecordTableEnumerator.b("\u0003", 16));
		stringBuilder.Append(RecordTableEnumerator.b("\u0003", 16));
		// The full path is written unchanged, after the base name and the fragments between them.
		stringBuilder.Append(path);
		stringBuilder.Append(RecordTableEnumerator.b("\u0012", 16));
		stringBuilder.Append(RecordTableEnumerator.b("\u001c", 16));
		stringBuilder.Append(RecordTableEnumerator.b("%", 16));
		stringBuilder.Append(RecordTableEnumerator.b("\u0002", 16));
		return stringBuilder.ToString();
	}
}
