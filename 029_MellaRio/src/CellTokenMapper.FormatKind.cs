internal partial class CellTokenMapper
{
	/// <summary>
	/// Maps each of the eight HorizontalAlign members listed to a string from
	/// RecordTableEnumerator.b, and ParseKind2 does the reverse. Any other value, such as a number
	/// cast to HorizontalAlign, falls past the switch and ends in a RecordException.
	/// </summary>
	internal static string FormatKind(HorizontalAlign kind)
	{
		// Every b call in this method gets this same key, including the one that builds the
		// exception message, so changing it changes all of them together.
		int key = 14;
		switch (kind)
		{
		case HorizontalAlign.General:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case HorizontalAlign.Left:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case HorizontalAlign.Center:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case HorizontalAlign.Right:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case HorizontalAlign.Fill:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case HorizontalAlign.Justify:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case HorizontalAlign.CenterAcrossSelection:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case HorizontalAlign.Distributed:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		// Reached only when kind matches none of the cases above.
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Turns a string back into a HorizontalAlign in two steps: a lazily built dictionary maps each
	/// accepted string to a small index, then a switch turns the index into an enum member. A null
	/// name or a string not in the dictionary ends in the RecordException at the bottom, so callers
	/// get an exception, never a default value.
	/// </summary>
	internal static HorizontalAlign ParseKind2(string name)
	{
		int key = 10;
		if (name != null)
		{
			// The dictionary is built on the first non-null call and stored in the static
			// FunctionTable.azpq, so later calls reuse it instead of rebuilding it.
			if (FunctionTable.azpq == null)
			{
				// Capacity 8 matches the eight entries added below. Dictionary.Add throws
				// ArgumentException for a string already present, so each entry needs its own
				// text.
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
				// Assigned only after all eight Add calls succeed, so the static field receives a
				// filled dictionary.
				FunctionTable.azpq = dictionary;
			}
			int value;
			// Lookup uses the dictionary's default string comparer, so matching is exact and
			// case-sensitive.
			if (FunctionTable.azpq.TryGetValue(name, out value))
			{
				// Index numbers follow the order of the Add calls above, not the case order in
				// FormatKind. For example, index 0 yields Distributed and index 3 yields Center.
				// Adding or reordering an entry means changing both the Add list and this switch.
				switch (value)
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
		}
		// Shared failure path for a null name and for an unknown string.
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Maps each of the eight ValueKind10 members listed to a string from b with this method's key;
	/// any other value ends in a RecordException.
	/// </summary>
	internal static string FormatRecordType(ValueKind10 kind)
	{
		int key = 6;
		switch (kind)
		{
		case ValueKind10.Spanish_International:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.French_Canadian:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.ChineseSimplified:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.ChineseTraditional:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.Japanese:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.Korean:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.LithuanianDotsPerInch:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.English:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Covers the same eight ValueKind10 members as FormatRecordType but passes a different key to
	/// b, so the two methods can return different strings for the same input. Unmatched values
	/// throw the same kind of RecordException.
	/// </summary>
	internal static string GetRecordTypeName(ValueKind10 kind)
	{
		int key = 7;
		switch (kind)
		{
		case ValueKind10.Spanish_International:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.French_Canadian:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.ChineseSimplified:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.ChineseTraditional:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.Japanese:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.Korean:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.LithuanianDotsPerInch:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.English:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Reverse lookup for ValueKind10, built the same way as ParseKind2: a lazily filled static
	/// dictionary from string to index, then a switch from index to enum member. Null or unknown
	/// input throws.
	/// </summary>
	internal static ValueKind10 ParseRecordType(string name)
	{
		int key = 16;
		if (name != null)
		{
			// Cached in FunctionTable.azpr, a field separate from the other two lookups, so each
			// parser fills only its own table on first use.
			if (FunctionTable.azpr == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
				FunctionTable.azpr = dictionary;
			}
			int value;
			if (FunctionTable.azpr.TryGetValue(name, out value))
			{
				// Index order differs from the case order in the format methods. Index 2 gives
				// ChineseTraditional and index 3 gives ChineseSimplified, while the format
				// switches list ChineseSimplified first. Keep the Add order and this switch in
				// step when editing.
				switch (value)
				{
				case 0:
					return ValueKind10.Spanish_International;
				case 1:
					return ValueKind10.French_Canadian;
				case 2:
					return ValueKind10.ChineseTraditional;
				case 3:
					return ValueKind10.ChineseSimplified;
				case 4:
					return ValueKind10.Korean;
				case 5:
					return ValueKind10.Japanese;
				case 6:
					return ValueKind10.LithuanianDotsPerInch;
				case 7:
					return ValueKind10.English;
				}
			}
		}
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Joins the FormatArea text of areas[start] through areas[end - 1] into one string, with a
	/// separator from b between neighbouring items. The range is half-open: start 2 and end 5
	/// formats three areas with two separators. A start equal to or greater than end returns an
	/// empty string.
	/// </summary>
	internal static string FormatRecordRange(System.Collections.ArrayList areas, int start, int end)
	{
		int key = 7;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int index = start; index < end; index++)
		{
			// Skipping the separator for the first item puts it only between items, never at the
			// start or end.
			if (index > start)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
			// Each element in the range must be a CellRange7, or the cast throws
			// InvalidCastException. An index outside the list makes ArrayList throw
			// ArgumentOutOfRangeException.
			CellRange7 area = (CellRange7)areas[index];
			stringBuilder.Append(FormatArea(area));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Uses the same half-open loop and separator placement as FormatRecordRange, but passes each
	/// area through FormatAreaCore and takes its separator from b with a different key.
	/// </summary>
	internal static string FormatRecordSequence(System.Collections.ArrayList areas, int start, int end)
	{
		int key = 11;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int index = start; index < end; index++)
		{
			if (index > start)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
			CellRange7 area = (CellRange7)areas[index];
			stringBuilder.Append(FormatAreaCore(area));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Maps each of the nineteen FillPattern3 members listed to a string from b; any other value
	/// throws a RecordException. ParseTokenType does the reverse.
	/// </summary>
	internal static string FormatTokenType(FillPattern3 code)
	{
		int key = 12;
		switch (code)
		{
		case FillPattern3.None:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.Solid:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.MediumGray:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.DarkGray:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.LightGray:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.DarkHorizontal:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.DarkVertical:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.DarkDown:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.DarkUp:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.DarkGrid:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.DarkTrellis:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.LightHorizontal:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.LightVertical:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.LightDown:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.LightUp:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.LightGrid:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.LightTrellis:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.Gray125:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case FillPattern3.Gray0625:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		// Reached only for a FillPattern3 value outside the nineteen cases above.
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Reverse lookup for FillPattern3, using a nineteen-entry dictionary cached in
	/// FunctionTable.azps on the first non-null call. Null or unknown names throw and are not
	/// turned into None.
	/// </summary>
	internal static FillPattern3 ParseTokenType(string name)
	{
		int key = 15;
		if (name != null)
		{
			if (FunctionTable.azps == null)
			{
				// Capacity 19 matches the nineteen Add calls, and each index from 0 to 18 has
				// exactly one case in the switch below.
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(19);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 8);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 9);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 10);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 11);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 12);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 13);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 14);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 15);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 16);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 17);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 18);
				FunctionTable.azps = dictionary;
			}
			int value;
			if (FunctionTable.azps.TryGetValue(name, out value))
			{
				// Index order differs from FormatTokenType. Index 2 is DarkGray and 3 is
				// MediumGray, and Gray125 and Gray0625 sit at 5 and 6 here but come last in the
				// format switch.
				switch (value)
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
		}
		// Same failure path for null and unrecognised names.
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}
}
