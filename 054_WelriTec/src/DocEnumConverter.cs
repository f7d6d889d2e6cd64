/*
 * Converts between string attribute values and the section, footnote, header/footer, grid,
 * page-border and line-numbering enums: each Parse method maps a string to an enum member and each
 * Format method maps a member back. Parse methods use exact, case-sensitive string equality and
 * fall back to a fixed member for any unmatched or null input, so they never throw. Format methods
 * return an empty string for members they do not write. In most Format methods a false primaryForm
 * also blanks several members that would otherwise be written. All methods are static and share no
 * state.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal class DocEnumConverter
{
	/// <summary>
	/// The private constructor stops instances from being created, since every member is static.
	/// </summary>
	private DocEnumConverter()
	{
	}

	internal static FootnoteRestartRule ParseFootnoteRestartRule(string value)
	{
		if (value == "RestartPage")
		{
			return FootnoteRestartRule.RestartPage;
		}
		if (value == "DoNotRestart")
		{
			return FootnoteRestartRule.DoNotRestart;
		}
		if (value == "RestartSection")
		{
			return FootnoteRestartRule.RestartSection;
		}
		return FootnoteRestartRule.DoNotRestart;
	}

	internal static string FormatFootnoteRestartRule(FootnoteRestartRule value, bool primaryForm)
	{
		if (value == 0)
		{
			return "";
		}
		switch (value)
		{
			case FootnoteRestartRule.RestartPage:
				if (primaryForm)
				{
					return "RestartPage";
				}
				return "";
			case FootnoteRestartRule.DoNotRestart:
				return "DoNotRestart";
			case FootnoteRestartRule.RestartSection:
				if (primaryForm)
				{
					return "RestartSection";
				}
				return "";
		}
		return "";
	}

	internal static GridPitchType ParseGridPitchType(string value)
	{
		if (value == "lines")
		{
			return GridPitchType.LinesOnly;
		}
		if (value == "snapToChars")
		{
			return GridPitchType.SnapToChars;
		}
		if (value == "linesAndChars")
		{
			return GridPitchType.CharsAndLine;
		}
		return GridPitchType.NoGrid;
	}

	internal static string FormatGridPitchType(GridPitchType value, bool primaryForm)
	{
		switch (value)
		{
			case GridPitchType.SnapToChars:
				if (primaryForm)
				{
					return "snapToChars";
				}
				return "";
			case GridPitchType.CharsAndLine:
				if (primaryForm)
				{
					return "linesAndChars";
				}
				return "";
			case GridPitchType.LinesOnly:
				return "lines";
		}
		return "";
	}

	internal static HeaderFooterType ParseHeaderFooterType(string value, bool isHeader)
	{
		if (value == "even")
		{
			if (isHeader)
			{
				return HeaderFooterType.HeaderEven;
			}
			return HeaderFooterType.FooterEven;
		}
		if (value == "first")
		{
			if (isHeader)
			{
				return HeaderFooterType.HeaderFirstPage;
			}
			return HeaderFooterType.FooterFirstPage;
		}
		if (isHeader)
		{
			return HeaderFooterType.HeaderOdd;
		}
		return HeaderFooterType.FooterOdd;
	}

	internal static string FormatHeaderFooterType(HeaderFooterType value, bool primaryForm)
	{
		switch (value)
		{
			case HeaderFooterType.HeaderEven:
			case HeaderFooterType.FooterEven:
				return "even";
			case HeaderFooterType.HeaderOdd:
			case HeaderFooterType.FooterOdd:
				if (primaryForm)
				{
					return "odd";
				}
				return "";
			case HeaderFooterType.HeaderFirstPage:
			case HeaderFooterType.FooterFirstPage:
				return "first";
		}
		throw new InvalidOperationException("HeaderFooterType not support this attr!");
	}

	internal static FootnotePosition ParseFootnotePosition(string value)
	{
		switch (value)
		{
			case "sectEnd":
				return FootnotePosition.PrintAsEndOfSection;
			case "pageBottom":
				return FootnotePosition.PrintAtBottomOfPage;
			case "beneathText":
				return FootnotePosition.PrintImmediatelyBeneathText;
		}
		return FootnotePosition.PrintAsEndOfSection;
	}

	internal static string FormatFootnotePosition(FootnotePosition value, bool primaryForm)
	{
		switch (value)
		{
			case FootnotePosition.PrintAsEndOfSection:
				if (primaryForm)
				{
					return "sectEnd";
				}
				return "";
			case FootnotePosition.PrintAtBottomOfPage:
				if (primaryForm)
				{
					return "pageBottom";
				}
				return "";
			case FootnotePosition.PrintImmediatelyBeneathText:
				if (primaryForm)
				{
					return "beneathText";
				}
				return "";
			case FootnotePosition.PrintAsEndOfDocument:
				break;
		}
		return "";
	}

	internal static PageAlignment ParsePageAlignment(string value)
	{
		if (value == "center")
		{
			return PageAlignment.Middle;
		}
		if (value == "bottom")
		{
			return PageAlignment.Bottom;
		}
		if (value == "both")
		{
			return PageAlignment.Justified;
		}
		return PageAlignment.Top;
	}

	internal static string FormatPageAlignment(PageAlignment value)
	{
		switch (value)
		{
			case PageAlignment.Middle:
				return "center";
			case PageAlignment.Justified:
				return "both";
			case PageAlignment.Bottom:
				return "bottom";
			case PageAlignment.Top:
			default:
				return "";
		}
	}

	internal static SectionFlag ParseTabAlignment(string value)
	{
		switch (value)
		{
			case "right":
				return SectionFlag.Right;
			case "center":
				return SectionFlag.Center;
			case "left":
				return SectionFlag.Left;
			case "both":
				return SectionFlag.Justify;
		}
		return SectionFlag.Default;
	}

	internal static string FormatTabAlignment(SectionFlag value, bool primaryForm)
	{
		switch (value)
		{
			case SectionFlag.Default:
				return "";
			case SectionFlag.Right:
				return "right";
			case SectionFlag.Center:
				return "center";
			case SectionFlag.Left:
				if (primaryForm)
				{
					return "left";
				}
				return "";
			case SectionFlag.Justify:
				if (primaryForm)
				{
					return "both";
				}
				return "";
		}
		return "";
	}

	internal static LineNumberingRestartMode ParseLineNumberingRestartMode(string value)
	{
		if (value == "continuous")
		{
			return LineNumberingRestartMode.Continuous;
		}
		if (value == "newSection")
		{
			return LineNumberingRestartMode.RestartSection;
		}
		if (value == "newPage")
		{
			return LineNumberingRestartMode.RestartPage;
		}
		return LineNumberingRestartMode.RestartPage;
	}

	internal static string FormatLineNumberingRestartMode(LineNumberingRestartMode value, bool primaryForm)
	{
		switch (value)
		{
			case LineNumberingRestartMode.RestartPage:
				if (primaryForm)
				{
					return "newPage";
				}
				break;
			case LineNumberingRestartMode.Continuous:
				return "continuous";
			case LineNumberingRestartMode.RestartSection:
				if (primaryForm)
				{
					return "newSection";
				}
				break;
		}
		return "";
	}

	internal static WelriTec.PageBorderOffsetFrom ParsePageBorderOffsetFrom(string value)
	{
		if (value == "text")
		{
			return WelriTec.PageBorderOffsetFrom.Text;
		}
		return WelriTec.PageBorderOffsetFrom.PageEdge;
	}

	internal static string FormatPageBorderOffsetFrom(WelriTec.PageBorderOffsetFrom value)
	{
		switch (value)
		{
			case WelriTec.PageBorderOffsetFrom.Text:
				return "text";
			case WelriTec.PageBorderOffsetFrom.PageEdge:
				return "";
			default:
				return "";
		}
	}

	internal static WelriTec.PageBordersApplyType ParsePageBordersApplyType(string value)
	{
		switch (value)
		{
			case "all":
				return WelriTec.PageBordersApplyType.AllPages;
			case "firstPage":
				return WelriTec.PageBordersApplyType.FirstPage;
			case "notFirstPage":
				return WelriTec.PageBordersApplyType.AllExceptFirstPage;
		}
		return WelriTec.PageBordersApplyType.AllPages;
	}

	internal static string FormatPageBordersApplyType(WelriTec.PageBordersApplyType value, bool primaryForm)
	{
		switch (value)
		{
			case WelriTec.PageBordersApplyType.AllExceptFirstPage:
				if (primaryForm)
				{
					return "notFirstPage";
				}
				return "";
			case WelriTec.PageBordersApplyType.FirstPage:
				if (primaryForm)
				{
					return "firstPage";
				}
				return "";
			case WelriTec.PageBordersApplyType.AllPages:
				if (primaryForm)
				{
					return "all";
				}
				return "";
		}
		return "";
	}

	internal static WelriTec.Documents.PageOrientation ParsePageOrientation(string value)
	{
		if (value == "landscape")
		{
			return WelriTec.Documents.PageOrientation.Landscape;
		}
		return WelriTec.Documents.PageOrientation.Portrait;
	}

	internal static string FormatPageOrientation(WelriTec.Documents.PageOrientation value)
	{
		switch (value)
		{
			case WelriTec.Documents.PageOrientation.Landscape:
				return "landscape";
			case WelriTec.Documents.PageOrientation.Portrait:
				return "";
			default:
				return "";
		}
	}

	internal static WelriTec.Documents.SectionBreakType ParseSectionBreakType(string value)
	{
		switch (value)
		{
			case "continuous":
				return SectionBreakType.NoBreak;
			case "evenPage":
				return SectionBreakType.EvenPage;
			case "nextPage":
				return SectionBreakType.NewPage;
			case "oddPage":
				return SectionBreakType.Oddpage;
		}
		return SectionBreakType.NewPage;
	}

	internal static string FormatSectionBreakType(WelriTec.Documents.SectionBreakType value, bool primaryForm)
	{
		switch (value)
		{
			case SectionBreakType.NoBreak:
				return "continuous";
			case SectionBreakType.NewColumn:
				break;
			case SectionBreakType.NewPage:
				if (primaryForm)
				{
					return "nextPage";
				}
				break;
			case SectionBreakType.EvenPage:
				if (primaryForm)
				{
					return "evenPage";
				}
				break;
			case SectionBreakType.Oddpage:
				if (primaryForm)
				{
					return "oddPage";
				}
				break;
		}
		return "";
	}
}
