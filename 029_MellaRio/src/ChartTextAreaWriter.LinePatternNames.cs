/*
 * Fills a set of static lookup tables on ChartTextAreaWriter the first time the type is used: one
 * dictionary keyed by ChartLinePatternType and six jagged string arrays. Sixty-three private row
 * arrays are created by field initializers. The static constructor then places each row, by
 * reference, into one of the public tables at a fixed index. The constructor relies on those
 * initializers having already run, which C# guarantees: static field initializers of a class
 * complete before its static constructor body starts, across all parts of a partial class.
 */
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;

internal partial class ChartTextAreaWriter
{
    /// <summary>
    /// Seven public static tables, each null until the static constructor assigns it. Because the
    /// type has an explicit static constructor, the runtime runs it before any of these fields is
    /// first read, so a read through the type sees them assigned unless construction failed. None
    /// of them is read-only: the fields can be reassigned and their rows and cells overwritten, and
    /// such a change is seen by every caller. Shapes after construction are LinePatternLabelsB 9 by
    /// 7, LinePatternLabelsC 9 by 3, EffectValues 6 by 8, LinePatternLabelsE 13 by 3,
    /// LinePatternLabelsF 11 by 1 and LightingNames 15 by 1.
    /// </summary>
    public static System.Collections.Generic.Dictionary<MellaRio.ChartLinePatternType, System.Collections.Generic.KeyValuePair<string, string>> LinePatternNames; public static string[][] LinePatternLabelsB; public static string[][] LinePatternLabelsC; public static string[][] EffectValues; public static string[][] LinePatternLabelsE; public static string[][] LinePatternLabelsF; public static string[][] LightingNames;

    #region 数据

