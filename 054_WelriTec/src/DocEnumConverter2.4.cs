/*
 * Converts document enumeration values to and from strings, in Parse methods that map a string to
 * an enum member and Format methods that map a member back to a string. Each candidate string
 * comes from a call to BookmarkStart.b made at the point of comparison or return. Parse methods
 * test the input against the candidates in order, and the first match wins. They fall back to a
 * default member on null or on any unmatched value, while all Format methods except
 * FormatTableAlignment return null for members they do not list. The only shared state is the
 * dictionary that ParseTabLeader builds on first use and keeps in LookupTables.aiam.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal partial class DocEnumConverter2
{
	/// <summary>
	/// Null and any string matching neither comparison both give Left, so a caller cannot tell an
	/// absent value from an unknown one.
	/// </summary>
	internal static TableAlignment ParseTableAlignment(string value)
	{
		if (value == null)
		{
			return TableAlignment.Left;
		}
		if (value == BookmarkStart.b("", 11))
		{
			return TableAlignment.Right;
		}
		if (value == BookmarkStart.b("", 11))
		{
			return TableAlignment.Center;
		}
		return TableAlignment.Left;
	}

	/// <summary>
	/// There is no null branch here: Left and every member not named fall to the default string,
	/// unlike the other Format methods in this class.
	/// </summary>
	internal static string FormatTableAlignment(TableAlignment alignment)
	{
		switch (alignment)
		{
		case TableAlignment.Center:
			return BookmarkStart.b("", 16);
		case TableAlignment.Right:
			return BookmarkStart.b("", 16);
		default:
			return BookmarkStart.b("", 16);
		}
	}

	/// <summary>
	/// Any BorderKind outside the six listed members yields null, so a null result marks a kind
	/// with no string form in this method.
	/// </summary>
	internal static string FormatValueKind(BorderKind kind)
	{
		switch (kind)
		{
		case BorderKind.None:
			return BookmarkStart.b("", 5);
		case BorderKind.Single:
			return BookmarkStart.b("", 5);
		case BorderKind.Double:
			return BookmarkStart.b("", 5);
		case BorderKind.Dotted:
			return BookmarkStart.b("", 5);
		case BorderKind.Dashed:
			return BookmarkStart.b("", 5);
		case BorderKind.Thick:
			return BookmarkStart.b("", 5);
		default:
			return null;
		}
	}

	/// <summary>
	/// Only Left, Center and Right have a string; every other value gives null.
	/// </summary>
	internal static string FormatListNumberAlignment(ListNumberAlignment alignment)
	{
		switch (alignment)
		{
		case ListNumberAlignment.Left:
			return BookmarkStart.b("", 4);
		case ListNumberAlignment.Center:
			return BookmarkStart.b("", 4);
		case ListNumberAlignment.Right:
			return BookmarkStart.b("", 4);
		default:
			return null;
		}
	}

	/// <summary>
	/// Null and unmatched input both give Left, and two of the three tests return Right.
	/// </summary>
	internal static ListNumberAlignment ParseListNumberAlignment(string value)
	{
		if (value == null)
		{
			return ListNumberAlignment.Left;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return ListNumberAlignment.Center;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return ListNumberAlignment.Right;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return ListNumberAlignment.Right;
		}
		return ListNumberAlignment.Left;
	}

	/// <summary>
	/// None and any member not listed give null, so None, the default of ParsePageNumberStyle, has
	/// no string form here.
	/// </summary>
	internal static string FormatPageNumberStyle(PageNumberStyle style)
	{
		switch (style)
		{
		case PageNumberStyle.Arabic:
			return BookmarkStart.b("", 4);
		case PageNumberStyle.RomanUpper:
			return BookmarkStart.b("", 4);
		case PageNumberStyle.RomanLower:
			return BookmarkStart.b("", 4);
		case PageNumberStyle.LetterUpper:
			return BookmarkStart.b("", 4);
		case PageNumberStyle.LetterLower:
			return BookmarkStart.b("", 4);
		default:
			return null;
		}
	}

	/// <summary>
	/// None and unlisted members fall to the null branch, so the default of ParseListPatternType is
	/// never written as a string.
	/// </summary>
	internal static string FormatListPatternType(ListPatternType pattern)
	{
		switch (pattern)
		{
		case ListPatternType.Arabic:
			return BookmarkStart.b("", 7);
		case ListPatternType.UpRoman:
			return BookmarkStart.b("", 7);
		case ListPatternType.LowRoman:
			return BookmarkStart.b("", 7);
		case ListPatternType.UpLetter:
			return BookmarkStart.b("", 7);
		case ListPatternType.LowLetter:
			return BookmarkStart.b("", 7);
		default:
			return null;
		}
	}

	/// <summary>
	/// FootnoteNumberFormat.None is not listed and falls to the null branch.
	/// </summary>
	internal static string FormatFootnoteNumberFormat(FootnoteNumberFormat format)
	{
		switch (format)
		{
		case FootnoteNumberFormat.Arabic:
			return BookmarkStart.b("", 3);
		case FootnoteNumberFormat.UpperCaseRoman:
			return BookmarkStart.b("", 3);
		case FootnoteNumberFormat.LowerCaseRoman:
			return BookmarkStart.b("", 3);
		case FootnoteNumberFormat.UpperCaseLetter:
			return BookmarkStart.b("", 3);
		case FootnoteNumberFormat.LowerCaseLetter:
			return BookmarkStart.b("", 3);
		default:
			return null;
		}
	}

	/// <summary>
	/// The four Roman and letter forms are tested before Arabic. Null or no match returns None, the
	/// value FormatListPatternType gives no string for.
	/// </summary>
	internal static ListPatternType ParseListPatternType(string value)
	{
		if (value == null)
		{
			return ListPatternType.None;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return ListPatternType.UpRoman;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return ListPatternType.LowRoman;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return ListPatternType.UpLetter;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return ListPatternType.LowLetter;
		}
		if (value == BookmarkStart.b("", 19))
		{
			return ListPatternType.Arabic;
		}
		return ListPatternType.None;
	}

	/// <summary>
	/// Tests run in the same order as ParseListPatternType: Roman, then letter, then Arabic, with
	/// None returned on null or no match.
	/// </summary>
	internal static PageNumberStyle ParsePageNumberStyle(string value)
	{
		if (value == null)
		{
			return PageNumberStyle.None;
		}
		if (value == BookmarkStart.b("", 0))
		{
			return PageNumberStyle.RomanUpper;
		}
		if (value == BookmarkStart.b("", 0))
		{
			return PageNumberStyle.RomanLower;
		}
		if (value == BookmarkStart.b("", 0))
		{
			return PageNumberStyle.LetterUpper;
		}
		if (value == BookmarkStart.b("", 0))
		{
			return PageNumberStyle.LetterLower;
		}
		if (value == BookmarkStart.b("", 0))
		{
			return PageNumberStyle.Arabic;
		}
		return PageNumberStyle.None;
	}

	/// <summary>
	/// Follows the same order and defaults as ParsePageNumberStyle, with None for null or unmatched
	/// input.
	/// </summary>
	internal static FootnoteNumberFormat ParseFootnoteNumberFormat(string value)
	{
		if (value == null)
		{
			return FootnoteNumberFormat.None;
		}
		if (value == BookmarkStart.b("", 12))
		{
			return FootnoteNumberFormat.UpperCaseRoman;
		}
		if (value == BookmarkStart.b("", 12))
		{
			return FootnoteNumberFormat.LowerCaseRoman;
		}
		if (value == BookmarkStart.b("", 12))
		{
			return FootnoteNumberFormat.UpperCaseLetter;
		}
		if (value == BookmarkStart.b("", 12))
		{
			return FootnoteNumberFormat.LowerCaseLetter;
		}
		if (value == BookmarkStart.b("", 12))
		{
			return FootnoteNumberFormat.Arabic;
		}
		return FootnoteNumberFormat.None;
	}

	/// <summary>
	/// Left, Centered, Right and Decimal have strings; other members give null.
	/// </summary>
	internal static string FormatTabJustification(TabJustification justification)
	{
		switch (justification)
		{
		case TabJustification.Left:
			return BookmarkStart.b("", 1);
		case TabJustification.Centered:
			return BookmarkStart.b("", 1);
		case TabJustification.Right:
			return BookmarkStart.b("", 1);
		case TabJustification.Decimal:
			return BookmarkStart.b("", 1);
		default:
			return null;
		}
	}

	/// <summary>
	/// Left has no comparison of its own and is reached only through the null check or the final
	/// fallback.
	/// </summary>
	internal static TabJustification ParseTabJustification(string value, string alternateValue)
	{
		if (value == null)
		{
			return TabJustification.Left;
		}
		if (value == BookmarkStart.b("", 1))
		{
			return TabJustification.Centered;
		}
		if (value == BookmarkStart.b("", 1))
		{
			return TabJustification.Right;
		}
		if (value == BookmarkStart.b("", 1))
		{
			return TabJustification.Decimal;
		}
		return TabJustification.Left;
	}

	/// <summary>
	/// The leader code is tested first, and a match on one of its three strings decides the result
	/// without looking at leaderName. Otherwise leaderName is looked up by exact string in a
	/// seven-entry dictionary, and the stored index picks the leader.
	/// </summary>
	internal static TabLeader ParseTabLeader(string leaderName, string leaderCode)
	{
		if (leaderCode.Length > 0 && leaderCode != null)
		{
			if (leaderCode == BookmarkStart.b("", 15))
			{
				return TabLeader.Hyphenated;
			}
			if (leaderCode == BookmarkStart.b("", 15))
			{
				return TabLeader.Dotted;
			}
			if (leaderCode == BookmarkStart.b("", 15))
			{
				return TabLeader.Single;
			}
		}
		if (leaderName == null)
		{
			return TabLeader.NoLeader;
		}
		// The dictionary is built once and reused by later calls through LookupTables.aiam.
		// Dictionary.Add throws ArgumentException on a repeated key, so the seven strings must be
		// distinct.
		if (LookupTables.aiam == null)
		{
			Dictionary<string, int> map = new Dictionary<string, int>(7);
			map.Add(BookmarkStart.b("", 15), 0);
			map.Add(BookmarkStart.b("", 15), 1);
			map.Add(BookmarkStart.b("", 15), 2);
			map.Add(BookmarkStart.b("", 15), 3);
			map.Add(BookmarkStart.b("", 15), 4);
			map.Add(BookmarkStart.b("", 15), 5);
			map.Add(BookmarkStart.b("", 15), 6);
			LookupTables.aiam = map;
		}
		int index;
		// A name missing from the dictionary gives NoLeader, the same result as a null name.
		if (!LookupTables.aiam.TryGetValue(leaderName, out index))
		{
			return TabLeader.NoLeader;
		}
		// Seven indexes collapse into three leaders: 0 and 1 give Single, 2 gives Dotted, and 3 to
		// 6 give Hyphenated. For example, a name stored with index 4 returns Hyphenated.
		switch (index)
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
		default:
			return TabLeader.NoLeader;
		}
	}

	/// <summary>
	/// MiddleDot shares the Dotted string and Heavy shares the Single string, and ParseTabLeader
	/// never returns MiddleDot or Heavy. NoLeader gives null.
	/// </summary>
	internal static string FormatTabLeader(TabLeader leader)
	{
		switch (leader)
		{
		case TabLeader.Dotted:
		case TabLeader.MiddleDot:
			return BookmarkStart.b("", 17);
		case TabLeader.Hyphenated:
			return BookmarkStart.b("", 17);
		case TabLeader.Single:
		case TabLeader.Heavy:
			return BookmarkStart.b("", 17);
		default:
			return null;
		}
	}

	/// <summary>
	/// Same grouping as FormatTabLeader, but NoLeader also gets its own string instead of falling
	/// to null.
	/// </summary>
	internal static string FormatTabLeaderWithNoLeader(TabLeader leader)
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
		default:
			return null;
		}
	}

	/// <summary>
	/// Two of the tests return Right, and one each returns Center and Justify. Null or unmatched
	/// input returns Left.
	/// </summary>
	internal static HorizontalAlignment ParseHorizontalAlignment(string value, bool isBidi)
	{
		if (value == null)
		{
			return HorizontalAlignment.Left;
		}
		if (value == BookmarkStart.b("", 16))
		{
			return HorizontalAlignment.Right;
		}
		if (value == BookmarkStart.b("", 16))
		{
			return HorizontalAlignment.Right;
		}
		if (value == BookmarkStart.b("", 16))
		{
			return HorizontalAlignment.Center;
		}
		if (value == BookmarkStart.b("", 16))
		{
			return HorizontalAlignment.Justify;
		}
		return HorizontalAlignment.Left;
	}
}
