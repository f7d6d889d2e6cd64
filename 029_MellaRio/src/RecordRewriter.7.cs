/*
 * Walks a stream of one-byte tokens, each followed by operands whose size is fixed or read from
 * the stream, and answers a yes/no question about it. ParseStreamBlock returns true when a token
 * refers to a target cell, a range holding it, a cell or range on the same sheet index, or an
 * index in the names table, and it follows token 1 into another cell's stream. ValidateBlock
 * returns true when any sheet-indexed token maps through the workbook to something other than
 * workbook.red(). Both use HasBytes for bounds and return false at the end, on short data and on
 * unlisted tokens. Their two switch statements must agree on each token's step size.
 */
using System;
using System.Collections;

/// <summary>
/// Only static members and no fields, so the two walks share nothing but their arguments.
/// </summary>
internal class RecordRewriter
{
    /// <summary>
    /// Scans tokens from start to end and returns true at the first match with (row, column),
    /// sheetIndex or names. It returns false once it passes end, on a truncated operand or on an
    /// unlisted token, so false means either "not found" or "unreadable". checkLocal switches the
    /// plain and packed cell and range tokens on or off. Tokens that carry a sheet index are always
    /// checked.
    /// </summary>
    internal static bool ParseStreamBlock(int baseRow, int baseColumn, byte[] data, int start, int end, int row, int column, int sheetIndex, SheetDataWriter sheet, bool checkLocal, Hashtable names)
    {
        sheet.get_Workbook();
        int position = start;
        // A start of -1 means data begins with its own 16-bit length prefix, and the tokens follow
        // it.
        if (position == -1)
        {
            if (!HasBytes(data, 0, 2))
            {
                return false;
            }
            position = 2;
            // Example: the prefix bytes 0x0A 0x00 give a length of 10, so the tokens lie at
            // offsets 2 through 11 and end is 12, before the clamp below.
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        // Any other negative start cannot index data, so the walk stops with false.
        if (position < 0)
        {
            return false;
        }
        // Clamps end so that a length prefix or caller bound larger than the buffer cannot push
        // the loop past the array.
        if (end > data.Length)
        {
            end = data.Length;
        }
        // A step can carry position beyond end. The loop then simply stops, and no check is made
        // that the last token ended exactly at end.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                    {
                        if (!HasBytes(data, position, 4))
                        {
                            return false;
                        }
                        int cellRow = BitConverter.ToUInt16(data, position + 1);
                        int cellColumn = data[position + 3];
                        // The row is 16 bits at +1 and the column one byte at +3, the same layout
                        // as token 36.
                        Cell3 cell = sheet.GetCellAt(cellRow, cellColumn);
                        if (cell == null)
                        {
                            // If no cell is found, the token and its four operand bytes are
                            // skipped and the scan goes on.
                            position += 5;
                            break;
                        }
                        PictureData cellData = cell.Data();
                        // The walk switches entirely to the found cell's own stream, read in
                        // length-prefixed mode. Its result is returned as is, and the tokens after
                        // this one in the current stream are never examined. A chain of such cells
                        // recurses once per hop.
                        data = cellData.aboj();
                        return ParseStreamBlock(baseRow, baseColumn, data, -1, -1, row, column, sheetIndex, sheet, checkLocal, names);
                    }
                // These tokens have no operands, so each step is one byte.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    {
                        if (!HasBytes(data, position, 3))
                        {
                            return false;
                        }
                        byte length = data[position + 1];
                        // A nonzero flag byte means two bytes per counted unit. Example: a count
                        // of 5 gives a step of 13 with the flag set and 8 without it.
                        if (data[position + 2] != 0)
                        {
                            position += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            position += (ushort)(length + 3);
                        }
                        break;
                    }
                case 24:
                    if (!HasBytes(data, position, 2))
                    {
                        return false;
                    }
                    // The step depends on the byte after the token: 14 for 25, 6 for 29, and
                    // otherwise only the token byte itself.
                    if (data[position + 1] == 25)
                    {
                        position += 14;
                    }
                    else if (data[position + 1] == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                    {
                        if (!HasBytes(data, position, 2))
                        {
                            return false;
                        }
                        byte attrType = data[position + 1];
                        // Subtype 4 is followed by a 16-bit count, and the step is count * 2 + 6
                        // bytes. Example: a count of 3 advances 12. Every other subtype is treated
                        // as four bytes long.
                        if (attrType == 4)
                        {
                            if (!HasBytes(data, position, 4))
                            {
                                return false;
                            }
                            ushort size = BitConverter.ToUInt16(data, position + 2);
                            position += size * 2 + 6;
                        }
                        else
                        {
                            position += 4;
                        }
                        break;
                    }
                case 28: case 29:
                    position += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 42: case 74: case 106:
                    position += 5;
                    break;
                case 40: case 72: case 104:
                case 57: case 89: case 121:
                case 60: case 92: case 124:
                    position += 7;
                    break;
                case 32: case 64: case 96:
                    position += 8;
                    break;
                case 31:
                case 43: case 75: case 107:
                    position += 9;
                    break;
                case 61: case 93: case 125:
                    position += 11;
                    break;
                case 35: case 67: case 99:
                    {
                        if (!HasBytes(data, position, 3))
                        {
                            return false;
                        }
                        // The stored index is one-based, so a stored 1 looks up key 0. Since
                        // Hashtable compares boxed keys, entries must be keyed by int to be found.
                        int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                        if (names[nameIndex] != null)
                        {
                            return true;
                        }
                        position += 5;
                        break;
                    }
                case 36: case 68: case 100:
                    // When checkLocal is false, the operands are skipped unread and the shorter
                    // bounds check is not made either.
                    if (checkLocal)
                    {
                        if (!HasBytes(data, position, 4))
                        {
                            return false;
                        }
                        int refRow = BitConverter.ToUInt16(data, position + 1);
                        int refColumn = data[position + 3];
                        if (refRow == row && refColumn == column)
                        {
                            return true;
                        }
                    }
                    position += 5;
                    break;
                case 37: case 69: case 101:
                    if (checkLocal)
                    {
                        if (!HasBytes(data, position, 8))
                        {
                            return false;
                        }
                        int firstRow = BitConverter.ToUInt16(data, position + 1);
                        int lastRow = BitConverter.ToUInt16(data, position + 3);
                        int firstColumn = data[position + 5];
                        int lastColumn = data[position + 7];
                        // The range is inclusive on both ends. Example: rows 2–4 and columns 1–3
                        // contain row 3, column 2 and also row 4, column 3.
                        if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                        {
                            return true;
                        }
                    }
                    position += 9;
                    break;
                case 44: case 76: case 108:
                    if (checkLocal)
                    {
                        if (!HasBytes(data, position, 5))
                        {
                            return false;
                        }
                        // Row and column are resolved by PackedIntReader against baseRow and
                        // baseColumn. Both read the same trailing byte at +4 as their extra
                        // argument.
                        int refRow = PackedIntReader.ReadPackedUInt16(data, position + 1, baseRow, data[position + 4]);
                        int refColumn = PackedIntReader.ReadPackedByte(data, position + 3, baseColumn, data[position + 4]);
                        if (refRow == row && refColumn == column)
                        {
                            return true;
                        }
                    }
                    position += 5;
                    break;
                case 45: case 77: case 109:
                    if (checkLocal)
                    {
                        if (!HasBytes(data, position, 9))
                        {
                            return false;
                        }
                        // The range layout is first row, last row, first column, last column. The
                        // byte at +6 goes with the first row and column, and the byte at +8 with
                        // the last ones.
                        int firstRow = PackedIntReader.ReadPackedUInt16(data, position + 1, baseRow, data[position + 6]);
                        int lastRow = PackedIntReader.ReadPackedUInt16(data, position + 3, baseRow, data[position + 8]);
                        int firstColumn = PackedIntReader.ReadPackedByte(data, position + 5, baseColumn, data[position + 6]);
                        int lastColumn = PackedIntReader.ReadPackedByte(data, position + 7, baseColumn, data[position + 8]);
                        if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                        {
                            return true;
                        }
                    }
                    position += 9;
                    break;
                case 58: case 90: case 122:
                    {
                        if (!HasBytes(data, position, 6))
                        {
                            return false;
                        }
                        int refSheet = BitConverter.ToUInt16(data, position + 1);
                        // The cell is compared only when the 16-bit sheet index at +1 equals
                        // sheetIndex. Otherwise the token is skipped whole.
                        if (refSheet == sheetIndex)
                        {
                            int refRow = BitConverter.ToUInt16(data, position + 3);
                            int refColumn = data[position + 5];
                            if (refRow == row && refColumn == column)
                            {
                                return true;
                            }
                        }
                        position += 7;
                        break;
                    }
                case 59: case 91: case 123:
                    {
                        if (!HasBytes(data, position, 10))
                        {
                            return false;
                        }
                        int refSheet = BitConverter.ToUInt16(data, position + 1);
                        // Same as the single-cell form above, but with an inclusive range at
                        // +3..+9, and the step is 11.
                        if (refSheet == sheetIndex)
                        {
                            int firstRow = BitConverter.ToUInt16(data, position + 3);
                            int lastRow = BitConverter.ToUInt16(data, position + 5);
                            int firstColumn = data[position + 7];
                            int lastColumn = data[position + 9];
                            if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                            {
                                return true;
                            }
                        }
                        position += 11;
                        break;
                    }
                default:
                    // An unlisted token ends the walk with false, because its length cannot be
                    // known.
                    return false;
            }
        }
        // Reaching end with no match found.
        return false;
    }

    /// <summary>
    /// Walks the same token stream with the same start and end handling as ParseStreamBlock. It
    /// returns true as soon as a sheet-indexed token's index, mapped through workbook.rdz().kjj,
    /// differs from workbook.red(). Plain cell and range tokens are only stepped over.
    /// </summary>
    internal static bool ValidateBlock(byte[] data, int start, int end, Workbook2 workbook)
    {
        // A start of -1 again means a 16-bit length prefix, followed by tokens from offset 2.
        int position = start;
        if (position == -1)
        {
            if (!HasBytes(data, 0, 2))
            {
                return false;
            }
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        if (position < 0)
        {
            return false;
        }
        if (end > data.Length)
        {
            end = data.Length;
        }
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    {
                        if (!HasBytes(data, position, 3))
                        {
                            return false;
                        }
                        byte length = data[position + 1];
                        if (data[position + 2] != 0)
                        {
                            position += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            position += (ushort)(length + 3);
                        }
                        break;
                    }
                case 25:
                    {
                        if (!HasBytes(data, position, 2))
                        {
                            return false;
                        }
                        byte attrType = data[position + 1];
                        // Uses the same subtype-4 sizing as ParseStreamBlock.
                        if (attrType == 4)
                        {
                            if (!HasBytes(data, position, 4))
                            {
                                return false;
                            }
                            ushort size = BitConverter.ToUInt16(data, position + 2);
                            position += size * 2 + 6;
                        }
                        else
                        {
                            position += 4;
                        }
                        break;
                    }
                case 28: case 29:
                    position += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                // Token 1 is only stepped over here and not followed into another cell. Its step
                // matches the not-found case in ParseStreamBlock.
                case 1:
                case 35: case 67: case 99:
                case 36: case 68: case 100:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    position += 5;
                    break;
                case 40: case 72: case 104:
                    position += 7;
                    break;
                case 32: case 64: case 96:
                    position += 8;
                    break;
                case 31:
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    position += 9;
                    break;
                // Only the 16-bit sheet index at +1 is read, so three bytes are enough for the
                // bounds check. The step stays the token's full length of 7.
                case 57: case 89: case 121:
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    {
                        if (!HasBytes(data, position, 3))
                        {
                            return false;
                        }
                        int refSheet = BitConverter.ToUInt16(data, position + 1);
                        // A single mismatch is enough to answer true. Matching tokens are skipped
                        // and the scan continues.
                        if (workbook.rdz().kjj(refSheet) != workbook.red())
                        {
                            return true;
                        }
                        position += 7;
                        break;
                    }
                // Same check as the group above, for tokens whose full length is 11.
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    {
                        if (!HasBytes(data, position, 3))
                        {
                            return false;
                        }
                        int refSheet = BitConverter.ToUInt16(data, position + 1);
                        if (workbook.rdz().kjj(refSheet) != workbook.red())
                        {
                            return true;
                        }
                        position += 11;
                        break;
                    }
                // Tokens not listed, including 24 which ParseStreamBlock handles, end this walk
                // with false.
                default:
                    return false;
            }
        }
        // No sheet-indexed token was found whose mapped index differed from workbook.red().
        return false;
    }

    /// <summary>
    /// Reports whether count bytes can be read starting at position. Null data or a negative
    /// position or count gives false.
    /// </summary>
    private static bool HasBytes(byte[] data, int position, int count)
    {
        // The subtraction form avoids overflowing position + count. Example: with a length of 10,
        // position 6 allows a count of 4 (6 ≤ 6) but not 5.
        return data != null && position >= 0 && count >= 0 && position <= data.Length - count;
    }
}