    /// <summary>
    /// Rows df1 to df9 each hold seven entries and become LinePatternLabelsB[0] through [8] in the
    /// same order, so LinePatternLabelsB[r][c] is entry c of df(r+1). For example,
    /// LinePatternLabelsB[8][6] is the last entry of df9. Column indexes run 0 to 6 in every row,
    /// and a column index of 7 throws IndexOutOfRangeException.
    /// </summary>
    private static string[] df1 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df2 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df3 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df4 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df5 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df6 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df7 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df8 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df9 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    /// <summary>
    /// Rows df10 to df18 hold three entries each and fill LinePatternLabelsC[0] to [8]. A lookup
    /// such as LinePatternLabelsC[3][2] lands on the third entry of df13, and any column above 2 is
    /// out of range.
    /// </summary>
    private static string[] df10 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df11 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df12 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df13 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df14 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df15 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df16 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df17 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df18 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    /// <summary>
    /// Rows df19 to df24 are the only eight-entry rows, and they back EffectValues[0] to [5]. With
    /// six rows of eight, valid index pairs run from [0][0] to [5][7]; for example,
    /// EffectValues[2][7] is the last entry of df21.
    /// </summary>
    private static string[] df19 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df20 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df21 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df22 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df23 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df24 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    /// <summary>
    /// Rows df25 to df37 are thirteen rows of three entries that back LinePatternLabelsE[0] to
    /// [12]. Row r is df(r+25), so LinePatternLabelsE[12] is df37 and LinePatternLabelsE[13] is out
    /// of range.
    /// </summary>
    private static string[] df25 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df26 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df27 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df28 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df29 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df30 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df31 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df32 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df33 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df34 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df35 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df36 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df37 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    /// <summary>
    /// From here on, every row holds a single entry, so the only valid column index is 0. Rows df38
    /// to df48 fill LinePatternLabelsF[0] to [10], so LinePatternLabelsF[r][0] reads the one entry
    /// of df(r+38).
    /// </summary>
    private static string[] df38 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df39 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df40 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df41 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df42 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df43 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df44 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df45 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df46 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df47 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df48 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    /// <summary>
    /// Rows df49 to df63 fill LightingNames[0] to [14], so LightingNames[r][0] is the single entry
    /// of df(r+49). For example, LightingNames[14][0] is the entry of df63.
    /// </summary>
    private static string[] df49 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df50 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df51 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df52 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df53 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df54 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df55 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df56 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df57 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df58 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df59 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df60 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df61 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    private static string[] df62 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };
    /// <summary>
    /// df63 is the last row. A new row for any table must be declared here, assigned in the static
    /// constructor, and covered by raising that table's length. Without all three steps it is never
    /// reachable through a public field or its assignment throws.
    /// </summary>
    private static string[] df63 = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) };

    #endregion

    /// <summary>
    /// The runtime runs this at most once, before the first access to a static member, and makes
    /// other threads wait until it finishes, so the tables need no locking while they are built. If
    /// any step throws, such as a duplicate dictionary key or an index past an array's length, the
    /// runtime wraps the error in TypeInitializationException. Every later use of
    /// ChartTextAreaWriter then fails with that exception.
    /// </summary>
    static ChartTextAreaWriter()
    {
        // Only eight keys are added below. A ChartLinePatternType value outside those eight makes
        // the indexer throw KeyNotFoundException, so a caller that may pass other values should
        // use TryGetValue or ContainsKey.
        LinePatternNames = new System.Collections.Generic.Dictionary<MellaRio.ChartLinePatternType, System.Collections.Generic.KeyValuePair<string, string>>();
        // Each length here must equal the highest index assigned below plus one. A smaller length
        // throws IndexOutOfRangeException during construction. A larger length leaves trailing
        // rows null, which fails only later, when a caller indexes into such a row.
        LinePatternLabelsB = new string[9][];
        LinePatternLabelsC = new string[9][];
        EffectValues = new string[6][];
        LinePatternLabelsE = new string[13][];
        LinePatternLabelsF = new string[11][];
        LightingNames = new string[15][];

        // Dictionary.Add throws ArgumentException for a key already present, so each pattern type
        // may appear only once in this list; listing one twice stops the type from initializing.
        // The first five keys, Solid through DashDotDot, pair a computed first string with
        // string.Empty as the second.
        LinePatternNames.Add(MellaRio.ChartLinePatternType.Solid, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), string.Empty));
        LinePatternNames.Add(MellaRio.ChartLinePatternType.Dash, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), string.Empty));
        LinePatternNames.Add(MellaRio.ChartLinePatternType.Dot, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), string.Empty));
        LinePatternNames.Add(MellaRio.ChartLinePatternType.DashDot, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), string.Empty));
        LinePatternNames.Add(MellaRio.ChartLinePatternType.DashDotDot, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), string.Empty));
        // For DarkGray through LightGray both halves of the pair are computed, unlike the five
        // line styles above, whose second half is string.Empty. Code that reads .Value therefore
        // gets a computed string only for these three keys.
        LinePatternNames.Add(MellaRio.ChartLinePatternType.DarkGray, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)));
        LinePatternNames.Add(MellaRio.ChartLinePatternType.MediumGray, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)));
        LinePatternNames.Add(MellaRio.ChartLinePatternType.LightGray, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)));

        // Assigning an array stores a reference, so LinePatternLabelsB[0] and df1 are the same
        // object, and a write through either is visible through the other. The same holds for
        // every table filled below.
        LinePatternLabelsB[0] = df1; LinePatternLabelsB[1] = df2; LinePatternLabelsB[2] = df3; LinePatternLabelsB[3] = df4;
        LinePatternLabelsB[4] = df5; LinePatternLabelsB[5] = df6; LinePatternLabelsB[6] = df7; LinePatternLabelsB[7] = df8; LinePatternLabelsB[8] = df9;

        // Like LinePatternLabelsB, this table accepts row indexes 0 to 8, but its rows are
        // shorter: columns run 0 to 2 here against 0 to 6 there. A row index that is valid in both
        // tables does not make the same column index valid in both.
        LinePatternLabelsC[0] = df10; LinePatternLabelsC[1] = df11; LinePatternLabelsC[2] = df12; LinePatternLabelsC[3] = df13; LinePatternLabelsC[4] = df14; LinePatternLabelsC[5] = df15;
        LinePatternLabelsC[6] = df16; LinePatternLabelsC[7] = df17; LinePatternLabelsC[8] = df18;

        // Six rows of eight entries are filled here. A row index of 6 or more throws, even though
        // the row arrays themselves are longer than the table.
        EffectValues[0] = df19; EffectValues[1] = df20; EffectValues[2] = df21; EffectValues[3] = df22; EffectValues[4] = df23; EffectValues[5] = df24;

        // The thirteen assignments are kept in index order, which shows that df25 to df37 map to
        // rows 0 to 12 with no gap. A skipped index would leave that row null, and indexing into
        // it would throw NullReferenceException.
        LinePatternLabelsE[0] = df25; LinePatternLabelsE[1] = df26; LinePatternLabelsE[2] = df27; LinePatternLabelsE[3] = df28; LinePatternLabelsE[4] = df29; LinePatternLabelsE[5] = df30;
        LinePatternLabelsE[6] = df31; LinePatternLabelsE[7] = df32; LinePatternLabelsE[8] = df33; LinePatternLabelsE[9] = df34; LinePatternLabelsE[10] = df35; LinePatternLabelsE[11] = df36;
        LinePatternLabelsE[12] = df37;

        // Eleven single-entry rows are filled here. Every row has length 1, so
        // LinePatternLabelsF[r].Length is 1 for each r from 0 to 10.
        LinePatternLabelsF[0] = df38; LinePatternLabelsF[1] = df39; LinePatternLabelsF[2] = df40; LinePatternLabelsF[3] = df41; LinePatternLabelsF[4] = df42; LinePatternLabelsF[5] = df43;
        LinePatternLabelsF[6] = df44; LinePatternLabelsF[7] = df45; LinePatternLabelsF[8] = df46; LinePatternLabelsF[9] = df47; LinePatternLabelsF[10] = df48;

        // Fifteen single-entry rows make this the largest table by row count, so
        // LightingNames.Length is 15.
        LightingNames[0] = df49; LightingNames[1] = df50; LightingNames[2] = df51; LightingNames[3] = df52; LightingNames[4] = df53; LightingNames[5] = df54;
        LightingNames[6] = df55; LightingNames[7] = df56; LightingNames[8] = df57; LightingNames[9] = df58; LightingNames[10] = df59; LightingNames[11] = df60;
        // This last assignment fills index 14. After the constructor finishes, every slot in all
        // six jagged tables holds a non-null row.
        LightingNames[12] = df61; LightingNames[13] = df62; LightingNames[14] = df63;
    }
}
