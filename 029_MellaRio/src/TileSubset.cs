internal partial class TileSubset : TileBase {
    /// <summary>
    /// Bounds are inclusive, so columns 2 to 4 give tileWidth 3. When Minor is below Build, as with
    /// 1 and 3, tileCount is 3 × 3 = 9 columns laid side by side.
    /// </summary>
    public TileSubset(ParseContext context, AreaRange range) {
        source = context;
        firstColumn = range.GetFirstColumn();
        firstRow = range.GetFirstRow();
        tileWidth = range.GetLastColumn() - firstColumn + 1;
        rowCount = range.GetLastRow() - firstRow + 1;
        bounds = range.GetBounds();
        if (bounds.Minor < bounds.Build) {
            tileCount = tileWidth * (bounds.Build - bounds.Minor + 1);
            return;
        }
        tileCount = tileWidth;
    }
    public override SlotKind GetKind() {
        return SlotKind.Area;
    }
    public override Expression GetValue(int column, int row) {
        int sheet;
        // A single-column or single-row range returns its only cell for any index in that
        // dimension.
        if (tileCount == 1) {
            column = 0;
        }
        if (rowCount == 1) {
            row = 0;
        }
        // Columns past the width continue into later sheets. For example, with tileWidth 3 and
        // Minor 1, column 7 reads sheet 3, column 1.
        if (column >= tileWidth) {
            sheet = bounds.Minor + column / tileWidth;
            column %= tileWidth;
        } else {
            sheet = bounds.Minor;
        }
        return FormulaEvaluator5.ConvertObject(RasterIO.GetCellValue(source.GetWorkbook(), (int)bounds.Major, sheet, firstColumn + column, firstRow + row), source);
    }
    public override ArrayRange ColumnSlice(int index) {
        if (tileCount == 1) {
            return this;
        }
        Triplet sheets;
        // A range on one sheet keeps its bounds; a multi-sheet range narrows to the sheet that the
        // index falls in.
        if (tileCount <= tileWidth) {
            sheets = bounds;
        } else {
            ushort sheet = (ushort)(bounds.Minor + index / tileWidth);
            sheets = new Triplet(bounds.Major, sheet, sheet);
            index %= tileWidth;
        }
        int column = firstColumn + index;
        return new TileSubset(source, new AreaRange(sheets, column, firstRow, column, firstRow + rowCount - 1));
    }
    public override ArrayRange RowSlice(int index) {
        if (rowCount == 1) {
            return this;
        }
        int row = firstRow + index;
        // A row slice keeps every sheet in bounds and spans the full width.
        return new TileSubset(source, new AreaRange(bounds, firstColumn, row, firstColumn + tileWidth - 1, row));
    }
}
