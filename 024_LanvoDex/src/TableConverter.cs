/*
 * Turns a document's table paragraphs into a tree of ResourceMap tables, ElementList rows and
 * ContentBlock cells. Positions are character indexes into the document text, and the same index
 * is used to look up that position's paragraph properties. WriteTable reads the column widths and
 * the first row's properties, then calls WriteRows once per row. WriteRows calls WriteCell once
 * per cell, and a cell that holds paragraphs at a deeper nesting level calls WriteTable again with
 * level + 1. Level 1 rows end at cell marks; deeper levels rely on paragraph marks and the
 * inner-table flags. Document must be set before any conversion call.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class TableConverter
{
    /// <summary>
    /// At the outer level a cell ends at this character; nested levels use ParagraphMark.
    /// </summary>
    private const char CellMark = '\a';
    private const char ParagraphMark = '\r';
    private const int HugePropertiesOpcode = 25707;
    private const int DefineTableOpcode = 54792;

    private DocumentMetadata metadata;
    /// <summary>
    /// Supplies the text, paragraph properties, table properties and data stream that every scan
    /// and conversion reads.
    /// </summary>
    private CellContext document;

    public CellContext Document
    {
        get { return document; }
        set { document = value; }
    }

    public DocumentMetadata Metadata
    {
        get { return metadata; }
        set { metadata = value; }
    }

    /// <summary>
    /// Keeps each table-category property of the paragraph. For the HugePropertiesOpcode property,
    /// the first four bytes of the operand are an offset into the data stream, and the properties
    /// stored there are appended to the same stream.
    /// </summary>
    internal PropertyStream CollectRows(ParagraphProperties2 paragraph)
    {
        PropertyStream properties = new PropertyStream();
        foreach (PropertyReader reader in paragraph.GetSprms())
        {
            if (reader.GetOperation().Category() == SprmOperation.SgcType.Table)
            {
                properties.GetItems().Add(reader);
            }
            else if (reader.GetOperation().Encode() == HugePropertiesOpcode)
            {
                // This moves the shared data stream reader, so anything else reading that stream
                // sees the new position.
                document.GetDataStream().GetReader().BaseStream.Position = (long)BitConverter.ToUInt32(reader.GetOperand(), 0);
                properties.Read(document.GetDataStream().GetReader());
            }
        }
        return properties;
    }

    /// <summary>
    /// Returns the position just after the last row written. The row properties come from the
    /// paragraph at the end position of the first row, which ResolveCellEnd finds.
    /// </summary>
    internal int WriteTable(ResourceMap table, int start, uint level)
    {
        int position = start;
        ParagraphTableFlags flags = new ParagraphTableFlags(document.GetParagraphs().GetAt((long)position));
        short[] widths = ReadCellBoundaries(position, level);
        int cellEnd = ResolveCellEnd(position, level);
        PropertyStream properties = CollectRows(document.GetParagraphs().GetAt((long)cellEnd));
        table.SetColumnWidths(new ColumnWidths(widths));
        table.SetBorders(new BorderStyle3());
        table.GetBorders().Apply(document, properties.GetItems());

        // The outer level goes on while paragraphs are in a table. Deeper levels go on while the
        // depth stays at or above level, so the first shallower paragraph ends the nested table.
        if (level <= 1u)
        {
            while (flags.InTable)
            {
                position = WriteRows(table, position, widths, level);
                flags = new ParagraphTableFlags(document.GetParagraphs().GetAt((long)position));
            }
        }
        else
        {
            while (flags.ItapLevel >= level)
            {
                position = WriteRows(table, position, widths, level);
                flags = new ParagraphTableFlags(document.GetParagraphs().GetAt((long)position));
            }
        }
        return position;
    }

    /// <summary>
    /// Only the first sprmTDefTable item counts, and its decoded column list gives the result. If
    /// there is no such item the result is 0.
    /// </summary>
    internal int CountTableColumns(PropertyStream properties)
    {
        foreach (PropertyReader reader in properties.GetItems())
        {
            SprmEnum sprm = (SprmEnum)reader.GetOperation().Encode();
            if (sprm == SprmEnum.sprmTDefTable)
            {
                TableDefinition definition = new TableDefinition();
                BinaryReader operandReader = new BinaryReader(new MemoryStream(reader.GetOperand()));
                definition.Read(operandReader);
                return definition.GetColumns().Count;
            }
        }
        return 0;
    }

    /// <summary>
    /// Writes one row and returns the position after its terminator. The row format is built from
    /// the properties at the row's end and from the table property commands in the range [cellEnd,
    /// cellEnd + 1).
    /// </summary>
    protected int WriteRows(ResourceMap table, int start, short[] widths, uint level)
    {
        int position = start;
        ParagraphTableFlags flags = new ParagraphTableFlags(document.GetParagraphs().GetAt((long)position));
        ElementList row = new ElementList();
        int cellEnd = ResolveCellEnd(position, level);
        ParagraphProperties2 endParagraph = document.GetParagraphs().GetAt((long)cellEnd);
        PropertyStream properties = CollectRows(endParagraph);
        int columnCount = 0;
        PropertyCommand[] commands = document.GetTableProperties().GetRange((long)cellEnd, (long)(cellEnd + 1));

        if (properties != null)
        {
            row.SetRowFormat(new TableRowFormat());
            row.GetRowFormat().ApplyProperties(document, properties, commands);
            columnCount = CountTableColumns(properties);
        }

        int cellSpan = 0;
        int cellIndex = 0;
        char[] text = document.GetText().Chars;
        if (level <= 1u)
        {
            // A cell mark whose paragraph is flagged as a row end is the row terminator, so it
            // stops the loop and is not written as a cell.
            while (position < text.Length && !(text[position] == CellMark && flags.IsTableRow) && flags.InTable)
            {
                position = WriteCell(row, position, properties, widths, ref cellSpan, cellIndex, level);
                cellIndex++;
                flags = new ParagraphTableFlags(document.GetParagraphs().GetAt((long)position));
            }
        }
        else
        {
            while (position < text.Length && !(text[position] == ParagraphMark && flags.IsInnerTableRow) && flags.InTable)
            {
                // At nested levels the column count from the table definition caps the number of
                // cells. With 3 columns, cells 0 to 2 are written and the check at index 3 skips
                // one character and stops. With no definition the count is 0, so the row gets no
                // cells.
                if (columnCount == cellIndex)
                {
                    position++;
                    break;
                }
                position = WriteCell(row, position, properties, widths, ref cellSpan, cellIndex, level);
                cellIndex++;
                flags = new ParagraphTableFlags(document.GetParagraphs().GetAt((long)position));
            }
        }

        table.GetRows().Add(row);
        // Skips the row terminator so the next row starts on its first cell.
        position++;
        return position;
    }

    /// <summary>
    /// cellSpan is a running total of the columns spanned so far in the row and is passed by
    /// reference, so each cell knows its starting column. If the first cell spans 2, the second
    /// cell is given cellSpan 2.
    /// </summary>
    protected int WriteCell(ElementList row, int start, PropertyStream properties, short[] widths, ref int cellSpan, int cellIndex, uint level)
    {
        int position = start;
        ContentBlock cell = new ContentBlock();
        // One past the end of this cell, whether that end is the cell mark or the inner cell
        // paragraph.
        int cellEnd = AdvancePastCell(start, level);

        if (properties != null)
        {
            cell.SetStyle(new TableCellConverter());
            cell.GetStyle().ApplyCellProperties(document, properties, cellIndex, cellSpan, widths);
            cellSpan = cellSpan + cell.GetStyle().CellSpan.GetCount();
        }

        while (position < cellEnd)
        {
            ParagraphTableFlags flags = new ParagraphTableFlags(document.GetParagraphs().GetAt((long)position));
            // A paragraph at or below this level belongs to the cell itself. A deeper one starts a
            // nested table, which is written by recursion and returns the position after that
            // table.
            if (flags.ItapLevel <= level)
            {
                ParagraphWriter paragraph = new ParagraphWriter();
                cell.GetChildren().Add(paragraph);
            }
            else
            {
                ResourceMap nestedTable = new ResourceMap();
                cell.GetChildren().Add(nestedTable);
                position = WriteTable(nestedTable, position, level + 1u);
            }
        }

        row.GetItems().Add(cell);
        return position;
    }

    /// <summary>
    /// Walks the table row by row and gathers every distinct boundary position from the
    /// DefineTableOpcode operands. It sorts them and returns the gaps between neighbouring
    /// boundaries as widths, so boundaries 0, 1440 and 2880 give widths 1440 and 1440.
    /// </summary>
    protected short[] ReadCellBoundaries(int start, uint level)
    {
        ArrayList boundaries = new ArrayList();
        ArrayList widths = new ArrayList();
        int next = start;
        int index = start;
        ParagraphProperties2 paragraph = document.GetParagraphs().GetAt((long)next);
        ParagraphTableFlags flags = new ParagraphTableFlags(paragraph);
        int cellEnd = ScanCellEnd(next, out next, level);
        Console.Out.WriteLine(string.Concat("", cellEnd));

        while (flags.InTable)
        {
            foreach (PropertyReader reader in paragraph.GetSprms())
            {
                if (reader.GetOperation().Encode() != DefineTableOpcode)
                {
                    continue;
                }
                byte[] operand = reader.GetOperand();
                if (operand == null || operand.Length < 3)
                {
                    continue;
                }
                // Byte 2 holds the count, and the boundaries start at byte 3. Reading cell i also
                // reads boundary i + 1, so the count is capped at (Length - 5) / 2. For an operand
                // of length 11 that gives 3, and the last read uses bytes 9 and 10.
                int count = Math.Min((int)operand[2], (operand.Length - 5) / 2);
                for (int i = 0; i < count; i++)
                {
                    short left = BitConverter.ToInt16(reader.GetOperand(), 3 + i * 2);
                    // Contains compares the boxed shorts by value, so a boundary shared by several
                    // rows is stored once.
                    if (!boundaries.Contains(left))
                    {
                        boundaries.Add(left);
                    }
                    short right = BitConverter.ToInt16(reader.GetOperand(), 3 + (i + 1) * 2);
                    if (!boundaries.Contains(right))
                    {
                        boundaries.Add(right);
                    }
                }
            }

            int previousIndex = index;
            int previousCellEnd = cellEnd;
            int previousNext = next;
            // Moves on to the next row: the flags come from the paragraph at the previous row end,
            // and scanning resumes from the position after it.
            index = cellEnd;
            paragraph = document.GetParagraphs().GetAt((long)index);
            flags = new ParagraphTableFlags(paragraph);
            cellEnd = ScanCellEnd(next, out next, level);
            Console.Out.WriteLine(string.Concat(new object[] { "", cellEnd, "", level }));
            // Stops when nothing has moved, which happens when a scan at the end of the text
            // returns the same positions again.
            if (index == previousIndex && cellEnd == previousCellEnd && next == previousNext)
            {
                break;
            }
        }

        // Sorting works because every element is a boxed short.
        boundaries.Sort();
        for (int n = 0; n < boundaries.Count - 1; n++)
        {
            widths.Add((short)((short)boundaries[n + 1] - (short)boundaries[n]));
        }
        return (short[])widths.ToArray(typeof(short));
    }

    /// <summary>
    /// Returns the position of the last terminator found for the row and sets next to the position
    /// after it. At the last character of the text, next is that character's index. The outer level
    /// scans cell marks until the paragraph at a mark is a row end or is not in a table. Deeper
    /// levels scan paragraph marks instead.
    /// </summary>
    internal int ScanCellEnd(int start, out int next, uint level)
    {
        int position = start;
        int cellEnd = position;
        ParagraphTableFlags flags = new ParagraphTableFlags(document.GetParagraphs().GetAt((long)position));
        char[] chars = document.GetText().Chars;

        if (level <= 1u)
        {
            while (!flags.IsTableRow && flags.InTable)
            {
                while (chars[position] != CellMark && chars.Length - 1 != position)
                {
                    position++;
                }
                cellEnd = position;
                flags = new ParagraphTableFlags(document.GetParagraphs().GetAt((long)position));
                // The loop stops here without stepping forward, so next never goes past the last
                // index.
                if (chars.Length - 1 == position)
                {
                    break;
                }
                position++;
            }
        }
        else
        {
            // The ItapLevel > level test keeps scanning through paragraphs that belong to tables
            // nested deeper than this one.
            while ((!flags.IsInnerTableRow && flags.InTable) || flags.ItapLevel > level)
            {
                while (chars[position] != ParagraphMark && chars.Length - 1 != position)
                {
                    position++;
                }
                cellEnd = position;
                flags = new ParagraphTableFlags(document.GetParagraphs().GetAt((long)position));
                if (chars.Length - 1 == position)
                {
                    break;
                }
                position++;
            }
        }

        next = position;
        return cellEnd;
    }

    /// <summary>
    /// Gives only the end position and drops the next position.
    /// </summary>
    protected int ResolveCellEnd(int start, uint level)
    {
        int next;
        return ScanCellEnd(start, out next, level);
    }

    /// <summary>
    /// At the outer level this returns one past the next cell mark, or the text length if no mark
    /// is found. Deeper levels look for the first position at or after start whose paragraph is
    /// flagged as an inner cell and return one past it.
    /// </summary>
    protected int AdvancePastCell(int start, uint level)
    {
        int position = start;
        if (level <= 1u)
        {
            char[] chars = document.GetText().Chars;
            while (position < chars.Length - 1 && chars[position] != CellMark)
            {
                position++;
            }
            position++;
            return position;
        }

        int lastPosition = document.GetText().Chars.Length - 1;
        ParagraphTableFlags flags = new ParagraphTableFlags(document.GetParagraphs().GetAt((long)start));
        while (!flags.IsInnerTableCell && position < lastPosition)
        {
            position++;
            flags = new ParagraphTableFlags(document.GetParagraphs().GetAt((long)position));
        }
        position++;
        return position;
    }

    /// <summary>
    /// Reads the table-related flags from one paragraph's properties. A flag whose property is
    /// absent stays false or 0, and when a property appears more than once the last one wins.
    /// </summary>
    internal class ParagraphTableFlags
    {
        public bool InTable;
        public bool IsTableRow;
        public bool IsInnerTableRow;
        public bool IsInnerTableCell;
        public uint ItapLevel;

        public ParagraphTableFlags(ParagraphProperties2 paragraph)
        {
            foreach (PropertyReader reader in paragraph.GetSprms())
            {
                SprmEnum sprm = (SprmEnum)reader.GetOperation().Encode();
                switch (sprm)
                {
                    case SprmEnum.sprmPFTtp:
                        IsTableRow = reader.GetOperand()[0] == 1;
                        break;
                    case SprmEnum.sprmPFInTable:
                        InTable = reader.GetOperand()[0] == 1;
                        break;
                    case SprmEnum.sprmPFInnerTtp:
                        IsInnerTableRow = reader.GetOperand()[0] == 1;
                        break;
                    case SprmEnum.sprmPFInnerTableCell:
                        IsInnerTableCell = reader.GetOperand()[0] == 1;
                        break;
                    case SprmEnum.sprmPItap:
                        // The depth is read from four operand bytes. Any depth above 0 forces
                        // InTable, but an sprmPFInTable that comes later can still clear it.
                        ItapLevel = BitConverter.ToUInt32(reader.GetOperand(), 0);
                        if (ItapLevel > 0u)
                        {
                            InTable = true;
                        }
                        break;
                }
            }
        }
    }
}
