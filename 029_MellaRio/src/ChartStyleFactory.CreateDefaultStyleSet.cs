/*
 * Builds style sets from thirteen CellFormat7 objects; each public factory method passes a string
 * key and a theme accent index to one shared builder. The builder creates the formats one at a
 * time in a fixed order and stores each in the next array slot. It configures them with
 * theme-based values in which the accent index and a few fixed fractional numbers recur. It then
 * wraps them in a NamedStyle named from the same key and binds each slot to one CommentKind, so
 * creation order decides which element gets which format.
 */
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Builds predefined style sets made of thirteen formatted elements.
/// </summary>
internal partial class ChartStyleFactory
{
    /// <summary>
    /// Creates the style set that uses the first accent color.
    /// </summary>
    internal static NamedStyle CreateDefaultStyleSet(WorkbookContext workbook)
    {
        // Key 0 with accent index 4; the other variants differ only in these two arguments, so
        // every variant gets the same thirteen-element layout.
        return BuildAccentStyleSet(workbook, 0, 4);
    }

    /// <summary>
    /// Creates the style set that uses the second accent color.
    /// </summary>
    internal static NamedStyle CreateStyleSetVariant3(WorkbookContext workbook)
    {
        return BuildAccentStyleSet(workbook, 3, 5);
    }

    /// <summary>
    /// Creates the style set that uses the third accent color.
    /// </summary>
    internal static NamedStyle CreateStyleSetVariant18(WorkbookContext workbook)
    {
        return BuildAccentStyleSet(workbook, 18, 6);
    }

    /// <summary>
    /// Creates the style set that uses the fourth accent color.
    /// </summary>
    internal static NamedStyle CreateStyleSetVariant6(WorkbookContext workbook)
    {
        return BuildAccentStyleSet(workbook, 6, 7);
    }

