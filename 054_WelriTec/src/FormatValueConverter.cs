/*
 * Converts formatting settings between enum values and strings in both directions. The settings
 * are text alignment, drop caps, frame positions, anchors, wrapping and sizing, line spacing, and
 * tab leaders and stops. Each Parse method returns the same default for null input as for an
 * unmatched string. It matches input by ordinal equality against strings returned by
 * BookmarkStart.b. Some Parse methods build a string-to-index Dictionary on their first call and
 * keep it in a LookupTables field for later calls. Each Format method switches on the enum and
 * returns "" for values it does not list. Several strings can parse to one enum value, so a
 * parse-then-format round trip need not give back the input string.
 */
using System.Collections.Generic;
using BookmarkStart = WelriTec.BookmarkStart;
using DropCapPosition = WelriTec.DropCapPosition;
using FrameHorzAnchor = WelriTec.Documents.FrameHorzAnchor;
using FrameSizeRule = WelriTec.FrameSizeRule;
using FrameTextWrap = WelriTec.FrameTextWrap;
using FrameVertAnchor = WelriTec.Documents.FrameVertAnchor;
using HorizontalAlignment = WelriTec.Documents.HorizontalAlignment;
using HorizontalPosition = WelriTec.HorizontalPosition;
using LineSpacingRule = WelriTec.LineSpacingRule;
using TabJustification = WelriTec.Documents.TabJustification;
using TabLeader = WelriTec.Documents.TabLeader;
using TextAlignment = WelriTec.Documents.TextAlignment;
using VerticalPosition = WelriTec.VerticalPosition;

/// <summary>
/// Stateless helper: every member is static and works only on its arguments and the LookupTables
/// caches.
/// </summary>
internal class FormatValueConverter
{
	/// <summary>
	/// The private constructor stops instances from being made, so members are reached only through
	/// the class name.
	/// </summary>
	private FormatValueConverter()
	{
	}

	/// <summary>
	/// Tests the candidates in order and returns on the first ordinal match. Null and unmatched
	/// input both yield Auto, and so does the fifth candidate, so Auto is the default.
	/// </summary>
	internal static TextAlignment ParseTextAlignment(string value)
	{
		// This value is passed unchanged to every BookmarkStart.b call in this method.
		int code = 16;
		if (value == null)
		{
			return TextAlignment.Auto;
		}
		if (value == BookmarkStart.b("", code))
		{
			return TextAlignment.Top;
		}
		if (value == BookmarkStart.b("", code))
		{
			return TextAlignment.Center;
		}
		if (value == BookmarkStart.b("", code))
		{
			return TextAlignment.Baseline;
		}
		if (value == BookmarkStart.b("", code))
		{
			return TextAlignment.Bottom;
		}
		if (value == BookmarkStart.b("", code))
		{
			return TextAlignment.Auto;
		}
		return TextAlignment.Auto;
	}

	/// <summary>
	/// Maps each of the five listed alignments to its own string. Any other value, such as a cast
	/// integer outside the enum, gives "".
	/// </summary>
	internal static string FormatTextAlignment(TextAlignment value)
	{
		int code = 10;
		switch (value)
		{
		case TextAlignment.Top:
			return BookmarkStart.b("", code);
		case TextAlignment.Center:
			return BookmarkStart.b("", code);
		case TextAlignment.Baseline:
			return BookmarkStart.b("", code);
		case TextAlignment.Bottom:
			return BookmarkStart.b("", code);
		case TextAlignment.Auto:
			return BookmarkStart.b("", code);
		default:
			return "";
		}
	}

	/// <summary>
	/// Null input, unmatched input and the first candidate all produce None. Only the second and
	/// third candidates select Normal or Margin.
	/// </summary>
	internal static DropCapPosition ParseDropCapPosition(string value)
	{
		int code = 18;
		if (value == null)
		{
			return DropCapPosition.None;
		}
		if (value == BookmarkStart.b("", code))
		{
			return DropCapPosition.None;
		}
		if (value == BookmarkStart.b("", code))
		{
			return DropCapPosition.Normal;
		}
		if (value == BookmarkStart.b("", code))
		{
			return DropCapPosition.Margin;
		}
		return DropCapPosition.None;
	}

