internal partial class StyleFactory
{
    /// <summary>
    /// Builds a new CellFormat7 on the given context and makes three SetCustomValue calls, on
    /// ThirdColumn, FourthColumn and FirstColumn. Each call passes RecordTableEnumerator.b("", 14),
    /// FormulaErrorKind.Thin, black as an ARGB int and 0d. No Rules(), fill or alignment setting is
    /// made, so those stay as the constructor leaves them.
    /// </summary>
    internal static CellFormat7 CreateBorderedCellThreeColumns(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        // Color.Black.ToArgb() gives the packed int 0xFF000000 (alpha 255, red, green and blue 0),
        // which is -16777216 as a signed int. Every SetCustomValue call in this class passes that
        // same colour, FormulaErrorKind.Thin and 0d, so only the column field and the number given
        // to b vary between them.
        format.SetCustomValue(StyleFactory.ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Uses the same three columns and the same b("", 14) argument as
    /// CreateBorderedCellThreeColumns. It first calls vjc(true) on Rules() and passes
    /// ItemKind.Center to VerticalAlignment. Its SetCustomValue calls then run in the order
    /// FourthColumn, ThirdColumn, FirstColumn.
    /// </summary>
    internal static CellFormat7 CreateAlignedBorderedCellThreeColumns(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        // Rules() is called again for each setting instead of being held in a local, and every
        // factory in this class does the same.
        format.Rules().vjc(true);
        format.VerticalAlignment(ItemKind.Center);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// One of two factories here that call SetCustomValue on all six column fields, each with b("",
    /// 4). The other is CreateBorderedCellSevenColumns, which passes 7 and has no VerticalAlignment
    /// call. The vjc(true) and centred alignment steps match the other Aligned factories.
    /// </summary>
    internal static CellFormat7 CreateAlignedBorderedCellSixColumns(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.VerticalAlignment(ItemKind.Center);
        // Each line makes its own b("", 4) call rather than computing the value once and reusing
        // it.
        format.SetCustomValue(StyleFactory.SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FifthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.SixthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Same shape as CreateAlignedBorderedCellThreeColumns: vjc(true), centred vertical alignment,
    /// then ThirdColumn, FourthColumn and FirstColumn. The differences are that b receives 5
    /// instead of 14 and that the calls run Third, Fourth, First.
    /// </summary>
    internal static CellFormat7 CreateAlignedBorderedCellThreeColumnsAltText(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.VerticalAlignment(ItemKind.Center);
        format.SetCustomValue(StyleFactory.ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// After vjc(true) and centred vertical alignment, makes four SetCustomValue calls on Second,
    /// Third, Fourth and First columns with b("", 6). CreateAlignedBorderedCellFourteenColumns has
    /// the same steps in the same order and differs only in passing 14.
    /// </summary>
    internal static CellFormat7 CreateAlignedBorderedCellFourColumns(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.VerticalAlignment(ItemKind.Center);
        format.SetCustomValue(StyleFactory.SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Makes no SetCustomValue call and sets no fill. It only calls vjc on Rules() twice, first
    /// with true and then with the integer 11, so vjc accepts both a bool and an int argument.
    /// </summary>
    internal static CellFormat7 CreatePlainCellWithHeight(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        // This second setting goes through its own Rules() call, and 11 is passed as a literal
        // with no range check here.
        format.Rules().vjc(11);
        return format;
    }

    /// <summary>
    /// Calls vjc(true) and makes one SetCustomValue call, on FirstColumn with b("", 6). There is no
    /// VerticalAlignment call, so that setting stays at the constructor's default.
    /// </summary>
    internal static CellFormat7 CreateSingleColumnCell(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Makes one SetCustomValue call, on FirstColumn with b("", 16), and nothing else; no Rules()
    /// setting is made.
    /// </summary>
    internal static CellFormat7 CreateSingleCellAtColumnOne(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Builds a filled style with no SetCustomValue calls. On Rules() it calls vjc(true) and
    /// viv(Color.White), then sets a Solid pattern and back colour FromArgb(51, 51, 51).
    /// </summary>
    internal static CellFormat7 CreateWhiteFillGreyTextCell(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.Rules().viv(System.Drawing.Color.White);
        format.PatternKind(FillPattern3.Solid);
        // The three-argument Color.FromArgb fixes alpha at 255, so this is opaque RGB 51, 51, 51,
        // packed as 0xFF333333. viv receives Color.White, which is 0xFFFFFFFF.
        format.BackColor(System.Drawing.Color.FromArgb(51, 51, 51));
        return format;
    }

    /// <summary>
    /// Differs from CreateWhiteFillGreyTextCell in two ways: it calls vja(true) in place of
    /// vjc(true), and it adds centred vertical alignment. Here viv(White) is set before vja, and
    /// the Solid pattern and 51, 51, 51 back colour follow the alignment call.
    /// </summary>
    internal static CellFormat7 CreateWhiteFillAlignedGreyTextCell(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().viv(System.Drawing.Color.White);
        format.Rules().vja(true);
        format.VerticalAlignment(ItemKind.Center);
        format.PatternKind(FillPattern3.Solid);
        format.BackColor(System.Drawing.Color.FromArgb(51, 51, 51));
        return format;
    }

    /// <summary>
    /// Makes the same calls as CreateWhiteFillAlignedGreyTextCell, in the same order, but leaves
    /// out VerticalAlignment, so that setting stays at the constructor's default.
    /// </summary>
    internal static CellFormat7 CreateWhiteFillGreyTextCellNoAlign(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().viv(System.Drawing.Color.White);
        format.Rules().vja(true);
        format.PatternKind(FillPattern3.Solid);
        format.BackColor(System.Drawing.Color.FromArgb(51, 51, 51));
        return format;
    }

    /// <summary>
    /// Makes one SetCustomValue call, on SecondColumn with b("", 19), and no Rules() setting.
    /// </summary>
    internal static CellFormat7 CreateSingleColumnCellTypeNineteen(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(StyleFactory.SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Calls vjc(true), then makes two SetCustomValue calls, FourthColumn and then FirstColumn,
    /// both with b("", 0).
    /// </summary>
    internal static CellFormat7 CreateTwoColumnCellAtIndexZero(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Makes one SetCustomValue call, on FourthColumn with b("", 18), and nothing else.
    /// </summary>
    internal static CellFormat7 CreateSingleCellAtColumnFour(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Makes two SetCustomValue calls, SecondColumn and then FirstColumn, both with b("", 16). That
    /// is the same b argument used by CreateSingleCellAtColumnOne and
    /// CreateBorderedCellSixteenColumns.
    /// </summary>
    internal static CellFormat7 CreateTwoColumnCellAtColumnTwo(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(StyleFactory.SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Makes one SetCustomValue call, on SecondColumn with b("", 3).
    /// </summary>
    internal static CellFormat7 CreateSingleCellAtColumnTwo(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(StyleFactory.SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Calls vjc(true) and makes one SetCustomValue call, on SecondColumn with b("", 0).
    /// CreateTwoColumnCellAtIndexZero passes the same b argument for Fourth and First columns.
    /// </summary>
    internal static CellFormat7 CreateBorderedCellAtColumnTwo(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.SetCustomValue(StyleFactory.SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Its single SetCustomValue call targets SecondColumn, and 15 is the number handed to b rather
    /// than a column field.
    /// </summary>
    internal static CellFormat7 CreateSingleCellAtColumnFifteen(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(StyleFactory.SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Makes four SetCustomValue calls, on Second, Third, Fourth and First columns with b("", 4),
    /// and makes no Rules() settings. CreateAlignedBorderedCellSixColumns passes the same b
    /// argument but covers six columns and adds alignment.
    /// </summary>
    internal static CellFormat7 CreateBorderedCellFourColumns(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(StyleFactory.SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Makes one SetCustomValue call, on ThirdColumn with b("", 17).
    /// </summary>
    internal static CellFormat7 CreateSingleCellAtColumnSeventeen(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(StyleFactory.ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Calls vjc(true), then makes four SetCustomValue calls on Second, Third, Fourth and First
    /// columns with b("", 12). There is no VerticalAlignment call.
    /// </summary>
    internal static CellFormat7 CreateBorderedCellTwelveColumns(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.SetCustomValue(StyleFactory.SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Calls vjc(true), then makes SetCustomValue calls on all six column fields with b("", 7). It
    /// has no VerticalAlignment call, unlike CreateAlignedBorderedCellSixColumns, which covers the
    /// same columns in the same order.
    /// </summary>
    internal static CellFormat7 CreateBorderedCellSevenColumns(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.SetCustomValue(StyleFactory.SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FifthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.SixthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Calls vjc(true), then makes three SetCustomValue calls on Third, Fourth and First columns
    /// with b("", 9).
    /// </summary>
    internal static CellFormat7 CreateBorderedCellNineColumns(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.SetCustomValue(StyleFactory.ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Calls vjc(true) and sets centred vertical alignment, then makes four SetCustomValue calls on
    /// Second, Third, Fourth and First columns with b("", 14).
    /// </summary>
    internal static CellFormat7 CreateAlignedBorderedCellFourteenColumns(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.VerticalAlignment(ItemKind.Center);
        format.SetCustomValue(StyleFactory.SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Calls vjc(true) and sets a Solid fill with FromArgb(255, 255, 204). That colour is opaque,
    /// with red and green at 255 and blue at 204, packed as 0xFFFFFFCC. It then makes four
    /// SetCustomValue calls on Second, Third, Fourth and First columns with b("", 0).
    /// </summary>
    internal static CellFormat7 CreateYellowFillBorderedCell(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.PatternKind(FillPattern3.Solid);
        format.BackColor(System.Drawing.Color.FromArgb(255, 255, 204));
        format.SetCustomValue(StyleFactory.SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// The only factory here that calls both vjc(true) and vja(true). It then sets the same Solid
    /// 255, 255, 204 fill as CreateYellowFillBorderedCell and makes two SetCustomValue calls,
    /// FourthColumn then FirstColumn, with b("", 5).
    /// </summary>
    internal static CellFormat7 CreateYellowFillBorderedCellFiveColumns(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.Rules().vja(true);
        format.PatternKind(FillPattern3.Solid);
        format.BackColor(System.Drawing.Color.FromArgb(255, 255, 204));
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Calls vjc(true), then makes two SetCustomValue calls, FourthColumn then FirstColumn, with
    /// b("", 16). It sets no fill or alignment.
    /// </summary>
    internal static CellFormat7 CreateBorderedCellSixteenColumns(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Makes one SetCustomValue call, on SixthColumn with b("", 4). This is the only factory here
    /// that sets SixthColumn alone.
    /// </summary>
    internal static CellFormat7 CreateSingleCellAtColumnSix(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(StyleFactory.SixthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Calls vjc(true) and sets the Solid 255, 255, 204 fill. It then makes three SetCustomValue
    /// calls, on FourthColumn, FirstColumn and SixthColumn, each with b("", 15).
    /// </summary>
    internal static CellFormat7 CreateYellowFillBorderedCellFifteenColumns(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        format.PatternKind(FillPattern3.Solid);
        format.BackColor(System.Drawing.Color.FromArgb(255, 255, 204));
        format.SetCustomValue(StyleFactory.FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        format.SetCustomValue(StyleFactory.SixthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }

    /// <summary>
    /// Only calls vjc(true). It sets no fill, alignment or SetCustomValue, so the result differs
    /// from a fresh CellFormat7 in that one setting.
    /// </summary>
    internal static CellFormat7 CreatePlainBorderedCell(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.Rules().vjc(true);
        return format;
    }

    /// <summary>
    /// Makes one SetCustomValue call, on SecondColumn with b("", 2), and no Rules() setting.
    /// </summary>
    internal static CellFormat7 CreateSingleCellAtColumnOneTwo(WorkbookContext context)
    {
        CellFormat7 format = new CellFormat7(context);
        format.SetCustomValue(StyleFactory.SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), FormulaErrorKind.Thin, System.Drawing.Color.Black.ToArgb(), 0d);
        return format;
    }
}
