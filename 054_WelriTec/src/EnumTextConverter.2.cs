/*
 * Converts text tokens to and from document-setting enums: footnote restart and position, grid
 * pitch, header/footer kind, page alignment, chapter separators, line numbering, page borders,
 * orientation and section breaks. Each Parse method compares its input with strings returned by
 * ClipboardData.b and returns a fixed enum value when nothing matches. Four parsers build a
 * string-to-index dictionary on first use and keep it in a static field on AlignmentLookup, which
 * later calls reuse. Format methods map values back to strings, with an alternate flag choosing
 * between two outputs for some values. Unlisted values give empty text, except in
 * FormatHeaderFooterType, which throws.
 */
using System.Collections.Generic;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using ChapterPageSeparator = WelriTec.Fields.Shape.ChapterPageSeparator;

/// <summary>
/// Holds only static conversion methods; the private constructor keeps it from being instantiated.
/// </summary>
internal class EnumTextConverter
{
	private EnumTextConverter()
	{
	}

	/// <summary>
	/// Candidates are checked in order and the first match wins; two candidates map to
	/// RestartSection and two to RestartPage. Null or unmatched text yields DoNotRestart, since
	/// string == against null simply returns false.
	/// </summary>
	internal static FootnoteRestartRule ParseFootnoteRestartRule(string text)
	{
		if (text == ClipboardData.b("", 10))
		{
			return FootnoteRestartRule.DoNotRestart;
		}
		if (text == ClipboardData.b("", 10))
		{
			return FootnoteRestartRule.RestartSection;
		}
		if (text == ClipboardData.b("", 10))
		{
			return FootnoteRestartRule.RestartSection;
		}
		if (text == ClipboardData.b("", 10))
		{
			return FootnoteRestartRule.RestartPage;
		}
		if (text == ClipboardData.b("", 10))
		{
			return FootnoteRestartRule.RestartPage;
		}
		return FootnoteRestartRule.DoNotRestart;
	}

	/// <summary>
	/// A value of zero returns empty text before the switch runs. For RestartSection and
	/// RestartPage, the alternate flag picks which of two strings is returned. Values outside the
	/// three listed members also give empty text.
	/// </summary>
	internal static string FormatFootnoteRestartRule(FootnoteRestartRule value, bool alternate)
	{
		if (value == 0)
		{
			return "";
		}
		switch (value)
		{
		case FootnoteRestartRule.DoNotRestart:
			return ClipboardData.b("", 1);
		case FootnoteRestartRule.RestartSection:
			if (alternate)
			{
				return ClipboardData.b("", 1);
			}
			return ClipboardData.b("", 1);
		case FootnoteRestartRule.RestartPage:
			if (alternate)
			{
				return ClipboardData.b("", 1);
			}
			return ClipboardData.b("", 1);
		default:
			return "";
		}
	}

	/// <summary>
	/// Five candidates map to three members. NoGrid is never matched by any candidate and is
	/// reached only as the fallback for null or unknown text.
	/// </summary>
	internal static GridPitchType ParseGridPitchType(string text)
	{
		if (text == ClipboardData.b("", 8))
		{
			return GridPitchType.CharsAndLine;
		}
		if (text == ClipboardData.b("", 8))
		{
			return GridPitchType.CharsAndLine;
		}
		if (text == ClipboardData.b("", 8))
		{
			return GridPitchType.LinesOnly;
		}
		if (text == ClipboardData.b("", 8))
		{
			return GridPitchType.SnapToChars;
		}
		if (text == ClipboardData.b("", 8))
		{
			return GridPitchType.SnapToChars;
		}
		return GridPitchType.NoGrid;
	}

	/// <summary>
	/// CharsAndLine and SnapToChars each have two outputs chosen by alternate, while LinesOnly has
	/// one. NoGrid and any other value fall to the default and give empty text.
	/// </summary>
	internal static string FormatGridPitchType(GridPitchType value, bool alternate)
	{
		switch (value)
		{
		case GridPitchType.CharsAndLine:
			if (alternate)
			{
				return ClipboardData.b("", 13);
			}
			return ClipboardData.b("", 13);
		case GridPitchType.LinesOnly:
			return ClipboardData.b("", 13);
		case GridPitchType.SnapToChars:
			if (alternate)
			{
				return ClipboardData.b("", 13);
			}
			return ClipboardData.b("", 13);
		default:
			return "";
		}
	}

