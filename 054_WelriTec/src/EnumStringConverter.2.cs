/*
 * Converts between the document model's enumerations and their string forms, with one Parse and
 * one Format method per enumeration. Some parsers compare the input against candidate strings in a
 * fixed order. Others build a string-to-integer dictionary on first use, keep it in a static field
 * of LookupTables for later calls, and turn the looked-up integer code into a member with a
 * switch. An unrecognised string yields a fixed default member for that enumeration, and a
 * formatter returns an empty string for a value outside its named cases. A bool alternate
 * parameter on several methods chooses between two string forms or two meanings for the same
 * member.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using Documents = WelriTec.Documents;

/// <summary>
/// Holds only static helpers; the private constructor below stops callers from creating instances.
/// </summary>
internal class EnumStringConverter
{
    private EnumStringConverter() { }

    #region TextAlignment
    /// <summary>
    /// Checks the candidates in order and returns the first match; string == compares ordinally and
    /// is case-sensitive. Matching the fifth candidate and matching nothing both give Auto.
    /// </summary>
    internal static Documents.TextAlignment ParseTextAlignment(string value)
    {
        if (value == BookmarkStart.b("߰߹ߵߵ", 2))
            return Documents.TextAlignment.Top;
        else if (value == BookmarkStart.b("ߵ߽ߧߑߺߨ߾ߺߵ", 2))
            return Documents.TextAlignment.Center;
        else if (value == BookmarkStart.b("ߴߴ߮ߥߺ", 2))
            return Documents.TextAlignment.Bottom;
        else if (value == BookmarkStart.b("߹ߺߧ", 2))
            return Documents.TextAlignment.Baseline;
        else if (value == BookmarkStart.b("߲߻߫ߧ", 2))
            return Documents.TextAlignment.Auto;
        else
            return Documents.TextAlignment.Auto;
    }

    internal static string FormatTextAlignment(Documents.TextAlignment value)
    {
        // A value that is not one of the five named members, such as an out-of-range integer cast
        // to the enum, reaches the default branch.
        switch (value)
        {
            case Documents.TextAlignment.Top:
                return BookmarkStart.b("߹ߺߧ", 5);
            case Documents.TextAlignment.Center:
                return BookmarkStart.b("߹ߺߧ", 5);
            case Documents.TextAlignment.Baseline:
                return BookmarkStart.b("߹ߺߧ", 5);
            case Documents.TextAlignment.Bottom:
                return BookmarkStart.b("߹ߺߧ", 5);
            case Documents.TextAlignment.Auto:
                return BookmarkStart.b("߹ߺߧ", 5);
            default:
                return "";
        }
    }
    #endregion
    #region DropCapPosition
    /// <summary>
    /// Any value other than the three candidates maps to None, the same member as the first
    /// candidate.
    /// </summary>
    internal static DropCapPosition ParseDropCapPosition(string value)
    {
        if (value == BookmarkStart.b("׫մ׳׳׸", 1))
            return DropCapPosition.None;
        else if (value == BookmarkStart.b("׷׿׵׭ջ׸ժׯ", 1))
            return DropCapPosition.Normal;
        else if (value == BookmarkStart.b("ֿ׷ֶ׻ֹջ", 1))
            return DropCapPosition.Margin;
        else
            return DropCapPosition.None;
    }
    /// <summary>
    /// Output strings go through BookmarkStart.b with its own second argument, separate from the
    /// one the parser uses.
    /// </summary>
    internal static string FormatDropCapPosition(DropCapPosition value)
    {
        switch (value)
        {
            case DropCapPosition.None:
                return BookmarkStart.b("آ٬٬ٰ", 5);
            case DropCapPosition.Normal:
                return BookmarkStart.b("٦٠ٟ٨ٷ٦٪ٮ", 5);
            case DropCapPosition.Margin:
                return BookmarkStart.b("ٞٙٞٙٗ", 5);
            default:
                return "";
        }
    }
    #endregion
    #region VerticalPosition
    /// <summary>
    /// Builds a shared lookup table on first use and maps its integer codes to members; null, an
    /// unknown key and a code outside 0 to 5 all give None.
    /// </summary>
    internal static VerticalPosition ParseVerticalPosition(string value)
    {
        // Dictionary.TryGetValue throws ArgumentNullException for a null key, so null has to be
        // handled before the lookup.
        if (value == null)
            return VerticalPosition.None;

        // The table is built only while the shared field is null and then reused, so later calls
        // skip this block; resetting the field to null makes the next call rebuild it.
        if (LookupTables.VerticalPositions == null)
        {
            // The capacity of 6 equals the number of entries added below, so the dictionary does
            // not have to grow while it is filled.
            Dictionary<string, int> positions = new Dictionary<string, int>(6);
            positions.Add(BookmarkStart.b("", 9), 0);
            positions.Add(BookmarkStart.b("", 9), 1);
            positions.Add(BookmarkStart.b("", 9), 2);
            positions.Add(BookmarkStart.b("", 9), 3);
            positions.Add(BookmarkStart.b("", 9), 4);
            positions.Add(BookmarkStart.b("", 9), 5);
            LookupTables.VerticalPositions = positions;
        }

        int i;
        // The stored integer is an index into the switch below, so changing a key's code here
        // changes which member it parses to.
        if (LookupTables.VerticalPositions.TryGetValue(value, out i))
        {
            switch (i)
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
        }

        // Reached both when the key is absent and when a code has no case in the switch.
        return VerticalPosition.None;
    }

    /// <summary>
    /// Inline and Inside have their own cases here, so each named member except None has a string
    /// form; None and unnamed values return an empty string.
    /// </summary>
    internal static string FormatVerticalPosition(VerticalPosition value)
    {
        switch (value)
        {
            case VerticalPosition.Top:
                return BookmarkStart.b("ٹٹ٬ٻ٭٨٫ٹ", 9);
            case VerticalPosition.Center:
                return BookmarkStart.b("ٹٹ٬ٻ٭٨٫ٹ", 9);
            case VerticalPosition.Bottom:
                return BookmarkStart.b("ٹٹ٬ٻ٭٨٫ٹ", 9);
            case VerticalPosition.Inline:
                return BookmarkStart.b("ٹٹ٬ٻ٭٨٫ٹ", 9);
            case VerticalPosition.Inside:
                return BookmarkStart.b("ٹٹ٬ٻ٭٨٫ٹ", 9);
            case VerticalPosition.Outside:
                return BookmarkStart.b("ٹٹ٬ٻ٭٨٫ٹ", 9);
            default:
                return "";
        }
    }
    #endregion
    #region HorizontalPosition
    /// <summary>
    /// Five candidates map to five members; anything else, including an unknown spelling, gives
    /// None.
    /// </summary>
    internal static HorizontalPosition ParseHorizontalPosition(string value)
    {
        if (value == BookmarkStart.b("ګٲڭڭڲ", 2))
            return HorizontalPosition.Left;
        else if (value == BookmarkStart.b("ٱ٨ٴٸٳٱٶ", 2))
            return HorizontalPosition.Center;
        else if (value == BookmarkStart.b("ڼ٩ٸڹٳ", 2))
            return HorizontalPosition.Right;
        else if (value == BookmarkStart.b("٫ٺڶٳ٩ڭٴٯٶ", 2))
            return HorizontalPosition.Inside;
        else if (value == BookmarkStart.b("ٳٺڶٳ٩ڭٴٯٶ", 2))
            return HorizontalPosition.Outside;
        else
            return HorizontalPosition.None;
    }

    /// <summary>
    /// None has no case and falls to the default, so it formats as an empty string.
    /// </summary>
    internal static string FormatHorizontalPosition(HorizontalPosition value)
    {
        switch (value)
        {
            case HorizontalPosition.Left:
                return BookmarkStart.b("ֻ־ֻֽ֯", 14);
            case HorizontalPosition.Center:
                return BookmarkStart.b("ֻ־ֻֽ֯", 14);
            case HorizontalPosition.Right:
                return BookmarkStart.b("ֻ־ֻֽ֯", 14);
            case HorizontalPosition.Inside:
                return BookmarkStart.b("ֻ־ֻֽ֯", 14);
            case HorizontalPosition.Outside:
                return BookmarkStart.b("ֻ־ֻֽ֯", 14);
            default:
                return "";
        }
    }
    #endregion
    #region FrameHorzAnchor
    /// <summary>
    /// Only Column and Margin are tested; Page is the fallback, so any unmatched string is read as
    /// Page.
    /// </summary>
    internal static Documents.FrameHorzAnchor ParseFrameHorzAnchor(string value)
    {
        if (value == BookmarkStart.b("߷߻ߺߨ", 3))
            return Documents.FrameHorzAnchor.Column;
        else if (value == BookmarkStart.b("ߨߢߨᯏߦߺߨ", 3))
            return Documents.FrameHorzAnchor.Margin;
        else
            return Documents.FrameHorzAnchor.Page;
    }
    /// <summary>
    /// Takes a raw byte code instead of the enum; codes 0, 1 and 2 have strings and every other
    /// byte returns an empty string.
    /// </summary>
    internal static string FormatFrameHorzAnchorCode(byte value)
    {
        switch (value)
        {
            case 0:
                return BookmarkStart.b("ότώψΟ", 3);
            case 1:
                return BookmarkStart.b("εΛδθη", 3);
            case 2:
                return BookmarkStart.b("ϋϣϑϐϦϋϖϛϒ", 3);
            default:
                return "";
        }
    }
    #endregion
    #region FrameVertAnchor
    /// <summary>
    /// Same pattern as the horizontal anchor parser: Text and Margin are matched explicitly and
    /// everything else becomes Page.
    /// </summary>
    internal static Documents.FrameVertAnchor ParseFrameVertAnchor(string value)
    {
        if (value == BookmarkStart.b("ᯏϧϖϋϒϊϖϙ", 6))
            return Documents.FrameVertAnchor.Text;
        else if (value == BookmarkStart.b("ϒϦϐϘϓϣϑϗϙ", 6))
            return Documents.FrameVertAnchor.Margin;
        else
            return Documents.FrameVertAnchor.Page;
    }
    /// <summary>
    /// Byte codes 0 to 2 map to strings; any higher code gives an empty string.
    /// </summary>
    internal static string FormatFrameVertAnchorCode(byte value)
    {
        switch (value)
        {
            case 0:
                return BookmarkStart.b("ЏєІёѶЏЌљЂ", 14);
            case 1:
                return BookmarkStart.b("ЍѓЉЇєѭѓБ", 14);
            case 2:
                return BookmarkStart.b("ѐђіѷѲєҲі", 14);
            default:
                return "";
        }
    }
    #endregion
    #region FrameTextWrap
    /// <summary>
    /// Seven keys map to codes 0 to 6, and codes 1 and 2 both give NotBeside, so two different
    /// input strings parse to the same member.
    /// </summary>
    internal static FrameTextWrap ParseFrameTextWrap(string value)
    {
        // Handled before the lookup because a null key would make TryGetValue throw.
        if (value == null)
            return FrameTextWrap.None;

        // Built once on the first call and stored in LookupTables.FrameTextWraps; later calls read
        // that same table.
        if (LookupTables.FrameTextWraps == null)
        {
            Dictionary<string, int> wraps = new Dictionary<string, int>(7);
            wraps.Add(BookmarkStart.b("", 16), 0);
            wraps.Add(BookmarkStart.b("", 16), 1);
            wraps.Add(BookmarkStart.b("", 16), 2);
            wraps.Add(BookmarkStart.b("", 16), 3);
            wraps.Add(BookmarkStart.b("", 16), 4);
            wraps.Add(BookmarkStart.b("", 16), 5);
            wraps.Add(BookmarkStart.b("", 16), 6);
            LookupTables.FrameTextWraps = wraps;
        }

        int i;
        if (LookupTables.FrameTextWraps.TryGetValue(value, out i))
        {
            switch (i)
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
        }

        // An unknown key lands here, so it gives the same member as code 6.
        return FrameTextWrap.None;
    }

    /// <summary>
    /// The alternate flag only matters for NotBeside, where it chooses between two strings; the
    /// other members ignore it.
    /// </summary>
    internal static string FormatFrameTextWrap(FrameTextWrap value, bool alternate)
    {
        switch (value)
        {
            case FrameTextWrap.Auto:
                return BookmarkStart.b("Ҵһҵҹҹҵ", 12);
            case FrameTextWrap.NotBeside:
                // With alternate true, NotBeside gets the second string form; with false, it falls
                // through to the main form on the next line.
                if (alternate)
                    return BookmarkStart.b("", 12);
                return BookmarkStart.b("ҳҠҫҸҦҡҺҷҷҜ", 12);
            case FrameTextWrap.Around:
                return BookmarkStart.b("ҳҠҫҸҦҡҺҷҷҜ", 12);
            case FrameTextWrap.None:
                return BookmarkStart.b("ҳҠҫҸҦҡҺҷҷҜ", 12);
            case FrameTextWrap.Tight:
                return BookmarkStart.b("ҳҠҫҸҦҡҺҷҷҜ", 12);
            case FrameTextWrap.Through:
                return BookmarkStart.b("ҳҠҫҸҦҡҺҷҷҜ", 12);
            default:
                return "";
        }
    }
    #endregion

    #region FrameSizeRule
    /// <summary>
    /// The third and fourth candidates both give AtLeast; an unmatched value, like the first
    /// candidate, gives Auto.
    /// </summary>
    internal static FrameSizeRule ParseFrameSizeRule(string value)
    {
        if (value == BookmarkStart.b("", 11))
            return FrameSizeRule.Auto;
        else if (value == BookmarkStart.b("", 11))
            return FrameSizeRule.Exact;
        else if (value == BookmarkStart.b("", 11))
            return FrameSizeRule.AtLeast;
        else if (value == BookmarkStart.b("", 11))
            return FrameSizeRule.AtLeast;
        else
            return FrameSizeRule.Auto;
    }

    /// <summary>
    /// Only AtLeast reads the alternate flag; Auto and Exact always produce one string each.
    /// </summary>
    internal static string FormatFrameSizeRule(FrameSizeRule value, bool alternate)
    {
        switch (value)
        {
            case FrameSizeRule.Auto:
                return BookmarkStart.b("", 19);
            case FrameSizeRule.AtLeast:
                if (alternate)
                    return BookmarkStart.b("", 19);
                return BookmarkStart.b("", 19);
            case FrameSizeRule.Exact:
                return BookmarkStart.b("", 19);
            default:
                return "";
        }
    }
    #endregion

    #region LineSpacingRule
    /// <summary>
    /// Four candidates are tested in order, and two of them give AtLeast; Exactly and Multiple need
    /// an exact match and everything else reads as AtLeast.
    /// </summary>
    internal static LineSpacingRule ParseLineSpacingRule(string value)
    {
        if (value == BookmarkStart.b("៕៎ឝៈឪឬគនគថ¬", 13))
            return LineSpacingRule.AtLeast;
        else if (value == BookmarkStart.b("ៅីឥៀឣបដឤគថ¬", 13))
            return LineSpacingRule.Exactly;
        else if (value == BookmarkStart.b("ឧឲ្ឞឥឭឱឨឣឤគថ¬", 13))
            return LineSpacingRule.Multiple;
        else if (value == BookmarkStart.b("ឞា្ឱគថ¬", 13))
            return LineSpacingRule.AtLeast;
        else
            return LineSpacingRule.AtLeast;
    }

    /// <summary>
    /// The alternate flag selects between two forms for AtLeast only; Exactly and Multiple ignore
    /// it.
    /// </summary>
    internal static string FormatLineSpacingRule(LineSpacingRule value, bool alternate)
    {
        switch (value)
        {
            case LineSpacingRule.AtLeast:
                if (alternate)
                    return BookmarkStart.b("", 2);
                return BookmarkStart.b("២ិ៌៊", 2);
            case LineSpacingRule.Exactly:
                return BookmarkStart.b("", 2);
            case LineSpacingRule.Multiple:
                return BookmarkStart.b("ិៀ៉វះ", 2);
            default:
                return "";
        }
    }
    #endregion
    #region Alignment
    /// <summary>
    /// Parses an alignment through a lazily built seven-entry table; the alternate flag swaps the
    /// meaning of codes 1 and 3 between Left and Right.
    /// </summary>
    internal static Documents.HorizontalAlignment ParseHorizontalAlignment(string value, bool alternate)
    {
        // A null value returns Left before the table is touched, because TryGetValue cannot take a
        // null key.
        if (value == null)
            return Documents.HorizontalAlignment.Left;

        // Built on the first call and kept in LookupTables.HorizontalAlignments, so this call and
        // every later one share one dictionary.
        if (LookupTables.HorizontalAlignments == null)
        {
            Dictionary<string, int> alignments = new Dictionary<string, int>(7);
            alignments.Add(BookmarkStart.b("", 9), 0);
            alignments.Add(BookmarkStart.b("", 9), 1);
            alignments.Add(BookmarkStart.b("", 9), 2);
            alignments.Add(BookmarkStart.b("", 9), 3);
            alignments.Add(BookmarkStart.b("", 9), 4);
            alignments.Add(BookmarkStart.b("", 9), 5);
            alignments.Add(BookmarkStart.b("", 9), 6);
            LookupTables.HorizontalAlignments = alignments;
        }

        int i;
        if (LookupTables.HorizontalAlignments.TryGetValue(value, out i))
        {
            switch (i)
            {
                case 0:
                    return Documents.HorizontalAlignment.Left;
                // Example: a key stored with code 1 gives Right when alternate is true and Left
                // when it is false.
                case 1:
                    if (alternate)
                        return Documents.HorizontalAlignment.Right;
                    return Documents.HorizontalAlignment.Left;
                case 2:
                    return Documents.HorizontalAlignment.Center;
                case 3:
                    // Mirror of the code 1 case: code 3 gives Left when alternate is true and
                    // Right when it is false, so both codes flip together under the flag.
                    if (alternate)
                        return Documents.HorizontalAlignment.Left;
                    return Documents.HorizontalAlignment.Right;
                case 4:
                    return Documents.HorizontalAlignment.Right;
                case 5:
                    return Documents.HorizontalAlignment.Justify;
                case 6:
                    return Documents.HorizontalAlignment.Distribute;
            }
        }

        // Reached for keys missing from the table, so unknown input reads as Left, the same result
        // as null.
        return Documents.HorizontalAlignment.Left;
    }

    /// <summary>
    /// Left and Right each test the alternate flag to pick one of two return statements; Center,
    /// Justify and Distribute ignore it.
    /// </summary>
    internal static string FormatHorizontalAlignment(Documents.HorizontalAlignment value, bool alternate)
    {
        switch (value)
        {
            case Documents.HorizontalAlignment.Left:
                if (alternate)
                    return BookmarkStart.b("⍰❽❾❺", 0);
                return BookmarkStart.b("⍰❽❾❺", 0);
            case Documents.HorizontalAlignment.Center:
                return BookmarkStart.b("⍰❽❾❺", 0);
            case Documents.HorizontalAlignment.Right:
                if (alternate)
                    return BookmarkStart.b("⍰❽❾❺", 0);
                return BookmarkStart.b("⍰❽❾❺", 0);
            case Documents.HorizontalAlignment.Justify:
                return BookmarkStart.b("⍰❽❾❺", 0);
            case Documents.HorizontalAlignment.Distribute:
                return BookmarkStart.b("⍰❽❾❺", 0);
            default:
                return "";
        }
    }

    #endregion

    #region TabLeader
    /// <summary>
    /// Seven keys map to codes 0 to 6; codes 5 and 6 both give MiddleDot, and null or an unknown
    /// key gives NoLeader.
    /// </summary>
    internal static Documents.TabLeader ParseTabLeader(string value)
    {
        // Guarding null here keeps TryGetValue from throwing on a null key.
        if (value == null)
            return Documents.TabLeader.NoLeader;

        // Filled on the first call and stored in LookupTables.TabLeaders for reuse by later calls.
        if (LookupTables.TabLeaders == null)
        {
            Dictionary<string, int> leaders = new Dictionary<string, int>(7);
            leaders.Add(BookmarkStart.b("", 18), 0);
            leaders.Add(BookmarkStart.b("", 18), 1);
            leaders.Add(BookmarkStart.b("", 18), 2);
            leaders.Add(BookmarkStart.b("", 18), 3);
            leaders.Add(BookmarkStart.b("", 18), 4);
            leaders.Add(BookmarkStart.b("", 18), 5);
            leaders.Add(BookmarkStart.b("", 18), 6);
            LookupTables.TabLeaders = leaders;
        }

        int i;
        if (LookupTables.TabLeaders.TryGetValue(value, out i))
        {
            switch (i)
            {
                case 0:
                    return Documents.TabLeader.NoLeader;
                case 1:
                    return Documents.TabLeader.Dotted;
                case 2:
                    return Documents.TabLeader.Hyphenated;
                case 3:
                    return Documents.TabLeader.Single;
                case 4:
                    return Documents.TabLeader.Heavy;
                case 5:
                    return Documents.TabLeader.MiddleDot;
                case 6:
                    return Documents.TabLeader.MiddleDot;
            }
        }

        return Documents.TabLeader.NoLeader;
    }

    /// <summary>
    /// Of the six named leaders, only MiddleDot consults the alternate flag.
    /// </summary>
    internal static string FormatTabLeader(Documents.TabLeader value, bool alternate)
    {
        switch (value)
        {
            case Documents.TabLeader.NoLeader:
                return BookmarkStart.b("ܐܞܛܗܞܢ", 7);
            case Documents.TabLeader.Dotted:
                return BookmarkStart.b("ܐܞܛܗܞܢ", 7);
            case Documents.TabLeader.Heavy:
                return BookmarkStart.b("ܐܞܛܗܞܢ", 7);
            case Documents.TabLeader.Hyphenated:
                return BookmarkStart.b("ܐܞܛܗܞܢ", 7);
            case Documents.TabLeader.MiddleDot:
                // The two branches for MiddleDot are selected by alternate, which gives MiddleDot
                // two output forms.
                if(alternate)
                    return BookmarkStart.b("ܐܞܛܗܞܢ", 7);
                return BookmarkStart.b("ܐܞܛܗܞܢ", 7);
            case Documents.TabLeader.Single:
                return BookmarkStart.b("ܐܞܛܗܞܢ", 7);
            default:
                return "";
        }
    }
    #endregion

    #region TabJustification
    /// <summary>
    /// Ten keys map to codes 0 to 9; the pairs 1 and 2, 4 and 5, and 8 and 9 each collapse to one
    /// member (Left, Right and List), so ten strings parse to seven members.
    /// </summary>
    internal static Documents.TabJustification ParseTabJustification(string value)
    {
        // Null returns Clear before the lookup, because a null key would make TryGetValue throw.
        if (value == null)
            return Documents.TabJustification.Clear;

        if (LookupTables.TabJustifications == null)
        {
            // The capacity of 10 matches the ten entries added, and the finished table is kept in
            // LookupTables.TabJustifications for later calls.
            Dictionary<string, int> justifications = new Dictionary<string, int>(10);
            justifications.Add(BookmarkStart.b("", 6), 0);
            justifications.Add(BookmarkStart.b("", 6), 1);
            justifications.Add(BookmarkStart.b("", 6), 2);
            justifications.Add(BookmarkStart.b("", 6), 3);
            justifications.Add(BookmarkStart.b("", 6), 4);
            justifications.Add(BookmarkStart.b("", 6), 5);
            justifications.Add(BookmarkStart.b("", 6), 6);
            justifications.Add(BookmarkStart.b("", 6), 7);
            justifications.Add(BookmarkStart.b("", 6), 8);
            justifications.Add(BookmarkStart.b("", 6), 9);
            LookupTables.TabJustifications = justifications;
        }

        int i;
        if (LookupTables.TabJustifications.TryGetValue(value, out i))
        {
            switch (i)
            {
                case 0:
                    return Documents.TabJustification.Clear;
                case 1:
                    return Documents.TabJustification.Left;
                case 2:
                    return Documents.TabJustification.Left;
                case 3:
                    return Documents.TabJustification.Centered;
                case 4:
                    return Documents.TabJustification.Right;
                case 5:
                    return Documents.TabJustification.Right;
                case 6:
                    return Documents.TabJustification.Decimal;
                case 7:
                    return Documents.TabJustification.Bar;
                case 8:
                    return Documents.TabJustification.List;
                case 9:
                    return Documents.TabJustification.List;
            }
        }

        // Unknown keys fall through to Clear, the same result as code 0 and as null.
        return Documents.TabJustification.Clear;
    }

    /// <summary>
    /// Only List uses the alternate flag, choosing between two output strings; the other six named
    /// members each have one form.
    /// </summary>
    internal static string FormatTabJustification(Documents.TabJustification value, bool alternate)
    {
        switch (value)
        {
            case Documents.TabJustification.Left:
                return BookmarkStart.b("ԨбԣԢԲ", 14);
            case Documents.TabJustification.Centered:
                return BookmarkStart.b("ԨбԣԢԲ", 14);
            case Documents.TabJustification.Right:
                return BookmarkStart.b("ԨбԣԢԲ", 14);
            case Documents.TabJustification.Decimal:
                return BookmarkStart.b("ԨбԣԢԲ", 14);
            case Documents.TabJustification.Bar:
                return BookmarkStart.b("ԨбԣԢԲ", 14);
            case Documents.TabJustification.List:
                // With alternate true, List gets the first form; with false, it gets the separate
                // string in the else branch.
                if (alternate)
                    return BookmarkStart.b("ԨбԣԢԲ", 14);
                else
                    return BookmarkStart.b("ԧԮӆԣӇӉб", 14);
            case Documents.TabJustification.Clear:
                return BookmarkStart.b("ԨбԣԢԲ", 14);
            default:
                return "";
        }
    }
    #endregion
}
