/*
 * Translates between document formatting enums (footnote numbering, list patterns, page numbering,
 * tab alignment and leaders, horizontal alignment, underline styles) and text tokens, each token
 * being the result of a ColumnCollection.b call. The Parse methods compare an input string against
 * tokens in a fixed order and return the member of the first match, falling back to a default
 * member for null or unmatched input. The ToText and ToLabel methods map enum members to tokens
 * with a switch, folding several members onto one branch and returning null for members not
 * listed. The methods share no state, so they can be called in any order.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocEnumConverter
{
    /// <summary>
    /// FootnoteNumberFormat.None and any other unlisted member fall to the default branch and give
    /// null, so callers get no token rather than a fallback one.
    /// </summary>
    internal static string FootnoteFormatToText(FootnoteNumberFormat format)
    {
        switch (format)
        {
            case FootnoteNumberFormat.Arabic:
                return ColumnCollection.b("", 11);
            case FootnoteNumberFormat.UpperCaseRoman:
                return ColumnCollection.b("", 11);
            case FootnoteNumberFormat.LowerCaseRoman:
                return ColumnCollection.b("", 11);
            case FootnoteNumberFormat.UpperCaseLetter:
                return ColumnCollection.b("", 11);
            case FootnoteNumberFormat.LowerCaseLetter:
                return ColumnCollection.b("", 11);
            default:
                return null;
        }
    }

    /// <summary>
    /// Checks run top to bottom with ordinal, case-sensitive string equality, and the first match
    /// decides. Null and any unmatched string both give ListPatternType.None, so a result of None
    /// cannot tell a missing value from an unknown one.
    /// </summary>
    internal static ListPatternType ParseListPatternType(string value)
    {
        if (value == null)
            return ListPatternType.None;
        if (value == ColumnCollection.b("", 2))
            return ListPatternType.UpRoman;
        if (value == ColumnCollection.b("", 2))
            return ListPatternType.LowRoman;
        if (value == ColumnCollection.b("", 2))
            return ListPatternType.UpLetter;
        if (value == ColumnCollection.b("", 2))
            return ListPatternType.LowLetter;
        if (value == ColumnCollection.b("", 2))
            return ListPatternType.Arabic;
        return ListPatternType.None;
    }

    /// <summary>
    /// Null or unmatched input yields PageNumberStyle.None, and a match on an earlier test wins
    /// over any later one.
    /// </summary>
    internal static PageNumberStyle ParsePageNumberStyle(string value)
    {
        if (value == null)
            return PageNumberStyle.None;
        if (value == ColumnCollection.b("", 12))
            return PageNumberStyle.RomanUpper;
        if (value == ColumnCollection.b("", 12))
            return PageNumberStyle.RomanLower;
        if (value == ColumnCollection.b("", 12))
            return PageNumberStyle.LetterUpper;
        if (value == ColumnCollection.b("", 12))
            return PageNumberStyle.LetterLower;
        if (value == ColumnCollection.b("", 12))
            return PageNumberStyle.Arabic;
        return PageNumberStyle.None;
    }

    /// <summary>
    /// FootnoteFormatToText gives null for None, while this method maps null and unknown text to
    /// None. A None value written out and read back therefore stays None.
    /// </summary>
    internal static FootnoteNumberFormat ParseFootnoteNumberFormat(string value)
    {
        if (value == null)
            return FootnoteNumberFormat.None;
        if (value == ColumnCollection.b("", 7))
            return FootnoteNumberFormat.UpperCaseRoman;
        if (value == ColumnCollection.b("", 7))
            return FootnoteNumberFormat.LowerCaseRoman;
        if (value == ColumnCollection.b("", 7))
            return FootnoteNumberFormat.UpperCaseLetter;
        if (value == ColumnCollection.b("", 7))
            return FootnoteNumberFormat.LowerCaseLetter;
        if (value == ColumnCollection.b("", 7))
            return FootnoteNumberFormat.Arabic;
        return FootnoteNumberFormat.None;
    }

    /// <summary>
    /// Only the four listed justifications get a token; any other member gives null.
    /// </summary>
    internal static string TabJustificationToText(TabJustification justification)
    {
        switch (justification)
        {
            case TabJustification.Left:
                return ColumnCollection.b("", 14);
            case TabJustification.Centered:
                return ColumnCollection.b("", 14);
            case TabJustification.Right:
                return ColumnCollection.b("", 14);
            case TabJustification.Decimal:
                return ColumnCollection.b("", 14);
            default:
                return null;
        }
    }

    /// <summary>
    /// The second parameter is not read. Null and unmatched text give TabJustification.Left, so
    /// Left needs no token of its own here.
    /// </summary>
    internal static TabJustification ParseTabJustification(string value, string unused)
    {
        if (value == null)
            return TabJustification.Left;
        if (value == ColumnCollection.b("", 5))
            return TabJustification.Centered;
        if (value == ColumnCollection.b("", 5))
            return TabJustification.Right;
        if (value == ColumnCollection.b("", 5))
            return TabJustification.Decimal;
        return TabJustification.Left;
    }

    /// <summary>
    /// The alternative string is checked first and wins whenever it matches one of its three
    /// tokens. It must be non-null because its Length is read directly; pass an empty string to
    /// skip it.
    /// </summary>
    internal static TabLeader ParseTabLeader(string value, string alternative)
    {
        if (alternative.Length > 0)
        {
            if (alternative == ColumnCollection.b("", 10))
                return TabLeader.Hyphenated;
            if (alternative == ColumnCollection.b("", 10))
                return TabLeader.Dotted;
            if (alternative == ColumnCollection.b("", 10))
                return TabLeader.Single;
        }

        // Reached when alternative is empty or matched none of its tokens. For example, with an
        // empty alternative and a value equal to no token below, control falls through every test
        // to NoLeader.
        if (value == null)
            return TabLeader.NoLeader;
        // Each || chain accepts any of its tokens for the same member, so Single and Hyphenated
        // each accept more than one input.
        if (value == ColumnCollection.b("", 10) || value == ColumnCollection.b("", 10))
            return TabLeader.Single;
        if (value == ColumnCollection.b("", 10))
            return TabLeader.Dotted;
        if (value == ColumnCollection.b("", 10) || value == ColumnCollection.b("", 10)
            || value == ColumnCollection.b("", 10) || value == ColumnCollection.b("", 10))
            return TabLeader.Hyphenated;
        return TabLeader.NoLeader;
    }

    /// <summary>
    /// MiddleDot shares the Dotted branch and Heavy shares the Single branch. NoLeader and unlisted
    /// members give null.
    /// </summary>
    internal static string TabLeaderToLabel(TabLeader leader)
    {
        switch (leader)
        {
            case TabLeader.Dotted:
            case TabLeader.MiddleDot:
                return ColumnCollection.b("", 0);
            case TabLeader.Hyphenated:
                return ColumnCollection.b("", 0);
            case TabLeader.Single:
            case TabLeader.Heavy:
                return ColumnCollection.b("", 0);
            default:
                return null;
        }
    }

    /// <summary>
    /// Unlike TabLeaderToLabel, NoLeader has its own token here. MiddleDot and Heavy are folded
    /// onto Dotted and Single, so the text alone cannot tell those members apart.
    /// </summary>
    internal static string TabLeaderToText(TabLeader leader)
    {
        switch (leader)
        {
            case TabLeader.NoLeader:
                return ColumnCollection.b("", 4);
            case TabLeader.Dotted:
            case TabLeader.MiddleDot:
                return ColumnCollection.b("", 4);
            case TabLeader.Hyphenated:
                return ColumnCollection.b("", 4);
            case TabLeader.Single:
            case TabLeader.Heavy:
                return ColumnCollection.b("", 4);
            default:
                return null;
        }
    }

    /// <summary>
    /// The bool parameter is not read. Null and unmatched input give Left, and two of the tests
    /// return Right.
    /// </summary>
    internal static HorizontalAlignment ParseHorizontalAlignment(string value, bool unused)
    {
        if (value == null)
            return HorizontalAlignment.Left;
        if (value == ColumnCollection.b("", 4))
            return HorizontalAlignment.Right;
        if (value == ColumnCollection.b("", 4))
            return HorizontalAlignment.Right;
        if (value == ColumnCollection.b("", 4))
            return HorizontalAlignment.Center;
        if (value == ColumnCollection.b("", 4))
            return HorizontalAlignment.Justify;
        return HorizontalAlignment.Left;
    }

    /// <summary>
    /// Only Thick and the listed heavy variants get a token; every other style, including None,
    /// gives null. UnderlineStyleToText, by contrast, folds these variants into their base style's
    /// token.
    /// </summary>
    internal static string UnderlineStyleToLabel(UnderlineStyle style)
    {
        switch (style)
        {
            case UnderlineStyle.Thick:
                return ColumnCollection.b("", 9);
            case UnderlineStyle.DottedHeavy:
            case UnderlineStyle.DashHeavy:
            case UnderlineStyle.DotDashHeavy:
            case UnderlineStyle.DotDotDashHeavy:
            case UnderlineStyle.WavyHeavy:
            case UnderlineStyle.DashLongHeavy:
                return ColumnCollection.b("", 9);
            default:
                return null;
        }
    }

    /// <summary>
    /// Each style is grouped with its heavy form. Single, Words, Double and Thick share one token,
    /// and Wavy, WavyHeavy and WavyDouble share another, so the text alone loses these differences.
    /// Members not listed give null.
    /// </summary>
    internal static string UnderlineStyleToText(UnderlineStyle style)
    {
        switch (style)
        {
            case UnderlineStyle.None:
                return ColumnCollection.b("", 7);
            case UnderlineStyle.Single:
            case UnderlineStyle.Words:
            case UnderlineStyle.Double:
            case UnderlineStyle.Thick:
                return ColumnCollection.b("", 7);
            case UnderlineStyle.Dotted:
            case UnderlineStyle.DottedHeavy:
                return ColumnCollection.b("", 7);
            case UnderlineStyle.Dash:
            case UnderlineStyle.DashHeavy:
                return ColumnCollection.b("", 7);
            case UnderlineStyle.DotDash:
            case UnderlineStyle.DotDashHeavy:
                return ColumnCollection.b("", 7);
            case UnderlineStyle.DotDotDash:
            case UnderlineStyle.DotDotDashHeavy:
                return ColumnCollection.b("", 7);
            case UnderlineStyle.Wavy:
            case UnderlineStyle.WavyHeavy:
            case UnderlineStyle.WavyDouble:
                return ColumnCollection.b("", 7);
            case UnderlineStyle.DashLong:
            case UnderlineStyle.DashLongHeavy:
                return ColumnCollection.b("", 7);
            default:
                return null;
        }
    }
}
