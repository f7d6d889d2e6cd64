/*
 * Declares static string tables on a partial class: one dictionary keyed by chart line pattern
 * type and several jagged string arrays.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ChartTextAreaWriter
{
    /// <summary>
    /// Static, so every instance shares this one table. Each key maps to a pair of strings, and the
    /// field stays null until something assigns it.
    /// </summary>
    static Dictionary<ChartLinePatternType, KeyValuePair<string, string>> LinePatternNames;

    /// <summary>
    /// The jagged arrays here and below hold rows of strings that may differ in length.
    /// </summary>
    internal static string[][] LinePatternLabelsB;

    internal static string[][] LinePatternLabelsC;

    internal static string[][] EffectValues;

    internal static string[][] EffectLabels;

    internal static string[][] LinePatternLabelsF;

    internal static string[][] LightingNames;

}
