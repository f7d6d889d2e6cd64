/*
 * Converts between the text values of document formatting attributes and the matching
 * WelriTec.Documents enum values, with one Parse and one Format method per attribute. Each Parse
 * method compares its input with strings returned by BookmarkStart.b, either through a chain of
 * equality tests or through a string-to-index dictionary that is built on first use and cached in
 * a LookupTables field, and it returns a fixed default when nothing matches. Each Format method
 * switches on the enum value and returns a string from BookmarkStart.b, or an empty string for a
 * value it has no case for. Several Parse methods map two input strings to one enum value, and
 * some Format methods take an alternate flag that picks between two output strings for such a
 * value. The methods share no state except the cached lookup tables, so they can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal class DocumentEnumConverter
{
    /// <summary>
    /// The private constructor keeps this all-static helper from being instantiated.
    /// </summary>
    private DocumentEnumConverter()
    {
    }

    /// <summary>
    /// The tests run in order and the first match wins; text that matches none of them yields Auto,
    /// the same value the last test returns, so removing that last test would not change any
    /// result.
    /// </summary>
    internal static TextAlignment ParseTextAlignment(string Text)
    {
        if (Text == BookmarkStart.b("", 19))
            return TextAlignment.Top;
        if (Text == BookmarkStart.b("", 19))
            return TextAlignment.Center;
        if (Text == BookmarkStart.b("", 19))
            return TextAlignment.Baseline;
        if (Text == BookmarkStart.b("", 19))
            return TextAlignment.Bottom;
        if (Text == BookmarkStart.b("", 19))
            return TextAlignment.Auto;
        return TextAlignment.Auto;
    }

    /// <summary>
    /// Any value outside the five named cases, such as an integer cast to TextAlignment, formats as
    /// an empty string rather than throwing.
    /// </summary>
    internal static string FormatTextAlignment(TextAlignment Text)
    {
        switch (Text)
        {
            case TextAlignment.Top:
                return BookmarkStart.b("", 10);
            case TextAlignment.Center:
                return BookmarkStart.b("", 10);
            case TextAlignment.Baseline:
                return BookmarkStart.b("", 10);
            case TextAlignment.Bottom:
                return BookmarkStart.b("", 10);
            case TextAlignment.Auto:
                return BookmarkStart.b("", 10);
            default:
                return "";
        }
    }

    /// <summary>
    /// Returns DropCapKind values despite the method name; unmatched text yields None, the same
    /// value as the first test.
    /// </summary>
    internal static DropCapKind ParseWrapType(string value)
    {
        if (value == BookmarkStart.b("", 19))
            return DropCapKind.None;
        if (value == BookmarkStart.b("", 19))
            return DropCapKind.Normal;
        if (value == BookmarkStart.b("", 19))
            return DropCapKind.Margin;
        return DropCapKind.None;
    }

    /// <summary>
    /// Each DropCapKind member checked by ParseWrapType has one output string here; undefined
    /// values give an empty string.
    /// </summary>
    internal static string FormatWrapType(DropCapKind value)
    {
        switch (value)
        {
            case DropCapKind.None:
                return BookmarkStart.b("", 17);
            case DropCapKind.Normal:
                return BookmarkStart.b("", 17);
            case DropCapKind.Margin:
                return BookmarkStart.b("", 17);
            default:
                return "";
        }
    }

    internal static VerticalPosition ParseVerticalPosition(string Text)
    {
        // The assignment expression builds the table only while LookupTables.VerticalPositionMap
        // is null and stores it there, so later calls reuse one dictionary; if two threads make
        // the first call together, each may build a table, and whichever is stored holds the same
        // six entries.
        var dictionary =
          LookupTables.VerticalPositionMap =
          LookupTables.VerticalPositionMap ??
          new Dictionary<string, int>(6) {
            { BookmarkStart.b("", 10), 0},
            { BookmarkStart.b("", 10), 1},
            { BookmarkStart.b("", 10), 2},
            { BookmarkStart.b("", 10), 3},
            { BookmarkStart.b("", 10), 4},
            { BookmarkStart.b("", 10), 5}
          };

        int num;
        // Dictionary lookups throw on a null key, so null text is screened out here and falls
        // through to None.
        if (
          Text != null &&
          dictionary.TryGetValue(Text, out num)
        )
        {
            // The stored integer is only an index into this switch, so the dictionary values 0 to
            // 5 must stay in step with these cases when entries are added or reordered.
            switch (num)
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
        // None is returned only for null or unmatched text, because no dictionary index maps to
        // it.
        return VerticalPosition.None;
    }

    /// <summary>
    /// VerticalPosition.None has no case here, so it formats as an empty string, just like an
    /// undefined value.
    /// </summary>
    internal static string FormatVerticalPosition(VerticalPosition Text)
    {
        switch (Text)
        {
            case VerticalPosition.Top:
                return BookmarkStart.b("", 19);
            case VerticalPosition.Center:
                return BookmarkStart.b("", 19);
            case VerticalPosition.Bottom:
                return BookmarkStart.b("", 19);
            case VerticalPosition.Inside:
                return BookmarkStart.b("", 19);
            case VerticalPosition.Outside:
                return BookmarkStart.b("", 19);
            case VerticalPosition.Inline:
                return BookmarkStart.b("", 19);
            default:
                return "";
        }
    }

    /// <summary>
    /// Only five strings are recognised; null or unmatched text yields HorizontalPosition.None.
    /// </summary>
    internal static HorizontalPosition ParseHorizontalPosition(string Text)
    {
        if (Text == BookmarkStart.b("", 16))
            return HorizontalPosition.Center;
        if (Text == BookmarkStart.b("", 16))
            return HorizontalPosition.Right;
        if (Text == BookmarkStart.b("", 16))
            return HorizontalPosition.Inside;
        if (Text == BookmarkStart.b("", 16))
            return HorizontalPosition.Outside;
        if (Text == BookmarkStart.b("", 16))
            return HorizontalPosition.Left;
        return HorizontalPosition.None;
    }

    /// <summary>
    /// HorizontalPosition.None has no case and formats as an empty string.
    /// </summary>
    internal static string FormatHorizontalPosition(HorizontalPosition Text)
    {
        switch (Text)
        {
            case HorizontalPosition.Center:
                return BookmarkStart.b("", 16);
            case HorizontalPosition.Inside:
                return BookmarkStart.b("", 16);
            case HorizontalPosition.Left:
                return BookmarkStart.b("", 16);
            case HorizontalPosition.Outside:
                return BookmarkStart.b("", 16);
            case HorizontalPosition.Right:
                return BookmarkStart.b("", 16);
            default:
                return "";
        }
    }

    /// <summary>
    /// Page is returned both for its own string and for any unmatched text, so callers cannot tell
    /// the two apart.
    /// </summary>
    internal static FrameHorzAnchor ParseFrameHorzAnchor(string Text)
    {
        if (Text == BookmarkStart.b("", 10))
            return FrameHorzAnchor.Column;
        if (Text == BookmarkStart.b("", 10))
            return FrameHorzAnchor.Margin;
        if (Text == BookmarkStart.b("", 10))
            return FrameHorzAnchor.Page;
        return FrameHorzAnchor.Page;
    }

    /// <summary>
    /// Takes a raw byte rather than a FrameHorzAnchor; only 0, 1 and 2 produce text, and any other
    /// byte gives an empty string.
    /// </summary>
    internal static string FormatFrameHorzAnchor(byte value)
    {
        switch (value)
        {
            case 0:
                return BookmarkStart.b("", 11);
            case 1:
                return BookmarkStart.b("", 11);
            case 2:
                return BookmarkStart.b("", 11);
            default:
                return "";
        }
    }

    /// <summary>
    /// As with the horizontal anchor, Page doubles as the result for unmatched text.
    /// </summary>
    internal static FrameVertAnchor ParseFrameVertAnchor(string Text)
    {
        if (Text == BookmarkStart.b("", 13))
            return FrameVertAnchor.Text;
        if (Text == BookmarkStart.b("", 13))
            return FrameVertAnchor.Margin;
        if (Text == BookmarkStart.b("", 13))
            return FrameVertAnchor.Page;
        return FrameVertAnchor.Page;
    }

    /// <summary>
    /// Only bytes 0, 1 and 2 produce text; any other byte gives an empty string.
    /// </summary>
    internal static string FormatFrameVertAnchor(byte value)
    {
        switch (value)
        {
            case 0:
                return BookmarkStart.b("", 7);
            case 1:
                return BookmarkStart.b("", 7);
            case 2:
                return BookmarkStart.b("", 7);
            default:
                return "";
        }
    }

    internal static FrameWrapType2 ParseTextWrapStyle(string value)
    {
        // Cached in LookupTables.TextWrapStyleMap on first use, like the vertical position table;
        // it holds seven keys for six distinct FrameWrapType2 results.
        var dictionary =
          LookupTables.TextWrapStyleMap =
          LookupTables.TextWrapStyleMap ??
          new Dictionary<string, int>(7) {
            { BookmarkStart.b("", 11), 0},
            { BookmarkStart.b("", 11), 1},
            { BookmarkStart.b("", 11), 2},
            { BookmarkStart.b("", 11), 3},
            { BookmarkStart.b("", 11), 4},
            { BookmarkStart.b("", 11), 5},
            { BookmarkStart.b("", 11), 6}
          };

        int num;
        if (
          value != null &&
          dictionary.TryGetValue(value, out num)
        )
        {
            // Indexes 1 and 2 both yield Around, and index 6 as well as any null or unmatched
            // value yields Auto.
            switch (num)
            {
                case 0:
                    return FrameWrapType2.NotBeside;
                case 1:
                    return FrameWrapType2.Around;
                case 2:
                    return FrameWrapType2.Around;
                case 3:
                    return FrameWrapType2.None;
                case 4:
                    return FrameWrapType2.Tight;
                case 5:
                    return FrameWrapType2.Through;
                case 6:
                    return FrameWrapType2.Auto;
            }
        }
        return FrameWrapType2.Auto;
    }

    /// <summary>
    /// Around is the one value with two spellings: alternate true takes the branch that returns
    /// first, false the one after it, so a writer can reproduce whichever form it needs.
    /// </summary>
    internal static string FormatTextWrapStyle(FrameWrapType2 value, bool alternate)
    {
        switch (value)
        {
            case FrameWrapType2.NotBeside:
                return BookmarkStart.b("", 8);
            case FrameWrapType2.Around:
                if (alternate)
                {
                    return BookmarkStart.b("", 8);
                }
                return BookmarkStart.b("", 8);
            case FrameWrapType2.None:
                return BookmarkStart.b("", 8);
            case FrameWrapType2.Auto:
                return BookmarkStart.b("", 8);
            case FrameWrapType2.Tight:
                return BookmarkStart.b("", 8);
            case FrameWrapType2.Through:
                return BookmarkStart.b("", 8);
        }
        return "";
    }

    /// <summary>
    /// The third and fourth tests both yield AtLeast, and unmatched text yields Auto, the same as
    /// the first test.
    /// </summary>
    internal static FrameHeightRule2 ParseFrameStyle(string value)
    {
        if (value == BookmarkStart.b("", 1))
            return FrameHeightRule2.Auto;
        if (value == BookmarkStart.b("", 1))
            return FrameHeightRule2.Exact;
        if (value == BookmarkStart.b("", 1))
            return FrameHeightRule2.AtLeast;
        if (value == BookmarkStart.b("", 1))
            return FrameHeightRule2.AtLeast;
        return FrameHeightRule2.Auto;
    }

    /// <summary>
    /// alternate matters only for AtLeast; for example FormatFrameStyle(AtLeast, true) returns
    /// inside the if block, while false returns the string that follows it.
    /// </summary>
    internal static string FormatFrameStyle(FrameHeightRule2 value, bool alternate)
    {
        switch (value)
        {
            case FrameHeightRule2.Auto:
                return BookmarkStart.b("", 10);
            case FrameHeightRule2.AtLeast:
                if (alternate)
                {
                    return BookmarkStart.b("", 10);
                }
                return BookmarkStart.b("", 10);
            case FrameHeightRule2.Exact:
                return BookmarkStart.b("", 10);
        }
        return "";
    }

    /// <summary>
    /// The third and fourth tests and unmatched text all yield AtLeast, so any unrecognised text is
    /// read as AtLeast.
    /// </summary>
    internal static LineSpacingRule ParseLineSpacingRule(string value)
    {
        if (value == BookmarkStart.b("", 18))
            return LineSpacingRule.Multiple;
        if (value == BookmarkStart.b("", 18))
            return LineSpacingRule.Exactly;
        if (value == BookmarkStart.b("", 18))
            return LineSpacingRule.AtLeast;
        if (value == BookmarkStart.b("", 18))
            return LineSpacingRule.AtLeast;
        return LineSpacingRule.AtLeast;
    }

    /// <summary>
    /// Only AtLeast, which ParseLineSpacingRule reaches from two strings, uses alternate to choose
    /// between two output strings.
    /// </summary>
    internal static string FormatLineSpacingRule(LineSpacingRule value, bool alternate)
    {
        switch (value)
        {
            case LineSpacingRule.AtLeast:
                if (alternate)
                {
                    return BookmarkStart.b("", 4);
                }
                return BookmarkStart.b("", 4);
            case LineSpacingRule.Exactly:
                return BookmarkStart.b("", 4);
            case LineSpacingRule.Multiple:
                return BookmarkStart.b("", 4);
        }
        return "";
    }

    internal static HorizontalAlignment ParseHorizontalAlignment(string value, bool alternate)
    {
        // Cached in LookupTables.HorizontalAlignmentMap on first use; the seven keys map to
        // indexes 0 to 6 used by the switch below.
        var dictionary =
          LookupTables.HorizontalAlignmentMap =
          LookupTables.HorizontalAlignmentMap ??
          new Dictionary<string, int>(7) {
            { BookmarkStart.b("", 18), 0},
            { BookmarkStart.b("", 18), 1},
            { BookmarkStart.b("", 18), 2},
            { BookmarkStart.b("", 18), 3},
            { BookmarkStart.b("", 18), 4},
            { BookmarkStart.b("", 18), 5},
            { BookmarkStart.b("", 18), 6}
          };

        int num;
        if (
          value != null &&
          dictionary.TryGetValue(value, out num)
        )
        {
            // alternate swaps two entries: index 1 gives Right when alternate is true and Left
            // when false, while index 3 gives Left when true and Right when false; indexes 0, 2,
            // 4, 5 and 6 ignore the flag. For example, the key stored with index 3 parsed with
            // alternate false returns Right.
            switch (num)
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
            }
        }
        // Null or unmatched text yields Left, the same as index 0.
        return HorizontalAlignment.Left;
    }

    /// <summary>
    /// Left and Right each have two output strings chosen by alternate, matching the two swapped
    /// entries in ParseHorizontalAlignment; Center, Justify and Distribute ignore the flag.
    /// </summary>
    internal static string FormatHorizontalAlignment(HorizontalAlignment value, bool alternate)
    {
        switch (value)
        {
            case HorizontalAlignment.Left:
                if (alternate)
                {
                    return BookmarkStart.b("", 19);
                }
                return BookmarkStart.b("", 19);
            case HorizontalAlignment.Center:
                return BookmarkStart.b("", 19);
            case HorizontalAlignment.Right:
                if (alternate)
                {
                    return BookmarkStart.b("", 19);
                }
                return BookmarkStart.b("", 19);
            case HorizontalAlignment.Justify:
                return BookmarkStart.b("", 19);
            case HorizontalAlignment.Distribute:
                return BookmarkStart.b("", 19);
        }
        return "";
    }

    internal static TabLeader ParseTabLeader(string value)
    {
        // Cached in LookupTables.TabLeaderMap on first use; seven keys map to six TabLeader
        // results.
        var dictionary =
          LookupTables.TabLeaderMap =
          LookupTables.TabLeaderMap ??
          new Dictionary<string, int>(7) {
            { BookmarkStart.b("", 9), 0},
            { BookmarkStart.b("", 9), 1},
            { BookmarkStart.b("", 9), 2},
            { BookmarkStart.b("", 9), 3},
            { BookmarkStart.b("", 9), 4},
            { BookmarkStart.b("", 9), 5},
            { BookmarkStart.b("", 9), 6}
          };

        int num;
        if (
          value != null &&
          dictionary.TryGetValue(value, out num)
        )
        {
            // Indexes 5 and 6 both yield MiddleDot; null or unmatched text yields NoLeader, the
            // same as index 0.
            switch (num)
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
        }
        return TabLeader.NoLeader;
    }

    /// <summary>
    /// alternate only affects MiddleDot, the one leader that ParseTabLeader reaches from two
    /// strings.
    /// </summary>
    internal static string FormatTabLeader(TabLeader value, bool alternate)
    {
        switch (value)
        {
            case TabLeader.NoLeader:
                return BookmarkStart.b("", 8);
            case TabLeader.Dotted:
                return BookmarkStart.b("", 8);
            case TabLeader.Hyphenated:
                return BookmarkStart.b("", 8);
            case TabLeader.Single:
                return BookmarkStart.b("", 8);
            case TabLeader.Heavy:
                return BookmarkStart.b("", 8);
            case TabLeader.MiddleDot:
                if (alternate)
                {
                    return BookmarkStart.b("", 8);
                }
                return BookmarkStart.b("", 8);
        }
        return "";
    }

    internal static TabJustification ParseTabJustification(string value)
    {
        // Cached in LookupTables.TabJustificationMap on first use; the capacity of 10 equals the
        // number of keys.
        var dictionary =
          LookupTables.TabJustificationMap =
          LookupTables.TabJustificationMap ??
          new Dictionary<string, int>(10) {
            { BookmarkStart.b("", 2), 0},
            { BookmarkStart.b("", 2), 1},
            { BookmarkStart.b("", 2), 2},
            { BookmarkStart.b("", 2), 3},
            { BookmarkStart.b("", 2), 4},
            { BookmarkStart.b("", 2), 5},
            { BookmarkStart.b("", 2), 6},
            { BookmarkStart.b("", 2), 7},
            { BookmarkStart.b("", 2), 8},
            { BookmarkStart.b("", 2), 9}
          };

        int num;
        if (
          value != null &&
          dictionary.TryGetValue(value, out num)
        )
        {
            // Three pairs of indexes share a result: 1 and 2 give Left, 4 and 5 give Right, 8 and
            // 9 give List; null or unmatched text gives Clear, as index 0 does.
            switch (num)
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
        }
        return TabJustification.Clear;
    }

    /// <summary>
    /// Only List uses alternate; Left and Right, though each parsed from two strings, always format
    /// to one string each, so either spelling is written back as the same text.
    /// </summary>
    internal static string FormatTabJustification(TabJustification value, bool alternate)
    {
        switch (value)
        {
            case TabJustification.Left:
                return BookmarkStart.b("", 0);
            case TabJustification.Centered:
                return BookmarkStart.b("", 0);
            case TabJustification.Right:
                return BookmarkStart.b("", 0);
            case TabJustification.Decimal:
                return BookmarkStart.b("", 0);
            case TabJustification.Bar:
                return BookmarkStart.b("", 0);
            case TabJustification.List:
                if (alternate)
                {
                    return BookmarkStart.b("", 0);
                }
                return BookmarkStart.b("", 0);
            case TabJustification.Clear:
                return BookmarkStart.b("", 0);
        }
        return "";
    }
}
