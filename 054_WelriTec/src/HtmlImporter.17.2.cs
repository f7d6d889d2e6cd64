internal partial class HtmlImporter : ConverterBase, System.IDisposable
{
    /// <summary>
    /// Walks the direct children of parentNode and dispatches on each element's name. Grouping
    /// elements recurse with the table format and borders saved and restored around them. Column
    /// elements add attribute dictionaries to AttributeSets. A nested table goes to ImportTable.
    /// Each "tr" builds a row and its cells. Other names throw NotSupportedException. rowIndex is
    /// passed by ref, so rows counted inside recursion and ImportRow calls are seen by the caller.
    /// cloneFormat is handed to AddRow and decides whether the first row copies the table format.
    /// </summary>
    private void ConvertHtmlNodes(System.Xml.XmlNode parentNode, ref int rowIndex, HtmlImporter.BitTables tables, HtmlImporter.BorderSettings borders, bool cloneFormat)
    {
        foreach (System.Xml.XmlNode node in parentNode.ChildNodes)
        {
            if (node.NodeType == System.Xml.XmlNodeType.Whitespace)
                continue;

            // Each child gets its own stack. Every push in a branch is popped in that same branch.
            // Because borders is reassigned from the stack, the local reference returns to the
            // clone taken before ApplyTableAttributes or ApplyRowAttributes ran. Later siblings
            // then see the earlier border settings.
            System.Collections.Generic.Stack<HtmlImporter.BorderSettings> savedBorders = new System.Collections.Generic.Stack<HtmlImporter.BorderSettings>();

            // These three comparisons are case-sensitive, unlike the ToLower comparisons below.
            // The names ut.bn(706) and ut.bn(705) are checked again on a row's parent further
            // down.
            if (node.Name == ut.bn(706)
                || node.Name == ut.bn(705)
                || node.Name == WelriTec.Collections.ColumnCollection.b("", 5))
            {
                // The push comes before ApplyTableAttributes and the pop after the recursion, so
                // nested content sees the changed format. CopyFormat writes the saved values back
                // into the existing TableFormat object instead of replacing it.
                RowFormats.Push(currentTable.TableFormat.Clone());
                savedBorders.Push(borders.Clone());
                this.ApplyTableAttributes(node, tables, borders);
                this.ConvertHtmlNodes(node, ref rowIndex, tables, borders, cloneFormat);
                borders = savedBorders.Pop();
                currentTable.TableFormat.CopyFormat(RowFormats.Pop());
            }
            else if (node.Name.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5))
            {
                System.Collections.Generic.Dictionary<string, string> attributes =
                        new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase);
                // ReadAttributes fills the dictionary and returns a count, used as the number of
                // columns these attributes cover.
                int span = this.ReadAttributes(node, attributes);
                // When the element has children, only the matching children contribute entries;
                // the outer element's own attributes are dropped. If it has children but none
                // match, nothing is added.
                if (node.ChildNodes.Count > 0)
                {
                    foreach (System.Xml.XmlNode column in node.ChildNodes)
                    {
                        if (column.NodeType == System.Xml.XmlNodeType.Whitespace)
                            continue;
                        if (column.Name.ToLower() != WelriTec.Collections.ColumnCollection.b("", 5))
                            continue;
                        // A fresh dictionary per child keeps children from sharing entries. Within
                        // one child, all span entries are the same dictionary instance.
                        attributes = new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase);
                        span = this.ReadAttributes(column, attributes);
                        if (AttributeSets == null)
                            AttributeSets = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
                        for (int p = 0; p < span; p++)
                        {
                            AttributeSets.Add(attributes);
                        }
                    }
                }
                else
                {
                    if (AttributeSets == null)
                        AttributeSets = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
                    // With span 3, AttributeSets receives three references to one dictionary.
                    // Changing it later changes all three positions.
                    for (int s = 0; s < span; s++)
                    {
                        AttributeSets.Add(attributes);
                    }
                }
            }
            else if (node.Name.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5))
            {
                System.Collections.Generic.Dictionary<string, string> attributes =
                        new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase);
                int count = this.ReadAttributes(node, attributes);
                if (AttributeSets == null)
                    AttributeSets = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
                // Same rule as above: one dictionary is added count times. If count is zero or
                // less, nothing is added.
                for (int i = 0; i < count; i++)
                {
                    AttributeSets.Add(attributes);
                }
            }
            else if (node.Name.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5))
            {
                // After the nested table is imported, the top span map is popped and given a new
                // entry whose key is its current count, then pushed back. With two existing
                // entries, the key is 2. Here the live ColumnWidths list is stored, not a clone,
                // so later additions to it show up in this entry.
                this.ImportTable(node, borders);
                tables.SpanMap = TextState.Spans.Pop();
                tables.SpanMap.Add(tables.SpanMap.Count, tables.ColumnWidths);
                TextState.Spans.Push(tables.SpanMap);
                // The nested table counts as one row for the rowIndex passed back to the caller.
                rowIndex = rowIndex + 1;
            }
            else if (node.Name.ToLower() == ut.bn(647))
            {
                // Elements with this name produce no output and no error.
                continue;
            }
            else if (node.Name.ToLower() != "tr")
            {
                // Any element name not handled above stops the whole conversion with this
                // exception.
                throw new System.NotSupportedException(ut.bn(715));
            }
            else
            {
                WelriTec.TableRow row = currentTable.AddRow(cloneFormat, false);
                // rowIndex is incremented before the cells are read, so GetGridValue and
                // ApplyCellAttributes see the index of this new row.
                rowIndex = rowIndex + 1;
                // Only the first row receives the table format, and only when cloneFormat is set.
                if (row == currentTable.FirstRow && cloneFormat)
                    row.RowFormat.CopyFormat(currentTable.TableFormat);

                // A row whose parent name matches ut.bn(706) is flagged as a header. A row under
                // ut.bn(705) instead records its position, the last index in Rows, in
                // CurrentRowIndex.
                if (node.ParentNode.Name == ut.bn(706))
                    row.IsHeader = true;
                else if (node.ParentNode.Name == ut.bn(705))
                    CurrentRowIndex = currentTable.Rows.Count - 1;

                // Four changes are made here: PushStyle, a saved borders clone, a pushed
                // currentContext, and per-row grid state cleared by Reset. The end of this branch
                // undoes them in reverse order, so any change here needs its matching undo there.
                this.PushStyle();
                savedBorders.Push(borders.Clone());
                this.ApplyRowAttributes(node, row, borders);
                SavedElements.Push(currentContext);
                currentContext = GetOrCreateCurrentElement().Clone();
                tables.Reset();

                foreach (System.Xml.XmlNode cellNode in node.ChildNodes)
                {
                    if (cellNode.NodeType == System.Xml.XmlNodeType.Whitespace)
                        continue;

                    if (cellNode.Name.ToLower() == "td" || cellNode.Name.ToLower() == "th")
                    {
                        // The grid supplies this cell's column position for the current row. It is
                        // stored in HTMLColIndex before ApplyCellAttributes, which also receives
                        // rowIndex and the tables.
                        int columnIndex = tables.GetGridValue(rowIndex);
                        WelriTec.TableCell cell = row.AddCell(false);
                        cell.HTMLColIndex = columnIndex;
                        IsUnderlineText = false;
                        // Pointing bodyRegions at cell.Items makes everything ProcessChildNodes
                        // imports land in this cell. Clearing currentParagraph stops a paragraph
                        // from earlier content being reused inside it.
                        bodyRegions = cell.Items;
                        cell.CellFormat.IsAutoResized = true;
                        currentParagraph = null;
                        this.PushStyle();
                        // For cells named ut.bn(289), centering and bold are set before
                        // ApplyCellAttributes runs, so the cell's own attributes can override
                        // them.
                        bool isHeaderCell = cellNode.Name.ToLower() == ut.bn(289);
                        if (isHeaderCell)
                        {
                            this.GetOrCreateCurrentElement().SetAlignment(WelriTec.Documents.HorizontalAlignment.Center);
                            this.GetOrCreateCurrentElement().SetIsBold(true);
                        }
                        this.ApplyCellAttributes(cellNode, cell, rowIndex, tables, borders);
                        SavedElements.Push(currentContext);
                        currentContext = GetOrCreateCurrentElement().Clone();
                        // The true pushed onto ParagraphStates exists only while this cell's
                        // children are processed. It is popped right after.
                        ParagraphStates.Push(true);
                        this.ProcessChildNodes(cellNode.ChildNodes);
                        ParagraphStates.Pop();
                        if (SavedElements.Count > 0)
                            currentContext = SavedElements.Pop();
                        // Only direct children are scanned. Each matching child records the
                        // current left margin in ColumnWidths and queues this cell's ColumnSpan,
                        // so the two collections grow together.
                        for (int i = 0; i < cellNode.ChildNodes.Count; i++)
                        {
                            if (cellNode.ChildNodes.Item(i).Name == WelriTec.Collections.ColumnCollection.b("", 5))
                            {
                                tables.ColumnWidths.Add(CurrentMarginLeft);
                                tables.EnqueueRow(cell.ColumnSpan);
                            }
                        }
                        // Undoes the PushStyle made for this cell; the row-level PushStyle is
                        // undone after the loop.
                        this.PopStyle(true);
                    }
                    else if (cellNode.Name.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5)
                            && cellNode.ParentNode.Name.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5))
                    {
                        // A row with no cell gets an empty one first, so the content handled here
                        // follows at least one cell.
                        System.Xml.XmlNode previous = this.FindPreviousMatchingSibling(cellNode);
                        System.Xml.XmlNode next = this.FindNextMatchingSibling(cellNode);
                        if (row.Cells.Count == 0)
                            row.AddCell(false);

                        if (previous != null || next != null)
                        {
                            // wrapper is a shallow clone, the element without its children. Its
                            // content becomes the row's inner XML, with two substrings removed,
                            // starting where this node's cleaned XML first appears. If that text
                            // is not found, IndexOf returns -1 and Substring throws
                            // ArgumentOutOfRangeException.
                            System.Xml.XmlNode wrapper = cellNode.CloneNode(false);
                            string parentXml = node.InnerXml
                                    .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty)
                                    .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty);
                            string nodeXml = cellNode.OuterXml
                                    .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty)
                                    .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty);
                            int position = parentXml.IndexOf(nodeXml);
                            wrapper.InnerXml = parentXml.Substring(position);

                            // The builder rebuilds wrapper's children. Matching elements are
                            // copied unchanged, and elements with neither of the two checked names
                            // are dropped. For the rest, a fixed string goes before a child whose
                            // preceding match is not of those names, and after one whose following
                            // match is absent or not of those names. Each run of such siblings is
                            // therefore bracketed once.
                            System.Text.StringBuilder builder = new System.Text.StringBuilder();
                            foreach (System.Xml.XmlNode child in wrapper.ChildNodes)
                            {
                                if (child.NodeType == System.Xml.XmlNodeType.Whitespace)
                                    continue;
                                if (child.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5))
                                {
                                    builder.Append(child.OuterXml);
                                    continue;
                                }
                                if (child.LocalName.ToLower() != WelriTec.Collections.ColumnCollection.b("", 5)
                                        && child.LocalName.ToLower() != WelriTec.Collections.ColumnCollection.b("", 5))
                                    continue;

                                System.Xml.XmlNode before = this.FindPreviousMatchingSibling(child);
                                System.Xml.XmlNode after = this.FindNextMatchingSibling(child);
                                if (before.LocalName.ToLower() != WelriTec.Collections.ColumnCollection.b("", 5)
                                        && before.LocalName.ToLower() != WelriTec.Collections.ColumnCollection.b("", 5))
                                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 5));
                                builder.Append(child.OuterXml);
                                if (after == null)
                                {
                                    if (child.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5)
                                            || child.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5))
                                        builder.Append(WelriTec.Collections.ColumnCollection.b("", 5));
                                }
                                else if (after.LocalName.ToLower() != WelriTec.Collections.ColumnCollection.b("", 5)
                                        && after.LocalName.ToLower() != WelriTec.Collections.ColumnCollection.b("", 5))
                                {
                                    builder.Append(WelriTec.Collections.ColumnCollection.b("", 5));
                                }
                            }
                            // Assigning InnerXml reparses the text, so the bracketed result must
                            // be well-formed or an XmlException is thrown.
                            wrapper.InnerXml = builder.ToString();

                            // Each rebuilt child becomes its own row. The span map gets its next
                            // entry, AddRow clones formatting, and rowIndex advances. The row's
                            // attributes are applied with borders saved, and ImportRow fills it
                            // before borders are restored.
                            foreach (System.Xml.XmlNode rowNode in wrapper.ChildNodes)
                            {
                                tables.SpanMap = TextState.Spans.Pop();
                                tables.SpanMap.Add(tables.SpanMap.Count, tables.ColumnWidths);
                                TextState.Spans.Push(tables.SpanMap);
                                WelriTec.TableRow newRow = currentTable.AddRow(true, false);
                                rowIndex = rowIndex + 1;
                                savedBorders.Push(borders.Clone());
                                this.ApplyRowAttributes(rowNode, newRow, borders);
                                tables.Reset();
                                this.ImportRow(rowNode, newRow, rowIndex, tables, borders);
                                borders = savedBorders.Pop();
                            }
                        }
                        else
                        {
                            // With no matching siblings, this node alone is imported as one new
                            // row, using the same steps as the loop above.
                            tables.SpanMap = TextState.Spans.Pop();
                            tables.SpanMap.Add(tables.SpanMap.Count, tables.ColumnWidths);
                            TextState.Spans.Push(tables.SpanMap);
                            WelriTec.TableRow newRow = currentTable.AddRow(true, false);
                            rowIndex = rowIndex + 1;
                            savedBorders.Push(borders.Clone());
                            this.ApplyRowAttributes(cellNode, newRow, borders);
                            tables.Reset();
                            this.ImportRow(cellNode, newRow, rowIndex, tables, borders);
                            borders = savedBorders.Pop();
                        }
                        // The break ends this row's cell loop. Children after this node are not
                        // read here and are handled only through the rebuilt wrapper.
                        break;
                    }
                    else if (cellNode.Name.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5)
                            && cellNode.ParentNode.Name.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5))
                    {
                        System.Xml.XmlNode previous = this.FindPreviousMatchingSibling(cellNode);
                        System.Xml.XmlNode next = this.FindNextMatchingSibling(cellNode);
                        // For an isolated node, the current contents of bodyRegions are moved
                        // aside and the collection is emptied. ImportElement then writes into it,
                        // the result is cloned into a new cell, and the saved items are put back.
                        // The bodyRegions object stays the same and only its contents are swapped.
                        if (previous == null && next == null)
                        {
                            WelriTec.Collections.BodyRegionCollection regions =
                                    new WelriTec.Collections.BodyRegionCollection(bodyRegions.Document);
                            bodyRegions.CopyItemsTo(regions);
                            bodyRegions.Clear();
                            WelriTec.TableCell extraCell = row.AddCell(false);
                            this.ImportElement(cellNode);
                            bodyRegions.CloneToImpl(extraCell.Items);
                            bodyRegions.Clear();
                            regions.CopyItemsTo(bodyRegions);
                        }
                        else if (previous != null
                                && (previous.LocalName.ToLower() != WelriTec.Collections.ColumnCollection.b("", 5)
                                    || this.FindPreviousSiblingElement(cellNode) != null
                                    || next == null))
                        {
                            this.ImportElement(cellNode);
                        }
                        else
                        {
                            // Reaching this point means next is not null. Either previous is null,
                            // and the first test ruled out both being null, or previous exists and
                            // the middle test failed, which required next to be non-null. Here the
                            // node's cleaned XML is copied into a later sibling, and cellNode
                            // itself stays in the tree.
                            string nodeXml = cellNode.OuterXml
                                    .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty)
                                    .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty);
                            if (next.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5)
                                    || next.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5))
                            {
                                string nextXml = next.InnerXml
                                        .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty)
                                        .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty);
                                // The node's XML is inserted directly after previous's cleaned XML
                                // inside next's inner text. For example, if previousXml has length
                                // 5 and starts at 10, insertion is at 15. Without previous, it is
                                // inserted at the start.
                                if (previous != null)
                                {
                                    string previousXml = previous.OuterXml
                                            .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty)
                                            .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty);
                                    int position = nextXml.IndexOf(previousXml, 0);
                                    // Rewriting next.InnerXml changes only next's children, not
                                    // the sibling list the cell loop iterates. When the loop
                                    // reaches next, it sees the inserted content.
                                    next.InnerXml = nextXml.Insert(position + previousXml.Length, nodeXml);
                                }
                                else
                                {
                                    next.InnerXml = nextXml.Insert(0, nodeXml);
                                }
                            }
                            else if (next.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5))
                            {
                                // Starting after next, the walk stops at the first sibling with
                                // one of the two checked names, or at the end. If found, that
                                // sibling receives the insertion under the same rules as above.
                                System.Xml.XmlNode sibling = next.NextSibling;
                                while (sibling != null
                                        && sibling.LocalName.ToLower() != WelriTec.Collections.ColumnCollection.b("", 5)
                                        && sibling.LocalName.ToLower() != WelriTec.Collections.ColumnCollection.b("", 5))
                                {
                                    sibling = sibling.NextSibling;
                                }
                                if (sibling != null
                                        && (sibling.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5)
                                            || sibling.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5)))
                                {
                                    if (previous != null)
                                    {
                                        string previousXml = previous.OuterXml
                                                .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty)
                                                .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty);
                                        string siblingXml = sibling.InnerXml
                                                .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty)
                                                .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty);
                                        int position = siblingXml.IndexOf(previousXml, 0);
                                        sibling.InnerXml = siblingXml.Insert(position + previousXml.Length, nodeXml);
                                    }
                                    else
                                    {
                                        string siblingXml = sibling.InnerXml
                                                .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty)
                                                .Replace(WelriTec.Collections.ColumnCollection.b("", 5), string.Empty);
                                        sibling.InnerXml = siblingXml.Insert(0, nodeXml);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Row children not handled by the branches above stop the conversion with
                        // the same exception as unknown elements.
                        throw new System.NotSupportedException(ut.bn(715));
                    }
                }

                // An empty row gets a borderless filler cell spanning as many cells as the
                // previous row, Rows.Count - 2, so a row before this one must exist. If the
                // previous row has 3 cells, the filler is marked Start with ColumnSpan 3. Two
                // Continue cells are added at HTMLColIndex filler+1 and filler+2, each copying the
                // filler's format.
                if (row.Cells.Count == 0)
                {
                    WelriTec.TableCell filler = row.AddCell(true);
                    filler.CellFormat.Borders.BorderType = WelriTec.Documents.BorderStyle.None;
                    int span = currentTable.Rows[currentTable.Rows.Count - 2].Cells.Count;
                    if (span > 1)
                    {
                        filler.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Start;
                        filler.ColumnSpan = span;
                        int columnIndex = filler.HTMLColIndex;
                        while (span > 1)
                        {
                            WelriTec.TableCell mergedCell = filler.OwnerRow.AddCell(false);
                            mergedCell.HTMLColIndex = columnIndex = columnIndex + 1;
                            mergedCell.CellFormat.ImportContainer(filler.CellFormat);
                            mergedCell.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Continue;
                            // The grid is widened to the row's cell count as each merged cell is
                            // added.
                            tables.EnsureColumnCount(filler.OwnerRow.Cells.Count);
                            span--;
                        }
                    }
                    filler.CellFormat.IsAutoResized = true;
                    filler.CellFormat.SamePaddingsAsTable = true;
                    // The filler's position and span are written into the grid for this row, and
                    // its width is recorded.
                    tables.SetGridValue(rowIndex, filler.HTMLColIndex, 1, filler.ColumnSpan);
                    tables.RecordCellWidth(filler);
                }

                // Restores, in reverse, the borders, context and style saved at the start of this
                // row.
                borders = savedBorders.Pop();
                if (SavedElements.Count > 0)
                    currentContext = SavedElements.Pop();
                this.PopStyle(true);
                tables.SpanMap = TextState.Spans.Pop();
                // Unlike the nested-table case, a clone of ColumnWidths is stored before the list
                // is cleared. The map keeps this row's widths while the next row starts with an
                // empty list.
                tables.SpanMap.Add(tables.SpanMap.Count, tables.ColumnWidths.Clone() as System.Collections.ArrayList);
                tables.ColumnWidths.Clear();
                TextState.Spans.Push(tables.SpanMap);
                // Vertical alignment goes back to Middle after every row, so a row's setting does
                // not carry into the next.
                cellVerticalAlignment = WelriTec.Documents.VerticalAlignment.Middle;
            }
        }
    }
}
