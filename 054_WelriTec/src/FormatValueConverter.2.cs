/*
 * Converts between string values and the formatting enums for text and frame alignment, drop caps,
 * frame anchors, wrapping, frame size and line spacing rules, and tab leaders and justification.
 * Each Parse method compares its input with string equality against values returned by
 * ColumnCollection.b, in source order, and returns the enum value of the first match. It falls
 * back to one fixed default when the input is null or matches nothing. Each Get...Name method maps
 * an enum value, or a raw byte for the two anchor methods, back to a string from the same source
 * and returns an empty string for anything its switch does not list. A useAlternateName flag picks
 * between two return statements for certain values; the class holds no fields and all its methods
 * are static.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

class FormatValueConverter
{
    /// <summary>
    /// The private constructor stops callers from creating instances, since all conversions are
    /// static methods.
    /// </summary>
    private FormatValueConverter()
    {
    }

    /// <summary>
    /// Null returns Auto before any comparison is made. Otherwise the candidates are tested top to
    /// bottom with string ==, which compares ordinally and is case-sensitive, so the first equal
    /// candidate decides the result. Input equal to none of them also gives Auto, so an Auto result
    /// does not show whether the input was recognized.
    /// </summary>
    internal static TextAlignment ParseTextAlignment(string value)
    {
        if (value == null)
        {
            return TextAlignment.Auto;
        }
        if (value == ColumnCollection.b("", 3))
        {
            return TextAlignment.Top;
        }
        if (value == ColumnCollection.b("", 3))
        {
            return TextAlignment.Center;
        }
        if (value == ColumnCollection.b("", 3))
        {
            return TextAlignment.Baseline;
        }
        if (value == ColumnCollection.b("", 3))
        {
            return TextAlignment.Bottom;
        }
        // This explicit branch returns the same value as the final fallback, so it only changes
        // which line produces Auto, not the result.
        if (value == ColumnCollection.b("", 3))
        {
            return TextAlignment.Auto;
        }
        return TextAlignment.Auto;
    }

    /// <summary>
    /// An enum value outside the five listed cases, such as one made by casting an arbitrary
    /// integer to TextAlignment, drops out of the switch. It then yields an empty string rather
    /// than null, so callers get a non-null string in every case.
    /// </summary>
    internal static string GetTextAlignmentName(TextAlignment alignment)
    {
        switch (alignment)
        {
            case TextAlignment.Top:
                return ColumnCollection.b("", 13);
            case TextAlignment.Center:
                return ColumnCollection.b("", 13);
            case TextAlignment.Baseline:
                return ColumnCollection.b("", 13);
            case TextAlignment.Bottom:
                return ColumnCollection.b("", 13);
            case TextAlignment.Auto:
                return ColumnCollection.b("", 13);
        }
        return "";
    }

    /// <summary>
    /// None is both the null result and the fallback for unmatched input, and the first candidate
    /// also maps to None, so three different paths lead to the same value.
    /// </summary>
    internal static DropCapPosition ParseDropCapPosition(string value)
    {
        if (value == null)
        {
            return DropCapPosition.None;
        }
        if (value == ColumnCollection.b("", 1))
        {
            return DropCapPosition.None;
        }
        if (value == ColumnCollection.b("", 1))
        {
            return DropCapPosition.Normal;
        }
        if (value == ColumnCollection.b("", 1))
        {
            return DropCapPosition.Margin;
        }
        return DropCapPosition.None;
    }

    /// <summary>
    /// Only None, Normal and Margin are named; any other DropCapPosition value falls through to the
    /// empty string.
    /// </summary>
    internal static string GetDropCapPositionName(DropCapPosition position)
    {
        switch (position)
        {
            case DropCapPosition.None:
                return ColumnCollection.b("", 0);
            case DropCapPosition.Normal:
                return ColumnCollection.b("", 0);
            case DropCapPosition.Margin:
                return ColumnCollection.b("", 0);
        }
        return "";
    }

    /// <summary>
    /// Inline is the default for null and for unmatched input, and the last candidate maps to it
    /// explicitly as well. The other five candidates each map to one distinct member.
    /// </summary>
    internal static FrameVerticalAlign ParseFrameVerticalAlign(string value)
    {
        if (value == null)
        {
            return FrameVerticalAlign.Inline;
        }
        if (value == ColumnCollection.b("", 9))
        {
            return FrameVerticalAlign.Top;
        }
        if (value == ColumnCollection.b("", 9))
        {
            return FrameVerticalAlign.Center;
        }
        if (value == ColumnCollection.b("", 9))
        {
            return FrameVerticalAlign.Bottom;
        }
        if (value == ColumnCollection.b("", 9))
        {
            return FrameVerticalAlign.Inside;
        }
        if (value == ColumnCollection.b("", 9))
        {
            return FrameVerticalAlign.Outside;
        }
        if (value == ColumnCollection.b("", 9))
        {
            return FrameVerticalAlign.Inline;
        }
        return FrameVerticalAlign.Inline;
    }

    /// <summary>
    /// Covers the six members that ParseFrameVerticalAlign can return; any other value yields an
    /// empty string.
    /// </summary>
    internal static string GetFrameVerticalAlignName(FrameVerticalAlign alignment)
    {
        switch (alignment)
        {
            case FrameVerticalAlign.Inline:
                return ColumnCollection.b("", 8);
            case FrameVerticalAlign.Top:
                return ColumnCollection.b("", 8);
            case FrameVerticalAlign.Center:
                return ColumnCollection.b("", 8);
            case FrameVerticalAlign.Bottom:
                return ColumnCollection.b("", 8);
            case FrameVerticalAlign.Inside:
                return ColumnCollection.b("", 8);
            case FrameVerticalAlign.Outside:
                return ColumnCollection.b("", 8);
        }
        return "";
    }

    /// <summary>
    /// Left is returned for null, for the last candidate and for unmatched input. No candidate is
    /// tested for Left before the four other alignments.
    /// </summary>
    internal static PageNumberAlignment ParsePageNumberAlignment(string value)
    {
        if (value == null)
        {
            return PageNumberAlignment.Left;
        }
        if (value == ColumnCollection.b("", 5))
        {
            return PageNumberAlignment.Center;
        }
        if (value == ColumnCollection.b("", 5))
        {
            return PageNumberAlignment.Right;
        }
        if (value == ColumnCollection.b("", 5))
        {
            return PageNumberAlignment.Inside;
        }
        if (value == ColumnCollection.b("", 5))
        {
            return PageNumberAlignment.Outside;
        }
        if (value == ColumnCollection.b("", 5))
        {
            return PageNumberAlignment.Left;
        }
        return PageNumberAlignment.Left;
    }

    /// <summary>
    /// Five members are named; a PageNumberAlignment value outside them yields an empty string.
    /// </summary>
    internal static string GetPageNumberAlignmentName(PageNumberAlignment alignment)
    {
        switch (alignment)
        {
            case PageNumberAlignment.Left:
                return ColumnCollection.b("", 9);
            case PageNumberAlignment.Center:
                return ColumnCollection.b("", 9);
            case PageNumberAlignment.Right:
                return ColumnCollection.b("", 9);
            case PageNumberAlignment.Inside:
                return ColumnCollection.b("", 9);
            case PageNumberAlignment.Outside:
                return ColumnCollection.b("", 9);
        }
        return "";
    }

    /// <summary>
    /// Page is the default for null and for unmatched input, and the third candidate maps to it
    /// explicitly too.
    /// </summary>
    internal static FrameHorzAnchor ParseFrameHorzAnchor(string value)
    {
        if (value == null)
        {
            return FrameHorzAnchor.Page;
        }
        if (value == ColumnCollection.b("", 0))
        {
            return FrameHorzAnchor.Column;
        }
        if (value == ColumnCollection.b("", 0))
        {
            return FrameHorzAnchor.Margin;
        }
        if (value == ColumnCollection.b("", 0))
        {
            return FrameHorzAnchor.Page;
        }
        return FrameHorzAnchor.Page;
    }

    /// <summary>
    /// Takes a raw byte instead of a FrameHorzAnchor, so the caller must pass the numeric code.
    /// Only 0, 1 and 2 have names. For example, GetFrameHorzAnchorName(7) skips all three cases and
    /// returns an empty string, as does any value from 3 to 255.
    /// </summary>
    internal static string GetFrameHorzAnchorName(byte anchor)
    {
        switch (anchor)
        {
            case 0:
                return ColumnCollection.b("", 0);
            case 1:
                return ColumnCollection.b("", 0);
            case 2:
                return ColumnCollection.b("", 0);
        }
        return "";
    }

    /// <summary>
    /// Same shape as the horizontal anchor parser: null and unmatched input both give Page, and
    /// Text and Margin each need an exact match.
    /// </summary>
    internal static FrameVertAnchor ParseFrameVertAnchor(string value)
    {
        if (value == null)
        {
            return FrameVertAnchor.Page;
        }
        if (value == ColumnCollection.b("", 3))
        {
            return FrameVertAnchor.Text;
        }
        if (value == ColumnCollection.b("", 3))
        {
            return FrameVertAnchor.Margin;
        }
        if (value == ColumnCollection.b("", 3))
        {
            return FrameVertAnchor.Page;
        }
        return FrameVertAnchor.Page;
    }

    /// <summary>
    /// Also takes a raw byte; codes 0, 1 and 2 are named and every other byte value returns an
    /// empty string.
    /// </summary>
    internal static string GetFrameVertAnchorName(byte anchor)
    {
        switch (anchor)
        {
            case 0:
                return ColumnCollection.b("", 12);
            case 1:
                return ColumnCollection.b("", 12);
            case 2:
                return ColumnCollection.b("", 12);
        }
        return "";
    }

    /// <summary>
    /// Seven candidates map to six members. The second and third comparisons both return NotBeside,
    /// so either matching input gives the same wrap value. Null, the last candidate and unmatched
    /// input all give None.
    /// </summary>
    internal static FrameTextWrap ParseFrameTextWrap(string value)
    {
        if (value == null)
        {
            return FrameTextWrap.None;
        }
        if (value == ColumnCollection.b("", 6))
        {
            return FrameTextWrap.Auto;
        }
        // Whichever of these two NotBeside branches matches first wins; the result is the same
        // either way.
        if (value == ColumnCollection.b("", 6))
        {
            return FrameTextWrap.NotBeside;
        }
        if (value == ColumnCollection.b("", 6))
        {
            return FrameTextWrap.NotBeside;
        }
        if (value == ColumnCollection.b("", 6))
        {
            return FrameTextWrap.Around;
        }
        if (value == ColumnCollection.b("", 6))
        {
            return FrameTextWrap.Tight;
        }
        if (value == ColumnCollection.b("", 6))
        {
            return FrameTextWrap.Through;
        }
        if (value == ColumnCollection.b("", 6))
        {
            return FrameTextWrap.None;
        }
        return FrameTextWrap.None;
    }

    /// <summary>
    /// Only NotBeside depends on the flag. For example,
    /// GetFrameTextWrapName(FrameTextWrap.NotBeside, true) returns the first of its two statements
    /// and passing false returns the second. Every other member ignores the flag, and an unlisted
    /// value gives an empty string.
    /// </summary>
    internal static string GetFrameTextWrapName(FrameTextWrap wrap, bool useAlternateName)
    {
        switch (wrap)
        {
            case FrameTextWrap.Auto:
                return ColumnCollection.b("", 17);
            case FrameTextWrap.NotBeside:
                if (useAlternateName)
                {
                    return ColumnCollection.b("", 17);
                }
                return ColumnCollection.b("", 17);
            case FrameTextWrap.Around:
                return ColumnCollection.b("", 17);
            case FrameTextWrap.None:
                return ColumnCollection.b("", 17);
            case FrameTextWrap.Tight:
                return ColumnCollection.b("", 17);
            case FrameTextWrap.Through:
                return ColumnCollection.b("", 17);
        }
        return "";
    }

    /// <summary>
    /// Auto covers null, the first candidate and unmatched input. The third and fourth candidates
    /// both return AtLeast, so AtLeast is reachable from two inputs while Exact has one.
    /// </summary>
    internal static FrameSizeRule ParseFrameSizeRule(string value)
    {
        if (value == null)
        {
            return FrameSizeRule.Auto;
        }
        if (value == ColumnCollection.b("", 12))
        {
            return FrameSizeRule.Auto;
        }
        if (value == ColumnCollection.b("", 12))
        {
            return FrameSizeRule.Exact;
        }
        if (value == ColumnCollection.b("", 12))
        {
            return FrameSizeRule.AtLeast;
        }
        if (value == ColumnCollection.b("", 12))
        {
            return FrameSizeRule.AtLeast;
        }
        return FrameSizeRule.Auto;
    }

    /// <summary>
    /// The flag matters only for AtLeast, selecting between its two return statements; Auto and
    /// Exact each have one.
    /// </summary>
    internal static string GetFrameSizeRuleName(FrameSizeRule rule, bool useAlternateName)
    {
        switch (rule)
        {
            case FrameSizeRule.Auto:
                return ColumnCollection.b("", 9);
            case FrameSizeRule.AtLeast:
                if (useAlternateName)
                {
                    return ColumnCollection.b("", 9);
                }
                return ColumnCollection.b("", 9);
            case FrameSizeRule.Exact:
                return ColumnCollection.b("", 9);
        }
        return "";
    }

    /// <summary>
    /// The default here is AtLeast rather than the first enum member tested. Null, the third
    /// candidate, the fourth candidate and unmatched input all produce AtLeast, while Multiple and
    /// Exactly each need an exact match.
    /// </summary>
    internal static LineSpacingRule ParseLineSpacingRule(string value)
    {
        if (value == null)
        {
            return LineSpacingRule.AtLeast;
        }
        if (value == ColumnCollection.b("", 3))
        {
            return LineSpacingRule.Multiple;
        }
        if (value == ColumnCollection.b("", 3))
        {
            return LineSpacingRule.Exactly;
        }
        if (value == ColumnCollection.b("", 3))
        {
            return LineSpacingRule.AtLeast;
        }
        if (value == ColumnCollection.b("", 3))
        {
            return LineSpacingRule.AtLeast;
        }
        return LineSpacingRule.AtLeast;
    }

    /// <summary>
    /// AtLeast has two possible names chosen by the flag, while Exactly and Multiple always give
    /// the same one.
    /// </summary>
    internal static string GetLineSpacingRuleName(LineSpacingRule rule, bool useAlternateName)
    {
        switch (rule)
        {
            case LineSpacingRule.AtLeast:
                if (useAlternateName)
                {
                    return ColumnCollection.b("", 3);
                }
                return ColumnCollection.b("", 3);
            case LineSpacingRule.Exactly:
                return ColumnCollection.b("", 3);
            case LineSpacingRule.Multiple:
                return ColumnCollection.b("", 3);
        }
        return "";
    }

    /// <summary>
    /// Unlike the other parsers, this one takes the flag as input, and the flag changes the result
    /// for two of the seven candidates. Null and unmatched input both give Left regardless of the
    /// flag.
    /// </summary>
    internal static HorizontalAlignment ParseHorizontalAlignment(string value, bool useAlternateName)
    {
        if (value == null)
        {
            return HorizontalAlignment.Left;
        }
        if (value == ColumnCollection.b("", 13))
        {
            return HorizontalAlignment.Left;
        }
        // With useAlternateName true, a match here returns Right; with false it returns Left. This
        // mirrors the reading of this candidate between the two modes.
        if (value == ColumnCollection.b("", 13))
        {
            if (useAlternateName)
            {
                return HorizontalAlignment.Right;
            }
            return HorizontalAlignment.Left;
        }
        if (value == ColumnCollection.b("", 13))
        {
            return HorizontalAlignment.Center;
        }
        // This is the reverse of the earlier flag-dependent branch: true gives Left and false
        // gives Right. A caller switching modes therefore sees these two inputs swap sides while
        // Center, Justify and Distribute are unaffected.
        if (value == ColumnCollection.b("", 13))
        {
            if (useAlternateName)
            {
                return HorizontalAlignment.Left;
            }
            return HorizontalAlignment.Right;
        }
        // The candidates from here on ignore the flag.
        if (value == ColumnCollection.b("", 13))
        {
            return HorizontalAlignment.Right;
        }
        if (value == ColumnCollection.b("", 13))
        {
            return HorizontalAlignment.Justify;
        }
        if (value == ColumnCollection.b("", 13))
        {
            return HorizontalAlignment.Distribute;
        }
        return HorizontalAlignment.Left;
    }

    /// <summary>
    /// Both Left and Right select between two return statements by the flag, matching the two
    /// flag-dependent branches in the parser. Center, Justify and Distribute each have a single
    /// name, and unlisted values return an empty string.
    /// </summary>
    internal static string GetHorizontalAlignmentName(HorizontalAlignment alignment, bool useAlternateName)
    {
        switch (alignment)
        {
            case HorizontalAlignment.Left:
                if (useAlternateName)
                {
                    return ColumnCollection.b("", 0);
                }
                return ColumnCollection.b("", 0);
            case HorizontalAlignment.Center:
                return ColumnCollection.b("", 0);
            case HorizontalAlignment.Right:
                if (useAlternateName)
                {
                    return ColumnCollection.b("", 0);
                }
                return ColumnCollection.b("", 0);
            case HorizontalAlignment.Justify:
                return ColumnCollection.b("", 0);
            case HorizontalAlignment.Distribute:
                return ColumnCollection.b("", 0);
        }
        return "";
    }

    /// <summary>
    /// Seven candidates map to six leader styles. The last two both return MiddleDot, and NoLeader
    /// is given for null, the first candidate and unmatched input.
    /// </summary>
    internal static TabLeader ParseTabLeader(string value)
    {
        if (value == null)
        {
            return TabLeader.NoLeader;
        }
        if (value == ColumnCollection.b("", 18))
        {
            return TabLeader.NoLeader;
        }
        if (value == ColumnCollection.b("", 18))
        {
            return TabLeader.Dotted;
        }
        if (value == ColumnCollection.b("", 18))
        {
            return TabLeader.Hyphenated;
        }
        if (value == ColumnCollection.b("", 18))
        {
            return TabLeader.Single;
        }
        if (value == ColumnCollection.b("", 18))
        {
            return TabLeader.Heavy;
        }
        if (value == ColumnCollection.b("", 18))
        {
            return TabLeader.MiddleDot;
        }
        if (value == ColumnCollection.b("", 18))
        {
            return TabLeader.MiddleDot;
        }
        return TabLeader.NoLeader;
    }

    /// <summary>
    /// Only MiddleDot reads the flag, which picks between its two return statements. All other
    /// leaders have one name each, and a value outside the switch gives an empty string.
    /// </summary>
    internal static string GetTabLeaderName(TabLeader leader, bool useAlternateName)
    {
        switch (leader)
        {
            case TabLeader.NoLeader:
                return ColumnCollection.b("", 5);
            case TabLeader.Dotted:
                return ColumnCollection.b("", 5);
            case TabLeader.Hyphenated:
                return ColumnCollection.b("", 5);
            case TabLeader.Single:
                return ColumnCollection.b("", 5);
            case TabLeader.Heavy:
                return ColumnCollection.b("", 5);
            case TabLeader.MiddleDot:
                if (useAlternateName)
                {
                    return ColumnCollection.b("", 5);
                }
                return ColumnCollection.b("", 5);
        }
        return "";
    }

    /// <summary>
    /// Ten candidates map to seven members. Left, Right and List each have two candidates,
    /// Centered, Decimal and Bar have one, and Clear comes from the first candidate, from null and
    /// from unmatched input.
    /// </summary>
    internal static TabJustification ParseTabJustification(string value)
    {
        if (value == null)
        {
            return TabJustification.Clear;
        }
        if (value == ColumnCollection.b("", 17))
        {
            return TabJustification.Clear;
        }
        // This branch and the next both return Left, so either matching input yields the same
        // justification.
        if (value == ColumnCollection.b("", 17))
        {
            return TabJustification.Left;
        }
        if (value == ColumnCollection.b("", 17))
        {
            return TabJustification.Left;
        }
        if (value == ColumnCollection.b("", 17))
        {
            return TabJustification.Centered;
        }
        // Two consecutive candidates both return Right, in the same way as the Left pair above.
        if (value == ColumnCollection.b("", 17))
        {
            return TabJustification.Right;
        }
        if (value == ColumnCollection.b("", 17))
        {
            return TabJustification.Right;
        }
        if (value == ColumnCollection.b("", 17))
        {
            return TabJustification.Decimal;
        }
        if (value == ColumnCollection.b("", 17))
        {
            return TabJustification.Bar;
        }
        // Both List candidates sit at the end, so they are tested only after every other member
        // has failed to match.
        if (value == ColumnCollection.b("", 17))
        {
            return TabJustification.List;
        }
        if (value == ColumnCollection.b("", 17))
        {
            return TabJustification.List;
        }
        return TabJustification.Clear;
    }

    /// <summary>
    /// The flag changes the result only for List. Clear is listed last but still gets its own name,
    /// because switch cases match by value, not by order. Any value not listed returns an empty
    /// string.
    /// </summary>
    internal static string GetTabJustificationName(TabJustification justification, bool useAlternateName)
    {
        switch (justification)
        {
            case TabJustification.Left:
                return ColumnCollection.b("", 2);
            case TabJustification.Centered:
                return ColumnCollection.b("", 2);
            case TabJustification.Right:
                return ColumnCollection.b("", 2);
            case TabJustification.Decimal:
                return ColumnCollection.b("", 2);
            case TabJustification.Bar:
                return ColumnCollection.b("", 2);
            case TabJustification.List:
                if (useAlternateName)
                {
                    return ColumnCollection.b("", 2);
                }
                return ColumnCollection.b("", 2);
            case TabJustification.Clear:
                return ColumnCollection.b("", 2);
        }
        return "";
    }
}
