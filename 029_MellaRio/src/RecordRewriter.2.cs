/*
 * Walks a buffer of formula tokens one token at a time and adds row and column deltas to the
 * reference fields it finds, editing the buffer in place. Each case of the switch steps the cursor
 * over exactly one token's bytes, so reading stays aligned on token boundaries. Only the reference
 * tokens are changed, and only when the flag byte allows it; every other token is skipped by its
 * fixed or encoded size. A reference pushed below zero on certain axes has its token code raised
 * into another group of the same byte size, so a later walk over the buffer still stays aligned.
 */
using System;

internal partial class RecordRewriter
{
    /// <summary>
    /// Shifts the row and column references held in a formula token buffer.
    /// References that move before the first column become error tokens.
    /// </summary>
    /// <param name="rowIndex">Row index of the change</param>
    /// <param name="rowDelta">Number of rows to add to relative row references</param>
    /// <param name="minRow">Lowest row allowed for 3-D references when rows are removed</param>
    /// <param name="columnIndex">Column index of the change</param>
    /// <param name="columnDelta">Number of columns to add to relative column references</param>
    /// <param name="minColumn">Lowest column allowed for the last column of 3-D areas</param>
    /// <param name="buffer">Buffer of token data</param>
    /// <param name="start">Starting position, or -1 when the buffer starts with its length</param>
    /// <param name="end">End position of the tokens</param>
    internal static void RelocateEntries(int rowIndex, int rowDelta, int minRow, int columnIndex, int columnDelta, int minColumn, byte[] buffer, int start, int end)
    {
        // pos is the cursor into buffer and end is an exclusive bound; the loop reads buffer[pos]
        // as a token code on every pass.
        int pos = start;
        if (pos == -1)
        {
            // the buffer begins with the length of the token data
            pos = 2;
            // The first two bytes are read with BitConverter.ToUInt16 as the data length, so
            // tokens run from offset 2 to 2 + length; a prefix of 20 gives end = 22.
            end = pos + BitConverter.ToUInt16(buffer, 0);
        }

        // Every branch must move pos by the exact size of its token, or the next pass would read
        // an operand byte as a token code; a token whose size carries pos past end also ends the
        // loop.
        while (pos < end)
        {
            byte token = buffer[pos];
            int row;
            int column;

            // Codes 0x03 to 0x16 have no operand bytes, so they take one byte and nothing is
            // changed.
            if (token >= 0x03 && token <= 0x16)
            {
                // operators
                pos++;
                continue;
            }

            switch (token)
            {
                // Holds a two-byte row at pos+1 and a one-byte column at pos+3, which are adjusted
                // without checking any flag byte; out-of-range results are clamped and never
                // turned into another code.
                case 0x01:
                    if (rowDelta != 0)
                    {
                        row = BitConverter.ToUInt16(buffer, pos + 1) + rowDelta;
                        // Clamped to the ushort range before the cast so the stored value cannot
                        // wrap; 65530 + 10 gives 65540, which is stored as 65535.
                        row = Math.Max(0, Math.Min(row, 65535));
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 1, 2);
                    }
                    if (columnDelta != 0)
                    {
                        // A column of 250 with a delta of 10 gives 260, which is stored as 255; a
                        // result below zero is stored as 0.
                        column = buffer[pos + 3] + columnDelta;
                        buffer[pos + 3] = (byte)Math.Max(0, Math.Min(column, 255));
                    }
                    pos += 5;
                    break;

                case 0x17:
                    {
                        // string constant, the second byte tells whether it is two bytes per char
                        byte length = buffer[pos + 1];
                        // The string length byte sits at pos+1 and the width flag at pos+2; length
                        // 5 skips 5 + 3 = 8 bytes one byte per char, or 5 * 2 + 3 = 13 bytes two
                        // bytes per char.
                        if (buffer[pos + 2] != 0)
                        {
                            pos += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            pos += (ushort)(length + 3);
                        }
                    }
                    break;

                case 0x18:
                    // The byte at pos+1 chooses the size: 0x19 takes 14 bytes, 0x1D takes 6, and
                    // any other value moves the cursor by only one byte.
                    if (buffer[pos + 1] == 0x19)
                    {
                        pos += 14;
                    }
                    else if (buffer[pos + 1] == 0x1D)
                    {
                        pos += 6;
                    }
                    else
                    {
                        pos++;
                    }
                    break;

                case 0x19:
                    // An option byte of 4 means a jump table of count+1 entries follows, count at
                    // pos+2, so the skip is count*2+6 bytes; every other option is a fixed 4 bytes.
                    if (buffer[pos + 1] == 4)
                    {
                        pos += BitConverter.ToUInt16(buffer, pos + 2) * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;

                case 0x1C:
                case 0x1D:
                    pos += 2;
                    break;

                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                    pos += 3;
                    break;

                case 0x1F:
                    pos += 9;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                    pos += 8;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    pos += 4;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                    pos += 5;
                    break;

                case 0x24:
                case 0x44:
                case 0x64:
                    {
                        // single cell reference
                        byte flags = buffer[pos + 4];
                        // The flag byte at pos+4 decides each axis: the row moves only if bit 0x80
                        // is set, and the column only if bit 0x40 is set.
                        if (rowDelta != 0 && (flags & 0x80) != 0)
                        {
                            row = BitConverter.ToUInt16(buffer, pos + 1) + rowDelta;
                            if (row < 0)
                            {
                                // Adding 6 moves the code into the group that is skipped by the
                                // same 5 bytes, for example 0x24 becomes 0x2A, so the token keeps
                                // its size. The continue skips the column step, so this token's
                                // column stays as it was.
                                buffer[pos] = (byte)(buffer[pos] + 6);
                                pos += 5;
                                continue;
                            }
                            // Only the upper bound needs clamping here, because the negative case
                            // has already left through the continue.
                            row = Math.Min(row, 65535);
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 1, 2);
                        }
                        // The column is only reached when the row step did not turn the token into
                        // the error code.
                        if (columnDelta != 0 && (flags & 0x40) != 0)
                        {
                            column = buffer[pos + 3] + columnDelta;
                            if (column < 0)
                            {
                                buffer[pos] = (byte)(buffer[pos] + 6);
                                pos += 5;
                                continue;
                            }
                            buffer[pos + 3] = (byte)Math.Min(column, 255);
                        }
                        // Five bytes in all: the code, two row bytes, a column byte and the flag
                        // byte.
                        pos += 5;
                    }
                    break;

                case 0x25:
                case 0x45:
                case 0x65:
                    // area reference
                    if (rowDelta != 0)
                    {
                        // Both rows of an area are floored at 0 and capped at 65535. So when
                        // rows are removed, an area can keep its first row and
                        // still move its last one.
                        if ((buffer[pos + 6] & 0x80) != 0)
                        {
                            row = BitConverter.ToUInt16(buffer, pos + 1) + rowDelta;
                            row = Math.Max(0, Math.Min(row, 65535));
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 1, 2);
                        }
                        if ((buffer[pos + 8] & 0x80) != 0)
                        {
                            row = BitConverter.ToUInt16(buffer, pos + 3) + rowDelta;
                            // The unsigned read plus a delta can go negative only when the delta
                            // is negative. In that case the last row is floored at 0 so the cast
                            // does not wrap it.
                            row = Math.Max(0, Math.Min(row, 65535));
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 3, 2);
                        }
                    }
                    if (columnDelta != 0)
                    {
                        // Bit 0x40 of the flag byte at pos+6 gates the first column, stored at
                        // pos+5; bit 0x40 of the byte at pos+8 gates the last column, stored at
                        // pos+7.
                        if ((buffer[pos + 6] & 0x40) != 0)
                        {
                            column = buffer[pos + 5] + columnDelta;
                            if (column < 0)
                            {
                                // Adding 6 turns 0x25 into 0x2B, which is skipped by the same 9
                                // bytes. The continue leaves the last column as it was.
                                buffer[pos] = (byte)(buffer[pos] + 6);
                                pos += 9;
                                continue;
                            }
                            buffer[pos + 5] = (byte)Math.Min(column, 255);
                        }
                        if ((buffer[pos + 8] & 0x40) != 0)
                        {
                            column = buffer[pos + 7] + columnDelta;
                            // The last column is floored at 0 and never turns the token into an
                            // error code; a last column of 2 with a delta of -5 is stored as 0.
                            buffer[pos + 7] = (byte)Math.Max(0, Math.Min(column, 255));
                        }
                    }
                    // Nine bytes: the code, two two-byte rows at pos+1 and pos+3, and two column
                    // bytes each followed by its flag byte.
                    pos += 9;
                    break;

