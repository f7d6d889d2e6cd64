/*
 * Converts between spreadsheet enumeration values (horizontal alignment, phase kinds and fill
 * patterns) and their text forms, and joins slices of range bounds into one string. Each To...
 * method switches on the enum value, returns the string from RecordTableEnumerator.b for the
 * matching case, and throws CriteriaException with StatusCode.InvalidValue for any value not
 * listed. Each Parse... method builds a string-to-index Dictionary on first use and caches it in a
 * LookupTables field. A second switch then turns the found index into an enum member, so the Add
 * order and the switch cases must stay aligned. JoinRange and JoinRangeWithSeparator walk a
 * half-open slice of an ArrayList and format each element with a helper of this class.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2
{
	/// <summary>
	/// Only the eight listed alignments are accepted; any other value, such as an undefined integer
	/// cast to HorizontalAlign, falls out of the switch and throws.
	/// </summary>
	internal static string ToTypeName(HorizontalAlign value)
	{
		int key = 9;
		switch (value)
		{
		case HorizontalAlign.General:
			return RecordTableEnumerator.b("", key);
		case HorizontalAlign.Left:
			return RecordTableEnumerator.b("", key);
		case HorizontalAlign.Center:
			return RecordTableEnumerator.b("", key);
		case HorizontalAlign.Right:
			return RecordTableEnumerator.b("", key);
		case HorizontalAlign.Fill:
			return RecordTableEnumerator.b("", key);
		case HorizontalAlign.Justify:
			return RecordTableEnumerator.b("", key);
		case HorizontalAlign.CenterAcrossSelection:
			return RecordTableEnumerator.b("", key);
		case HorizontalAlign.Distributed:
			return RecordTableEnumerator.b("", key);
		}
		throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Parses text into HorizontalAlign; null text and any text not found in the cached table both
	/// throw CriteriaException with InvalidValue.
	/// </summary>
	internal static HorizontalAlign ParseDataKind(string text)
	{
		int key = 2;
		int index;
		if (text == null)
		{
			throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.b("", key));
		}
		// The table is built only on the first call and reused from LookupTables.LookupTable141
		// afterwards; Dictionary.Add throws ArgumentException if two entries produce the same key,
		// and the default comparer makes lookups exact and case-sensitive.
		if (LookupTables.LookupTable141 == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(8);
			table.Add(RecordTableEnumerator.b("", key), 0);
			table.Add(RecordTableEnumerator.b("", key), 1);
			table.Add(RecordTableEnumerator.b("", key), 2);
			table.Add(RecordTableEnumerator.b("", key), 3);
			table.Add(RecordTableEnumerator.b("", key), 4);
			table.Add(RecordTableEnumerator.b("", key), 5);
			table.Add(RecordTableEnumerator.b("", key), 6);
			table.Add(RecordTableEnumerator.b("", key), 7);
			LookupTables.LookupTable141 = table;
		}
		if (LookupTables.LookupTable141.TryGetValue(text, out index))
		{
			// Indices follow the Add order above, not the enum order: the entry added with 0 gives
			// Distributed and the one added with 1 gives General, so reordering either list
			// changes which text parses to which value.
			switch (index)
			{
			case 0:
				return HorizontalAlign.Distributed;
			case 1:
				return HorizontalAlign.General;
			case 2:
				return HorizontalAlign.Fill;
			case 3:
				return HorizontalAlign.Center;
			case 4:
				return HorizontalAlign.Right;
			case 5:
				return HorizontalAlign.CenterAcrossSelection;
			case 6:
				return HorizontalAlign.Justify;
			case 7:
				return HorizontalAlign.Left;
			}
		}
		// Reached when the text is not a key of the table.
		throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Returns one text form of a PhaseKind; only the eight cases shown are accepted and any other
	/// value throws.
	/// </summary>
	internal static string ToValueKindName(PhaseKind value)
	{
		int key = 10;
		switch (value)
		{
		case PhaseKind.Phase0:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase1:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase2:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase3:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase4:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase5:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase7:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase8:
			return RecordTableEnumerator.b("", key);
		}
		throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Gives a second text form for the same eight PhaseKind cases, using a different key than
	/// ToValueKindName; unlisted values throw in the same way.
	/// </summary>
	internal static string ToValueKindLabel(PhaseKind value)
	{
		int key = 9;
		switch (value)
		{
		case PhaseKind.Phase0:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase1:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase2:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase3:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase4:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase5:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase7:
			return RecordTableEnumerator.b("", key);
		case PhaseKind.Phase8:
			return RecordTableEnumerator.b("", key);
		}
		throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.b("", key));
	}

	internal static PhaseKind ParseValueKind(string text)
	{
		int key = 1;
		int index;
		if (text == null)
		{
			throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.b("", key));
		}
		// Cached in LookupTable142 after the first call, just like the alignment table.
		if (LookupTables.LookupTable142 == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(8);
			table.Add(RecordTableEnumerator.b("", key), 0);
			table.Add(RecordTableEnumerator.b("", key), 1);
			table.Add(RecordTableEnumerator.b("", key), 2);
			table.Add(RecordTableEnumerator.b("", key), 3);
			table.Add(RecordTableEnumerator.b("", key), 4);
			table.Add(RecordTableEnumerator.b("", key), 5);
			table.Add(RecordTableEnumerator.b("", key), 6);
			table.Add(RecordTableEnumerator.b("", key), 7);
			LookupTables.LookupTable142 = table;
		}
		if (LookupTables.LookupTable142.TryGetValue(text, out index))
		{
			// Index 2 gives Phase3 and 3 gives Phase2, and likewise 4 gives Phase5 and 5 gives
			// Phase4, so the entry added third parses to Phase3.
			switch (index)
			{
			case 0:
				return PhaseKind.Phase0;
			case 1:
				return PhaseKind.Phase1;
			case 2:
				return PhaseKind.Phase3;
			case 3:
				return PhaseKind.Phase2;
			case 4:
				return PhaseKind.Phase5;
			case 5:
				return PhaseKind.Phase4;
			case 6:
				return PhaseKind.Phase7;
			case 7:
				return PhaseKind.Phase8;
			}
		}
		throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Concatenates FormatCellRange output for list elements from startIndex up to but excluding
	/// endIndex, with a separator between neighbours. For startIndex 2 and endIndex 5 it formats
	/// elements 2, 3 and 4 with two separators, and when endIndex is not above startIndex it
	/// returns an empty string.
	/// </summary>
	internal static string JoinRange(ArrayList list, int startIndex, int endIndex)
	{
		StringBuilder builder = new StringBuilder();
		for (int index = startIndex; index < endIndex; index++)
		{
			// The separator goes before every element except the first, so none is left at either
			// end.
			if (index > startIndex)
			{
				builder.Append(RecordTableEnumerator.b("", 3));
			}
			// Every element in the slice must be a RangeBounds or the cast throws
			// InvalidCastException; an endIndex beyond list.Count makes the ArrayList indexer
			// throw ArgumentOutOfRangeException.
			RangeBounds range = (RangeBounds)list[index];
			builder.Append(FormatCellRange(range));
		}
		return builder.ToString();
	}

	/// <summary>
	/// Performs the same slice walk as JoinRange, but formats each element with FormatRangeAddress
	/// and takes its separator from key 17 instead of 3.
	/// </summary>
	internal static string JoinRangeWithSeparator(ArrayList list, int startIndex, int endIndex)
	{
		StringBuilder builder = new StringBuilder();
		for (int index = startIndex; index < endIndex; index++)
		{
			if (index > startIndex)
			{
				builder.Append(RecordTableEnumerator.b("", 17));
			}
			RangeBounds range = (RangeBounds)list[index];
			builder.Append(FormatRangeAddress(range));
		}
		return builder.ToString();
	}

	/// <summary>
	/// Covers the nineteen listed FillPattern3 cases; any other value throws CriteriaException.
	/// </summary>
	internal static string ToFieldName(FillPattern3 value)
	{
		int key = 19;
		switch (value)
		{
		case FillPattern3.None:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.Solid:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.MediumGray:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.DarkGray:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.LightGray:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.DarkHorizontal:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.DarkVertical:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.DarkDown:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.DarkUp:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.DarkGrid:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.DarkTrellis:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.LightHorizontal:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.LightVertical:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.LightDown:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.LightUp:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.LightGrid:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.LightTrellis:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.Gray125:
			return RecordTableEnumerator.b("", key);
		case FillPattern3.Gray0625:
			return RecordTableEnumerator.b("", key);
		}
		throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.b("", key));
	}

	internal static FillPattern3 ParseFieldKind(string text)
	{
		int key = 12;
		int index;
		if (text == null)
		{
			throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.b("", key));
		}
		// Capacity 19 matches the nineteen entries, so the Dictionary does not grow while being
		// filled; the table is cached in LookupTable143.
		if (LookupTables.LookupTable143 == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(19);
			table.Add(RecordTableEnumerator.b("", key), 0);
			table.Add(RecordTableEnumerator.b("", key), 1);
			table.Add(RecordTableEnumerator.b("", key), 2);
			table.Add(RecordTableEnumerator.b("", key), 3);
			table.Add(RecordTableEnumerator.b("", key), 4);
			table.Add(RecordTableEnumerator.b("", key), 5);
			table.Add(RecordTableEnumerator.b("", key), 6);
			table.Add(RecordTableEnumerator.b("", key), 7);
			table.Add(RecordTableEnumerator.b("", key), 8);
			table.Add(RecordTableEnumerator.b("", key), 9);
			table.Add(RecordTableEnumerator.b("", key), 10);
			table.Add(RecordTableEnumerator.b("", key), 11);
			table.Add(RecordTableEnumerator.b("", key), 12);
			table.Add(RecordTableEnumerator.b("", key), 13);
			table.Add(RecordTableEnumerator.b("", key), 14);
			table.Add(RecordTableEnumerator.b("", key), 15);
			table.Add(RecordTableEnumerator.b("", key), 16);
			table.Add(RecordTableEnumerator.b("", key), 17);
			table.Add(RecordTableEnumerator.b("", key), 18);
			LookupTables.LookupTable143 = table;
		}
		if (LookupTables.LookupTable143.TryGetValue(text, out index))
		{
			// Index 2 gives DarkGray and 3 gives MediumGray, the reverse of their order in
			// ToFieldName, while indices 5 and 6 give Gray125 and Gray0625, which ToFieldName
			// lists last.
			switch (index)
			{
			case 0:
				return FillPattern3.None;
			case 1:
				return FillPattern3.Solid;
			case 2:
				return FillPattern3.DarkGray;
			case 3:
				return FillPattern3.MediumGray;
			case 4:
				return FillPattern3.LightGray;
			case 5:
				return FillPattern3.Gray125;
			case 6:
				return FillPattern3.Gray0625;
			case 7:
				return FillPattern3.DarkHorizontal;
			case 8:
				return FillPattern3.DarkVertical;
			case 9:
				return FillPattern3.DarkDown;
			case 10:
				return FillPattern3.DarkUp;
			case 11:
				return FillPattern3.DarkGrid;
			case 12:
				return FillPattern3.DarkTrellis;
			case 13:
				return FillPattern3.LightHorizontal;
			case 14:
				return FillPattern3.LightVertical;
			case 15:
				return FillPattern3.LightDown;
			case 16:
				return FillPattern3.LightUp;
			case 17:
				return FillPattern3.LightGrid;
			case 18:
				return FillPattern3.LightTrellis;
			}
		}
		throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.b("", key));
	}
}
