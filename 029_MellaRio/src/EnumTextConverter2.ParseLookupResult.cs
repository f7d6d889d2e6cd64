/*
 * Converts between text and several enums (ItemKind, ColorValue, DashStyle2, SummaryType,
 * Alignment9, ZoomLevel2), and between text and the integers 0 to 11. Every string it uses is
 * obtained at run time through RecordTableEnumerator.b. The Parse and Classify methods compare the
 * input with those strings and fall back to a fixed default on null or unmatched text. The
 * Describe and Format methods go the other way and return a string for an enum value or index. Two
 * parsers keep a dictionary in a shared LookupTables field that is built on the first call and
 * reused afterwards, and FormatIndexResolved chains FormatIndex into NormalizeName.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2
{
    /// <summary>
    /// Returns Kind5 for null text, for text not in the table, and for the unreachable default
    /// branch, so callers cannot tell unknown input apart from a real Kind5 result.
    /// </summary>
    internal static ItemKind ParseLookupResult(string text)
    {
        if (text == null)
        {
            return ItemKind.Kind5;
        }
        // The table is built only when the shared field is still null, so later calls skip the
        // seven decodings and reuse the stored dictionary.
        if (LookupTables.LookupTable171 == null)
        {
            // The capacity of 7 matches the seven entries added below, and Add throws if two
            // decoded keys are equal, so these keys must stay distinct.
            Dictionary<string, int> table = new Dictionary<string, int>(7);
            table.Add(RecordTableEnumerator.b("鴮ꓰ䲲膴夶끸↺软㐼", 0), 0);
            table.Add(RecordTableEnumerator.b("鴮ꓰ䲲朴夶끸⸺软㐼", 0), 1);
            table.Add(RecordTableEnumerator.b("鴮ꓰ䲲脴夶쀸⼺软㐼", 0), 2);
            table.Add(RecordTableEnumerator.b("鴮ꓰ䲲蔴夶쀸⤺软㐼", 0), 3);
            table.Add(RecordTableEnumerator.b("鴮ꓰ䲲脴夶Ḹ₺软㐼", 0), 4);
            table.Add(RecordTableEnumerator.b("鴮ꓰ䲲朴夶®㸺软㐼", 0), 5);
            table.Add(RecordTableEnumerator.b("鴮ꓰ䲲蔴夶­㤺软㐼", 0), 6);
            // The table is published only after it is fully filled, so a reader that sees a
            // non-null field finds all seven keys.
            LookupTables.LookupTable171 = table;
        }
        int index;
        // This uses the default string comparer, so the match is ordinal and case-sensitive.
        if (!LookupTables.LookupTable171.TryGetValue(text, out index))
        {
            return ItemKind.Kind5;
        }
        // The stored integers are positions, not enum values, and the switch remaps them: for
        // example, text stored with 3 returns Kind6 and text stored with 6 returns Kind0.
        switch (index)
        {
            case 0:
                return ItemKind.Kind7;
            case 1:
                return ItemKind.Kind1;
            case 2:
                return ItemKind.Kind8;
            case 3:
                return ItemKind.Kind6;
            case 4:
                return ItemKind.Kind3;
            case 5:
                return ItemKind.Kind9;
            case 6:
                return ItemKind.Kind0;
            default:
                return ItemKind.Kind5;
        }
    }

    /// <summary>
    /// Calls name.Equals directly, so a null name throws NullReferenceException instead of
    /// returning a fallback.
    /// </summary>
    internal static int MatchIndex(string name)
    {
        // The tests run in order and the first match wins, so a string tested under several
        // indices always yields the lowest of them.
        if (name.Equals(RecordTableEnumerator.b("ِ惒䍔수린핖", 15)) || name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)))
        {
            return 0;
        }
        if (name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)) || name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)))
        {
            return 1;
        }
        if (name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)) || name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)))
        {
            return 2;
        }
        if (name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)) || name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)))
        {
            return 3;
        }
        if (name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)))
        {
            return 4;
        }
        if (name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)))
        {
            return 5;
        }
        if (name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)))
        {
            return 6;
        }
        if (name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)))
        {
            return 7;
        }
        if (name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)))
        {
            return 8;
        }
        if (name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)))
        {
            return 9;
        }
        if (name.Equals(RecordTableEnumerator.b("ِ惒䍔쁨Ḱ맲Ř랴쁶᝸괺벼", 15)))
        {
            return 10;
        }
        // Any name that matched none of the tests gets 11, the last value in the range that
        // FormatIndex accepts.
        return 11;
    }

    /// <summary>
    /// Covers the same 0 to 11 range that MatchIndex produces. Any other integer, negative ones
    /// included, takes the default branch and still returns a string, never throws.
    /// </summary>
    internal static string FormatIndex(int index)
    {
        switch (index)
        {
            case 0:
                return RecordTableEnumerator.b("", 11);
            case 1:
                return RecordTableEnumerator.b("", 11);
            case 2:
                return RecordTableEnumerator.b("", 11);
            case 3:
                return RecordTableEnumerator.b("", 11);
            case 4:
                return RecordTableEnumerator.b("", 11);
            case 5:
                return RecordTableEnumerator.b("", 11);
            case 6:
                return RecordTableEnumerator.b("", 11);
            case 7:
                return RecordTableEnumerator.b("", 11);
            case 8:
                return RecordTableEnumerator.b("", 11);
            case 9:
                return RecordTableEnumerator.b("", 11);
            case 10:
                return RecordTableEnumerator.b("", 11);
            case 11:
                return RecordTableEnumerator.b("", 11);
            default:
                return RecordTableEnumerator.b("", 11);
        }
    }

    /// <summary>
    /// Normalization is applied after the lookup, so a FormatIndex result that equals one of
    /// NormalizeName's tested strings is replaced, and any other result is returned as is.
    /// </summary>
    internal static string FormatIndexResolved(int index)
    {
        string name = FormatIndex(index);
        return NormalizeName(name);
    }

    /// <summary>
    /// Uses the string == operator, which compares values and accepts null, so a null name fails
    /// every test and comes back as null.
    /// </summary>
    internal static string NormalizeName(string name)
    {
        if (name == RecordTableEnumerator.b("䤲戲փԤࢾ䑬셮走㡲鯴ꍶ挸集", 14))
        {
            return RecordTableEnumerator.b("", 14);
        }
        if (name == RecordTableEnumerator.b("䤲戲փԤࢾ䑬셮走㡲鯴ꍶ挸集", 14))
        {
            return RecordTableEnumerator.b("", 14);
        }
        if (name == RecordTableEnumerator.b("䤲戲փԤࢾ䑬셮走㡲鯴ꍶ挸集", 14))
        {
            return RecordTableEnumerator.b("", 14);
        }
        if (name == RecordTableEnumerator.b("䤲戲փԤࢾ䑬셮走㡲鯴ꍶ挸集", 14))
        {
            return RecordTableEnumerator.b("", 14);
        }
        // Text that matches none of the tested names passes through unchanged.
        return name;
    }

    /// <summary>
    /// Null and unmatched text both give Value3, which is also the default in DescribeOutcome.
    /// </summary>
    internal static ColorValue ClassifySearch(string text)
    {
        if (text == null)
        {
            return ColorValue.Value3;
        }
        // The tests run in order and the first equal string decides the result.
        if (text == RecordTableEnumerator.b("ᜨ𮃮呲ꤔ桶岸≺╼", 0))
        {
            return ColorValue.Value2;
        }
        if (text == RecordTableEnumerator.b("ᜨ𮃮呲ꤔ桶岸≺╼", 0))
        {
            return ColorValue.Value1;
        }
        if (text == RecordTableEnumerator.b("ᜨ𮃮呲ꤔ桶岸≺╼", 0))
        {
            return ColorValue.Value0;
        }
        return ColorValue.Value3;
    }

    /// <summary>
    /// The default branch also covers integers cast to ColorValue that name no declared member.
    /// </summary>
    internal static string DescribeOutcome(ColorValue value)
    {
        switch (value)
        {
            case ColorValue.Value0:
                return RecordTableEnumerator.b("", 1);
            case ColorValue.Value1:
                return RecordTableEnumerator.b("", 1);
            case ColorValue.Value2:
                return RecordTableEnumerator.b("", 1);
            default:
                return RecordTableEnumerator.b("", 1);
        }
    }

    /// <summary>
    /// Null and unmatched text both give Style0, the same value returned by the second test.
    /// </summary>
    internal static DashStyle2 ClassifyValidation(string text)
    {
        if (text == null)
        {
            return DashStyle2.Style0;
        }
        if (text == RecordTableEnumerator.b("䒑밝깱駍⸱ᣵ穹佽跁웅갉㒍蒏", 12))
        {
            return DashStyle2.Style4;
        }
        if (text == RecordTableEnumerator.b("䒑밝깱駍⸱ᣵ穹佽跁웅갉㒍蒏", 12))
        {
            return DashStyle2.Style0;
        }
        if (text == RecordTableEnumerator.b("䒑밝깱駍⸱ᣵ穹佽跁웅갉㒍蒏", 12))
        {
            return DashStyle2.Style3;
        }
        if (text == RecordTableEnumerator.b("䒑밝깱駍⸱ᣵ穹佽跁웅갉㒍蒏", 12))
        {
            return DashStyle2.Style2;
        }
        if (text == RecordTableEnumerator.b("䒑밝깱駍⸱ᣵ穹佽跁웅갉㒍蒏", 12))
        {
            return DashStyle2.Style1;
        }
        return DashStyle2.Style0;
    }

    /// <summary>
    /// Each DashStyle2 member has its own case, and the default handles values outside the declared
    /// members.
    /// </summary>
    internal static string DescribeValidation(DashStyle2 value)
    {
        switch (value)
        {
            case DashStyle2.Style0:
                return RecordTableEnumerator.b("", 17);
            case DashStyle2.Style1:
                return RecordTableEnumerator.b("", 17);
            case DashStyle2.Style2:
                return RecordTableEnumerator.b("", 17);
            case DashStyle2.Style3:
                return RecordTableEnumerator.b("", 17);
            case DashStyle2.Style4:
                return RecordTableEnumerator.b("", 17);
            default:
                return RecordTableEnumerator.b("", 17);
        }
    }

    /// <summary>
    /// Null and unmatched text both give Type1, the same value returned by the second test.
    /// </summary>
    internal static SummaryType ClassifyStatus(string text)
    {
        if (text == null)
        {
            return SummaryType.Type1;
        }
        if (text == RecordTableEnumerator.b("䙍㷏渑끙㭛譝䨟糡䱣䊥艧Ꙩ", 0))
        {
            return SummaryType.Type2;
        }
        if (text == RecordTableEnumerator.b("䙍㷏渑끙㭛譝䨟糡䱣䊥艧Ꙩ", 0))
        {
            return SummaryType.Type1;
        }
        if (text == RecordTableEnumerator.b("䙍㷏渑끙㭛譝䨟糡䱣䊥艧Ꙩ", 0))
        {
            return SummaryType.Type0;
        }
        return SummaryType.Type1;
    }

    /// <summary>
    /// The reverse of ClassifyStatus: each SummaryType member maps to a string, and the default
    /// covers undeclared values.
    /// </summary>
    internal static string DescribeStatus(SummaryType value)
    {
        switch (value)
        {
            case SummaryType.Type0:
                return RecordTableEnumerator.b("", 18);
            case SummaryType.Type1:
                return RecordTableEnumerator.b("", 18);
            case SummaryType.Type2:
                return RecordTableEnumerator.b("", 18);
            default:
                return RecordTableEnumerator.b("", 18);
        }
    }

    /// <summary>
    /// Follows the same cached-table pattern as ParseLookupResult, but stores its table in
    /// LookupTable172 and falls back to Alignment0.
    /// </summary>
    internal static Alignment9 ClassifyConversion(string text)
    {
        if (text == null)
        {
            return Alignment9.Alignment0;
        }
        if (LookupTables.LookupTable172 == null)
        {
            // The capacity of 6 matches the six Add calls that follow.
            Dictionary<string, int> table = new Dictionary<string, int>(6);
            table.Add(RecordTableEnumerator.b("", 9), 0);
            table.Add(RecordTableEnumerator.b("", 9), 1);
            table.Add(RecordTableEnumerator.b("", 9), 2);
            table.Add(RecordTableEnumerator.b("", 9), 3);
            table.Add(RecordTableEnumerator.b("", 9), 4);
            table.Add(RecordTableEnumerator.b("", 9), 5);
            LookupTables.LookupTable172 = table;
        }
        int index;
        if (!LookupTables.LookupTable172.TryGetValue(text, out index))
        {
            return Alignment9.Alignment0;
        }
        // Index 2 maps to Alignment0, the same value used for null and missing text, so those
        // three cases give one result.
        switch (index)
        {
            case 0:
                return Alignment9.Alignment5;
            case 1:
                return Alignment9.Alignment3;
            case 2:
                return Alignment9.Alignment0;
            case 3:
                return Alignment9.Alignment4;
            case 4:
                return Alignment9.Alignment2;
            case 5:
                return Alignment9.Alignment1;
            default:
                return Alignment9.Alignment0;
        }
    }

    /// <summary>
    /// Each Alignment9 member has its own case, and the default covers values outside the declared
    /// members.
    /// </summary>
    internal static string DescribeConversion(Alignment9 value)
    {
        switch (value)
        {
            case Alignment9.Alignment0:
                return RecordTableEnumerator.b("", 19);
            case Alignment9.Alignment1:
                return RecordTableEnumerator.b("", 19);
            case Alignment9.Alignment2:
                return RecordTableEnumerator.b("", 19);
            case Alignment9.Alignment3:
                return RecordTableEnumerator.b("", 19);
            case Alignment9.Alignment4:
                return RecordTableEnumerator.b("", 19);
            case Alignment9.Alignment5:
                return RecordTableEnumerator.b("", 19);
            default:
                return RecordTableEnumerator.b("", 19);
        }
    }

    /// <summary>
    /// Null and unmatched text both give Level1, the same value returned by the second test, and
    /// the tests run in order with the first match winning.
    /// </summary>
    internal static ZoomLevel2 ClassifyScan(string text)
    {
        if (text == null)
        {
            return ZoomLevel2.Level1;
        }
        if (text == RecordTableEnumerator.b("ὁ𭹖庨ࡪᠤ楦̨ପ", 3))
        {
            return ZoomLevel2.Level2;
        }
        if (text == RecordTableEnumerator.b("ὁ𭹖庨ࡪᠤ楦̨ପ", 3))
        {
            return ZoomLevel2.Level1;
        }
        if (text == RecordTableEnumerator.b("ὁ𭹖庨ࡪᠤ楦̨ପ", 3))
        {
            return ZoomLevel2.Level0;
        }
        return ZoomLevel2.Level1;
    }
}
