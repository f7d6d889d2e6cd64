/*
 * Shifts row numbers stored inside a byte-encoded token stream, changing data in place, by
 * rowDelta. The method walks the stream from offset to end, reading one token byte at a time and
 * stepping past a fixed or length-prefixed run of bytes chosen by that token. For reference tokens
 * whose stored row is at or past range.StartRow and whose columns pass the checks against range,
 * the row is raised by rowDelta and passed to BitHelper.amcq at the same offset. Some reference
 * families are changed only under adjustLocalReferences or a sheet match. The walk stops at end or
 * at the first token the switch does not list.
 */
using System;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// offset and end bound the token bytes within data, and passing offset -1 makes the method
    /// read those bounds from a 4-byte prefix instead. adjustLocalReferences gates only the
    /// 36/68/100 and 37/69/101 token families.
    /// </summary>
    internal static void DecodeInstructions(CellRange7 range, int rowDelta, SheetContext context, bool adjustLocalReferences, byte[] data, int offset, int end)
    {
        // A zero shift would change no row, so the stream is not walked at all.
        if (rowDelta == 0)
        {
            return;
        }
        if (offset == -1)
        {
            // With offset -1 the first four bytes hold the stream length, so tokens start at 4 and
            // end is that length plus 4. For example, a prefix of 20 gives offset 4 and end 24.
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }
        int sheetIndex = 0;
        // Each case must advance offset by the exact size of its token, or the next token byte is
        // read from the middle of an operand.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                    {
                        // Token 1 is adjusted whatever adjustLocalReferences says. It holds a
                        // 4-byte row at offset + 1 and a column value at offset + 5, which makes 7
                        // bytes in all.
                        int row = BitConverter.ToInt32(data, offset + 1);
                        int column = BitHelper.amcp(data, offset + 5);
                        if (row >= range.StartRow && column >= range.EndRow && column <= range.EndColumn)
                        {
                            row += rowDelta;
                            BitHelper.amcq(data, offset + 1, row, 0, false, false);
                        }
                        offset += 7;
                        break;
                    }
                // Tokens 3 to 22 carry no operand and take one byte.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                    {
                        // Token 23 holds a two-byte character count followed by two bytes per
                        // character, so a count of 3 advances 1 + 2 + 3 * 2 = 9 bytes.
                        int length = BitConverter.ToUInt16(data, offset + 1);
                        offset += length * 2 + 3;
                        break;
                    }
                // The byte after token 24 selects its size: 25 means 14 bytes, 29 means 6, and any
                // other value means only the token byte itself.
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
                        byte attrType = data[offset + 1];
                        // Attribute type 4 carries count + 1 two-byte offsets after a fixed 4-byte
                        // header holding the count; all other attribute types are 4 bytes long.
                        if (attrType == 4)
                        {
                            ushort choiceLength = BitConverter.ToUInt16(data, offset + 2);
                            // For example, a count of 2 advances 2 * 2 + 6 = 10 bytes.
                            offset += choiceLength * 2 + 6;
                        }
                        else
                        {
                            offset += 4;
                        }
                        break;
                    }
                case 28:
                case 29:
                    offset += 2;
                    break;
                // Tokens in these groups are skipped unchanged, and each size counts the token
                // byte.
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 67: case 99:
                    offset += 5;
                    break;
                case 2:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                case 57: case 89: case 121:
                    offset += 7;
                    break;
                case 31:
                case 60: case 92: case 124:
                    offset += 9;
                    break;
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    offset += 13;
                    break;
                case 32: case 64: case 96:
                case 61: case 93: case 125:
                    offset += 15;
                    break;
                // This family has the same 7-byte layout as token 1, but it is changed only when
                // adjustLocalReferences is true and is otherwise just skipped.
                case 36: case 68: case 100:
                    {
                        if (adjustLocalReferences)
                        {
                            int row = BitConverter.ToInt32(data, offset + 1);
                            int column = BitHelper.amcp(data, offset + 5);
                            if (row >= range.StartRow && column >= range.EndRow && column <= range.EndColumn)
                            {
                                row += rowDelta;
                                BitHelper.amcq(data, offset + 1, row, 0, false, false);
                            }
                        }
                        offset += 7;
                        break;
                    }
                // This is a 13-byte area, with the first row at offset + 1, the last row at offset
                // + 5 and column values at offset + 9 and + 11. The column test is made once for
                // the whole area, and then each row end moves only if it is at or past
                // range.StartRow. For example, with StartRow 4 and rowDelta 3, rows 2 to 6 become
                // 2 to 9, so the area grows.
                case 37: case 69: case 101:
                    {
                        if (adjustLocalReferences)
                        {
                            int firstColumn = BitHelper.amcp(data, offset + 9);
                            int lastColumn = BitHelper.amcp(data, offset + 11);
                            if (firstColumn >= range.EndRow && lastColumn <= range.EndColumn)
                            {
                                int firstRow = BitConverter.ToInt32(data, offset + 1);
                                if (firstRow >= range.StartRow)
                                {
                                    firstRow += rowDelta;
                                    BitHelper.amcq(data, offset + 1, firstRow, 0, false, false);
                                }
                                int lastRow = BitConverter.ToInt32(data, offset + 5);
                                if (lastRow >= range.StartRow)
                                {
                                    lastRow += rowDelta;
                                    // A shifted last row is capped at 1048575, and the first row
                                    // is not capped.
                                    if (lastRow > 1048575)
                                    {
                                        lastRow = 1048575;
                                    }
                                    BitHelper.amcq(data, offset + 5, lastRow, 0, false, false);
                                }
                            }
                        }
                        offset += 13;
                        break;
                    }
                // These 9-byte tokens lead with a two-byte sheet index, which moves the row to
                // offset + 3 and the column to offset + 7.
                case 58: case 90: case 122:
                    {
                        sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                        // Only references whose index kji maps to the same value as context.juy()
                        // are shifted, and the rest are skipped unchanged.
                        if (context.jsn().rdz().kji(sheetIndex) == context.juy())
                        {
                            int row = BitConverter.ToInt32(data, offset + 3);
                            int column = BitHelper.amcp(data, offset + 7);
                            if (row >= range.StartRow && column >= range.EndRow && column <= range.EndColumn)
                            {
                                row += rowDelta;
                                BitHelper.amcq(data, offset + 3, row, 0, false, false);
                            }
                        }
                        offset += 9;
                        break;
                    }
                // This is the sheet-indexed form of the area token. It holds the index at offset +
                // 1, rows at + 3 and + 7 and columns at + 11 and + 13, which makes 15 bytes, and
                // it uses the same per-end shift and cap as the 37 family.
                case 59: case 91: case 123:
                    {
                        sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                        if (context.jsn().rdz().kji(sheetIndex) == context.juy())
                        {
                            int firstColumn = BitHelper.amcp(data, offset + 11);
                            int lastColumn = BitHelper.amcp(data, offset + 13);
                            if (firstColumn >= range.EndRow && lastColumn <= range.EndColumn)
                            {
                                int firstRow = BitConverter.ToInt32(data, offset + 3);
                                if (firstRow >= range.StartRow)
                                {
                                    firstRow += rowDelta;
                                    BitHelper.amcq(data, offset + 3, firstRow, 0, false, false);
                                }
                                int lastRow = BitConverter.ToInt32(data, offset + 7);
                                if (lastRow >= range.StartRow)
                                {
                                    lastRow += rowDelta;
                                    if (lastRow > 1048575)
                                    {
                                        lastRow = 1048575;
                                    }
                                    BitHelper.amcq(data, offset + 7, lastRow, 0, false, false);
                                }
                            }
                        }
                        offset += 15;
                        break;
                    }
                // An unlisted token ends the walk early, leaving every byte after it unchanged.
                default:
                    return;
            }
        }
    }
}