	/// <summary>
	/// Only two strings are recognised, and isHeader picks the header or footer member of the
	/// matching pair. For example, text matching neither candidate with isHeader false returns
	/// FooterOdd. Null text also falls through to the odd variants.
	/// </summary>
	internal static HeaderFooterType ParseHeaderFooterType(string text, bool isHeader)
	{
		if (text == ClipboardData.b("", 13))
		{
			if (!isHeader)
			{
				return HeaderFooterType.FooterEven;
			}
			return HeaderFooterType.HeaderEven;
		}
		if (text == ClipboardData.b("", 13))
		{
			if (!isHeader)
			{
				return HeaderFooterType.FooterFirstPage;
			}
			return HeaderFooterType.HeaderFirstPage;
		}
		if (!isHeader)
		{
			return HeaderFooterType.FooterOdd;
		}
		return HeaderFooterType.HeaderOdd;
	}

	/// <summary>
	/// HeaderOdd and FooterOdd have two outputs each, and with alternate false the first listed
	/// string is returned. Unlisted values throw InvalidOperationException instead of returning
	/// empty text.
	/// </summary>
	internal static string FormatHeaderFooterType(HeaderFooterType value, bool alternate)
	{
		switch (value)
		{
		case HeaderFooterType.HeaderEven:
			return ClipboardData.b("", 11);
		case HeaderFooterType.HeaderOdd:
			if (!alternate)
			{
				return ClipboardData.b("", 11);
			}
			return ClipboardData.b("", 11);
		case HeaderFooterType.FooterEven:
			return ClipboardData.b("", 11);
		case HeaderFooterType.FooterOdd:
			if (!alternate)
			{
				return ClipboardData.b("", 11);
			}
			return ClipboardData.b("", 11);
		case HeaderFooterType.HeaderFirstPage:
			return ClipboardData.b("", 11);
		case HeaderFooterType.FooterFirstPage:
			return ClipboardData.b("", 11);
		default:
			throw new System.InvalidOperationException(ClipboardData.b("", 11));
		}
	}

	internal static FootnotePosition ParseFootnotePosition(string text)
	{
		// Builds the lookup table on the first call and stores it on AlignmentLookup so that later
		// calls skip this block. Dictionary.Add throws if two keys are equal, so every entry must
		// resolve to a different string.
		if (AlignmentLookup.FootnotePositionIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(ClipboardData.b("", 5), 0);
			dictionary.Add(ClipboardData.b("", 5), 1);
			dictionary.Add(ClipboardData.b("", 5), 2);
			dictionary.Add(ClipboardData.b("", 5), 3);
			dictionary.Add(ClipboardData.b("", 5), 4);
			dictionary.Add(ClipboardData.b("", 5), 5);
			dictionary.Add(ClipboardData.b("", 5), 6);
			dictionary.Add(ClipboardData.b("", 5), 7);
			AlignmentLookup.FootnotePositionIndex = dictionary;
		}
		int index;
		// TryGetValue throws on a null key, so null is rejected first. Both null and unknown text
		// give PrintAsEndOfSection.
		if (text == null || !AlignmentLookup.FootnotePositionIndex.TryGetValue(text, out index))
		{
			return FootnotePosition.PrintAsEndOfSection;
		}
		// Indices come in pairs, and each pair names one position. For example, text stored at
		// index 5 yields PrintImmediatelyBeneathText, the same as index 4.
		switch (index)
		{
		default:
			return FootnotePosition.PrintAsEndOfSection;
		case 0:
		case 1:
			return FootnotePosition.PrintAsEndOfSection;
		case 2:
		case 3:
			return FootnotePosition.PrintAtBottomOfPage;
		case 4:
		case 5:
			return FootnotePosition.PrintImmediatelyBeneathText;
		case 6:
		case 7:
			return FootnotePosition.PrintAsEndOfDocument;
		}
	}

