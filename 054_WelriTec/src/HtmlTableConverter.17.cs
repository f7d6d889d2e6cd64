/*
 * Builds WelriTec tables, rows and cells from HTML-like XmlNodes by keeping several parallel
 * stacks (tables, rows, cells, nodes, body regions, row border states, style contexts, grid
 * contexts) in step as elements open and close. ImportTableRows and ImportTableElement push
 * entries, and FinishTableRow, ImportCellContent and ImportTableNode pop the matching ones, so
 * each push has to be balanced by its closing method. A new row or cell implicitly finishes the
 * previous open one of the same table. Column widths pass through importState's width stack, with
 * one snapshot per finished row, and the grid context applies the final layout when the table
 * closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    private void ImportTableNode(XmlNode node, CellStyleContext context, WelriTec.Table table)
    {
        // Closes only the innermost open table; a mismatched table is ignored so the stacks stay
        // consistent.
        if (tableStack.Count == 0 || tableStack.Peek() != table)
        {
            return;
        }

        // A row still open in this table is finished first, so its widths and states are popped
        // before the table's own.
        if (rowStack.Count > 0 && rowStack.Peek().OwnerTable == table)
        {
            FinishTableRow(rowStack.Peek(), table);
        }

        if (rowStates.Count > 0)
        {
            // Discards the top row state and applies the border state beneath it to the table
            // format.
            rowStates.Pop();
            rowStates.Pop().ApplyRowBorders(table.TableFormat);
        }

        if (gridStack.Count > 0)
        {
            context = gridStack.Pop();
        }

        if (contextStack.Count > 0)
        {
            currentStyle = contextStack.Pop();
        }

        PopLevels(true);
        context.ApplyTableLayout(table, importState.GetColumnWidthStack());

        // The table width is kept only when the parent element's name matches this tag; otherwise
        // it is reset to 0.
        if (node.ParentNode.Name == BookmarkStart.b("フダメヤ", 12))
        {
            tableWidth = table.Width;
        }
        else
        {
            tableWidth = 0;
        }

        // A row index recorded by ImportTableRows for a header-section row is appended again to
        // Rows at close, then the marker is cleared.
        if (pendingRowIndex != -1)
        {
            table.Rows.Add(table.Rows[pendingRowIndex]);
            pendingRowIndex = -1;
        }

        bodyRegions = bodyRegionStack.Peek();
        currentTable = table;
        // Empty tables are not added to the enclosing body region.
        if (table.Rows.Count > 0)
        {
            bodyRegions.Add(table);
        }

        tableStack.Pop();
        // Closing the outermost table pops one more level than closing a nested table.
        if (tableStack.Count == 0)
        {
            PopLevels(true);
        }

        nodeStack.Pop();

        // Restores the attribute list that was active outside this table, or clears it at top
        // level.
        if (attributeListStack.Count > 0)
        {
            attributeList = attributeListStack.Pop();
        }
        else
        {
            attributeList = null;
        }

        RestoreDocumentState();
    }

    private void ImportTable(XmlNode node)
    {
        if (tableStack.Count == 0) return;
        WelriTec.Table table = tableStack.Peek();
        // Snapshots the table format so the attributes applied below last only while the children
        // are processed, and restores it afterwards.
        rowFormatStack.Push(table.TableFormat.CloneFormat());
        BorderFormat border = new BorderFormat(null);
        rowStates.Push(border);
        ApplyCellAttributes(node, gridStack.Peek(), border);

        ProcessNodes(node.ChildNodes);

        rowStates.Pop();
        table.TableFormat.RestoreFormat(rowFormatStack.Pop());
    }

    /// <summary>
    /// Each dictionary is added as many times as the count ReadAttributes returns; for example, a
    /// count of 3 adds three references to the same dictionary.
    /// </summary>
    private void CollectCellAttributeRows(XmlNode node)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        int count = ReadAttributes(node, attributes);

        // When the node has children, its own attributes are dropped and only matching child
        // elements contribute; the method returns even if no child matched.
        if (node.ChildNodes.Count > 0)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Whitespace) continue;
                if (child.Name.ToLower() != BookmarkStart.b("フダメヤ", 4)) continue;

                attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                count = ReadAttributes(child, attributes);

                if (attributeList == null)
                {
                    attributeList = new List<Dictionary<string, string>>();
                }

                for (int i = 0; i < count; i++)
                {
                    attributeList.Add(attributes);
                }
            }
            return;
        }

        if (attributeList == null)
        {
            attributeList = new List<Dictionary<string, string>>();
        }

        for (int i = 0; i < count; i++)
        {
            attributeList.Add(attributes);
        }
    }

    private void CollectChildAttributes(XmlNode node)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        int count = ReadAttributes(node, attributes);

        if (attributeList == null)
        {
            attributeList = new List<Dictionary<string, string>>();
        }

        for (int i = 0; i < count; i++)
        {
            attributeList.Add(attributes);
        }
    }

    private void ImportTableElement(XmlNode node)
    {
        // When the current body region belongs to a cell of the innermost table, that cell is
        // still open and is closed before a new cell starts.
        if (bodyRegionStack.Count > 0 && bodyRegionStack.Peek().Owner is TableCell
            && tableStack.Peek() == bodyRegionStack.Peek().Owner.Owner.Owner as WelriTec.Table)
        {
            ImportCellContent(nodeStack.Peek(), cellStack.Peek());
        }

        TableRow row;

        // A cell with no open row in the current table gets an implicit row, with its own level
        // and a copy of the row state.
        if (tableStack.Count > 0 && (rowStack.Count == 0 || rowStack.Peek().OwnerTable != tableStack.Peek()))
        {
            PushLevel();
            row = tableStack.Peek().AddRow(true, false);
            rowStack.Push(row);
            rowStates.Push(rowStates.Peek().Copy());
        }
        else
        {
            // A cell opens only when exactly one more row than cells is open. For example, one row
            // and zero cells opens a cell, but one row and one cell means a cell is already open,
            // so the children are processed as content instead.
            if (rowStack.Count <= 0 || rowStack.Count != cellStack.Count + 1)
            {
                ProcessNodes(node.ChildNodes);
                return;
            }
            row = rowStack.Peek();
        }

        // The column index comes from the grid's span tracking for the last row index, which
        // accounts for cells spanned from earlier rows.
        int columnIndex = gridStack.Peek().GetSpanValue(row.OwnerTable.Rows.Count - 1);
        TableCell cell = row.AddCell(false);
        cell.HTMLColIndex = columnIndex;

        hasOuterBodyRegion = false;
        bodyRegions = cell.Items;
        cellStack.Push(cell);
        nodeStack.Push(node);
        bodyRegionStack.Push(bodyRegions);

        cell.CellFormat.IsAutoResized = true;
        currentParagraph = null;
        PushLevel();

        bool keepTogether = node.Name.ToLower() == BookmarkStart.b("フダメヤ", 8);

        if (keepTogether)
        {
            GetStyleReader().SetKeepTogether(true);
        }

        rowStates.Push(rowStates.Peek().Copy());
        ApplyCellAttributes(node, cell, row.OwnerTable.Rows.Count - 1, gridStack.Peek(), rowStates.Peek());
        contextStack.Push(currentStyle);
        currentStyle = GetStyleReader().Copy();
        autoFitStack.Push(true);

        ProcessNodes(node.ChildNodes);
        ImportCellContent(node, cell);

        // A cell ending in a nested table gets a trailing paragraph after it.
        if (cell.ChildObjects.LastItem is WelriTec.Table)
        {
            cell.AddParagraph();
        }
    }

    private void ImportCellContent(XmlNode node, TableCell cell)
    {
        // Only the innermost open cell can be closed; the pops below mirror the pushes in
        // ImportTableElement.
        if (cellStack.Count == 0 || cell != cellStack.Peek())
        {
            return;
        }

        if (bodyRegionStack.Count > 1)
        {
            bodyRegionStack.Pop();
            bodyRegions = bodyRegionStack.Peek();
        }

        autoFitStack.Pop();
        if (contextStack.Count > 0)
        {
            currentStyle = contextStack.Pop();
        }

        PopLevels(true);
        cellStack.Pop();
        nodeStack.Pop();
        rowStates.Pop();
    }

    private void ImportTableRows(XmlNode node)
    {
        // For this tag name, or when no table is open, the node is only a container and its
        // children are processed in place.
        if (node.Name.ToLower() == BookmarkStart.b("フダメヤ", 0) || tableStack.Count == 0)
        {
            ProcessNodes(node.ChildNodes);
            return;
        }

        WelriTec.Table table = tableStack.Peek();

        // An unfinished previous row of this table is finished before the new row is added.
        if (rowStack.Count > 0 && rowStack.Peek() == table.LastRow)
        {
            FinishTableRow(rowStack.Peek(), tableStack.Peek());
        }

        TableRow row = table.AddRow(true, false);
        rowStack.Push(row);
        nodeStack.Push(node);

        if (row == table.FirstRow)
        {
            table.TableFormat.CopyPropertiesTo(row.RowFormat);
        }

        // Rows directly under this parent tag are marked as headers and their index is recorded
        // for ImportTableNode.
        if (node.ParentNode.Name == BookmarkStart.b("フダメヤ", 0))
        {
            row.IsHeader = true;
        }
        else if (row.IsHeader)
        {
            row.IsHeader = false;
        }

        if (node.ParentNode.Name == BookmarkStart.b("フダメヤ", 0))
        {
            pendingRowIndex = table.Rows.Count - 1;
        }

        PushLevel();
        BorderFormat border = new BorderFormat(rowStates.Peek());
        rowStates.Push(border);
        ApplyRowAttributes(node, row, border);
        contextStack.Push(currentStyle);
        currentStyle = GetStyleReader().Copy();
        gridStack.Peek().StartRow();

        ProcessNodes(node.ChildNodes);
        FinishTableRow(row, table);
    }

    private void FinishTableRow(TableRow row, WelriTec.Table table)
    {
        // Only the innermost open row is finished.
        if (rowStack.Count == 0 || row != rowStack.Peek())
        {
            return;
        }

        CellStyleContext context = gridStack.Peek();

        // A row without cells gets one borderless filler cell. It spans the previous row's cell
        // count, or 1 for the first row. For example, with 3 cells above it, a Start cell with
        // HTMLColSpan 3 is followed by two Continue cells at the next two column indexes.
        if (row.Cells.Count == 0)
        {
            TableCell cell = row.AddCell(true);
            cell.CellFormat.Borders.BorderType = BorderStyle.None;
            int span = table.Rows.Count > 1 ? table.Rows[table.Rows.Count - 2].Cells.Count : 1;

            if (span > 1)
            {
                cell.CellFormat.HorizontalMerge = CellMerge.Start;
                cell.HTMLColSpan = span;
                int columnIndex = cell.HTMLColIndex;

                while (span > 1)
                {
                    TableCell mergedCell = cell.OwnerRow.AddCell(false);
                    mergedCell.HTMLColIndex = columnIndex = columnIndex + 1;
                    mergedCell.CellFormat.ImportContainer(cell.CellFormat);
                    mergedCell.CellFormat.HorizontalMerge = CellMerge.Continue;
                    context.EnsureColumnCount(cell.OwnerRow.Cells.Count);
                    span--;
                }
            }

            cell.CellFormat.IsAutoResized = true;
            cell.CellFormat.SamePaddingsAsTable = true;

            context.SetSpanRange(table.Rows.Count - 1, cell.HTMLColIndex, 1, cell.HTMLColSpan);
            context.RecordCellWidth(cell);
        }

        rowStates.Pop();

        if (contextStack.Count > 0)
        {
            currentStyle = contextStack.Pop();
        }

        PopLevels(true);
        // Restores the widths saved on importState, stores a clone of this row's widths under the
        // next row-widths key, clears the working widths, and pushes the row-widths collection
        // back for the next row.
        context.RestoreColumnWidths(importState.GetColumnWidthStack().Pop());
        context.GetRowWidths().Add(context.GetRowWidths().Count, context.ColumnWidths.Clone() as ArrayList);
        context.ColumnWidths.Clear();
        importState.GetColumnWidthStack().Push(context.GetRowWidths());
        // Vertical alignment goes back to Middle for the next row.
        cellVerticalAlignment = VerticalAlignment.Middle;

        if (rowStack.Count > 0)
        {
            rowStack.Pop();
        }
    }
}
