/*
 * Closes an HTML table row during import, but only when it is the row on top of the row stack: an
 * empty row gets one borderless placeholder cell spanning the previous row's cell count, then the
 * saved importer state is restored and this row's column widths are stored in the table layout.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Documents;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    private void ConvertRow(TableRow tableRow, Table table)
    {
        if (TableRowStack.Count == 0)
        {
            return;
        }
        // Closing any row other than the top of the stack is ignored.
        if ((object)tableRow != (object)TableRowStack.Peek())
        {
            return;
        }

        TableLayoutState layout = RowStateStack.Peek();

        if (tableRow.Cells.Count == 0)
        {
            TableCell cell = tableRow.AddCell(true);
            cell.CellFormat.Borders.BorderType = BorderStyle.None;
            // Count - 2 is the previous row, so this assumes the empty row is already last in the
            // table; a first row has no previous row and takes a span of 1.
            int span = table.Rows.Count > 1 ? table.Rows[table.Rows.Count - 2].Cells.Count : 1;

            // Example: a previous row of 3 cells makes this cell span 3 as a merge start, and the
            // loop adds 2 continuation cells with consecutive HTML column indexes.
            if (span > 1)
            {
                cell.CellFormat.HorizontalMerge = CellMerge.Start;
                cell.ColumnSpan = span;
                int htmlColIndex = cell.HTMLColIndex;

                while (span > 1)
                {
                    TableCell nextCell = cell.OwnerRow.AddCell(false);
                    nextCell.HTMLColIndex = ++htmlColIndex;
                    nextCell.CellFormat.ImportContainer(cell.CellFormat);
                    nextCell.CellFormat.HorizontalMerge = CellMerge.Continue;

                    layout.EnsureColumnCount(cell.OwnerRow.Cells.Count);
                    span--;
                }
            }

            cell.CellFormat.IsAutoResized = true;
            cell.CellFormat.SamePaddingsAsTable = true;
            layout.SetSpanRange(table.Rows.Count - 1, cell.HTMLColIndex, 1, cell.ColumnSpan);
            layout.RegisterCell(cell);
        }

        ElementEntryStack.Pop();

        if (stateStack.Count > 0)
        {
            currentState = stateStack.Pop();
        }

        this.ExitContext(true);
        // The popped width list is restored, this row's widths are appended under the next index,
        // the working widths are cleared for the next row, and the list is pushed back.
        layout.RestoreRowWidths(TableStateCurrent.GetRowWidthStack().Pop());
        layout.GetRowWidths().Add(layout.GetRowWidths().Count, layout.ColumnWidths.Clone() as ArrayList);
        layout.ColumnWidths.Clear();
        TableStateCurrent.GetRowWidthStack().Push(layout.GetRowWidths());
        CellVerticalAlignment = VerticalAlignment.Middle;

        if (TableRowStack.Count > 0)
        {
            TableRowStack.Pop();
        }
    }
}
