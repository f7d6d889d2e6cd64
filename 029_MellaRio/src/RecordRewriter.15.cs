/*
 * Walks a byte-encoded token stream and rewrites, in place, the cell references that fall inside
 * `range`. Each token code moves `offset` forward by a fixed size, or by a size read from the
 * token's own bytes. Reference tokens are read and compared with the bounds of `range`. Columns
 * past the range move down by `shift`. References inside it have their token code raised by a
 * fixed amount, and rectangles are passed to `ClipRectangleToSpan`. Any code the switch does not
 * list ends the walk at once, leaving the rest of the buffer untouched.
 */
using System;

internal partial class RecordRewriter
{
    /// <summary>
    /// Reads and writes `data` between `offset` and `end`. An `offset` of -1 means the buffer
    /// starts with its own length prefix. `adjustLocal` controls only the tokens with no sheet
    /// index; tokens that carry a sheet index are checked against the current sheet every time.
    /// </summary>
    internal static void RewriteRecords(CellRange7 range, int shift, SheetContext sheet, bool adjustLocal, byte[] data, int offset, int end)
    {
        // These locals are shared by several cases and are reassigned before each use, so no value
        // carries over from one token to the next.
        int row;
        int column;
        int lastRow;
        int lastColumn;
        int sheetIndex;
        bool changed;
        bool deleted;
        CellRange7 clipped;

        // With a prefix, the ushort at index 0 gives the token length and the tokens start at byte
        // 2. For example, a prefix of 10 gives an `end` of 12.
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        // Each case must advance `offset` by the exact size of its token. A wrong size would make
        // every later byte be read as the wrong token.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                    offset += 5;
                    break;
                // These codes are a single byte, so only the code itself is skipped.
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    offset++;
                    break;
                // Byte +1 holds a count and byte +2 a flag; a nonzero flag means two bytes per
                // unit. For example, a count of 5 skips 13 bytes with the flag set and 8 without.
                case 23:
                    {
                        byte length = data[offset + 1];
                        if (data[offset + 2] != 0)
                        {
                            offset += length * 2 + 3;
                        }
                        else
                        {
                            offset += length + 3;
                        }
                    }
                    break;
                // The size depends on the next byte: 14 bytes when it is 25, 6 when it is 29, and
                // only the code byte otherwise.
                case 24:
                    if (data[offset + 1] == 25)
                    {
                        offset += 14;
                    }
                    else if (data[offset + 1] == 29)
                    {
                        offset += 6;
                    }
                    else
                    {
                        offset++;
                    }
                    break;
                case 25:
                    {
                        byte attribute = data[offset + 1];
                        // Only attribute 4 carries an extra variable part: count + 1 two-byte
                        // offsets, with the count read from the token, on top of the fixed 4 bytes.
                        if (attribute == 4)
                        {
                            // For example, a count of 3 skips 3*2 + 6 = 12 bytes.
                            ushort skip = BitConverter.ToUInt16(data, offset + 2);
                            offset += skip * 2 + 6;
                        }
                        else
                        {
                            offset += 4;
                        }
                    }
                    break;
                case 28:
                case 29:
                    offset += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    offset += 3;
                    break;
                case 31:
                    offset += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    offset += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    offset += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    offset += 5;
                    break;
                case 36:
                case 68:
                case 100:
                    // The token has a two-byte row at +1 and a one-byte column at +3. Only rows
                    // from `range.StartRow` to `range.StartColumn` inclusive are touched.
                    if (adjustLocal)
                    {
                        row = BitConverter.ToUInt16(data, offset + 1);
                        column = data[offset + 3];
                        if (row >= range.StartRow && row <= range.StartColumn)
                        {
                            // For example, with `EndRow` 3, `EndColumn` 5 and `shift` 3, column 7
                            // becomes 4, column 4 is retyped, and column 2 is left as it is. The
                            // cast back to byte keeps only the low eight bits.
                            if (column > range.EndColumn)
                            {
                                column -= shift;
                                data[offset + 3] = (byte)column;
                            }
                            else if (column >= range.EndRow)
                            {
                                // Adding 6 turns 36 into 42, 68 into 74 and 100 into 106. Those
                                // codes are also 5 bytes long, so the walk stays aligned.
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        }
                    }
                    offset += 5;
                    break;
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    if (adjustLocal)
                    {
                        // The rectangle is stored as the first row at +1, the last row at +3, the
                        // first column at +5 and the last column at +7.
                        row = BitConverter.ToUInt16(data, offset + 1);
                        column = data[offset + 5];
                        lastRow = BitConverter.ToUInt16(data, offset + 3);
                        lastColumn = data[offset + 7];
                        clipped = ClipRectangleToSpan(range, shift, row, column, lastRow, lastColumn, out changed, out deleted);
                        // A deleted rectangle is retyped by adding 6, so 37 becomes 43 at the same
                        // 9-byte size. Codes 43, 75 and 107 are not raised again; they go on to
                        // the `changed` branch instead.
                        if (deleted && data[offset] != 43 && data[offset] != 75 && data[offset] != 107)
                        {
                            data[offset] = (byte)(data[offset] + 6);
                        }
                        else if (changed)
                        {
                            // Each row is written back only when it differs from the clipped
                            // value. The column bytes are rewritten whenever `changed` is set.
                            if (row != clipped.StartRow)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)clipped.StartRow), 0, data, offset + 1, 2);
                            }
                            if (lastRow != clipped.StartColumn)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)clipped.StartColumn), 0, data, offset + 3, 2);
                            }
                            data[offset + 5] = (byte)clipped.EndRow;
                            data[offset + 7] = (byte)clipped.EndColumn;
                        }
                    }
                    offset += 9;
                    break;
                case 38:
                case 39:
                case 40:
                case 70:
                case 71:
                case 72:
                case 102:
                case 103:
                case 104:
                    offset += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;
                case 42:
                case 44:
                case 74:
                case 76:
                case 106:
                case 108:
                    offset += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    offset += 9;
                    break;
                case 57:
                case 89:
                case 121:
                    offset += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    // Here the sheet index at +1 is resolved through `sheet.jsn().rdz().kji` and
                    // compared with `sheet.juy()`. Only references that match are edited.
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.jsn().rdz().kji(sheetIndex) == sheet.juy())
                    {
                        row = BitConverter.ToUInt16(data, offset + 3);
                        column = data[offset + 5];
                        // The row must lie within the span and the column must be at least
                        // `range.EndRow`. Columns up to `range.EndColumn` are retyped by adding 2,
                        // and larger columns are shifted down.
                        if (row >= range.StartRow && row <= range.StartColumn && column >= range.EndRow)
                        {
                            if (column <= range.EndColumn)
                            {
                                // Adding 2 turns 58 into 60, which is also skipped as 7 bytes.
                                data[offset] = (byte)(data[offset] + 2);
                            }
                            else
                            {
                                column -= shift;
                                data[offset + 5] = (byte)column;
                            }
                        }
                    }
                    offset += 7;
                    break;
                case 59:
                case 91:
                case 123:
                    // This is the same layout as the 37 group, moved two bytes later by the sheet
                    // index: rows at +3 and +5, columns at +7 and +9.
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.jsn().rdz().kji(sheetIndex) == sheet.juy())
                    {
                        row = BitConverter.ToUInt16(data, offset + 3);
                        column = data[offset + 7];
                        lastRow = BitConverter.ToUInt16(data, offset + 5);
                        lastColumn = data[offset + 9];
                        clipped = ClipRectangleToSpan(range, shift, row, column, lastRow, lastColumn, out changed, out deleted);
                        if (deleted)
                        {
                            // Every deleted rectangle here is retyped by adding 2, with no
                            // exception for any code. For example, 59 becomes 61, which keeps the
                            // 11-byte size.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                        else if (changed)
                        {
                            if (row != clipped.StartRow)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)clipped.StartRow), 0, data, offset + 3, 2);
                            }
                            if (lastRow != clipped.StartColumn)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)clipped.StartColumn), 0, data, offset + 5, 2);
                            }
                            data[offset + 7] = (byte)clipped.EndRow;
                            data[offset + 9] = (byte)clipped.EndColumn;
                        }
                    }
                    offset += 11;
                    break;
                case 60:
                case 92:
                case 124:
                    offset += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    offset += 11;
                    break;
                // An unrecognized code returns immediately. Any references after it are left
                // unrewritten.
                default:
                    return;
            }
        }
    }
}