	/// <summary>
	/// Each of the four positions has two outputs chosen by alternate. Any other value leaves the
	/// switch and returns empty text.
	/// </summary>
	internal static string FormatFootnotePosition(FootnotePosition value, bool alternate)
	{
		switch (value)
		{
		case FootnotePosition.PrintAsEndOfSection:
			if (alternate)
			{
				return ClipboardData.b("", 16);
			}
			return ClipboardData.b("", 16);
		case FootnotePosition.PrintAtBottomOfPage:
			if (alternate)
			{
				return ClipboardData.b("", 16);
			}
			return ClipboardData.b("", 16);
		case FootnotePosition.PrintImmediatelyBeneathText:
			if (alternate)
			{
				return ClipboardData.b("", 16);
			}
			return ClipboardData.b("", 16);
		case FootnotePosition.PrintAsEndOfDocument:
			if (alternate)
			{
				return ClipboardData.b("", 16);
			}
			return ClipboardData.b("", 16);
		}
		return "";
	}

	/// <summary>
	/// There are four candidates, one per alignment. Null or unmatched text gives Top, the same
	/// result as the first candidate.
	/// </summary>
	internal static PageAlignment ParsePageAlignment(string text)
	{
		if (text == ClipboardData.b("", 4))
		{
			return PageAlignment.Top;
		}
		if (text == ClipboardData.b("", 4))
		{
			return PageAlignment.Middle;
		}
		if (text == ClipboardData.b("", 4))
		{
			return PageAlignment.Justified;
		}
		if (text == ClipboardData.b("", 4))
		{
			return PageAlignment.Bottom;
		}
		return PageAlignment.Top;
	}

	/// <summary>
	/// There is no alternate flag here, so each alignment maps to exactly one string.
	/// </summary>
	internal static string FormatPageAlignment(PageAlignment value)
	{
		switch (value)
		{
		case PageAlignment.Top:
			return ClipboardData.b("", 16);
		case PageAlignment.Middle:
			return ClipboardData.b("", 16);
		case PageAlignment.Justified:
			return ClipboardData.b("", 16);
		case PageAlignment.Bottom:
			return ClipboardData.b("", 16);
		default:
			return "";
		}
	}

	internal static ChapterPageSeparator ParseChapterPageSeparator(string text)
	{
		// Uses the same lazy cache pattern as ParseFootnotePosition, with seven entries kept in
		// AlignmentLookup.ChapterPageSeparatorIndex. Equal keys would make Add throw.
		if (AlignmentLookup.ChapterPageSeparatorIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(ClipboardData.b("", 6), 0);
			dictionary.Add(ClipboardData.b("", 6), 1);
			dictionary.Add(ClipboardData.b("", 6), 2);
			dictionary.Add(ClipboardData.b("", 6), 3);
			dictionary.Add(ClipboardData.b("", 6), 4);
			dictionary.Add(ClipboardData.b("", 6), 5);
			dictionary.Add(ClipboardData.b("", 6), 6);
			AlignmentLookup.ChapterPageSeparatorIndex = dictionary;
		}
		int index;
		// Null is rejected before TryGetValue, which throws on a null key. Null and unknown text
		// both fall back to Hyphen.
		if (text == null || !AlignmentLookup.ChapterPageSeparatorIndex.TryGetValue(text, out index))
		{
			return ChapterPageSeparator.Hyphen;
		}
		// Hyphen, Period and Colon each own one index, while EmDash (3, 4) and EnDash (5, 6) own
		// two. This is in line with FormatChapterPageSeparator, which offers alternate output only
		// for those last two.
		switch (index)
		{
		default:
			return ChapterPageSeparator.Hyphen;
		case 0:
			return ChapterPageSeparator.Hyphen;
		case 1:
			return ChapterPageSeparator.Period;
		case 2:
			return ChapterPageSeparator.Colon;
		case 3:
		case 4:
			return ChapterPageSeparator.EmDash;
		case 5:
		case 6:
			return ChapterPageSeparator.EnDash;
		}
	}

	internal static string FormatChapterPageSeparator(ChapterPageSeparator value, bool alternate)
	{
		switch (value)
		{
		case ChapterPageSeparator.Hyphen:
			return ClipboardData.b("", 18);
		case ChapterPageSeparator.Period:
			return ClipboardData.b("", 18);
		case ChapterPageSeparator.Colon:
			return ClipboardData.b("", 18);
		case ChapterPageSeparator.EmDash:
			if (alternate)
			{
				return ClipboardData.b("", 18);
			}
			return ClipboardData.b("", 18);
		case ChapterPageSeparator.EnDash:
			if (alternate)
			{
				return ClipboardData.b("", 18);
			}
			return ClipboardData.b("", 18);
		}
		return "";
	}