	/// <summary>
	/// Writes one string for each of the three listed positions and "" for anything else.
	/// </summary>
	internal static string FormatDropCapPosition(DropCapPosition value)
	{
		int code = 19;
		switch (value)
		{
		case DropCapPosition.None:
			return BookmarkStart.b("", code);
		case DropCapPosition.Normal:
			return BookmarkStart.b("", code);
		case DropCapPosition.Margin:
			return BookmarkStart.b("", code);
		default:
			return "";
		}
	}

	/// <summary>
	/// Looks the value up in a cached table of six strings and turns the table index into an enum
	/// value. A lookup miss gives None.
	/// </summary>
	internal static VerticalPosition ParseVerticalPosition(string value)
	{
		int code = 4;
		if (value == null)
		{
			return VerticalPosition.None;
		}
		// Builds the table only on the first call. Later calls reuse
		// LookupTables.VerticalPositionIndex and do not call BookmarkStart.b again.
		if (LookupTables.VerticalPositionIndex == null)
		{
			// The capacity of 6 matches the six entries. Add throws on a repeated key, so these
			// six strings must be distinct.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add(BookmarkStart.b("", code), 0);
			dictionary.Add(BookmarkStart.b("", code), 1);
			dictionary.Add(BookmarkStart.b("", code), 2);
			dictionary.Add(BookmarkStart.b("", code), 3);
			dictionary.Add(BookmarkStart.b("", code), 4);
			dictionary.Add(BookmarkStart.b("", code), 5);
			// The field is set only after all entries are added, so later lookups see the whole
			// table.
			LookupTables.VerticalPositionIndex = dictionary;
		}
		int index;
		if (!LookupTables.VerticalPositionIndex.TryGetValue(value, out index))
		{
			return VerticalPosition.None;
		}
		// The index order must match the order of the Add calls above. For example, a string added
		// with 3 returns Inside.
		switch (index)
		{
		case 0:
			return VerticalPosition.Top;
		case 1:
			return VerticalPosition.Center;
		case 2:
			return VerticalPosition.Bottom;
		case 3:
			return VerticalPosition.Inside;
		case 4:
			return VerticalPosition.Outside;
		case 5:
			return VerticalPosition.Inline;
		default:
			return VerticalPosition.None;
		}
	}

	/// <summary>
	/// None is listed explicitly and returns "", the same as the default, so no string is written
	/// for an unset position.
	/// </summary>
	internal static string FormatVerticalPosition(VerticalPosition value)
	{
		int code = 10;
		switch (value)
		{
		case VerticalPosition.Inline:
			return BookmarkStart.b("", code);
		case VerticalPosition.None:
			return "";
		case VerticalPosition.Top:
			return BookmarkStart.b("", code);
		case VerticalPosition.Center:
			return BookmarkStart.b("", code);
		case VerticalPosition.Bottom:
			return BookmarkStart.b("", code);
		case VerticalPosition.Inside:
			return BookmarkStart.b("", code);
		case VerticalPosition.Outside:
			return BookmarkStart.b("", code);
		default:
			return "";
		}
	}

	/// <summary>
	/// Left is tested last, but the order does not matter because each candidate returns a
	/// different value. Null and unmatched input give None.
	/// </summary>
	internal static HorizontalPosition ParseHorizontalPosition(string value)
	{
		int code = 8;
		if (value == null)
		{
			return HorizontalPosition.None;
		}
		if (value == BookmarkStart.b("", code))
		{
			return HorizontalPosition.Center;
		}
		if (value == BookmarkStart.b("", code))
		{
			return HorizontalPosition.Right;
		}
		if (value == BookmarkStart.b("", code))
		{
			return HorizontalPosition.Inside;
		}
		if (value == BookmarkStart.b("", code))
		{
			return HorizontalPosition.Outside;
		}
		if (value == BookmarkStart.b("", code))
		{
			return HorizontalPosition.Left;
		}
		return HorizontalPosition.None;
	}

