internal partial class StyleFactory
{
    /// <summary>
    /// Runs once, before any static member of StyleFactory is first used, so the column fields
    /// already hold 0, 3, 4, 5, 7 and 8 by the time any factory below passes them to
    /// SetCustomValue. The values are not consecutive: FirstColumn is 0, but SecondColumn is 3.
    /// </summary>
    static StyleFactory()
    {
        FirstColumn = 0;
        SecondColumn = 3;
        ThirdColumn = 4;
        FourthColumn = 5;
        FifthColumn = 7;
        SixthColumn = 8;
    }

    /// <summary>
    /// Each call builds a new CellFormat7 bound to the given context and applies only vjc(true) to
    /// its Rules(). Each factory in this class follows the same pattern: construct, apply a few
    /// setters in order, return.
    /// </summary>
    internal static CellFormat7 CreatePlainSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);

        return style;
    }
    /// <summary>
    /// Applies the CreateGrayFilledSheet steps, then sets VerticalAlignment to ItemKind.aozt2. The
    /// color passed to viv is mid gray, RGB 128,128,128.
    /// </summary>
    internal static CellFormat7 CreateGrayBorderedSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.Rules().viv(System.Drawing.Color.FromArgb(128, 128, 128));
        style.VerticalAlignment(ItemKind.aozt2);

        return style;
    }
    /// <summary>
    /// Calls vjc(true), then passes mid gray (128,128,128) to viv. No fill or alignment is set.
    /// </summary>
    internal static CellFormat7 CreateGrayFilledSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.Rules().viv(System.Drawing.Color.FromArgb(128, 128, 128));

        return style;
    }
    /// <summary>
    /// Unlike the two gray methods above, this one skips vjc(true). Only the mid gray viv and
    /// VerticalAlignment aozt2 are applied.
    /// </summary>
    internal static CellFormat7 CreateGrayFillStyledSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().viv(System.Drawing.Color.FromArgb(128, 128, 128));
        style.VerticalAlignment(ItemKind.aozt2);

        return style;
    }
    /// <summary>
    /// Applies only the mid gray viv, with no vjc call and no alignment.
    /// </summary>
    internal static CellFormat7 CreateGrayFillOnlySheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().viv(System.Drawing.Color.FromArgb(128, 128, 128));

        return style;
    }
    /// <summary>
    /// Makes two SetCustomValue calls, for FourthColumn (5) and then FirstColumn (0), with the same
    /// b argument and black. Every SetCustomValue call in this class passes FormulaErrorKind.aovf1
    /// and 0d as its last two arguments. Only the column, the b argument and the color differ.
    /// </summary>
    internal static CellFormat7 CreateGrayLabeledSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        // Color.Black.ToArgb() passes the color as a packed int. viv and BackColor, by contrast,
        // take Color values.
        style.SetCustomValue(FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), FormulaErrorKind.aovf1, System.Drawing.Color.Black.ToArgb(), 0d);
        style.SetCustomValue(FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), FormulaErrorKind.aovf1, System.Drawing.Color.Black.ToArgb(), 0d);

        return style;
    }
    /// <summary>
    /// Delegates entirely to BuildFourCellFooterStyle, the same builder CreateFallbackSheet uses,
    /// so a change there alters both.
    /// </summary>
    internal static CellFormat7 CreateDefaultSheet(WorkbookContext context)
    {
        CellFormat7 style = BuildFourCellFooterStyle(context);

        return style;
    }
    /// <summary>
    /// Calls vjc twice, first with true and then with 11. These are different overloads, run in
    /// this order. viv gets white, and the fill uses pattern aofn2 with a black BackColor.
    /// </summary>
    internal static CellFormat7 CreateWhiteHeaderSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.Rules().vjc(11);
        style.Rules().viv(System.Drawing.Color.White);
        style.PatternKind(FillPattern3.aofn2);
        style.BackColor(System.Drawing.Color.Black);

        return style;
    }
    /// <summary>
    /// Runs the CreateWhiteHeaderSheet steps, then sets VerticalAlignment to aozt3.
    /// </summary>
    internal static CellFormat7 CreateWhiteHeaderStyledSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.Rules().vjc(11);
        style.Rules().viv(System.Drawing.Color.White);
        style.PatternKind(FillPattern3.aofn2);
        style.BackColor(System.Drawing.Color.Black);
        style.VerticalAlignment(ItemKind.aozt3);

        return style;
    }
    /// <summary>
    /// Matches CreateWhiteHeaderSheet, except that BackColor is mid gray (128,128,128) instead of
    /// black.
    /// </summary>
    internal static CellFormat7 CreateWhiteHeaderGraySheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.Rules().vjc(11);
        style.Rules().viv(System.Drawing.Color.White);
        style.PatternKind(FillPattern3.aofn2);
        style.BackColor(System.Drawing.Color.FromArgb(128, 128, 128));

        return style;
    }
    /// <summary>
    /// Light gray here is RGB 192,192,192. As in every filled style in this class, PatternKind is
    /// set before BackColor. A SecondColumn (3) entry is added in black.
    /// </summary>
    internal static CellFormat7 CreateLightGrayLabeledSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.PatternKind(FillPattern3.aofn2);
        style.BackColor(System.Drawing.Color.FromArgb(192, 192, 192));
        style.SetCustomValue(SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), FormulaErrorKind.aovf1, System.Drawing.Color.Black.ToArgb(), 0d);

        return style;
    }
    /// <summary>
    /// Runs the CreateLightGrayLabeledSheet steps without the SecondColumn entry.
    /// </summary>
    internal static CellFormat7 CreateLightGrayBorderSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.PatternKind(FillPattern3.aofn2);
        style.BackColor(System.Drawing.Color.FromArgb(192, 192, 192));

        return style;
    }
    /// <summary>
    /// Makes no vjc call. viv is white on a black aofn2 fill. The SecondColumn entry's packed color
    /// is gray 150,150,150, not black.
    /// </summary>
    internal static CellFormat7 CreateWhiteLabeledSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().viv(System.Drawing.Color.White);
        style.PatternKind(FillPattern3.aofn2);
        style.BackColor(System.Drawing.Color.Black);
        style.SetCustomValue(SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), FormulaErrorKind.aovf1, System.Drawing.Color.FromArgb(150, 150, 150).ToArgb(), 0d);

        return style;
    }
    /// <summary>
    /// Makes three SetCustomValue calls, on ThirdColumn (4), FourthColumn (5) and FirstColumn (0),
    /// in that order. All three use the same b argument and black. No rules, fill or alignment are
    /// set.
    /// </summary>
    internal static CellFormat7 CreateTripleLabelSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.SetCustomValue(ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.aovf1, System.Drawing.Color.Black.ToArgb(), 0d);
        style.SetCustomValue(FourthColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.aovf1, System.Drawing.Color.Black.ToArgb(), 0d);
        style.SetCustomValue(FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), FormulaErrorKind.aovf1, System.Drawing.Color.Black.ToArgb(), 0d);

        return style;
    }
    /// <summary>
    /// The only factory in this class that calls vja rather than vjc on Rules().
    /// </summary>
    internal static CellFormat7 CreateAutoFitSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vja(true);

        return style;
    }
    /// <summary>
    /// Applies the same five steps, in the same order, as CreateWhiteHeaderSheet. The two are
    /// separate code, so an edit to one does not carry over to the other.
    /// </summary>
    internal static CellFormat7 CreateWhiteHeaderPlainSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.Rules().vjc(11);
        style.Rules().viv(System.Drawing.Color.White);
        style.PatternKind(FillPattern3.aofn2);
        style.BackColor(System.Drawing.Color.Black);

        return style;
    }
    /// <summary>
    /// Returns whatever BuildFourCellFooterStyle builds, just as CreateDefaultSheet does.
    /// </summary>
    internal static CellFormat7 CreateFallbackSheet(WorkbookContext context)
    {
        CellFormat7 style = BuildFourCellFooterStyle(context);

        return style;
    }
    /// <summary>
    /// Runs the CreateWhiteHeaderSheet steps, then adds a black SecondColumn (3) entry.
    /// </summary>
    internal static CellFormat7 CreateWhiteHeaderLabeledSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.Rules().vjc(11);
        style.Rules().viv(System.Drawing.Color.White);
        style.PatternKind(FillPattern3.aofn2);
        style.BackColor(System.Drawing.Color.Black);
        style.SetCustomValue(SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), FormulaErrorKind.aovf1, System.Drawing.Color.Black.ToArgb(), 0d);

        return style;
    }
    /// <summary>
    /// Applies the same steps as CreateWhiteHeaderStyledSheet, ending with VerticalAlignment aozt3.
    /// </summary>
    internal static CellFormat7 CreateWhiteHeaderEightSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.Rules().vjc(11);
        style.Rules().viv(System.Drawing.Color.White);
        style.PatternKind(FillPattern3.aofn2);
        style.BackColor(System.Drawing.Color.Black);
        style.VerticalAlignment(ItemKind.aozt3);

        return style;
    }
    /// <summary>
    /// Passes 16 to the int overload of vjc, where the white-header styles pass 11.
    /// VerticalAlignment is then set to aozt2.
    /// </summary>
    internal static CellFormat7 CreateSizedSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.Rules().vjc(16);
        style.VerticalAlignment(ItemKind.aozt2);

        return style;
    }
    /// <summary>
    /// Runs the CreateSizedSheet steps without the alignment.
    /// </summary>
    internal static CellFormat7 CreateSizedPlainSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.Rules().vjc(16);

        return style;
    }
    /// <summary>
    /// Uses olive, RGB 128,128,0, as the BackColor over an aofn2 fill, with white passed to viv.
    /// Here VerticalAlignment is set before PatternKind. A black FirstColumn (0) entry is added.
    /// </summary>
    internal static CellFormat7 CreateGoldAccentSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.Rules().viv(System.Drawing.Color.White);
        style.VerticalAlignment(ItemKind.aozt2);
        style.PatternKind(FillPattern3.aofn2);
        style.BackColor(System.Drawing.Color.FromArgb(128, 128, 0));
        style.SetCustomValue(FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), FormulaErrorKind.aovf1, System.Drawing.Color.Black.ToArgb(), 0d);

        return style;
    }
    /// <summary>
    /// Makes no Rules() calls. It sets alignment aozt2 and adds a FirstColumn entry whose packed
    /// color is olive 128,128,0 rather than black.
    /// </summary>
    internal static CellFormat7 CreateGoldLabeledSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.VerticalAlignment(ItemKind.aozt2);
        style.SetCustomValue(FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), FormulaErrorKind.aovf1, System.Drawing.Color.FromArgb(128, 128, 0).ToArgb(), 0d);

        return style;
    }
    /// <summary>
    /// Differs from CreateGoldAccentSheet only in using VerticalAlignment aozt4 instead of aozt2.
    /// </summary>
    internal static CellFormat7 CreateGoldFiveSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.Rules().viv(System.Drawing.Color.White);
        style.VerticalAlignment(ItemKind.aozt4);
        style.PatternKind(FillPattern3.aofn2);
        style.BackColor(System.Drawing.Color.FromArgb(128, 128, 0));
        style.SetCustomValue(FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), FormulaErrorKind.aovf1, System.Drawing.Color.Black.ToArgb(), 0d);

        return style;
    }
    /// <summary>
    /// Calls vjc(true), sets alignment aozt2 and adds a black FirstColumn entry. No fill is set.
    /// </summary>
    internal static CellFormat7 CreateGoldStyledSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.VerticalAlignment(ItemKind.aozt2);
        style.SetCustomValue(FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), FormulaErrorKind.aovf1, System.Drawing.Color.Black.ToArgb(), 0d);

        return style;
    }
    /// <summary>
    /// Like CreateGoldStyledSheet, but uses alignment aozt4 and a different b argument for the
    /// FirstColumn entry.
    /// </summary>
    internal static CellFormat7 CreateGoldWideSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.VerticalAlignment(ItemKind.aozt4);
        style.SetCustomValue(FirstColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), FormulaErrorKind.aovf1, System.Drawing.Color.Black.ToArgb(), 0d);

        return style;
    }
    /// <summary>
    /// Passes olive to viv and sets alignment aozt2. There is no vjc call and no fill.
    /// </summary>
    internal static CellFormat7 CreateGoldFillSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().viv(System.Drawing.Color.FromArgb(128, 128, 0));
        style.VerticalAlignment(ItemKind.aozt2);

        return style;
    }
    /// <summary>
    /// Adds a ThirdColumn (4) entry whose packed color is the same olive 128,128,0 that is passed
    /// to viv.
    /// </summary>
    internal static CellFormat7 CreateGoldFillLabeledSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().viv(System.Drawing.Color.FromArgb(128, 128, 0));
        style.SetCustomValue(ThirdColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), FormulaErrorKind.aovf1, System.Drawing.Color.FromArgb(128, 128, 0).ToArgb(), 0d);

        return style;
    }
    /// <summary>
    /// Runs the white-header steps, including vjc(11), then adds a black SecondColumn entry.
    /// </summary>
    internal static CellFormat7 CreateWhiteLabeledWideSheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.Rules().vjc(true);
        style.Rules().vjc(11);
        style.Rules().viv(System.Drawing.Color.White);
        style.PatternKind(FillPattern3.aofn2);
        style.BackColor(System.Drawing.Color.Black);
        style.SetCustomValue(SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), FormulaErrorKind.aovf1, System.Drawing.Color.Black.ToArgb(), 0d);

        return style;
    }
    /// <summary>
    /// Adds a single olive SecondColumn (3) entry. No rules, fill or alignment are set.
    /// </summary>
    internal static CellFormat7 CreateGoldLabelOnlySheet(WorkbookContext context)
    {
        CellFormat7 style = new CellFormat7(context);
        style.SetCustomValue(SecondColumn, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), FormulaErrorKind.aovf1, System.Drawing.Color.FromArgb(128, 128, 0).ToArgb(), 0d);

        return style;
    }
}
