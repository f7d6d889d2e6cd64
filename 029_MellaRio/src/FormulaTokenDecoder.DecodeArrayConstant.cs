/*
 * Rebuilds formula text in R1C1 form from a binary token buffer, writing into the shared
 * formulaText builder. Array constants are read at the shared arrayEnd cursor, which this code
 * only advances, so successive constants are consumed in order. The positions list holds offsets
 * into formulaText where recent items begin: DecodeArrayConstant pushes onto it, ApplyTokenSpan
 * reads its last entry, and WriteArrayRows reads and pops its last entries. The reference decoders
 * share one layout: 32-bit rows, 14-bit columns, and flag bits in the high byte of each column
 * field, where a clear 0x80 marks an absolute row and a clear 0x40 an absolute column.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaTokenDecoder
{
    /// <summary>
    /// Writes one array constant as {a,b;c,d}. The data holds a 32-bit column count, then a 32-bit
    /// row count, then each cell as a type byte followed by its value. Commas go between columns
    /// and semicolons between rows, so 2 columns and 1 row holding doubles 1 and 2 give {1,2}. The
    /// opening brace's offset is recorded first so later steps can find where the constant starts.
    /// </summary>
    private void DecodeArrayConstant(byte[] data, ArrayList positions)
    {
        positions.Add(formulaText.Length);
        formulaText.Append('{');
        int columnCount = BitConverter.ToInt32(data, arrayEnd);
        arrayEnd += 4;
        int rowCount = BitConverter.ToInt32(data, arrayEnd);
        arrayEnd += 4;
        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                bool isLastColumn = column == columnCount - 1;
                // Cell sizes, type byte included: 0 is a double (9 bytes), 1 is text (3 plus 2 per
                // character), 2 is a boolean (2), and 4 is a code byte passed to
                // CodeConverter.ByteToText (5).
                byte valueType = data[arrayEnd];
                switch (valueType)
                {
                    case 0:
                        arrayEnd++;
                        formulaText.Append(BitConverter.ToDouble(data, arrayEnd));
                        arrayEnd += 8;
                        if (!isLastColumn)
                            formulaText.Append(',');
                        break;
                    case 1:
                        arrayEnd++;
                        // The 16-bit value counts UTF-16 characters, not bytes, so a count of 3
                        // consumes 2 + 6 bytes after the type byte. Empty text writes nothing but
                        // still skips the count field.
                        int length = BitConverter.ToUInt16(data, arrayEnd);
                        if (length == 0)
                        {
                            arrayEnd += 2;
                        }
                        else
                        {
                            formulaText.Append("");
                            string text = Encoding.Unicode.GetString(data, arrayEnd + 2, length * 2);
                            arrayEnd += 2 + length * 2;
                            formulaText.Append(text);
                            formulaText.Append("");
                        }
                        if (!isLastColumn)
                            formulaText.Append(',');
                        break;
                    case 2:
                        // Only a value byte of exactly 1 is true, and StringBuilder writes the
                        // bool as True or False.
                        formulaText.Append(data[arrayEnd + 1] == 1);
                        if (!isLastColumn)
                            formulaText.Append(',');
                        arrayEnd += 2;
                        break;
                    case 4:
                        formulaText.Append(CodeConverter.ByteToText(data[arrayEnd + 1]));
                        if (!isLastColumn)
                            formulaText.Append(',');
                        // Only the byte after the type byte is used; the remaining three are
                        // skipped so the cell spans 5 bytes.
                        arrayEnd += 5;
                        break;
                }
            }
            if (row != rowCount - 1)
                formulaText.Append(';');
        }
        formulaText.Append('}');
    }

    /// <summary>
    /// Advances the caller's token cursor past one token whose type is the byte at position. Type 4
    /// is variable length: after skipping 3 bytes, the 16-bit value found there is added, so
    /// position 10 with a value of 5 at byte 13 ends at 18. Type 16 also inserts at the most
    /// recently recorded offset and appends at the end. Every other type is 3 bytes long.
    /// </summary>
    private void ApplyTokenSpan(byte[] data, ref int position, ArrayList positions)
    {
        byte tokenType = data[position];
        if (tokenType == 4)
        {
            position = position + 3;
            int length = BitConverter.ToUInt16(data, position);
            position = position + length;
            return;
        }
        if (tokenType == 16)
        {
            // Requires at least one recorded offset, because an empty list makes the index -1 and
            // the ArrayList indexer throws.
            int start = (int)positions[positions.Count - 1];
            formulaText.Insert(start, "");
            formulaText.Append("");
            position = position + 3;
            return;
        }
        position = position + 3;
    }

    /// <summary>
    /// Turns a zero-based column index byte into letters, one letter below 26 and two otherwise. 25
    /// gives Z, 26 gives AA (a quotient of 1 maps to 'A' through +64), 27 gives AB, and 255 gives
    /// IV. Because a byte divided by 26 is at most 9, three letters never arise.
    /// </summary>
    private void AppendColumnLetters(byte value, StringBuilder builder)
    {
        byte high = (byte)(value / 26);
        byte low = (byte)(value % 26);
        if (high > 0)
        {
            char first = (char)(high + 64);
            char second = (char)(low + 65);
            builder.Append(first);
            builder.Append(second);
            return;
        }
        builder.Append((char)(low + 65));
    }

    /// <summary>
    /// Reads a 16-bit index at offset and has ReferenceCodec.FormatReference turn it into text
    /// using the current formulaContext.
    /// </summary>
    private string ReadSheetName(byte[] data, int offset)
    {
        int index = BitConverter.ToUInt16(data, offset);
        return ReferenceCodec.FormatReference(index, formulaContext, 0, null);
    }

    /// <summary>
    /// Formats a 12-byte area. The first and last rows are 32-bit values at 0 and 4, the first and
    /// last columns are 14-bit values at 8 and 10, and each corner's flags sit in the byte after
    /// its column. Absolute parts print 1-based; relative parts print a bracketed offset that is
    /// omitted when zero. In relativeMode the stored value is the offset itself; otherwise
    /// rowOffset or columnOffset is subtracted, so relative row 5 with rowOffset 3 prints R[2],
    /// while absolute row 5 prints R6.
    /// </summary>
    private string DecodeCellRangeReference(byte[] data, int offset, int rowOffset, int columnOffset, bool relativeMode)
    {
        int firstRow = BitConverter.ToInt32(data, offset);
        int lastRow = BitConverter.ToInt32(data, offset + 4);
        int firstColumn = ReferenceCodec.ReadUInt14(data, offset + 8);
        int lastColumn = ReferenceCodec.ReadUInt14(data, offset + 10);
        StringBuilder result = new StringBuilder();
        bool firstRowAbsolute = (data[offset + 9] & 128) == 0;
        bool firstColumnAbsolute = (data[offset + 9] & 64) == 0;
        bool lastRowAbsolute = (data[offset + 11] & 128) == 0;
        bool lastColumnAbsolute = (data[offset + 11] & 64) == 0;

        // Rows 0 through 1048575 (2^20 − 1) span every row, so only columns are written. This test
        // runs before the whole-row one, so an area spanning both prints as columns.
        if (firstRow == 0 && lastRow == 1048575)
        {
            result.Append('C');
            if (firstColumnAbsolute)
                result.Append(firstColumn + 1);
            else if (relativeMode)
            {
                if (firstColumn != 0)
                    result.Append('[').Append(firstColumn).Append(']');
            }
            else if (firstColumn - columnOffset != 0)
                result.Append('[').Append(firstColumn - columnOffset).Append(']');

            result.Append(':').Append('C');
            if (lastColumnAbsolute)
                result.Append(lastColumn + 1);
            else if (relativeMode)
            {
                if (lastColumn != 0)
                    result.Append('[').Append(lastColumn).Append(']');
            }
            else if (lastColumn - columnOffset != 0)
                result.Append('[').Append(lastColumn - columnOffset).Append(']');
            return result.ToString();
        }

        // Columns 0 through 16383 (2^14 − 1) span every column, so only rows are written.
        if (firstColumn == 0 && lastColumn == 16383)
        {
            result.Append('R');
            if (firstRowAbsolute)
                result.Append(firstRow + 1);
            else if (relativeMode)
            {
                if (firstRow != 0)
                    result.Append('[').Append(firstRow).Append(']');
            }
            else if (firstRow - rowOffset != 0)
                result.Append('[').Append(firstRow - rowOffset).Append(']');

            result.Append(':').Append('R');
            if (lastRowAbsolute)
                result.Append(lastRow + 1);
            else if (relativeMode)
            {
                if (lastRow != 0)
                    result.Append('[').Append(lastRow).Append(']');
            }
            else if (lastRow - rowOffset != 0)
                result.Append('[').Append(lastRow - rowOffset).Append(']');
            return result.ToString();
        }

        result.Append('R');
        if (firstRowAbsolute)
            result.Append(firstRow + 1);
        else
        {
            if (!relativeMode)
                firstRow -= rowOffset;
            if (firstRow != 0)
                result.Append('[').Append(firstRow).Append(']');
        }

        result.Append('C');
        if (firstColumnAbsolute)
            result.Append(firstColumn + 1);
        else
        {
            if (!relativeMode)
                firstColumn -= columnOffset;
            if (firstColumn != 0)
                result.Append('[').Append(firstColumn).Append(']');
        }

        result.Append(':').Append('R');
        if (lastRowAbsolute)
            result.Append(lastRow + 1);
        else
        {
            if (!relativeMode)
                lastRow -= rowOffset;
            if (lastRow != 0)
                result.Append('[').Append(lastRow).Append(']');
        }

        result.Append('C');
        if (lastColumnAbsolute)
            result.Append(lastColumn + 1);
        else
        {
            if (!relativeMode)
                lastColumn -= columnOffset;
            if (lastColumn != 0)
                result.Append('[').Append(lastColumn).Append(']');
        }
        return result.ToString();
    }

    /// <summary>
    /// Formats one cell from a row at rowPosition and a 14-bit column at columnPosition, whose high
    /// byte holds the flags. Relative values print as stored, not shifted; the offsets only decide
    /// whether the stored value has wrapped. Absolute values print 1-based.
    /// </summary>
    private string DecodeRelativeReference(byte[] data, int rowPosition, int columnPosition, int rowOffset, int columnOffset)
    {
        StringBuilder result = new StringBuilder();
        result.Append('R');
        if ((data[columnPosition + 1] & 128) != 0)
        {
            result.Append('[');
            int row = BitConverter.ToInt32(data, rowPosition);
            // A relative row whose sum with rowOffset passes 1048575 is made negative by
            // subtracting 2^20, so stored 1048575 with rowOffset 2 prints R[-1].
            if (row + rowOffset <= 1048575)
                result.Append(row);
            else
                result.Append(row - 1048575 - 1);
            result.Append(']');
        }
        else
        {
            result.Append(BitConverter.ToInt32(data, rowPosition) + 1);
        }

        result.Append('C');
        if ((data[columnPosition + 1] & 64) != 0)
        {
            int column = ReferenceCodec.ReadUInt14(data, columnPosition);
            // Columns wrap the same way at 2^14, so stored 16383 with columnOffset 5 becomes -1.
            if (column + columnOffset > 16383)
                column = column - 16383 - 1;
            result.Append('[');
            result.Append(column);
            result.Append(']');
        }
        else
        {
            result.Append(ReferenceCodec.ReadUInt14(data, columnPosition) + 1);
        }
        return result.ToString();
    }

    /// <summary>
    /// Formats a 12-byte area in the same layout as DecodeCellRangeReference, but relative parts
    /// come from stored values instead of subtracting rowOffset and columnOffset. Here the
    /// whole-row case is tested before the whole-column case.
    /// </summary>
    private string DecodeAreaReference(byte[] data, int offset, int rowOffset, int columnOffset)
    {
        int firstRow = BitConverter.ToInt32(data, offset);
        int lastRow = BitConverter.ToInt32(data, offset + 4);
        int firstColumn = ReferenceCodec.ReadUInt14(data, offset + 8);
        int lastColumn = ReferenceCodec.ReadUInt14(data, offset + 10);
        StringBuilder result = new StringBuilder();
        bool firstRowAbsolute = (data[offset + 9] & 128) == 0;
        bool firstColumnAbsolute = (data[offset + 9] & 64) == 0;
        bool lastRowAbsolute = (data[offset + 11] & 128) == 0;
        bool lastColumnAbsolute = (data[offset + 11] & 64) == 0;

        // In the whole-row form, relative rows print as signed 16-bit values read at the row
        // fields, so 65535 in those two bytes prints as -1.
        if (firstColumn == 0 && lastColumn == 16383)
        {
            result.Append('R');
            if (firstRowAbsolute)
                result.Append(firstRow + 1);
            else
                result.Append('[').Append(BitConverter.ToInt16(data, offset)).Append(']');

            result.Append(':').Append('R');
            if (lastRowAbsolute)
                result.Append(lastRow + 1);
            else
                result.Append('[').Append(BitConverter.ToInt16(data, offset + 2)).Append(']');
            return result.ToString();
        }

        // In the whole-column form, relative columns wrap past 16383 as in
        // DecodeRelativeReference.
        if (firstRow == 0 && lastRow == 1048575)
        {
            result.Append('C');
            if (firstColumnAbsolute)
                result.Append(firstColumn + 1);
            else
            {
                int column = ReferenceCodec.ReadUInt14(data, offset + 8);
                if (column + columnOffset > 16383)
                    column = column - 16383 - 1;
                result.Append('[').Append(column).Append(']');
            }

            // When both ends are the same column with the same absoluteness, a single C part is
            // written with no range.
            if (lastColumnAbsolute == firstColumnAbsolute && firstColumn == lastColumn)
                return result.ToString();

            result.Append(':').Append('C');
            if (lastColumnAbsolute)
                result.Append(lastColumn + 1);
            else
            {
                int column = ReferenceCodec.ReadUInt14(data, offset + 10);
                if (column + columnOffset > 16383)
                    column = column - 16383 - 1;
                result.Append('[').Append(column).Append(']');
            }
            return result.ToString();
        }

        // Otherwise each corner is formatted as a cell, with rows at 0 and 4 and columns at 8 and
        // 10.
        result.Append(DecodeRelativeReference(data, offset, offset + 8, rowOffset, columnOffset));
        result.Append(':');
        result.Append(DecodeRelativeReference(data, offset + 4, offset + 10, rowOffset, columnOffset));
        return result.ToString();
    }

    /// <summary>
    /// Formats one cell from a 32-bit row at offset and a 14-bit column at offset+4, with flags in
    /// byte offset+5. Relative parts print as the difference from rowOffset and columnOffset and
    /// are omitted when zero, so row 7 with rowOffset 7 gives a bare R.
    /// </summary>
    private string DecodeRowColumnPart(byte[] data, int offset, int rowOffset, int columnOffset)
    {
        int row = BitConverter.ToInt32(data, offset);
        int column = ReferenceCodec.ReadUInt14(data, offset + 4);
        byte flags = data[offset + 5];
        bool rowAbsolute = (flags & 128) == 0;
        bool columnAbsolute = (flags & 64) == 0;

        StringBuilder result = new StringBuilder();
        result.Append('R');
        if (rowAbsolute)
            result.Append(row + 1);
        else if (row - rowOffset != 0)
            result.Append('[').Append(row - rowOffset).Append(']');

        result.Append('C');
        if (columnAbsolute)
            result.Append(column + 1);
        else if (column - columnOffset != 0)
            result.Append('[').Append(column - columnOffset).Append(']');
        return result.ToString();
    }

    /// <summary>
    /// Joins the latest recorded items into one comma-separated group. The byte at offset is one
    /// more than the item count. With a byte of 4 there are 3 items: commas are inserted at the two
    /// latest offsets, the group starts at the third-latest, and then those three entries are
    /// popped from positions.
    /// </summary>
    private void WriteArrayRows(byte[] data, int offset, ArrayList positions)
    {
        int count = data[offset] - 1;
        // Inserting from the latest offset backwards keeps every offset still to be used in front
        // of each insert, so they stay valid.
        for (int index = 1; index < count; index++)
        {
            int position = (int)positions[positions.Count - index];
            formulaText.Insert(position, ',');
        }

        int firstIndex = positions.Count - count;
        int start;
        // A byte of 0 or 1 means there are no items, so the group starts at the current end and
        // that offset is recorded rather than reused.
        if (firstIndex >= positions.Count)
        {
            start = formulaText.Length;
            positions.Add(start);
        }
        else
        {
            start = (int)positions[firstIndex];
        }
        formulaText.Insert(start, "");

        // Pops as many entries as there are items. When that count is not positive nothing is
        // removed, so a freshly added offset stays.
        if (data[offset] - 1 > 0)
            positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
        formulaText.Append("");
    }
}
