/*
 * Walks a run of variable-length tokens in a byte array and edits, in place, the row and rectangle
 * tokens that fall within or past the given range. The first byte of each token selects how many
 * bytes to skip. Tokens holding a single row/column or a rectangle have their rows moved by the
 * shift, or their first byte retagged when they hit the affected rows. The locals declared at the
 * top are reused across cases, and the walk stops at the first token byte it does not recognise.
 */
using System;

internal partial class RecordRewriter
{
    /// <summary>
    /// With offset -1 the array is read as a 2-byte length prefix followed by that many token
    /// bytes; otherwise only the bytes from offset up to end are walked. A negative shift moves
    /// rows upward in number, since rows are adjusted by subtracting it.
    /// </summary>
    internal static void RewriteRecords2(CellRange7 range, int shift, SheetContext sheet, bool adjustAreas, byte[] data, int offset, int end)
    {
        int sheetIndex;
        int row;
        byte column;
        int firstRow;
        byte firstColumn;
        int lastRow;
        int lastColumn;
        bool changed;
        bool deleted;
        CellRange7 clipped;

        // A zero shift moves nothing, so the data is returned unchanged without being walked.
        if (shift == 0)
        {
            return;
        }

        if (offset == -1)
        {
            offset = 2;
            // For a prefix value of 20 the tokens occupy bytes 2 through 21, so end is 22.
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        while (offset < end)
        {
            byte token = data[offset];
            // Each case must advance offset by the token's full size, or the next iteration would
            // read a token byte from the middle of the previous token.
            switch (token)
            {
                case 1:
                    offset += 5;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    offset++;
                    break;

                case 23:
                    {
                        // A nonzero flag byte means two bytes per character: a length of 5 with
                        // the flag set skips 5 * 2 + 3 = 13 bytes, and with the flag clear it
                        // skips 5 + 3 = 8.
                        byte length = data[offset + 1];
                        if (data[offset + 2] != 0)
                        {
                            offset += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            offset += (ushort)(length + 3);
                        }
                    }
                    break;

                case 24:
                    // The byte after token 24 selects its size: 14 bytes for 25, 6 for 29,
                    // otherwise just the token byte.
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
                        // Attribute 4 carries a 2-byte count, and the whole block is skipped as the
                        // 4 header bytes plus count + 1 two-byte offsets.
                        if (attribute == 4)
                        {
                            ushort jumpSize = BitConverter.ToUInt16(data, offset + 2);
                            offset += jumpSize * 2 + 6;
                        }
                        else
                        {
                            offset += 4;
                        }
                    }
                    break;

                case 28: case 29:
                    offset += 2;
                    break;

                case 30: case 33: case 65: case 97:
                    offset += 3;
                    break;

                case 31:
                    offset += 9;
                    break;

                case 32: case 64: case 96:
                    offset += 8;
                    break;

                case 34: case 66: case 98:
                    offset += 4;
                    break;

                case 35: case 67: case 99:
                    offset += 5;
                    break;

                case 36: case 68: case 100:
                    if (adjustAreas)
                    {
                        // Rows are read as 2 bytes at offset + 1 and columns as the single byte at
                        // offset + 3; the comparisons use the range members exactly as named here.
                        row = BitConverter.ToUInt16(data, offset + 1);
                        column = data[offset + 3];
                        if (column >= range.EndRow && column <= range.EndColumn)
                        {
                            // A row past range.StartColumn is moved: row 10 with range.StartColumn
                            // 5 and shift 3 becomes 7. Only the first two bytes of the int are
                            // written back, matching the two bytes ToUInt16 read.
                            if (row > range.StartColumn)
                            {
                                row -= shift;
                                Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
                            }
                            else if (row >= range.StartRow)
                            {
                                // Adding 6 retags 36 as 42, 68 as 74 and 100 as 106; each of these
                                // is also a 5-byte token, so later walks of the same data still
                                // step correctly.
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        }
                    }
                    offset += 5;
                    break;

                case 37: case 43: case 69: case 75: case 101: case 107:
                    if (adjustAreas)
                    {
                        firstRow = BitConverter.ToUInt16(data, offset + 1);
                        firstColumn = data[offset + 5];
                        lastRow = BitConverter.ToUInt16(data, offset + 3);
                        lastColumn = data[offset + 7];
                        // The rectangle is laid out as first row at +1, last row at +3, first
                        // column at +5 and last column at +7; ClipRectangleToBounds reports
                        // through changed and deleted whether it was altered or removed.
                        clipped = ClipRectangleToBounds(range, shift, firstRow, (int)firstColumn, lastRow, lastColumn, out changed, out deleted);
                        // Tokens 43, 75 and 107 are already the retagged forms (37 + 6, 69 + 6,
                        // 101 + 6), so they are never shifted again. When such a token comes back
                        // deleted, it drops to the changed branch instead.
                        if (deleted && data[offset] != 43 && data[offset] != 75 && data[offset] != 107)
                        {
                            data[offset] = (byte)(data[offset] + 6);
                        }
                        else if (changed)
                        {
                            // The two rows are written only when they differ from what was read.
                            // The column bytes are always rewritten, each cast down to one byte.
                            if (clipped.StartRow != firstRow)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)clipped.StartRow), 0, data, offset + 1, 2);
                            }
                            if (clipped.StartColumn != lastRow)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)clipped.StartColumn), 0, data, offset + 3, 2);
                            }
                            data[offset + 5] = (byte)clipped.EndRow;
                            data[offset + 7] = (byte)clipped.EndColumn;
                        }
                    }
                    offset += 9;
                    break;

                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    offset += 7;
                    break;

                case 41: case 73: case 105:
                    offset += 3;
                    break;

                case 42: case 44: case 74: case 76: case 106: case 108:
                    offset += 5;
                    break;

                case 45: case 77: case 109:
                    offset += 9;
                    break;

                case 57: case 89: case 121:
                    offset += 7;
                    break;

                case 58: case 90: case 122:
                    // Tokens of this group carry a 2-byte sheet index at offset + 1 and are
                    // adjusted only when that index resolves to the sheet being edited. The
                    // adjustAreas flag is not consulted here.
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.jsn().rdz().kji(sheetIndex) == sheet.juy())
                    {
                        row = BitConverter.ToUInt16(data, offset + 3);
                        column = data[offset + 5];
                        if (column >= range.EndRow && column <= range.EndColumn)
                        {
                            if (row > range.StartColumn)
                            {
                                row -= shift;
                                Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
                            }
                            else if (row >= range.StartRow)
                            {
                                // Adding 2 retags 58 as 60, 90 as 92 and 122 as 124, all 7-byte
                                // tokens like the originals.
                                data[offset] = (byte)(data[offset] + 2);
                            }
                        }
                    }
                    offset += 7;
                    break;

                case 59: case 91: case 123:
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.jsn().rdz().kji(sheetIndex) == sheet.juy())
                    {
                        // This is the same rectangle layout as 37, moved two bytes along to make
                        // room for the sheet index: rows at +3 and +5, columns at +7 and +9.
                        firstRow = BitConverter.ToUInt16(data, offset + 3);
                        firstColumn = data[offset + 7];
                        lastRow = BitConverter.ToUInt16(data, offset + 5);
                        lastColumn = data[offset + 9];
                        clipped = ClipRectangleToBounds(range, shift, firstRow, (int)firstColumn, lastRow, lastColumn, out changed, out deleted);
                        if (deleted)
                        {
                            // Adding 2 retags 59 as 61, 91 as 93 and 123 as 125, which are all 11
                            // bytes long as well, so the skip below stays valid.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                        else if (changed)
                        {
                            if (clipped.StartRow != firstRow)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)clipped.StartRow), 0, data, offset + 3, 2);
                            }
                            if (clipped.StartColumn != lastRow)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)clipped.StartColumn), 0, data, offset + 5, 2);
                            }
                            data[offset + 7] = (byte)clipped.EndRow;
                            data[offset + 9] = (byte)clipped.EndColumn;
                        }
                    }
                    offset += 11;
                    break;

                case 60: case 92: case 124:
                    offset += 7;
                    break;

                case 61: case 93: case 125:
                    offset += 11;
                    break;

                default:
                    // An unknown token byte ends the walk, and every token after it is left
                    // unchanged, because its size cannot be known.
                    return;
            }
        }
    }
}