    /// <summary>
    /// Fills the thirteen element formats of a style set with the given theme accent.
    /// </summary>
    /// <param name="workbook">The workbook the formats belong to.</param>
    /// <param name="key">The key for the style set's strings.</param>
    /// <param name="accent">The theme color index of the accent.</param>
    private static NamedStyle BuildAccentStyleSet(WorkbookContext workbook, int key, int accent)
    {
        CellFormat7 xfr = null;
        // The thirteen slots match the thirteen AddEntry calls at the end; idx advances once per
        // new format, so adding or removing a format shifts every later slot and changes the
        // mapping below.
        CellFormat7[] xfrs = new CellFormat7[13];
        int idx = 0;

        // Slots 0 and 1 are identical and become TotalRow and HeaderRow; both set entries 5 and 0
        // with theme index 1 and the key's string.
        for (int i = 0; i < 2; i++)
        {
            xfr = new CellFormat7(workbook);
            xfrs[idx++] = xfr;
            xfr.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 1, 0d);
            xfr.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 1, 0d);
        }

        // Each pass makes two formats that differ only in the last SetRangeValue argument, 0
        // versus 0.499984740745262. The first pass fills slots 2 and 3 (PageFieldValues,
        // PageFieldLabels), and the second fills 4 and 5 (ThirdRowSubheading,
        // FirstColumnSubheading).
        for (int i = 0; i < 2; i++)
        {
            xfr = new CellFormat7(workbook);
            xfrs[idx++] = xfr;
            xfr.Rules().vjc(true);
            xfr.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

            xfr = new CellFormat7(workbook);
            xfrs[idx++] = xfr;
            xfr.Rules().vjc(true);
            xfr.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);
        }

        // Slot 6, bound to BlankRow, is the only format that combines vjc(true) with an
        // accent-colored custom value.
        xfr = new CellFormat7(workbook);
        xfrs[idx++] = xfr;
        xfr.Rules().vjc(true);
        xfr.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        xfr.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, accent, 0.5999938962981048);

        // Slot 7 (ThirdSubtotalColumn) uses a solid pattern; entries 1 and 2 take the accent with
        // one number, and entries 3 to 5 take it with another.
        xfr = new CellFormat7(workbook);
        xfrs[idx++] = xfr;
        xfr.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        xfr.PatternKind(FillPattern3.Solid);
        xfr.SetRangeValue(1, FormulaErrorKind.Theme, accent, 0.5999938962981048);
        xfr.SetRangeValue(2, FormulaErrorKind.Theme, accent, 0.5999938962981048);
        xfr.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, accent, 0.3999755851924192);
        xfr.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, accent, 0.3999755851924192);
        xfr.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, accent, 0.3999755851924192);

        // Slots 8 and 9 (FirstColumn, FirstRowStripe) share entries 1 and 2 and differ only in
        // their custom entries: 3 and 4 here, 5 and 0 in the next.
        xfr = new CellFormat7(workbook);
        xfrs[idx++] = xfr;
        xfr.PatternKind(FillPattern3.Solid);
        xfr.SetRangeValue(1, FormulaErrorKind.Theme, accent, 0.7999816888943144);
        xfr.SetRangeValue(2, FormulaErrorKind.Theme, accent, 0.7999816888943144);
        xfr.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, accent, 0.5999938962981048);
        xfr.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, accent, 0.5999938962981048);

        xfr = new CellFormat7(workbook);
        xfrs[idx++] = xfr;
        xfr.PatternKind(FillPattern3.Solid);
        xfr.SetRangeValue(1, FormulaErrorKind.Theme, accent, 0.7999816888943144);
        xfr.SetRangeValue(2, FormulaErrorKind.Theme, accent, 0.7999816888943144);
        xfr.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, accent, 0.5999938962981048);
        xfr.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, accent, 0.5999938962981048);

        // Slots 10 and 11 (GrandTotalHeaderCell, FirstHeaderCell) use theme indexes 0 and 1
        // instead of the accent. They set entries 3, 4 and 8 through SetTagged with the key's
        // string alone.
        for (int i = 0; i < 2; i++)
        {
            xfr = new CellFormat7(workbook);
            xfrs[idx++] = xfr;
            xfr.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
            xfr.PatternKind(FillPattern3.Solid);
            xfr.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
            xfr.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);
            xfr.SetTagged(3, RecordTableEnumerator.b("", key));
            xfr.SetTagged(4, RecordTableEnumerator.b("", key));
            xfr.SetTagged(8, RecordTableEnumerator.b("", key));
        }

        // Slot 12, bound to WholeTable, sets the same entries 3, 4 and 8 as the tagged slots, but
        // with accent-colored custom values.
        xfr = new CellFormat7(workbook);
        xfrs[idx++] = xfr;
        xfr.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        xfr.PatternKind(FillPattern3.Solid);
        xfr.SetRangeValue(1, FormulaErrorKind.Theme, accent, 0.7999816888943144);
        xfr.SetRangeValue(2, FormulaErrorKind.Theme, accent, 0.7999816888943144);
        xfr.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, accent, 0.5999938962981048);
        xfr.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, accent, 0.5999938962981048);
        xfr.SetCustomValue(8, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, accent, 0.5999938962981048);

        // The mapping runs from the last slot to the first, so xfrs[12] goes to WholeTable and
        // xfrs[0] to TotalRow; every entry passes 1 as its second argument.
        NamedStyle style = new NamedStyle(workbook.rix(), RecordTableEnumerator.b("", key));
        style.AddEntry(CommentKind.WholeTable, 1, xfrs[12]);
        style.AddEntry(CommentKind.FirstHeaderCell, 1, xfrs[11]);
        style.AddEntry(CommentKind.GrandTotalHeaderCell, 1, xfrs[10]);
        style.AddEntry(CommentKind.FirstRowStripe, 1, xfrs[9]);
        style.AddEntry(CommentKind.FirstColumn, 1, xfrs[8]);
        style.AddEntry(CommentKind.ThirdSubtotalColumn, 1, xfrs[7]);
        style.AddEntry(CommentKind.BlankRow, 1, xfrs[6]);
        style.AddEntry(CommentKind.FirstColumnSubheading, 1, xfrs[5]);
        style.AddEntry(CommentKind.ThirdRowSubheading, 1, xfrs[4]);
        style.AddEntry(CommentKind.PageFieldLabels, 1, xfrs[3]);
        style.AddEntry(CommentKind.PageFieldValues, 1, xfrs[2]);
        style.AddEntry(CommentKind.HeaderRow, 1, xfrs[1]);
        style.AddEntry(CommentKind.TotalRow, 1, xfrs[0]);
        return style;
    }
}