	/// <summary>
	/// Candidates are checked in order. Null or unmatched text gives RestartPage rather than
	/// Continuous, which is selected only by the first candidate.
	/// </summary>
	internal static LineNumberingRestartMode ParseLineNumberingRestartMode(string text)
	{
		if (text == ClipboardData.b("", 1))
		{
			return LineNumberingRestartMode.Continuous;
		}
		if (text == ClipboardData.b("", 1))
		{
			return LineNumberingRestartMode.RestartPage;
		}
		if (text == ClipboardData.b("", 1))
		{
			return LineNumberingRestartMode.RestartPage;
		}
		if (text == ClipboardData.b("", 1))
		{
			return LineNumberingRestartMode.RestartSection;
		}
		if (text == ClipboardData.b("", 1))
		{
			return LineNumberingRestartMode.RestartSection;
		}
		return LineNumberingRestartMode.RestartPage;
	}

	/// <summary>
	/// With alternate false, the first listed string is returned for RestartSection and
	/// RestartPage. Continuous has a single output.
	/// </summary>
	internal static string FormatLineNumberingRestartMode(LineNumberingRestartMode value, bool alternate)
	{
		switch (value)
		{
		case LineNumberingRestartMode.RestartSection:
			if (!alternate)
			{
				return ClipboardData.b("", 5);
			}
			return ClipboardData.b("", 5);
		case LineNumberingRestartMode.RestartPage:
			if (!alternate)
			{
				return ClipboardData.b("", 5);
			}
			return ClipboardData.b("", 5);
		case LineNumberingRestartMode.Continuous:
			return ClipboardData.b("", 5);
		default:
			return "";
		}
	}

	/// <summary>
	/// Only two candidates are checked. Unmatched or null text gives PageEdge, the same as the
	/// first candidate.
	/// </summary>
	internal static PageBorderOffsetFrom ParsePageBorderOffsetFrom(string text)
	{
		if (text == ClipboardData.b("", 6))
		{
			return PageBorderOffsetFrom.PageEdge;
		}
		if (text == ClipboardData.b("", 6))
		{
			return PageBorderOffsetFrom.Text;
		}
		return PageBorderOffsetFrom.PageEdge;
	}

	/// <summary>
	/// Each member has a single output, and any other value gives empty text.
	/// </summary>
	internal static string FormatPageBorderOffsetFrom(PageBorderOffsetFrom value)
	{
		switch (value)
		{
		case PageBorderOffsetFrom.Text:
			return ClipboardData.b("", 3);
		case PageBorderOffsetFrom.PageEdge:
			return ClipboardData.b("", 3);
		default:
			return "";
		}
	}

	/// <summary>
	/// Six entries are cached on first use. The lookup runs only for non-null text, because
	/// TryGetValue rejects null keys. Indices 0–1 give AllPages, 2–3 give FirstPage and 4–5 give
	/// AllExceptFirstPage. Null, unknown text and any other index fall back to AllPages.
	/// </summary>
	internal static PageBordersApplyType ParsePageBordersApplyType(string text)
	{
		if (AlignmentLookup.PageBordersApplyTypeIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add(ClipboardData.b("", 1), 0);
			dictionary.Add(ClipboardData.b("", 1), 1);
			dictionary.Add(ClipboardData.b("", 1), 2);
			dictionary.Add(ClipboardData.b("", 1), 3);
			dictionary.Add(ClipboardData.b("", 1), 4);
			dictionary.Add(ClipboardData.b("", 1), 5);
			AlignmentLookup.PageBordersApplyTypeIndex = dictionary;
		}
		if (text != null && AlignmentLookup.PageBordersApplyTypeIndex.TryGetValue(text, out int index))
		{
			switch (index)
			{
			case 0:
			case 1:
				return PageBordersApplyType.AllPages;
			case 2:
			case 3:
				return PageBordersApplyType.FirstPage;
			case 4:
			case 5:
				return PageBordersApplyType.AllExceptFirstPage;
			}
			return PageBordersApplyType.AllPages;
		}
		return PageBordersApplyType.AllPages;
	}

