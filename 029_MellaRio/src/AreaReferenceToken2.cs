/*
 * Turns a formula token that names columns of a table region on a sheet into either a plain area
 * reference or formula text. The 16-bit extern index at offset 2 is resolved through the
 * workbook's extern sheets to a book and a sheet. The 32-bit id at offset 6 finds the region on
 * that sheet, and the 16-bit column indexes at offsets 10 and 12 count from the region's first
 * column. Bind yields an AreaReferenceToken or the shared reference error. Shift and GetValues
 * re-bind on every call before delegating, so their results follow the region's current bounds.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class AreaReferenceToken2 : FormulaToken2
{
    /// <summary>
    /// Nothing is decoded here, so each method reads the same fields again from Data at Offset.
    /// </summary>
    public AreaReferenceToken2(byte[] data, int offset)
        : base(data, offset, 14)
    {
    }

    /// <summary>
    /// The mode is Reference for every cell, whatever the token's bytes hold.
    /// </summary>
    public override OperandKind GetMode(FormulaEvaluationCell cell)
    {
        return OperandKind.Reference;
    }

    /// <summary>
    /// Returns the reference error at the first failed check: the extern entry points at another
    /// book, the sheet index is out of range, no region has the id, or the byte at offset 5 has
    /// either of its 0x30 bits set.
    /// </summary>
    public override IRangeFormatter Bind(FormulaEvaluationCell cell)
    {
        byte[] data = Data;
        int offset = Offset;
        WorkbookContext context = cell.Table;
        int externIndex = BitConverter.ToUInt16(data, offset + 2);
        int bookIndex = context.GetExternSheets().GetBookIndex(externIndex);
        int sheetIndex = context.GetExternSheets().GetSheetIndex(externIndex);

        if (bookIndex != context.GetSelfBookIndex())
            return ErrorToken.RefError;
        if (sheetIndex < 0 || sheetIndex > context.Count)
            return ErrorToken.RefError;

        ushort flags = BitConverter.ToUInt16(data, offset + 4);
        int tableId = BitConverter.ToInt32(data, offset + 6);
        SheetRegion table = context.GetSheet(sheetIndex).GetTables().FindById(tableId);
        if (table == null)
            return ErrorToken.RefError;
        if ((data[offset + 5] & 0x30) != 0)
            return ErrorToken.RefError;

        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        // Column indexes are region-relative, so an index at or past the region's column count
        // names no column.
        if (firstColumn >= table.Cells().Count)
            return ErrorToken.RefError;

        // Example: a region starting at column 3 with relative columns 1 and 2 gives absolute
        // columns 4 and 5.
        firstColumn = table.FirstColumn() + firstColumn;
        lastColumn = table.FirstColumn() + lastColumn;
        int firstRow = table.FirstRow();
        int lastRow = table.LastRow();
        // The low two bits of flags give columnFlags and bits 2 to 6 give rowType; for example,
        // flags 0x21 gives columnFlags 1 and rowType 8.
        int columnFlags = flags & 3;
        int rowType = (flags >> 2) & 0x1F;

        // With rowType 8 the region must report IsFolded, and the area shrinks to its last row.
        if (rowType == 8)
        {
            if (!table.IsFolded())
                return ErrorToken.RefError;
            firstRow = lastRow = table.LastRow();
        }
        else if (rowType == 16)
        {
            firstRow = lastRow = cell.Row;
        }
        else
        {
            if (table.IsUnitScale())
                firstRow++;
            if (table.IsCollapsed())
                lastRow--;
            if (columnFlags == 0)
            {
                firstColumn = table.FirstColumn();
                lastColumn = table.LastColumn();
            }
        }

        // The result's sheet comes from ResolveSheet on the extern index, not from the sheetIndex
        // checked above.
        return new AreaReferenceToken(new CellRange3(context.GetExternSheets().ResolveSheet(externIndex), firstRow, firstColumn, lastRow, lastColumn));
    }

    /// <summary>
    /// The token's bytes are left unchanged; the bound area, or on failure the error token, is what
    /// gets shifted.
    /// </summary>
    public override IRangeFormatter Shift(int rowOffset, int columnOffset, FormulaEvaluationCell cell)
    {
        return Bind(cell).Shift(rowOffset, columnOffset, cell);
    }

    /// <summary>
    /// Values are read from a fresh bind against the given cell.
    /// </summary>
    public virtual IRowCollection GetValues(FormulaEvaluationCell cell, OperandKind kind)
    {
        return Bind(cell).GetValues(cell, kind);
    }

    /// <summary>
    /// Repeats Bind's lookups, but each failed check writes a string looked up with the same key
    /// and returns, in place of the error. The text takes one of three shapes, chosen by rowType
    /// and then columnFlags.
    /// </summary>
    public override void AppendFormula(StringBuilder builder, FormulaEvaluationCell cell)
    {
        int stringKey = 15;
        byte[] data = Data;
        int offset = Offset;
        WorkbookContext context = cell.Table;
        int externIndex = BitConverter.ToUInt16(data, offset + 2);
        int bookIndex = context.GetExternSheets().GetBookIndex(externIndex);
        int sheetIndex = context.GetExternSheets().GetSheetIndex(externIndex);

        if (bookIndex != context.GetSelfBookIndex())
        {
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
            return;
        }
        if (sheetIndex < 0 || sheetIndex > context.Count)
        {
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
            return;
        }

        ushort flags = BitConverter.ToUInt16(data, offset + 4);
        int tableId = BitConverter.ToInt32(data, offset + 6);
        SheetRegion table = context.GetSheet(sheetIndex).GetTables().FindById(tableId);
        if (table == null || (data[offset + 5] & 0x30) != 0)
        {
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
            return;
        }

        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        if (firstColumn >= table.Cells().Count)
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
        // An out-of-range last column falls back to the first, so only one column name is written.
        if (lastColumn >= table.Cells().Count)
            lastColumn = firstColumn;

        int columnFlags = flags & 3;
        int rowType = (flags >> 2) & 0x1F;

        // The display name and two opening brackets come first. Then the first column name is
        // written and, if different, the last, each framed by looked-up strings. Line breaks in
        // names go through ReplaceNewLines.
        if (rowType == 8)
        {
            builder.Append(table.DisplayName());
            builder.Append('[');
            builder.Append('[');
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
            builder.Append(ReferenceFormatter.ReplaceNewLines(table.Cells().GetItem(firstColumn).GetName()));
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
            if (lastColumn != firstColumn)
            {
                builder.Append(RecordTableEnumerator.GetString("", stringKey));
                builder.Append(ReferenceFormatter.ReplaceNewLines(table.Cells().GetItem(lastColumn).GetName()));
                builder.Append(RecordTableEnumerator.GetString("", stringKey));
            }
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
            return;
        }

        // This branch writes exactly the same text as the rowType 8 branch.
        if (rowType == 16)
        {
            builder.Append(table.DisplayName());
            builder.Append('[');
            builder.Append('[');
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
            builder.Append(ReferenceFormatter.ReplaceNewLines(table.Cells().GetItem(firstColumn).GetName()));
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
            if (lastColumn != firstColumn)
            {
                builder.Append(RecordTableEnumerator.GetString("", stringKey));
                builder.Append(ReferenceFormatter.ReplaceNewLines(table.Cells().GetItem(lastColumn).GetName()));
                builder.Append(RecordTableEnumerator.GetString("", stringKey));
            }
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
            return;
        }

        // With columnFlags 0 only the display name and one looked-up string are written, with no
        // column names.
        if (columnFlags == 0)
        {
            builder.Append(table.DisplayName());
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
            return;
        }

        // The display name is left out only when the evaluating cell is on the same sheet and
        // within the region's rows and columns, bounds included.
        bool sameSheet = cell.Index == sheetIndex;
        if (!sameSheet
            || cell.Row < table.FirstRow()
            || cell.Row > table.LastRow()
            || cell.Column < table.FirstColumn()
            || cell.Column > table.LastColumn())
        {
            builder.Append(table.DisplayName());
        }

        builder.Append('[');
        // Two distinct columns get an inner bracket pair with a looked-up separator between the
        // names. A single column is written bare inside the outer brackets.
        if (firstColumn != lastColumn)
        {
            builder.Append('[');
            builder.Append(ReferenceFormatter.ReplaceNewLines(table.Cells().GetItem(firstColumn).GetName()));
            builder.Append(RecordTableEnumerator.GetString("", stringKey));
            builder.Append(ReferenceFormatter.ReplaceNewLines(table.Cells().GetItem(lastColumn).GetName()));
            builder.Append(']');
        }
        else
        {
            builder.Append(ReferenceFormatter.ReplaceNewLines(table.Cells().GetItem(firstColumn).GetName()));
        }
        builder.Append(']');
    }
}
