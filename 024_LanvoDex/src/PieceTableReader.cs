/*
 * Builds a table model from a Word document's text and paragraph properties, adding rows and cells
 * to a CellStyleContext. AppendPropertyRuns reads the table's column widths and style, then calls
 * WriteTextRuns once per row, which calls WriteParagraphRange once per cell; a cell holding deeper
 * content calls AppendPropertyRuns again with depth plus one, so nested tables are handled by
 * recursion. Outer tables (depth 1 or less) are split on character code 7 with row-end flags,
 * while nested ones are split on '\r' with the inner-row and inner-cell flags. Document must be
 * set before any method runs, because every step reads its text and property tables.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;
using System;
using System.Collections;
using System.IO;

internal class PieceTableReader
{
    private FieldTextExporter dataStream;
    private WordDocument document;

    public WordDocument Document
    {
        get { return document; }
        set { document = value; }
    }

    public FieldTextExporter DataStream
    {
        get { return dataStream; }
        set { dataStream = value; }
    }

    /// <summary>
    /// Keeps the sprms whose SGC type is Table. For code 0x646B, the first four operand bytes are
    /// read as an offset into the table stream, and further entries are read from there into the
    /// same list. That moves the shared table reader's position as a side effect.
    /// </summary>
    internal TableSprmList GetTableEntries(ItemList2 items)
    {
        TableSprmList result = new TableSprmList();
        foreach (Sprm sprm in items.GetItems())
        {
            if (sprm.GetOperation().GetSgcType() == SprmBuilder.SgcType.Table)
            {
                result.GetItems().Add(sprm);
            }
            else if (sprm.GetOperation().GetCode() == 0x646B)
            {
                document.GetStreams().GetTableReader().BaseStream.Position = (long)BitConverter.ToUInt32(sprm.GetOperand(), 0);
                result.Read(document.GetStreams().GetTableReader());
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the position just after the table that starts at position. Widths come from the
    /// whole table, and the style comes from the table sprms on the paragraph where the first row
    /// ends.
    /// </summary>
    internal int AppendPropertyRuns(CellStyleContext context, int position, uint depth)
    {
        int pos = position;
        ItemList2 props = document.GetParagraphFormats().GetAt((long)pos);
        TableState state = new TableState(props);
        short[] widths = ReadTextLengths(pos, depth);
        int end = FindParagraphEnd(pos, depth);
        TableSprmList tableSprms = GetTableEntries(document.GetParagraphFormats().GetAt((long)end));
        context.SetWidths(new SprmBytes(widths));
        context.SetStyle(new CellStyle2());
        context.GetStyle().Apply(document, tableSprms.GetItems());

        // An outer table lasts while paragraphs are flagged in-table; a nested one lasts while
        // their depth stays at or above this depth.
        if (depth <= 1u)
        {
            while (state.InTable)
            {
                pos = WriteTextRuns(context, pos, widths, depth);
                props = document.GetParagraphFormats().GetAt((long)pos);
                state = new TableState(props);
            }
        }
        else
        {
            while (state.TableDepth >= depth)
            {
                pos = WriteTextRuns(context, pos, widths, depth);
                props = document.GetParagraphFormats().GetAt((long)pos);
                state = new TableState(props);
            }
        }
        return pos;
    }

    /// <summary>
    /// Takes the column count of the first sprmTDefTable found, decoding its operand as a
    /// PropertyTable; returns 0 when there is none.
    /// </summary>
    internal int CountTableColumns(TableSprmList tableSprms)
    {
        foreach (Sprm sprm in tableSprms.GetItems())
        {
            SprmEnum code = (SprmEnum)sprm.GetOperation().GetCode();
            if (code == SprmEnum.sprmTDefTable)
            {
                PropertyTable table = new PropertyTable();
                BinaryReader reader = new BinaryReader(new MemoryStream(sprm.GetOperand()));
                table.Read(reader);
                return table.GetColumns().Count;
            }
        }
        return 0;
    }

    /// <summary>
    /// Adds one row to context and returns the position after the row's terminating mark. Borders
    /// and the column count come from the table sprms at the row's end paragraph.
    /// </summary>
    protected int WriteTextRuns(CellStyleContext context, int position, short[] widths, uint depth)
    {
        int pos = position;
        ItemList2 props = document.GetParagraphFormats().GetAt((long)pos);
        TableState state = new TableState(props);
        TableRow row = new TableRow();
        int end = FindParagraphEnd(pos, depth);
        ItemList2 endProps = document.GetParagraphFormats().GetAt((long)end);
        TableSprmList tableSprms = GetTableEntries(endProps);
        int columnCount = 0;
        RecordBatch[] batches = document.GetCharacterFormats().GetRange((long)end, (long)(end + 1));

        if (tableSprms != null)
        {
            row.SetBorders(new BorderSet());
            row.GetBorders().Load(document, tableSprms, batches);
            columnCount = CountTableColumns(tableSprms);
        }

        // gridOffset adds up each cell's GridSpan so a cell knows its grid column: spans 1 then 2
        // put the third cell at offset 3.
        int gridOffset = 0;
        int cellIndex = 0;
        char[] chars = document.GetText().Chars;
        if (depth <= 1u)
        {
            while (true)
            {
                if (pos >= chars.Length)
                    break;
                // The row ends at a character-7 mark whose paragraph has the row-end flag, or when
                // the text or the table ends.
                if (chars[pos] == 7 && state.IsRowEnd)
                    break;
                if (!state.InTable)
                    break;
                pos = WriteParagraphRange(row, pos, tableSprms, widths, ref gridOffset, cellIndex, depth);
                cellIndex++;
                props = document.GetParagraphFormats().GetAt((long)pos);
                state = new TableState(props);
            }
        }
        else
        {
            while (true)
            {
                if (pos >= chars.Length)
                    break;
                if (chars[pos] == '\r' && state.InnerTableRow)
                    break;
                if (!state.InTable)
                    break;
                // A nested row stops after columnCount cells and steps over one more character.
                // With no sprmTDefTable, columnCount is 0, so the row stops before its first cell.
                if (columnCount == cellIndex)
                {
                    pos++;
                    break;
                }
                pos = WriteParagraphRange(row, pos, tableSprms, widths, ref gridOffset, cellIndex, depth);
                cellIndex++;
                props = document.GetParagraphFormats().GetAt((long)pos);
                state = new TableState(props);
            }
        }

        context.GetRows().Add(row);
        // Steps past the row's end mark so the next row starts on fresh text.
        pos++;
        return pos;
    }

    /// <summary>
    /// Builds one cell, ending at the position SkipToNextVisibleChar finds. It applies the cell
    /// properties for cellIndex and advances the caller's gridOffset by this cell's span.
    /// </summary>
    protected int WriteParagraphRange(TableRow row, int position, TableSprmList tableSprms, short[] widths, ref int gridOffset, int cellIndex, uint depth)
    {
        int pos = position;
        TableCell cell = new TableCell();
        int cellEnd = SkipToNextVisibleChar(position, depth);

        if (tableSprms != null)
        {
            cell.SetProperties(new TableCellProperties());
            cell.GetProperties().ApplySprms(document, tableSprms, cellIndex, gridOffset, widths);
            gridOffset = gridOffset + cell.GetProperties().GridSpan().GetValue();
        }

        while (pos < cellEnd)
        {
            ItemList2 props = document.GetParagraphFormats().GetAt((long)pos);
            TableState state = new TableState(props);
            // Content at this depth or shallower becomes a paragraph; deeper content starts a
            // nested table, and pos jumps past it.
            if (state.TableDepth <= depth)
            {
                ParagraphWriter2 paragraph = new ParagraphWriter2();
                cell.GetChildren().Add(paragraph);
            }
            else
            {
                CellStyleContext nested = new CellStyleContext();
                cell.GetChildren().Add(nested);
                pos = AppendPropertyRuns(nested, pos, depth + 1u);
            }
        }

        row.GetCells().Add(cell);
        return pos;
    }

    /// <summary>
    /// Gathers every distinct boundary offset named in 0xD608 operands across the table's rows,
    /// then returns the gaps between consecutive sorted offsets: offsets 0, 1000 and 2500 give
    /// widths 1000 and 1500.
    /// </summary>
    protected short[] ReadTextLengths(int position, uint depth)
    {
        ArrayList offsets = new ArrayList();
        ArrayList lengths = new ArrayList();
        int pos = position;
        ItemList2 props = document.GetParagraphFormats().GetAt((long)pos);
        TableState state = new TableState(props);
        int end = FindParagraphEnd(pos, out pos, depth);
        Console.Out.WriteLine(string.Concat("", end));
        int previousEnd = -1;

        while (state.InTable)
        {
            foreach (Sprm sprm in props.GetItems())
            {
                if (sprm.GetOperation().GetCode() != 0xD608)
                    continue;

                byte[] operand = sprm.GetOperand();
                if (operand == null || operand.Length < 3)
                    continue;
                // Byte 2 holds the count, and 16-bit values start at byte 3. Each pass reads value
                // i and value i+1, so count is clamped to (length-5)/2. A length of 11 gives 3,
                // and the last read ends at byte 10.
                int count = operand[2];
                int maxCount = operand.Length >= 5 ? (operand.Length - 5) / 2 : 0;
                if (count > maxCount)
                    count = maxCount;
                for (int i = 0; i < count; i++)
                {
                    short left = BitConverter.ToInt16(operand, 3 + i * 2);
                    if (!offsets.Contains(left))
                        offsets.Add(left);
                    short right = BitConverter.ToInt16(operand, 3 + (i + 1) * 2);
                    if (!offsets.Contains(right))
                        offsets.Add(right);
                }
            }
            // If FindParagraphEnd returns the same end twice, no further row was found, so the
            // loop stops instead of repeating.
            if (end == previousEnd)
                break;
            previousEnd = end;
            props = document.GetParagraphFormats().GetAt((long)end);
            state = new TableState(props);
            end = FindParagraphEnd(pos, out pos, depth);
            Console.Out.WriteLine(string.Concat(new object[] { "", end, "", depth }));
        }

        offsets.Sort();
        for (int n = 0; n < offsets.Count - 1; n++)
        {
            lengths.Add((short)((short)offsets[n + 1] - (short)offsets[n]));
        }
        return (short[])lengths.ToArray(typeof(short));
    }

    /// <summary>
    /// Returns the position of the last row's closing mark and sets next to where scanning stopped,
    /// normally one past that mark. If the starting paragraph already ends a row or is outside any
    /// table, both stay at position.
    /// </summary>
    internal int FindParagraphEnd(int position, out int next, uint depth)
    {
        int pos = position;
        int end = pos;
        ItemList2 props = document.GetParagraphFormats().GetAt((long)pos);
        TableState state = new TableState(props);
        char[] chars = document.GetText().Chars;

        if (depth <= 1u)
        {
            while (!state.IsRowEnd && state.InTable)
            {
                // The scan stops at the last character at the latest, so it never reads past the
                // text.
                while (pos < chars.Length - 1 && chars[pos] != 7)
                    pos++;
                end = pos;
                props = document.GetParagraphFormats().GetAt((long)pos);
                state = new TableState(props);
                if (chars.Length - 1 <= pos)
                    break;
                pos++;
            }
        }
        else
        {
            while (true)
            {
                // A nested table ends at a paragraph flagged as an inner row end or outside the
                // table, once its depth is no deeper than the current one.
                if (state.InnerTableRow || !state.InTable)
                {
                    if (state.TableDepth <= depth)
                        break;
                }
                while (pos < chars.Length - 1 && chars[pos] != '\r')
                    pos++;
                end = pos;
                props = document.GetParagraphFormats().GetAt((long)pos);
                state = new TableState(props);
                if (chars.Length - 1 <= pos)
                    break;
                pos++;
            }
        }

        next = pos;
        return end;
    }

    protected int FindParagraphEnd(int position, uint depth)
    {
        int next;
        return FindParagraphEnd(position, out next, depth);
    }

    /// <summary>
    /// Returns one past the current cell's end. At depth 1 or less that end is the next character-7
    /// mark; when nested, it is the first paragraph flagged as an inner table cell. At the end of
    /// the text the result is the text length.
    /// </summary>
    protected int SkipToNextVisibleChar(int position, uint depth)
    {
        int pos = position;
        char[] chars = document.GetText().Chars;
        if (depth <= 1u)
        {
            while (pos < chars.Length - 1 && chars[pos] != 7)
                pos++;
            pos++;
            return pos;
        }

        ItemList2 props = document.GetParagraphFormats().GetAt((long)position);
        TableState state = new TableState(props);
        while (!state.InnerTableCell && pos < chars.Length - 1)
        {
            pos++;
            props = document.GetParagraphFormats().GetAt((long)pos);
            state = new TableState(props);
        }
        pos++;
        return pos;
    }

    public PieceTableReader()
    {
    }

    /// <summary>
    /// Reads table flags from a paragraph's sprms. Unset flags stay false and depth stays 0; when a
    /// code appears more than once, the later sprm wins.
    /// </summary>
    internal class TableState
    {
        public bool InTable;
        public bool IsRowEnd;
        public bool InnerTableRow;
        public bool InnerTableCell;
        public uint TableDepth;

        public TableState(ItemList2 props)
        {
            foreach (Sprm sprm in props.GetItems())
            {
                SprmEnum code = (SprmEnum)sprm.GetOperation().GetCode();
                switch (code)
                {
                    case SprmEnum.sprmPFTtp:
                        // Only the first operand byte is checked; the flag is true only when it
                        // equals 1.
                        IsRowEnd = sprm.GetOperand()[0] == 1;
                        break;
                    case SprmEnum.sprmPFInTable:
                        InTable = sprm.GetOperand()[0] == 1;
                        break;
                    case SprmEnum.sprmPFInnerTtp:
                        InnerTableRow = sprm.GetOperand()[0] == 1;
                        break;
                    case SprmEnum.sprmPFInnerTableCell:
                        InnerTableCell = sprm.GetOperand()[0] == 1;
                        break;
                    case SprmEnum.sprmPItap:
                        // The depth needs at least four operand bytes. Any depth above 0 marks the
                        // paragraph as in a table, but a later sprmPFInTable can still clear that.
                        TableDepth = BitConverter.ToUInt32(sprm.GetOperand(), 0);
                        if (TableDepth > 0u)
                            InTable = true;
                        break;
                }
            }
        }
    }
}
