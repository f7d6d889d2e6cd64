/*
 * Converts paragraph and frame formatting attributes between text keywords and the enum values of
 * the document model, using paired static Parse and Format methods. Each Parse method returns a
 * fixed default for null or unrecognised text. Some Parse methods test the text against a chain of
 * strings. Others look it up in a Dictionary cached in a KeywordTables static field and then
 * switch on the stored index. Each Format method switches on its input and returns "" for any
 * value it does not list. Several keywords can parse to one enum value, and a bool argument on
 * some Format methods picks between two outputs for such a value, so parsing and then formatting
 * need not give back the same text.
 */
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// Holds only static conversions; the only shared state is the keyword tables stored in
/// KeywordTables fields, which the table-based parsers build on first use.
/// </summary>
internal class ParagraphAttributeConverter
{
	/// <summary>
	/// The private constructor stops instances from being created, so callers reach the conversions
	/// through the static members.
	/// </summary>
	private ParagraphAttributeConverter()
	{
	}

	/// <summary>
	/// Compares the text in turn against each keyword using ordinal, case-sensitive string
	/// equality, and the first match wins; null and unmatched text both yield TextAlignment.Auto.
	/// </summary>
	internal static TextAlignment ParseTextAlignment(string A_0)
	{
		int num2 = 14;
		string text = A_0;
		if (text == null)
		{
			return TextAlignment.Auto;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return TextAlignment.Top;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return TextAlignment.Center;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return TextAlignment.Baseline;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return TextAlignment.Bottom;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return TextAlignment.Auto;
		}
		return TextAlignment.Auto;
	}

	/// <summary>
	/// Covers the five listed TextAlignment values; any other value of the enum gives the empty
	/// string.
	/// </summary>
	internal static string FormatTextAlignment(TextAlignment A_0)
	{
		int num2 = 18;
		switch (A_0)
		{
		case TextAlignment.Top:
			return BookmarkStart.b("", num2);
		case TextAlignment.Center:
			return BookmarkStart.b("", num2);
		case TextAlignment.Baseline:
			return BookmarkStart.b("", num2);
		case TextAlignment.Bottom:
			return BookmarkStart.b("", num2);
		case TextAlignment.Auto:
			return BookmarkStart.b("", num2);
		}
		return "";
	}

	/// <summary>
	/// Null text, unmatched text and the first keyword all give DropCapPosition.None, so a missing
	/// attribute and an explicit none cannot be told apart after parsing.
	/// </summary>
	internal static DropCapPosition ParseDropCapPosition(string A_0)
	{
		int num2 = 3;
		string text = A_0;
		if (text == null)
		{
			return DropCapPosition.None;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return DropCapPosition.None;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return DropCapPosition.Normal;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return DropCapPosition.Margin;
		}
		return DropCapPosition.None;
	}

	/// <summary>
	/// Writes one keyword for each of None, Normal and Margin; any other value gives "".
	/// </summary>
	internal static string FormatDropCapPosition(DropCapPosition A_0)
	{
		int num2 = 16;
		switch (A_0)
		{
		case DropCapPosition.None:
			return BookmarkStart.b("", num2);
		case DropCapPosition.Normal:
			return BookmarkStart.b("", num2);
		case DropCapPosition.Margin:
			return BookmarkStart.b("", num2);
		}
		return "";
	}

