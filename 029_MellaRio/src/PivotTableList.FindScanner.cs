// Written from its caller: the conditional-format reader (WorksheetReader6.ReadRootAttributes) finds the pivot table
// a pivot rule's first range starts in. A table's area is the rectangle BaseIndex..FirstRow by BaseColumn..ColumnSpan
// (the rows and columns WorkbookRecordParser reads from the view record, the rectangle CellRangeScanner.Lookup tests);
// the first table holding the cell, or null (the caller then leaves the rule alone).
internal partial class PivotTableList
{
    internal CellRangeScanner FindScanner(int row, int column)
    {
        for (int i = 0; i < Count; i++)
        {
            CellRangeScanner table = GetItem(i);
            if (row >= table.BaseIndex && row <= table.FirstRow && column >= table.BaseColumn && column <= table.ColumnSpan)
            {
                return table;
            }
        }
        return null;
    }
}
