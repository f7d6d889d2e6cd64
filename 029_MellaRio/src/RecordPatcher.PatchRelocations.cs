/*
 * Shifts the row and column fields embedded in a packed token stream by rowDelta and colDelta,
 * rewriting data in place. Each pass of the loop reads one token byte. A switch decides how many
 * bytes that token spans, edits any 16-bit row and 8-bit column fields it carries, and advances
 * past it. Token values that differ by 32 are handled the same way. When a shifted column, or the
 * row of token 36, 68 or 100, falls below zero, the token byte is changed to another token of the
 * same length instead of storing the value. An unknown or truncated token stops the walk and
 * leaves the remaining bytes as they were.
 */
using System;

internal partial class RecordPatcher
{
    /// <summary>
    /// The region to patch is data[start..end). minRow and minLastColumn act as floors only for
    /// tokens 59, 91 and 123. Row fields are 16-bit values read with BitConverter in machine byte
    /// order, and column fields are single bytes.
    /// </summary>
    internal static void PatchRelocations(int reserved0, int rowDelta, int minRow, int reserved3, int colDelta, int minLastColumn, byte[] data, int start, int end)
    {
        int pos = start;
        // A start of -1 means the first two bytes hold the body length. For example, a prefix of
        // 10 makes the body run from offset 2 to offset 12. An array shorter than two bytes has no
        // prefix, so nothing is patched.
        if (pos == -1)
        {
            if (data.Length < 2)
            {
                return;
            }
            pos = 2;
            end = pos + BitConverter.ToUInt16(data, 0);
        }
        // Clamping end keeps an oversized prefix or caller end from pushing reads past the array.
        // Each editing token still checks its own full size against end before touching any bytes.
        if (end > data.Length)
        {
            end = data.Length;
        }

        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                // Token 1 spans 5 bytes: the row at +1, the column at +3, and one further byte
                // that is left alone. Both fields are clamped rather than converted, so a
                // reference never drops out of range here.
                case 1:
                {
                    if (pos + 5 > end)
                    {
                        return;
                    }
                    if (rowDelta != 0)
                    {
                        // For example, row 10 with rowDelta -20 gives -10, which is stored as 0.
                        // Row 65530 with rowDelta 20 is stored as 65535.
                        int row = BitConverter.ToUInt16(data, pos + 1) + rowDelta;
                        if (row < 0)
                        {
                            row = 0;
                        }
                        else if (row > 65535)
                        {
                            row = 65535;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, pos + 1, 2);
                    }
                    if (colDelta != 0)
                    {
                        int col = data[pos + 3] + colDelta;
                        if (col < 0)
                        {
                            col = 0;
                        }
                        else if (col > 255)
                        {
                            col = 255;
                        }
                        data[pos + 3] = (byte)col;
                    }
                    pos += 5;
                    break;
                }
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
                    // Tokens 3 to 22 are a single byte with no operand.
                    pos++;
                    break;
                case 23:
                {
                    // Token 23 carries a length byte at +1 and a flag byte at +2. A nonzero flag
                    // means the payload is two bytes per unit. For example, length 4 skips 11
                    // bytes with the flag set and 7 bytes without it.
                    if (pos + 3 > end)
                    {
                        return;
                    }
                    byte length = data[pos + 1];
                    if (data[pos + 2] != 0)
                    {
                        pos += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        pos += (ushort)(length + 3);
                    }
                    break;
                }
                case 24:
                    if (pos + 2 > end)
                    {
                        return;
                    }
                    // A sub-byte of 25 or 29 selects a fixed 14- or 6-byte span. Any other
                    // sub-byte advances past the token byte alone, so that sub-byte is read as the
                    // next token.
                    if (data[pos + 1] == 25)
                    {
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        pos += 6;
                    }
                    else
                    {
                        pos++;
                    }
                    break;
                case 25:
                {
                    if (pos + 4 > end)
                    {
                        return;
                    }
                    // Only attribute 4 has a variable tail: a 16-bit count at +2 and then size*2+6
                    // bytes are skipped. All other attributes take a fixed 4 bytes.
                    byte attribute = data[pos + 1];
                    if (attribute == 4)
                    {
                        // For example, a count of 3 skips 3*2+6 = 12 bytes.
                        ushort size = BitConverter.ToUInt16(data, pos + 2);
                        pos += size * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;
                }
                // These fixed-length tokens are skipped without a bounds check because nothing is
                // read from their operands. If the skip passes end, the loop simply finishes.
                case 28:
                case 29:
                    pos += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    pos += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    pos += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    pos += 5;
                    break;
                case 36:
                case 68:
                case 100:
                {
                    if (pos + 5 > end)
                    {
                        return;
                    }
                    // This token spans 5 bytes: the row at +1, the column at +3 and a flag byte at
                    // +4. Bit 7 of the flag byte permits the row shift and bit 6 permits the
                    // column shift, so fields with a clear bit stay fixed.
                    byte flags = data[pos + 4];
                    if (rowDelta != 0 && (flags & 128) != 0)
                    {
                        int row = BitConverter.ToUInt16(data, pos + 1) + rowDelta;
                        if (row < 0)
                        {
                            // A negative row is not stored. Instead the token becomes the 5-byte
                            // token 42, 74 or 106 and the column is not examined. For example, row
                            // 3 with rowDelta -5 and flag 128 turns token 36 into 42 and leaves
                            // both field bytes as they were.
                            data[pos] = (byte)(data[pos] + 6);
                            pos += 5;
                            break;
                        }
                        if (row > 65535)
                        {
                            row = 65535;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, pos + 1, 2);
                    }
                    // A row written above stays written even if the column then goes negative and
                    // the token is converted.
                    if (colDelta != 0 && (flags & 64) != 0)
                    {
                        int col = data[pos + 3] + colDelta;
                        if (col < 0)
                        {
                            data[pos] = (byte)(data[pos] + 6);
                            pos += 5;
                            break;
                        }
                        if (col > 255)
                        {
                            col = 255;
                        }
                        data[pos + 3] = (byte)col;
                    }
                    pos += 5;
                    break;
                }
                case 37:
                case 69:
                case 101:
                {
                    // This token spans 9 bytes: the first row at +1, the last row at +3, the first
                    // column at +5 with its flag at +6, and the last column at +7 with its flag at
                    // +8.
                    if (pos + 9 > end)
                    {
                        return;
                    }
                    if (rowDelta != 0)
                    {
                        // The first row uses the flags at +6 and the last row uses the flags at
                        // +8. Both rows are clamped to the range 0 to 65535.
                        if ((data[pos + 6] & 128) != 0)
                        {
                            int firstRow = BitConverter.ToUInt16(data, pos + 1) + rowDelta;
                            if (firstRow > 65535)
                            {
                                firstRow = 65535;
                            }
                            else if (firstRow < 0)
                            {
                                firstRow = 0;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, pos + 1, 2);
                        }
                        if ((data[pos + 8] & 128) != 0)
                        {
                            int lastRow = BitConverter.ToUInt16(data, pos + 3) + rowDelta;
                            if (lastRow > 65535)
                            {
                                lastRow = 65535;
                            }
                            else if (lastRow < 0)
                            {
                                lastRow = 0;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, pos + 3, 2);
                        }
                    }
                    if (colDelta != 0)
                    {
                        if ((data[pos + 6] & 64) != 0)
                        {
                            int firstCol = data[pos + 5] + colDelta;
                            if (firstCol < 0)
                            {
                                // Only a negative first column converts the token, adding 6 to
                                // make the 9-byte token 43, 75 or 107. Any row edits already made
                                // are kept, and the last column is not examined.
                                data[pos] = (byte)(data[pos] + 6);
                                pos += 9;
                                break;
                            }
                            if (firstCol > 255)
                            {
                                firstCol = 255;
                            }
                            data[pos + 5] = (byte)firstCol;
                        }
                        if ((data[pos + 8] & 64) != 0)
                        {
                            // The last column is clamped to 0 to 255 instead of converting the
                            // token. For example, 2 with colDelta -5 becomes 0.
                            int lastCol = data[pos + 7] + colDelta;
                            if (lastCol < 0)
                            {
                                lastCol = 0;
                            }
                            else if (lastCol > 255)
                            {
                                lastCol = 255;
                            }
                            data[pos + 7] = (byte)lastCol;
                        }
                    }
                    pos += 9;
                    break;
                }
                case 38:
                case 39:
                case 40:
                case 70:
                case 71:
                case 72:
                case 102:
                case 103:
                case 104:
                    // Tokens 42 to 45 and their +32 and +64 forms are the converted tokens
                    // produced above, so their skip lengths must match the 5- and 9-byte tokens
                    // they replace.
                    pos += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    pos += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    pos += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    pos += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    pos += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    pos += 9;
                    break;
                case 57:
                case 89:
                case 121:
                    pos += 7;
                    break;
                case 58:
                case 90:
                case 122:
                {
                    // This token spans 7 bytes: two untouched bytes at +1, the row at +3, the
                    // column at +5 and a flag byte at +6 that gates both edits. A shifted row is
                    // clamped to 0 to 65535 and is never converted.
                    if (pos + 7 > end)
                    {
                        return;
                    }
                    if (rowDelta != 0 && IsBit7Set(data[pos + 6]))
                    {
                        int row = BitConverter.ToUInt16(data, pos + 3) + rowDelta;
                        if (row > 65535)
                        {
                            row = 65535;
                        }
                        else if (row < 0)
                        {
                            row = 0;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, pos + 3, 2);
                    }
                    if (colDelta != 0 && IsBit6Set(data[pos + 6]))
                    {
                        int col = data[pos + 5] + colDelta;
                        if (col < 0)
                        {
                            // A negative column adds 2 to the token, giving the 7-byte token 60,
                            // 92 or 124, and leaves the column byte unchanged.
                            data[pos] = (byte)(data[pos] + 2);
                            pos += 7;
                            break;
                        }
                        if (col > 255)
                        {
                            col = 255;
                        }
                        data[pos + 5] = (byte)col;
                    }
                    pos += 7;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    // This token spans 11 bytes: the first row at +3, the last row at +5, the
                    // first column at +7 with its flag at +8, and the last column at +9 with its
                    // flag at +10.
                    if (pos + 11 > end)
                    {
                        return;
                    }
                    if (rowDelta != 0)
                    {
                        if (IsBit7Set(data[pos + 8]))
                        {
                            // The minRow floor applies only when shifting upward and only when the
                            // result is still non-negative, because the checks form an else-if
                            // chain. For example, with minRow 5 and rowDelta -4, a row of 8 gives
                            // 4 and is raised to 5, while a row of 2 gives -2 and is stored as 0.
                            int firstRow = BitConverter.ToUInt16(data, pos + 3) + rowDelta;
                            if (firstRow > 65535)
                            {
                                firstRow = 65535;
                            }
                            else if (firstRow < 0)
                            {
                                firstRow = 0;
                            }
                            else if (firstRow < minRow && rowDelta < 0)
                            {
                                firstRow = minRow;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, pos + 3, 2);
                        }
                        if (IsBit7Set(data[pos + 10]))
                        {
                            int lastRow = BitConverter.ToUInt16(data, pos + 5);
                            // A last row of 65535 is left as it is, so that value stays fixed
                            // under any shift.
                            if (lastRow != 65535)
                            {
                                lastRow += rowDelta;
                                if (lastRow > 65535)
                                {
                                    lastRow = 65535;
                                }
                                // With a negative rowDelta and a non-negative minRow, every
                                // negative result is below minRow, so this floor also stops the
                                // last row going negative. For example, row 3 with rowDelta -10
                                // and minRow 0 is stored as 0.
                                if (lastRow < minRow && rowDelta < 0)
                                {
                                    lastRow = minRow;
                                }
                                Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, pos + 5, 2);
                            }
                        }
                    }
                    if (colDelta != 0)
                    {
                        if (IsBit6Set(data[pos + 8]))
                        {
                            int firstCol = data[pos + 7] + colDelta;
                            if (firstCol < 0)
                            {
                                // Adding 2 turns the token into the 11-byte token 61, 93 or 125.
                                // Row edits already written are kept, and the last column is not
                                // examined.
                                data[pos] = (byte)(data[pos] + 2);
                                pos += 11;
                                break;
                            }
                            if (firstCol > 255)
                            {
                                firstCol = 255;
                            }
                            data[pos + 7] = (byte)firstCol;
                        }
                        if (IsBit6Set(data[pos + 10]))
                        {
                            int lastCol = data[pos + 9] + colDelta;
                            if (lastCol > 255)
                            {
                                lastCol = 255;
                            }
                            // The last column is raised to minLastColumn after the upper clamp.
                            // For example, 10 with colDelta -12 gives -2, which becomes 0 when
                            // minLastColumn is 0.
                            if (lastCol < minLastColumn)
                            {
                                lastCol = minLastColumn;
                            }
                            data[pos + 9] = (byte)lastCol;
                        }
                    }
                    pos += 11;
                    break;
                }
                // Tokens 60 and 61 and their +32 and +64 forms are the targets of the +2
                // conversions, and they keep the 7- and 11-byte spans of the tokens they replace.
                case 60:
                case 92:
                case 124:
                    pos += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    pos += 11;
                    break;
                default:
                    // An unrecognised token has no known length, so the walk ends here and every
                    // byte from this point on is left unpatched.
                    return;
            }
        }
    }
}