	/// <summary>
	/// Null text returns None before the table is touched, because Dictionary.TryGetValue throws on
	/// a null key.
	/// </summary>
	internal static VerticalPosition ParseVerticalPosition(string A_0)
	{
		int num2 = 14;
		string text = A_0;
		if (text == null)
		{
			return VerticalPosition.None;
		}
		// The table is built by the first call that finds the field null and is reused after that;
		// Dictionary.Add throws on a repeated key, so the six keywords added here must all differ.
		if (KeywordTables.TokenTable005 == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
			dictionary.Add(BookmarkStart.b("", num2), 0);
			dictionary.Add(BookmarkStart.b("", num2), 1);
			dictionary.Add(BookmarkStart.b("", num2), 2);
			dictionary.Add(BookmarkStart.b("", num2), 3);
			dictionary.Add(BookmarkStart.b("", num2), 4);
			dictionary.Add(BookmarkStart.b("", num2), 5);
			KeywordTables.TokenTable005 = dictionary;
		}
		int value;
		// Dictionary lookup with the default string comparer is ordinal and case-sensitive, the
		// same as the == tests in the chained parsers; a keyword that is not in the table gives
		// None.
		if (!KeywordTables.TokenTable005.TryGetValue(text, out value))
		{
			return VerticalPosition.None;
		}
		// The stored index, not the keyword, picks the enum value, so the order of the Add calls
		// above and these cases must stay in step: for example, the keyword added with 0 gives Top
		// and the one added with 5 gives Inline.
		switch (value)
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
		}
		return VerticalPosition.None;
	}

	/// <summary>
	/// Has a case for each of the six positions that ParseVerticalPosition can return; None and any
	/// other value give "".
	/// </summary>
	internal static string FormatVerticalPosition(VerticalPosition A_0)
	{
		int num2 = 8;
		switch (A_0)
		{
		case VerticalPosition.Inline:
			return BookmarkStart.b("", num2);
		case VerticalPosition.Top:
			return BookmarkStart.b("", num2);
		case VerticalPosition.Center:
			return BookmarkStart.b("", num2);
		case VerticalPosition.Bottom:
			return BookmarkStart.b("", num2);
		case VerticalPosition.Inside:
			return BookmarkStart.b("", num2);
		case VerticalPosition.Outside:
			return BookmarkStart.b("", num2);
		}
		return "";
	}

	/// <summary>
	/// Null text and unmatched text give HorizontalPosition.None, and Left is the last keyword
	/// tested in the chain.
	/// </summary>
	internal static HorizontalPosition ParseHorizontalPosition(string A_0)
	{
		int num2 = 7;
		string text = A_0;
		if (text == null)
		{
			return HorizontalPosition.None;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return HorizontalPosition.Center;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return HorizontalPosition.Right;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return HorizontalPosition.Inside;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return HorizontalPosition.Outside;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return HorizontalPosition.Left;
		}
		return HorizontalPosition.None;
	}

	/// <summary>
	/// Writes one keyword for each of Left, Center, Right, Inside and Outside; None and other
	/// values give "".
	/// </summary>
	internal static string FormatHorizontalPosition(HorizontalPosition A_0)
	{
		int num2 = 18;
		switch (A_0)
		{
		case HorizontalPosition.Left:
			return BookmarkStart.b("", num2);
		case HorizontalPosition.Center:
			return BookmarkStart.b("", num2);
		case HorizontalPosition.Right:
			return BookmarkStart.b("", num2);
		case HorizontalPosition.Inside:
			return BookmarkStart.b("", num2);
		case HorizontalPosition.Outside:
			return BookmarkStart.b("", num2);
		}
		return "";
	}

	/// <summary>
	/// Null text, the third keyword and unmatched text all give FrameHorzAnchor.Page, so Page is
	/// the result for anything not recognised as Column or Margin.
	/// </summary>
	internal static FrameHorzAnchor ParseFrameHorzAnchor(string A_0)
	{
		int num2 = 5;
		string text = A_0;
		if (text == null)
		{
			return FrameHorzAnchor.Page;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return FrameHorzAnchor.Column;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return FrameHorzAnchor.Margin;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return FrameHorzAnchor.Page;
		}
		return FrameHorzAnchor.Page;
	}

	/// <summary>
	/// Formats a raw byte rather than an enum: 0, 1 and 2 each have a keyword, and every other byte
	/// value gives "".
	/// </summary>
	internal static string FormatByteMarker(byte A_0)
	{
		int num2 = 10;
		switch (A_0)
		{
		case 0:
			return BookmarkStart.b("", num2);
		case 1:
			return BookmarkStart.b("", num2);
		case 2:
			return BookmarkStart.b("", num2);
		}
		return "";
	}

	/// <summary>
	/// Same pattern as ParseFrameHorzAnchor: only the first two keywords give Text and Margin, and
	/// everything else, including null, falls back to Page.
	/// </summary>
	internal static FrameVertAnchor ParseFrameVertAnchor(string A_0)
	{
		int num2 = 7;
		string text = A_0;
		if (text == null)
		{
			return FrameVertAnchor.Page;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return FrameVertAnchor.Text;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return FrameVertAnchor.Margin;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return FrameVertAnchor.Page;
		}
		return FrameVertAnchor.Page;
	}

	/// <summary>
	/// Another byte formatter with keywords only for 0, 1 and 2; bytes from 3 to 255 give "".
	/// </summary>
	internal static string FormatByteIndicator(byte A_0)
	{
		int num2 = 1;
		switch (A_0)
		{
		case 0:
			return BookmarkStart.b("", num2);
		case 1:
			return BookmarkStart.b("", num2);
		case 2:
			return BookmarkStart.b("", num2);
		}
		return "";
	}

	/// <summary>
	/// Seven keywords map to six FrameTextWrap values: indices 1 and 2 both give NotBeside, while
	/// index 6, null text and unknown text all give None.
	/// </summary>
	internal static FrameTextWrap ParseFrameTextWrap(string A_0)
	{
		int num2 = 4;
		string text = A_0;
		if (text == null)
		{
			return FrameTextWrap.None;
		}
		// Uses its own cached table in TokenTable006, built on first use in the same way as the
		// vertical position table.
		if (KeywordTables.TokenTable006 == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
			dictionary.Add(BookmarkStart.b("", num2), 0);
			dictionary.Add(BookmarkStart.b("", num2), 1);
			dictionary.Add(BookmarkStart.b("", num2), 2);
			dictionary.Add(BookmarkStart.b("", num2), 3);
			dictionary.Add(BookmarkStart.b("", num2), 4);
			dictionary.Add(BookmarkStart.b("", num2), 5);
			dictionary.Add(BookmarkStart.b("", num2), 6);
			KeywordTables.TokenTable006 = dictionary;
		}
		int value;
		if (!KeywordTables.TokenTable006.TryGetValue(text, out value))
		{
			return FrameTextWrap.None;
		}
		switch (value)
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
		}
		return FrameTextWrap.None;
	}

	/// <summary>
	/// A_1 picks which of two keywords to write for NotBeside, the value that two parsed keywords
	/// share; every other value ignores A_1.
	/// </summary>
	internal static string FormatFrameTextWrap(FrameTextWrap A_0, bool A_1)
	{
		int num2 = 10;
		switch (A_0)
		{
		case FrameTextWrap.Auto:
			return BookmarkStart.b("", num2);
		case FrameTextWrap.NotBeside:
			if (A_1)
			{
				return BookmarkStart.b("", num2);
			}
			return BookmarkStart.b("", num2);
		case FrameTextWrap.Around:
			return BookmarkStart.b("", num2);
		case FrameTextWrap.None:
			return BookmarkStart.b("", num2);
		case FrameTextWrap.Tight:
			return BookmarkStart.b("", num2);
		case FrameTextWrap.Through:
			return BookmarkStart.b("", num2);
		}
		return "";
	}

	/// <summary>
	/// The third and fourth keywords both give AtLeast, and null and unmatched text give Auto.
	/// </summary>
	internal static FrameSizeRule ParseFrameSizeRule(string A_0)
	{
		int num2 = 17;
		string text = A_0;
		if (text == null)
		{
			return FrameSizeRule.Auto;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return FrameSizeRule.Auto;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return FrameSizeRule.Exact;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return FrameSizeRule.AtLeast;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return FrameSizeRule.AtLeast;
		}
		return FrameSizeRule.Auto;
	}

	/// <summary>
	/// A_1 picks one of two keywords for AtLeast; Auto and Exact have one keyword each, and other
	/// values give "".
	/// </summary>
	internal static string FormatFrameSizeRule(FrameSizeRule A_0, bool A_1)
	{
		int num2 = 14;
		switch (A_0)
		{
		case FrameSizeRule.Auto:
			return BookmarkStart.b("", num2);
		case FrameSizeRule.AtLeast:
			if (A_1)
			{
				return BookmarkStart.b("", num2);
			}
			return BookmarkStart.b("", num2);
		case FrameSizeRule.Exact:
			return BookmarkStart.b("", num2);
		}
		return "";
	}

	/// <summary>
	/// Null text, unmatched text and the last two keywords all give AtLeast, so only the first two
	/// keywords yield Multiple and Exactly.
	/// </summary>
	internal static LineSpacingRule ParseLineSpacingRule(string A_0)
	{
		int num2 = 18;
		string text = A_0;
		if (text == null)
		{
			return LineSpacingRule.AtLeast;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return LineSpacingRule.Multiple;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return LineSpacingRule.Exactly;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return LineSpacingRule.AtLeast;
		}
		if (text == BookmarkStart.b("", num2))
		{
			return LineSpacingRule.AtLeast;
		}
		return LineSpacingRule.AtLeast;
	}

	/// <summary>
	/// A_1 matters only for AtLeast, where it chooses between two keywords; Exactly and Multiple
	/// have one each.
	/// </summary>
	internal static string FormatLineSpacingRule(LineSpacingRule A_0, bool A_1)
	{
		int num2 = 12;
		switch (A_0)
		{
		case LineSpacingRule.AtLeast:
			if (A_1)
			{
				return BookmarkStart.b("", num2);
			}
			return BookmarkStart.b("", num2);
		case LineSpacingRule.Exactly:
			return BookmarkStart.b("", num2);
		case LineSpacingRule.Multiple:
			return BookmarkStart.b("", num2);
		}
		return "";
	}

	/// <summary>
	/// A_1 mirrors two table entries: when A_1 is true, index 1 gives Right and index 3 gives Left;
	/// when it is false, index 1 gives Left and index 3 gives Right. Index 0 always gives Left and
	/// index 4 always gives Right.
	/// </summary>
	internal static HorizontalAlignment ParseHorizontalAlignment(string A_0, bool A_1)
	{
		int num2 = 1;
		string text = A_0;
		if (text == null)
		{
			return HorizontalAlignment.Left;
		}
		// Builds and caches TokenTable007 on first use; its seven indices must match the cases in
		// the switch below.
		if (KeywordTables.TokenTable007 == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
			dictionary.Add(BookmarkStart.b("", num2), 0);
			dictionary.Add(BookmarkStart.b("", num2), 1);
			dictionary.Add(BookmarkStart.b("", num2), 2);
			dictionary.Add(BookmarkStart.b("", num2), 3);
			dictionary.Add(BookmarkStart.b("", num2), 4);
			dictionary.Add(BookmarkStart.b("", num2), 5);
			dictionary.Add(BookmarkStart.b("", num2), 6);
			KeywordTables.TokenTable007 = dictionary;
		}
		int value;
		if (!KeywordTables.TokenTable007.TryGetValue(text, out value))
		{
			return HorizontalAlignment.Left;
		}
		switch (value)
		{
		case 0:
			return HorizontalAlignment.Left;
		case 1:
			if (A_1)
			{
				return HorizontalAlignment.Right;
			}
			return HorizontalAlignment.Left;
		case 2:
			return HorizontalAlignment.Center;
		case 3:
			if (A_1)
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
		}
		return HorizontalAlignment.Left;
	}

	/// <summary>
	/// A_1 chooses the keyword for both Left and Right; Center, Justify and Distribute have one
	/// keyword each, and any other value gives "".
	/// </summary>
	internal static string FormatHorizontalAlignment(HorizontalAlignment A_0, bool A_1)
	{
		int num2 = 18;
		switch (A_0)
		{
		case HorizontalAlignment.Left:
			if (A_1)
			{
				return BookmarkStart.b("", num2);
			}
			return BookmarkStart.b("", num2);
		case HorizontalAlignment.Center:
			return BookmarkStart.b("", num2);
		case HorizontalAlignment.Right:
			if (A_1)
			{
				return BookmarkStart.b("", num2);
			}
			return BookmarkStart.b("", num2);
		case HorizontalAlignment.Justify:
			return BookmarkStart.b("", num2);
		case HorizontalAlignment.Distribute:
			return BookmarkStart.b("", num2);
		}
		return "";
	}

	/// <summary>
	/// Indices 5 and 6 both give MiddleDot, while index 0, null text and unknown text give
	/// NoLeader.
	/// </summary>
	internal static TabLeader ParseTabLeader(string A_0)
	{
		int num2 = 1;
		string text = A_0;
		if (text == null)
		{
			return TabLeader.NoLeader;
		}
		// Uses TokenTable008, which is filled on first use with seven keywords indexed 0 to 6.
		if (KeywordTables.TokenTable008 == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
			dictionary.Add(BookmarkStart.b("", num2), 0);
			dictionary.Add(BookmarkStart.b("", num2), 1);
			dictionary.Add(BookmarkStart.b("", num2), 2);
			dictionary.Add(BookmarkStart.b("", num2), 3);
			dictionary.Add(BookmarkStart.b("", num2), 4);
			dictionary.Add(BookmarkStart.b("", num2), 5);
			dictionary.Add(BookmarkStart.b("", num2), 6);
			KeywordTables.TokenTable008 = dictionary;
		}
		int value;
		if (!KeywordTables.TokenTable008.TryGetValue(text, out value))
		{
			return TabLeader.NoLeader;
		}
		switch (value)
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
		}
		return TabLeader.NoLeader;
	}

	/// <summary>
	/// A_1 chooses between two keywords only for MiddleDot; the other leaders each have one
	/// keyword.
	/// </summary>
	internal static string FormatTabLeader(TabLeader A_0, bool A_1)
	{
		int num2 = 7;
		switch (A_0)
		{
		case TabLeader.NoLeader:
			return BookmarkStart.b("", num2);
		case TabLeader.Dotted:
			return BookmarkStart.b("", num2);
		case TabLeader.Hyphenated:
			return BookmarkStart.b("", num2);
		case TabLeader.Single:
			return BookmarkStart.b("", num2);
		case TabLeader.Heavy:
			return BookmarkStart.b("", num2);
		case TabLeader.MiddleDot:
			if (A_1)
			{
				return BookmarkStart.b("", num2);
			}
			return BookmarkStart.b("", num2);
		}
		return "";
	}

	/// <summary>
	/// Ten keywords map to seven values: indices 1 and 2 give Left, 4 and 5 give Right, and 8 and 9
	/// give List, while index 0, null text and unknown text give Clear.
	/// </summary>
	internal static TabJustification ParseTabJustification(string A_0)
	{
		int num2 = 9;
		string text = A_0;
		if (text == null)
		{
			return TabJustification.Clear;
		}
		// The table in TokenTable009 is sized for ten entries and built once per process on the
		// first call that finds it null.
		if (KeywordTables.TokenTable009 == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(10);
			dictionary.Add(BookmarkStart.b("", num2), 0);
			dictionary.Add(BookmarkStart.b("", num2), 1);
			dictionary.Add(BookmarkStart.b("", num2), 2);
			dictionary.Add(BookmarkStart.b("", num2), 3);
			dictionary.Add(BookmarkStart.b("", num2), 4);
			dictionary.Add(BookmarkStart.b("", num2), 5);
			dictionary.Add(BookmarkStart.b("", num2), 6);
			dictionary.Add(BookmarkStart.b("", num2), 7);
			dictionary.Add(BookmarkStart.b("", num2), 8);
			dictionary.Add(BookmarkStart.b("", num2), 9);
			KeywordTables.TokenTable009 = dictionary;
		}
		int value;
		if (!KeywordTables.TokenTable009.TryGetValue(text, out value))
		{
			return TabJustification.Clear;
		}
		switch (value)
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
		}
		return TabJustification.Clear;
	}

	/// <summary>
	/// A_1 chooses the keyword for List. Clear has its own keyword here, so only values outside the
	/// seven listed give "".
	/// </summary>
	internal static string FormatTabJustification(TabJustification A_0, bool A_1)
	{
		int num2 = 5;
		switch (A_0)
		{
		case TabJustification.Left:
			return BookmarkStart.b("", num2);
		case TabJustification.Centered:
			return BookmarkStart.b("", num2);
		case TabJustification.Right:
			return BookmarkStart.b("", num2);
		case TabJustification.Decimal:
			return BookmarkStart.b("", num2);
		case TabJustification.Bar:
			return BookmarkStart.b("", num2);
		case TabJustification.List:
			if (A_1)
			{
				return BookmarkStart.b("", num2);
			}
			return BookmarkStart.b("", num2);
		case TabJustification.Clear:
			return BookmarkStart.b("", num2);
		}
		return "";
	}
}