	/// <summary>
	/// None is not listed, so it falls to the default and gives "".
	/// </summary>
	internal static string FormatHorizontalPosition(HorizontalPosition value)
	{
		int code = 2;
		switch (value)
		{
		case HorizontalPosition.Left:
			return BookmarkStart.b("", code);
		case HorizontalPosition.Center:
			return BookmarkStart.b("", code);
		case HorizontalPosition.Right:
			return BookmarkStart.b("", code);
		case HorizontalPosition.Inside:
			return BookmarkStart.b("", code);
		case HorizontalPosition.Outside:
			return BookmarkStart.b("", code);
		default:
			return "";
		}
	}

	/// <summary>
	/// Null, unmatched input and the third candidate all resolve to Page.
	/// </summary>
	internal static FrameHorzAnchor ParseFrameHorzAnchor(string value)
	{
		int code = 17;
		if (value == null)
		{
			return FrameHorzAnchor.Page;
		}
		if (value == BookmarkStart.b("", code))
		{
			return FrameHorzAnchor.Column;
		}
		if (value == BookmarkStart.b("", code))
		{
			return FrameHorzAnchor.Margin;
		}
		if (value == BookmarkStart.b("", code))
		{
			return FrameHorzAnchor.Page;
		}
		return FrameHorzAnchor.Page;
	}

	/// <summary>
	/// Only byte values 0, 1 and 2 have strings. For example, 3 or 255 returns "".
	/// </summary>
	internal static string FormatSmallCode(byte value)
	{
		int code = 1;
		switch (value)
		{
		case 0:
			return BookmarkStart.b("", code);
		case 1:
			return BookmarkStart.b("", code);
		case 2:
			return BookmarkStart.b("", code);
		default:
			return "";
		}
	}

	/// <summary>
	/// The fallback is Page for null input, for the third candidate and for any unmatched string.
	/// </summary>
	internal static FrameVertAnchor ParseFrameVertAnchor(string value)
	{
		int code = 15;
		if (value == null)
		{
			return FrameVertAnchor.Page;
		}
		if (value == BookmarkStart.b("", code))
		{
			return FrameVertAnchor.Text;
		}
		if (value == BookmarkStart.b("", code))
		{
			return FrameVertAnchor.Margin;
		}
		if (value == BookmarkStart.b("", code))
		{
			return FrameVertAnchor.Page;
		}
		return FrameVertAnchor.Page;
	}

	/// <summary>
	/// Same shape as FormatSmallCode but uses a different code for BookmarkStart.b. Values above 2
	/// give "".
	/// </summary>
	internal static string FormatCode(byte value)
	{
		int code = 12;
		switch (value)
		{
		case 0:
			return BookmarkStart.b("", code);
		case 1:
			return BookmarkStart.b("", code);
		case 2:
			return BookmarkStart.b("", code);
		default:
			return "";
		}
	}

	/// <summary>
	/// Table-driven like ParseVerticalPosition but with seven entries. Indices 1 and 2 both map to
	/// NotBeside, and index 6 gives None, the same result as a lookup miss.
	/// </summary>
	internal static FrameTextWrap ParseFrameTextWrap(string value)
	{
		int code = 6;
		if (value == null)
		{
			return FrameTextWrap.None;
		}
		// Built once and cached in LookupTables.FrameTextWrapIndex. The capacity of 7 equals the
		// number of Add calls.
		if (LookupTables.FrameTextWrapIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(BookmarkStart.b("", code), 0);
			dictionary.Add(BookmarkStart.b("", code), 1);
			dictionary.Add(BookmarkStart.b("", code), 2);
			dictionary.Add(BookmarkStart.b("", code), 3);
			dictionary.Add(BookmarkStart.b("", code), 4);
			dictionary.Add(BookmarkStart.b("", code), 5);
			dictionary.Add(BookmarkStart.b("", code), 6);
			LookupTables.FrameTextWrapIndex = dictionary;
		}
		int index;
		if (!LookupTables.FrameTextWrapIndex.TryGetValue(value, out index))
		{
			return FrameTextWrap.None;
		}
		// Example: a string stored with index 2 returns NotBeside, the same result as index 1.
		switch (index)
		{
		case 0:
			return FrameTextWrap.Auto;
		case 1:
			return FrameTextWrap.NotBeside;
		case 2:
			return FrameTextWrap.NotBeside;
		case 3:
			return FrameTextWrap.Around;
		case 4:
			return FrameTextWrap.Tight;
		case 5:
			return FrameTextWrap.Through;
		case 6:
			return FrameTextWrap.None;
		default:
			return FrameTextWrap.None;
		}
	}

