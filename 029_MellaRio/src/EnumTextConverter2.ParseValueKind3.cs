/*
 * Converts enum values of this partial class's enum types to and from their text forms, and turns
 * unmatched text into a fixed default. The ToText overloads switch on the enum value and return
 * the text that RecordTableEnumerator.b yields for that case. Most parsers compare the input
 * against b results in a fixed order and return on the first match. ParseFillPattern and
 * ParseTextEffect instead build a string-to-index dictionary on their first non-null call, keep it
 * in a LookupTables field, and map the index to an enum value through a switch. No parser throws
 * on null or unknown input; each returns its own default.
 */
using System.Collections.Generic;

internal partial class EnumTextConverter2
{
    /// <summary>
    /// Parses text into a LegendPosition, giving 1, 2, 5, 8 or 9 on a match. Null or unmatched text
    /// yields 0, for which ToText(LegendPosition) returns an empty string rather than a b result.
    /// </summary>
    internal static LegendPosition ParseValueKind3(string A_0)
    {
        int num = 9;
        string text = A_0;
        if (text != null)
        {
            // The checks run in order and the first equal string wins, so when two comparison
            // strings are equal the later branch is never reached.
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (LegendPosition)1;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (LegendPosition)2;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (LegendPosition)5;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (LegendPosition)8;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (LegendPosition)9;
            }
        }
        return 0;
    }

    /// <summary>
    /// Writes only LegendPosition 1, 2, 5, 8 and 9 through b. Every other value, including the 0
    /// that ParseValueKind3 returns for unknown text, becomes "".
    /// </summary>
    internal static string ToText(LegendPosition A_0)
    {
        int num = 17;
        switch (A_0)
        {
            case (LegendPosition)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (LegendPosition)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (LegendPosition)5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (LegendPosition)8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (LegendPosition)9:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            default:
                return "";
        }
    }

    /// <summary>
    /// BorderStyle6 1 shares the default branch, so any value other than 0 or 2 is written with the
    /// same text as 1.
    /// </summary>
    internal static string ToText(BorderStyle6 A_0)
    {
        int num = 14;
        switch (A_0)
        {
            case 0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (BorderStyle6)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            // Case 1 is listed only to show that it falls into the default text; it adds no
            // behaviour.
            case (BorderStyle6)1:
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        }
    }

    /// <summary>
    /// Returns null, not an empty string, for AnchorType 2 and 6 and for any unlisted value.
    /// ParseFillPattern gives 2 for null or unknown text, so that default is written back as null.
    /// </summary>
    internal static string ToText(AnchorType A_0)
    {
        int num = 19;
        switch (A_0)
        {
            case 0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (AnchorType)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (AnchorType)3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (AnchorType)4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (AnchorType)5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            default:
                return null;
        }
    }

    /// <summary>
    /// Null input returns AnchorType 2 without building the table. Otherwise the text is looked up
    /// in LookupTable174 to get an index from 0 to 6, and the switch maps that index to an
    /// AnchorType.
    /// </summary>
    internal static AnchorType ParseFillPattern(string A_0)
    {
        int step1 = 1;
        string text = A_0;
        if (text == null)
        {
            return (AnchorType)2;
        }
        // The dictionary is built once, on the first non-null call, and every later call reuses
        // the cached instance.
        if (LookupTables.LookupTable174 == null)
        {
            // Each entry pairs a b result with its position index 0–6, and the capacity of 7
            // matches the entry count. The indexes are positions in this table, not AnchorType
            // values; the switch below converts them.
            Dictionary<string, int> xlsxChartValues = new Dictionary<string, int>(7)
            {
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    0
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    1
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    2
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    3
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    4
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    5
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    6
                }
            };
            LookupTables.LookupTable174 = xlsxChartValues;
        }
        int value;
        // Text missing from the table gets the same default, 2, as null input.
        if (!LookupTables.LookupTable174.TryGetValue(text, out value))
        {
            return (AnchorType)2;
        }
        // The mapping is not the identity. For example, text stored at index 0 returns AnchorType
        // 3, index 2 returns 1 and index 3 returns 0. Only indexes 4 and 6 keep their own number.
        switch (value)
        {
            case 0:
                return (AnchorType)3;
            case 1:
                return (AnchorType)5;
            case 2:
                return (AnchorType)1;
            case 3:
                return 0;
            case 4:
                return (AnchorType)4;
            case 5:
                return (AnchorType)2;
            case 6:
                return (AnchorType)6;
        }
        // Reached only when the cached table holds an index outside 0–6.
        return (AnchorType)2;
    }

    /// <summary>
    /// The third comparison and the fallback both return 1, so null, unmatched text and the third
    /// string all parse to BorderStyle6 1. This matches the default branch of ToText(BorderStyle6).
    /// </summary>
    internal static BorderStyle6 ParseBorderStyle(string A_0)
    {
        int num = 16;
        string text = A_0;
        if (text != null)
        {
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return 0;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (BorderStyle6)2;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (BorderStyle6)1;
            }
        }
        return (BorderStyle6)1;
    }

    /// <summary>
    /// AlignmentMode2 values beyond 0–2 take the default branch's text instead of null or an empty
    /// string.
    /// </summary>
    internal static string ToText(AlignmentMode2 A_0)
    {
        int num = 19;
        switch (A_0)
        {
            case 0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (AlignmentMode2)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (AlignmentMode2)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        }
    }

    /// <summary>
    /// The order differs from the enum order. The first matching string gives 1, the second gives 0
    /// and the third gives 2. Null or unmatched text falls back to 0.
    /// </summary>
    internal static AlignmentMode2 ParseAlignmentMode2(string A_0)
    {
        int num = 17;
        string text = A_0;
        if (text != null)
        {
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (AlignmentMode2)1;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return 0;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (AlignmentMode2)2;
            }
        }
        return 0;
    }

    /// <summary>
    /// ArrowStyle 0 and any unlisted value share the default branch's text, which is the text
    /// ParseArrowStyle treats as 0.
    /// </summary>
    internal static string ToText(ArrowStyle A_0)
    {
        int num = 12;
        switch (A_0)
        {
            case (ArrowStyle)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (ArrowStyle)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (ArrowStyle)3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case 0:
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        }
    }

    /// <summary>
    /// The fourth comparison returns 0, the same value as the fallback for null or unmatched text.
    /// It therefore changes no result, but it keeps the fourth string listed as a known spelling.
    /// </summary>
    internal static ArrowStyle ParseArrowStyle(string A_0)
    {
        int num = 6;
        string text = A_0;
        if (text != null)
        {
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (ArrowStyle)1;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (ArrowStyle)2;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (ArrowStyle)3;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Each RangeFlags value from 0 to 8 has its own case, and anything outside that range takes
    /// the default branch's text.
    /// </summary>
    internal static string ToText(RangeFlags A_0)
    {
        int num = 14;
        switch (A_0)
        {
            case 0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (RangeFlags)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (RangeFlags)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (RangeFlags)3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (RangeFlags)4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (RangeFlags)5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (RangeFlags)6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (RangeFlags)7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (RangeFlags)8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        }
    }

    /// <summary>
    /// Null input returns RangeFlags 6 at once. Other text is looked up in LookupTable175, which is
    /// built lazily in the same way as LookupTable174.
    /// </summary>
    internal static RangeFlags ParseTextEffect(string A_0)
    {
        int step1 = 14;
        string step2 = A_0;
        if (step2 == null)
        {
            return (RangeFlags)6;
        }
        if (LookupTables.LookupTable175 == null)
        {
            // Nine entries carry indexes 0–8, and the capacity of 9 matches the entry count.
            Dictionary<string, int> xlsxBarTypeValues = new Dictionary<string, int>(9)
            {
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    0
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    1
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    2
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    3
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    4
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    5
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    6
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    7
                },
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1),
                    8
                }
            };
            LookupTables.LookupTable175 = xlsxBarTypeValues;
        }
        int value;
        // Unknown text gets the same default, 6, as null input. ToText(RangeFlags) writes 6
        // through its own case, so the default writes back as real text, not null.
        if (!LookupTables.LookupTable175.TryGetValue(step2, out value))
        {
            return (RangeFlags)6;
        }
        // Unlike ParseFillPattern, this switch is the identity: index n returns RangeFlags n. For
        // example, text at index 3 yields RangeFlags 3.
        switch (value)
        {
            case 0:
                return 0;
            case 1:
                return (RangeFlags)1;
            case 2:
                return (RangeFlags)2;
            case 3:
                return (RangeFlags)3;
            case 4:
                return (RangeFlags)4;
            case 5:
                return (RangeFlags)5;
            case 6:
                return (RangeFlags)6;
            case 7:
                return (RangeFlags)7;
            case 8:
                return (RangeFlags)8;
        }
        // Reached only if LookupTable175 holds an index outside 0–8.
        return (RangeFlags)6;
    }

    /// <summary>
    /// CalcMode 0–2 have their own cases. Any other value takes the default branch's text.
    /// </summary>
    internal static string ToText(CalcMode A_0)
    {
        int num = 18;
        switch (A_0)
        {
            case 0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (CalcMode)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (CalcMode)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        }
    }

    /// <summary>
    /// Despite its name, this parses a CalcMode. The three strings map to 0, 1 and 2 in order, and
    /// null or unmatched text gives 0, the same as the first string.
    /// </summary>
    internal static CalcMode ParseLineDashStyle(string A_0)
    {
        int num = 14;
        string text = A_0;
        if (text != null)
        {
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return 0;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (CalcMode)1;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
            {
                return (CalcMode)2;
            }
        }
        return 0;
    }

    /// <summary>
    /// Only BlendMode 0, 1 and 3 have text. Value 2 and any unlisted value return null.
    /// </summary>
    internal static string ToText(BlendMode A_0)
    {
        int num = 14;
        switch (A_0)
        {
            case 0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (BlendMode)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case (BlendMode)3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            default:
                return null;
        }
    }

    /// <summary>
    /// Matches give BlendMode 0, 1 or 3. Null or unmatched text gives 2, the one value that
    /// ToText(BlendMode) writes as null, so null round-trips to 2 and back to null.
    /// </summary>
    internal static BlendMode ParsePrintScaling(string A_0)
    {
        int step1 = 13;
        string step2 = A_0;
        if (step2 != null)
        {
            if (step2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1))
            {
                return 0;
            }
            if (step2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1))
            {
                return (BlendMode)1;
            }
            if (step2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", step1))
            {
                return (BlendMode)3;
            }
        }
        return (BlendMode)2;
    }
}
