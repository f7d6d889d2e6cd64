/*
 * Walks the child nodes of a table-like XML element and turns them into rows and cells on the
 * converter's current table, recursing into grouping elements. Column-definition elements add one
 * attribute dictionary per spanned column to attributeList. Row elements create TableRow objects,
 * push border, style and nesting state, convert each cell's children through ProcessNodes, and
 * restore that state afterwards. Nested elements found inside a row are either split into extra
 * rows through ImportRowCells or moved by rewriting a sibling's InnerXml. After each row, the
 * column widths are recorded in the row-width map kept on importState's stack, so that stack must
 * hold a map whenever a row is converted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class HtmlTableConverter : ConverterBase, System.IDisposable
{
    /// <summary>
    /// rowIndex is passed by reference, so it counts every row added at any recursion depth.
    /// borderFormat is changed by the attribute methods and restored from copies pushed before each
    /// change, so a child's attributes never leak to its later siblings.
    /// </summary>
    private void ConvertTableNode(XmlNode tableNode, ref int rowIndex, HtmlTableConverter.CellStyleContext styleContext, HtmlTableConverter.BorderFormat borderFormat, bool inheritTableFormat)
    {
        // Whitespace nodes are skipped here and in every inner loop, so indentation in the source
        // markup has no effect.
        foreach (XmlNode child in tableNode.ChildNodes)
        {
            if (child.NodeType == System.Xml.XmlNodeType.Whitespace)
            {
                continue;
            }

            // A new stack is created for each child, and every push made in a branch is popped in
            // that same branch, so the stack is empty again before the next child.
            System.Collections.Generic.Stack<HtmlTableConverter.BorderFormat> formatStack = new System.Collections.Generic.Stack<HtmlTableConverter.BorderFormat>();

            // For grouping elements, both the table format and the border format are saved, the
            // element's attributes are applied, and its children are converted recursively. Both
            // formats are then restored, so the group's attributes reach only its own rows.
            if (child.Name == WelriTec.BookmarkStart.b("", 14)
                || child.Name == WelriTec.BookmarkStart.b("", 14)
                || child.Name == WelriTec.BookmarkStart.b("", 14))
            {
                rowFormatStack.Push(currentTable.TableFormat.CloneFormat());
                formatStack.Push(borderFormat.Copy());
                ApplyCellAttributes(child, styleContext, borderFormat);
                ConvertTableNode(child, ref rowIndex, styleContext, borderFormat, inheritTableFormat);
                borderFormat = formatStack.Pop();
                currentTable.TableFormat.ApplyFormat(rowFormatStack.Pop());
            }
            else if (child.Name.ToLower() == WelriTec.BookmarkStart.b("", 14))
            {
                // Keys ignore case, so attribute lookups match whatever letter case the markup
                // uses.
                System.Collections.Generic.Dictionary<string, string> attributes = new System.Collections.Generic.Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                // ReadAttributes fills the dictionary and returns a span count. The loop then adds
                // that same dictionary instance once per spanned column: a span of 3 gives three
                // entries that refer to one dictionary, and a count of zero or less adds nothing.
                int spanCount = ReadAttributes(child, attributes);
                // Without children, the element itself describes its columns. With children, only
                // the matching child elements are read, and the element's own attributes are never
                // added to attributeList.
                if (child.ChildNodes.Count <= 0)
                {
                    // attributeList is created on first use, so it stays null until some column
                    // definition is met.
                    if (attributeList == null)
                    {
                        attributeList = new List<Dictionary<string, string>>();
                    }
                    for (int i = 0; i < spanCount; i++)
                    {
                        attributeList.Add(attributes);
                    }
                }
                else
                {
                    foreach (XmlNode column in child.ChildNodes)
                    {
                        if (column.NodeType == System.Xml.XmlNodeType.Whitespace)
                        {
                            continue;
                        }
                        // Children with any other name are ignored and add no columns.
                        if (column.Name.ToLower() != WelriTec.BookmarkStart.b("", 14))
                        {
                            continue;
                        }
                        attributes = new System.Collections.Generic.Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                        spanCount = ReadAttributes(column, attributes);
                        if (attributeList == null)
                        {
                            attributeList = new List<Dictionary<string, string>>();
                        }
                        for (int i = 0; i < spanCount; i++)
                        {
                            attributeList.Add(attributes);
                        }
                    }
                }
            }
            else if (child.Name.ToLower() == WelriTec.BookmarkStart.b("", 14))
            {
                // A single column element is handled like a childless group: its attributes are
                // repeated once per spanned column.
                System.Collections.Generic.Dictionary<string, string> attributes = new System.Collections.Generic.Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                int spanCount = ReadAttributes(child, attributes);
                if (attributeList == null)
                {
                    attributeList = new List<Dictionary<string, string>>();
                }
                for (int i = 0; i < spanCount; i++)
                {
                    attributeList.Add(attributes);
                }
            }
            else if (child.Name.ToLower() == WelriTec.BookmarkStart.b("", 14))
            {
                // ImportHeaderRow converts the header row. Then the width map is taken off
                // importState's stack, the current ColumnWidths is added under a key equal to the
                // map's count, and the map is pushed back. Keys therefore run 0, 1, 2 in the order
                // the rows were recorded.
                ImportHeaderRow(child, borderFormat);
                styleContext.SetRowWidthMap(importState.GetRowWidthMapStack().Pop());
                styleContext.GetRowWidthMap().Add(styleContext.GetRowWidthMap().Count, styleContext.ColumnWidths);
                importState.GetRowWidthMapStack().Push(styleContext.GetRowWidthMap());
                // The header row counts as a row, so later cells look up span data with the next
                // index.
                rowIndex = rowIndex + 1;
            }
            else if (child.Name.ToLower() == WelriTec.BookmarkStart.b("", 14))
            {
                // This element kind is skipped together with all of its content.
                continue;
            }
            else if (child.Name.ToLower() != WelriTec.BookmarkStart.b("", 14))
            {
                throw new NotSupportedException(WelriTec.BookmarkStart.b("", 14));
            }
            else
            {
                TableRow row;
                // The first AddRow argument is true only when the table format is to be inherited;
                // the second argument is false in every call here.
                if (!inheritTableFormat)
                {
                    row = currentTable.AddRow(false, false);
                }
                else
                {
                    row = currentTable.AddRow(true, false);
                }
                rowIndex = rowIndex + 1;

                // When inheriting, the table's format is also applied to the first row's own
                // format.
                if (row == currentTable.FirstRow && inheritTableFormat)
                {
                    row.RowFormat.ApplyFormat(currentTable.TableFormat);
                }

                // The parent's name decides the row's role. Under one kind of parent the row is
                // flagged as a header; under another, pendingRowIndex records the row just added,
                // which is the last index, Count - 1.
                if (child.ParentNode.Name == WelriTec.BookmarkStart.b("", 14))
                {
                    row.IsHeader = true;
                }
                else if (child.ParentNode.Name == WelriTec.BookmarkStart.b("", 14))
                {
                    pendingRowIndex = currentTable.Rows.Count - 1;
                }

                // Four pushes are paired with the restores after the cell loop: PushLevel with
                // PopLevels, formatStack with the border restore, and contextStack with the style
                // pop. The style copy lets row attributes change currentStyle without touching the
                // saved one.
                PushLevel();
                formatStack.Push(borderFormat.Copy());
                ApplyRowAttributes(child, row, borderFormat);
                contextStack.Push(currentStyle);
                currentStyle = GetCurrentStyle().Copy();
                // Column tracking restarts for each row, so a cell's column index depends only on
                // its place in this row and on the span data for rowIndex.
                styleContext.ResetColumnIndex();

                foreach (XmlNode cellNode in child.ChildNodes)
                {
                    if (cellNode.NodeType == System.Xml.XmlNodeType.Whitespace)
                    {
                        continue;
                    }

                    string cellName = cellNode.Name.ToLower();
                    if (cellName == WelriTec.BookmarkStart.b("", 14) || cellName == WelriTec.BookmarkStart.b("", 14))
                    {
                        // The column index comes from styleContext for the current rowIndex and is
                        // stored on the cell as HTMLColIndex.
                        int columnIndex = styleContext.GetSpanValue(rowIndex);
                        TableCell cell = row.AddCell(false);
                        cell.HTMLColIndex = columnIndex;
                        // Converted content is redirected into the new cell: bodyRegions now
                        // points at the cell's items, and currentParagraph is cleared so no
                        // paragraph from before the cell is reused.
                        hasOuterBodyRegion = false;
                        bodyRegions = cell.Items;
                        cell.CellFormat.IsAutoResized = true;
                        currentParagraph = null;
                        PushLevel();
                        // For one of the two cell names, centred alignment and bold are set on the
                        // current style before ApplyCellAttributes reads the cell's own
                        // attributes.
                        bool isHeaderCell = cellNode.Name.ToLower() == WelriTec.BookmarkStart.b("", 14);
                        if (isHeaderCell)
                        {
                            GetCurrentStyle().SetAlignment(HorizontalAlignment.Center);
                            GetCurrentStyle().SetBold(true);
                        }
                        ApplyCellAttributes(cellNode, cell, rowIndex, styleContext, borderFormat);
                        contextStack.Push(currentStyle);
                        currentStyle = GetCurrentStyle().Copy();
                        // Auto-fit is marked as true only while the cell's content is converted,
                        // then popped.
                        autoFitStack.Push(true);
                        ProcessNodes(cellNode.ChildNodes);
                        autoFitStack.Pop();
                        if (contextStack.Count > 0)
                        {
                            currentStyle = contextStack.Pop();
                        }
                        // Each direct child with one particular name appends tableWidth to
                        // ColumnWidths and records the cell's span, so two such children add two
                        // entries.
                        for (int i = 0; i < cellNode.ChildNodes.Count; i++)
                        {
                            if (cellNode.ChildNodes.Item(i).Name == WelriTec.BookmarkStart.b("", 14))
                            {
                                styleContext.ColumnWidths.Add((object)tableWidth);
                                styleContext.AddColumnSpan(cell.ColumnSpan);
                            }
                        }
                        // This PopLevels call balances the PushLevel made for the cell.
                        PopLevels(true);
                    }
                    else if (cellName == WelriTec.BookmarkStart.b("", 14)
                        && cellNode.ParentNode.Name.ToLower() == WelriTec.BookmarkStart.b("", 14))
                    {
                        // A nested element directly inside the row is turned into extra rows.
                        // Neighbours are found with the pattern-based sibling searches.
                        XmlNode previousSibling = FindPreviousSiblingByPattern(cellNode);
                        XmlNode nextSibling = FindNextSiblingByPattern(cellNode);
                        // The row is given at least one cell first, so it is never left empty once
                        // the extra rows follow.
                        if (row.Cells.Count == 0)
                        {
                            row.AddCell(false);
                        }

                        // With neighbours present, a shallow clone serves as a holder for the
                        // row's markup from this element onward. For example, if rowXml is
                        // "<a/><b/><c/>" and cellXml is "<b/>", start is 4 and the holder receives
                        // "<b/><c/>". If cellXml is not found, start is -1 and Substring throws
                        // ArgumentOutOfRangeException.
                        if (previousSibling != null || nextSibling != null)
                        {
                            XmlNode rowsHolder = cellNode.CloneNode(false);
                            string rowXml = child.InnerXml.Replace(WelriTec.BookmarkStart.b("", 14), string.Empty).Replace(WelriTec.BookmarkStart.b("", 14), string.Empty);
                            string cellXml = cellNode.OuterXml.Replace(WelriTec.BookmarkStart.b("", 14), string.Empty).Replace(WelriTec.BookmarkStart.b("", 14), string.Empty);
                            int start = rowXml.IndexOf(cellXml);
                            rowsHolder.InnerXml = rowXml.Substring(start);

                            // The holder's children are rebuilt as markup text. Parts of the first
                            // kind are copied unchanged; parts of the other two kinds get extra
                            // text added before or after them, depending on the kinds of their
                            // neighbours.
                            StringBuilder builder = new StringBuilder();
                            foreach (XmlNode part in rowsHolder.ChildNodes)
                            {
                                if (part.NodeType == System.Xml.XmlNodeType.Whitespace)
                                {
                                    continue;
                                }

                                string partName = part.LocalName.ToLower();
                                if (partName == WelriTec.BookmarkStart.b("", 14))
                                {
                                    builder.Append(part.OuterXml);
                                }
                                else if (partName == WelriTec.BookmarkStart.b("", 14) || partName == WelriTec.BookmarkStart.b("", 14))
                                {
                                    XmlNode before = FindPreviousSiblingByPattern(part);
                                    XmlNode after = FindNextSiblingByPattern(part);
                                    if (before.LocalName.ToLower() != WelriTec.BookmarkStart.b("", 14)
                                        && before.LocalName.ToLower() != WelriTec.BookmarkStart.b("", 14))
                                    {
                                        builder.Append(WelriTec.BookmarkStart.b("", 14));
                                    }
                                    builder.Append(part.OuterXml);
                                    if (after != null)
                                    {
                                        if (after.LocalName.ToLower() != WelriTec.BookmarkStart.b("", 14)
                                            && after.LocalName.ToLower() != WelriTec.BookmarkStart.b("", 14))
                                        {
                                            builder.Append(WelriTec.BookmarkStart.b("", 14));
                                        }
                                    }
                                    else if (part.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 14)
                                        || part.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 14))
                                    {
                                        builder.Append(WelriTec.BookmarkStart.b("", 14));
                                    }
                                }
                            }

                            // Each top-level child of the rebuilt holder becomes one new row.
                            // Before each row is added, the current widths are recorded in the
                            // width map, the same way as for header rows.
                            rowsHolder.InnerXml = builder.ToString();
                            foreach (XmlNode nestedRow in rowsHolder.ChildNodes)
                            {
                                styleContext.SetRowWidthMap(importState.GetRowWidthMapStack().Pop());
                                styleContext.GetRowWidthMap().Add(styleContext.GetRowWidthMap().Count, styleContext.ColumnWidths);
                                importState.GetRowWidthMapStack().Push(styleContext.GetRowWidthMap());
                                TableRow addedRow = currentTable.AddRow(true, false);
                                rowIndex = rowIndex + 1;
                                // The border copy is restored after ImportRowCells, so one split
                                // row's attributes do not carry into the next.
                                formatStack.Push(borderFormat.Copy());
                                ApplyRowAttributes(nestedRow, addedRow, borderFormat);
                                styleContext.ResetColumnIndex();
                                ImportRowCells(nestedRow, addedRow, rowIndex, styleContext, borderFormat);
                                borderFormat = formatStack.Pop();
                            }
                        }
                        else
                        {
                            // Without neighbours, the nested element itself is imported as one
                            // extra row.
                            styleContext.SetRowWidthMap(importState.GetRowWidthMapStack().Pop());
                            styleContext.GetRowWidthMap().Add(styleContext.GetRowWidthMap().Count, styleContext.ColumnWidths);
                            importState.GetRowWidthMapStack().Push(styleContext.GetRowWidthMap());
                            TableRow addedRow = currentTable.AddRow(true, false);
                            rowIndex = rowIndex + 1;
                            formatStack.Push(borderFormat.Copy());
                            ApplyRowAttributes(cellNode, addedRow, borderFormat);
                            styleContext.ResetColumnIndex();
                            ImportRowCells(cellNode, addedRow, rowIndex, styleContext, borderFormat);
                            borderFormat = formatStack.Pop();
                        }
                        // The rest of the original row's children are not visited. In the split
                        // case they were already included in the holder's markup.
                        break;
                    }
                    else if (cellName == WelriTec.BookmarkStart.b("", 14)
                        && cellNode.ParentNode.Name.ToLower() == WelriTec.BookmarkStart.b("", 14))
                    {
                        // A second nested kind is either written into its own cell, written in
                        // place, or moved into a later sibling's markup.
                        XmlNode previousSibling = FindPreviousSiblingByPattern(cellNode);
                        XmlNode nextSibling = FindNextSiblingByPattern(cellNode);

                        // With no neighbours, the current body items are saved and cleared,
                        // WriteNode output is collected, copied into a new cell, and the saved
                        // items are put back. Only the new cell receives this element's content.
                        if (previousSibling == null && nextSibling == null)
                        {
                            BodyRegionCollection savedRegions = new BodyRegionCollection(bodyRegions.Document);
                            bodyRegions.CopyItemsTo((DocumentObjectCollection)savedRegions);
                            bodyRegions.Clear();
                            TableCell cell = row.AddCell(false);
                            WriteNode(cellNode);
                            bodyRegions.CloneToImpl(cell.Items);
                            bodyRegions.Clear();
                            savedRegions.CopyItemsTo((DocumentObjectCollection)bodyRegions);
                            continue;
                        }

                        // A previous neighbour means the element is written in place, unless that
                        // neighbour is of one kind, no earlier matching sibling exists and a next
                        // neighbour exists. That case falls through to the move below.
                        if (previousSibling != null
                            && !(previousSibling.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 14)
                                && FindPreviousMatchingSibling(cellNode) == null
                                && nextSibling != null))
                        {
                            WriteNode(cellNode);
                            continue;
                        }

                        // nextSibling is never null here: both null returned earlier, and a null
                        // previousSibling means nextSibling was found. The element's markup is
                        // then inserted into a later sibling's content, with two substrings
                        // removed.
                        string nextXml = nextSibling.InnerXml.Replace(WelriTec.BookmarkStart.b("", 14), string.Empty).Replace(WelriTec.BookmarkStart.b("", 14), string.Empty);
                        string movedXml = cellNode.OuterXml.Replace(WelriTec.BookmarkStart.b("", 14), string.Empty).Replace(WelriTec.BookmarkStart.b("", 14), string.Empty);

                        if (nextSibling.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 14)
                            || nextSibling.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 14))
                        {
                            if (previousSibling != null)
                            {
                                string previousXml = previousSibling.OuterXml.Replace(WelriTec.BookmarkStart.b("", 14), string.Empty).Replace(WelriTec.BookmarkStart.b("", 14), string.Empty);
                                // The insertion point is just after the previous neighbour's
                                // markup inside the next sibling. For example, with nextXml
                                // "<p/><q/>" and previousXml "<p/>", position is 0 and the element
                                // goes in at index 4.
                                int position = nextXml.IndexOf(previousXml, 0);
                                nextSibling.InnerXml = nextXml.Insert(position + previousXml.Length, movedXml);
                            }
                            else
                            {
                                nextSibling.InnerXml = nextXml.Insert(0, movedXml);
                            }
                        }
                        else if (nextSibling.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 14))
                        {
                            // Starting after nextSibling, the siblings are scanned for the first
                            // one with either of two names. If none is found, nothing is moved.
                            XmlNode target = nextSibling.NextSibling;
                            while (target != null
                                && target.LocalName.ToLower() != WelriTec.BookmarkStart.b("", 14)
                                && target.LocalName.ToLower() != WelriTec.BookmarkStart.b("", 14))
                            {
                                target = target.NextSibling;
                            }

                            if (target != null
                                && (target.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 14)
                                    || target.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 14)))
                            {
                                if (previousSibling != null)
                                {
                                    string previousXml = previousSibling.OuterXml.Replace(WelriTec.BookmarkStart.b("", 14), string.Empty).Replace(WelriTec.BookmarkStart.b("", 14), string.Empty);
                                    string targetXml = target.InnerXml.Replace(WelriTec.BookmarkStart.b("", 14), string.Empty).Replace(WelriTec.BookmarkStart.b("", 14), string.Empty);
                                    int position = targetXml.IndexOf(previousXml, 0);
                                    target.InnerXml = targetXml.Insert(position + previousXml.Length, movedXml);
                                }
                                else
                                {
                                    string targetXml = target.InnerXml.Replace(WelriTec.BookmarkStart.b("", 14), string.Empty).Replace(WelriTec.BookmarkStart.b("", 14), string.Empty);
                                    target.InnerXml = targetXml.Insert(0, movedXml);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other element inside a row throws NotSupportedException.
                        throw new NotSupportedException(WelriTec.BookmarkStart.b("", 14));
                    }
                }

                // A row with no cells gets a borderless filler cell that spans the previous row's
                // cell count, read from Rows[Count - 2]. If the previous row had 3 cells, the
                // filler gets ColumnSpan 3 and merge Start, and the loop adds two Continue cells
                // whose HTMLColIndex values are one and two above the filler's. This requires an
                // earlier row in the table.
                if (row.Cells.Count == 0)
                {
                    TableCell fillerCell = row.AddCell(true);
                    fillerCell.CellFormat.Borders.BorderType = BorderStyle.None;
                    int columnCount = currentTable.Rows[currentTable.Rows.Count - 2].Cells.Count;
                    if (columnCount > 1)
                    {
                        fillerCell.CellFormat.HorizontalMerge = CellMerge.Start;
                        fillerCell.ColumnSpan = columnCount;
                        int colIndex = fillerCell.HTMLColIndex;
                        while (columnCount > 1)
                        {
                            TableCell mergedCell = fillerCell.OwnerRow.AddCell(false);
                            mergedCell.HTMLColIndex = colIndex = colIndex + 1;
                            mergedCell.CellFormat.ImportContainer(fillerCell.CellFormat);
                            mergedCell.CellFormat.HorizontalMerge = CellMerge.Continue;
                            styleContext.EnsureColumnCount(fillerCell.OwnerRow.Cells.Count);
                            columnCount--;
                        }
                    }
                    fillerCell.CellFormat.IsAutoResized = true;
                    fillerCell.CellFormat.SamePaddingsAsTable = true;
                    // The filler covers one row and ColumnSpan columns starting at its column
                    // index.
                    styleContext.SetSpanRange(rowIndex, fillerCell.HTMLColIndex, 1, fillerCell.ColumnSpan);
                    styleContext.RegisterCell(fillerCell);
                }

                // The border, style and nesting state pushed for this row is restored here.
                borderFormat = formatStack.Pop();
                if (contextStack.Count > 0)
                {
                    currentStyle = contextStack.Pop();
                }
                PopLevels(true);
                // A clone of the row's widths is stored in the map, and ColumnWidths is then
                // cleared, so the next row starts with an empty width list while the map keeps
                // this row's widths.
                styleContext.SetRowWidthMap(importState.GetRowWidthMapStack().Pop());
                styleContext.GetRowWidthMap().Add(styleContext.GetRowWidthMap().Count, styleContext.ColumnWidths.Clone() as System.Collections.ArrayList);
                styleContext.ColumnWidths.Clear();
                importState.GetRowWidthMapStack().Push(styleContext.GetRowWidthMap());
                // Vertical alignment goes back to Middle after every row, so one row's setting
                // never carries into the next.
                cellVerticalAlignment = VerticalAlignment.Middle;
            }
        }
    }
}
