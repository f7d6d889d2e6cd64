internal partial class ChartStyleFactory
{
    /// <summary>
    /// Builds eleven formats in a fixed order and then registers them against eleven entry kinds.
    /// Where each AddFormat call sits decides which kind its format ends up styling, so reordering
    /// the blocks below quietly reassigns formats.
    /// </summary>
    internal static NamedStyle CreateChartStyle1(WorkbookContext context)
    {
        // The size must equal the number of AddFormat calls below, which is eleven. A twelfth call
        // would throw IndexOutOfRangeException, and fewer calls would leave a null slot that the
        // AddEntry calls at the end still pass on.
        CellFormat7[] formats = new CellFormat7[11];
        // A shared cursor that AddFormat advances through ref, so each call fills the next free
        // slot.
        int index = 0;
        CellFormat7 format;

        // This first format lands in formats[0], which is registered last, as TotalRow.
        format = AddFormat(context, formats, ref index);
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, 4, 0d);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, 4, 0d);

        format = AddFormat(context, formats, ref index);
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, 4, 0d);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, 4, 0d);

        format = AddFormat(context, formats, ref index);
        // This is the same call ApplyBoldText makes after setting bold, so this format gets that
        // slot-0 setting without the bold flag.
        format.SetRangeValue(0, FormulaErrorKind.Theme, 4, 0d);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);

        format = AddFormat(context, formats, ref index);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 4, 0d);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);

        format = AddFormat(context, formats, ref index);
        // ApplySolidFill writes range slots 1 and 2 with one tint. The SetCustomValue calls below
        // then put a different tint of the same theme index into six custom slots.
        ApplySolidFill(format, 4, 0.7999816888943144);
        format.SetCustomValue(3, "", FormulaErrorKind.Theme, 4, 0.5999938962981048);
        format.SetCustomValue(4, "", FormulaErrorKind.Theme, 4, 0.5999938962981048);
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, 4, 0.5999938962981048);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, 4, 0.5999938962981048);
        format.SetCustomValue(8, "", FormulaErrorKind.Theme, 4, 0.5999938962981048);
        format.SetCustomValue(7, "", FormulaErrorKind.Theme, 4, 0.5999938962981048);

        format = AddFormat(context, formats, ref index);
        ApplySolidFill(format, 4, 0.7999816888943144);
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, 4, 0.5999938962981048);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, 4, 0.5999938962981048);

        // ApplyBoldText writes range slot 0 and ApplySolidFill writes slots 1 and 2, so calling
        // both keeps all three settings. Here the fill uses theme 0 with zero tint.
        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);
        ApplySolidFill(format, 0, 0d);
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, 4, 0d);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, 4, 0d);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, 4, 0d);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, 4, 0d);

        format = AddFormat(context, formats, ref index);
        // This eleventh format, formats[10], becomes the WholeTable entry. Slot 0 gets the same
        // value ApplyBoldText writes, but bold is not set.
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        format.SetCustomValue(7, "", FormulaErrorKind.Theme, 4, 0.7999816888943144);

        // Every format is built from the same context before the style exists. The style takes the
        // context's table styles and an empty name.
        NamedStyle style = new NamedStyle(context.GetTableStyles(), "");
        // Entries run from the last-built format back to the first. For example, formats[10]
        // (built eleventh) goes to WholeTable and formats[0] (built first) goes to TotalRow.
        style.AddEntry(CommentKind.WholeTable, 1, formats[10]);
        style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[9]);
        style.AddEntry(CommentKind.GrandTotalRow, 1, formats[8]);
        style.AddEntry(CommentKind.FirstRowStripe, 1, formats[7]);
        style.AddEntry(CommentKind.FirstColumn, 1, formats[6]);
        style.AddEntry(CommentKind.BlankRow, 1, formats[5]);
        style.AddEntry(CommentKind.FirstColumnSubheading, 1, formats[4]);
        style.AddEntry(CommentKind.ThirdRowSubheading, 1, formats[3]);
        style.AddEntry(CommentKind.PageFieldLabels, 1, formats[2]);
        style.AddEntry(CommentKind.HeaderRow, 1, formats[1]);
        style.AddEntry(CommentKind.TotalRow, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Delegates to the shared banded layout with theme index 8. CreateChartStyle3 differs only by
    /// passing 9.
    /// </summary>
    internal static NamedStyle CreateChartStyle2(WorkbookContext context)
    {
        return CreateBandedStyle(context, 8, "");
    }

    internal static NamedStyle CreateChartStyle3(WorkbookContext context)
    {
        return CreateBandedStyle(context, 9, "");
    }

    /// <summary>
    /// Ten formats are built here. AddOutlineEntries reads exactly indices 0 through 9, so the
    /// array size and the number of AddFormat calls must both stay at ten.
    /// </summary>
    internal static NamedStyle CreateChartStyle4(WorkbookContext context)
    {
        CellFormat7[] formats = new CellFormat7[10];
        int index = 0;
        CellFormat7 format;

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);
        // Custom slots 3 and 4 get theme 0 with a negative tint, while the other custom slots in
        // this style use theme 1.
        format.SetCustomValue(3, "", FormulaErrorKind.Theme, 0, -0.3499862666707358);
        format.SetCustomValue(4, "", FormulaErrorKind.Theme, 0, -0.3499862666707358);

        format = AddFormat(context, formats, ref index);
        // The fifth and sixth formats share this fill; the sixth also adds custom slots 5 and 0.
        ApplySolidFill(format, 0, -0.1499984740745262);

        format = AddFormat(context, formats, ref index);
        ApplySolidFill(format, 0, -0.1499984740745262);
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, 1, 0.499984740745262);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, 1, 0.499984740745262);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, 1, 0.499984740745262);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, 1, 0.499984740745262);

        format = AddFormat(context, formats, ref index);
        // The last format, formats[9], becomes WholeTable through AddOutlineEntries. It sets range
        // slot 0 the way ApplyBoldText does, but without bold.
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        format.SetCustomValue(3, "", FormulaErrorKind.Theme, 1, 0.499984740745262);
        format.SetCustomValue(4, "", FormulaErrorKind.Theme, 1, 0.499984740745262);
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, 1, 0.499984740745262);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, 1, 0.499984740745262);
        format.SetCustomValue(8, "", FormulaErrorKind.Theme, 1, 0.499984740745262);

        NamedStyle style = new NamedStyle(context.GetTableStyles(), "");
        AddOutlineEntries(style, formats);
        return style;
    }

    /// <summary>
    /// Delegates to the shaded layout with theme index 4. CreateChartStyle6 passes 5.
    /// </summary>
    internal static NamedStyle CreateChartStyle5(WorkbookContext context)
    {
        return CreateShadedStyle(context, 4, "");
    }

    internal static NamedStyle CreateChartStyle6(WorkbookContext context)
    {
        return CreateShadedStyle(context, 5, "");
    }

    /// <summary>
    /// Takes a theme index so several public creators can share one layout, and passes the name
    /// straight to NamedStyle. Unlike CreateChartStyle1, it has no WholeTable entry and maps a
    /// format to ThirdSubtotalColumn instead.
    /// </summary>
    private static NamedStyle CreateBandedStyle(WorkbookContext context, int themeIndex, string name)
    {
        CellFormat7[] formats = new CellFormat7[11];
        int index = 0;
        CellFormat7 format;

        format = AddFormat(context, formats, ref index);
        // Formats built with themeIndex change with the caller. The seventh through ninth formats
        // use theme 0 no matter what, so they are identical in every style built here.
        ApplySolidFill(format, themeIndex, 0.7999816888943144);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, themeIndex, 0.3999755851924192);

        format = AddFormat(context, formats, ref index);
        ApplySolidFill(format, themeIndex, 0.7999816888943144);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, themeIndex, 0.3999755851924192);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, themeIndex, 0.3999755851924192);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);
        // Slots 5 and 0 use themeIndex with zero tint, while the slot 0 set by ApplyBoldText just
        // before stays at theme 1 because it is a range slot, not a custom one.
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, themeIndex, 0d);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, themeIndex, 0d);

        format = AddFormat(context, formats, ref index);
        // These fill-only formats, the seventh and ninth, are identical; each still needs its own
        // instance because each is registered under a different kind.
        ApplySolidFill(format, 0, -0.1499984740745262);

        format = AddFormat(context, formats, ref index);
        ApplySolidFill(format, 0, -0.1499984740745262);
        format.SetCustomValue(3, "", FormulaErrorKind.Theme, 0, -0.249977111117893);
        format.SetCustomValue(4, "", FormulaErrorKind.Theme, 0, -0.249977111117893);

        format = AddFormat(context, formats, ref index);
        ApplySolidFill(format, 0, -0.1499984740745262);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);
        // Bold writes range slot 0 first, then the fill writes slots 1 and 2. The custom slot that
        // follows is not touched by either helper.
        ApplySolidFill(format, themeIndex, 0.7999816888943144);
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, themeIndex, 0.3999755851924192);

        format = AddFormat(context, formats, ref index);
        ApplyBoldText(format);
        ApplySolidFill(format, themeIndex, 0.7999816888943144);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, themeIndex, 0.3999755851924192);

        NamedStyle style = new NamedStyle(context.GetTableStyles(), name);
        // Uses the same reverse mapping as CreateChartStyle1. For example, formats[10] goes to
        // FirstHeaderCell, formats[6] to ThirdSubtotalColumn and formats[0] to TotalRow.
        style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[10]);
        style.AddEntry(CommentKind.GrandTotalRow, 1, formats[9]);
        style.AddEntry(CommentKind.FirstRowStripe, 1, formats[8]);
        style.AddEntry(CommentKind.FirstColumn, 1, formats[7]);
        style.AddEntry(CommentKind.ThirdSubtotalColumn, 1, formats[6]);
        style.AddEntry(CommentKind.BlankRow, 1, formats[5]);
        style.AddEntry(CommentKind.FirstColumnSubheading, 1, formats[4]);
        style.AddEntry(CommentKind.ThirdRowSubheading, 1, formats[3]);
        style.AddEntry(CommentKind.PageFieldLabels, 1, formats[2]);
        style.AddEntry(CommentKind.HeaderRow, 1, formats[1]);
        style.AddEntry(CommentKind.TotalRow, 1, formats[0]);
        return style;
    }

    /// <summary>
    /// Every range slot 0 here uses themeIndex with the same negative tint. The formats differ only
    /// in the fill or custom slots they add on top, and the result is registered through
    /// AddOutlineEntries, as in CreateChartStyle4.
    /// </summary>
    private static NamedStyle CreateShadedStyle(WorkbookContext context, int themeIndex, string name)
    {
        CellFormat7[] formats = new CellFormat7[10];
        int index = 0;
        CellFormat7 format;

        // The first four formats are identical, and so is the seventh. Each is a separate instance
        // because each goes to a different kind.
        format = AddFormat(context, formats, ref index);
        format.SetRangeValue(0, FormulaErrorKind.Theme, themeIndex, -0.249977111117893);

        format = AddFormat(context, formats, ref index);
        format.SetRangeValue(0, FormulaErrorKind.Theme, themeIndex, -0.249977111117893);

        format = AddFormat(context, formats, ref index);
        format.SetRangeValue(0, FormulaErrorKind.Theme, themeIndex, -0.249977111117893);

        format = AddFormat(context, formats, ref index);
        format.SetRangeValue(0, FormulaErrorKind.Theme, themeIndex, -0.249977111117893);

        format = AddFormat(context, formats, ref index);
        ApplySolidFill(format, themeIndex, 0.7999816888943144);

        format = AddFormat(context, formats, ref index);
        ApplySolidFill(format, themeIndex, 0.7999816888943144);
        // These custom slots use theme 1 no matter which themeIndex the caller passed.
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, 1, 0.499984740745262);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, 1, 0.499984740745262);

        format = AddFormat(context, formats, ref index);
        format.SetRangeValue(0, FormulaErrorKind.Theme, themeIndex, -0.249977111117893);

        format = AddFormat(context, formats, ref index);
        format.SetRangeValue(0, FormulaErrorKind.Theme, themeIndex, -0.249977111117893);
        // The eighth and ninth formats each add a single custom slot with zero tint, 5 and 0
        // respectively, on top of the shared slot-0 setting.
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, themeIndex, 0d);

        format = AddFormat(context, formats, ref index);
        format.SetRangeValue(0, FormulaErrorKind.Theme, themeIndex, -0.249977111117893);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, themeIndex, 0d);

        format = AddFormat(context, formats, ref index);
        format.SetRangeValue(0, FormulaErrorKind.Theme, themeIndex, -0.249977111117893);
        // The tenth format, which becomes WholeTable, sets five custom slots to themeIndex with
        // zero tint.
        format.SetCustomValue(3, "", FormulaErrorKind.Theme, themeIndex, 0d);
        format.SetCustomValue(4, "", FormulaErrorKind.Theme, themeIndex, 0d);
        format.SetCustomValue(5, "", FormulaErrorKind.Theme, themeIndex, 0d);
        format.SetCustomValue(0, "", FormulaErrorKind.Theme, themeIndex, 0d);
        format.SetCustomValue(8, "", FormulaErrorKind.Theme, themeIndex, 0d);

        NamedStyle style = new NamedStyle(context.GetTableStyles(), name);
        AddOutlineEntries(style, formats);
        return style;
    }

    /// <summary>
    /// Maps formats[9] down to formats[0] onto ten kinds, so the array must hold at least ten
    /// formats. A shorter array throws IndexOutOfRangeException, and an unfilled slot passes null
    /// to AddEntry.
    /// </summary>
    private static void AddOutlineEntries(NamedStyle style, CellFormat7[] formats)
    {
        style.AddEntry(CommentKind.WholeTable, 1, formats[9]);
        style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[8]);
        style.AddEntry(CommentKind.GrandTotalRow, 1, formats[7]);
        style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[6]);
        style.AddEntry(CommentKind.FirstRowStripe, 1, formats[5]);
        style.AddEntry(CommentKind.FirstColumn, 1, formats[4]);
        style.AddEntry(CommentKind.ThirdSubtotalColumn, 1, formats[3]);
        style.AddEntry(CommentKind.BlankRow, 1, formats[2]);
        style.AddEntry(CommentKind.FirstColumnSubheading, 1, formats[1]);
        style.AddEntry(CommentKind.HeaderRow, 1, formats[0]);
    }

    /// <summary>
    /// Creates a format for the context, stores it at the cursor and advances the cursor. It
    /// returns the new format so the caller can keep configuring it.
    /// </summary>
    private static CellFormat7 AddFormat(WorkbookContext context, CellFormat7[] formats, ref int index)
    {
        CellFormat7 format = new CellFormat7(context);
        // The post-increment stores at the old index. With index 3 on entry, the format goes to
        // formats[3] and index becomes 4.
        formats[index++] = format;
        return format;
    }

    /// <summary>
    /// Sets bold through Rules() and then sets range slot 0 to theme 1 with zero tint. A caller
    /// that wants another value in slot 0 must set it after this call.
    /// </summary>
    private static void ApplyBoldText(CellFormat7 format)
    {
        format.Rules().SetBold(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
    }

    private static void ApplySolidFill(CellFormat7 format, int themeIndex, double tint)
    {
        // Sets the pattern to Solid before the slot values, and gives slots 1 and 2 the same theme
        // index and tint.
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, themeIndex, tint);
        format.SetRangeValue(2, FormulaErrorKind.Theme, themeIndex, tint);
    }
}