	/// <summary>
	/// The flag is tested in opposite senses: AllPages checks alternate, while the other two cases
	/// check !alternate. When editing, keep track of which string goes with which flag value.
	/// </summary>
	internal static string FormatPageBordersApplyType(PageBordersApplyType value, bool alternate)
	{
		switch (value)
		{
		case PageBordersApplyType.AllPages:
			if (alternate)
			{
				return ClipboardData.b("", 8);
			}
			return ClipboardData.b("", 8);
		case PageBordersApplyType.AllExceptFirstPage:
			if (!alternate)
			{
				return ClipboardData.b("", 8);
			}
			return ClipboardData.b("", 8);
		case PageBordersApplyType.FirstPage:
			if (!alternate)
			{
				return ClipboardData.b("", 8);
			}
			return ClipboardData.b("", 8);
		default:
			return "";
		}
	}

	/// <summary>
	/// Landscape is tested first and is returned only on an exact match. Any other text, including
	/// null, gives Portrait.
	/// </summary>
	internal static PageOrientation ParsePageOrientation(string text)
	{
		if (text == ClipboardData.b("", 18))
		{
			return PageOrientation.Landscape;
		}
		if (text == ClipboardData.b("", 18))
		{
			return PageOrientation.Portrait;
		}
		return PageOrientation.Portrait;
	}

	/// <summary>
	/// There is one string per orientation; other values give empty text.
	/// </summary>
	internal static string FormatPageOrientation(PageOrientation value)
	{
		switch (value)
		{
		case PageOrientation.Portrait:
			return ClipboardData.b("", 8);
		case PageOrientation.Landscape:
			return ClipboardData.b("", 8);
		default:
			return "";
		}
	}

	internal static SectionBreakType ParseSectionBreakType(string text)
	{
		// Nine entries are cached on the first call and reused afterwards. Each key must be
		// distinct, or Add throws.
		if (AlignmentLookup.SectionBreakTypeIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
			dictionary.Add(ClipboardData.b("", 2), 0);
			dictionary.Add(ClipboardData.b("", 2), 1);
			dictionary.Add(ClipboardData.b("", 2), 2);
			dictionary.Add(ClipboardData.b("", 2), 3);
			dictionary.Add(ClipboardData.b("", 2), 4);
			dictionary.Add(ClipboardData.b("", 2), 5);
			dictionary.Add(ClipboardData.b("", 2), 6);
			dictionary.Add(ClipboardData.b("", 2), 7);
			dictionary.Add(ClipboardData.b("", 2), 8);
			AlignmentLookup.SectionBreakTypeIndex = dictionary;
		}
		int index;
		// Null is rejected before TryGetValue, which throws on a null key. Null and unknown text
		// both give NewPage.
		if (text == null || !AlignmentLookup.SectionBreakTypeIndex.TryGetValue(text, out index))
		{
			return SectionBreakType.NewPage;
		}
		// Index 0 alone maps to NoBreak, and the remaining indices pair up. For example, index 8
		// gives Oddpage just as index 7 does, and index 3 gives NewColumn like index 4.
		switch (index)
		{
		default:
			return SectionBreakType.NewPage;
		case 0:
			return SectionBreakType.NoBreak;
		case 1:
		case 2:
			return SectionBreakType.EvenPage;
		case 3:
		case 4:
			return SectionBreakType.NewColumn;
		case 5:
		case 6:
			return SectionBreakType.NewPage;
		case 7:
		case 8:
			return SectionBreakType.Oddpage;
		}
	}

	/// <summary>
	/// NoBreak has one output. The other four members each have two, and with alternate false the
	/// first listed string in each case is returned.
	/// </summary>
	internal static string FormatSectionBreakType(SectionBreakType value, bool alternate)
	{
		switch (value)
		{
		case SectionBreakType.NoBreak:
			return ClipboardData.b("", 18);
		case SectionBreakType.NewColumn:
			if (!alternate)
			{
				return ClipboardData.b("", 18);
			}
			return ClipboardData.b("", 18);
		case SectionBreakType.NewPage:
			if (!alternate)
			{
				return ClipboardData.b("", 18);
			}
			return ClipboardData.b("", 18);
		case SectionBreakType.EvenPage:
			if (!alternate)
			{
				return ClipboardData.b("", 18);
			}
			return ClipboardData.b("", 18);
		case SectionBreakType.Oddpage:
			if (!alternate)
			{
				return ClipboardData.b("", 18);
			}
			return ClipboardData.b("", 18);
		default:
			return "";
		}
	}
}
