// Rest of EntryRegistry (src/EntryRegistry.cs): the names the cell and evaluator code (through Workbook2.adac) gives its members.
using System.Collections;

internal partial class EntryRegistry
{
    // The range a formula cell reads (bounds column first, as RegionFilter holds them).
    internal int vgp(Cell cell, Worksheet2 sheet, int firstColumn, int firstRow, int lastColumn, int lastRow)
    {
        return TryRegister(cell, sheet, firstColumn, firstRow, lastColumn, lastRow);
    }

    // The formula cells whose ranges hold a cell (Cell.Cells).
    internal ArrayList vgp(Worksheet2 sheet, int row, int column)
    {
        return FindKeys(sheet, row, column);
    }

    internal void vgq(Cell cell)
    {
        RemoveKey(cell);
    }

    internal int AddDependency(Cell cell, Worksheet2 sheet, int firstColumn, int firstRow, int lastColumn, int lastRow)
    {
        return TryRegister(cell, sheet, firstColumn, firstRow, lastColumn, lastRow);
    }
}
