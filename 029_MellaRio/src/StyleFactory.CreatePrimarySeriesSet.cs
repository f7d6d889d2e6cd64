/*
 * Builds CellFormat7 presets for the workbook given by a WorkbookContext, one static factory
 * method per preset. Each method constructs a new format, may call Rules().vjc and Rules().viv,
 * may set a solid fill and a back color, and then calls SetCustomValue zero or more times. Each
 * SetCustomValue call passes a column field, a value from RecordTableEnumerator.b built from the
 * method's integer key, FormulaErrorKind.Rgb, black as an ARGB integer, and 0d. The presets differ
 * in the key, in which column fields they touch and in the fill settings. No state is kept between
 * calls, and each call returns the object it just built.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class StyleFactory
{
    /// <summary>
    /// Calls Rules().vjc(true) first, then sets SecondColumn, ThirdColumn, FourthColumn and
    /// FirstColumn with key 9, in that order.
    /// </summary>
    internal static CellFormat7 CreatePrimarySeriesSet(WorkbookContext context)
    {
        // One key feeds every b call in the method, so changing it changes all four column values
        // together.
        int key = 9;
        // A new CellFormat7 is built on each call from the passed context, and no instance is
        // cached or reused across calls.
        CellFormat7 format = new CellFormat7(context);
        // Rules() is configured on the fresh format before any column value is set, and the other
        // vjc presets in this class follow the same order.
        format.Rules().vjc(true);
        // Color.Black.ToArgb() packs alpha 255 and zero RGB into 0xFF000000, which is -16777216 as
        // a signed int, so every SetCustomValue call in this class passes that same number.
        format.SetCustomValue(SecondColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Touches only FourthColumn, with key 15, and makes no Rules() or fill calls.
    /// </summary>
    internal static CellFormat7 CreateSingleSeriesAlt(WorkbookContext context)
    {
        int key = 15;
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Applies key 17 to ThirdColumn and FifthColumn only and leaves FourthColumn unset.
    /// </summary>
    internal static CellFormat7 CreateDualSeriesSet(WorkbookContext context)
    {
        int key = 17;
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FifthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Applies key 1 to ThirdColumn, FourthColumn and FirstColumn. CreateTripleSeriesAlt and
    /// CreateQuadSeriesDeferred use the same three columns and differ only by key, with 18 and 12.
    /// </summary>
    internal static CellFormat7 CreateTripleSeriesSet(WorkbookContext context)
    {
        int key = 1;
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Same three columns as CreateTripleSeriesSet, but with key 18.
    /// </summary>
    internal static CellFormat7 CreateTripleSeriesAlt(WorkbookContext context)
    {
        int key = 18;
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Same shape as CreateSingleSeriesAlt, with FourthColumn only, but with key 19.
    /// </summary>
    internal static CellFormat7 CreateSingleSeriesSet(WorkbookContext context)
    {
        int key = 19;
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Sets three column values, ThirdColumn, FourthColumn and FirstColumn, with key 12 and no
    /// Rules() call.
    /// </summary>
    internal static CellFormat7 CreateQuadSeriesDeferred(WorkbookContext context)
    {
        int key = 12;
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Same steps as CreatePrimarySeriesSet, including vjc(true) and the same four columns in the
    /// same order, but with key 12.
    /// </summary>
    internal static CellFormat7 CreateQuadSeriesWithGrid(WorkbookContext context)
    {
        int key = 12;
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.SetCustomValue(SecondColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// The only preset that sets five column values: the four used by CreatePrimarySeriesSet plus
    /// SixthColumn, all with key 10, after vjc(true).
    /// </summary>
    internal static CellFormat7 CreateFiveSeriesSet(WorkbookContext context)
    {
        int key = 10;
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.SetCustomValue(SecondColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(SixthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Key 7 goes to SecondColumn, FourthColumn and FirstColumn, and ThirdColumn is left unset.
    /// </summary>
    internal static CellFormat7 CreateTripleSeriesPlain(WorkbookContext context)
    {
        int key = 7;
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(SecondColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Makes no SetCustomValue calls, so no column values are set. It only configures Rules() and a
    /// solid fill.
    /// </summary>
    internal static CellFormat7 CreateStyledSeriesNoData(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        // Color.FromArgb(51, 51, 153) gives red 51, green 51, blue 153 with alpha 255, and
        // CreateStyledSingleSeries passes the same color to viv.
        format.Rules().viv(Color.FromArgb(51, 51, 153));
        // Every preset here that sets a fill calls PatternKind before BackColor.
        format.PatternKind(FillPattern3.Solid);
        // A value of 192 in each channel gives the grey that four presets share: this one,
        // CreateStyledSingleSeries, CreateGreySeriesPair and CreateStyledQuadSeries.
        format.BackColor(Color.FromArgb(192, 192, 192));
        return format;
    }

    /// <summary>
    /// Same four columns as CreatePrimarySeriesSet, without the Rules().vjc(true) call, and with
    /// key 10, which CreateFiveSeriesSet also uses.
    /// </summary>
    internal static CellFormat7 CreateQuadSeriesPlain(WorkbookContext context)
    {
        int key = 10;
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(SecondColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Same as CreateQuadSeriesWithGrid, but with key 17.
    /// </summary>
    internal static CellFormat7 CreateQuadSeriesGridAlt(WorkbookContext context)
    {
        int key = 17;
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.SetCustomValue(SecondColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Applies key 11 to SecondColumn and ThirdColumn only.
    /// </summary>
    internal static CellFormat7 CreateDualSeriesPlain(WorkbookContext context)
    {
        int key = 11;
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(SecondColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Starts from the CreateStyledSeriesNoData fill and viv color, adds a vjc(11) call after
    /// vjc(true), and sets only FirstColumn, with key 18.
    /// </summary>
    internal static CellFormat7 CreateStyledSingleSeries(WorkbookContext context)
    {
        int key = 18;
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.Rules().viv(Color.FromArgb(51, 51, 153));
        format.Rules().vjc(11);
        format.PatternKind(FillPattern3.Solid);
        format.BackColor(Color.FromArgb(192, 192, 192));
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// When withBorders is false, the format returns with nothing applied after construction. When
    /// it is true, the four columns get key 5.
    /// </summary>
    internal static CellFormat7 CreateConditionalSeriesSet(WorkbookContext context, bool withBorders)
    {
        int key = 5;
        CellFormat7 format = new CellFormat7(context);
        if (withBorders)
        {
            // The column order matches the unconditional four-column presets: Second, Third,
            // Fourth, then First.
            format.SetCustomValue(SecondColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
            format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
            format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
            format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        }
        return format;
    }

    /// <summary>
    /// Unlike CreateConditionalSeriesSet, this method runs vjc(true) whatever withBorders is, so
    /// its false case still differs from a bare format.
    /// </summary>
    internal static CellFormat7 CreateConditionalGridSeries(WorkbookContext context, bool withBorders)
    {
        int key = 12;
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        if (withBorders)
        {
            format.SetCustomValue(SecondColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
            format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
            format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
            format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        }
        return format;
    }

    /// <summary>
    /// Same step order as CreateStyledSingleSeries, but with Color.White for viv and a back color
    /// of RGB 102, 102, 153, and key 2 goes to FirstColumn and SixthColumn.
    /// </summary>
    internal static CellFormat7 CreateWhiteStyledSeries(WorkbookContext context)
    {
        int key = 2;
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.Rules().viv(Color.White);
        format.Rules().vjc(11);
        format.PatternKind(FillPattern3.Solid);
        format.BackColor(Color.FromArgb(102, 102, 153));
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(SixthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Sets a solid grey fill with vjc(true) but no viv call, and key 12 goes to FourthColumn and
    /// FirstColumn.
    /// </summary>
    internal static CellFormat7 CreateGreySeriesPair(WorkbookContext context)
    {
        int key = 12;
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.PatternKind(FillPattern3.Solid);
        format.BackColor(Color.FromArgb(192, 192, 192));
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Key 7 goes to FourthColumn and FirstColumn, the same pair as CreateGreySeriesPair, but with
    /// no Rules() or fill calls.
    /// </summary>
    internal static CellFormat7 CreateDualSeriesAlt(WorkbookContext context)
    {
        int key = 7;
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Passes RGB 102, 102, 153 to viv rather than to BackColor, which stays the 192 grey. Key 12
    /// goes to SecondColumn, FirstColumn, FifthColumn and SixthColumn.
    /// </summary>
    internal static CellFormat7 CreateStyledQuadSeries(WorkbookContext context)
    {
        int key = 12;
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.Rules().viv(Color.FromArgb(102, 102, 153));
        format.PatternKind(FillPattern3.Solid);
        format.BackColor(Color.FromArgb(192, 192, 192));
        format.SetCustomValue(SecondColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FifthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(SixthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Sets SecondColumn, ThirdColumn, FourthColumn and FirstColumn with key 7. That is one more
    /// column than CreateTripleSeriesPlain, which uses the same key.
    /// </summary>
    internal static CellFormat7 CreateTripleSeriesGrid(WorkbookContext context)
    {
        int key = 7;
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(SecondColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Sets all four of SecondColumn, ThirdColumn, FourthColumn and FirstColumn with key 1, the key
    /// CreateTripleSeriesSet also uses.
    /// </summary>
    internal static CellFormat7 CreateSingleSeriesPlain(WorkbookContext context)
    {
        int key = 1;
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(SecondColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FourthColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        format.SetCustomValue(FirstColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// The only method here that passes key 0 to b, and it sets ThirdColumn alone.
    /// </summary>
    internal static CellFormat7 CreateEmptySeries(WorkbookContext context)
    {
        int key = 0;
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(ThirdColumn, RecordTableEnumerator.b("", key), FormulaErrorKind.Rgb, Color.Black.ToArgb(), 0d);
        return format;
    }
}
