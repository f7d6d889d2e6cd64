/*
 * Walks the children of an HTML table node that has been parsed as XML and builds rows and cells
 * on the table held in flt, recursing into nested section elements. Column-definition elements add
 * one attribute dictionary to flu per spanned column. Row elements create a TableRow, mark its
 * role by the parent's name, then visit each cell child. After each row the same pop, add, push
 * sequence on columns and the stack from ᜱ.ᜀ() keeps per-row column bookkeeping in step with
 * rowIndex, and children matching none of the expected names raise NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class HtmlImporter
{
    /// <summary>
    /// Handles the children of tableNode in document order. rowIndex is passed by ref so rows added
    /// here, including those added by recursive calls, are counted for the caller; cloneFormat only
    /// affects rows created at this level, because nested section calls pass false.
    /// </summary>
    private void ᜀ(XmlNode tableNode, ref int rowIndex, gr columns, gu tableState, bool cloneFormat)
    {
        // Every name comparison and exception message below is looked up through BookmarkStart.b
        // with this same key.
        int stringKey = 12;

        foreach (XmlNode xmlChild in tableNode.ChildNodes)
        {
            // Only whitespace nodes are skipped; every other node type still goes through the name
            // checks below.
            if (xmlChild.NodeType == XmlNodeType.Whitespace)
            {
                continue;
            }

            // These three comparisons use Name as it stands, without ToLower, unlike the later
            // branches, so they are case-sensitive.
            if (xmlChild.Name == BookmarkStart.b("", stringKey)
                || xmlChild.Name == BookmarkStart.b("", stringKey)
                || xmlChild.Name == BookmarkStart.b("", stringKey))
            {
                // The value from TableFormat.bqj() is pushed on fmh before the section is handled
                // and popped into TableFormat.ᜄ afterward; the paired push and pop let nested
                // sections unwind in order.
                this.fmh.Push(this.flt.TableFormat.bqj());
                ᜀ(xmlChild, columns, tableState);
                // Passing false means rows inside a section are added with AddRow(false, false)
                // and skip the first-row format step.
                ᜀ(xmlChild, ref rowIndex, columns, tableState, false);
                this.flt.TableFormat.ᜄ(this.fmh.Pop());
            }
            else if (xmlChild.Name.ToLower() == BookmarkStart.b("", stringKey))
            {
                // Keys are compared ignoring case, so attribute names that differ only in case
                // share one entry.
                Dictionary<string, string> dictionary = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                // The result is a repeat count: a span of 3 adds the same dictionary instance
                // three times to flu, and a span of 0 or less adds nothing.
                int span = ᜀ(xmlChild, dictionary);
                // An element with no children describes its columns itself; otherwise only
                // matching children contribute, and the dictionary and span filled for the outer
                // element are overwritten, not added.
                if (xmlChild.ChildNodes.Count <= 0)
                {
                    // flu is created on first need before anything is appended.
                    if (this.flu == null)
                    {
                        this.flu = new List<Dictionary<string, string>>();
                    }
                    for (int i = 0; i < span; i++)
                    {
                        this.flu.Add(dictionary);
                    }
                }
                else
                {
                    foreach (XmlNode columnNode in xmlChild.ChildNodes)
                    {
                        if (columnNode.NodeType == XmlNodeType.Whitespace)
                        {
                            continue;
                        }
                        if (columnNode.Name.ToLower() != BookmarkStart.b("", stringKey))
                        {
                            continue;
                        }
                        // A fresh dictionary per child keeps each child's attributes apart, since
                        // one instance is shared by every column it spans.
                        dictionary = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                        span = ᜀ(columnNode, dictionary);
                        if (this.flu == null)
                        {
                            this.flu = new List<Dictionary<string, string>>();
                        }
                        for (int i = 0; i < span; i++)
                        {
                            this.flu.Add(dictionary);
                        }
                    }
                }
            }
            else if (xmlChild.Name.ToLower() == BookmarkStart.b("", stringKey))
            {
                Dictionary<string, string> columnAttributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                // A standalone column element follows the same span rule as above.
                int columnSpan = ᜀ(xmlChild, columnAttributes);
                if (this.flu == null)
                {
                    this.flu = new List<Dictionary<string, string>>();
                }
                for (int i = 0; i < columnSpan; i++)
                {
                    this.flu.Add(columnAttributes);
                }
            }
            else if (xmlChild.Name.ToLower() == BookmarkStart.b("", stringKey))
            {
                // After ᜀ runs, the top of the ᜱ.ᜀ() stack is popped into columns, fmu is added
                // under the collection's current Count as key (with 2 entries it goes under key
                // 2), the collection is pushed back, and rowIndex advances as for a row.
                ᜀ(xmlChild, tableState);
                columns.ᜁ(ᜱ.ᜀ().Pop());
                columns.ᜁ().Add(columns.ᜁ().Count, columns.fmu);
                ᜱ.ᜀ().Push(columns.ᜁ());
                rowIndex = rowIndex + 1;
            }
            else if (xmlChild.Name.ToLower() != BookmarkStart.b("", stringKey))
            {
                throw new NotSupportedException(BookmarkStart.b("", stringKey));
            }
            else
            {
                TableRow tableRow;
                // Only the top-level call can pass true here, and it becomes AddRow's first
                // argument.
                if (cloneFormat)
                {
                    tableRow = this.flt.AddRow(true, false);
                }
                else
                {
                    tableRow = this.flt.AddRow(false, false);
                }
                // rowIndex is advanced before the cells are visited, so if the caller starts at 0
                // the first row's cells see rowIndex 1.
                rowIndex = rowIndex + 1;

                // TableFormat is passed to RowFormat.ᜄ only for the table's first row and only at
                // the top level.
                if (tableRow == this.flt.FirstRow && cloneFormat)
                {
                    tableRow.RowFormat.ᜄ(this.flt.TableFormat);
                }

                // The parent's name sets the row's role: one parent kind marks it as a header,
                // another stores the new row's zero-based index, Rows.Count - 1, in ᜤ.
                if (xmlChild.ParentNode.Name == BookmarkStart.b("", stringKey))
                {
                    tableRow.IsHeader = true;
                }
                else if (xmlChild.ParentNode.Name == BookmarkStart.b("", stringKey))
                {
                    this.ᜤ = this.flt.Rows.Count - 1;
                }

                // This push on fmb is matched by the pop after all cells of the row have been
                // handled.
                this.fmb.Push(ᜏ().ᜊ());
                ᜀ(xmlChild, tableRow);
                // columns.ᜂ() is called once per row, before any of its cells.
                columns.ᜂ();

                foreach (XmlNode cellNode in xmlChild.ChildNodes)
                {
                    if (cellNode.NodeType == XmlNodeType.Whitespace)
                    {
                        continue;
                    }

                    if (cellNode.Name.ToLower() == BookmarkStart.b("", stringKey)
                        || cellNode.Name.ToLower() == BookmarkStart.b("", stringKey))
                    {
                        // The column index is taken from columns for the current rowIndex and
                        // stored on the new cell.
                        int hTMLColIndex = columns.ᜀ(rowIndex);
                        TableCell tableCell = tableRow.AddCell(false);
                        tableCell.HTMLColIndex = hTMLColIndex;
                        // ᜣ and fls are reset and flp is pointed at the new cell's Items before
                        // the cell's content is processed, so that content lands in this cell.
                        this.ᜣ = false;
                        this.flp = tableCell.Items;
                        tableCell.CellFormat.IsAutoResized = true;
                        this.fls = null;
                        ᜀ(cellNode, tableCell, rowIndex, columns, tableState);
                        bool isHeaderCell = cellNode.Name.ToLower() == BookmarkStart.b("", stringKey);
                        // For the header kind the paragraph format is centered and given ᜃ(true);
                        // fmd is set to Center here and back to Left after the cell, so the
                        // alignment does not reach the next cell.
                        if (isHeaderCell)
                        {
                            gt paragraphFormat = ᜁ();
                            paragraphFormat.ᜀ(HorizontalAlignment.Center);
                            this.fmd = HorizontalAlignment.Center;
                            paragraphFormat.ᜃ(true);
                        }

                        // The checks short-circuit, so the row and the owning table are consulted
                        // only when the earlier levels have no background color.
                        if (!tableCell.CellFormat.BackColor.IsEmpty
                            || !tableRow.RowFormat.BackColor.IsEmpty
                            || !(tableRow.Owner as Table).TableFormat.BackColor.IsEmpty)
                        {
                            ᜏ().ᜁ(Color.Empty);
                        }

                        ᜀ(cellNode.ChildNodes);
                        ᜀ(this.ᜣ);
                        // Each matching child of the cell adds fmc to columns.fmu and passes
                        // tableCell.tq to columns.ᜂ, once per match.
                        for (int i = 0; i < cellNode.ChildNodes.Count; i++)
                        {
                            if (cellNode.ChildNodes.Item(i).Name == BookmarkStart.b("", stringKey))
                            {
                                columns.fmu.Add(this.fmc);
                                columns.ᜂ(tableCell.tq);
                            }
                        }
                        // The whole table node is passed here, not the cell.
                        ᜍ(tableNode);
                        ᜀ(isHeaderCell);
                        this.fmd = HorizontalAlignment.Left;
                    }
                    else if (cellNode.Name.ToLower() == BookmarkStart.b("", stringKey)
                        && cellNode.ParentNode.Name.ToLower() == BookmarkStart.b("", stringKey))
                    {
                        // This branch turns a matching child of the row into further rows.
                        XmlNode previousNode = ᜁ(cellNode);
                        XmlNode nextNode = ᜀ(cellNode);
                        // A cell is added first when the outer row has none yet, so that row does
                        // not end up without cells.
                        if (tableRow.Cells.Count == 0)
                        {
                            tableRow.AddCell(false);
                        }

                        // With siblings present, the XML from this child to the end of the row is
                        // re-parsed and regrouped into rows.
                        if (previousNode != null || nextNode != null)
                        {
                            XmlNode rowsNode = cellNode.CloneNode(false);
                            string rowXml = xmlChild.InnerXml.Replace(BookmarkStart.b("", stringKey), string.Empty).Replace(BookmarkStart.b("", stringKey), string.Empty);
                            string nodeXml = cellNode.OuterXml.Replace(BookmarkStart.b("", stringKey), string.Empty).Replace(BookmarkStart.b("", stringKey), string.Empty);
                            // Both strings have the same two substrings removed so they can be
                            // matched; Substring keeps from the match to the end, dropping earlier
                            // siblings. If there is no match, IndexOf returns -1 and Substring
                            // throws ArgumentOutOfRangeException.
                            int indexOf = rowXml.IndexOf(nodeXml);
                            string remainingXml = rowXml.Substring(indexOf);
                            rowsNode.InnerXml = remainingXml;
                            StringBuilder stringBuilder = new StringBuilder();
                            // Children of one kind are copied unchanged. Children of two other
                            // kinds get a wrapping string before them when the previous sibling is
                            // of neither kind and after them when the next one is not, so
                            // consecutive runs are grouped. Any other children are dropped.
                            foreach (XmlNode node in rowsNode.ChildNodes)
                            {
                                if (node.NodeType == XmlNodeType.Whitespace)
                                {
                                    continue;
                                }
                                if (node.LocalName.ToLower() == BookmarkStart.b("", stringKey))
                                {
                                    stringBuilder.Append(node.OuterXml);
                                    continue;
                                }
                                if (node.LocalName.ToLower() != BookmarkStart.b("", stringKey)
                                    && node.LocalName.ToLower() != BookmarkStart.b("", stringKey))
                                {
                                    continue;
                                }

                                XmlNode previousSibling = ᜁ(node);
                                XmlNode nextSibling = ᜀ(node);
                                if (previousSibling.LocalName.ToLower() != BookmarkStart.b("", stringKey)
                                    && previousSibling.LocalName.ToLower() != BookmarkStart.b("", stringKey))
                                {
                                    stringBuilder.Append(BookmarkStart.b("", stringKey));
                                }
                                stringBuilder.Append(node.OuterXml);
                                if (nextSibling == null)
                                {
                                    if (node.LocalName.ToLower() == BookmarkStart.b("", stringKey)
                                        || node.LocalName.ToLower() == BookmarkStart.b("", stringKey))
                                    {
                                        stringBuilder.Append(BookmarkStart.b("", stringKey));
                                    }
                                }
                                else if (nextSibling.LocalName.ToLower() != BookmarkStart.b("", stringKey)
                                    && nextSibling.LocalName.ToLower() != BookmarkStart.b("", stringKey))
                                {
                                    stringBuilder.Append(BookmarkStart.b("", stringKey));
                                }
                            }
                            // Re-parsing the rebuilt string gives one child per new row.
                            rowsNode.InnerXml = stringBuilder.ToString();

                            // Each child becomes a row added with AddRow(true, false), with the
                            // columns bookkeeping done first and rowIndex advanced.
                            foreach (XmlNode rowNode in rowsNode.ChildNodes)
                            {
                                columns.ᜁ(ᜱ.ᜀ().Pop());
                                columns.ᜁ().Add(columns.ᜁ().Count, columns.fmu);
                                ᜱ.ᜀ().Push(columns.ᜁ());
                                TableRow newRow = this.flt.AddRow(true, false);
                                rowIndex = rowIndex + 1;
                                ᜀ(rowNode, newRow);
                                columns.ᜂ();
                                ᜀ(rowNode, newRow, rowIndex, columns, tableState);
                            }
                        }
                        else
                        {
                            columns.ᜁ(ᜱ.ᜀ().Pop());
                            columns.ᜁ().Add(columns.ᜁ().Count, columns.fmu);
                            ᜱ.ᜀ().Push(columns.ᜁ());
                            TableRow newRow = this.flt.AddRow(true, false);
                            rowIndex = rowIndex + 1;
                            ᜀ(cellNode, newRow);
                            columns.ᜂ();
                            ᜀ(cellNode, newRow, rowIndex, columns, tableState);
                        }
                        // The loop stops here; the later siblings were already folded into the
                        // rows built above.
                        break;
                    }
                    else if (cellNode.Name.ToLower() != BookmarkStart.b("", stringKey)
                        || cellNode.ParentNode.Name.ToLower() != BookmarkStart.b("", stringKey))
                    {
                        throw new NotSupportedException(BookmarkStart.b("", stringKey));
                    }
                    else
                    {
                        XmlNode previousNode = ᜁ(cellNode);
                        XmlNode nextNode = ᜀ(cellNode);

                        // A child with no neighbours gets its own extra cell. flp.ᜀ receives a
                        // temporary collection before flp is cleared, fmr fills flp from the node,
                        // CloneToImpl copies it into the new cell's Items, and savedItems.ᜀ
                        // receives flp after it is cleared again.
                        if (previousNode == null && nextNode == null)
                        {
                            BodyRegionCollection savedItems = new BodyRegionCollection(this.flp.Document);
                            this.flp.ᜀ((DocumentObjectCollection)savedItems);
                            this.flp.Clear();
                            TableCell extraCell = tableRow.AddCell(false);
                            fmr(cellNode);
                            this.flp.CloneToImpl(extraCell.Items);
                            this.flp.Clear();
                            savedItems.ᜀ((DocumentObjectCollection)this.flp);
                            continue;
                        }

                        bool moveIntoNext;
                        // A null previous sibling always sets moveIntoNext; otherwise it needs a
                        // previous sibling of one kind, ᜃ(cellNode) returning null and a next
                        // sibling. In every case where it ends true, nextNode is not null.
                        if (previousNode == null)
                        {
                            moveIntoNext = true;
                        }
                        else
                        {
                            moveIntoNext = previousNode.LocalName.ToLower() == BookmarkStart.b("", stringKey)
                                && ᜃ(cellNode) == null
                                && nextNode != null;
                        }

                        // On this path previousNode is never null, because a null previous sibling
                        // always sets moveIntoNext.
                        if (!moveIntoNext)
                        {
                            if (previousNode != null)
                            {
                                fmr(cellNode);
                            }
                            continue;
                        }

                        // str1 is the node's cleaned XML to splice in, and str is the next
                        // sibling's cleaned content.
                        string str = nextNode.InnerXml.Replace(BookmarkStart.b("", stringKey), string.Empty).Replace(BookmarkStart.b("", stringKey), string.Empty);
                        string str1 = cellNode.OuterXml.Replace(BookmarkStart.b("", stringKey), string.Empty).Replace(BookmarkStart.b("", stringKey), string.Empty);

                        // For a next sibling of the two target kinds, str1 goes right after the
                        // previous sibling's cleaned XML, or at the start when there is none: with
                        // str "AB" and str2 "A" it is inserted at index 1.
                        if (nextNode.LocalName.ToLower() == BookmarkStart.b("", stringKey)
                            || nextNode.LocalName.ToLower() == BookmarkStart.b("", stringKey))
                        {
                            if (previousNode != null)
                            {
                                string str2 = previousNode.OuterXml.Replace(BookmarkStart.b("", stringKey), string.Empty).Replace(BookmarkStart.b("", stringKey), string.Empty);
                                int num2 = str.IndexOf(str2, 0);
                                nextNode.InnerXml = str.Insert(num2 + str2.Length, str1);
                            }
                            else
                            {
                                nextNode.InnerXml = str.Insert(0, str1);
                            }
                        }
                        else if (nextNode.LocalName.ToLower() == BookmarkStart.b("", stringKey))
                        {
                            // For a next sibling of a third kind, later siblings are scanned for
                            // the first of the two target kinds; if none is found nothing is
                            // inserted.
                            XmlNode sibling = nextNode.NextSibling;
                            while (sibling != null
                                && sibling.LocalName.ToLower() != BookmarkStart.b("", stringKey)
                                && sibling.LocalName.ToLower() != BookmarkStart.b("", stringKey))
                            {
                                sibling = sibling.NextSibling;
                            }

                            if (sibling != null
                                && (sibling.LocalName.ToLower() == BookmarkStart.b("", stringKey)
                                    || sibling.LocalName.ToLower() == BookmarkStart.b("", stringKey)))
                            {
                                if (previousNode != null)
                                {
                                    string str3 = previousNode.OuterXml.Replace(BookmarkStart.b("", stringKey), string.Empty).Replace(BookmarkStart.b("", stringKey), string.Empty);
                                    str = sibling.InnerXml.Replace(BookmarkStart.b("", stringKey), string.Empty).Replace(BookmarkStart.b("", stringKey), string.Empty);
                                    int num3 = str.IndexOf(str3, 0);
                                    sibling.InnerXml = str.Insert(num3 + str3.Length, str1);
                                }
                                else
                                {
                                    str = sibling.InnerXml.Replace(BookmarkStart.b("", stringKey), string.Empty).Replace(BookmarkStart.b("", stringKey), string.Empty);
                                    sibling.InnerXml = str.Insert(0, str1);
                                }
                            }
                        }
                    }
                }

                // The pop here matches the push before the cells, then the finished row gets the
                // same columns bookkeeping, and ᜟ is set back to Left.
                ᜀ(this.fmb.Pop());
                columns.ᜁ(ᜱ.ᜀ().Pop());
                columns.ᜁ().Add(columns.ᜁ().Count, columns.fmu);
                ᜱ.ᜀ().Push(columns.ᜁ());
                this.ᜟ = HorizontalAlignment.Left;
            }
        }
    }
}