                case 0x26:
                case 0x46:
                case 0x66:
                case 0x27:
                case 0x47:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                    pos += 7;
                    break;

                case 0x29:
                case 0x49:
                case 0x69:
                    pos += 3;
                    break;

                case 0x2A:
                case 0x4A:
                case 0x6A:
                    pos += 5;
                    break;

                case 0x2B:
                case 0x4B:
                case 0x6B:
                    pos += 9;
                    break;

                case 0x2C:
                case 0x4C:
                case 0x6C:
                    pos += 5;
                    break;

                case 0x2D:
                case 0x4D:
                case 0x6D:
                    pos += 9;
                    break;

                case 0x39:
                case 0x59:
                case 0x79:
                    pos += 7;
                    break;

                case 0x3A:
                case 0x5A:
                case 0x7A:
                    // 3-D cell reference
                    if (rowDelta != 0 && HasTopBit(buffer[pos + 6]))
                    {
                        // The row lives at pos+3, the column at pos+5, and the flag byte at pos+6.
                        // A row below zero is floored at 0 rather than raising the token code.
                        row = BitConverter.ToUInt16(buffer, pos + 3) + rowDelta;
                        row = Math.Max(0, Math.Min(row, 65535));
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 3, 2);
                    }
                    if (columnDelta != 0 && HasBit6(buffer[pos + 6]))
                    {
                        column = buffer[pos + 5] + columnDelta;
                        if (column < 0)
                        {
                            // The raise here is 2, not 6: 0x3A becomes 0x3C, which is also skipped
                            // by 7 bytes, so the cursor stays aligned.
                            buffer[pos] = (byte)(buffer[pos] + 2);
                            pos += 7;
                            continue;
                        }
                        buffer[pos + 5] = (byte)Math.Min(column, 255);
                    }
                    pos += 7;
                    break;

                case 0x3B:
                case 0x5B:
                case 0x7B:
                    // 3-D area reference
                    if (rowDelta != 0)
                    {
                        if (HasTopBit(buffer[pos + 8]))
                        {
                            // The bounds are checked in order: above 65535, then below 0, then
                            // below minRow but only when rows are removed. A first row of 3 with a
                            // delta of -5 and a minRow of 2 gives -2, which is stored as 0,
                            // because the zero check comes first.
                            row = BitConverter.ToUInt16(buffer, pos + 3) + rowDelta;
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            else if (row < minRow && rowDelta < 0)
                            {
                                row = minRow;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 3, 2);
                        }
                        if (HasTopBit(buffer[pos + 10]))
                        {
                            // A last row already at 65535 is left unchanged whatever the delta.
                            // Otherwise a last row of 20 with a delta of -15 and a minRow of 8
                            // gives 5, which is raised to 8.
                            row = BitConverter.ToUInt16(buffer, pos + 5);
                            if (row != 65535)
                            {
                                row = Math.Min(row + rowDelta, 65535);
                                if (row < minRow && rowDelta < 0)
                                {
                                    row = minRow;
                                }
                                Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, pos + 5, 2);
                            }
                        }
                    }
                    if (columnDelta != 0)
                    {
                        if (HasBit6(buffer[pos + 8]))
                        {
                            column = buffer[pos + 7] + columnDelta;
                            if (column < 0)
                            {
                                // Adding 2 turns 0x3B into 0x3D, which is skipped by the same 11
                                // bytes. The continue leaves the last column as it was.
                                buffer[pos] = (byte)(buffer[pos] + 2);
                                pos += 11;
                                continue;
                            }
                            buffer[pos + 7] = (byte)Math.Min(column, 255);
                        }
                        if (HasBit6(buffer[pos + 10]))
                        {
                            // The last column is capped at 255 and then raised to minColumn
                            // whatever the sign of the delta; 3 with a delta of -5 and a minColumn
                            // of 0 gives -2, which is stored as 0.
                            column = Math.Min(buffer[pos + 9] + columnDelta, 255);
                            if (column < minColumn)
                            {
                                column = minColumn;
                            }
                            buffer[pos + 9] = (byte)column;
                        }
                    }
                    // Eleven bytes in all: the code, two bytes at pos+1 not touched here, the two
                    // rows, and two column bytes each followed by its flag byte.
                    pos += 11;
                    break;

                case 0x3C:
                case 0x5C:
                case 0x7C:
                    pos += 7;
                    break;

                case 0x3D:
                case 0x5D:
                case 0x7D:
                    pos += 11;
                    break;

                // Return is used rather than break because, without a known size, the next token
                // boundary cannot be found, so all bytes from here on are left as they were.
                default:
                    // unsupported token, stop scanning
                    return;
            }
        }
    }
}
