/*
 * Walks the child nodes of an HTML table element and turns them into rows and cells of
 * currentTable, choosing a branch by each child's element name. Grouping elements recurse back
 * into ConvertNode between a save and a restore of the table and border formats.
 * Column-description elements only append attribute dictionaries to cellAttributeRows, while a
 * caption element adds a caption row. Row elements create a TableRow and convert each cell's
 * content through ConvertNodes. The ColumnWidthTracker and the span map stack in conversionState
 * carry column positions and widths from row to row, and the border format, text state and list
 * level are each saved before a row or cell and restored after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class HtmlDocumentImporter : StyleProvider, IDisposable
{
    #region Render Table
    /// <summary>
    /// rowIndex is passed by ref so rows added during recursion or while splitting nested rows
    /// advance the caller's counter too; it grows by one for each caption row and each table row
    /// added. copyFormat decides the first AddRow argument for ordinary rows and whether the first
    /// row copies the table format.
    /// </summary>
    private void ConvertNode(XmlNode node, ref int rowIndex, ColumnWidthTracker tracker, BorderFormat borderFormat, bool copyFormat)
    {
        //Loop with the childnodes of table element.
        foreach (XmlNode child in node.ChildNodes)
        {
            // Whitespace-only nodes are skipped here because their node name matches none of the
            // element names below and would otherwise reach the NotSupportedException branch.
            if (child.NodeType == XmlNodeType.Whitespace)
            {
                continue;
            }

            // A new stack is made for each child, and every Push of borderFormat below is paired
            // with a Pop in the same iteration, so later siblings see the border format as it was
            // before this child.
            Stack<BorderFormat> formatStack = new Stack<BorderFormat>();

            // Grouping elements add no row of their own: the table format and border format are
            // saved, ProcessTable applies the element's settings, its children are converted
            // recursively with the same rowIndex and tracker, and both formats are restored so the
            // group's settings reach only its own rows.
            if (child.Name == ColumnCollection.b("", 14) || child.Name == ColumnCollection.b("", 14) || child.Name == ColumnCollection.b("", 14))
            {
                rowFormatStack.Push(currentTable.TableFormat.CloneFormat());
                formatStack.Push(borderFormat.Clone());
                this.ProcessTable(child, tracker, borderFormat);
                this.ConvertNode(child, ref rowIndex, tracker, borderFormat, copyFormat);
                borderFormat = formatStack.Pop();
                currentTable.TableFormat.CopyFormatFrom(rowFormatStack.Pop());
            }
            else if (child.Name.ToLower() == ColumnCollection.b("", 14))
            {
                //Parse the node into dictionary.
                int columnCount = 1;
                // Keys compare case-insensitively, so an attribute is found whatever
                // capitalisation the markup uses.
                Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                // ParseAttributes fills the dictionary from the element's attributes, and its
                // return value is used as the number of columns the element covers, which sets how
                // many times the dictionary is appended.
                columnCount = this.ParseAttributes(child, attributes);

                // When the element has children, only matching child elements contribute entries.
                // The parent's own parsed dictionary is replaced before anything is added, so its
                // attributes are not stored.
                if (child.ChildNodes.Count > 0)
                {
                    foreach (XmlNode column in child.ChildNodes)
                    {
                        if (column.NodeType == XmlNodeType.Whitespace)
                        {
                            continue;
                        }
                        if (column.Name.ToLower() != ColumnCollection.b("", 14))
                        {
                            continue;
                        }

                        //Parse the node into dictionary.
                        attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                        columnCount = this.ParseAttributes(column, attributes);

                        // The list is created on first use, so it stays null for a table that
                        // never has a column-description element.
                        if (cellAttributeRows == null)
                            cellAttributeRows = new List<Dictionary<string, string>>();

                        for (int i = 0; i < columnCount; i++)
                        {
                            // The same dictionary instance is appended columnCount times; a count
                            // of 3 gives three list entries that share one object.
                            cellAttributeRows.Add(attributes);
                        }
                    }
                }
                else
                {
                    // A childless element contributes its own attributes, repeated by the count
                    // parsed from it.
                    if (cellAttributeRows == null)
                        cellAttributeRows = new List<Dictionary<string, string>>();

                    for (int i = 0; i < columnCount; i++)
                    {
                        cellAttributeRows.Add(attributes);
                    }
                }
            }
            else if (child.Name.ToLower() == ColumnCollection.b("", 14))
            {
                //Parse the node into dictionary.
                int columnCount = 1;
                // This element is handled like a childless column-description element: its own
                // attributes are appended once per column it covers.
                Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                columnCount = this.ParseAttributes(child, attributes);

                if (cellAttributeRows == null)
                    cellAttributeRows = new List<Dictionary<string, string>>();

                for (int i = 0; i < columnCount; i++)
                {
                    cellAttributeRows.Add(attributes);
                }
            }
            else if (child.Name.ToLower() == ColumnCollection.b("", 14))
            {
                //Set caption.
                this.AddCaptionRow(child, borderFormat);
                // A caption takes a row position, so the top span map is popped, given an entry
                // keyed by its current count (a map holding 2 entries gets key 2) with the
                // tracker's column widths, and pushed back. rowIndex then advances to keep
                // numbering in step.
                tracker.RowSpanMap = conversionState.SpanStack.Pop();
                tracker.RowSpanMap.Add(tracker.RowSpanMap.Count, tracker.ColumnWidths);
                conversionState.SpanStack.Push(tracker.RowSpanMap);
                rowIndex = rowIndex + 1;
            }
            else if (child.Name.ToLower() == ColumnCollection.b("", 14))
            {
                // Elements with this name are ignored and produce no row.
                continue;
            }
            else if (child.Name.ToLower() != ColumnCollection.b("", 14))
            {
                // After the earlier branches, only the row element name is accepted; any other
                // name stops the conversion with an exception.
                throw new NotSupportedException(ColumnCollection.b("", 14));
            }
            else
            {
                //Create row
                TableRow row;
                if (copyFormat)
                    row = currentTable.AddRow(true, false);
                else
                    row = currentTable.AddRow(false, false);
                rowIndex = rowIndex + 1;

                // Only the first row of the table takes the table format, and only when copyFormat
                // is set.
                if (row == currentTable.FirstRow && copyFormat)
                    row.RowFormat.CopyFormatFrom(currentTable.TableFormat);

                // The parent's name decides the row's role: under one parent the row is marked as
                // a header, under the other nestingLevel becomes the index of the row just added,
                // for example 2 for the third row.
                if (child.ParentNode.Name == ColumnCollection.b("", 14))
                    row.IsHeader = true;
                else if (child.ParentNode.Name == ColumnCollection.b("", 14))
                    nestingLevel = currentTable.Rows.Count - 1;

                // List state, border format and text state are saved before the row's attributes
                // are applied; each is restored after the row's cells, so row attributes do not
                // carry over to the next row.
                this.PushListState();
                formatStack.Push(borderFormat.Clone());
                this.ProcessRowAttributes(child, row, borderFormat);
                savedStates.Push(currentState);
                currentState = this.GetOrCreateState().Clone();
                // The tracker's cell position is reset so column lookups for this row start from
                // its first column.
                tracker.ResetCellIndex();

                //Render row's children.
                foreach (XmlNode cellNode in child.ChildNodes)
                {
                    // Whitespace between cell elements is skipped for the same reason as at table
                    // level.
                    if (cellNode.NodeType == XmlNodeType.Whitespace)
                    {
                        continue;
                    }

                    if (cellNode.Name.ToLower() == ColumnCollection.b("", 14) || cellNode.Name.ToLower() == ColumnCollection.b("", 14))
                    {
                        //Create cell.
                        int columnIndex = tracker.GetCellSpan(rowIndex);
                        TableCell cell = row.AddCell(false);
                        cell.HTMLColIndex = columnIndex;
                        HasPendingBreak = false;
                        // bodyRegions is pointed at the cell's items and currentParagraph is
                        // cleared, so content converted next goes into a new paragraph inside this
                        // cell rather than continuing earlier text.
                        bodyRegions = cell.Items;
                        cell.CellFormat.IsAutoResized = true;

                        currentParagraph = null;
                        this.PushListState();
                        // For header cells, centred alignment and bold are set on the current
                        // state before the cell's attributes are applied and before that state is
                        // cloned for the cell's content.
                        bool isHeaderCell = cellNode.Name.ToLower() == ColumnCollection.b("", 14);
                        if (isHeaderCell)
                        {
                            this.GetOrCreateState().Alignment = HorizontalAlignment.Center;
                            this.GetOrCreateState().Bold = true;
                        }

                        this.ApplyCellAttributes(cellNode, cell, rowIndex, tracker, borderFormat);
                        // The state is saved and replaced by a clone so formatting changed inside
                        // the cell's content is undone by the Pop after ConvertNodes.
                        savedStates.Push(currentState);
                        currentState = this.GetOrCreateState().Clone();
                        ParagraphFlagStack.Push(true);
                        this.ConvertNodes(cellNode.ChildNodes);
                        ParagraphFlagStack.Pop();

                        // The count check keeps Pop from throwing if the stack was emptied during
                        // the content conversion.
                        if (savedStates.Count > 0)
                            currentState = savedStates.Pop();

                        // Each direct child with this name adds a LineSpacing entry to the column
                        // widths and queues the cell's ColumnSpan with the tracker.
                        for (int i = 0; i < cellNode.ChildNodes.Count; i++)
                        {
                            if (cellNode.ChildNodes.Item(i).Name == ColumnCollection.b("", 14))
                            {
                                tracker.ColumnWidths.Add(LineSpacing);
                                tracker.EnqueueSpan(cell.ColumnSpan);
                            }
                        }

                        // This matches the PushListState made when the cell was started.
                        this.PopListLevel(true);
                    }
                    else if (cellNode.Name.ToLower() == ColumnCollection.b("", 14) && cellNode.ParentNode.Name.ToLower() == ColumnCollection.b("", 14))
                    {
                        // A row element found directly inside a row becomes one or more rows of
                        // its own. The break at the end stops the outer loop, because any later
                        // siblings are either included in the split or absent.
                        XmlNode previous = this.FindPreviousMatchingSibling(cellNode);
                        XmlNode next = this.FindNextMatchingSibling(cellNode);

                        // Giving the outer row a cell here means the filler-cell step after the
                        // loop is not applied to it.
                        if (row.Cells.Count == 0)
                            row.AddCell(false);

                        if (previous != null || next != null)
                        {
                            // The same two substrings are removed from the row's inner XML and the
                            // cell's outer XML so the two texts can be compared; the row text from
                            // the cell's position onward becomes the content of a shallow copy of
                            // the cell node.
                            XmlNode wrapper = cellNode.CloneNode(false);
                            string rowXml = child.InnerXml.Replace(ColumnCollection.b("", 14), string.Empty).Replace(ColumnCollection.b("", 14), string.Empty);
                            string cellXml = cellNode.OuterXml.Replace(ColumnCollection.b("", 14), string.Empty).Replace(ColumnCollection.b("", 14), string.Empty);
                            int start = rowXml.IndexOf(cellXml);
                            string remainder = rowXml.Substring(start);
                            wrapper.InnerXml = remainder;

                            // The remaining siblings are rebuilt into new markup: elements of the
                            // first name are copied unchanged, and elements of the other two names
                            // get a prefix when their previous matching sibling has neither of two
                            // names and a suffix when the next one has neither.
                            StringBuilder builder = new StringBuilder();
                            foreach (XmlNode item in wrapper.ChildNodes)
                            {
                                if (item.NodeType == XmlNodeType.Whitespace)
                                {
                                    continue;
                                }

                                if (item.LocalName.ToLower() == ColumnCollection.b("", 14))
                                {
                                    builder.Append(item.OuterXml);
                                }
                                else if (item.LocalName.ToLower() == ColumnCollection.b("", 14) || item.LocalName.ToLower() == ColumnCollection.b("", 14))
                                {
                                    XmlNode itemPrevious = this.FindPreviousMatchingSibling(item);
                                    XmlNode itemNext = this.FindNextMatchingSibling(item);

                                    if (itemPrevious.LocalName.ToLower() != ColumnCollection.b("", 14) && itemPrevious.LocalName.ToLower() != ColumnCollection.b("", 14))
                                        builder.Append(ColumnCollection.b("", 14));

                                    builder.Append(item.OuterXml);

                                    // With no next matching sibling, the suffix is added only when
                                    // the element's name is one of the two checked names.
                                    if (itemNext == null)
                                    {
                                        if (item.LocalName.ToLower() == ColumnCollection.b("", 14) || item.LocalName.ToLower() == ColumnCollection.b("", 14))
                                            builder.Append(ColumnCollection.b("", 14));
                                    }
                                    else if (itemNext.LocalName.ToLower() != ColumnCollection.b("", 14) && itemNext.LocalName.ToLower() != ColumnCollection.b("", 14))
                                    {
                                        builder.Append(ColumnCollection.b("", 14));
                                    }
                                }
                            }

                            // The rebuilt text is parsed back into the wrapper, and each resulting
                            // child is converted as a separate row.
                            wrapper.InnerXml = builder.ToString();
                            foreach (XmlNode nestedRow in wrapper.ChildNodes)
                            {
                                // Before each new row, the top span map gets an entry keyed by its
                                // count with the current column widths and is pushed back, as for
                                // a caption.
                                tracker.RowSpanMap = conversionState.SpanStack.Pop();
                                tracker.RowSpanMap.Add(tracker.RowSpanMap.Count, tracker.ColumnWidths);
                                conversionState.SpanStack.Push(tracker.RowSpanMap);
                                // Split rows always pass true as the first AddRow argument,
                                // whatever copyFormat is.
                                TableRow newRow = currentTable.AddRow(true, false);
                                rowIndex = rowIndex + 1;
                                formatStack.Push(borderFormat.Clone());
                                this.ProcessRowAttributes(nestedRow, newRow, borderFormat);
                                tracker.ResetCellIndex();
                                this.ConvertRowContent(nestedRow, newRow, rowIndex, tracker, borderFormat);
                                borderFormat = formatStack.Pop();
                            }
                        }
                        else
                        {
                            // With no matching siblings, the nested row itself is converted in
                            // place using the same steps as each split row.
                            tracker.RowSpanMap = conversionState.SpanStack.Pop();
                            tracker.RowSpanMap.Add(tracker.RowSpanMap.Count, tracker.ColumnWidths);
                            conversionState.SpanStack.Push(tracker.RowSpanMap);
                            TableRow newRow = currentTable.AddRow(true, false);
                            rowIndex = rowIndex + 1;
                            formatStack.Push(borderFormat.Clone());
                            this.ProcessRowAttributes(cellNode, newRow, borderFormat);
                            tracker.ResetCellIndex();
                            this.ConvertRowContent(cellNode, newRow, rowIndex, tracker, borderFormat);
                            borderFormat = formatStack.Pop();
                        }

                        break;
                    }
                    else if (cellNode.Name.ToLower() == ColumnCollection.b("", 14) && cellNode.ParentNode.Name.ToLower() == ColumnCollection.b("", 14))
                    {
                        XmlNode previousSibling = this.FindPreviousMatchingSibling(cellNode);
                        XmlNode nextSibling = this.FindNextMatchingSibling(cellNode);

                        // ImportNode writes into bodyRegions, so the existing items are backed up
                        // and cleared first. After the import, the output is cloned into the new
                        // cell and the original items are restored, leaving earlier content intact
                        // and putting only this node's output in the cell.
                        if (previousSibling == null && nextSibling == null)
                        {
                            BodyRegionCollection backup = new BodyRegionCollection(bodyRegions.Document);
                            bodyRegions.CopyItemsTo(backup);
                            bodyRegions.Clear();
                            TableCell tempCell = row.AddCell(false);
                            this.ImportNode(cellNode);
                            bodyRegions.CloneToImpl(tempCell.Items);
                            bodyRegions.Clear();
                            backup.CopyItemsTo(bodyRegions);
                        }
                        else if (previousSibling == null
                            || (previousSibling.LocalName.ToLower() == ColumnCollection.b("", 14) && this.FindPreviousColumn(cellNode) == null && nextSibling != null))
                        {
                            // The node's markup is moved into the following sibling: it is
                            // inserted right after the previous sibling's markup if there is one,
                            // otherwise at the start. If previousXml is found at position 10 with
                            // length 20, nodeXml is inserted at 30.
                            string innerXml = nextSibling.InnerXml.Replace(ColumnCollection.b("", 14), string.Empty).Replace(ColumnCollection.b("", 14), string.Empty);
                            string nodeXml = cellNode.OuterXml.Replace(ColumnCollection.b("", 14), string.Empty).Replace(ColumnCollection.b("", 14), string.Empty);

                            if (nextSibling.LocalName.ToLower() == ColumnCollection.b("", 14) || nextSibling.LocalName.ToLower() == ColumnCollection.b("", 14))
                            {
                                if (previousSibling != null)
                                {
                                    string previousXml = previousSibling.OuterXml.Replace(ColumnCollection.b("", 14), string.Empty).Replace(ColumnCollection.b("", 14), string.Empty);
                                    int position = innerXml.IndexOf(previousXml, 0);
                                    nextSibling.InnerXml = innerXml.Insert(position + previousXml.Length, nodeXml);
                                }
                                else
                                {
                                    nextSibling.InnerXml = innerXml.Insert(0, nodeXml);
                                }
                            }
                            else if (nextSibling.LocalName.ToLower() == ColumnCollection.b("", 14))
                            {
                                // For a following sibling of this name, the scan moves forward to
                                // the first later sibling with one of the two target names and
                                // inserts into that sibling instead, using the same position rule.
                                XmlNode target = nextSibling.NextSibling;
                                while (target != null
                                    && target.LocalName.ToLower() != ColumnCollection.b("", 14)
                                    && target.LocalName.ToLower() != ColumnCollection.b("", 14))
                                {
                                    target = target.NextSibling;
                                }

                                if (target != null
                                    && (target.LocalName.ToLower() == ColumnCollection.b("", 14) || target.LocalName.ToLower() == ColumnCollection.b("", 14)))
                                {
                                    if (previousSibling != null)
                                    {
                                        string previousXml = previousSibling.OuterXml.Replace(ColumnCollection.b("", 14), string.Empty).Replace(ColumnCollection.b("", 14), string.Empty);
                                        innerXml = target.InnerXml.Replace(ColumnCollection.b("", 14), string.Empty).Replace(ColumnCollection.b("", 14), string.Empty);
                                        int position = innerXml.IndexOf(previousXml, 0);
                                        target.InnerXml = innerXml.Insert(position + previousXml.Length, nodeXml);
                                    }
                                    else
                                    {
                                        innerXml = target.InnerXml.Replace(ColumnCollection.b("", 14), string.Empty).Replace(ColumnCollection.b("", 14), string.Empty);
                                        target.InnerXml = innerXml.Insert(0, nodeXml);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // In every other arrangement the node is imported straight into the
                            // current bodyRegions.
                            this.ImportNode(cellNode);
                        }
                    }
                    else
                    {
                        // Inside a row, any element name not handled above stops the conversion.
                        throw new NotSupportedException(ColumnCollection.b("", 14));
                    }
                }

                // A row that ended with no cells gets a borderless filler cell spanning as many
                // columns as the row before it has cells. For a previous row with 3 cells, the
                // filler gets ColumnSpan 3 and two Continue cells follow it with HTMLColIndex
                // values one and two higher.
                if (row.Cells.Count == 0)
                {
                    TableCell fillerCell = row.AddCell(true);
                    fillerCell.CellFormat.Borders.BorderType = BorderStyle.None;
                    int spanCount = currentTable.Rows[currentTable.Rows.Count - 2].Cells.Count;

                    //Render the table cell horinzontal merge.
                    if (spanCount > 1)
                    {
                        fillerCell.CellFormat.HorizontalMerge = CellMerge.Start;
                        fillerCell.ColumnSpan = spanCount;
                        int colIndex = fillerCell.HTMLColIndex;

                        while (spanCount > 1)
                        {
                            TableCell mergeCell = fillerCell.OwnerRow.AddCell(false);
                            mergeCell.HTMLColIndex = colIndex = colIndex + 1;
                            mergeCell.CellFormat.ImportContainer(fillerCell.CellFormat);
                            mergeCell.CellFormat.HorizontalMerge = CellMerge.Continue;
                            // After each merged cell, the tracker is told the row's current cell
                            // count so it keeps at least that many columns.
                            tracker.EnsureColumnCount(fillerCell.OwnerRow.Cells.Count);
                            spanCount--;
                        }
                    }

                    fillerCell.CellFormat.IsAutoResized = true;
                    fillerCell.CellFormat.SamePaddingsAsTable = true;
                    // The filler is recorded at this row and its column with a row span of 1 and
                    // its column span, and its width is recorded too, so later rows see the
                    // columns it covers.
                    tracker.RecordCellSpan(rowIndex, fillerCell.HTMLColIndex, 1, fillerCell.ColumnSpan);
                    tracker.RecordCellWidth(fillerCell);
                }

                // This Pop restores the border format saved before the row's attributes were
                // applied.
                borderFormat = formatStack.Pop();

                if (savedStates.Count > 0)
                    currentState = savedStates.Pop();

                this.PopListLevel(true);
                // The row's column widths are stored in the span map under the next key as a copy,
                // because the live list is cleared right after for the next row. Clearing the list
                // without the copy would empty the stored entry as well.
                tracker.RowSpanMap = conversionState.SpanStack.Pop();
                tracker.RowSpanMap.Add(tracker.RowSpanMap.Count, tracker.ColumnWidths.Clone() as ArrayList);
                tracker.ColumnWidths.Clear();
                conversionState.SpanStack.Push(tracker.RowSpanMap);
                // Vertical cell alignment returns to Middle after every row, so a value set while
                // converting this row does not carry into the next.
                cellVerticalAlignment = VerticalAlignment.Middle;
            }
        }
    }
    #endregion
}
