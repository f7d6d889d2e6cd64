/*
 * Creates table styles for a workbook by building a set of CellFormat7 objects, one per table
 * element, and attaching them to a new TableStyle made from the workbook's table style collection.
 * Each builder fills a local array in a fixed order and configures each format right after storing
 * it. It then assigns the array entries to table elements in the reverse of the order they were
 * built, so the position of a block decides which element it styles. The five ten-slot builders
 * share one layout and differ only in the theme number passed to most SetStyle calls and in the
 * fillIndex given to CellsColor.GetColor. BuildSummarySheet uses eleven formats, bold fonts and a
 * different set of elements.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

/// <summary>
/// Builds the built-in table styles of a workbook.
/// </summary>
internal partial class TableStyleFactory
{
    #region Initializing Methods

    /// <summary>
    /// Returns a new TableStyle whose ten elements each get their own CellFormat7. Almost every
    /// colour call here passes theme number 5, and fillIndex 14 goes to CellsColor.GetColor both
    /// for the formats and for the style itself.
    /// </summary>
    internal static TableStyle BuildStandardSheet(Workbook2 book)
    {
        // fillIndex feeds every CellsColor.GetColor call below and also the TableStyle
        // constructor, so changing it changes the colour argument in both places at once.
        int fillIndex = 14;
        // ContentStyle works as a cursor: it points at the format currently being configured,
        // while the array keeps every earlier one.
        CellFormat7 ContentStyle = null;
        // The length must equal the number of blocks that follow. With ten blocks, index runs from
        // 0 to 9, and an eleventh block would make the index++ store throw
        // IndexOutOfRangeException.
        CellFormat7[] ContentStyleArray = new CellFormat7[10];
        // Each block's postfix increment advances index, so the first block lands in slot 0 and
        // index reads 10 once all blocks have run.
        int index = 0;

        // Each format is placed in the array before SetStyle is called on it. CellFormat7 is a
        // reference type (it is initialised to null), so the later calls change the stored object
        // and this store-then-configure order does not matter.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 5, -0.249977111117893);

        // Slots 0 to 3 receive identical settings but are distinct objects. HeaderRow,
        // SecondSubtotalRow, FirstSubtotalRow and FirstHeaderCell therefore each own a separate
        // format, and editing one block leaves the others unchanged.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 5, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 5, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 5, -0.249977111117893);

        // Slot 4 is the first block with a solid fill pattern, followed by two SetStyle calls that
        // share one positive value; it later becomes the FirstRowStripe format.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(FillPattern4.Solid);
        ContentStyle.SetStyle(1, ColorKind.Theme, 5, 0.7999816888943144);
        ContentStyle.SetStyle(2, ColorKind.Theme, 5, 0.7999816888943144);

        // Slot 5 repeats slot 4's fill setup and adds two five-argument calls that pass theme
        // number 1 rather than 5. That theme 1 stays the same in every ten-slot builder, while the
        // other theme numbers change from method to method.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(FillPattern4.Solid);
        ContentStyle.SetStyle(1, ColorKind.Theme, 5, 0.7999816888943144);
        ContentStyle.SetStyle(2, ColorKind.Theme, 5, 0.7999816888943144);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 1, 0.499984740745262);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 1, 0.499984740745262);

        // Slot 6 has the same settings as slots 0 to 3 and is assigned to FirstColumn.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 5, -0.249977111117893);

        // Slot 7 adds one five-argument call, with first argument 5, on top of the four-argument
        // call; it becomes LastHeaderCell.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 5, -0.249977111117893);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);

        // Slot 8 passes first argument 0 to two different overloads, one without and one with the
        // CellsColor argument; it becomes LastColumn.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 5, -0.249977111117893);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);

        // Slot 9 has the most calls, five of the five-argument overload with first arguments 3, 4,
        // 5, 0 and 8, and is the format given to WholeTable.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 5, -0.249977111117893);
        ContentStyle.SetStyle(3, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);
        ContentStyle.SetStyle(4, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);
        ContentStyle.SetStyle(8, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);

        // The TableStyle receives the workbook's table style collection and the same fillIndex
        // colour that the formats used.
        TableStyle CellsStyle = new TableStyle(book.GetTableStyles(),
            CellsColor.GetColor("", fillIndex));
        // Elements are assigned from the last slot down to the first, so slot 9 goes to WholeTable
        // and slot 0 goes to HeaderRow. Inserting a block in the middle moves every later slot
        // onto a different element unless these indices are changed to match.
        CellsStyle.SetElementFormat(TableStyleElementType.WholeTable, 1, ContentStyleArray[9]);
        CellsStyle.SetElementFormat(TableStyleElementType.LastColumn, 1, ContentStyleArray[8]);
        CellsStyle.SetElementFormat(TableStyleElementType.LastHeaderCell, 1, ContentStyleArray[7]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstColumn, 1, ContentStyleArray[6]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstColumnStripe, 1, ContentStyleArray[5]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstRowStripe, 1, ContentStyleArray[4]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstHeaderCell, 1, ContentStyleArray[3]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstSubtotalRow, 1, ContentStyleArray[2]);
        CellsStyle.SetElementFormat(TableStyleElementType.SecondSubtotalRow, 1, ContentStyleArray[1]);
        // Each of the ten slots is used exactly once here, and every SetElementFormat call passes
        // 1 as its second argument.
        CellsStyle.SetElementFormat(TableStyleElementType.HeaderRow, 1, ContentStyleArray[0]);
        // The caller receives the finished style; the method keeps no field or static reference to
        // it or to its formats.
        return CellsStyle;
    }

    /// <summary>
    /// Builds the same ten-slot layout as BuildStandardSheet, with theme number 6 in place of 5 and
    /// fillIndex 12. The sixth block's five-argument calls still use theme 1.
    /// </summary>
    internal static TableStyle BuildStandardSheetWidth6(Workbook2 book)
    {
        // fillIndex is 12 here, against 14 in BuildStandardSheet, and it is used for both the
        // formats and the TableStyle.
        int fillIndex = 12;
        CellFormat7 ContentStyle = null;
        CellFormat7[] ContentStyleArray = new CellFormat7[10];
        int index = 0;

        // As in BuildStandardSheet, slots 0 to 3 are separate objects with identical settings,
        // later mapped to HeaderRow, SecondSubtotalRow, FirstSubtotalRow and FirstHeaderCell.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 6, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 6, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 6, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 6, -0.249977111117893);

        // Slot 4 is the solid-fill format that becomes FirstRowStripe.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(FillPattern4.Solid);
        ContentStyle.SetStyle(1, ColorKind.Theme, 6, 0.7999816888943144);
        ContentStyle.SetStyle(2, ColorKind.Theme, 6, 0.7999816888943144);

        // Slot 5 keeps theme 1 in its two five-argument calls, while the rest of this method uses
        // theme 6; it becomes FirstColumnStripe.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(FillPattern4.Solid);
        ContentStyle.SetStyle(1, ColorKind.Theme, 6, 0.7999816888943144);
        ContentStyle.SetStyle(2, ColorKind.Theme, 6, 0.7999816888943144);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 1, 0.499984740745262);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 1, 0.499984740745262);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 6, -0.249977111117893);

        // Slots 7, 8 and 9 add one, one and five five-argument calls, and go to LastHeaderCell,
        // LastColumn and WholeTable respectively.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 6, -0.249977111117893);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 6, 0d);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 6, -0.249977111117893);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 6, 0d);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 6, -0.249977111117893);
        ContentStyle.SetStyle(3, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 6, 0d);
        ContentStyle.SetStyle(4, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 6, 0d);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 6, 0d);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 6, 0d);
        ContentStyle.SetStyle(8, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 6, 0d);

        // The style's colour comes from fillIndex 12, the same value the formats used.
        TableStyle CellsStyle = new TableStyle(book.GetTableStyles(),
            CellsColor.GetColor("", fillIndex));
        // Same reverse mapping as BuildStandardSheet: slot 9 goes to WholeTable and slot 0 to
        // HeaderRow.
        CellsStyle.SetElementFormat(TableStyleElementType.WholeTable, 1, ContentStyleArray[9]);
        CellsStyle.SetElementFormat(TableStyleElementType.LastColumn, 1, ContentStyleArray[8]);
        CellsStyle.SetElementFormat(TableStyleElementType.LastHeaderCell, 1, ContentStyleArray[7]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstColumn, 1, ContentStyleArray[6]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstColumnStripe, 1, ContentStyleArray[5]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstRowStripe, 1, ContentStyleArray[4]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstHeaderCell, 1, ContentStyleArray[3]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstSubtotalRow, 1, ContentStyleArray[2]);
        CellsStyle.SetElementFormat(TableStyleElementType.SecondSubtotalRow, 1, ContentStyleArray[1]);
        CellsStyle.SetElementFormat(TableStyleElementType.HeaderRow, 1, ContentStyleArray[0]);
        return CellsStyle;
    }

    /// <summary>
    /// Builds the ten-slot layout with theme number 7 and fillIndex 13. It differs from
    /// BuildStandardSheet only in those two values; the sixth block still uses theme 1.
    /// </summary>
    internal static TableStyle BuildStandardSheetWidth7(Workbook2 book)
    {
        // fillIndex is 13 here and is passed to every CellsColor.GetColor call in this method.
        int fillIndex = 13;
        CellFormat7 ContentStyle = null;
        CellFormat7[] ContentStyleArray = new CellFormat7[10];
        int index = 0;

        // Slots 0 to 3 share one setting each but remain separate objects, so changing one block
        // affects only its own element.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 7, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 7, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 7, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 7, -0.249977111117893);

        // Slot 4, the solid-fill block, ends up as FirstRowStripe.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(FillPattern4.Solid);
        ContentStyle.SetStyle(1, ColorKind.Theme, 7, 0.7999816888943144);
        ContentStyle.SetStyle(2, ColorKind.Theme, 7, 0.7999816888943144);

        // Slot 5's five-argument calls use theme 1 rather than 7; it becomes FirstColumnStripe.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(FillPattern4.Solid);
        ContentStyle.SetStyle(1, ColorKind.Theme, 7, 0.7999816888943144);
        ContentStyle.SetStyle(2, ColorKind.Theme, 7, 0.7999816888943144);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 1, 0.499984740745262);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 1, 0.499984740745262);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 7, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 7, -0.249977111117893);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 7, 0d);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 7, -0.249977111117893);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 7, 0d);

        // Slot 9, the WholeTable format, repeats the five five-argument calls with first arguments
        // 3, 4, 5, 0 and 8.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 7, -0.249977111117893);
        ContentStyle.SetStyle(3, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 7, 0d);
        ContentStyle.SetStyle(4, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 7, 0d);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 7, 0d);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 7, 0d);
        ContentStyle.SetStyle(8, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 7, 0d);

        // The TableStyle uses the colour from fillIndex 13, matching its formats.
        TableStyle CellsStyle = new TableStyle(book.GetTableStyles(),
            CellsColor.GetColor("", fillIndex));
        // Slots map in reverse, slot 9 to WholeTable down to slot 0 to HeaderRow, exactly as in
        // the other ten-slot builders.
        CellsStyle.SetElementFormat(TableStyleElementType.WholeTable, 1, ContentStyleArray[9]);
        CellsStyle.SetElementFormat(TableStyleElementType.LastColumn, 1, ContentStyleArray[8]);
        CellsStyle.SetElementFormat(TableStyleElementType.LastHeaderCell, 1, ContentStyleArray[7]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstColumn, 1, ContentStyleArray[6]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstColumnStripe, 1, ContentStyleArray[5]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstRowStripe, 1, ContentStyleArray[4]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstHeaderCell, 1, ContentStyleArray[3]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstSubtotalRow, 1, ContentStyleArray[2]);
        CellsStyle.SetElementFormat(TableStyleElementType.SecondSubtotalRow, 1, ContentStyleArray[1]);
        CellsStyle.SetElementFormat(TableStyleElementType.HeaderRow, 1, ContentStyleArray[0]);
        return CellsStyle;
    }

    /// <summary>
    /// Builds the ten-slot layout with theme number 8 and fillIndex 3, keeping theme 1 in the sixth
    /// block.
    /// </summary>
    internal static TableStyle BuildStandardSheetWidth8(Workbook2 book)
    {
        // fillIndex is 3 here; it is the only value that distinguishes this method's colours from
        // the others apart from the theme number.
        int fillIndex = 3;
        CellFormat7 ContentStyle = null;
        CellFormat7[] ContentStyleArray = new CellFormat7[10];
        int index = 0;

        // Slots 0 to 3 receive the same single call and become HeaderRow, SecondSubtotalRow,
        // FirstSubtotalRow and FirstHeaderCell.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 8, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 8, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 8, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 8, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(FillPattern4.Solid);
        ContentStyle.SetStyle(1, ColorKind.Theme, 8, 0.7999816888943144);
        ContentStyle.SetStyle(2, ColorKind.Theme, 8, 0.7999816888943144);

        // Slot 5 combines the solid fill with two theme 1 calls and is mapped to
        // FirstColumnStripe.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(FillPattern4.Solid);
        ContentStyle.SetStyle(1, ColorKind.Theme, 8, 0.7999816888943144);
        ContentStyle.SetStyle(2, ColorKind.Theme, 8, 0.7999816888943144);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 1, 0.499984740745262);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 1, 0.499984740745262);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 8, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 8, -0.249977111117893);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 8, 0d);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 8, -0.249977111117893);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 8, 0d);

        // Slot 9 gets five five-argument calls and is the WholeTable format.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 8, -0.249977111117893);
        ContentStyle.SetStyle(3, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 8, 0d);
        ContentStyle.SetStyle(4, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 8, 0d);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 8, 0d);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 8, 0d);
        ContentStyle.SetStyle(8, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 8, 0d);

        // The style colour is taken from fillIndex 3, the same value its formats used.
        TableStyle CellsStyle = new TableStyle(book.GetTableStyles(),
            CellsColor.GetColor("", fillIndex));
        // As before, element assignment runs from slot 9 down to slot 0, using each slot once.
        CellsStyle.SetElementFormat(TableStyleElementType.WholeTable, 1, ContentStyleArray[9]);
        CellsStyle.SetElementFormat(TableStyleElementType.LastColumn, 1, ContentStyleArray[8]);
        CellsStyle.SetElementFormat(TableStyleElementType.LastHeaderCell, 1, ContentStyleArray[7]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstColumn, 1, ContentStyleArray[6]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstColumnStripe, 1, ContentStyleArray[5]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstRowStripe, 1, ContentStyleArray[4]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstHeaderCell, 1, ContentStyleArray[3]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstSubtotalRow, 1, ContentStyleArray[2]);
        CellsStyle.SetElementFormat(TableStyleElementType.SecondSubtotalRow, 1, ContentStyleArray[1]);
        CellsStyle.SetElementFormat(TableStyleElementType.HeaderRow, 1, ContentStyleArray[0]);
        return CellsStyle;
    }

    /// <summary>
    /// Builds the ten-slot layout with theme number 9 and fillIndex 0. Its structure is identical
    /// to BuildStandardSheet, including the theme 1 calls in the sixth block.
    /// </summary>
    internal static TableStyle BuildPlainSheet(Workbook2 book)
    {
        // fillIndex 0 is passed to CellsColor.GetColor in the same way as the other builders'
        // values; whatever colour that yields is decided inside GetColor.
        int fillIndex = 0;
        CellFormat7 ContentStyle = null;
        CellFormat7[] ContentStyleArray = new CellFormat7[10];
        int index = 0;

        // Slots 0 to 3 are separate instances with identical settings, as in every ten-slot
        // builder.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 9, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 9, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 9, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 9, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(FillPattern4.Solid);
        ContentStyle.SetStyle(1, ColorKind.Theme, 9, 0.7999816888943144);
        ContentStyle.SetStyle(2, ColorKind.Theme, 9, 0.7999816888943144);

        // Slot 5's five-argument calls use theme 1, not 9; it becomes FirstColumnStripe.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(FillPattern4.Solid);
        ContentStyle.SetStyle(1, ColorKind.Theme, 9, 0.7999816888943144);
        ContentStyle.SetStyle(2, ColorKind.Theme, 9, 0.7999816888943144);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 1, 0.499984740745262);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 1, 0.499984740745262);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 9, -0.249977111117893);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 9, -0.249977111117893);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 9, 0d);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 9, -0.249977111117893);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 9, 0d);

        // Slot 9, the WholeTable format, has the same five five-argument calls as the other
        // ten-slot builders, here with theme 9.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 9, -0.249977111117893);
        ContentStyle.SetStyle(3, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 9, 0d);
        ContentStyle.SetStyle(4, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 9, 0d);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 9, 0d);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 9, 0d);
        ContentStyle.SetStyle(8, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 9, 0d);

        // The TableStyle takes the colour from fillIndex 0, matching its formats.
        TableStyle CellsStyle = new TableStyle(book.GetTableStyles(),
            CellsColor.GetColor("", fillIndex));
        // The reverse mapping is unchanged: slot 9 goes to WholeTable and slot 0 to HeaderRow.
        CellsStyle.SetElementFormat(TableStyleElementType.WholeTable, 1, ContentStyleArray[9]);
        CellsStyle.SetElementFormat(TableStyleElementType.LastColumn, 1, ContentStyleArray[8]);
        CellsStyle.SetElementFormat(TableStyleElementType.LastHeaderCell, 1, ContentStyleArray[7]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstColumn, 1, ContentStyleArray[6]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstColumnStripe, 1, ContentStyleArray[5]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstRowStripe, 1, ContentStyleArray[4]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstHeaderCell, 1, ContentStyleArray[3]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstSubtotalRow, 1, ContentStyleArray[2]);
        CellsStyle.SetElementFormat(TableStyleElementType.SecondSubtotalRow, 1, ContentStyleArray[1]);
        CellsStyle.SetElementFormat(TableStyleElementType.HeaderRow, 1, ContentStyleArray[0]);
        return CellsStyle;
    }

    /// <summary>
    /// Builds an eleven-slot style with a different set of elements. It adds FirstRowSubheading,
    /// SecondRowSubheading and TotalRow, and leaves out FirstColumn and FirstHeaderCell, which the
    /// ten-slot builders set. Six of the formats get bold fonts through GetFont, and fillIndex 19
    /// drives the colours.
    /// </summary>
    internal static TableStyle BuildSummarySheet(Workbook2 book)
    {
        // fillIndex is 19 and is used for every CellsColor.GetColor call and for the TableStyle.
        int fillIndex = 19;
        CellFormat7 ContentStyle = null;
        // The length of 11 matches the eleven blocks below, one more than the other builders, so
        // the reverse mapping starts at slot 10 instead of 9.
        CellFormat7[] ContentStyleArray = new CellFormat7[11];
        int index = 0;

        // Slots 0 and 1 have identical pairs of five-argument calls; slot 0 becomes TotalRow and
        // slot 1 becomes HeaderRow.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);

        // Slots 2 to 5 alternate bold formats with theme 5 and theme 1, so slot 2 matches slot 4
        // and slot 3 matches slot 5. In that order they feed SecondRowSubheading,
        // FirstRowSubheading, SecondSubtotalRow and FirstSubtotalRow.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        // Bold is set on the font object returned by GetFont before the colour call is made on the
        // format.
        ContentStyle.GetFont().SetBold(true);
        ContentStyle.SetStyle(0, ColorKind.Theme, 5, 0d);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.GetFont().SetBold(true);
        ContentStyle.SetStyle(0, ColorKind.Theme, 1, 0d);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.GetFont().SetBold(true);
        ContentStyle.SetStyle(0, ColorKind.Theme, 5, 0d);

        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.GetFont().SetBold(true);
        ContentStyle.SetStyle(0, ColorKind.Theme, 1, 0d);

        // Slot 6, used for FirstRowStripe, combines the solid fill with six five-argument calls.
        // Their first arguments are 3, 4, 5, 0, 8 and 7, and all six share one positive value.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(FillPattern4.Solid);
        ContentStyle.SetStyle(1, ColorKind.Theme, 5, 0.7999816888943144);
        ContentStyle.SetStyle(2, ColorKind.Theme, 5, 0.7999816888943144);
        ContentStyle.SetStyle(3, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0.5999938962981048);
        ContentStyle.SetStyle(4, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0.5999938962981048);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0.5999938962981048);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0.5999938962981048);
        ContentStyle.SetStyle(8, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0.5999938962981048);
        ContentStyle.SetStyle(7, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0.5999938962981048);

        // Slot 7 keeps slot 6's fill but only the calls with first arguments 5 and 0; it goes to
        // FirstColumnStripe.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(FillPattern4.Solid);
        ContentStyle.SetStyle(1, ColorKind.Theme, 5, 0.7999816888943144);
        ContentStyle.SetStyle(2, ColorKind.Theme, 5, 0.7999816888943144);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0.5999938962981048);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0.5999938962981048);

        // Slot 8, for LastHeaderCell, is the only format here that combines bold, a solid fill and
        // theme number 0 in its two fill calls.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.GetFont().SetBold(true);
        ContentStyle.SetStyle(0, ColorKind.Theme, 1, 0d);
        ContentStyle.SetStyle(FillPattern4.Solid);
        ContentStyle.SetStyle(1, ColorKind.Theme, 0, 0d);
        ContentStyle.SetStyle(2, ColorKind.Theme, 0, 0d);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);

        // Slot 9 is slot 8 without the fill pattern and fill calls, and becomes LastColumn.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.GetFont().SetBold(true);
        ContentStyle.SetStyle(0, ColorKind.Theme, 1, 0d);
        ContentStyle.SetStyle(5, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);
        ContentStyle.SetStyle(0, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0d);

        // Slot 10 adds one five-argument call with first argument 7 after a theme 1 call, and is
        // assigned to WholeTable.
        ContentStyle = new CellFormat7(book);
        ContentStyleArray[index++] = ContentStyle;
        ContentStyle.SetStyle(0, ColorKind.Theme, 1, 0d);
        ContentStyle.SetStyle(7, CellsColor.GetColor("", fillIndex), ColorKind.Theme, 5, 0.7999816888943144);

        // The TableStyle gets the fillIndex 19 colour, the same one used throughout its formats.
        TableStyle CellsStyle = new TableStyle(book.GetTableStyles(),
            CellsColor.GetColor("", fillIndex));
        // This is the same reverse mapping shifted by one: slot 10 goes to WholeTable and slot 0
        // to TotalRow, with each of the eleven slots used exactly once.
        CellsStyle.SetElementFormat(TableStyleElementType.WholeTable, 1, ContentStyleArray[10]);
        CellsStyle.SetElementFormat(TableStyleElementType.LastColumn, 1, ContentStyleArray[9]);
        CellsStyle.SetElementFormat(TableStyleElementType.LastHeaderCell, 1, ContentStyleArray[8]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstColumnStripe, 1, ContentStyleArray[7]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstRowStripe, 1, ContentStyleArray[6]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstSubtotalRow, 1, ContentStyleArray[5]);
        CellsStyle.SetElementFormat(TableStyleElementType.SecondSubtotalRow, 1, ContentStyleArray[4]);
        CellsStyle.SetElementFormat(TableStyleElementType.FirstRowSubheading, 1, ContentStyleArray[3]);
        CellsStyle.SetElementFormat(TableStyleElementType.SecondRowSubheading, 1, ContentStyleArray[2]);
        CellsStyle.SetElementFormat(TableStyleElementType.HeaderRow, 1, ContentStyleArray[1]);
        CellsStyle.SetElementFormat(TableStyleElementType.TotalRow, 1, ContentStyleArray[0]);
        // The finished eleven-element style is returned to the caller without further changes.
        return CellsStyle;
    }

    #endregion
}
