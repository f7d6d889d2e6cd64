/*
 * Converts an HTML table subtree into rows and cells of `currentTable`, recursing through `thead`,
 * `tbody` and nested `table` wrappers. Column attributes from `col` and `colgroup` are collected
 * in `AttributeRecords`, each `tr` becomes a row, and each `td` or `th` becomes a cell whose
 * content goes through `ProcessNodes`. A `tr` nested in a `tr`, or a `div` placed directly in a
 * `tr`, is handled by rewriting XML and then building rows or cells from it. The method shares
 * mutable importer state (`currentState` with `stateStack`, `bodyRegions`, `currentParagraph` and
 * the `TableStateCurrent` history stack), and every push it makes is paired with a pop before the
 * row is finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Text;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    /// <summary>
    /// `rowIndex` is passed by reference so that rows added in recursive calls and in the
    /// nested-row branches advance the caller's count as well. `cloneFormat` is forwarded as the
    /// first `AddRow` argument, and it decides whether the first row imports the table format.
    /// </summary>
    private void ConvertTableNode(XmlNode node, ref int rowIndex, TableLayoutState layout, BorderSet borders, bool cloneFormat)
    {
        #region html2word

        foreach (XmlNode child in node.ChildNodes)
        {
            // Only `XmlNodeType.Whitespace` is skipped here; text or significant-whitespace
            // children fall through to the name checks.
            if (child.NodeType == XmlNodeType.Whitespace)
                continue;

            // A new stack is created for each child, so every border push made while handling this
            // child is popped in the same iteration.
            var borderStack = new Stack<BorderSet>();

            // This name match is exact and case-sensitive, unlike the lowered names used in the
            // switch below.
            if (child.Name == "thead" || child.Name == "tbody" || child.Name == "table")
            {
                // The table format and a clone of the borders are saved before the wrapper's
                // attributes change them. They are restored after the recursive call, so the
                // wrapper's attributes only affect the rows inside it.
                RowFormatStack.Push(currentTable.TableFormat.CloneFormat());
                borderStack.Push(borders.Clone());
                ApplyTableAttributes(child, layout, borders);
                ConvertTableNode(child, ref rowIndex, layout, borders, cloneFormat);
                borders = borderStack.Pop();
                currentTable.TableFormat.ImportFormat(RowFormatStack.Pop());
                continue;
            }

            switch (child.Name.ToLower())
            {
                case "colgroup":
                    {
                        var attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                        // `count` is the number of columns the attributes cover. An empty
                        // `colgroup` adds its own dictionary that many times, and it is the same
                        // instance each time; for example, `count` 3 gives three list entries that
                        // refer to one dictionary.
                        var count = ReadColumnAttributes(child, attributes);
                        if (child.ChildNodes.Count <= 0)
                        {
                            if (AttributeRecords == null)
                                AttributeRecords = new List<Dictionary<string, string>>();
                            for (var index = 0; index < count; ++index)
                                AttributeRecords.Add(attributes);
                            continue;
                        }
                        // A `colgroup` with children records one new dictionary per `col` child.
                        // Other elements inside it are ignored, and a whitespace-only `colgroup`
                        // adds nothing.
                        foreach (XmlNode column in child.ChildNodes)
                        {
                            if (column.NodeType == XmlNodeType.Whitespace)
                                continue;
                            if (column.Name.ToLower() != "col")
                                continue;
                            attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                            count = ReadColumnAttributes(column, attributes);
                            if (AttributeRecords == null)
                                AttributeRecords = new List<Dictionary<string, string>>();
                            for (var index = 0; index < count; ++index)
                                AttributeRecords.Add(attributes);
                        }
                        continue;
                    }
                case "col":
                    {
                        var attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                        var count = ReadColumnAttributes(child, attributes);
                        if (AttributeRecords == null)
                            AttributeRecords = new List<Dictionary<string, string>>();
                        for (var index = 0; index < count; ++index)
                            AttributeRecords.Add(attributes);
                        continue;
                    }
                // A caption counts as a row. Its column widths are appended to the row history
                // under a key equal to the history's current count, and `rowIndex` is advanced.
                // Unlike the end of a `tr`, `ColumnWidths` is passed as is and is not cleared.
                case "caption":
                    {
                        ConvertCaption(child, borders);
                        layout.SetRowHistory(TableStateCurrent.GetHistoryStack().Pop());
                        layout.GetRowHistory().Add(layout.GetRowHistory().Count, layout.ColumnWidths);
                        TableStateCurrent.GetHistoryStack().Push(layout.GetRowHistory());
                        ++rowIndex;
                        continue;
                    }
                // Footer content is skipped entirely, including its rows.
                case "tfoot":
                    continue;
                // Only `tr` leaves the switch and reaches the row-building code below.
                case "tr":
                    break;
                default:
                    throw new NotSupportedException("Unsupported element in table.");
            }

            // `rowIndex` is incremented after the row is added, so the cell code below sees the
            // new row's index.
            var tableRow = cloneFormat ? currentTable.AddRow(true, false) : currentTable.AddRow(false, false);
            ++rowIndex;
            if (tableRow == currentTable.FirstRow && cloneFormat)
                tableRow.RowFormat.ImportFormat(currentTable.TableFormat);
            // A row directly under `table` is neither marked as a header nor recorded in
            // `CurrentRowIndex`. For a `tbody` row, `Count - 1` is the index of the row just
            // added.
            if (child.ParentNode.Name == "thead")
                tableRow.IsHeader = true;
            else if (child.ParentNode.Name == "tbody")
                CurrentRowIndex = currentTable.Rows.Count - 1;

            // Context, borders and state are saved in this order and undone in reverse at the end
            // of the row, so row attributes don't leak into later rows.
            EnterContext();
            borderStack.Push(borders.Clone());
            ApplyRowAttributes(child, tableRow, borders);
            stateStack.Push(currentState);
            currentState = ResolveState().CreateChildState();
            layout.BeginRow();

            foreach (XmlNode cellNode in child.ChildNodes)
            {
                if (cellNode.NodeType == XmlNodeType.Whitespace)
                    continue;

                var cellName = cellNode.Name.ToLower();
                if (cellName == "td" || cellName == "th")
                {
                    var columnIndex = layout.GetSpan(rowIndex);
                    var cell = tableRow.AddCell(false);
                    cell.HTMLColIndex = columnIndex;
                    // These assignments reset per-cell state. Pointing `bodyRegions` at
                    // `cell.Items` makes `ProcessNodes` write the cell content into this cell, and
                    // clearing `currentParagraph` keeps a paragraph from before from carrying over
                    // into it.
                    HasPendingMerge = false;
                    bodyRegions = cell.Items;
                    cell.CellFormat.IsAutoResized = true;
                    currentParagraph = null;
                    EnterContext();
                    if (cellName == "th")
                    {
                        ResolveState().SetHorizontalAlignment(HorizontalAlignment.Center);
                        ResolveState().SetBold(true);
                    }
                    ConvertRowCells(cellNode, cell, rowIndex, layout, borders);
                    stateStack.Push(currentState);
                    currentState = ResolveState().CreateChildState();
                    ElementOpenStack.Push(true);
                    ProcessNodes(cellNode.ChildNodes);
                    ElementOpenStack.Pop();
                    if (stateStack.Count > 0)
                        currentState = stateStack.Pop();
                    // Each direct `table` child adds one `ContentWidth` entry and advances the
                    // layout by the cell's `ColumnSpan`. For example, two nested tables in a cell
                    // with `ColumnSpan` 2 add two widths and advance four columns.
                    for (var index = 0; index < cellNode.ChildNodes.Count; ++index)
                    {
                        if (cellNode.ChildNodes.Item(index).Name == "table")
                        {
                            layout.ColumnWidths.Add(ContentWidth);
                            layout.AdvanceColumns(cell.ColumnSpan);
                        }
                    }
                    ExitContext(true);
                    continue;
                }

                // This branch handles a `tr` directly inside a `tr`. An empty cell is added first
                // when the outer row has none yet.
                if (cellName == "tr" && cellNode.ParentNode.Name.ToLower() == "tr")
                {
                    var previous = FindPreviousMatchingSibling(cellNode);
                    var next = FindNextMatchingSibling(cellNode);
                    if (tableRow.Cells.Count == 0)
                        tableRow.AddCell(false);

                    // With no matching siblings, the nested row is converted into one new table
                    // row. The `break` ends the loop over the outer row's children.
                    if (previous == null && next == null)
                    {
                        layout.SetRowHistory(TableStateCurrent.GetHistoryStack().Pop());
                        layout.GetRowHistory().Add(layout.GetRowHistory().Count, layout.ColumnWidths);
                        TableStateCurrent.GetHistoryStack().Push(layout.GetRowHistory());
                        var nestedRow = currentTable.AddRow(true, false);
                        ++rowIndex;
                        borderStack.Push(borders.Clone());
                        ApplyRowAttributes(cellNode, nestedRow, borders);
                        layout.BeginRow();
                        ConvertRowCells(cellNode, nestedRow, rowIndex, layout, borders);
                        borders = borderStack.Pop();
                        break;
                    }

                    // The row's inner XML and this node's outer XML are normalised the same way,
                    // by stripping the XHTML namespace declaration and CRLFs, so `IndexOf` can
                    // find the nested `tr` textually. Everything from that point to the end of the
                    // row becomes the children of a shallow clone of the nested `tr`.
                    var rowsNode = cellNode.CloneNode(false);
                    var rowXml = child.InnerXml.Replace(" xmlns=\"http://www.w3.org/1999/xhtml\"", string.Empty).Replace("\r\n", string.Empty);
                    var cellXml = cellNode.OuterXml.Replace(" xmlns=\"http://www.w3.org/1999/xhtml\"", string.Empty).Replace("\r\n", string.Empty);
                    var start = rowXml.IndexOf(cellXml);
                    rowsNode.InnerXml = rowXml.Substring(start);
                    var builder = new StringBuilder();
                    // Runs of loose `td`/`th` items are wrapped into rows, while `tr` items are
                    // copied as they are. For example, `<tr/>` `<td>a</td>` `<td>b</td>` `<tr/>`
                    // gives: the first `tr`; then `<tr>` opened before `a` because its previous
                    // sibling is a `tr`; no close after `a` because `b` follows; `</tr>` after `b`
                    // because a `tr` follows; then the last `tr`.
                    foreach (XmlNode item in rowsNode.ChildNodes)
                    {
                        if (item.NodeType == XmlNodeType.Whitespace)
                            continue;
                        var itemName = item.LocalName.ToLower();
                        if (itemName == "tr")
                        {
                            builder.Append(item.OuterXml);
                            continue;
                        }
                        if (itemName != "td" && itemName != "th")
                            continue;
                        var before = FindPreviousMatchingSibling(item);
                        var after = FindNextMatchingSibling(item);
                        if (before.LocalName.ToLower() != "td" && before.LocalName.ToLower() != "th")
                            builder.Append("<tr>");
                        builder.Append(item.OuterXml);
                        if (after == null)
                        {
                            if (itemName == "td" || itemName == "th")
                                builder.Append("</tr>");
                        }
                        else if (after.LocalName.ToLower() != "td" && after.LocalName.ToLower() != "th")
                        {
                            builder.Append("</tr>");
                        }
                    }
                    rowsNode.InnerXml = builder.ToString();
                    // Each regrouped row becomes its own table row with its own history entry,
                    // attributes and cells. The `break` that follows ends the outer loop, because
                    // the remaining children were already consumed into `rowsNode`.
                    foreach (XmlNode rowNode in rowsNode.ChildNodes)
                    {
                        layout.SetRowHistory(TableStateCurrent.GetHistoryStack().Pop());
                        layout.GetRowHistory().Add(layout.GetRowHistory().Count, layout.ColumnWidths);
                        TableStateCurrent.GetHistoryStack().Push(layout.GetRowHistory());
                        var splitRow = currentTable.AddRow(true, false);
                        ++rowIndex;
                        borderStack.Push(borders.Clone());
                        ApplyRowAttributes(rowNode, splitRow, borders);
                        layout.BeginRow();
                        ConvertRowCells(rowNode, splitRow, rowIndex, layout, borders);
                        borders = borderStack.Pop();
                    }
                    break;
                }

                // Any remaining child must be a `div` directly inside a `tr`; any other element
                // throws.
                if (cellName != "div" || cellNode.ParentNode.Name.ToLower() != "tr")
                    throw new NotSupportedException("Unsupported element in table row.");

                var previousSibling = FindPreviousMatchingSibling(cellNode);
                var nextSibling = FindNextMatchingSibling(cellNode);
                // A lone `div` is converted into a fresh wrapper cell. The current body regions
                // are parked in `savedRegions`, the `div`'s output is cloned into the cell, and
                // the parked regions are then put back unchanged.
                if (previousSibling == null && nextSibling == null)
                {
                    var savedRegions = new BodyRegionCollection(bodyRegions.Document);
                    bodyRegions.CopyItemsTo(savedRegions);
                    bodyRegions.Clear();
                    var wrapperCell = tableRow.AddCell(false);
                    ConvertNode(cellNode);
                    bodyRegions.CloneToImpl(wrapperCell.Items);
                    bodyRegions.Clear();
                    savedRegions.CopyItemsTo(bodyRegions);
                    continue;
                }

                // The `div` is converted in place when it follows a non-`div`, when there is a
                // previous cell, or when nothing follows it. Otherwise its markup is moved into a
                // later cell.
                if (previousSibling != null
                    && (previousSibling.LocalName.ToLower() != "div" || FindPreviousCell(cellNode) != null || nextSibling == null))
                {
                    ConvertNode(cellNode);
                    continue;
                }

                var nextXml = nextSibling.InnerXml.Replace(" xmlns=\"http://www.w3.org/1999/xhtml\"", string.Empty).Replace("\r\n", string.Empty);
                var nodeXml = cellNode.OuterXml.Replace(" xmlns=\"http://www.w3.org/1999/xhtml\"", string.Empty).Replace("\r\n", string.Empty);
                var nextName = nextSibling.LocalName.ToLower();
                // Because `ChildNodes` is live, the edited cell is converted later with the `div`
                // inside it. For example, with `div1` `div2` `td`, `div1` is inserted at the start
                // of the `td`, and `div2` is inserted after `div1`'s markup there, which keeps the
                // source order.
                if (nextName == "td" || nextName == "th")
                {
                    if (previousSibling != null)
                    {
                        var previousXml = previousSibling.OuterXml.Replace(" xmlns=\"http://www.w3.org/1999/xhtml\"", string.Empty).Replace("\r\n", string.Empty);
                        var position = nextXml.IndexOf(previousXml, 0);
                        nextSibling.InnerXml = nextXml.Insert(position + previousXml.Length, nodeXml);
                    }
                    else
                    {
                        nextSibling.InnerXml = nextXml.Insert(0, nodeXml);
                    }
                    continue;
                }

                // When a `div` follows, the markup goes into the first `td`/`th` after it. If no
                // such cell exists, this `div` is not converted here.
                if (nextName != "div")
                    continue;

                var target = nextSibling.NextSibling;
                while (target != null && target.LocalName.ToLower() != "td" && target.LocalName.ToLower() != "th")
                    target = target.NextSibling;
                if (target == null)
                    continue;
                if (target.LocalName.ToLower() != "td" && target.LocalName.ToLower() != "th")
                    continue;

                if (previousSibling != null)
                {
                    var previousXml = previousSibling.OuterXml.Replace(" xmlns=\"http://www.w3.org/1999/xhtml\"", string.Empty).Replace("\r\n", string.Empty);
                    var targetXml = target.InnerXml.Replace(" xmlns=\"http://www.w3.org/1999/xhtml\"", string.Empty).Replace("\r\n", string.Empty);
                    var position = targetXml.IndexOf(previousXml, 0);
                    target.InnerXml = targetXml.Insert(position + previousXml.Length, nodeXml);
                }
                else
                {
                    var targetXml = target.InnerXml.Replace(" xmlns=\"http://www.w3.org/1999/xhtml\"", string.Empty).Replace("\r\n", string.Empty);
                    target.InnerXml = targetXml.Insert(0, nodeXml);
                }
            }

            // A row that ends with no cells gets one borderless filler cell. Its span equals the
            // cell count of the previous row (the second-to-last row, since this row is last), or
            // 1 when this is the only row.
            if (tableRow.Cells.Count == 0)
            {
                var fillerCell = tableRow.AddCell(true);
                fillerCell.CellFormat.Borders.BorderType = BorderStyle.None;
                var span = currentTable.Rows.Count > 1 ? currentTable.Rows[currentTable.Rows.Count - 2].Cells.Count : 1;
                if (span > 1)
                {
                    fillerCell.CellFormat.HorizontalMerge = CellMerge.Start;
                    fillerCell.ColumnSpan = span;
                    var mergedIndex = fillerCell.HTMLColIndex;
                    // The merge is built from one start cell plus `span - 1` continuation cells
                    // with consecutive `HTMLColIndex` values and copied format. For example, with
                    // `span` 3 and a start index of 0, continuation cells 1 and 2 are added, and
                    // the layout is grown to 2 and then 3 columns.
                    while (span > 1)
                    {
                        var mergedCell = fillerCell.OwnerRow.AddCell(false);
                        mergedCell.HTMLColIndex = ++mergedIndex;
                        mergedCell.CellFormat.ImportContainer(fillerCell.CellFormat);
                        mergedCell.CellFormat.HorizontalMerge = CellMerge.Continue;
                        layout.EnsureColumnCount(fillerCell.OwnerRow.Cells.Count);
                        --span;
                    }
                }
                fillerCell.CellFormat.IsAutoResized = true;
                fillerCell.CellFormat.SamePaddingsAsTable = true;
                layout.SetSpanRange(rowIndex, fillerCell.HTMLColIndex, 1, fillerCell.ColumnSpan);
                layout.RegisterCell(fillerCell);
            }

            borders = borderStack.Pop();
            if (stateStack.Count > 0)
                currentState = stateStack.Pop();
            ExitContext(true);
            layout.SetRowHistory(TableStateCurrent.GetHistoryStack().Pop());
            // `Clone` gives the history its own list, so the `Clear` on the next line does not
            // empty the stored entry. Widths for the next row start from an empty list.
            layout.GetRowHistory().Add(layout.GetRowHistory().Count, layout.ColumnWidths.Clone() as ArrayList);
            layout.ColumnWidths.Clear();
            TableStateCurrent.GetHistoryStack().Push(layout.GetRowHistory());
            // Vertical alignment is reset after each row, so the next row starts at `Middle`.
            CellVerticalAlignment = VerticalAlignment.Middle;
        }

        #endregion
    }
}
