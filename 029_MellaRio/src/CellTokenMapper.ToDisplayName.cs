/*
 * Converts between spreadsheet enum values and their string names in both directions. Each
 * ToDisplayName overload turns an enum value into a name, and each Parse method turns a name back
 * into an enum value. Every name comes from a call to RecordTableEnumerator.b, using a key that is
 * fixed within each method. ParseTokenKind2 and ParseChartKind match names through dictionaries
 * cached in FunctionTable. The other parsers compare names one after another. Unknown input throws
 * RecordException with InvalidArgument, except in ParseSeparatorKind, which falls back to Center.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTokenMapper {
	/// <summary>
	/// Picks a name for a field based on which group the token falls in, and the allowed fields
	/// differ by group. Unlike the other overloads it never throws: fields a group does not list,
	/// and tokens in no group, give null.
	/// </summary>
	internal static string ToDisplayName(RecordKind3 field, TokenKind3 token) {
		int key = 4;
		// The groups are tested in order, border first, and the first group that matches decides.
		// So a border token with field Second gives null even if another group would have named
		// it.
		if (SegmentCollection2.IsBorderKind(token)) {
			switch (field) {
			case RecordKind3.First: return RecordTableEnumerator.b("", key);
			case RecordKind3.Second: return null;
			case RecordKind3.Third: return RecordTableEnumerator.b("", key);
			case RecordKind3.Fourth: return RecordTableEnumerator.b("", key);
			case RecordKind3.Ninth: return RecordTableEnumerator.b("", key);
			}
			return null;
		}
		// Spacing and visible tokens share one mapping that covers only the first four fields.
		if (SegmentCollection2.IsSpacingKind(token) || SegmentCollection2.IsVisibleKind(token)) {
			switch (field) {
			case RecordKind3.First: return RecordTableEnumerator.b("", key);
			case RecordKind3.Second: return RecordTableEnumerator.b("", key);
			case RecordKind3.Third: return RecordTableEnumerator.b("", key);
			case RecordKind3.Fourth: return RecordTableEnumerator.b("", key);
			}
			return null;
		}
		// Filter, link and print tokens name First and Fifth through Eighth. Second through Fourth
		// are listed explicitly as null. For example, a filter token with Fifth gives a name,
		// while with Third it gives null.
		if (SegmentCollection2.IsFilterKind(token) || SegmentCollection2.IsLinkKind(token) || SegmentCollection2.IsPrintKind(token)) {
			switch (field) {
			case RecordKind3.First: return RecordTableEnumerator.b("", key);
			case RecordKind3.Second: return null;
			case RecordKind3.Third: return null;
			case RecordKind3.Fourth: return null;
			case RecordKind3.Fifth: return RecordTableEnumerator.b("", key);
			case RecordKind3.Sixth: return RecordTableEnumerator.b("", key);
			case RecordKind3.Seventh: return RecordTableEnumerator.b("", key);
			case RecordKind3.Eighth: return RecordTableEnumerator.b("", key);
			}
			return null;
		}
		// Reached only when the token belongs to none of the three groups.
		return null;
	}

	/// <summary>
	/// Maps a name to a RecordKind3 by looking up an index in a cached dictionary and switching on
	/// that index. A null or unknown name throws.
	/// </summary>
	internal static RecordKind3 ParseTokenKind2(string value) {
		string name;
		int index;
		int key = 12;
		if ((name = value) != null) {
			// The table is built on the first call that has a non-null name and is kept in
			// FunctionTable.azqc for later calls. Dictionary.Add throws if a key repeats, so the
			// ten names must be distinct.
			if (FunctionTable.azqc == null) {
				Dictionary<string, int> table = new Dictionary<string, int>(10);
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
				FunctionTable.azqc = table;
			}
			// The order of the Add calls above sets the indexes, and the switch maps them in a
			// different order from the enum. For example, the entry added fourth has index 3,
			// which gives Ninth, and index 4 gives First.
			if (FunctionTable.azqc.TryGetValue(name, out index)) {
				switch (index) {
				case 0: return RecordKind3.Fourth;
				case 1: return RecordKind3.Fifth;
				case 2: return RecordKind3.Sixth;
				case 3: return RecordKind3.Ninth;
				case 4: return RecordKind3.First;
				case 5: return RecordKind3.Second;
				case 6: return RecordKind3.Third;
				case 7: return RecordKind3.Seventh;
				case 8: return RecordKind3.Eighth;
				case 9: return RecordKind3.Tenth;
				}
			}
		}
		// Reached for a null name or one not in the table.
		throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Names the three Alignment3 values. Any other value, such as an undefined cast integer, falls
	/// through to the exception.
	/// </summary>
	internal static string ToDisplayName(Alignment3 value) {
		int key = 10;
		switch (value) {
		case Alignment3.Near: return RecordTableEnumerator.b("", key);
		case Alignment3.Center: return RecordTableEnumerator.b("", key);
		case Alignment3.Far: return RecordTableEnumerator.b("", key);
		}
		// Raised for values outside Near, Center and Far.
		throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Reverses an alignment name by exact, case-sensitive string equality, tried in the order
	/// Center, Far, Near.
	/// </summary>
	internal static Alignment3 ParseBorderStyle(string value) {
		string name;
		int key = 13;
		// A null value skips every comparison and goes straight to the exception.
		if ((name = value) != null) {
			if (name == RecordTableEnumerator.b("", key)) return Alignment3.Center;
			if (name == RecordTableEnumerator.b("", key)) return Alignment3.Far;
			if (name == RecordTableEnumerator.b("", key)) return Alignment3.Near;
		}
		throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Covers all six DataType2 members. Any other value throws below.
	/// </summary>
	internal static string ToDisplayName(DataType2 value) {
		int key = 16;
		switch (value) {
		case DataType2.Text: return RecordTableEnumerator.b("", key);
		case DataType2.Number: return RecordTableEnumerator.b("", key);
		case DataType2.Boolean: return RecordTableEnumerator.b("", key);
		case DataType2.Date: return RecordTableEnumerator.b("", key);
		case DataType2.Error: return RecordTableEnumerator.b("", key);
		case DataType2.Blank: return RecordTableEnumerator.b("", key);
		}
		throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Works the same way as ParseTokenKind2, but with a six-entry table cached in
	/// FunctionTable.azqd that maps to DataType2.
	/// </summary>
	internal static DataType2 ParseChartKind(string value) {
		string name;
		int index;
		int key = 15;
		if ((name = value) != null) {
			// Built once on the first non-null call and reused afterwards.
			if (FunctionTable.azqd == null) {
				Dictionary<string, int> table = new Dictionary<string, int>(6);
				table.Add(RecordTableEnumerator.b("", key), 0);
				table.Add(RecordTableEnumerator.b("", key), 1);
				table.Add(RecordTableEnumerator.b("", key), 2);
				table.Add(RecordTableEnumerator.b("", key), 3);
				table.Add(RecordTableEnumerator.b("", key), 4);
				table.Add(RecordTableEnumerator.b("", key), 5);
				FunctionTable.azqd = table;
			}
			// Index 0 gives Number and index 1 gives Text, the reverse of the order used in
			// ToDisplayName(DataType2).
			if (FunctionTable.azqd.TryGetValue(name, out index)) {
				switch (index) {
				case 0: return DataType2.Number;
				case 1: return DataType2.Text;
				case 2: return DataType2.Boolean;
				case 3: return DataType2.Date;
				case 4: return DataType2.Error;
				case 5: return DataType2.Blank;
				}
			}
		}
		throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Names the three ValueKind9 members. Other values throw.
	/// </summary>
	internal static string ToDisplayName(ValueKind9 value) {
		int key = 11;
		switch (value) {
		case ValueKind9.Auto: return RecordTableEnumerator.b("", key);
		case ValueKind9.Fixed: return RecordTableEnumerator.b("", key);
		case ValueKind9.Relative: return RecordTableEnumerator.b("", key);
		}
		throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Matches a ValueKind9 name exactly, in the order Auto, Fixed, Relative. Null or unmatched
	/// input throws.
	/// </summary>
	internal static ValueKind9 ParseScopeKind(string value) {
		string name;
		int key = 10;
		if ((name = value) != null) {
			if (name == RecordTableEnumerator.b("", key)) return ValueKind9.Auto;
			if (name == RecordTableEnumerator.b("", key)) return ValueKind9.Fixed;
			if (name == RecordTableEnumerator.b("", key)) return ValueKind9.Relative;
		}
		throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Names the five CellKind2 members. Any other value throws.
	/// </summary>
	internal static string ToDisplayName(CellKind2 value) {
		int key = 4;
		switch (value) {
		case CellKind2.Empty: return RecordTableEnumerator.b("", key);
		case CellKind2.Value: return RecordTableEnumerator.b("", key);
		case CellKind2.Formula: return RecordTableEnumerator.b("", key);
		case CellKind2.Shared: return RecordTableEnumerator.b("", key);
		case CellKind2.Array: return RecordTableEnumerator.b("", key);
		}
		throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Exact-match parse of a CellKind2 name, where the first comparison that succeeds wins. Null
	/// or unmatched input throws.
	/// </summary>
	internal static CellKind2 ParseCellKind(string value) {
		string name;
		int key = 17;
		if ((name = value) != null) {
			if (name == RecordTableEnumerator.b("", key)) return CellKind2.Value;
			if (name == RecordTableEnumerator.b("", key)) return CellKind2.Formula;
			if (name == RecordTableEnumerator.b("", key)) return CellKind2.Shared;
			if (name == RecordTableEnumerator.b("", key)) return CellKind2.Array;
			if (name == RecordTableEnumerator.b("", key)) return CellKind2.Empty;
		}
		throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Names the six HorizontalAlignment2 members. Other values throw.
	/// </summary>
	internal static string ToDisplayName(HorizontalAlignment2 value) {
		int key = 13;
		switch (value) {
		case HorizontalAlignment2.General: return RecordTableEnumerator.b("", key);
		case HorizontalAlignment2.Left: return RecordTableEnumerator.b("", key);
		case HorizontalAlignment2.Center: return RecordTableEnumerator.b("", key);
		case HorizontalAlignment2.Right: return RecordTableEnumerator.b("", key);
		case HorizontalAlignment2.Fill: return RecordTableEnumerator.b("", key);
		case HorizontalAlignment2.Justify: return RecordTableEnumerator.b("", key);
		}
		throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Unlike the other parsers, this one matches substrings with IndexOf, so a longer string that
	/// contains a name still matches. A null value throws NullReferenceException at the first
	/// IndexOf.
	/// </summary>
	internal static HorizontalAlignment2 ParseSeparatorKind(string value) {
		int key = 17;
		// Checks run in order Center, Fill, Right, Left, Justify. A string containing more than
		// one name resolves to whichever is tested first.
		if (value.IndexOf(RecordTableEnumerator.b("", key)) != -1) return HorizontalAlignment2.Center;
		if (value.IndexOf(RecordTableEnumerator.b("", key)) != -1) return HorizontalAlignment2.Fill;
		if (value.IndexOf(RecordTableEnumerator.b("", key)) != -1) return HorizontalAlignment2.Right;
		if (value.IndexOf(RecordTableEnumerator.b("", key)) != -1) return HorizontalAlignment2.Left;
		if (value.IndexOf(RecordTableEnumerator.b("", key)) != -1) return HorizontalAlignment2.Justify;
		// Input that matches nothing is treated as Center rather than rejected.
		return HorizontalAlignment2.Center;
	}
}