	/// <summary>
	/// NotBeside is the only value with two possible outputs, and alternate chooses which one is
	/// returned. Every other listed value ignores alternate.
	/// </summary>
	internal static string FormatFrameTextWrap(FrameTextWrap value, bool alternate)
	{
		int code = 15;
		switch (value)
		{
		case FrameTextWrap.Auto:
			return BookmarkStart.b("", code);
		case FrameTextWrap.NotBeside:
			if (alternate)
			{
				return BookmarkStart.b("", code);
			}
			return BookmarkStart.b("", code);
		case FrameTextWrap.Around:
			return BookmarkStart.b("", code);
		case FrameTextWrap.None:
			return BookmarkStart.b("", code);
		case FrameTextWrap.Tight:
			return BookmarkStart.b("", code);
		case FrameTextWrap.Through:
			return BookmarkStart.b("", code);
		default:
			return "";
		}
	}

	/// <summary>
	/// The third and fourth candidates both give AtLeast. Null and unmatched input give Auto.
	/// </summary>
	internal static FrameSizeRule ParseFrameSizeRule(string value)
	{
		int code = 8;
		if (value == null)
		{
			return FrameSizeRule.Auto;
		}
		if (value == BookmarkStart.b("", code))
		{
			return FrameSizeRule.Auto;
		}
		if (value == BookmarkStart.b("", code))
		{
			return FrameSizeRule.Exact;
		}
		if (value == BookmarkStart.b("", code))
		{
			return FrameSizeRule.AtLeast;
		}
		if (value == BookmarkStart.b("", code))
		{
			return FrameSizeRule.AtLeast;
		}
		return FrameSizeRule.Auto;
	}

	/// <summary>
	/// Only AtLeast depends on alternate. Auto and Exact each have a single string.
	/// </summary>
	internal static string FormatFrameSizeRule(FrameSizeRule value, bool alternate)
	{
		int code = 18;
		switch (value)
		{
		case FrameSizeRule.Auto:
			return BookmarkStart.b("", code);
		case FrameSizeRule.AtLeast:
			if (alternate)
			{
				return BookmarkStart.b("", code);
			}
			return BookmarkStart.b("", code);
		case FrameSizeRule.Exact:
			return BookmarkStart.b("", code);
		default:
			return "";
		}
	}

	/// <summary>
	/// Null and unmatched input give AtLeast, and so do the third and fourth candidates. Only the
	/// first two candidates select Multiple or Exactly.
	/// </summary>
	internal static LineSpacingRule ParseLineSpacingRule(string value)
	{
		int code = 5;
		if (value == null)
		{
			return LineSpacingRule.AtLeast;
		}
		if (value == BookmarkStart.b("", code))
		{
			return LineSpacingRule.Multiple;
		}
		if (value == BookmarkStart.b("", code))
		{
			return LineSpacingRule.Exactly;
		}
		if (value == BookmarkStart.b("", code))
		{
			return LineSpacingRule.AtLeast;
		}
		if (value == BookmarkStart.b("", code))
		{
			return LineSpacingRule.AtLeast;
		}
		return LineSpacingRule.AtLeast;
	}

	/// <summary>
	/// When AtLeast is written, alternate selects between its two strings. Exactly and Multiple
	/// have one string each.
	/// </summary>
	internal static string FormatLineSpacingRule(LineSpacingRule value, bool alternate)
	{
		int code = 12;
		switch (value)
		{
		case LineSpacingRule.AtLeast:
			if (alternate)
			{
				return BookmarkStart.b("", code);
			}
			return BookmarkStart.b("", code);
		case LineSpacingRule.Exactly:
			return BookmarkStart.b("", code);
		case LineSpacingRule.Multiple:
			return BookmarkStart.b("", code);
		default:
			return "";
		}
	}

