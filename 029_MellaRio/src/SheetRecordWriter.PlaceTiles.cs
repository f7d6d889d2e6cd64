internal partial class SheetRecordWriter {
#if MELLARIO_SHEETRECORDWRITER3_FIELDS
    private CellRangeScanner context;
    private int leftOffset;
    private bool flushPending;
    private int columnCount;
    private int columnCount2;
    private System.Collections.Hashtable[,] cellTables;
    private System.Collections.Hashtable[,] borderNeighbourLinks;
#endif


    private void PlaceTiles() {
        if (context.Grid != null) {
            for (var row = context.BaseIndex; row <= context.FirstRow; row++)
            for (var column = context.BaseColumn; column <= context.ColumnSpan; column++) {
                var cell = context.Book.Sheet.GetCells().GetCell(row, column, false);
                cell.CompareKey(context.Grid[row - context.BaseIndex, column - context.BaseColumn]);
            }
        }

        // The header block is written only when a header grid exists and at least one name is
        // present.
        if (context.SecondaryGrid == null) return;
        if (context.Names().Count() <= 0) return;
        for (var row = 0; row < context.Names().Count(); row++)
        for (var column = 0; column < 2; column++) {
            var cell = context.Book.Sheet.GetCells().GetCell(context.BaseIndex - 1 - context.Names().Count() + row,
                context.BaseColumn + column, false);
            cell.CompareKey(context.SecondaryGrid[row, column]);
        }
    }

    private void LinkTiles() {
        if (context.Grid != null) {
            for (var row = context.BaseIndex; row <= context.FirstRow; row++)
            for (var column = context.BaseColumn; column <= context.ColumnSpan; column++) {
                var cell = context.Book.Sheet.GetCells().GetCell(row, column, false);

                // Builds a fresh format for each cell so the merge never changes the stored grid
                // entry, and calling this twice starts from the same source each time.
                var format = new CellFormat7(context.Book.Sheet.GetWorkbookContext());
                format.CopyFrom(context.Grid[row - context.BaseIndex, column - context.BaseColumn]);

                // Copies the cell's current properties onto the copied format, so the result is
                // the stored format merged with what the cell already has, not a plain overwrite.
                RecordCopier.CopyProperties(format, cell.CloneRange());

                cell.CompareKey(format);
            }
        }


        if (context.SecondaryGrid == null) return;
        if (context.Names().Count() <= 0) return;
        for (var row = 0; row < context.Names().Count(); row++)
        for (var column = 0; column < 2; column++) {
            var cell = context.Book.Sheet.GetCells().GetCell(context.BaseIndex - 1 - context.Names().Count() + row,
                context.BaseColumn + column, false);

            var format = new CellFormat7(context.Book.Sheet.GetWorkbookContext());
            format.CopyFrom(context.SecondaryGrid[row, column]);

            RecordCopier.CopyProperties(format, cell.CloneRange());

            cell.CompareKey(format);
        }
    }

    private void Initialize() {
        var workbookContext = context.Book.Sheet.GetWorkbook().GetContext();

        flushPending = context.Names().Count() > 0;

        if (flushPending) {
            // Same start row that PlaceTiles and LinkTiles compute for the header block: one blank
            // row plus one row per name above BaseIndex.
            leftOffset = context.BaseIndex - context.Names().Count() - 1;

            // Two columns per name, which matches the fixed column loops in PlaceTiles and
            // LinkTiles.
            context.SecondaryGrid = new CellFormat7[context.Names().Count(), 2];
            borderNeighbourLinks = new System.Collections.Hashtable[context.Names().Count(), 2];

            for (var row = 0; row < context.Names().Count(); row++)
            for (var column = 0; column < 2; column++) {
                context.SecondaryGrid[row, column] = new CellFormat7(workbookContext);
                borderNeighbourLinks[row, column] = new System.Collections.Hashtable();

                // -1 marks every edge as unset; each of the four keys is added exactly once,
                // because Hashtable.Add throws on a duplicate key.
                borderNeighbourLinks[row, column].Add(BorderEdge.Top, -1);
                borderNeighbourLinks[row, column].Add(BorderEdge.Bottom, -1);
                borderNeighbourLinks[row, column].Add(BorderEdge.Left, -1);
                borderNeighbourLinks[row, column].Add(BorderEdge.Right, -1);
            }
        }

        // Although named as a column count, this is the number of rows from BaseIndex through
        // FirstRow, inclusive; for example, 5 to 9 gives 5.
        columnCount = context.FirstRow - context.BaseIndex + 1;
        columnCount2 = context.ColumnSpan - context.BaseColumn + 1;

        context.Grid = new CellFormat7[columnCount, columnCount2];
        cellTables = new System.Collections.Hashtable[columnCount, columnCount2];

        for (var row = 0; row < columnCount; row++)
        for (var column = 0; column < columnCount2; column++) {
            context.Grid[row, column] = new CellFormat7(workbookContext);
            cellTables[row, column] = new System.Collections.Hashtable();

            cellTables[row, column].Add(BorderEdge.Top, -1);
            cellTables[row, column].Add(BorderEdge.Bottom, -1);
            cellTables[row, column].Add(BorderEdge.Left, -1);
            cellTables[row, column].Add(BorderEdge.Right, -1);
        }
    }
}
