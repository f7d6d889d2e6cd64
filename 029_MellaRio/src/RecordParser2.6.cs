/*
 * Walks a length-delimited buffer of one-byte tokens and rewrites the row numbers stored in some
 * of them in place, leaving every other token untouched apart from moving past it. Each case works
 * out its token's byte length so the cursor lands on the next token. Row-bearing tokens pass their
 * rows through TryAdvanceCursor or HasNoOverlap, which may change the rows by reference. When
 * those helpers return true, the token byte is changed to a sibling code of the same length that
 * this loop only skips. Otherwise the new rows are encoded back through
 * CellRefCodec.WriteRowReference.
 */
using System;

internal partial class RecordParser2
{
    /// <summary>
    /// Passing offset as -1 makes the method read the span from a 4-byte length prefix and ignore
    /// the given end. Otherwise it scans data from offset up to, but not including, end.
    /// </summary>
    internal static void RewriteInstructions(WorkbookContext context, bool shiftRows, int startRow, int rowDelta, int sourceRow, int targetRow, int offset, int end, byte[] data)
    {
        const int MaxRow = 1048575;
        int row, lastRow, sheet;
        bool rowFlag, firstFlag, lastFlag;
        byte token, attrType;
        int count;
        ushort skip;

        // With the prefixed form, a prefix value of 20 gives a scan of bytes 4 through 23.
        if (offset == -1)
        {
            offset = 4;
            end = offset + BitConverter.ToInt32(data, 0);
        }

        // The loop keeps going only while each case moves offset forward. An unknown token takes
        // the default branch and ends the whole method, so any bytes after it are not rewritten.
        while (offset < end)
        {
            token = data[offset];
            switch (token)
            {
                case 1:
                case 2:
                    // Rows at or above startRow are moved by rowDelta and clamped to MaxRow. For
                    // example, with startRow 10 and rowDelta 3, row 12 becomes 15, and row 1048574
                    // becomes 1048575 rather than 1048577.
                    if (shiftRows)
                    {
                        row = BitConverter.ToInt32(data, offset + 1);
                        if (row >= startRow)
                        {
                            row += rowDelta;
                            if (row > MaxRow)
                            {
                                row = MaxRow;
                            }
                            CellRefCodec.WriteRowReference(data, offset + 1, row, 0, false, false);
                        }
                    }
                    // Token byte, 4-byte row, then two more bytes: 7 in all.
                    offset += 7;
                    break;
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
                case 23:
                    // The length is 3 plus two bytes per counted entry, so a count of 2 spans 7
                    // bytes.
                    count = BitConverter.ToUInt16(data, offset + 1);
                    offset += count * 2 + 3;
                    break;
                case 24:
                    // The byte after the token picks the length: 25 gives 14 bytes, 29 gives 6,
                    // and anything else consumes only the token byte.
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
                    attrType = data[offset + 1];
                    // Subtype 4 reads a ushort at offset+4 and moves forward by that value plus 4.
                    // Every other subtype spans a fixed 4 bytes.
                    if (attrType == 4)
                    {
                        skip = BitConverter.ToUInt16(data, offset + 4);
                        offset += skip + 4;
                    }
                    else
                    {
                        offset += 4;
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
                    offset += 15;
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
                    if (shiftRows)
                    {
                        row = BitConverter.ToInt32(data, offset + 1);
                        // When TryAdvanceCursor returns true, adding 6 turns 36, 68 or 100 into
                        // 42, 74 or 106. Those codes are 7 bytes long, the same as these, so later
                        // passes just skip them.
                        if (TryAdvanceCursor(startRow, rowDelta, ref row, MaxRow))
                        {
                            data[offset] = (byte)(data[offset] + 6);
                        }
                        else
                        {
                            CellRefCodec.WriteRowReference(data, offset + 1, row, 0, false, false);
                        }
                    }
                    offset += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    if (shiftRows)
                    {
                        row = BitConverter.ToInt32(data, offset + 1);
                        lastRow = BitConverter.ToInt32(data, offset + 5);
                        // A range with first row 0 and last row MaxRow covers every row, so it is
                        // never shifted.
                        if (row != 0 || lastRow != MaxRow)
                        {
                            // A true result adds 6, so 37 becomes 43, which the loop skips with
                            // the same 13-byte length. Otherwise both possibly changed rows are
                            // written back.
                            if (HasNoOverlap(startRow, rowDelta, ref row, ref lastRow, MaxRow))
                            {
                                data[offset] = (byte)(data[offset] + 6);
                            }
                            else
                            {
                                CellRefCodec.WriteRowReference(data, offset + 1, row, 0, false, false);
                                CellRefCodec.WriteRowReference(data, offset + 5, lastRow, 0, false, false);
                            }
                        }
                    }
                    offset += 13;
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
                case 74:
                case 106:
                    offset += 7;
                    break;
                case 43:
                case 75:
                case 107:
                    offset += 13;
                    break;
                case 44:
                case 76:
                case 108:
                    if (shiftRows)
                    {
                        // Bit 7 of the byte at offset+6 is captured before the row is resolved
                        // against sourceRow. It is passed back, negated, when the row is rewritten
                        // against targetRow.
                        rowFlag = IsBit7Set(data[offset + 6]);
                        row = CellRefCodec.ResolveRelativeRow(data, offset + 1, sourceRow, data[offset + 6]);
                        if (TryAdvanceCursor(startRow, rowDelta, ref row, MaxRow))
                        {
                            // Subtracting 2 turns 44 into 42, 76 into 74 and 108 into 106. Those
                            // codes share this token's 7-byte length.
                            data[offset] = (byte)(data[offset] - 2);
                        }
                        else
                        {
                            CellRefCodec.WriteRowReference(data, offset + 1, row, targetRow, !rowFlag, true);
                        }
                    }
                    offset += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    if (shiftRows)
                    {
                        // The flags for the first and last row are at offset+10 and offset+12, and
                        // each row is resolved separately against sourceRow.
                        firstFlag = IsBit7Set(data[offset + 10]);
                        lastFlag = IsBit7Set(data[offset + 12]);
                        row = CellRefCodec.ResolveRelativeRow(data, offset + 1, sourceRow, data[offset + 10]);
                        lastRow = CellRefCodec.ResolveRelativeRow(data, offset + 5, sourceRow, data[offset + 12]);
                        if (HasNoOverlap(startRow, rowDelta, ref row, ref lastRow, MaxRow))
                        {
                            // 45 becomes 43, 77 becomes 75 and 109 becomes 107. All of them span
                            // 13 bytes.
                            data[offset] = (byte)(data[offset] - 2);
                        }
                        else
                        {
                            CellRefCodec.WriteRowReference(data, offset + 1, row, targetRow, !firstFlag, true);
                            CellRefCodec.WriteRowReference(data, offset + 5, lastRow, targetRow, !lastFlag, true);
                        }
                    }
                    offset += 13;
                    break;
                case 57:
                case 89:
                case 121:
                    offset += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    // A ushort sheet index at offset+1 moves the row fields to offset+3. The
                    // rewrite runs only when context.ardr().ffa().wuv(sheet) equals
                    // context.argb(), and unlike the earlier cases it does not depend on
                    // shiftRows.
                    sheet = BitConverter.ToUInt16(data, offset + 1);
                    if (context.ardr().ffa().wuv(sheet) == context.argb())
                    {
                        row = BitConverter.ToInt32(data, offset + 3);
                        if (TryAdvanceCursor(startRow, rowDelta, ref row, MaxRow))
                        {
                            // Adding 2 turns 58 into 60, 90 into 92 and 122 into 124. Those codes
                            // are 9 bytes long, matching this token.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                        else
                        {
                            CellRefCodec.WriteRowReference(data, offset + 3, row, 0, false, false);
                        }
                    }
                    offset += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    sheet = BitConverter.ToUInt16(data, offset + 1);
                    if (context.ardr().ffa().wuv(sheet) == context.argb())
                    {
                        row = BitConverter.ToInt32(data, offset + 3);
                        lastRow = BitConverter.ToInt32(data, offset + 7);
                        // As with the 37 group, a range spanning row 0 through MaxRow is left as
                        // is.
                        if (row != 0 || lastRow != MaxRow)
                        {
                            if (HasNoOverlap(startRow, rowDelta, ref row, ref lastRow, MaxRow))
                            {
                                // A true result adds 2, giving 61, 93 or 125, which the loop skips
                                // as 15-byte tokens.
                                data[offset] = (byte)(data[offset] + 2);
                            }
                            else
                            {
                                CellRefCodec.WriteRowReference(data, offset + 3, row, 0, false, false);
                                CellRefCodec.WriteRowReference(data, offset + 7, lastRow, 0, false, false);
                            }
                        }
                    }
                    offset += 15;
                    break;
                case 60:
                case 92:
                case 124:
                    offset += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    offset += 15;
                    break;
                // Token bytes not listed here, such as 0, 26, 27 or any code above 125, stop
                // parsing at once.
                default:
                    return;
            }
        }
    }
}