	/// <summary>
	/// Entries 1 and 3 depend on alternate, and their results are swapped. For example, entry 3
	/// gives Right when alternate is false and Left when it is true, while entry 1 does the
	/// reverse. Entries 0 and 4 always give Left and Right.
	/// </summary>
	internal static HorizontalAlignment ParseHorizontalAlignment(string value, bool alternate)
	{
		int code = 13;
		if (value == null)
		{
			return HorizontalAlignment.Left;
		}
		// The seven-entry table is built on the first call and cached in
		// LookupTables.HorizontalAlignmentIndex. The cached table does not depend on alternate, so
		// both modes share it.
		if (LookupTables.HorizontalAlignmentIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(BookmarkStart.b("", code), 0);
			dictionary.Add(BookmarkStart.b("", code), 1);
			dictionary.Add(BookmarkStart.b("", code), 2);
			dictionary.Add(BookmarkStart.b("", code), 3);
			dictionary.Add(BookmarkStart.b("", code), 4);
			dictionary.Add(BookmarkStart.b("", code), 5);
			dictionary.Add(BookmarkStart.b("", code), 6);
			LookupTables.HorizontalAlignmentIndex = dictionary;
		}
		int index;
		// A lookup miss returns Left, the same as null input.
		if (!LookupTables.HorizontalAlignmentIndex.TryGetValue(value, out index))
		{
			return HorizontalAlignment.Left;
		}
		switch (index)
		{
		case 0:
			return HorizontalAlignment.Left;
		case 1:
			if (alternate)
			{
				return HorizontalAlignment.Right;
			}
			return HorizontalAlignment.Left;
		case 2:
			return HorizontalAlignment.Center;
		case 3:
			if (alternate)
			{
				return HorizontalAlignment.Left;
			}
			return HorizontalAlignment.Right;
		case 4:
			return HorizontalAlignment.Right;
		case 5:
			return HorizontalAlignment.Justify;
		case 6:
			return HorizontalAlignment.Distribute;
		default:
			return HorizontalAlignment.Left;
		}
	}

	/// <summary>
	/// Left and Right each have two strings chosen by alternate. Center, Justify and Distribute are
	/// written the same way in both modes.
	/// </summary>
	internal static string FormatHorizontalAlignment(HorizontalAlignment value, bool alternate)
	{
		int code = 17;
		switch (value)
		{
		case HorizontalAlignment.Left:
			if (alternate)
			{
				return BookmarkStart.b("", code);
			}
			return BookmarkStart.b("", code);
		case HorizontalAlignment.Center:
			return BookmarkStart.b("", code);
		case HorizontalAlignment.Right:
			if (alternate)
			{
				return BookmarkStart.b("", code);
			}
			return BookmarkStart.b("", code);
		case HorizontalAlignment.Justify:
			return BookmarkStart.b("", code);
		case HorizontalAlignment.Distribute:
			return BookmarkStart.b("", code);
		default:
			return "";
		}
	}

	/// <summary>
	/// Seven table entries map to six leaders. Indices 5 and 6 both give MiddleDot, and index 0
	/// gives NoLeader, which is also the result for a miss or null.
	/// </summary>
	internal static TabLeader ParseTabLeader(string value)
	{
		int code = 11;
		if (value == null)
		{
			return TabLeader.NoLeader;
		}
		// Built once and stored in LookupTables.TabLeaderIndex, so later calls look up without
		// rebuilding.
		if (LookupTables.TabLeaderIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(BookmarkStart.b("", code), 0);
			dictionary.Add(BookmarkStart.b("", code), 1);
			dictionary.Add(BookmarkStart.b("", code), 2);
			dictionary.Add(BookmarkStart.b("", code), 3);
			dictionary.Add(BookmarkStart.b("", code), 4);
			dictionary.Add(BookmarkStart.b("", code), 5);
			dictionary.Add(BookmarkStart.b("", code), 6);
			LookupTables.TabLeaderIndex = dictionary;
		}
		int index;
		if (!LookupTables.TabLeaderIndex.TryGetValue(value, out index))
		{
			return TabLeader.NoLeader;
		}
		switch (index)
		{
		case 0:
			return TabLeader.NoLeader;
		case 1:
			return TabLeader.Dotted;
		case 2:
			return TabLeader.Hyphenated;
		case 3:
			return TabLeader.Single;
		case 4:
			return TabLeader.Heavy;
		case 5:
			return TabLeader.MiddleDot;
		case 6:
			return TabLeader.MiddleDot;
		default:
			return TabLeader.NoLeader;
		}
	}

