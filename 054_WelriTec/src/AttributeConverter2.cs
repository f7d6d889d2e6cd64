/*
 * Converts between attribute strings and WelriTec enum values for section and page settings:
 * footnote restart and position, grid pitch, header and footer kind, page alignment, spacing, line
 * numbering, page borders, orientation and section breaks. Each type has one Parse method and one
 * Format method. The Parse methods return a fixed default for null or unmatched text instead of
 * throwing. FormatHeaderFooterType is the only formatter that throws; the others return an empty
 * string for values they don't handle. Four Parse methods build a string-to-index Dictionary on
 * first use, cache it in a LookupTables field, and then map indices to enum values in a switch.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;

/// <summary>
/// Every member is static and internal. The only state is the dictionaries cached in LookupTables.
/// </summary>
internal static class AttributeConverter2
{
    /// <summary>
    /// Tests value against the strings from BookmarkStart.b in order and returns on the first
    /// ordinal, case-sensitive match. Two inputs lead to RestartSection and two to RestartPage.
    /// Anything unmatched, including null, gives DoNotRestart.
    /// </summary>
    internal static FootnoteRestartRule ParseFootnoteRestartRule(string value)
    {
        // Null is handled up front, so it maps to DoNotRestart without any string comparison.
        if (value == null)
        {
            return FootnoteRestartRule.DoNotRestart;
        }
        if (value == BookmarkStart.b("", 16))
        {
            return FootnoteRestartRule.DoNotRestart;
        }
        if (value == BookmarkStart.b("", 16))
        {
            return FootnoteRestartRule.RestartSection;
        }
        if (value == BookmarkStart.b("", 16))
        {
            return FootnoteRestartRule.RestartSection;
        }
        if (value == BookmarkStart.b("", 16))
        {
            return FootnoteRestartRule.RestartPage;
        }
        if (value == BookmarkStart.b("", 16))
        {
            return FootnoteRestartRule.RestartPage;
        }
        return FootnoteRestartRule.DoNotRestart;
    }

    /// <summary>
    /// Returns the attribute text for rule. alternateForm chooses which of two b calls supplies the
    /// text for RestartSection and RestartPage, and is ignored for DoNotRestart.
    /// </summary>
    internal static string FormatFootnoteRestartRule(FootnoteRestartRule rule, bool alternateForm)
    {
        // A rule whose numeric value is 0 yields an empty string before the switch is reached.
        if (rule == 0)
        {
            return "";
        }
        switch (rule)
        {
            case FootnoteRestartRule.DoNotRestart:
                return BookmarkStart.b("", 7);
            case FootnoteRestartRule.RestartSection:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 7);
                }
                return BookmarkStart.b("", 7);
            case FootnoteRestartRule.RestartPage:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 7);
                }
                return BookmarkStart.b("", 7);
            // Values outside the three named members produce an empty string instead of an
            // exception.
            default:
                return "";
        }
    }

    /// <summary>
    /// The first matching string wins. CharsAndLine and SnapToChars each accept two inputs and
    /// LinesOnly accepts one. Null or unmatched text falls back to NoGrid.
    /// </summary>
    internal static GridPitchType ParseGridPitchType(string value)
    {
        if (value == null)
        {
            return GridPitchType.NoGrid;
        }
        if (value == BookmarkStart.b("", 8))
        {
            return GridPitchType.CharsAndLine;
        }
        if (value == BookmarkStart.b("", 8))
        {
            return GridPitchType.CharsAndLine;
        }
        if (value == BookmarkStart.b("", 8))
        {
            return GridPitchType.LinesOnly;
        }
        if (value == BookmarkStart.b("", 8))
        {
            return GridPitchType.SnapToChars;
        }
        if (value == BookmarkStart.b("", 8))
        {
            return GridPitchType.SnapToChars;
        }
        return GridPitchType.NoGrid;
    }

    /// <summary>
    /// NoGrid has no case, so it is written as an empty string, the same as any unknown value.
    /// alternateForm only matters for CharsAndLine and SnapToChars.
    /// </summary>
    internal static string FormatGridPitchType(GridPitchType gridPitchType, bool alternateForm)
    {
        switch (gridPitchType)
        {
            case GridPitchType.CharsAndLine:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 16);
                }
                return BookmarkStart.b("", 16);
            case GridPitchType.LinesOnly:
                return BookmarkStart.b("", 16);
            case GridPitchType.SnapToChars:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 16);
                }
                return BookmarkStart.b("", 16);
            default:
                return "";
        }
    }

    /// <summary>
    /// isHeader selects the header or footer member of each pair, so the same text can stand for
    /// HeaderEven or FooterEven. Only two strings are recognized; null or any other text gives the
    /// odd-page variant. For example, unmatched text with isHeader false returns FooterOdd.
    /// </summary>
    internal static HeaderFooterType ParseHeaderFooterType(string value, bool isHeader)
    {
        if (value != null)
        {
            if (value == BookmarkStart.b("", 9))
            {
                return isHeader ? HeaderFooterType.HeaderEven : HeaderFooterType.FooterEven;
            }
            if (value == BookmarkStart.b("", 9))
            {
                return isHeader ? HeaderFooterType.HeaderFirstPage : HeaderFooterType.FooterFirstPage;
            }
        }
        // Also reached for null, since the null check only guards the two comparisons.
        return isHeader ? HeaderFooterType.HeaderOdd : HeaderFooterType.FooterOdd;
    }

    /// <summary>
    /// The header and footer members of a pair share one output string. The header/footer
    /// distinction is therefore not carried in the text and must be kept by the caller.
    /// </summary>
    internal static string FormatHeaderFooterType(HeaderFooterType headerFooterType, bool alternateForm)
    {
        switch (headerFooterType)
        {
            case HeaderFooterType.HeaderEven:
            case HeaderFooterType.FooterEven:
                return BookmarkStart.b("", 2);
            case HeaderFooterType.HeaderOdd:
            case HeaderFooterType.FooterOdd:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 2);
                }
                return BookmarkStart.b("", 2);
            case HeaderFooterType.HeaderFirstPage:
            case HeaderFooterType.FooterFirstPage:
                return BookmarkStart.b("", 2);
            // Unlike the other formatters, an unlisted value throws InvalidOperationException
            // rather than returning an empty string.
            default:
                throw new InvalidOperationException(BookmarkStart.b("", 2));
        }
    }

    /// <summary>
    /// Maps value through a cached string-to-index table whose eight entries pair up onto four
    /// positions. Indices 0–1 give PrintAsEndOfSection, 2–3 PrintAtBottomOfPage, 4–5
    /// PrintImmediatelyBeneathText and 6–7 PrintAsEndOfDocument. For example, text stored at index
    /// 5 yields PrintImmediatelyBeneathText.
    /// </summary>
    internal static FootnotePosition ParseFootnotePosition(string value)
    {
        // Needed before TryGetValue, which throws ArgumentNullException for a null key.
        if (value == null)
        {
            return FootnotePosition.PrintAsEndOfSection;
        }
        // The table is built only while LookupTables.ahom is null and is then reused. The keys
        // must be distinct, because Dictionary.Add throws ArgumentException on a duplicate.
        if (LookupTables.ahom == null)
        {
            // Capacity 8 matches the number of entries added below.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
            dictionary.Add(BookmarkStart.b("", 19), 0);
            dictionary.Add(BookmarkStart.b("", 19), 1);
            dictionary.Add(BookmarkStart.b("", 19), 2);
            dictionary.Add(BookmarkStart.b("", 19), 3);
            dictionary.Add(BookmarkStart.b("", 19), 4);
            dictionary.Add(BookmarkStart.b("", 19), 5);
            dictionary.Add(BookmarkStart.b("", 19), 6);
            dictionary.Add(BookmarkStart.b("", 19), 7);
            LookupTables.ahom = dictionary;
        }
        int index;
        // Text not in the table falls back to the same default as null.
        if (!LookupTables.ahom.TryGetValue(value, out index))
        {
            return FootnotePosition.PrintAsEndOfSection;
        }
        switch (index)
        {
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
            // Returns the default for any index outside 0–7.
            default:
                return FootnotePosition.PrintAsEndOfSection;
        }
    }

    /// <summary>
    /// Each of the four positions has two outputs chosen by alternateForm. Other values give an
    /// empty string.
    /// </summary>
    internal static string FormatFootnotePosition(FootnotePosition footnotePosition, bool alternateForm)
    {
        switch (footnotePosition)
        {
            case FootnotePosition.PrintAsEndOfSection:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 11);
                }
                return BookmarkStart.b("", 11);
            case FootnotePosition.PrintAtBottomOfPage:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 11);
                }
                return BookmarkStart.b("", 11);
            case FootnotePosition.PrintImmediatelyBeneathText:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 11);
                }
                return BookmarkStart.b("", 11);
            case FootnotePosition.PrintAsEndOfDocument:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 11);
                }
                return BookmarkStart.b("", 11);
            default:
                return "";
        }
    }

    /// <summary>
    /// One string per alignment, checked in order. Null and unmatched text both give Top.
    /// </summary>
    internal static PageAlignment ParsePageAlignment(string value)
    {
        if (value == null)
        {
            return PageAlignment.Top;
        }
        if (value == BookmarkStart.b("", 7))
        {
            return PageAlignment.Top;
        }
        if (value == BookmarkStart.b("", 7))
        {
            return PageAlignment.Middle;
        }
        if (value == BookmarkStart.b("", 7))
        {
            return PageAlignment.Justified;
        }
        if (value == BookmarkStart.b("", 7))
        {
            return PageAlignment.Bottom;
        }
        return PageAlignment.Top;
    }

    /// <summary>
    /// This formatter takes no alternateForm flag. Unknown values return an empty string.
    /// </summary>
    internal static string FormatPageAlignment(PageAlignment pageAlignment)
    {
        switch (pageAlignment)
        {
            case PageAlignment.Top:
                return BookmarkStart.b("", 12);
            case PageAlignment.Middle:
                return BookmarkStart.b("", 12);
            case PageAlignment.Justified:
                return BookmarkStart.b("", 12);
            case PageAlignment.Bottom:
                return BookmarkStart.b("", 12);
            default:
                return "";
        }
    }

    /// <summary>
    /// The result is a ZoomLevel produced by raw numeric casts. Seven table entries map onto five
    /// values: index 0→0, 1→1, 2→2, 3 or 4→3, and 5 or 6→4. For example, text stored at index 4
    /// yields (ZoomLevel)3. Null and unknown text yield 0.
    /// </summary>
    internal static ZoomLevel ParseSpacingMode(string value)
    {
        if (value == null)
        {
            return 0;
        }
        // Built once and cached in LookupTables.ahon. The keys must be distinct for Add to
        // succeed, and the null check above keeps TryGetValue from receiving a null key.
        if (LookupTables.ahon == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add(BookmarkStart.b("", 18), 0);
            dictionary.Add(BookmarkStart.b("", 18), 1);
            dictionary.Add(BookmarkStart.b("", 18), 2);
            dictionary.Add(BookmarkStart.b("", 18), 3);
            dictionary.Add(BookmarkStart.b("", 18), 4);
            dictionary.Add(BookmarkStart.b("", 18), 5);
            dictionary.Add(BookmarkStart.b("", 18), 6);
            LookupTables.ahon = dictionary;
        }
        int index;
        if (!LookupTables.ahon.TryGetValue(value, out index))
        {
            return 0;
        }
        switch (index)
        {
            case 0:
                return 0;
            case 1:
                return (ZoomLevel)1;
            case 2:
                return (ZoomLevel)2;
            case 3:
            case 4:
                return (ZoomLevel)3;
            case 5:
            case 6:
                return (ZoomLevel)4;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Switches on the numeric value, which keeps it in step with the casts in ParseSpacingMode.
    /// Values 3 and 4 each have two outputs chosen by alternateForm, and anything outside 0–4 gives
    /// an empty string.
    /// </summary>
    internal static string FormatSpacingMode(ZoomLevel mode, bool alternateForm)
    {
        switch ((int)mode)
        {
            case 0:
                return BookmarkStart.b("", 16);
            case 1:
                return BookmarkStart.b("", 16);
            case 2:
                return BookmarkStart.b("", 16);
            case 3:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 16);
                }
                return BookmarkStart.b("", 16);
            case 4:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 16);
                }
                return BookmarkStart.b("", 16);
            default:
                return "";
        }
    }

    /// <summary>
    /// Continuous has one accepted string, while RestartPage and RestartSection have two each. Null
    /// and unmatched text default to RestartPage, not Continuous.
    /// </summary>
    internal static LineNumberingRestartMode ParseLineNumberingRestartMode(string value)
    {
        if (value == null)
        {
            return LineNumberingRestartMode.RestartPage;
        }
        if (value == BookmarkStart.b("", 3))
        {
            return LineNumberingRestartMode.Continuous;
        }
        if (value == BookmarkStart.b("", 3))
        {
            return LineNumberingRestartMode.RestartPage;
        }
        if (value == BookmarkStart.b("", 3))
        {
            return LineNumberingRestartMode.RestartPage;
        }
        if (value == BookmarkStart.b("", 3))
        {
            return LineNumberingRestartMode.RestartSection;
        }
        if (value == BookmarkStart.b("", 3))
        {
            return LineNumberingRestartMode.RestartSection;
        }
        return LineNumberingRestartMode.RestartPage;
    }

    /// <summary>
    /// Continuous has a single output and ignores alternateForm. The other two members pick between
    /// two b calls.
    /// </summary>
    internal static string FormatLineNumberingRestartMode(LineNumberingRestartMode mode, bool alternateForm)
    {
        switch (mode)
        {
            case LineNumberingRestartMode.RestartPage:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 13);
                }
                return BookmarkStart.b("", 13);
            case LineNumberingRestartMode.RestartSection:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 13);
                }
                return BookmarkStart.b("", 13);
            case LineNumberingRestartMode.Continuous:
                return BookmarkStart.b("", 13);
            default:
                return "";
        }
    }

    /// <summary>
    /// Only two strings are recognized; null and anything else become PageEdge.
    /// </summary>
    internal static PageBorderOffsetFrom ParsePageBorderOffsetFrom(string value)
    {
        if (value == null)
        {
            return PageBorderOffsetFrom.PageEdge;
        }
        if (value == BookmarkStart.b("", 7))
        {
            return PageBorderOffsetFrom.PageEdge;
        }
        if (value == BookmarkStart.b("", 7))
        {
            return PageBorderOffsetFrom.Text;
        }
        return PageBorderOffsetFrom.PageEdge;
    }

    /// <summary>
    /// Unknown values return an empty string.
    /// </summary>
    internal static string FormatPageBorderOffsetFrom(PageBorderOffsetFrom offsetFrom)
    {
        switch (offsetFrom)
        {
            case PageBorderOffsetFrom.Text:
                return BookmarkStart.b("", 13);
            case PageBorderOffsetFrom.PageEdge:
                return BookmarkStart.b("", 13);
            default:
                return "";
        }
    }

    /// <summary>
    /// Six cached entries pair onto three apply types: 0–1 AllPages, 2–3 FirstPage and 4–5
    /// AllExceptFirstPage. Null, unknown text and any other index give AllPages.
    /// </summary>
    internal static PageBordersApplyType ParsePageBordersApplyType(string value)
    {
        if (value == null)
        {
            return PageBordersApplyType.AllPages;
        }
        // Built once into LookupTables.ahoo on the first non-null call, then reused.
        if (LookupTables.ahoo == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add(BookmarkStart.b("", 10), 0);
            dictionary.Add(BookmarkStart.b("", 10), 1);
            dictionary.Add(BookmarkStart.b("", 10), 2);
            dictionary.Add(BookmarkStart.b("", 10), 3);
            dictionary.Add(BookmarkStart.b("", 10), 4);
            dictionary.Add(BookmarkStart.b("", 10), 5);
            LookupTables.ahoo = dictionary;
        }
        int index;
        if (!LookupTables.ahoo.TryGetValue(value, out index))
        {
            return PageBordersApplyType.AllPages;
        }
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
            default:
                return PageBordersApplyType.AllPages;
        }
    }

    /// <summary>
    /// Every named apply type has two outputs selected by alternateForm. Other values give an empty
    /// string.
    /// </summary>
    internal static string FormatPageBordersApplyType(PageBordersApplyType applyType, bool alternateForm)
    {
        switch (applyType)
        {
            case PageBordersApplyType.AllPages:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 0);
                }
                return BookmarkStart.b("", 0);
            case PageBordersApplyType.FirstPage:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 0);
                }
                return BookmarkStart.b("", 0);
            case PageBordersApplyType.AllExceptFirstPage:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 0);
                }
                return BookmarkStart.b("", 0);
            default:
                return "";
        }
    }

    /// <summary>
    /// Landscape is returned only when the first checked string matches. Portrait is returned for
    /// the second string, for null and for unmatched text.
    /// </summary>
    internal static PageOrientation ParsePageOrientation(string value)
    {
        if (value == null)
        {
            return PageOrientation.Portrait;
        }
        if (value == BookmarkStart.b("", 15))
        {
            return PageOrientation.Landscape;
        }
        if (value == BookmarkStart.b("", 15))
        {
            return PageOrientation.Portrait;
        }
        return PageOrientation.Portrait;
    }

    /// <summary>
    /// Unknown orientations return an empty string.
    /// </summary>
    internal static string FormatPageOrientation(PageOrientation pageOrientation)
    {
        switch (pageOrientation)
        {
            case PageOrientation.Portrait:
                return BookmarkStart.b("", 2);
            case PageOrientation.Landscape:
                return BookmarkStart.b("", 2);
            default:
                return "";
        }
    }

    /// <summary>
    /// Nine cached entries: index 0 gives NoBreak, and the remaining indices pair up as 1–2
    /// EvenPage, 3–4 NewColumn, 5–6 NewPage and 7–8 Oddpage. Null and unknown text default to
    /// NewPage. For example, text stored at index 7 yields Oddpage.
    /// </summary>
    internal static SectionBreakType ParseSectionBreakType(string value)
    {
        if (value == null)
        {
            return SectionBreakType.NewPage;
        }
        // Built once into LookupTables.ahop; capacity 9 equals the entry count, and the keys must
        // be distinct for Add to succeed.
        if (LookupTables.ahop == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
            dictionary.Add(BookmarkStart.b("", 2), 0);
            dictionary.Add(BookmarkStart.b("", 2), 1);
            dictionary.Add(BookmarkStart.b("", 2), 2);
            dictionary.Add(BookmarkStart.b("", 2), 3);
            dictionary.Add(BookmarkStart.b("", 2), 4);
            dictionary.Add(BookmarkStart.b("", 2), 5);
            dictionary.Add(BookmarkStart.b("", 2), 6);
            dictionary.Add(BookmarkStart.b("", 2), 7);
            dictionary.Add(BookmarkStart.b("", 2), 8);
            LookupTables.ahop = dictionary;
        }
        int index;
        if (!LookupTables.ahop.TryGetValue(value, out index))
        {
            return SectionBreakType.NewPage;
        }
        switch (index)
        {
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
            default:
                return SectionBreakType.NewPage;
        }
    }

    /// <summary>
    /// NoBreak has one output, and each of the other four break types takes one of two outputs
    /// according to alternateForm. Unlisted values give an empty string.
    /// </summary>
    internal static string FormatSectionBreakType(SectionBreakType sectionBreakType, bool alternateForm)
    {
        switch (sectionBreakType)
        {
            case SectionBreakType.NoBreak:
                return BookmarkStart.b("", 11);
            case SectionBreakType.NewColumn:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 11);
                }
                return BookmarkStart.b("", 11);
            case SectionBreakType.NewPage:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 11);
                }
                return BookmarkStart.b("", 11);
            case SectionBreakType.EvenPage:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 11);
                }
                return BookmarkStart.b("", 11);
            case SectionBreakType.Oddpage:
                if (alternateForm)
                {
                    return BookmarkStart.b("", 11);
                }
                return BookmarkStart.b("", 11);
            default:
                return "";
        }
    }
}
