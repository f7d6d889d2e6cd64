/*
 * Serializes a sheet's indexed table entries, link entries and record lists to an XmlTextWriter.
 * WriteRows walks the table in index order and merges consecutive entries with the same format
 * into one span. It fills gaps and the tail up to index 16383 with a copy of the customized
 * default entry, and WriteCell writes each span with a width taken from GetCellWidth. WriteRecords
 * sets the shared columnIndex counter from CountItems, then WriteNode writes each non-empty,
 * non-skipped record list and decrements that counter once per item. WriteEntries and
 * WriteSections write the link entries and the record lists grouped under each group.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter8
{
    private void WriteRows(XmlTextWriter A_0)
    {
        RecordTable3 table = this.sheetContext.GetColumns().GetTable();
        // With an empty table and no customized default entry, nothing is written, not even the
        // enclosing element.
        if (table.Count == 0)
        {
            if (table.DefaultColumn == null || !table.DefaultColumn.IsCustomized())
            {
                return;
            }
        }
        A_0.WriteStartElement(RecordTableEnumerator.b(string.Empty, 6));
        Cell prevRow = table.DefaultColumn;
        // rowHeight is the first index the default fill may cover: the default's own index when it
        // is customized, otherwise 16383. A default that is not customized sets prevRow to null,
        // which turns off all filling.
        int rowHeight = 16383;
        if (prevRow != null)
        {
            if (prevRow.IsCustomized())
            {
                // The fill is a new Cell built from the default with the default style, so the
                // SetIndex calls below change this instance and not table.DefaultColumn.
                prevRow = new Cell(prevRow.GetIndex(), this.sheetContext, table.GetDefaultStyle(), prevRow);
                rowHeight = prevRow.GetIndex();
            }
            else
            {
                prevRow = null;
            }
        }
        // prevRowHeight holds the first index after the last written span and starts at 0.
        int prevRowHeight = 0;
        for (int k = 0; k < table.Count; k++)
        {
            Cell ri = table.GetAt(k);
            // A gap is filled only when the entry lies past the default's starting index. Example:
            // the default is at 2, prevRowHeight is 0 and the entry is at 5, so prevRowHeight is
            // raised to 2 and the fill is written at 2 with repeat 5-2-1=2, covering 2 to 4.
            if (ri.GetIndex() - prevRowHeight != 0 && prevRow != null && ri.GetIndex() > rowHeight)
            {
                if (prevRowHeight < rowHeight)
                {
                    prevRowHeight = rowHeight;
                }
                prevRow.SetIndex(prevRowHeight);
                this.WriteCell(A_0, prevRow, ri.GetIndex() - prevRowHeight - 1);
            }
            ri.GetStyleIndex();
            int repeat = 0;
            // The entry absorbs following entries whose indices are consecutive and whose format
            // matches. The k-- afterwards undoes the final overrun, so the loop's own k++ lands on
            // the first entry not merged. Example: entries 3, 4, 5 and 7 with one format give
            // repeat 2, one span 3 to 5, and prevRowHeight 6.
            k++;
            while (k < table.Count)
            {
                Cell rTmp = table.GetAt(k);
                if (rTmp.GetIndex() != ri.GetIndex() + repeat + 1 || !ri.HasSameFormat(rTmp))
                {
                    break;
                }
                repeat++;
                k++;
            }
            k--;
            this.WriteCell(A_0, ri, repeat);
            prevRowHeight = ri.GetIndex() + repeat + 1;
        }
        // Tail fill: if the last span ends at 10, the fill starts at 10 with repeat 16373, so
        // WriteCell writes 11 and 16384.
        if (prevRow != null && prevRowHeight <= 16383)
        {
            if (prevRowHeight < rowHeight)
            {
                prevRowHeight = rowHeight;
            }
            prevRow.SetIndex(prevRowHeight);
            this.WriteCell(A_0, prevRow, 16383 - prevRowHeight);
        }
        A_0.WriteEndElement();
    }

    private void WriteCell(XmlTextWriter A_0, Cell A_1, int A_2)
    {
        // Writes one element per span with a 1-based start, a 1-based end equal to start plus
        // repeat, a width and flag attributes. Example: index 3 with repeat 2 writes 4 and 6.
        A_0.WriteStartElement(RecordTableEnumerator.b(string.Empty, 3));
        A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 3), CellTokenMapper.ToInvariantString(A_1.GetIndex() + 1));
        string aStr = null;
        int t = A_1.GetStyleIndex();
        // Style indexes 0, 15 and 4095 are never looked up; any other index adds a value only if
        // stringTable.ValueIndexes contains it.
        if (t != 15 && t != 4095 && t != 0 && this.stringTable.ValueIndexes.ContainsKey(t))
        {
            aStr = (string)this.stringTable.ValueIndexes[t];
        }
        int last = A_1.GetIndex() + 1 + A_2;
        A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 3), CellTokenMapper.ToInvariantString(last));
        // Converts the integer from GetCellWidth back into a fraction of the max digit width.
        // Example: width 10, max digit width 7 and padding 256 give 77, and 77/7 = 11.
        double num = (double)this.GetCellWidth(A_1) / (double)this.context.GetWorkbook().GetMaxDigitWidth();
        A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 3), CellTokenMapper.ToInvariantString(num));
        if (aStr != null)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 3), aStr);
        }
        // Hidden and best fit exclude each other, and hidden takes precedence.
        if (A_1.IsHidden())
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 3), RecordTableEnumerator.b(string.Empty, 3));
        }
        else if (A_1.IsBestFit())
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 3), RecordTableEnumerator.b(string.Empty, 3));
        }
        A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 3), RecordTableEnumerator.b(string.Empty, 3));
        // The outline level is written only when it is nonzero.
        if (A_1.GetOutlineLevel() != 0)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 3), CellTokenMapper.ToInvariantString(A_1.GetOutlineLevel()));
        }
        if (A_1.IsCollapsed())
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 3), RecordTableEnumerator.b(string.Empty, 3));
        }
        A_0.WriteEndElement();
    }

    private int GetCellWidth(Cell A_0)
    {
        Workbook2 book = this.context.GetWorkbook();
        // A width above 1.0 is scaled by the max digit width and the rounded padding is added
        // once. Otherwise the padding is added to the digit width before scaling, so it shrinks
        // with the width. Example: width 0.5, digit width 7 and padding 256 give
        // (int)(0.5*(7+7)+0.5) = 7. The +0.5 before each int cast rounds positive halves up.
        double num = A_0.GetWidth();
        int num2;
        if (num > 1.0)
        {
            num2 = (int)(num * book.GetMaxDigitWidth() + 0.5);
            int padding = (int)(book.GetMaxDigitWidth() * book.GetPadding() / 256.0 + 0.5);
            return num2 + padding;
        }
        num2 = (int)(num * (book.GetMaxDigitWidth() + (int)(book.GetMaxDigitWidth() * book.GetPadding() / 256.0 + 0.5)) + 0.5);
        return num2;
    }

    private void WriteEntries(XmlTextWriter A_0)
    {
        AttributeEntry a = null;
        // The container element is written only for a non-null, non-empty CellEntries list.
        if (this.afby.CellEntries != null)
        {
            if (this.afby.CellEntries.Count != 0)
            {
                A_0.WriteStartElement(RecordTableEnumerator.b(string.Empty, 13));
                for (int i = 0; i < this.afby.CellEntries.Count; i++)
                {
                    a = (AttributeEntry)this.afby.CellEntries[i];
                    A_0.WriteStartElement(RecordTableEnumerator.b(string.Empty, 13));
                    A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 13), CellTokenMapper.FormatAreaCore(a.Link.GetArea()));
                    if (a.RelationId != null && a.RelationId.Length > 0)
                    {
                        // The relation id goes through the overload that takes a namespace
                        // argument, here null.
                        A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 13), (string)null, a.RelationId);
                    }
                    // The address is written only for entries whose LinkKind is CellType.Error.
                    // Location and display text are written only when non-empty.
                    if (a.LinkKind == CellType.Error)
                    {
                        A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 13), a.Link.GetAddress());
                    }
                    if (a.Link.GetLocation() != null && a.Link.GetLocation().Length > 0)
                    {
                        A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 13), a.Link.GetLocation());
                    }
                    string text = a.Link.GetDisplayText();
                    if (text != null && text.Length > 0)
                    {
                        A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 13), text);
                    }
                    A_0.WriteEndElement();
                }
                A_0.WriteEndElement();
            }
        }
    }

    private int CountItems()
    {
        // The count starts at 1 and adds each group's entry count plus each record list's
        // GetCount. Example: groups with 2 and 3 entries and one list of 4 give 10.
        int n = 1;
        if (this.sheetContext.Groups != null)
        {
            for (int i = 0; i < this.sheetContext.Groups.Count; i++)
            {
                Worksheet3 rSheetState = this.sheetContext.Groups[i];
                if (rSheetState.Entries != null)
                {
                    n += rSheetState.Entries.Count;
                }
            }
        }
        for (int j = 0; j < this.sheetContext.GetRecordLists().Count; j++)
        {
            RecordList rSheetView = this.sheetContext.GetRecordLists()[j];
            n += rSheetView.GetCount();
        }
        return n;
    }

    private void WriteSections(XmlTextWriter A_0)
    {
        ColumnSet2 panes = this.sheetContext.Groups;
        if (panes != null)
        {
            if (panes.Count > 0)
            {
                for (int pStatesNumber = 0; pStatesNumber < panes.Count; pStatesNumber++)
                {
                    Worksheet3 paneState = panes[pStatesNumber];
                    this.CountItems();
                    EntryCollection7 sSplitBars = paneState.Entries;
                    if (sSplitBars == null || sSplitBars.Count == 0)
                    {
                        continue;
                    }
                    for (int paneNumber = 0; paneNumber < sSplitBars.Count; paneNumber++)
                    {
                        RecordList rView = sSplitBars[paneNumber].Records;
                        // Prepare runs before GetCount and IsSkipped are checked, for each list
                        // under a group.
                        rView.Prepare();
                        if (rView.GetCount() != 0 && !rView.IsSkipped(false))
                        {
                            this.WriteNode(A_0, rView, false);
                        }
                    }
                }
            }
        }
    }

    private void WriteRecords(XmlTextWriter A_0)
    {
        if (this.sheetContext.GetRecordLists().Count != 0)
        {
            // columnIndex is reset only when record lists exist. Because WriteNode decrements it
            // per item, a total of 10 numbers the items 10, 9, 8 and so on.
            this.columnIndex = this.CountItems();
            for (int i = 0; i < this.sheetContext.GetRecordLists().Count; i++)
            {
                RecordList rView = this.sheetContext.GetRecordLists()[i];
                rView.Prepare();
                if (rView.GetCount() != 0 && !rView.IsSkipped(false))
                {
                    this.WriteNode(A_0, rView, false);
                }
            }
        }
    }

    private void WriteNode(XmlTextWriter A_0, RecordList A_1, bool A_2)
    {
        string text;
        FormulaRecord2 sSheetPane;
        // With A_2 false, the element carries an optional flag and the joined segments as an
        // attribute. With A_2 true, an extra attribute comes first and afce is written as the text
        // of a nested child after the items.
        if (!A_2)
        {
            A_0.WriteStartElement(RecordTableEnumerator.b(string.Empty, 5));
            if (A_1.IsFlagged)
            {
                A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 5), RecordTableEnumerator.b(string.Empty, 5));
            }
            if (A_1.Segments != null)
            {
                if (A_1.Segments.Count > 0)
                {
                    this.afce = CellTokenMapper.JoinRange(A_1.Segments, 0, A_1.Segments.Count);
                    A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 5), this.afce);
                }
            }
            // The reference is computed once per list and shared by all its items; each item
            // receives the current columnIndex, which is then decremented.
            text = this.GetCellReference(A_1);
            for (int i = 0; i < A_1.GetCount(); i++)
            {
                sSheetPane = A_1[i];
                this.WriteCellValue(A_0, sSheetPane, text, this.columnIndex, A_2);
                this.columnIndex--;
            }
            A_0.WriteEndElement();
            return;
        }
        // When Segments is null or empty, afce keeps the value a previous call left, and that
        // value is written as the nested text.
        if (A_1.Segments != null)
        {
            if (A_1.Segments.Count > 0)
            {
                this.afce = CellTokenMapper.JoinRange(A_1.Segments, 0, A_1.Segments.Count);
            }
        }
        A_0.WriteStartElement(RecordTableEnumerator.b(string.Empty, 5));
        A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 5), RecordTableEnumerator.b(string.Empty, 5));
        if (A_1.IsFlagged)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 5), RecordTableEnumerator.b(string.Empty, 5));
        }
        text = this.GetCellReference(A_1);
        for (int i = 0; i < A_1.GetCount(); i++)
        {
            sSheetPane = A_1[i];
            this.WriteCellValue(A_0, sSheetPane, text, this.columnIndex, A_2);
            this.columnIndex--;
        }
        A_0.WriteStartElement(RecordTableEnumerator.b(string.Empty, 5));
        A_0.WriteString(this.afce);
        A_0.WriteEndElement();
        A_0.WriteEndElement();
    }
}