	/// <summary>
	/// Only MiddleDot uses alternate, choosing between two strings. The other five leaders each
	/// have one string.
	/// </summary>
	internal static string FormatTabLeader(TabLeader value, bool alternate)
	{
		int code = 1;
		switch (value)
		{
		case TabLeader.NoLeader:
			return BookmarkStart.b("", code);
		case TabLeader.Dotted:
			return BookmarkStart.b("", code);
		case TabLeader.Hyphenated:
			return BookmarkStart.b("", code);
		case TabLeader.Single:
			return BookmarkStart.b("", code);
		case TabLeader.Heavy:
			return BookmarkStart.b("", code);
		case TabLeader.MiddleDot:
			if (alternate)
			{
				return BookmarkStart.b("", code);
			}
			return BookmarkStart.b("", code);
		default:
			return "";
		}
	}

	/// <summary>
	/// Ten table entries collapse to six justifications. Indices 1 and 2 give Left, 4 and 5 give
	/// Right, and 8 and 9 give List. Index 0 gives Clear, the same as a miss.
	/// </summary>
	internal static TabJustification ParseTabJustification(string value)
	{
		int code = 13;
		if (value == null)
		{
			return TabJustification.Clear;
		}
		if (LookupTables.TabJustificationIndex == null)
		{
			// The capacity of 10 matches the ten Add calls. Every key must be distinct or Add
			// throws.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
			dictionary.Add(BookmarkStart.b("", code), 0);
			dictionary.Add(BookmarkStart.b("", code), 1);
			dictionary.Add(BookmarkStart.b("", code), 2);
			dictionary.Add(BookmarkStart.b("", code), 3);
			dictionary.Add(BookmarkStart.b("", code), 4);
			dictionary.Add(BookmarkStart.b("", code), 5);
			dictionary.Add(BookmarkStart.b("", code), 6);
			dictionary.Add(BookmarkStart.b("", code), 7);
			dictionary.Add(BookmarkStart.b("", code), 8);
			dictionary.Add(BookmarkStart.b("", code), 9);
			LookupTables.TabJustificationIndex = dictionary;
		}
		int index;
		if (!LookupTables.TabJustificationIndex.TryGetValue(value, out index))
		{
			return TabJustification.Clear;
		}
		// Example: a string stored with index 5 returns Right, and one stored with 9 returns List.
		switch (index)
		{
		case 0:
			return TabJustification.Clear;
		case 1:
			return TabJustification.Left;
		case 2:
			return TabJustification.Left;
		case 3:
			return TabJustification.Centered;
		case 4:
			return TabJustification.Right;
		case 5:
			return TabJustification.Right;
		case 6:
			return TabJustification.Decimal;
		case 7:
			return TabJustification.Bar;
		case 8:
			return TabJustification.List;
		case 9:
			return TabJustification.List;
		default:
			return TabJustification.Clear;
		}
	}

	/// <summary>
	/// List is the only justification whose output depends on alternate. Clear has its own string,
	/// unlike unlisted values, which give "".
	/// </summary>
	internal static string FormatTabJustification(TabJustification value, bool alternate)
	{
		int code = 19;
		switch (value)
		{
		case TabJustification.Left:
			return BookmarkStart.b("", code);
		case TabJustification.Centered:
			return BookmarkStart.b("", code);
		case TabJustification.Right:
			return BookmarkStart.b("", code);
		case TabJustification.Decimal:
			return BookmarkStart.b("", code);
		case TabJustification.Bar:
			return BookmarkStart.b("", code);
		case TabJustification.List:
			if (alternate)
			{
				return BookmarkStart.b("", code);
			}
			return BookmarkStart.b("", code);
		case TabJustification.Clear:
			return BookmarkStart.b("", code);
		default:
			return "";
		}
	}
}
