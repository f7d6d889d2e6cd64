/*
 * Builds table styles for a workbook, each from a fixed set of cell formats. Every method follows
 * the same path. It picks a color number and creates a fresh CellFormat7 for each table element.
 * It configures that format with underline, fill and colored SetStyle calls and stores it in an
 * array in creation order. Then it attaches the array to a new TableStyle with AddStyle, in
 * reverse array order. The five border layouts use nine formats and the three other layouts use
 * seven, dropping both second-stripe elements. No state is shared between methods or between
 * calls.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class BorderLayoutFactory
{
    /// <summary>
    /// Builds a nine-element table style with color number 10 and theme index 5. Every colored
    /// SetStyle call below uses this one color and this one index. The other four border layouts
    /// repeat this exact sequence and change only those two values, so a change to the pattern here
    /// usually has to be made in all five.
    /// </summary>
    internal static TableStyle BuildLargeBorderLayout(Workbook2 book)
    {
        // This one value feeds every CellsColor.GetColor call in the method and the TableStyle
        // constructor, so changing it recolors every element at once.
        int color = 10;
        CellFormat7 eSR = null;
        // The length must equal the number of format blocks below. With a tenth block, ic would
        // reach 9 and the store would throw IndexOutOfRangeException.
        CellFormat7[] arrayExcelStyle = new CellFormat7[9];
        // ic is the next free slot. Because each block uses ic++, the order of the blocks fixes
        // which table element each format ends up on.
        int ic = 0;

        // This first format lands in slot 0, which is attached last, as SecondColumnStripe.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        // Slots 0 and 1 get identical settings: one colored SetStyle with first argument 3. Slots
        // 2 and 3 repeat this with first argument 5, so each stripe pair matches.
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);

        // Slots 4 and 5 only underline the font and make the four-argument call with theme index
        // 1. They become FirstColumn and LastColumn, which therefore look the same.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);

        // Slot 6 becomes TotalRow. It combines the underlined font with the same colored call
        // (first argument 5) that the row stripes use.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);

        // Slot 7 becomes HeaderRow and is the only format here with a fill. Its font call passes
        // theme index 0 instead of 1. The solid pattern is set first, and then calls 1 and 2 use
        // the layout's theme index 5 with 0.0.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 0, 0.0);
        eSR.SetStyle(FillPattern4.Solid);
        eSR.SetStyle(1, ColorKind.Theme, 5, 0.0);
        eSR.SetStyle(2, ColorKind.Theme, 5, 0.0);

        // Slot 8 becomes WholeTable. After the four-argument call with 0, the colored
        // five-argument calls use first arguments 3, 4, 5 and then 0. The final call has the same
        // first argument as the earlier one but uses the other overload.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);
        eSR.SetStyle(4, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);
        eSR.SetStyle(0, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);

        // The style is built from the collection returned by book.GetTableStyles() and the same
        // color number as the formats.
        TableStyle cellstyle = new TableStyle(book.GetTableStyles(), CellsColor.GetColor("", color));
        // The attachment runs from slot 8 down to slot 0. WholeTable gets the last-built format
        // and SecondColumnStripe the first. Reordering the blocks above without reordering these
        // lines would move formats onto other elements.
        cellstyle.AddStyle(TableStyleElementType.WholeTable, 1, arrayExcelStyle[8]);
        cellstyle.AddStyle(TableStyleElementType.HeaderRow, 1, arrayExcelStyle[7]);
        cellstyle.AddStyle(TableStyleElementType.TotalRow, 1, arrayExcelStyle[6]);
        cellstyle.AddStyle(TableStyleElementType.LastColumn, 1, arrayExcelStyle[5]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumn, 1, arrayExcelStyle[4]);
        cellstyle.AddStyle(TableStyleElementType.FirstRowStripe, 1, arrayExcelStyle[3]);
        cellstyle.AddStyle(TableStyleElementType.SecondRowStripe, 1, arrayExcelStyle[2]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumnStripe, 1, arrayExcelStyle[1]);
        cellstyle.AddStyle(TableStyleElementType.SecondColumnStripe, 1, arrayExcelStyle[0]);

        // Each call returns a new TableStyle with new formats; nothing is cached between calls.
        return cellstyle;
    }

    /// <summary>
    /// Builds a nine-element style with the same steps as BuildLargeBorderLayout, using color
    /// number 3 and theme index 6. Slot 8 goes to WholeTable, slot 7 to HeaderRow, and so on down
    /// to slot 0 for SecondColumnStripe.
    /// </summary>
    internal static TableStyle BuildMediumBorderLayout(Workbook2 book)
    {
        int color = 3;
        CellFormat7 eSR = null;
        // Nine slots, one for each block below. ic ends at 9 after the last store.
        CellFormat7[] arrayExcelStyle = new CellFormat7[9];
        int ic = 0;

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 6, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 6, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 6, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 6, 0);

        // Slots 4 and 5, underline only with theme index 1, become FirstColumn and LastColumn.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 6, 0);

        // HeaderRow format: solid fill, then calls 1 and 2 with theme index 6. Unlike the other
        // slots, its font call uses theme index 0.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 0, 0.0);
        eSR.SetStyle(FillPattern4.Solid);
        eSR.SetStyle(1, ColorKind.Theme, 6, 0.0);
        eSR.SetStyle(2, ColorKind.Theme, 6, 0.0);

        // WholeTable format: colored calls with first arguments 3, 4, 5 and 0, all with theme
        // index 6.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 6, 0);
        eSR.SetStyle(4, CellsColor.GetColor("", color), ColorKind.Theme, 6, 0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 6, 0);
        eSR.SetStyle(0, CellsColor.GetColor("", color), ColorKind.Theme, 6, 0);

        // Same reverse mapping as the large layout: array slot 8 is attached first and slot 0
        // last.
        TableStyle cellstyle = new TableStyle(book.GetTableStyles(), CellsColor.GetColor("", color));
        cellstyle.AddStyle(TableStyleElementType.WholeTable, 1, arrayExcelStyle[8]);
        cellstyle.AddStyle(TableStyleElementType.HeaderRow, 1, arrayExcelStyle[7]);
        cellstyle.AddStyle(TableStyleElementType.TotalRow, 1, arrayExcelStyle[6]);
        cellstyle.AddStyle(TableStyleElementType.LastColumn, 1, arrayExcelStyle[5]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumn, 1, arrayExcelStyle[4]);
        cellstyle.AddStyle(TableStyleElementType.FirstRowStripe, 1, arrayExcelStyle[3]);
        cellstyle.AddStyle(TableStyleElementType.SecondRowStripe, 1, arrayExcelStyle[2]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumnStripe, 1, arrayExcelStyle[1]);
        cellstyle.AddStyle(TableStyleElementType.SecondColumnStripe, 1, arrayExcelStyle[0]);

        return cellstyle;
    }

    /// <summary>
    /// Builds the same nine-element pattern with color number 4 and theme index 7. Apart from those
    /// two values, the sequence matches the large and medium layouts step for step.
    /// </summary>
    internal static TableStyle BuildWideBorderLayout(Workbook2 book)
    {
        // Used in every GetColor call below and in the TableStyle constructor.
        int color = 4;
        CellFormat7 eSR = null;
        CellFormat7[] arrayExcelStyle = new CellFormat7[9];
        int ic = 0;

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 7, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 7, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 7, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 7, 0);

        // Slots 4 and 5 carry only the underline and the theme-index-1 call; they end up as
        // FirstColumn and LastColumn.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);


        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 7, 0);

        // HeaderRow format. It gets the only solid fill in this layout, with calls 1 and 2 on
        // theme index 7.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 0, 0.0);
        eSR.SetStyle(FillPattern4.Solid);
        eSR.SetStyle(1, ColorKind.Theme, 7, 0.0);
        eSR.SetStyle(2, ColorKind.Theme, 7, 0.0);

        // WholeTable format with four colored calls on theme index 7.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 7, 0);
        eSR.SetStyle(4, CellsColor.GetColor("", color), ColorKind.Theme, 7, 0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 7, 0);
        eSR.SetStyle(0, CellsColor.GetColor("", color), ColorKind.Theme, 7, 0);

        // Formats are attached in reverse slot order, 8 down to 0.
        TableStyle cellstyle = new TableStyle(book.GetTableStyles(), CellsColor.GetColor("", color));
        cellstyle.AddStyle(TableStyleElementType.WholeTable, 1, arrayExcelStyle[8]);
        cellstyle.AddStyle(TableStyleElementType.HeaderRow, 1, arrayExcelStyle[7]);
        cellstyle.AddStyle(TableStyleElementType.TotalRow, 1, arrayExcelStyle[6]);
        cellstyle.AddStyle(TableStyleElementType.LastColumn, 1, arrayExcelStyle[5]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumn, 1, arrayExcelStyle[4]);
        cellstyle.AddStyle(TableStyleElementType.FirstRowStripe, 1, arrayExcelStyle[3]);
        cellstyle.AddStyle(TableStyleElementType.SecondRowStripe, 1, arrayExcelStyle[2]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumnStripe, 1, arrayExcelStyle[1]);
        cellstyle.AddStyle(TableStyleElementType.SecondColumnStripe, 1, arrayExcelStyle[0]);

        return cellstyle;
    }

    /// <summary>
    /// Builds the same nine-element pattern with color number 16 and theme index 8.
    /// </summary>
    internal static TableStyle BuildTallBorderLayout(Workbook2 book)
    {
        int color = 16;
        CellFormat7 eSR = null;
        CellFormat7[] arrayExcelStyle = new CellFormat7[9];
        int ic = 0;

        // Slots 0 and 1 become the column stripes and slots 2 and 3 the row stripes. They differ
        // only in the first SetStyle argument, 3 versus 5.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 8, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 8, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 8, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 8, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);


        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 8, 0);

        // HeaderRow format: font theme index 0, solid fill, and fill calls 1 and 2 on theme index
        // 8.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 0, 0.0);
        eSR.SetStyle(FillPattern4.Solid);
        eSR.SetStyle(1, ColorKind.Theme, 8, 0.0);
        eSR.SetStyle(2, ColorKind.Theme, 8, 0.0);

        // WholeTable format: colored calls 3, 4, 5 and 0 on theme index 8.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 8, 0);
        eSR.SetStyle(4, CellsColor.GetColor("", color), ColorKind.Theme, 8, 0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 8, 0);
        eSR.SetStyle(0, CellsColor.GetColor("", color), ColorKind.Theme, 8, 0);

        // The same reverse attachment as the other border layouts.
        TableStyle cellstyle = new TableStyle(book.GetTableStyles(), CellsColor.GetColor("", color));
        cellstyle.AddStyle(TableStyleElementType.WholeTable, 1, arrayExcelStyle[8]);
        cellstyle.AddStyle(TableStyleElementType.HeaderRow, 1, arrayExcelStyle[7]);
        cellstyle.AddStyle(TableStyleElementType.TotalRow, 1, arrayExcelStyle[6]);
        cellstyle.AddStyle(TableStyleElementType.LastColumn, 1, arrayExcelStyle[5]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumn, 1, arrayExcelStyle[4]);
        cellstyle.AddStyle(TableStyleElementType.FirstRowStripe, 1, arrayExcelStyle[3]);
        cellstyle.AddStyle(TableStyleElementType.SecondRowStripe, 1, arrayExcelStyle[2]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumnStripe, 1, arrayExcelStyle[1]);
        cellstyle.AddStyle(TableStyleElementType.SecondColumnStripe, 1, arrayExcelStyle[0]);

        return cellstyle;
    }

    /// <summary>
    /// Builds the nine-element pattern with color number 3, the same as BuildMediumBorderLayout,
    /// but with theme index 9. The two results differ only in that index.
    /// </summary>
    internal static TableStyle BuildXLBorderLayout(Workbook2 book)
    {
        int color = 3;
        CellFormat7 eSR = null;
        CellFormat7[] arrayExcelStyle = new CellFormat7[9];
        int ic = 0;

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 9, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 9, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 9, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 9, 0);

        // Underline-only formats in slots 4 and 5, used for FirstColumn and LastColumn.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 9, 0);

        // HeaderRow format with solid fill on theme index 9.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 0, 0.0);
        eSR.SetStyle(FillPattern4.Solid);
        eSR.SetStyle(1, ColorKind.Theme, 9, 0.0);
        eSR.SetStyle(2, ColorKind.Theme, 9, 0.0);

        // WholeTable format with four colored calls on theme index 9.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 9, 0);
        eSR.SetStyle(4, CellsColor.GetColor("", color), ColorKind.Theme, 9, 0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 9, 0);
        eSR.SetStyle(0, CellsColor.GetColor("", color), ColorKind.Theme, 9, 0);

        // Reverse attachment, slot 8 first and slot 0 last.
        TableStyle cellstyle = new TableStyle(book.GetTableStyles(), CellsColor.GetColor("", color));
        cellstyle.AddStyle(TableStyleElementType.WholeTable, 1, arrayExcelStyle[8]);
        cellstyle.AddStyle(TableStyleElementType.HeaderRow, 1, arrayExcelStyle[7]);
        cellstyle.AddStyle(TableStyleElementType.TotalRow, 1, arrayExcelStyle[6]);
        cellstyle.AddStyle(TableStyleElementType.LastColumn, 1, arrayExcelStyle[5]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumn, 1, arrayExcelStyle[4]);
        cellstyle.AddStyle(TableStyleElementType.FirstRowStripe, 1, arrayExcelStyle[3]);
        cellstyle.AddStyle(TableStyleElementType.SecondRowStripe, 1, arrayExcelStyle[2]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumnStripe, 1, arrayExcelStyle[1]);
        cellstyle.AddStyle(TableStyleElementType.SecondColumnStripe, 1, arrayExcelStyle[0]);

        return cellstyle;
    }

    /// <summary>
    /// Builds a seven-element style with color number 1, and theme index 1 in its colored calls. It
    /// has only one row stripe and one column stripe, so SecondRowStripe and SecondColumnStripe are
    /// never added. Its header is not filled; instead, the fill goes on the two stripe formats.
    /// </summary>
    internal static TableStyle BuildCompactLayout(Workbook2 book)
    {
        int color = 1;
        CellFormat7 eSR = null;
        // Seven slots for seven blocks. Adding a block without enlarging the array makes ic++
        // index 7 and throw.
        CellFormat7[] arrayExcelStyle = new CellFormat7[7];
        int ic = 0;

        // Slots 0 and 1 get a solid fill with calls 1 and 2 on theme 0. Both use the same negative
        // fractional fourth argument instead of the 0.0 used elsewhere, so the two stripes match.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(FillPattern4.Solid);
        eSR.SetStyle(1, ColorKind.Theme, 0, -0.1499984740745262);
        eSR.SetStyle(2, ColorKind.Theme, 0, -0.1499984740745262);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(FillPattern4.Solid);
        eSR.SetStyle(1, ColorKind.Theme, 0, -0.1499984740745262);
        eSR.SetStyle(2, ColorKind.Theme, 0, -0.1499984740745262);

        // Slots 2 and 3 are underline-only and become FirstColumn and LastColumn.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);


        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);

        // Slot 4 becomes TotalRow: underlined, with a colored call using first argument 5.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 1, 0);

        // Slot 5 becomes HeaderRow. In place of the fill used by the nine-element layouts, it gets
        // a colored call with first argument 0.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(0, CellsColor.GetColor("", color), ColorKind.Theme, 1, 0);

        // Slot 6 becomes WholeTable. It gets colored calls 3, 4, 5 and 0, and two more follow.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 1, 0);
        eSR.SetStyle(4, CellsColor.GetColor("", color), ColorKind.Theme, 1, 0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 1, 0);
        eSR.SetStyle(0, CellsColor.GetColor("", color), ColorKind.Theme, 1, 0);

        // No new CellFormat7 is created before these two calls. They act on eSR, which still holds
        // the slot-6 format, so first arguments 8 and 7 add to the WholeTable format.
        eSR.SetStyle(8, CellsColor.GetColor("", color), ColorKind.Theme, 1, 0);
        eSR.SetStyle(7, CellsColor.GetColor("", color), ColorKind.Theme, 1, 0);
        // The TableStyle receives the same color number as the formats.
        TableStyle cellstyle = new TableStyle(book.GetTableStyles(), CellsColor.GetColor("", color));
        // Reverse mapping over seven slots: slot 6 is WholeTable and slot 0 is FirstColumnStripe.
        // Slot 1 is the only row stripe.
        cellstyle.AddStyle(TableStyleElementType.WholeTable, 1, arrayExcelStyle[6]);
        cellstyle.AddStyle(TableStyleElementType.HeaderRow, 1, arrayExcelStyle[5]);
        cellstyle.AddStyle(TableStyleElementType.TotalRow, 1, arrayExcelStyle[4]);
        cellstyle.AddStyle(TableStyleElementType.LastColumn, 1, arrayExcelStyle[3]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumn, 1, arrayExcelStyle[2]);
        cellstyle.AddStyle(TableStyleElementType.FirstRowStripe, 1, arrayExcelStyle[1]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumnStripe, 1, arrayExcelStyle[0]);

        return cellstyle;
    }

    /// <summary>
    /// Builds the seven-element layout with color number 9 and theme index 4. Its stripe fills use
    /// theme 4 with a positive fractional fourth argument.
    /// </summary>
    internal static TableStyle BuildSmallLayout(Workbook2 book)
    {
        int color = 9;
        CellFormat7 eSR = null;
        // Seven slots, matching the seven blocks below.
        CellFormat7[] arrayExcelStyle = new CellFormat7[7];
        int ic = 0;

        // Stripe formats in slots 0 and 1 get identical solid fills, so FirstColumnStripe and
        // FirstRowStripe match.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(FillPattern4.Solid);
        eSR.SetStyle(1, ColorKind.Theme, 4, 0.7999816888943144);
        eSR.SetStyle(2, ColorKind.Theme, 4, 0.7999816888943144);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(FillPattern4.Solid);
        eSR.SetStyle(1, ColorKind.Theme, 4, 0.7999816888943144);
        eSR.SetStyle(2, ColorKind.Theme, 4, 0.7999816888943144);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);


        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 4, 0);

        // HeaderRow format: underline, then a colored call with first argument 0 on theme index 4.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(0, CellsColor.GetColor("", color), ColorKind.Theme, 4, 0);

        // WholeTable format. The calls with 8 and 7 after it still go through eSR and so add to
        // this same format.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 4, 0);
        eSR.SetStyle(4, CellsColor.GetColor("", color), ColorKind.Theme, 4, 0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 4, 0);
        eSR.SetStyle(0, CellsColor.GetColor("", color), ColorKind.Theme, 4, 0);

        eSR.SetStyle(8, CellsColor.GetColor("", color), ColorKind.Theme, 4, 0);
        eSR.SetStyle(7, CellsColor.GetColor("", color), ColorKind.Theme, 4, 0);
        // Only seven elements are attached; the second-stripe elements are left out.
        TableStyle cellstyle = new TableStyle(book.GetTableStyles(), CellsColor.GetColor("", color));
        cellstyle.AddStyle(TableStyleElementType.WholeTable, 1, arrayExcelStyle[6]);
        cellstyle.AddStyle(TableStyleElementType.HeaderRow, 1, arrayExcelStyle[5]);
        cellstyle.AddStyle(TableStyleElementType.TotalRow, 1, arrayExcelStyle[4]);
        cellstyle.AddStyle(TableStyleElementType.LastColumn, 1, arrayExcelStyle[3]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumn, 1, arrayExcelStyle[2]);
        cellstyle.AddStyle(TableStyleElementType.FirstRowStripe, 1, arrayExcelStyle[1]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumnStripe, 1, arrayExcelStyle[0]);

        return cellstyle;
    }

    /// <summary>
    /// Builds the seven-element layout with color number 2 and theme index 5. The stripe fills use
    /// theme 5 with the same positive fractional fourth argument as the small layout.
    /// </summary>
    internal static TableStyle BuildMiniLayout(Workbook2 book)
    {
        int color = 2;
        CellFormat7 eSR = null;
        CellFormat7[] arrayExcelStyle = new CellFormat7[7];
        int ic = 0;

        // Slots 0 and 1 receive the same solid fill and become FirstColumnStripe and
        // FirstRowStripe.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(FillPattern4.Solid);
        eSR.SetStyle(1, ColorKind.Theme, 5, 0.7999816888943144);
        eSR.SetStyle(2, ColorKind.Theme, 5, 0.7999816888943144);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(FillPattern4.Solid);
        eSR.SetStyle(1, ColorKind.Theme, 5, 0.7999816888943144);
        eSR.SetStyle(2, ColorKind.Theme, 5, 0.7999816888943144);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);


        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);

        // TotalRow format: underline plus a colored call with first argument 5 on theme index 5.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);

        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetFont().SetUnderline(true);
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(0, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);

        // WholeTable format. The two calls after it (8 and 7) reuse eSR, so they add to this same
        // format.
        eSR = new CellFormat7(book);
        arrayExcelStyle[ic++] = eSR;
        eSR.SetStyle(0, ColorKind.Theme, 1, 0.0);
        eSR.SetStyle(3, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);
        eSR.SetStyle(4, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);
        eSR.SetStyle(5, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);
        eSR.SetStyle(0, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);

        eSR.SetStyle(8, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);
        eSR.SetStyle(7, CellsColor.GetColor("", color), ColorKind.Theme, 5, 0);
        // Attached in reverse slot order, 6 down to 0, with no second-stripe elements.
        TableStyle cellstyle = new TableStyle(book.GetTableStyles(), CellsColor.GetColor("", color));
        cellstyle.AddStyle(TableStyleElementType.WholeTable, 1, arrayExcelStyle[6]);
        cellstyle.AddStyle(TableStyleElementType.HeaderRow, 1, arrayExcelStyle[5]);
        cellstyle.AddStyle(TableStyleElementType.TotalRow, 1, arrayExcelStyle[4]);
        cellstyle.AddStyle(TableStyleElementType.LastColumn, 1, arrayExcelStyle[3]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumn, 1, arrayExcelStyle[2]);
        cellstyle.AddStyle(TableStyleElementType.FirstRowStripe, 1, arrayExcelStyle[1]);
        cellstyle.AddStyle(TableStyleElementType.FirstColumnStripe, 1, arrayExcelStyle[0]);

        return cellstyle;
    }
}
