/*
 * Handles the closing and opening of HTML tables, rows and cells while nodes are converted into
 * document tables. Each element pushes its own entries onto several parallel stacks: tables, rows,
 * cells, source nodes, regions, cell state, saved formatting state, list levels and column
 * trackers. The matching close pops exactly those entries, so the formatting of an outer table or
 * cell comes back after a nested one ends. Row closing also keeps each table's column-width
 * history, and column attributes gathered from column-style nodes are kept per table in
 * cellAttributeRows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlDocumentImporter : HtmlImporterBase, IDisposable
{
    #region 过程
    /// <summary>
    /// Closes a table element and restores the state saved for it.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="tracker"></param>
    /// <param name="table"></param>
    private void ProcessTableElement(XmlNode node, ColumnWidthTracker tracker, Table table)
    {
        // Only the table on top of the stack may be closed, so a stale or out-of-order close does
        // nothing.
        if (tableStack.Count == 0 || (object)tableStack.Peek() != (object)table)
        {
            return;
        }
        // A row of this table that is still open is closed first, so its stacks are popped before
        // the table's own state is restored.
        if (rowStack.Count > 0 && (object)rowStack.Peek().OwnerTable == (object)table)
        {
            MergeRowCells(rowStack.Peek(), table);
        }
        if (cellStateStack.Count > 0)
        {
            cellStateStack.Pop();
        }
        if (rowStateStack.Count > 0)
        {
            // The tracker argument is replaced by the one saved for the enclosing level, and that
            // tracker is the one used to resolve this table below.
            tracker = rowStateStack.Pop();
        }
        if (savedStates.Count > 0)
        {
            currentState = savedStates.Pop();
        }
        PopListLevel(true);
        tracker.ResolveNestedTable(table, conversionState.SpanStack);
        if (node.ParentNode.Name == "")
        {
            LineSpacing = table.Width;
        }
        else
        {
            LineSpacing = 0f;
        }
        if (nestingLevel != -1)
        {
            // The row whose index was recorded while its row element was read is appended again at
            // the end, and the marker is then reset to -1.
            table.Rows.Add(table.Rows[nestingLevel]);
            nestingLevel = -1;
        }
        // The table is attached to the enclosing region only when it closes, so it lands in
        // whatever body or cell was open before it.
        bodyRegions = regionStack.Peek();
        currentTable = table;
        bodyRegions.Add(table);
        tableStack.Pop();
        // When the outermost table is closed, one more list level is popped.
        if (tableStack.Count == 0)
        {
            PopListLevel(true);
        }
        xmlNodeStack.Pop();
        // The column attributes of the enclosing table are brought back; with none saved the list
        // is cleared to null.
        if (attributeRowsStack.Count > 0)
        {
            cellAttributeRows = attributeRowsStack.Pop();
        }
        else
        {
            cellAttributeRows = null;
        }
        RestoreSavedState();
    }

    /// <summary>
    /// Processes a table nested in the current table.
    /// </summary>
    /// <param name="node"></param>
    private void ProcessNestedTable(XmlNode node)
    {
        if (tableStack.Count == 0)
        {
            return;
        }
        Table table = tableStack.Peek();
        // The outer table's format is cloned here and copied back after the nested content is
        // converted, so changes made while processing the nested table do not stay on the outer
        // one.
        rowFormatStack.Push(table.TableFormat.Clone());
        cellStateStack.Push(cellStateStack.Peek().Clone());
        ProcessTable(node, rowStateStack.Peek(), cellStateStack.Peek());
        ConvertNodes(node.ChildNodes);
        cellStateStack.Pop();
        ((FormatBase)table.TableFormat).CopyFrom((FormatBase)rowFormatStack.Pop());
    }

    /// <summary>
    /// Reads the attributes of the node and of its matching child nodes.
    /// </summary>
    /// <param name="node"></param>
    private void ReadChildRows(XmlNode node)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        // ParseAttributes returns how many entries to add, and the loops below add the same
        // dictionary instance that many times.
        int count = ParseAttributes(node, attributes);
        if (node.ChildNodes.Count > 0)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Whitespace)
                {
                    continue;
                }
                // Only children whose lowered name equals the compared literal are read, and each
                // gets a fresh dictionary.
                if (child.Name.ToLower() != "")
                {
                    continue;
                }
                attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                count = ParseAttributes(child, attributes);
                if (cellAttributeRows == null)
                {
                    cellAttributeRows = new List<Dictionary<string, string>>();
                }
                for (int i = 0; i < count; i++)
                {
                    cellAttributeRows.Add(attributes);
                }
            }
            // When the node has children, only the children's attributes are stored and the node's
            // own count is not used.
            return;
        }
        if (cellAttributeRows == null)
        {
            cellAttributeRows = new List<Dictionary<string, string>>();
        }
        for (int i = 0; i < count; i++)
        {
            cellAttributeRows.Add(attributes);
        }
    }

    /// <summary>
    /// Reads the attributes of the node once for each column it spans.
    /// </summary>
    /// <param name="node"></param>
    private void ReadAttributeList(XmlNode node)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        // For example, a returned count of 3 adds three list entries that all point to one
        // dictionary; a count of 0 creates the list but adds nothing.
        int count = ParseAttributes(node, attributes);
        if (cellAttributeRows == null)
        {
            cellAttributeRows = new List<Dictionary<string, string>>();
        }
        for (int i = 0; i < count; i++)
        {
            cellAttributeRows.Add(attributes);
        }
    }

    /// <summary>
    /// Adds a cell for the node and converts its content.
    /// </summary>
    /// <param name="node"></param>
    private void ProcessTableRow(XmlNode node)
    {
        TableRow row = null;
        // If the current region belongs to a cell of the top table, that cell is still open, so it
        // is closed before a new one starts.
        if (regionStack.Count > 0
            && regionStack.Peek().Owner is TableCell
            && (object)tableStack.Peek() == (object)(regionStack.Peek().Owner.Owner.Owner as Table))
        {
            FinishCell(xmlNodeStack.Peek(), cellStack.Peek());
        }
        // With no open row for the top table, a row is created implicitly, and its list state and
        // cell state are pushed for MergeRowCells to pop.
        if (tableStack.Count > 0
            && (rowStack.Count == 0 || (object)rowStack.Peek().OwnerTable != (object)tableStack.Peek()))
        {
            PushListState();
            row = tableStack.Peek().AddRow(true, false);
            rowStack.Push(row);
            cellStateStack.Push(cellStateStack.Peek().Clone());
        }
        else
        {
            // Otherwise the open row is used only when there is exactly one more open row than
            // open cells; in any other case the content is converted without making a cell.
            if (rowStack.Count <= 0 || rowStack.Count != cellStack.Count + 1)
            {
                ConvertNodes(node.ChildNodes);
                return;
            }
            row = rowStack.Peek();
        }
        // The column index comes from the current tracker, using the index of the table's last
        // row.
        int columnIndex = rowStateStack.Peek().GetCellSpan(row.OwnerTable.Rows.Count - 1);
        TableCell cell = row.AddCell(false);
        cell.HTMLColIndex = columnIndex;
        HasPendingBreak = false;
        bodyRegions = cell.Items;
        cellStack.Push(cell);
        xmlNodeStack.Push(node);
        regionStack.Push(bodyRegions);
        cell.CellFormat.IsAutoResized = true;
        currentParagraph = null;
        PushListState();
        // Cells whose lowered name equals the compared literal start centred and bold, before
        // attributes are applied, so attributes can override these defaults.
        bool isHeaderCell = node.Name.ToLower() == "";
        if (isHeaderCell)
        {
            GetOrCreateState().Alignment = HorizontalAlignment.Center;
            GetOrCreateState().Bold = true;
        }
        cellStateStack.Push(cellStateStack.Peek().Clone());
        ApplyCellAttributes(node, cell, row.OwnerTable.Rows.Count - 1, rowStateStack.Peek(), cellStateStack.Peek());
        // The formatting state is saved and replaced by a clone, so styles set inside the cell do
        // not leak out; FinishCell restores it.
        savedStates.Push(currentState);
        currentState = GetOrCreateState().Clone();
        ParagraphFlagStack.Push(true);
        ConvertNodes(node.ChildNodes);
        FinishCell(node, cell);
        // When the cell's last child is a table, an empty paragraph is added after it.
        if ((object)cell.ChildObjects.LastItem is Table)
        {
            cell.AddParagraph();
        }
    }

    /// <summary>
    /// Closes the current cell and restores the state saved for it.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="cell"></param>
    private void FinishCell(XmlNode node, TableCell cell)
    {
        // Only the innermost open cell can be finished, which lets ProcessTableRow call this both
        // for a left-open sibling cell and for its own cell.
        if (cellStack.Count == 0 || (object)cell != (object)cellStack.Peek())
        {
            return;
        }
        // The bottom region is never popped, so bodyRegions always has a target.
        if (regionStack.Count > 1)
        {
            regionStack.Pop();
            bodyRegions = regionStack.Peek();
        }
        ParagraphFlagStack.Pop();
        if (savedStates.Count > 0)
        {
            currentState = savedStates.Pop();
        }
        PopListLevel(true);
        cellStack.Pop();
        xmlNodeStack.Pop();
        cellStateStack.Pop();
    }

    /// <summary>
    /// Adds a row for the node and converts its content.
    /// </summary>
    /// <param name="node"></param>
    private void ProcessRowElement(XmlNode node)
    {
        // Nodes with the compared name, and rows outside any table, are converted as plain
        // content.
        if (node.Name.ToLower() == "" || tableStack.Count == 0)
        {
            ConvertNodes(node.ChildNodes);
            return;
        }
        Table table = tableStack.Peek();
        // If the previous row of this table is still open, it is closed before the new row starts.
        if (rowStack.Count > 0 && (object)rowStack.Peek() == (object)table.LastRow)
        {
            MergeRowCells(rowStack.Peek(), tableStack.Peek());
        }
        TableRow row = table.AddRow(true, false);
        rowStack.Push(row);
        xmlNodeStack.Push(node);
        // The first row takes the table's format as its starting row format.
        if ((object)row == (object)table.FirstRow)
        {
            ((FormatBase)row.RowFormat).CopyFrom((FormatBase)table.TableFormat);
        }
        if (node.ParentNode.Name == "")
        {
            row.IsHeader = true;
        }
        else if (row.IsHeader)
        {
            row.IsHeader = false;
        }
        if (node.ParentNode.Name == "")
        {
            // The index of this row is recorded so ProcessTableElement can append it again when
            // the table closes.
            nestingLevel = table.Rows.Count - 1;
        }
        PushListState();
        cellStateStack.Push(cellStateStack.Peek().Clone());
        ProcessRowAttributes(node, row, cellStateStack.Peek());
        savedStates.Push(currentState);
        currentState = GetOrCreateState().Clone();
        // The cell index is reset so the cells of this row are counted from its start.
        rowStateStack.Peek().ResetCellIndex();
        ConvertNodes(node.ChildNodes);
        MergeRowCells(row, table);
    }

    /// <summary>
    /// Closes the row, filling an empty row with one merged cell.
    /// </summary>
    /// <param name="row"></param>
    /// <param name="table"></param>
    private void MergeRowCells(TableRow row, Table table)
    {
        // Only the innermost open row is closed, so a second call for a row already closed does
        // nothing.
        if (rowStack.Count == 0 || (object)row != (object)rowStack.Peek())
        {
            return;
        }
        ColumnWidthTracker tracker = rowStateStack.Peek();
        if (row.Cells.Count == 0)
        {
            TableCell cell = row.AddCell(true);
            cell.CellFormat.Borders.BorderType = BorderStyle.None;
            // The span is taken from the cell count of the row before this one; for example, 3
            // cells there give one start cell plus two continue cells here.
            int span = table.Rows[table.Rows.Count - 2].Cells.Count;
            if (span > 1)
            {
                cell.CellFormat.HorizontalMerge = CellMerge.Start;
                cell.HtmlColSpan = span;
                int columnIndex = cell.HTMLColIndex;
                while (span > 1)
                {
                    TableCell mergedCell = cell.OwnerRow.AddCell(false);
                    // Each continue cell takes the next column index and copies the start cell's
                    // format.
                    mergedCell.HTMLColIndex = columnIndex = columnIndex + 1;
                    mergedCell.CellFormat.ImportContainer(cell.CellFormat);
                    mergedCell.CellFormat.HorizontalMerge = CellMerge.Continue;
                    tracker.EnsureColumnCount(cell.OwnerRow.Cells.Count);
                    span--;
                }
            }
            cell.CellFormat.IsAutoResized = true;
            cell.CellFormat.SamePaddingsAsTable = true;
            tracker.RecordCellSpan(table.Rows.Count - 1, cell.HTMLColIndex, 1, cell.HtmlColSpan);
            tracker.RecordCellWidth(cell);
        }
        cellStateStack.Pop();
        if (savedStates.Count > 0)
        {
            currentState = savedStates.Pop();
        }
        PopListLevel(true);
        // The span map on top of the shared stack gets a snapshot of this row's column widths,
        // keyed by the map's count before the add; the widths are then cleared for the next row.
        tracker.RowSpanMap = conversionState.SpanStack.Pop();
        tracker.RowSpanMap.Add(tracker.RowSpanMap.Count, tracker.ColumnWidths.Clone() as ArrayList);
        tracker.ColumnWidths.Clear();
        conversionState.SpanStack.Push(tracker.RowSpanMap);
        cellVerticalAlignment = VerticalAlignment.Middle;
        if (rowStack.Count > 0)
        {
            rowStack.Pop();
        }
    }
    #endregion
}
