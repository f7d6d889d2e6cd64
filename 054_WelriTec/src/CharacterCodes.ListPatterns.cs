/*
 * Converts between text and the enum values used for list and footnote numbering, page number
 * styles, tab stops, horizontal alignment and underline styles. The ToText and ToLabel methods
 * switch on an enum value and return null for any value they do not list. The Parse methods
 * compare the input with strings in a fixed order, return on the first equal one and fall back to
 * a default such as None, Left or NoLeader. The only shared state is LookupTables.TabLeaderNames,
 * which ParseTabLeader builds on first use and then reuses.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Base;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields.OMath;
using WelriTec.Fields.DocPropertyControl;

internal partial class CharacterCodes
{
	#region Methods
	/// <summary>
	/// Only the five numbered patterns have a text; None or any other value returns null, so
	/// callers must check for null before writing the result.
	/// </summary>
	internal static string ListPatternToText(ListPatternType pattern)
	{
		switch (pattern)
		{
			case ListPatternType.Arabic:
				return BookmarkStart.b("", 1);
			case ListPatternType.UpRoman:
				return BookmarkStart.b("", 1);
			case ListPatternType.LowRoman:
				return BookmarkStart.b("", 1);
			case ListPatternType.UpLetter:
				return BookmarkStart.b("", 1);
			case ListPatternType.LowLetter:
				return BookmarkStart.b("", 1);
		}
		return null;
	}
	/// <summary>
	/// Covers the same five numbering kinds as ListPatternToText; any other FootnoteNumberFormat,
	/// including None, returns null.
	/// </summary>
	internal static string FootnoteFormatToText(FootnoteNumberFormat format)
	{
		switch (format)
		{
			case FootnoteNumberFormat.Arabic:
				return BookmarkStart.b("", 10);
			case FootnoteNumberFormat.UpperCaseRoman:
				return BookmarkStart.b("", 10);
			case FootnoteNumberFormat.LowerCaseRoman:
				return BookmarkStart.b("", 10);
			case FootnoteNumberFormat.UpperCaseLetter:
				return BookmarkStart.b("", 10);
			case FootnoteNumberFormat.LowerCaseLetter:
				return BookmarkStart.b("", 10);
		}
		return null;
	}
	/// <summary>
	/// A null input returns None without any comparison. The C# == operator on strings is an
	/// ordinal, case-sensitive match, so text differing only in letter case matches nothing and
	/// also gives None. The first equal branch wins, so the order of the checks decides the result.
	/// </summary>
	internal static ListPatternType ParseListPattern(string text)
	{
		if (text == null)
		{
			return ListPatternType.None;
		}
		if (text == BookmarkStart.b("", 5))
		{
			return ListPatternType.UpRoman;
		}
		if (text == BookmarkStart.b("", 5))
		{
			return ListPatternType.LowRoman;
		}
		if (text == BookmarkStart.b("", 5))
		{
			return ListPatternType.UpLetter;
		}
		if (text == BookmarkStart.b("", 5))
		{
			return ListPatternType.LowLetter;
		}
		if (text == BookmarkStart.b("", 5))
		{
			return ListPatternType.Arabic;
		}
		return ListPatternType.None;
	}
	/// <summary>
	/// Has the same shape as ParseListPattern: null and unmatched text both give
	/// PageNumberStyle.None, and the first equal string in order decides the style.
	/// </summary>
	internal static PageNumberStyle ParsePageNumberStyle(string text)
	{
		if (text == null)
		{
			return PageNumberStyle.None;
		}
		if (text == BookmarkStart.b("", 11))
		{
			return PageNumberStyle.RomanUpper;
		}
		if (text == BookmarkStart.b("", 11))
		{
			return PageNumberStyle.RomanLower;
		}
		if (text == BookmarkStart.b("", 11))
		{
			return PageNumberStyle.LetterUpper;
		}
		if (text == BookmarkStart.b("", 11))
		{
			return PageNumberStyle.LetterLower;
		}
		if (text == BookmarkStart.b("", 11))
		{
			return PageNumberStyle.Arabic;
		}
		return PageNumberStyle.None;
	}
	/// <summary>
	/// Null or unmatched text gives FootnoteNumberFormat.None; otherwise the first equal string in
	/// the order below decides the format.
	/// </summary>
	internal static FootnoteNumberFormat ParseFootnoteFormat(string text)
	{
		if (text == null)
		{
			return FootnoteNumberFormat.None;
		}
		if (text == BookmarkStart.b("", 9))
		{
			return FootnoteNumberFormat.UpperCaseRoman;
		}
		if (text == BookmarkStart.b("", 9))
		{
			return FootnoteNumberFormat.LowerCaseRoman;
		}
		if (text == BookmarkStart.b("", 9))
		{
			return FootnoteNumberFormat.UpperCaseLetter;
		}
		if (text == BookmarkStart.b("", 9))
		{
			return FootnoteNumberFormat.LowerCaseLetter;
		}
		if (text == BookmarkStart.b("", 9))
		{
			return FootnoteNumberFormat.Arabic;
		}
		return FootnoteNumberFormat.None;
	}
	/// <summary>
	/// Returns text for Left, Right, Decimal and Centered; any other TabJustification returns null.
	/// </summary>
	internal static string TabJustificationToText(TabJustification justification)
	{
		switch (justification)
		{
			case TabJustification.Left:
				return BookmarkStart.b("", 12);
			case TabJustification.Right:
				return BookmarkStart.b("", 12);
			case TabJustification.Decimal:
				return BookmarkStart.b("", 12);
			case TabJustification.Centered:
				return BookmarkStart.b("", 12);
		}
		return null;
	}
	/// <summary>
	/// There is no null check, but == with a null text is simply false, so null input, like
	/// unmatched text, falls through to Left.
	/// </summary>
	internal static TabJustification ParseTabJustification(string text, string extra)
	{
		if (text == BookmarkStart.b("", 17))
		{
			return TabJustification.Centered;
		}
		if (text == BookmarkStart.b("", 17))
		{
			return TabJustification.Right;
		}
		if (text == BookmarkStart.b("", 17))
		{
			return TabJustification.Decimal;
		}
		return TabJustification.Left;
	}
	/// <summary>
	/// The style argument must not be null, because its Length is read first. A non-empty style
	/// that equals one of three strings decides the leader and the leader argument is not looked
	/// at. Otherwise the result comes from the leader argument.
	/// </summary>
	internal static TabLeader ParseTabLeader(string leader, string style)
	{
		if (style.Length > 0)
		{
			if (style == BookmarkStart.b("", 19))
			{
				return TabLeader.Hyphenated;
			}
			if (style == BookmarkStart.b("", 19))
			{
				return TabLeader.Dotted;
			}
			if (style == BookmarkStart.b("", 19))
			{
				return TabLeader.Single;
			}
		}
		if (leader != null)
		{
			int value;
			// The table is built on the first call that reaches this point with a non-null leader
			// and is stored in LookupTables, so later calls reuse it. Its capacity of 7 matches
			// its seven entries.
			if (LookupTables.TabLeaderNames == null)
			{
				LookupTables.TabLeaderNames = new Dictionary<string, int>(7)
				{
					{
						BookmarkStart.b("", 19),
						0
					},
					{
						BookmarkStart.b("", 19),
						1
					},
					{
						BookmarkStart.b("", 19),
						2
					},
					{
						BookmarkStart.b("", 19),
						3
					},
					{
						BookmarkStart.b("", 19),
						4
					},
					{
						BookmarkStart.b("", 19),
						5
					},
					{
						BookmarkStart.b("", 19),
						6
					}
				};
			}
			// The stored index picks the leader: 0 or 1 give Single, 2 gives Dotted, and 3 to 6
			// give Hyphenated. For example, a leader equal to the key stored with 4 returns
			// Hyphenated. A key not in the table returns NoLeader.
			if (LookupTables.TabLeaderNames.TryGetValue(leader, out value))
			{
				switch (value)
				{
					case 0:
					case 1:
						return TabLeader.Single;
					case 2:
						return TabLeader.Dotted;
					case 3:
					case 4:
					case 5:
					case 6:
						return TabLeader.Hyphenated;
				}
				return TabLeader.NoLeader;
			}
			return TabLeader.NoLeader;
		}
		return TabLeader.NoLeader;
	}
	/// <summary>
	/// Dotted shares its text with MiddleDot, and Single shares its text with Heavy. NoLeader and
	/// any unlisted value return null.
	/// </summary>
	internal static string TabLeaderToText(TabLeader leader)
	{
		switch (leader)
		{
			case TabLeader.Dotted:
			case TabLeader.MiddleDot:
				return BookmarkStart.b("", 15);
			case TabLeader.Hyphenated:
				return BookmarkStart.b("", 15);
			case TabLeader.Single:
			case TabLeader.Heavy:
				return BookmarkStart.b("", 15);
		}
		return null;
	}
	/// <summary>
	/// Unlike TabLeaderToText, this also gives NoLeader a string. It groups the values the same
	/// way, and any other value returns null.
	/// </summary>
	internal static string TabLeaderToLabel(TabLeader leader)
	{
		switch (leader)
		{
			case TabLeader.NoLeader:
				return BookmarkStart.b("", 6);
			case TabLeader.Dotted:
			case TabLeader.MiddleDot:
				return BookmarkStart.b("", 6);
			case TabLeader.Hyphenated:
				return BookmarkStart.b("", 6);
			case TabLeader.Single:
			case TabLeader.Heavy:
				return BookmarkStart.b("", 6);
		}
		return null;
	}
	/// <summary>
	/// Null input and unmatched text give Left. Two different strings both map to Right.
	/// </summary>
	internal static HorizontalAlignment ParseHorizontalAlignment(string text, bool bidi)
	{
		if (text == null)
		{
			return HorizontalAlignment.Left;
		}
		if (text == BookmarkStart.b("", 16))
		{
			return HorizontalAlignment.Right;
		}
		if (text == BookmarkStart.b("", 16))
		{
			return HorizontalAlignment.Right;
		}
		if (text == BookmarkStart.b("", 16))
		{
			return HorizontalAlignment.Center;
		}
		if (text == BookmarkStart.b("", 16))
		{
			return HorizontalAlignment.Justify;
		}
		return HorizontalAlignment.Left;
	}
	/// <summary>
	/// Only Thick and the six heavy variants get a text; every other UnderlineStyle returns null.
	/// </summary>
	internal static string UnderlineStyleToText(UnderlineStyle style)
	{
		switch (style)
		{
			case UnderlineStyle.Thick:
			case UnderlineStyle.DottedHeavy:
			case UnderlineStyle.DashHeavy:
			case UnderlineStyle.DotDashHeavy:
			case UnderlineStyle.DotDotDashHeavy:
			case UnderlineStyle.WavyHeavy:
			case UnderlineStyle.DashLongHeavy:
				return BookmarkStart.b("", 9);
		}
		return null;
	}
	/// <summary>
	/// Each base style is grouped with its Heavy variant, so DashHeavy returns the same text as
	/// Dash. Words, Single, Double and Thick share one label, and WavyDouble shares the Wavy label.
	/// Values not listed return null.
	/// </summary>
	internal static string UnderlineStyleToLabel(UnderlineStyle style)
	{
		switch (style)
		{
			case UnderlineStyle.None:
				return BookmarkStart.b("", 14);
			case UnderlineStyle.Words:
			case UnderlineStyle.Single:
			case UnderlineStyle.Double:
			case UnderlineStyle.Thick:
				return BookmarkStart.b("", 14);
			case UnderlineStyle.Dotted:
			case UnderlineStyle.DottedHeavy:
				return BookmarkStart.b("", 14);
			case UnderlineStyle.Dash:
			case UnderlineStyle.DashHeavy:
				return BookmarkStart.b("", 14);
			case UnderlineStyle.DotDash:
			case UnderlineStyle.DotDashHeavy:
				return BookmarkStart.b("", 14);
			case UnderlineStyle.DotDotDash:
			case UnderlineStyle.DotDotDashHeavy:
				return BookmarkStart.b("", 14);
			case UnderlineStyle.Wavy:
			case UnderlineStyle.WavyHeavy:
			case UnderlineStyle.WavyDouble:
				return BookmarkStart.b("", 14);
			case UnderlineStyle.DashLong:
			case UnderlineStyle.DashLongHeavy:
				return BookmarkStart.b("", 14);
		}
		return null;
	}
	#endregion
}
