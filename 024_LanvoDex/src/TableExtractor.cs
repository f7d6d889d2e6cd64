/*
 * Rebuilds table structure from a document's paragraph properties: each paragraph's property group
 * is decoded into a SprmState, and positions in the text buffer are walked to find cell and row
 * ends. WriteTableRows is the entry point; it computes one column grid, then calls WriteCellGroup
 * for each row, which calls WriteCellRun for each cell, which recurses into WriteTableRows at
 * level + 1 for nested tables. Level 1 tables end rows at character 7 with IsRowEnd, deeper ones
 * at '\r' with InnerTableRow. Each method takes a character position and returns the position just
 * past what it consumed.
 */
using System;
using System.IO;
using System.Collections;
using LanvoDex.General.Paper.Word.Doc.Structures;
internal class TableExtractor
{
    /// <summary>
    /// Table flags for one paragraph, decoded from its property group; all start false or zero, and
    /// a later entry for the same sprm overrides an earlier one.
    /// </summary>
    internal class SprmState
    {
        public bool InTable = false;
        public bool IsRowEnd = false;
        public bool InnerTableRow = false;
        public bool InnerTableCell = false;
        public uint TableLevel = 0;
        public SprmState(EntryGroup group)
        {
            IEnumerator enumerator = (group.Entries.GetEnumerator());
            try
            {
                while (enumerator.MoveNext())
                {
                    PrlEntry entry = (PrlEntry) enumerator.Current;
                    SprmEnum sprm = (SprmEnum) (entry.Sprm.Encode());
                    switch (sprm)
                    {
                        case SprmEnum.sprmPFTtp:
                            // A flag counts as set only when the first raw byte is exactly 1.
                            IsRowEnd = (entry.RawData[0] == 1);
                            break;
                            
                        case SprmEnum.sprmPFInTable:
                            InTable = (entry.RawData[0] == 1);
                            break;
                            
                        case SprmEnum.sprmPItap:
                            // Reads four bytes as the nesting depth; any nonzero depth forces
                            // InTable, though a later sprmPFInTable entry with 0 can still clear
                            // it.
                            TableLevel = BitConverter.ToUInt32(entry.RawData, 0);
                            if (TableLevel > 0)
                            {
                                InTable = true;
                            }
                            break;
                            
                        case SprmEnum.sprmPFInnerTtp:
                            InnerTableRow = (entry.RawData[0] == 1);
                            break;
                            
                        case SprmEnum.sprmPFInnerTableCell:
                            InnerTableCell = (entry.RawData[0] == 1);
                            break;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }
    private TextFieldConverter styleSheet;
    /// <summary>
    /// Every method reads through this context, so SetDocument must be called before any of them.
    /// </summary>
    private DocumentContext2 document;
    public DocumentContext2 GetDocument()
    {
        return (document);
    }
    public void SetDocument(DocumentContext2 value)
    {
        document = value;
    }
    public TextFieldConverter GetStyleSheet()
    {
        return (styleSheet);
    }
    public void SetStyleSheet(TextFieldConverter value)
    {
        styleSheet = value;
    }
    /// <summary>
    /// Collects the row's Table-kind entries and, for an entry encoding to 25707, loads the rest of
    /// the row descriptor from the data stream.
    /// </summary>
    internal RowDescriptor ReadRow(EntryGroup group)
    {
        PrlEntry entry;
        RowDescriptor row = new RowDescriptor();
        IEnumerator enumerator = group.Entries.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                entry = (PrlEntry) enumerator.Current;
                if (entry.Sprm.Kind == Sprm.SgcType.Table)
                {
                    row.GetSprms().Add(entry);
                    continue;
                }
                if (entry.Sprm.Encode() == 25707)
                {
                    // The raw data is a 32-bit offset; the shared data stream reader is
                    // repositioned there, so its previous position is lost.
                    document.GetDataStream().GetReader().BaseStream.Position = BitConverter.ToUInt32(entry.RawData, 0);
                    row.Read(document.GetDataStream().GetReader());
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return (row);
    }
    /// <summary>
    /// Writes every row of one table at the given nesting level into node and returns the position
    /// of the first paragraph after the table.
    /// </summary>
    internal int WriteTableRows(AttributeNode node, int position, uint level)
    {
        EntryGroup group = document.GetParagraphTable().GetGroup(position);
        TableExtractor.SprmState state = new TableExtractor.SprmState(group);
        short[] cellWidths = CollectCellBoundaries(position, level);
        int rowEnd = GetRowEnd(position, level);
        EntryGroup rowGroup = document.GetParagraphTable().GetGroup(rowEnd);
        // Layout properties come from the properties of the first row's end paragraph.
        RowDescriptor row = ReadRow(rowGroup);
        node.SetCellWidths(new CellWidthCollection(cellWidths));
        node.SetLayout(new TableLayoutProperties());
        node.GetLayout().ApplySprmList(document, row.GetSprms());
        // A nested table continues while paragraphs are at least this deep; a level 1 table
        // continues while paragraphs are in a table at all.
        if (level > 1)
        {
            while (state.TableLevel >= level)
            {
                position = WriteCellGroup(node, position, cellWidths, level);
                group = document.GetParagraphTable().GetGroup(position);
                state = new TableExtractor.SprmState(group);
            }
        }
        else
        {
            while (state.InTable)
            {
                position = WriteCellGroup(node, position, cellWidths, level);
                group = document.GetParagraphTable().GetGroup(position);
                state = new TableExtractor.SprmState(group);
            }
        }
        return (position);
    }
    /// <summary>
    /// Returns the number of cells declared by the first sprmTDefTable entry, or 0 when the row has
    /// none.
    /// </summary>
    internal int CountCells(RowDescriptor row)
    {
        PrlEntry entry;
        CellBoundaryRecord record;
        IEnumerator enumerator = row.GetSprms().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                entry = (PrlEntry) (enumerator.Current);
                SprmEnum sprm = (SprmEnum) (entry.Sprm.Encode());
                switch (sprm)
                {
                    case SprmEnum.sprmTDefTable:
                        record = new CellBoundaryRecord();
                        record.Read(new BinaryReader(new System.IO.MemoryStream(entry.RawData)));
                        return record.GetCells().Count;
                        
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return (0);
    }
    /// <summary>
    /// Builds one row as a DocumentPartSet and returns the position just past its row-end mark.
    /// </summary>
    protected int WriteCellGroup(AttributeNode node, int position, short[] cellWidths, uint level)
    {
        EntryGroup group = document.GetParagraphTable().GetGroup(position);
        TableExtractor.SprmState state = new TableExtractor.SprmState(group);
        DocumentPartSet part = new DocumentPartSet();
        int rowEnd = this.GetRowEnd(position, level);
        EntryGroup rowGroup = document.GetParagraphTable().GetGroup(rowEnd);
        RowDescriptor row = ReadRow(rowGroup);
        int cellCount = 0;
        // Row table entries are taken for the single position range from rowEnd to rowEnd + 1.
        EntryList[] rowEntries = document.GetRowTable().GetEntries(rowEnd, (rowEnd + 1));
        if (row != null)
        {
            part.SetSecondaryLink(new CellFormat());
            part.SecondaryLink.ApplyRowProperties(document, row, rowEntries);
            cellCount = CountCells(row);
        }
        int offset = 0;
        int cellIndex = 0;
        if (level > 1)
        {
            // A nested row ends at a '\r' whose paragraph has InnerTableRow, or when paragraphs
            // leave the table.
            while (!(document.GetTextBuffer().Characters[position] == '\r' && state.InnerTableRow) && state.InTable)
            {
                // Once the declared cell count is reached, the position is advanced and the loop
                // stops.
                if (cellCount == cellIndex)
                {
                    position++;
                    break;
                }
                position = WriteCellRun(part, position, row, cellWidths, ref offset, cellIndex, level);
                cellIndex++;
                group = document.GetParagraphTable().GetGroup(position);
                state = new TableExtractor.SprmState(group);
            }
        }
        else
        {
            // A level 1 row ends at character 7 whose paragraph has IsRowEnd.
            while (!(document.GetTextBuffer().Characters[position] == 7 && state.IsRowEnd) && state.InTable)
            {
                position = WriteCellRun(part, position, row, cellWidths, ref offset, cellIndex, level);
                cellIndex++;
                group = document.GetParagraphTable().GetGroup(position);
                state = new TableExtractor.SprmState(group);
            }
        }
        node.GetChildren().Add(part);
        // Steps over the row-end mark so the caller lands on the next row.
        position++;
        return (position);
    }
    /// <summary>
    /// Fills one cell from position up to the exclusive cell end, shifting offset by this cell's
    /// width.
    /// </summary>
    protected int WriteCellRun(DocumentPartSet part, int position, RowDescriptor row, short[] cellWidths, ref int offset, int cellIndex, uint level)
    {
        CellInfo cell = new CellInfo();
        int cellEnd = this.SkipToCellEnd(position, level);
        if (row != null)
        {
            cell.SetFormatter(new TableCellFormatter());
            cell.GetFormatter().ApplyCellProperties(document, row, cellIndex, offset, cellWidths);
            // Offset is the running left edge: widths 1440 then 2880 give offsets 0, 1440, then
            // 4320.
            offset = (offset + cell.GetFormatter().GetIndex().GetWidth());
        }
        while (position < cellEnd)
        {
            EntryGroup group = document.GetParagraphTable().GetGroup(position);
            TableExtractor.SprmState state = new TableExtractor.SprmState(group);
            // Paragraphs no deeper than the current level belong to this cell; deeper ones start a
            // nested table.
            if (state.TableLevel <= level)
            {
                ParagraphBlock paragraph = new ParagraphBlock();
                cell.GetContents().Add(paragraph);
                // Stops at cellEnd - 1 so the scan never reaches past the cell end before stepping
                // over the final character.
                while (position < cellEnd - 1 && document.GetTextBuffer().Characters[position] != '\r')
                {
                    position++;
                }
                position++;
            }
            else
            {
                AttributeNode nestedTable = new AttributeNode();
                cell.GetContents().Add(nestedTable);
                // The recursive call consumes the whole nested table and returns the position
                // after it.
                position = this.WriteTableRows(nestedTable, position, (level + 1));
            }
        }
        part.ChildItems.Add(cell);
        return (position);
    }
    /// <summary>
    /// Merges the cell boundaries of every row in the table into one sorted set and returns the
    /// widths between neighbouring boundaries.
    /// </summary>
    protected short[] CollectCellBoundaries(int position, uint level)
    {
        ArrayList boundaries = new ArrayList();
        ArrayList widths = new ArrayList();
        PrlEntry entry;
        short left;
        short right;
        int count;
        IEnumerator enumerator;
        IDisposable disposable;
        int next = position;
        EntryGroup group = document.GetParagraphTable().GetGroup(next);
        TableExtractor.SprmState state = new TableExtractor.SprmState(group);
        int rowEnd = FindRowEnd(next, out next, level);
        Console.Out.WriteLine("ConsMessage: " + rowEnd);
        // Each pass reads the current group, then moves to the group at the row end just found and
        // looks ahead for the next row end; it stops once the group at a row end is no longer in a
        // table.
        while (state.InTable)
        {
            enumerator = group.Entries.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    entry = (PrlEntry) enumerator.Current;
                    if (entry.Sprm.Encode() != 54792)
                    {
                        continue;
                    }
                    // Entries too short to hold a count byte and one boundary pair are skipped.
                    if (entry.RawData == null || entry.RawData.Length < 5)
                    {
                        continue;
                    }
                    // The count byte at offset 2 is capped by what the data holds. Example: length
                    // 11 with a count of 4 gives min(4, 3) = 3, so the last right boundary is read
                    // from bytes 9 and 10.
                    count = Math.Min((int) entry.RawData[2], (entry.RawData.Length - 5) / 2);
                    for (int index = 0; index < count; index++)
                    {
                        left = BitConverter.ToInt16(entry.RawData, (3 + (index * 2)));
                        if (!boundaries.Contains(left))
                        {
                            boundaries.Add(left);
                        }
                        // Boundary i + 1 is both this cell's right edge and the next cell's left
                        // edge; the Contains checks keep one copy of each.
                        right = BitConverter.ToInt16(entry.RawData, (3 + ((index + 1) * 2)));
                        if (!boundaries.Contains(right))
                        {
                            boundaries.Add(right);
                        }
                    }
                }
            }
            finally
            {
                disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            group = document.GetParagraphTable().GetGroup(rowEnd);
            state = new TableExtractor.SprmState(group);
            rowEnd = FindRowEnd(next, out next, level);
            Console.Out.WriteLine("ConsMessage: " + rowEnd + "ConsMessage: " + level);
        }
        // Example: rows with boundaries 0, 2000, 4000 and 0, 3000, 4000 merge to 0, 2000, 3000,
        // 4000, giving widths 2000, 1000, 1000.
        boundaries.Sort();
        for (int boundaryIndex = 0; boundaryIndex < boundaries.Count - 1; boundaryIndex++)
        {
            widths.Add((short) ((short) boundaries[boundaryIndex + 1] - (short) boundaries[boundaryIndex]));
        }
        return (short[]) widths.ToArray(typeof(short));
    }
    /// <summary>
    /// Returns the position of the row-end mark for the row containing position and sets next to
    /// the position after it; if the starting paragraph already ends a row or is outside a table,
    /// both stay at position.
    /// </summary>
    internal int FindRowEnd(int position, out int next, uint level)
    {
        int result = position;
        EntryGroup group = this.document.GetParagraphTable().GetGroup(position);
        TableExtractor.SprmState state = new TableExtractor.SprmState(group);
        if (level > 1)
        {
            // Nested rows keep scanning while the paragraph is in a table without InnerTableRow,
            // or while it belongs to a deeper table.
            while ((!state.InnerTableRow && state.InTable) || state.TableLevel > level)
            {
                // Moves to the next '\r', stopping at the last character of the buffer.
                while (document.GetTextBuffer().Characters[position] != '\r' && document.GetTextBuffer().Characters.Length - 1 != position)
                {
                    position++;
                }
                result = position;
                group = this.document.GetParagraphTable().GetGroup(position);
                state = new TableExtractor.SprmState(group);
                // At the end of the buffer the scan stops without stepping past it.
                if (document.GetTextBuffer().Characters.Length - 1 == position)
                {
                    break;
                }
                position++;
            }
        }
        else
        {
            // Level 1 rows jump from one character 7 to the next until a paragraph with IsRowEnd
            // is reached.
            while (!state.IsRowEnd && state.InTable)
            {
                while (document.GetTextBuffer().Characters[position] != 7)
                {
                    position++;
                }
                result = position;
                group = this.document.GetParagraphTable().GetGroup(position);
                state = new TableExtractor.SprmState(group);
                position++;
            }
        }
        next = position;
        return result;
    }
    /// <summary>
    /// Same as FindRowEnd when only the row end is needed.
    /// </summary>
    protected int GetRowEnd(int position, uint level)
    {
        int next;
        return FindRowEnd(position, out next, level);
    }
    /// <summary>
    /// Returns the position just past the end of the cell starting at position, so the result is an
    /// exclusive bound.
    /// </summary>
    protected int SkipToCellEnd(int position, uint level)
    {
        TableExtractor.SprmState state;
        EntryGroup group;
        int current = position;
        if (level > 1)
        {
            group = this.document.GetParagraphTable().GetGroup(position);
            state = new TableExtractor.SprmState(group);
            // Nested cells advance one character at a time until the paragraph at that position
            // has InnerTableCell.
            while (!state.InnerTableCell)
            {
                current++;
                group = this.document.GetParagraphTable().GetGroup(current);
                state = new TableExtractor.SprmState(group);
            }
            current++;
            return (current);
        }
        // Level 1 cells end at the next character 7.
        while (document.GetTextBuffer().Characters[current] != 7)
        {
            current++;
        }
        current++;
        return (current);
    }
}
