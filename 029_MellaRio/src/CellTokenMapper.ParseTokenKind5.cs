internal partial class CellTokenMapper
{
	/// <summary>
	/// Maps a text token to a LegendPosition by comparing it with the strings returned by the calls
	/// below, in order; the first equal one decides the result. The == comparison is ordinal and
	/// case-sensitive.
	/// </summary>
	internal static LegendPosition ParseTokenKind5(string A_0)
	{
		string text = A_0;
		// A null token maps to None, the same result as text that matches no comparison, so
		// callers cannot tell a missing token from an unrecognised one.
		if (text == null) {
			return LegendPosition.None;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return LegendPosition.Hundreds;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return LegendPosition.Thousands;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return LegendPosition.Millions;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return LegendPosition.Billions;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return LegendPosition.Trillions;
		}
		// Unmatched text falls through to None rather than throwing.
		return LegendPosition.None;
	}

	/// <summary>
	/// Inverse of ParseTokenKind5 for the five named positions. Any other value, including None,
	/// yields an empty string, never null.
	/// </summary>
	internal static string ToDisplayString(LegendPosition A_0)
	{
		switch (A_0) {
		case LegendPosition.Hundreds:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case LegendPosition.Thousands:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case LegendPosition.Millions:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case LegendPosition.Billions:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		case LegendPosition.Trillions:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
		}
		return "";
	}

	/// <summary>
	/// Writes an Orientation4 value as text; Horizontal and Stacked have their own branches.
	/// </summary>
	internal static string ToDisplayString(Orientation4 A_0)
	{
		switch (A_0) {
		case Orientation4.Horizontal:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		case Orientation4.Stacked:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		// The default branch covers Vertical and any undeclared numeric value, so every input gets
		// a non-null string.
		default:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		}
	}

	/// <summary>
	/// Writes a ValueKind2 value as text for the five listed kinds.
	/// </summary>
	internal static string ToDisplayString(ValueKind2 A_0)
	{
		switch (A_0) {
		case ValueKind2.Number:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case ValueKind2.Text:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case ValueKind2.Boolean:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case ValueKind2.Error:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case ValueKind2.Date:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		// Any other kind, such as Unknown or Formula, returns null, so callers must check for null
		// before using the result.
		default:
			return null;
		}
	}

	/// <summary>
	/// Parses text into a ValueKind2 through a cached string-to-int dictionary. The int is then
	/// switched into the enum, so the dictionary never holds enum values directly.
	/// </summary>
	internal static ValueKind2 ParsePatternType(string A_0)
	{
		string text = A_0;
		if (text == null) {
			return ValueKind2.Unknown;
		}
		// The dictionary is built on the first non-null call and kept in the static
		// FunctionTable.azqx field, so later calls reuse it instead of rebuilding its seven
		// entries.
		if (FunctionTable.azqx == null) {
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), 6);
			FunctionTable.azqx = dictionary;
		}
		int num;
		// TryGetValue returns false for text that is not a key, which skips the switch and reaches
		// the Unknown fallback.
		if (FunctionTable.azqx.TryGetValue(text, out num)) {
			switch (num) {
			case 0:
				return ValueKind2.Boolean;
			case 1:
				return ValueKind2.Date;
			case 2:
				return ValueKind2.Text;
			case 3:
				return ValueKind2.Number;
			case 4:
				return ValueKind2.Error;
			// Index 5 maps explicitly to Unknown, giving the same result as an unknown key.
			case 5:
				return ValueKind2.Unknown;
			case 6:
				return ValueKind2.Formula;
			}
		}
		// Reached for text that is not in the dictionary. Null input returns earlier, before the
		// dictionary is touched.
		return ValueKind2.Unknown;
	}

	/// <summary>
	/// Parses text into an Orientation4. Null, the third comparison and unmatched text all give
	/// Vertical, so only the first two comparisons can produce anything else.
	/// </summary>
	internal static Orientation4 ParseLineStyle(string A_0)
	{
		string text = A_0;
		if (text == null) {
			return Orientation4.Vertical;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) {
			return Orientation4.Horizontal;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) {
			return Orientation4.Stacked;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) {
			return Orientation4.Vertical;
		}
		return Orientation4.Vertical;
	}

	/// <summary>
	/// Writes a FormulaKind as text. The default branch covers any value other than Normal, Array
	/// or Shared, so the result is never null.
	/// </summary>
	internal static string ToDisplayString(FormulaKind A_0)
	{
		switch (A_0) {
		case FormulaKind.Normal:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case FormulaKind.Array:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case FormulaKind.Shared:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		default:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		}
	}

	/// <summary>
	/// Parses text into a FormulaKind. Note that the first comparison yields Array and the second
	/// Normal, so the order of these checks decides the mapping.
	/// </summary>
	internal static FormulaKind ParseVisibilityState(string A_0)
	{
		string text = A_0;
		// Null and unmatched text both default to Normal.
		if (text == null) {
			return FormulaKind.Normal;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
			return FormulaKind.Array;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
			return FormulaKind.Normal;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
			return FormulaKind.Shared;
		}
		return FormulaKind.Normal;
	}

	/// <summary>
	/// Writes an ArrowStyle from its raw numeric value: 1, 2 and 3 have their own branches, and 0
	/// or any other value takes the default branch.
	/// </summary>
	internal static string ToDisplayString(ArrowStyle A_0)
	{
		switch (A_0) {
		case (ArrowStyle)1:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		case (ArrowStyle)2:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		case (ArrowStyle)3:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		default:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		}
	}

	/// <summary>
	/// Parses text into an ArrowStyle by raw numeric value, 1 to 3 for the first three comparisons.
	/// A match on the fourth comparison returns 0.
	/// </summary>
	internal static ArrowStyle ParseCellDirection(string A_0)
	{
		string text = A_0;
		if (text == null) {
			// Null input yields 0, the same value as the fourth match and as the fallback.
			return 0;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
			return (ArrowStyle)1;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
			return (ArrowStyle)2;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
			return (ArrowStyle)3;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
			return 0;
		}
		return 0;
	}

	/// <summary>
	/// Writes each of the nine named DashKind values; the default branch handles any undeclared
	/// numeric value.
	/// </summary>
	internal static string ToDisplayString(DashKind A_0)
	{
		switch (A_0) {
		case DashKind.Dash:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		case DashKind.DashDot:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		case DashKind.DashDotDot:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		case DashKind.Dot:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		case DashKind.LongDash:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		case DashKind.LongDashDot:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		case DashKind.Solid:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		case DashKind.SystemDash:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		case DashKind.SystemDot:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		default:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		}
	}

	/// <summary>
	/// Parses text into a DashKind through a lazily built nine-entry dictionary, in the same way as
	/// ParsePatternType.
	/// </summary>
	internal static DashKind ParseDataLabelPosition(string A_0)
	{
		string text = A_0;
		if (text == null) {
			return DashKind.Solid;
		}
		// Built once and cached in FunctionTable.azqy. Keys map to indexes 0 to 8, which the
		// switch below turns into DashKind values in the listed order, for example 6 gives Solid.
		if (FunctionTable.azqy == null) {
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(9);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 8);
			FunctionTable.azqy = dictionary;
		}
		int num2;
		if (FunctionTable.azqy.TryGetValue(text, out num2)) {
			switch (num2) {
			case 0:
				return DashKind.Dash;
			case 1:
				return DashKind.DashDot;
			case 2:
				return DashKind.DashDotDot;
			case 3:
				return DashKind.Dot;
			case 4:
				return DashKind.LongDash;
			case 5:
				return DashKind.LongDashDot;
			case 6:
				return DashKind.Solid;
			case 7:
				return DashKind.SystemDash;
			case 8:
				return DashKind.SystemDot;
			}
		}
		// Null and unknown text both default to Solid.
		return DashKind.Solid;
	}

	/// <summary>
	/// Writes a CalcMode from its raw value 0, 1 or 2; any other value takes the default branch and
	/// still gets a string.
	/// </summary>
	internal static string ToDisplayString(CalcMode A_0)
	{
		switch (A_0) {
		case 0:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case (CalcMode)1:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case (CalcMode)2:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		default:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		}
	}

	/// <summary>
	/// Parses text into a CalcMode: the three comparisons give 0, 1 and 2, and null or unmatched
	/// text gives 0.
	/// </summary>
	internal static CalcMode ParseTrendlineKind(string A_0)
	{
		string text = A_0;
		if (text == null) {
			return 0;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
			return 0;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
			return (CalcMode)1;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
			return (CalcMode)2;
		}
		return 0;
	}

	/// <summary>
	/// Writes a BlendMode from the raw values 0, 1 and 3. Value 2 has no branch.
	/// </summary>
	internal static string ToDisplayString(BlendMode A_0)
	{
		switch (A_0) {
		case 0:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		case (BlendMode)1:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		case (BlendMode)3:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		// Value 2 lands here and returns null. Because ParseErrorCode2 returns 2 for null or
		// unknown text, a round trip null to 2 and back to null is kept.
		default:
			return null;
		}
	}

	/// <summary>
	/// Parses text into a BlendMode: the three comparisons give 0, 1 and 3 in that order.
	/// </summary>
	internal static BlendMode ParseErrorCode2(string A_0)
	{
		string text = A_0;
		// Null returns 2, the same value as the fallback for text that matches nothing.
		if (text == null) {
			return (BlendMode)2;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
			return 0;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
			return (BlendMode)1;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
			return (BlendMode)3;
		}
		return (BlendMode)2;
	}
}
