// Written from its caller: Workbook2.MergeSheets (refresh of the external links) re-reads a
// linked book and maps the link's old sheet positions to the book's present ones (old index -> new index); the
// references (XTI) to that linked book then point at the same sheets by their new positions. Sheet numbers the map
// does not hold (the whole-book 0xFFFE, a sheet no longer there) stay as they are.
using System.Collections;

internal partial class SheetReferenceTable
{
    internal void RemapSheets(int book, Hashtable sheetMap)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            CellAddress entry = entries[i];
            if (entry.ColumnIndex != book)
                continue;
            object first = sheetMap[(int)entry.RowIndex];
            if (first != null)
                entry.RowIndex = (ushort)(int)first;
            object last = sheetMap[(int)entry.SheetIndex];
            if (last != null)
                entry.SheetIndex = (ushort)(int)last;
        }
    }
}
