/*
 * Converts between text and layout enums (text alignment, drop caps, frame anchors, wrapping and
 * sizing, line spacing, paragraph alignment, tab leaders and tab stops) in both directions. Each
 * Parse method maps a string to an enum value and falls back to a fixed default on null or
 * unmatched input, so it never throws for unknown text. The longer Parse methods build a
 * string-to-index Dictionary the first time they run, keep it in a LookupTables field (phd, phe,
 * phf, phg or phh, one per method) and reuse it on later calls. The other Parse methods compare
 * against each candidate in turn. Each Format method maps an enum value or byte code back to a
 * string and returns "" for values it has no case for.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

/// <summary>
/// Holds only static conversion methods and no state of its own; the cached lookup tables live in
/// LookupTables.
/// </summary>
internal class EnumTextConverter
{
    /// <summary>
    /// The private constructor keeps callers from creating instances, so every member is reached
    /// through the type.
    /// </summary>
    private EnumTextConverter()
    {
    }

    /// <summary>
    /// Tests the input against five candidates in order and returns the enum for the first exact
    /// match; null and unmatched text both give Auto.
    /// </summary>
    internal static TextAlignment ParseTextAlignment(string value)
    {
        // The same key goes to every ColumnCollection.b call in this method, and each of the other
        // methods sets its own key the same way.
        int stringKey = 19;
        string text = value;
        // Null is handled before any comparison and gives the same result as the final fallback.
        if (text == null)
        {
            return TextAlignment.Auto;
        }
        // The string == operator compares ordinally and is case-sensitive, so text that differs
        // only in letter case falls through to the default.
        if (text == ColumnCollection.b("", stringKey))
        {
            return TextAlignment.Top;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return TextAlignment.Center;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return TextAlignment.Baseline;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return TextAlignment.Bottom;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return TextAlignment.Auto;
        }
        // Reached when no candidate matched, so unknown text quietly becomes Auto rather than
        // raising an error.
        return TextAlignment.Auto;
    }

    /// <summary>
    /// Writes each of the five handled values as its member name; any other value, such as an
    /// undefined integer cast to the enum, yields an empty string.
    /// </summary>
    internal static string FormatTextAlignment(TextAlignment align)
    {
        switch (align)
        {
        case TextAlignment.Top:
            return "Top";
        case TextAlignment.Center:
            return "Center";
        case TextAlignment.Baseline:
            return "Baseline";
        case TextAlignment.Bottom:
            return "Bottom";
        case TextAlignment.Auto:
            return "Auto";
        default:
            return "";
        }
    }

    /// <summary>
    /// Three ordered comparisons; null, the first candidate and any unmatched text all give None.
    /// </summary>
    internal static DropCapPosition ParseDropCapPosition(string value)
    {
        int stringKey = 16;
        string text = value;
        if (text == null)
        {
            return DropCapPosition.None;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return DropCapPosition.None;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return DropCapPosition.Normal;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return DropCapPosition.Margin;
        }
        return DropCapPosition.None;
    }

    /// <summary>
    /// Writes the three handled positions by name and returns "" for anything else.
    /// </summary>
    internal static string FormatDropCapPosition(DropCapPosition drp)
    {
        switch (drp)
        {
        case DropCapPosition.None:
            return "None";
        case DropCapPosition.Normal:
            return "Normal";
        case DropCapPosition.Margin:
            return "Margin";
        default:
            return "";
        }
    }

    /// <summary>
    /// Uses a cached dictionary that maps six strings to indexes 0 to 5, then turns the index into
    /// an enum value with a switch.
    /// </summary>
    internal static FrameVerticalAlign ParseFrameVerticalAlign(string value)
    {
        // The same key is passed to all six ColumnCollection.b calls that build the table keys.
        int stringKey = 9;
        string text = value;
        if (text == null)
        {
            // A null input returns early because Dictionary.TryGetValue would throw
            // ArgumentNullException on a null key.
            return FrameVerticalAlign.Inline;
        }
        // The table is built only on the first call and stored in LookupTables.phd, and every
        // later call reuses it. Dictionary.Add throws on a repeated key, so the six key strings
        // must all differ.
        if (LookupTables.phd == null)
        {
            // The capacity of 6 matches the six entries added below.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add(ColumnCollection.b("", stringKey), 0);
            dictionary.Add(ColumnCollection.b("", stringKey), 1);
            dictionary.Add(ColumnCollection.b("", stringKey), 2);
            dictionary.Add(ColumnCollection.b("", stringKey), 3);
            dictionary.Add(ColumnCollection.b("", stringKey), 4);
            dictionary.Add(ColumnCollection.b("", stringKey), 5);
            LookupTables.phd = dictionary;
        }
        int index;
        // The dictionary uses the default string comparer, which is ordinal and case-sensitive.
        // Text that is not a key returns Inline without reaching the switch.
        if (!LookupTables.phd.TryGetValue(text, out index))
        {
            return FrameVerticalAlign.Inline;
        }
        // For example, text equal to the key added with index 3 gives Inside. Index 5, and any
        // index outside 0 to 5, gives Inline.
        switch (index)
        {
        case 0:
            return FrameVerticalAlign.Top;
        case 1:
            return FrameVerticalAlign.Center;
        case 2:
            return FrameVerticalAlign.Bottom;
        case 3:
            return FrameVerticalAlign.Inside;
        case 4:
            return FrameVerticalAlign.Outside;
        default:
            return FrameVerticalAlign.Inline;
        }
    }

    /// <summary>
    /// Every handled value except Center is written as a literal member name, while Center's text
    /// comes from a ColumnCollection.b call.
    /// </summary>
    internal static string FormatFrameVerticalAlign(FrameVerticalAlign vs)
    {
        int stringKey = 4;
        switch (vs)
        {
        case FrameVerticalAlign.Top:
            return "Top";
        case FrameVerticalAlign.Center:
            return ColumnCollection.b("", stringKey);
        case FrameVerticalAlign.Bottom:
            return "Bottom";
        case FrameVerticalAlign.Inside:
            return "Inside";
        case FrameVerticalAlign.Outside:
            return "Outside";
        case FrameVerticalAlign.Inline:
            return "Inline";
        default:
            return "";
        }
    }

    /// <summary>
    /// Five ordered comparisons; null, the fifth candidate and unmatched text all give Left.
    /// </summary>
    internal static PageNumberAlignment ParsePageNumberAlignment(string value)
    {
        int stringKey = 9;
        string text = value;
        if (text == null)
        {
            return PageNumberAlignment.Left;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return PageNumberAlignment.Center;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return PageNumberAlignment.Right;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return PageNumberAlignment.Inside;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return PageNumberAlignment.Outside;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return PageNumberAlignment.Left;
        }
        return PageNumberAlignment.Left;
    }

    /// <summary>
    /// Writes each of the five handled alignments by name; any other value yields "".
    /// </summary>
    internal static string FormatPageNumberAlignment(PageNumberAlignment pa)
    {
        switch (pa)
        {
        case PageNumberAlignment.Right:
            return "Right";
        case PageNumberAlignment.Center:
            return "Center";
        case PageNumberAlignment.Left:
            return "Left";
        case PageNumberAlignment.Outside:
            return "Outside";
        case PageNumberAlignment.Inside:
            return "Inside";
        default:
            return "";
        }
    }

    /// <summary>
    /// Three ordered comparisons; null, the third candidate and unmatched text all give Page.
    /// </summary>
    internal static FrameHorzAnchor ParseFrameHorzAnchor(string value)
    {
        int stringKey = 8;
        string text = value;
        if (text == null)
        {
            return FrameHorzAnchor.Page;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return FrameHorzAnchor.Column;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return FrameHorzAnchor.Margin;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return FrameHorzAnchor.Page;
        }
        return FrameHorzAnchor.Page;
    }

    /// <summary>
    /// Takes a raw byte code instead of the enum. Codes 0, 1 and 2 each return the result of a
    /// ColumnCollection.b call, and every other byte returns "".
    /// </summary>
    internal static string FormatHorzAnchorCode(byte code)
    {
        int stringKey = 11;
        switch (code)
        {
        case 0:
            return ColumnCollection.b("", stringKey);
        case 1:
            return ColumnCollection.b("", stringKey);
        case 2:
            return ColumnCollection.b("", stringKey);
        default:
            return "";
        }
    }

    /// <summary>
    /// Three ordered comparisons; null, the third candidate and unmatched text all give Page.
    /// </summary>
    internal static FrameVertAnchor ParseFrameVertAnchor(string value)
    {
        int stringKey = 3;
        string text = value;
        if (text == null)
        {
            return FrameVertAnchor.Page;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return FrameVertAnchor.Text;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return FrameVertAnchor.Margin;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return FrameVertAnchor.Page;
        }
        return FrameVertAnchor.Page;
    }

    /// <summary>
    /// Works like FormatHorzAnchorCode with a different key: byte codes 0 to 2 give
    /// ColumnCollection.b results, and any other code gives "".
    /// </summary>
    internal static string FormatVertAnchorCode(byte code)
    {
        int stringKey = 5;
        switch (code)
        {
        case 0:
            return ColumnCollection.b("", stringKey);
        case 1:
            return ColumnCollection.b("", stringKey);
        case 2:
            return ColumnCollection.b("", stringKey);
        default:
            return "";
        }
    }

    /// <summary>
    /// Looks up seven strings in a cached table (LookupTables.phe). Two different keys (indexes 1
    /// and 2) both give NotBeside, so two spellings parse to the same value.
    /// </summary>
    internal static FrameTextWrap ParseFrameTextWrap(string value)
    {
        int stringKey = 8;
        string text = value;
        if (text == null)
        {
            return FrameTextWrap.None;
        }
        // Built once on the first call and reused afterwards. The seven keys must be distinct or
        // Dictionary.Add throws.
        if (LookupTables.phe == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add(ColumnCollection.b("", stringKey), 0);
            dictionary.Add(ColumnCollection.b("", stringKey), 1);
            dictionary.Add(ColumnCollection.b("", stringKey), 2);
            dictionary.Add(ColumnCollection.b("", stringKey), 3);
            dictionary.Add(ColumnCollection.b("", stringKey), 4);
            dictionary.Add(ColumnCollection.b("", stringKey), 5);
            dictionary.Add(ColumnCollection.b("", stringKey), 6);
            LookupTables.phe = dictionary;
        }
        int index;
        // Unknown text returns None, the same as null and as index 6.
        if (!LookupTables.phe.TryGetValue(text, out index))
        {
            return FrameTextWrap.None;
        }
        switch (index)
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
        default:
            return FrameTextWrap.None;
        }
    }

    /// <summary>
    /// multiParagraph matters only for NotBeside: true gives the literal "NotBeside", and false
    /// gives a ColumnCollection.b result. All other handled values ignore the flag.
    /// </summary>
    internal static string FormatFrameTextWrap(FrameTextWrap fwt, bool multiParagraph)
    {
        int stringKey = 4;
        switch (fwt)
        {
        case FrameTextWrap.Auto:
            return "Auto";
        case FrameTextWrap.NotBeside:
            if (multiParagraph)
            {
                return "NotBeside";
            }
            return ColumnCollection.b("", stringKey);
        case FrameTextWrap.Around:
            return "Around";
        case FrameTextWrap.None:
            return "None";
        case FrameTextWrap.Tight:
            return "Tight";
        case FrameTextWrap.Through:
            return "Through";
        default:
            return "";
        }
    }

    /// <summary>
    /// Four ordered comparisons. The third and fourth candidates both give AtLeast, while null, the
    /// first candidate and unmatched text give Auto.
    /// </summary>
    internal static FrameSizeRule ParseFrameSizeRule(string value)
    {
        int stringKey = 11;
        string text = value;
        if (text == null)
        {
            return FrameSizeRule.Auto;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return FrameSizeRule.Auto;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return FrameSizeRule.Exact;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return FrameSizeRule.AtLeast;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return FrameSizeRule.AtLeast;
        }
        return FrameSizeRule.Auto;
    }

    /// <summary>
    /// multiline matters only for AtLeast: true writes "AtLeast", and false writes a
    /// ColumnCollection.b result.
    /// </summary>
    internal static string FormatFrameSizeRule(FrameSizeRule fsr, bool multiline)
    {
        int stringKey = 11;
        switch (fsr)
        {
        case FrameSizeRule.Auto:
            return "Auto";
        case FrameSizeRule.Exact:
            return "Exact";
        case FrameSizeRule.AtLeast:
            if (multiline)
            {
                return "AtLeast";
            }
            return ColumnCollection.b("", stringKey);
        default:
            return "";
        }
    }

    /// <summary>
    /// Unlike most parsers here, the default is AtLeast instead of the first-listed value. Null,
    /// the third and fourth candidates and unmatched text all end there.
    /// </summary>
    internal static LineSpacingRule ParseLineSpacingRule(string value)
    {
        int stringKey = 3;
        string text = value;
        if (text == null)
        {
            return LineSpacingRule.AtLeast;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return LineSpacingRule.Multiple;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return LineSpacingRule.Exactly;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return LineSpacingRule.AtLeast;
        }
        if (text == ColumnCollection.b("", stringKey))
        {
            return LineSpacingRule.AtLeast;
        }
        return LineSpacingRule.AtLeast;
    }

    /// <summary>
    /// The flag is tested only for AtLeast, and both of its branches return a ColumnCollection.b
    /// result. Exactly and Multiple are written as literals.
    /// </summary>
    internal static string FormatLineSpacingRule(LineSpacingRule spaceRule, bool multilineWithOnlyOneLine)
    {
        int stringKey = 7;
        switch (spaceRule)
        {
        case LineSpacingRule.AtLeast:
            if (multilineWithOnlyOneLine)
            {
                return ColumnCollection.b("", stringKey);
            }
            return ColumnCollection.b("", stringKey);
        case LineSpacingRule.Exactly:
            return "Exactly";
        case LineSpacingRule.Multiple:
            return "Multiple";
        default:
            return "";
        }
    }

    /// <summary>
    /// Uses a cached seven-entry table (LookupTables.phf), and multiParagraph changes the result
    /// for indexes 1 and 3 only. For example, index 1 gives Right when multiParagraph is true and
    /// Left when it is false, while index 3 does the reverse.
    /// </summary>
    internal static HorizontalAlignment ParseHorizontalAlignment(string value, bool multiParagraph)
    {
        int stringKey = 9;
        string text = value;
        if (text == null)
        {
            return HorizontalAlignment.Left;
        }
        // Built on the first call only; later calls with either flag value share the same table.
        if (LookupTables.phf == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add(ColumnCollection.b("", stringKey), 0);
            dictionary.Add(ColumnCollection.b("", stringKey), 1);
            dictionary.Add(ColumnCollection.b("", stringKey), 2);
            dictionary.Add(ColumnCollection.b("", stringKey), 3);
            dictionary.Add(ColumnCollection.b("", stringKey), 4);
            dictionary.Add(ColumnCollection.b("", stringKey), 5);
            dictionary.Add(ColumnCollection.b("", stringKey), 6);
            LookupTables.phf = dictionary;
        }
        int index;
        // Null was handled above, so the lookup key is never null. Text that is not a key gives
        // Left.
        if (!LookupTables.phf.TryGetValue(text, out index))
        {
            return HorizontalAlignment.Left;
        }
        switch (index)
        {
        case 0:
            return HorizontalAlignment.Left;
        case 1:
            if (multiParagraph)
            {
                return HorizontalAlignment.Right;
            }
            return HorizontalAlignment.Left;
        // Index 4 gives Right whatever the flag, index 5 gives Justify and index 6 gives
        // Distribute.
        case 2:
            return HorizontalAlignment.Center;
        case 3:
            if (multiParagraph)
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
        default:
            return HorizontalAlignment.Left;
        }
    }

    /// <summary>
    /// The flag affects Left and Right. When multilineWithOnlyOneLine is true, Left and Right are
    /// written as "Left" and "Right". When it is false, Left comes from a ColumnCollection.b call
    /// and Right is written as "Left".
    /// </summary>
    internal static string FormatHorizontalAlignment(HorizontalAlignment jc, bool multilineWithOnlyOneLine)
    {
        int stringKey = 18;
        switch (jc)
        {
        case HorizontalAlignment.Left:
            if (multilineWithOnlyOneLine)
            {
                return "Left";
            }
            return ColumnCollection.b("", stringKey);
        case HorizontalAlignment.Center:
            return "Center";
        case HorizontalAlignment.Right:
            if (!multilineWithOnlyOneLine)
            {
                return "Left";
            }
            return "Right";
        case HorizontalAlignment.Justify:
            return "Justify";
        case HorizontalAlignment.Distribute:
            return "Distribute";
        default:
            return "";
        }
    }

    /// <summary>
    /// Uses a cached seven-entry table (LookupTables.phg). Indexes 5 and 6 both give MiddleDot, and
    /// null or unknown text gives NoLeader.
    /// </summary>
    internal static TabLeader ParseTabLeader(string value)
    {
        int stringKey = 5;
        string text = value;
        if (text == null)
        {
            return TabLeader.NoLeader;
        }
        // Created once on first use. The seven keys must differ because Dictionary.Add rejects
        // duplicates.
        if (LookupTables.phg == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add(ColumnCollection.b("", stringKey), 0);
            dictionary.Add(ColumnCollection.b("", stringKey), 1);
            dictionary.Add(ColumnCollection.b("", stringKey), 2);
            dictionary.Add(ColumnCollection.b("", stringKey), 3);
            dictionary.Add(ColumnCollection.b("", stringKey), 4);
            dictionary.Add(ColumnCollection.b("", stringKey), 5);
            dictionary.Add(ColumnCollection.b("", stringKey), 6);
            LookupTables.phg = dictionary;
        }
        int index;
        if (!LookupTables.phg.TryGetValue(text, out index))
        {
            return TabLeader.NoLeader;
        }
        switch (index)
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
        default:
            return TabLeader.NoLeader;
        }
    }

    /// <summary>
    /// Only Dotted and Single are literal names. NoLeader, Hyphenated, Heavy and both MiddleDot
    /// branches return ColumnCollection.b results, and any other value gives "".
    /// </summary>
    internal static string FormatTabLeader(TabLeader tl, bool multiline)
    {
        int stringKey = 1;
        switch (tl)
        {
        case TabLeader.NoLeader:
            return ColumnCollection.b("", stringKey);
        case TabLeader.Dotted:
            return "Dotted";
        case TabLeader.Hyphenated:
            return ColumnCollection.b("", stringKey);
        case TabLeader.Single:
            return "Single";
        case TabLeader.Heavy:
            return ColumnCollection.b("", stringKey);
        case TabLeader.MiddleDot:
            if (multiline)
            {
                return ColumnCollection.b("", stringKey);
            }
            return ColumnCollection.b("", stringKey);
        default:
            return "";
        }
    }

    /// <summary>
    /// Uses a cached ten-entry table (LookupTables.phh), in which three pairs of keys share a
    /// result: indexes 1 and 2 give Left, 4 and 5 give Right, and 8 and 9 give List.
    /// </summary>
    internal static TabJustification ParseTabJustification(string value)
    {
        int stringKey = 7;
        string text = value;
        if (text == null)
        {
            return TabJustification.Clear;
        }
        // Built on the first call and kept for later calls. The capacity of 10 matches the ten
        // keys added, which must be distinct.
        if (LookupTables.phh == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
            dictionary.Add(ColumnCollection.b("", stringKey), 0);
            dictionary.Add(ColumnCollection.b("", stringKey), 1);
            dictionary.Add(ColumnCollection.b("", stringKey), 2);
            dictionary.Add(ColumnCollection.b("", stringKey), 3);
            dictionary.Add(ColumnCollection.b("", stringKey), 4);
            dictionary.Add(ColumnCollection.b("", stringKey), 5);
            dictionary.Add(ColumnCollection.b("", stringKey), 6);
            dictionary.Add(ColumnCollection.b("", stringKey), 7);
            dictionary.Add(ColumnCollection.b("", stringKey), 8);
            dictionary.Add(ColumnCollection.b("", stringKey), 9);
            LookupTables.phh = dictionary;
        }
        int index;
        // Unknown text gives Clear, the same result as null and as index 0.
        if (!LookupTables.phh.TryGetValue(text, out index))
        {
            return TabJustification.Clear;
        }
        switch (index)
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
        default:
            return TabJustification.Clear;
        }
    }

    /// <summary>
    /// Centered is written as "Center", not under its member name. List is the only value whose
    /// text comes from ColumnCollection.b, and both List branches call it with the same key.
    /// </summary>
    internal static string FormatTabJustification(TabJustification align, bool multiline)
    {
        int stringKey = 6;
        switch (align)
        {
        case TabJustification.Left:
            return "Left";
        case TabJustification.Centered:
            return "Center";
        case TabJustification.Right:
            return "Right";
        case TabJustification.Decimal:
            return "Decimal";
        case TabJustification.Bar:
            return "Bar";
        case TabJustification.List:
            if (multiline)
            {
                return ColumnCollection.b("", stringKey);
            }
            return ColumnCollection.b("", stringKey);
        // Clear is also the default for null or unknown text in ParseTabJustification.
        case TabJustification.Clear:
            return "Clear";
        default:
            return "";
        }
    }
}
