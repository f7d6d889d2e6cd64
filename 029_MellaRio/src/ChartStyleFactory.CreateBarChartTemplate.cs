internal partial class ChartStyleFactory
{
    /// <summary>
    /// Builds thirteen fill styles in a fixed order and binds each one to a CommentKind in a new
    /// NamedStyle. Every call constructs a new NamedStyle and new CellFormat7 objects, so two
    /// templates returned by separate calls share none of these objects.
    /// </summary>
    internal static NamedStyle CreateBarChartTemplate(WorkbookContext context)
    {
        CellFormat7 fillStyle;
        // The array length must equal the number of blocks below. A fourteenth block would throw
        // IndexOutOfRangeException at fillStyles[id++]. One block fewer would leave fillStyles[12]
        // null when it is handed to AddEntry for WholeTable.
        var fillStyles = new CellFormat7[13];
        // id is only the write cursor for fillStyles and ends at 13 after the last block. The
        // registration code below reads slots by literal index, not through id.
        var id = 0;

        // Each block creates its own CellFormat7 on the shared context, stores it at the next free
        // slot, then configures it through the local fillStyle.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        // Slot 0 becomes the TotalRow entry, because registration walks the array from 12 down to
        // 0. Its two SetCustomValue calls (slots 5 and 0) pass identical arguments apart from the
        // slot.
        fillStyle.SetCustomValue(5, spr2268.adhc, FormulaErrorKind.Theme, 4, 0.7999816888943144);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 4, 0.7999816888943144);

        // Slot 1 is a separate object with the same settings as slot 0 and becomes the HeaderRow
        // entry. Editing one block does not affect the other.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetCustomValue(5, spr2268.adhc, FormulaErrorKind.Theme, 4, 0.7999816888943144);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 4, 0.7999816888943144);

        // Slot 2, registered as PageFieldLabels.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        // Every block in this file that calls SetRangeValue with slots 1 and 2 calls
        // PatternKind(FillPattern3.Solid) first, and gives both slots the same theme index and
        // value. This block follows that shape and adds a SetCustomValue on slot 0 with value 0.
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.7999816888943144);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.7999816888943144);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 4, 0d);

        // Slot 3, registered as ThirdRowSubheading. Unlike slot 2, it sets range slot 0 before the
        // pattern, and it sets custom slots 0 and 7 with two different values.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.3999755851924192);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.3999755851924192);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 4, 0.7999816888943144);
        fillStyle.SetCustomValue(7, spr2268.adhc, FormulaErrorKind.Theme, 4, 0.3999755851924192);

        // Slot 4, registered as ThirdColumnSubheading, is the only bar style configured with a
        // single call.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 4, 0.5999938962981048);

        // Slot 5, registered as FirstColumnSubheading. Rules().vjc(true) comes before any value is
        // set, the same position it takes in every block of this file that uses it.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.1499984740745262);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.1499984740745262);

        // Slot 6, registered as BlankRow.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.3999755851924192);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.3999755851924192);

        // Slot 7, registered as FirstTotalCell; this CommentKind appears only in this method's
        // registrations.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        // Slot 8, registered as FirstColumn; custom slots 3 and 4 share one value.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetCustomValue(3, spr2268.adhc, FormulaErrorKind.Theme, 4, -0.249977111117893);
        fillStyle.SetCustomValue(4, spr2268.adhc, FormulaErrorKind.Theme, 4, -0.249977111117893);

        // Slot 9, registered as FirstRowStripe.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetCustomValue(5, spr2268.adhc, FormulaErrorKind.Theme, 4, -0.249977111117893);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 4, -0.249977111117893);
        fillStyle.SetCustomValue(7, spr2268.adhc, FormulaErrorKind.Theme, 4, -0.249977111117893);

        // Slot 10, registered as HeaderCell.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetCustomValue(5, spr2268.adhc, FormulaErrorKind.Theme, 4, -0.249977111117893);

        // Slot 11, registered as FirstHeaderCell.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.249977111117893);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.249977111117893);
        fillStyle.SetCustomValue(7, spr2268.adhc, FormulaErrorKind.Theme, 4, -0.249977111117893);

        // Slot 12 is the last block and is registered as WholeTable. After it, id is 13, matching
        // the array length.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetCustomValue(7, spr2268.adhc, FormulaErrorKind.Theme, 4, 0.7999816888943144);

        // The NamedStyle receives the value of context.rix() and the fixed name "CustomGradients",
        // which all five builders in this file use.
        var gradients = new NamedStyle(context.rix(), "CustomGradients");
        // Registration runs from the last-built style to the first, so fillStyles[12] pairs with
        // WholeTable and fillStyles[0] with TotalRow. Moving a block above shifts which
        // CommentKind it lands on unless these indices move with it. Every entry passes 1 as its
        // middle argument.
        gradients.AddEntry(CommentKind.WholeTable, 1, fillStyles[12]);
        gradients.AddEntry(CommentKind.FirstHeaderCell, 1, fillStyles[11]);
        gradients.AddEntry(CommentKind.HeaderCell, 1, fillStyles[10]);
        gradients.AddEntry(CommentKind.FirstRowStripe, 1, fillStyles[9]);
        gradients.AddEntry(CommentKind.FirstColumn, 1, fillStyles[8]);
        gradients.AddEntry(CommentKind.FirstTotalCell, 1, fillStyles[7]);
        gradients.AddEntry(CommentKind.BlankRow, 1, fillStyles[6]);
        gradients.AddEntry(CommentKind.FirstColumnSubheading, 1, fillStyles[5]);
        gradients.AddEntry(CommentKind.ThirdColumnSubheading, 1, fillStyles[4]);
        gradients.AddEntry(CommentKind.ThirdRowSubheading, 1, fillStyles[3]);
        gradients.AddEntry(CommentKind.PageFieldLabels, 1, fillStyles[2]);
        gradients.AddEntry(CommentKind.HeaderRow, 1, fillStyles[1]);
        // TotalRow receives slot 0 and HeaderRow receives slot 1: equal settings held in separate
        // objects.
        gradients.AddEntry(CommentKind.TotalRow, 1, fillStyles[0]);

        return gradients;
    }


    /// <summary>
    /// Follows the same skeleton as the bar builder, with thirteen styles registered in reverse,
    /// but binds a different set of CommentKinds. ThirdSubtotalColumn and PageFieldValues replace
    /// FirstTotalCell and ThirdColumnSubheading. CreateStackedBarTemplate repeats this method block
    /// for block and differs only in using theme index 9 where this one uses 8.
    /// </summary>
    internal static NamedStyle CreatePieChartTemplate(WorkbookContext context)
    {
        CellFormat7 fillStyle;
        // Thirteen slots, one per block below; the length and the literal indices in the
        // registration list have to change together.
        var fillStyles = new CellFormat7[13];
        var id = 0;

        // Slots 0 and 1 hold equal settings and end up as TotalRow and HeaderRow.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetCustomValue(5, spr2268.adhc, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetCustomValue(5, spr2268.adhc, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 1, 0d);

        // Slots 2 to 5 alternate between value 0 and 0.499984740745262 on range slot 0. In that
        // order they become PageFieldValues, PageFieldLabels, ThirdRowSubheading and
        // FirstColumnSubheading.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);

        // Slot 6, registered as BlankRow, is the first pie block to switch from theme index 1 to
        // 8.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 8, 0.5999938962981048);

        // Slot 7, registered as ThirdSubtotalColumn, sets custom slots 3, 4 and 5 to one shared
        // value. That value differs from the one used on range slots 1 and 2.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        fillStyle.SetCustomValue(3, spr2268.adhc, FormulaErrorKind.Theme, 8, 0.3999755851924192);
        fillStyle.SetCustomValue(4, spr2268.adhc, FormulaErrorKind.Theme, 8, 0.3999755851924192);
        fillStyle.SetCustomValue(5, spr2268.adhc, FormulaErrorKind.Theme, 8, 0.3999755851924192);

        // Slot 8, registered as FirstColumn.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.7999816888943144);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.7999816888943144);
        fillStyle.SetCustomValue(3, spr2268.adhc, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        fillStyle.SetCustomValue(4, spr2268.adhc, FormulaErrorKind.Theme, 8, 0.5999938962981048);

        // Slot 9, registered as FirstRowStripe, has the same range values as slot 8 but sets
        // custom slots 5 and 0 instead of 3 and 4.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.7999816888943144);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.7999816888943144);
        fillStyle.SetCustomValue(5, spr2268.adhc, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 8, 0.5999938962981048);

        // Slots 10 and 11 are equal and become HeaderCell and FirstHeaderCell. For slots 3, 4 and
        // 8 they use SetTagged, which takes only a slot and spr2268.adhc with no theme index or
        // value.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetTagged(3, spr2268.adhc);
        fillStyle.SetTagged(4, spr2268.adhc);
        fillStyle.SetTagged(8, spr2268.adhc);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetTagged(3, spr2268.adhc);
        fillStyle.SetTagged(4, spr2268.adhc);
        fillStyle.SetTagged(8, spr2268.adhc);

        // Slot 12, registered as WholeTable, mirrors slot 8 but sets range slot 0 first and also
        // sets custom slot 8.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.7999816888943144);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.7999816888943144);
        fillStyle.SetCustomValue(3, spr2268.adhc, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        fillStyle.SetCustomValue(4, spr2268.adhc, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        fillStyle.SetCustomValue(8, spr2268.adhc, FormulaErrorKind.Theme, 8, 0.5999938962981048);

        // Same reverse registration as in the bar builder: fillStyles[12] goes to WholeTable and
        // fillStyles[0] to TotalRow.
        var gradients = new NamedStyle(context.rix(), "CustomGradients");
        gradients.AddEntry(CommentKind.WholeTable, 1, fillStyles[12]);
        gradients.AddEntry(CommentKind.FirstHeaderCell, 1, fillStyles[11]);
        gradients.AddEntry(CommentKind.HeaderCell, 1, fillStyles[10]);
        gradients.AddEntry(CommentKind.FirstRowStripe, 1, fillStyles[9]);
        gradients.AddEntry(CommentKind.FirstColumn, 1, fillStyles[8]);
        gradients.AddEntry(CommentKind.ThirdSubtotalColumn, 1, fillStyles[7]);
        gradients.AddEntry(CommentKind.BlankRow, 1, fillStyles[6]);
        gradients.AddEntry(CommentKind.FirstColumnSubheading, 1, fillStyles[5]);
        gradients.AddEntry(CommentKind.ThirdRowSubheading, 1, fillStyles[4]);
        gradients.AddEntry(CommentKind.PageFieldLabels, 1, fillStyles[3]);
        gradients.AddEntry(CommentKind.PageFieldValues, 1, fillStyles[2]);
        gradients.AddEntry(CommentKind.HeaderRow, 1, fillStyles[1]);
        gradients.AddEntry(CommentKind.TotalRow, 1, fillStyles[0]);

        return gradients;
    }

    /// <summary>
    /// Produces the same thirteen CommentKind bindings as CreatePieChartTemplate, using the same
    /// calls in the same order. The only difference is theme index 9 in slots 6 to 9 and 12, where
    /// the pie builder uses 8.
    /// </summary>
    internal static NamedStyle CreateStackedBarTemplate(WorkbookContext context)
    {
        CellFormat7 fillStyle;
        // Array length 13 again matches the thirteen blocks and the indices 12 down to 0 read
        // during registration.
        var fillStyles = new CellFormat7[13];
        var id = 0;

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetCustomValue(5, spr2268.adhc, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetCustomValue(5, spr2268.adhc, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);

        // Slot 6, registered as BlankRow, is where the theme index switches from 1 to 9.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 9, 0.5999938962981048);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        fillStyle.SetCustomValue(3, spr2268.adhc, FormulaErrorKind.Theme, 9, 0.3999755851924192);
        fillStyle.SetCustomValue(4, spr2268.adhc, FormulaErrorKind.Theme, 9, 0.3999755851924192);
        fillStyle.SetCustomValue(5, spr2268.adhc, FormulaErrorKind.Theme, 9, 0.3999755851924192);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.7999816888943144);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.7999816888943144);
        fillStyle.SetCustomValue(3, spr2268.adhc, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        fillStyle.SetCustomValue(4, spr2268.adhc, FormulaErrorKind.Theme, 9, 0.5999938962981048);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.7999816888943144);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.7999816888943144);
        fillStyle.SetCustomValue(5, spr2268.adhc, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 9, 0.5999938962981048);

        // Slots 10 and 11 are equal, use only theme indices 0 and 1, and match the corresponding
        // pie slots exactly.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetTagged(3, spr2268.adhc);
        fillStyle.SetTagged(4, spr2268.adhc);
        fillStyle.SetTagged(8, spr2268.adhc);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.SetTagged(3, spr2268.adhc);
        fillStyle.SetTagged(4, spr2268.adhc);
        fillStyle.SetTagged(8, spr2268.adhc);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.7999816888943144);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.7999816888943144);
        fillStyle.SetCustomValue(3, spr2268.adhc, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        fillStyle.SetCustomValue(4, spr2268.adhc, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        fillStyle.SetCustomValue(8, spr2268.adhc, FormulaErrorKind.Theme, 9, 0.5999938962981048);

        // Reverse registration: slot 12 goes to WholeTable, slot 7 to ThirdSubtotalColumn, slot 2
        // to PageFieldValues and slot 0 to TotalRow.
        var gradients = new NamedStyle(context.rix(), "CustomGradients");
        gradients.AddEntry(CommentKind.WholeTable, 1, fillStyles[12]);
        gradients.AddEntry(CommentKind.FirstHeaderCell, 1, fillStyles[11]);
        gradients.AddEntry(CommentKind.HeaderCell, 1, fillStyles[10]);
        gradients.AddEntry(CommentKind.FirstRowStripe, 1, fillStyles[9]);
        gradients.AddEntry(CommentKind.FirstColumn, 1, fillStyles[8]);
        gradients.AddEntry(CommentKind.ThirdSubtotalColumn, 1, fillStyles[7]);
        gradients.AddEntry(CommentKind.BlankRow, 1, fillStyles[6]);
        gradients.AddEntry(CommentKind.FirstColumnSubheading, 1, fillStyles[5]);
        gradients.AddEntry(CommentKind.ThirdRowSubheading, 1, fillStyles[4]);
        gradients.AddEntry(CommentKind.PageFieldLabels, 1, fillStyles[3]);
        gradients.AddEntry(CommentKind.PageFieldValues, 1, fillStyles[2]);
        gradients.AddEntry(CommentKind.HeaderRow, 1, fillStyles[1]);
        gradients.AddEntry(CommentKind.TotalRow, 1, fillStyles[0]);

        return gradients;
    }

    /// <summary>
    /// Builds ten styles instead of thirteen and binds them to a different set of CommentKinds,
    /// including SecondColumnStripe, SecondRowStripe and LastColumn. CreateAreaChartTemplate has
    /// the same block shapes and bindings but different theme indices and values.
    /// </summary>
    internal static NamedStyle CreateLineChartTemplate(WorkbookContext context)
    {
        CellFormat7 fillStyle;
        // Ten slots for ten blocks. Registration below reads indices 9 down to 0, so any change in
        // count must be mirrored in both places.
        var fillStyles = new CellFormat7[10];
        var id = 0;

        // Slot 0, registered as HeaderRow, combines the vjc rule, range slot 0, the solid pattern,
        // and range slots 1 and 2 with a shared value.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.249977111117893);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.249977111117893);

        // Slots 1 to 3 are equal and become ThirdRowSubheading, FirstColumnSubheading and
        // BlankRow.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        // Slots 4 and 5 are equal and set only the pattern and range slots 1 and 2. They become
        // LastColumn and SecondRowStripe.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.249977111117893);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.249977111117893);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.249977111117893);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.249977111117893);

        // Slot 6, registered as SecondColumnStripe, repeats slot 0's settings in a separate
        // object.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.249977111117893);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.249977111117893);

        // Slot 7, registered as HeaderCell.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);

        // Slot 8, registered as FirstHeaderCell, adds custom slot 0 with theme index 0 and value
        // 0.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 0, 0d);

        // Slot 9, registered as WholeTable, sets custom slot 8 where slot 8 sets custom slot 0,
        // with the same theme index 0 and value 0.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.1499984740745262);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.1499984740745262);
        fillStyle.SetCustomValue(8, spr2268.adhc, FormulaErrorKind.Theme, 0, 0d);

        // Ten entries, again registered from the last-built style to the first. No TotalRow entry
        // is made here, so HeaderRow receives fillStyles[0].
        var gradients = new NamedStyle(context.rix(), "CustomGradients");
        gradients.AddEntry(CommentKind.WholeTable, 1, fillStyles[9]);
        gradients.AddEntry(CommentKind.FirstHeaderCell, 1, fillStyles[8]);
        gradients.AddEntry(CommentKind.HeaderCell, 1, fillStyles[7]);
        gradients.AddEntry(CommentKind.SecondColumnStripe, 1, fillStyles[6]);
        gradients.AddEntry(CommentKind.SecondRowStripe, 1, fillStyles[5]);
        gradients.AddEntry(CommentKind.LastColumn, 1, fillStyles[4]);
        gradients.AddEntry(CommentKind.BlankRow, 1, fillStyles[3]);
        gradients.AddEntry(CommentKind.FirstColumnSubheading, 1, fillStyles[2]);
        gradients.AddEntry(CommentKind.ThirdRowSubheading, 1, fillStyles[1]);
        gradients.AddEntry(CommentKind.HeaderRow, 1, fillStyles[0]);

        return gradients;
    }

    /// <summary>
    /// Uses the same ten-block structure and CommentKind bindings as CreateLineChartTemplate. Here
    /// most blocks use theme index 4, with -0.249977111117893 on range slot 0 and
    /// 0.5999938962981048 or 0.7999816888943144 on range slots 1 and 2.
    /// </summary>
    internal static NamedStyle CreateAreaChartTemplate(WorkbookContext context)
    {
        CellFormat7 fillStyle;
        var fillStyles = new CellFormat7[10];
        var id = 0;

        // Slot 0, registered as HeaderRow; slot 6 repeats its settings as SecondColumnStripe.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 4, -0.249977111117893);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);

        // Slots 1 to 3 are equal, use theme index 1 instead of 4, and become ThirdRowSubheading,
        // FirstColumnSubheading and BlankRow.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        // Slots 4 and 5 are equal and become LastColumn and SecondRowStripe.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);

        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 4, -0.249977111117893);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);

        // Slot 7, registered as HeaderCell.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 4, -0.249977111117893);

        // Slot 8, registered as FirstHeaderCell, adds custom slot 0 with theme index 0 and value
        // 0.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 4, -0.249977111117893);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 0, 0d);

        // Slot 9, registered as WholeTable, is the only area block whose range slots 1 and 2 use
        // 0.7999816888943144. It sets custom slot 8 instead of 0.
        fillStyle = new CellFormat7(context);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 4, -0.249977111117893);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.7999816888943144);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.7999816888943144);
        fillStyle.SetCustomValue(8, spr2268.adhc, FormulaErrorKind.Theme, 0, 0d);

        // Reverse registration as in CreateLineChartTemplate: fillStyles[9] goes to WholeTable and
        // fillStyles[0] to HeaderRow.
        var gradients = new NamedStyle(context.rix(), "CustomGradients");
        gradients.AddEntry(CommentKind.WholeTable, 1, fillStyles[9]);
        gradients.AddEntry(CommentKind.FirstHeaderCell, 1, fillStyles[8]);
        gradients.AddEntry(CommentKind.HeaderCell, 1, fillStyles[7]);
        gradients.AddEntry(CommentKind.SecondColumnStripe, 1, fillStyles[6]);
        gradients.AddEntry(CommentKind.SecondRowStripe, 1, fillStyles[5]);
        gradients.AddEntry(CommentKind.LastColumn, 1, fillStyles[4]);
        gradients.AddEntry(CommentKind.BlankRow, 1, fillStyles[3]);
        gradients.AddEntry(CommentKind.FirstColumnSubheading, 1, fillStyles[2]);
        gradients.AddEntry(CommentKind.ThirdRowSubheading, 1, fillStyles[1]);
        gradients.AddEntry(CommentKind.HeaderRow, 1, fillStyles[0]);

        return gradients;
    }
}
