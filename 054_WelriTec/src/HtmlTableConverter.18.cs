/*
 * Builds document table rows and cells from the child nodes of HTML table elements. The caption
 * and header-row paths insert a single-cell row after any leading caption rows, and the row path
 * walks cell elements and nested row groups. Each path points the shared bodyRegions and
 * currentParagraph fields at the new cell so that ProcessNodes or WriteNode fill it, inside a
 * PushLevel/PopLevels bracket. Nested row groups and captions pop the top width map from
 * importState, set it on the CellStyleContext, add the current ColumnWidths under the next integer
 * key and push it back. ReadAttributes and HasBlockChild are small attribute and child-node
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    #region 解析一级表头

    /// <summary>
    /// 解析table一级表头
    /// </summary>
    /// <param name="node"></param>
    private void ImportCaption(XmlNode node)
    {
        // With no open table the caption is dropped. The table to fill is the one on top of
        // tableStack.
        if (tableStack.Count == 0) return;
        Table table = tableStack.Peek();

        TableRow row = new TableRow(table.Document);
        int index = 0;
        // Counts the leading rows already marked as captions, so the new row is inserted after
        // them. For rows [caption, caption, body], index becomes 2 and the new caption lands
        // before the body row.
        int iRow = table.Rows.Count;
        for (int i = 0; i < iRow; i++)
        {
            if (table.Rows[i].IsHtmlCaption)
            {
                index++;
                continue;
            }
            break;
        }
        table.Rows.Insert(index, row);
        // The row copies the table's format first, so the cell attributes applied below can
        // override it.
        row.RowFormat.CopyFrom(table.TableFormat);
        row.IsHeader = true;
        row.IsHtmlCaption = true;
        TableCell cell = row.AddCell();

        PushLevel();

        // Caption cells start with their borders cleared, and the node's own attributes can then
        // set borders again.
        cell.CellFormat.Borders.BorderType = BorderStyle.Cleared;

        ApplyRowCellAttributes(node, cell, null);

        // Saves the current target collection so that the caption's content goes into the cell and
        // the outer target is restored afterwards.
        bodyRegionStack.Push(bodyRegions);
        bodyRegions = cell.Items;
        currentParagraph = null;

        ProcessNodes(node.ChildNodes);

        PopLevels(true);

        bodyRegions = bodyRegionStack.Pop();
        CellStyleContext styleContext = gridStack.Peek();
        // Pops the top width map, adds the current column widths under the next key and pushes it
        // back. A map holding keys 0 and 1 gains key 2.
        styleContext.SetWidthMap(importState.GetWidthMapStack().Pop());
        styleContext.GetWidthMap().Add(styleContext.GetWidthMap().Count, styleContext.ColumnWidths);
        importState.GetWidthMapStack().Push(styleContext.GetWidthMap());
    }

    private void ImportHeaderRow(XmlNode node, BorderFormat borders)
    {
        // Uses the same insertion rule as ImportCaption: after the leading caption rows. This row
        // is also flagged as a caption.
        TableRow row = new TableRow(currentTable.Document);
        int index = 0;
        int iRow = currentTable.Rows.Count;
        for (int i = 0; i < iRow; i++)
        {
            if (currentTable.Rows[i].IsHtmlCaption)
            {
                index++;
                continue;
            }
            break;
        }
        currentTable.Rows.Insert(index, row);
        row.RowFormat.CopyFrom(currentTable.TableFormat);
        row.IsHeader = true;
        row.IsHtmlCaption = true;
        TableCell cell = row.AddCell();

        PushLevel();

        ApplyRowCellAttributes(node, cell, borders);

        // Unlike ImportCaption, this does not save the previous target, so bodyRegions still
        // points at this cell's items after the method returns.
        bodyRegions = cell.Items;
        currentParagraph = null;

        WriteNode(node);

        PopLevels(true);
    }

    private void ImportCellWithSpan(XmlNode node, CellStyleContext styleContext, BorderFormat borders)
    {
        // Starts from a row index of -1, passed by reference so ConvertTableNode can advance it.
        int rowIndex = -1;
        ConvertTableNode(node, ref rowIndex, styleContext, borders, true);
    }

    private int ReadAttributes(XmlNode node, Dictionary<string, string> styleParam)
    {
        // Stores every attribute under its lower-cased name, so a later attribute whose name
        // differs only in case overwrites an earlier one. It returns 1 unless the matching
        // attribute is present, in which case its parsed value is returned. int.Parse throws on a
        // non-numeric value.
        int stringKey = 16;
        int i = 1;
        foreach (XmlAttribute att in node.Attributes)
        {
            string attName = att.Name.ToLower();

            if (attName == BookmarkStart.DecryptString("span", stringKey))
            {
                i = int.Parse(att.Value);
            }

            styleParam[attName] = att.Value;
        }
        return i;
    }

    private void ImportRowCells(XmlNode node, TableRow row, int rowIndex, CellStyleContext styleContext, BorderFormat borders)
    {
        int stringKey = 13;
        // Whitespace nodes are skipped. Cell elements become cells, one kind of row-group child
        // becomes nested rows, and any other child must match the remaining name pair or a
        // NotSupportedException is thrown.
        foreach (XmlNode childNode in node.ChildNodes)
        {
            if (childNode.NodeType == XmlNodeType.Whitespace)
                continue;

            string childName = childNode.Name.ToLower();
            if (childName == BookmarkStart.DecryptString("", stringKey)
                || childName == BookmarkStart.DecryptString("", stringKey))
            {
                // The column index comes from the span bookkeeping for this row, so cells shifted
                // by spans above them get the right column.
                int colIndex = styleContext.GetSpanValue(rowIndex);
                TableCell cell = row.AddCell(false);
                cell.HTMLColIndex = colIndex;
                hasOuterBodyRegion = false;
                bodyRegions = cell.Items;
                cell.CellFormat.IsAutoResized = true;
                currentParagraph = null;
                PushLevel();

                // Header-style cells are centered and bold before ApplyCellAttributes runs, so the
                // cell's own attributes can override these defaults.
                bool isHeaderCell = childName == BookmarkStart.DecryptString("", stringKey);
                if (isHeaderCell)
                {
                    GetCurrentStyle().SetAlignment(HorizontalAlignment.Center);
                    GetCurrentStyle().SetBold(true);
                }

                ApplyCellAttributes(childNode, cell, rowIndex, styleContext, borders);
                // Child processing works on a copy of the style, so formatting set inside the cell
                // does not leak to later siblings. The Count check guards the restore.
                contextStack.Push(currentStyle);
                currentStyle = GetCurrentStyle().Copy();
                ProcessNodes(childNode.ChildNodes);
                if (contextStack.Count > 0)
                {
                    currentStyle = contextStack.Pop();
                }
                PopLevels(true);
                continue;
            }

            string parentName = childNode.ParentNode.Name.ToLower();
            if (childName == BookmarkStart.DecryptString("", stringKey)
                && parentName == BookmarkStart.DecryptString("", stringKey))
            {
                XmlNode previous = FindPreviousSiblingByPattern(childNode);
                XmlNode next = FindNextSiblingByPattern(childNode);
                if (row.Cells.Count == 0)
                {
                    row.AddCell(false);
                }

                // A row-group child with no matching siblings is imported as a single nested row.
                // The loop then breaks, so any later children of this node are not visited.
                if (previous == null && next == null)
                {
                    styleContext.SetWidthMap(importState.GetWidthMapStack().Pop());
                    styleContext.GetWidthMap().Add(styleContext.GetWidthMap().Count, styleContext.ColumnWidths);
                    importState.GetWidthMapStack().Push(styleContext.GetWidthMap());
                    TableRow nestedRow = currentTable.AddRow(true, false);
                    rowIndex++;
                    // Keeps a copy of the borders taken before ApplyRowAttributes, which receives
                    // the same border object, and restores it after the recursive call.
                    Stack<BorderFormat> borderStack = new Stack<BorderFormat>();
                    borderStack.Push(borders.Copy());
                    ApplyRowAttributes(childNode, nestedRow, borders);
                    styleContext.StartRow();
                    ImportRowCells(childNode, nestedRow, rowIndex, styleContext, borders);
                    borders = borderStack.Pop();
                    break;
                }

                // Takes the parent's inner XML from this child's position onward. Both strings
                // have the same two decoded substrings removed first, so IndexOf compares them in
                // the same form.
                XmlNode container = childNode.CloneNode(false);
                string parentXml = node.InnerXml
                    .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty)
                    .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty);
                string childXml = childNode.OuterXml
                    .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty)
                    .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty);
                int startIndex = parentXml.IndexOf(childXml);
                container.InnerXml = parentXml.Substring(startIndex);

                // Rebuilds the collected XML so that each run of consecutive qualifying items is
                // enclosed by a decoded marker, emitted before the first item of a run and after
                // its last. Each resulting top-level node is then imported as its own row.
                StringBuilder builder = new StringBuilder();
                foreach (XmlNode item in container.ChildNodes)
                {
                    if (item.NodeType == XmlNodeType.Whitespace)
                        continue;

                    if (item.LocalName.ToLower() == BookmarkStart.DecryptString("", stringKey))
                    {
                        builder.Append(item.OuterXml);
                        continue;
                    }

                    if (item.LocalName.ToLower() != BookmarkStart.DecryptString("", stringKey)
                        && item.LocalName.ToLower() != BookmarkStart.DecryptString("", stringKey))
                        continue;

                    XmlNode itemPrevious = FindPreviousSiblingByPattern(item);
                    XmlNode itemNext = FindNextSiblingByPattern(item);
                    if (itemPrevious.LocalName.ToLower() != BookmarkStart.DecryptString("", stringKey)
                        && itemPrevious.LocalName.ToLower() != BookmarkStart.DecryptString("", stringKey))
                    {
                        builder.Append(BookmarkStart.DecryptString("", stringKey));
                    }
                    builder.Append(item.OuterXml);

                    if (itemNext == null)
                    {
                        if (item.LocalName.ToLower() == BookmarkStart.DecryptString("", stringKey)
                            || item.LocalName.ToLower() == BookmarkStart.DecryptString("", stringKey))
                        {
                            builder.Append(BookmarkStart.DecryptString("", stringKey));
                        }
                    }
                    else if (itemNext.LocalName.ToLower() != BookmarkStart.DecryptString("", stringKey)
                        && itemNext.LocalName.ToLower() != BookmarkStart.DecryptString("", stringKey))
                    {
                        builder.Append(BookmarkStart.DecryptString("", stringKey));
                    }
                }

                container.InnerXml = builder.ToString();
                foreach (XmlNode rowNode in container.ChildNodes)
                {
                    styleContext.SetWidthMap(importState.GetWidthMapStack().Pop());
                    styleContext.GetWidthMap().Add(styleContext.GetWidthMap().Count, styleContext.ColumnWidths);
                    importState.GetWidthMapStack().Push(styleContext.GetWidthMap());
                    TableRow nestedRow = currentTable.AddRow(true, false);
                    rowIndex++;
                    Stack<BorderFormat> borderStack = new Stack<BorderFormat>();
                    borderStack.Push(borders.Copy());
                    ApplyRowAttributes(rowNode, nestedRow, borders);
                    styleContext.StartRow();
                    ImportRowCells(rowNode, nestedRow, rowIndex, styleContext, borders);
                    borders = borderStack.Pop();
                }
                break;
            }

            if (childName != BookmarkStart.DecryptString("", stringKey)
                || parentName != BookmarkStart.DecryptString("", stringKey))
            {
                throw new NotSupportedException(BookmarkStart.DecryptString("", stringKey));
            }

            // Reached only for the one remaining name pair. A node with no pattern-matching
            // siblings is written on its own into a new cell.
            XmlNode previousNode = FindPreviousSiblingByPattern(childNode);
            XmlNode nextNode = FindNextSiblingByPattern(childNode);
            if (previousNode == null && nextNode == null)
            {
                // Moves the current items aside, writes the node into the emptied collection,
                // clones that output into the new cell and then puts the saved items back.
                BodyRegionCollection savedItems = new BodyRegionCollection(bodyRegions.Document);
                bodyRegions.CopyItemsTo(savedItems);
                bodyRegions.Clear();
                TableCell textCell = row.AddCell(false);
                WriteNode(childNode);
                bodyRegions.CloneToImpl(textCell.Items);
                bodyRegions.Clear();
                savedItems.CopyItemsTo(bodyRegions);
                continue;
            }

            // Written in place when the previous sibling has a different name, an earlier matching
            // sibling exists or there is no next sibling.
            if (previousNode != null
                && (previousNode.LocalName.ToLower() != BookmarkStart.DecryptString("", stringKey)
                    || FindPreviousMatchingSibling(childNode) != null
                    || nextNode == null))
            {
                WriteNode(childNode);
                continue;
            }

            // nextNode is non-null here, because the cases where both siblings are null, or where
            // only the next sibling is null, have already continued.
            string nextXml = nextNode.InnerXml
                .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty)
                .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty);
            string textXml = childNode.OuterXml
                .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty)
                .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty);

            // When the next sibling is a cell-type element, the node's XML is moved into it,
            // either just after the previous sibling's text found inside it or at its start. The
            // loop later reaches that sibling and imports the moved content with it.
            if (nextNode.LocalName.ToLower() == BookmarkStart.DecryptString("", stringKey)
                || nextNode.LocalName.ToLower() == BookmarkStart.DecryptString("", stringKey))
            {
                if (previousNode != null)
                {
                    string previousXml = previousNode.OuterXml
                        .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty)
                        .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty);
                    int position = nextXml.IndexOf(previousXml, 0);
                    nextNode.InnerXml = nextXml.Insert(position + previousXml.Length, textXml);
                }
                else
                {
                    nextNode.InnerXml = nextXml.Insert(0, textXml);
                }
                continue;
            }

            if (nextNode.LocalName.ToLower() != BookmarkStart.DecryptString("", stringKey))
                continue;

            // Otherwise the code scans forward past nextNode for the first cell-type sibling. If
            // none exists, the node is dropped.
            XmlNode target = nextNode.NextSibling;
            while (target != null
                && target.LocalName.ToLower() != BookmarkStart.DecryptString("", stringKey)
                && target.LocalName.ToLower() != BookmarkStart.DecryptString("", stringKey))
            {
                target = target.NextSibling;
            }

            if (target == null)
                continue;

            if (target.LocalName.ToLower() != BookmarkStart.DecryptString("", stringKey)
                && target.LocalName.ToLower() != BookmarkStart.DecryptString("", stringKey))
                continue;

            if (previousNode != null)
            {
                string previousXml = previousNode.OuterXml
                    .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty)
                    .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty);
                string targetXml = target.InnerXml
                    .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty)
                    .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty);
                int position = targetXml.IndexOf(previousXml, 0);
                target.InnerXml = targetXml.Insert(position + previousXml.Length, textXml);
            }
            else
            {
                string targetXml = target.InnerXml
                    .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty)
                    .Replace(BookmarkStart.DecryptString("", stringKey), string.Empty);
                target.InnerXml = targetXml.Insert(0, textXml);
            }
        }
        // Clears the open paragraph, so content written after these cells starts a fresh paragraph
        // instead of continuing one inside the last cell.
        currentParagraph = null;
    }

    private bool HasBlockChild(XmlNode node)
    {
        int stringKey = 7;
        // Returns true only when the node's name matches and its first element child has the
        // second name. Only the first element child is examined, and both comparisons are
        // case-sensitive.
        if (node.LocalName == BookmarkStart.DecryptString("", stringKey))
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.NodeType != XmlNodeType.Element)
                    continue;

                return childNode.LocalName == BookmarkStart.DecryptString("", stringKey);
            }
        }
        return false;
    }

    #endregion
}
