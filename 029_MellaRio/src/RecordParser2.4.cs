/*
 * Shifts the row and column parts of cell-reference tokens in a byte stream by rowOffset and
 * columnOffset, rewriting the array in place. Each token starts with a one-byte code. The switch
 * uses that code, and for some codes a subtype byte or a 16-bit count, to find the token's length
 * and step to the next one. Only code 0x01 and the 0x24, 0x25, 0x3A and 0x3B groups are changed;
 * every other known code is passed over untouched. Rows and columns are read with BitConverter and
 * CellRefCodec and written back through CellRefCodec. The scan stops at end or at the first code
 * it does not know.
 */
using System;

internal partial class RecordParser2
{
    /// <summary>
    /// start is the offset of the first token and end is the offset just past the last; a start of
    /// -1 takes the range from a length prefix instead. Each edit is guarded by a nonzero rowOffset
    /// or columnOffset, so with both at 0 the call only walks the tokens. minRow and minColumn are
    /// read only by the 0x3B group, and column only by code 0x01.
    /// </summary>
    internal static void ReadEntries(int reserved, int rowOffset, int minRow, int column, int columnOffset, int minColumn, byte[] data, int start, int end)
    {
        // Shifted rows that go above this are pinned to it rather than rejected.
        const int maxRow = 0xFFFFF;
        // Shifted columns in the 0x24, 0x25, 0x3A and 0x3B groups are pinned to this upper bound.
        const int maxColumn = 0x3FFF;

        int pos = start;
        // With -1 the first four bytes hold a 32-bit length and the tokens follow them; a length
        // of 20, for example, gives tokens at offsets 4 to 23 and end = 24.
        if (pos == -1)
        {
            pos = 4;
            end = pos + BitConverter.ToInt32(data, 0);
        }

        // Every case below moves pos past its whole token, so the loop makes progress on each
        // known code; a wrong length would misalign every later token.
        while (pos < end)
        {
            int row;
            int col;
            byte flags;
            switch (data[pos])
            {
                case 0x01:
                    // The 32-bit row at pos + 1 is shifted and clamped into 0..maxRow before it is
                    // written back, so a row of 3 with rowOffset -5 is stored as 0.
                    if (rowOffset != 0)
                    {
                        row = BitConverter.ToInt32(data, pos + 1) + rowOffset;
                        if (row < 0)
                        {
                            row = 0;
                        }
                        else if (row > maxRow)
                        {
                            row = maxRow;
                        }
                        CellRefCodec.WriteRowReference(data, pos + 1, row, 0, true, false);
                    }
                    // Unlike the row, the value written here is the column argument itself rather
                    // than the stored column plus columnOffset.
                    if (columnOffset != 0)
                    {
                        CellRefCodec.WriteColumnReference(data, pos + 5, column, 0, true, false);
                    }
                    // The token is seven bytes whether or not anything was rewritten.
                    pos += 7;
                    continue;

                case 0x02:
                    pos += 7;
                    continue;

                // These codes are a single byte with no payload.
                case 0x03:
                case 0x04:
                case 0x05:
                case 0x06:
                case 0x07:
                case 0x08:
                case 0x09:
                case 0x0A:
                case 0x0B:
                case 0x0C:
                case 0x0D:
                case 0x0E:
                case 0x0F:
                case 0x10:
                case 0x11:
                case 0x12:
                case 0x13:
                case 0x14:
                case 0x15:
                case 0x16:
                    pos++;
                    continue;

                case 0x17:
                    // A 16-bit count at pos + 1 is followed by count two-byte items, so a count of
                    // 5 gives 5 * 2 + 3 = 13 bytes.
                    pos += BitConverter.ToUInt16(data, pos + 1) * 2 + 3;
                    continue;

                case 0x18:
                    // The byte after 0x18 is a subtype that sets the length; unlisted subtypes
                    // advance by one byte only, leaving pos on that subtype byte as the next code.
                    switch (data[pos + 1])
                    {
                        case 0x19:
                            pos += 14;
                            continue;

                        case 0x1D:
                            pos += 6;
                            continue;

                        default:
                            pos++;
                            continue;
                    }

                case 0x19:
                    // The subtype byte sets the length. Subtype 4 has a 16-bit count at pos + 2
                    // and is skipped as 2 * count + 6 bytes; every other subtype is 4 bytes.
                    switch (data[pos + 1])
                    {
                        case 4:
                            pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
                            continue;

                        default:
                            pos += 4;
                            continue;
                    }

                // Fixed-length tokens from here on differ only in size; the 0x20, 0x40 and 0x60
                // style groups share one length per group.
                case 0x1C:
                case 0x1D:
                    pos += 2;
                    continue;

                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                    pos += 3;
                    continue;

                case 0x1F:
                    pos += 9;
                    continue;

                case 0x20:
                case 0x40:
                case 0x60:
                    pos += 15;
                    continue;

                case 0x22:
                case 0x42:
                case 0x62:
                    pos += 4;
                    continue;

                case 0x23:
                case 0x43:
                case 0x63:
                    pos += 5;
                    continue;

                case 0x24:
                case 0x44:
                case 0x64:
                    // The top two bits (mask 192) of byte pos + 6 are saved first; bit 7 gates the
                    // row shift and bit 6 the column shift.
                    flags = (byte)(data[pos + 6] & 192);
                    if (rowOffset != 0 && IsBit7Set(flags))
                    {
                        // A shifted row above maxRow is pinned, but one below zero is not clamped.
                        row = BitConverter.ToInt32(data, pos + 1) + rowOffset;
                        if (row < 0)
                        {
                            // Instead of clamping, a negative row adds 6 to the code (0x24 becomes
                            // 0x2A, 0x44 becomes 0x4A, 0x64 becomes 0x6A), a code the switch later
                            // skips as seven bytes without edits. For example, row 3 with
                            // rowOffset -5 gives -2 and takes this path.
                            data[pos] = (byte)(data[pos] + 6);
                            pos += 7;
                            continue;
                        }
                        if (row > maxRow)
                        {
                            row = maxRow;
                        }
                        CellRefCodec.WriteRowReference(data, pos + 1, row, 0, false, false);
                    }
                    if (columnOffset != 0 && IsBit6Set(flags))
                    {
                        // The column is read through CellRefCodec from pos + 5, with the flag byte
                        // at pos + 6 just after it.
                        col = CellRefCodec.ReadColumnIndex(data, pos + 5) + columnOffset;
                        if (col < 0)
                        {
                            // Same code change as for a negative row; a row already written above
                            // stays written.
                            data[pos] = (byte)(data[pos] + 6);
                            pos += 7;
                            continue;
                        }
                        if (col > maxColumn)
                        {
                            col = maxColumn;
                        }
                        CellRefCodec.WriteRelativeColumn(data, pos + 5, col, 0, false, false);
                    }
                    // The saved top bits are ORed back so they are set in pos + 6 whatever the
                    // column write left there.
                    data[pos + 6] |= flags;
                    pos += 7;
                    continue;

                case 0x25:
                case 0x45:
                case 0x65:
                    // This 13-byte token holds two rows at pos + 1 and pos + 5, two columns at pos
                    // + 9 and pos + 11, and their flag bytes at pos + 10 and pos + 12.
                    if (rowOffset != 0)
                    {
                        // Each end is gated by bit 7 of its own flag byte, so one end can move
                        // while the other stays fixed.
                        if (IsBit7Set(data[pos + 10]))
                        {
                            // Unlike the 0x24 group, a row shifted below zero is clamped to 0 here
                            // and the code is left unchanged.
                            row = BitConverter.ToInt32(data, pos + 1) + rowOffset;
                            if (row > maxRow)
                            {
                                row = maxRow;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            CellRefCodec.WriteRowReference(data, pos + 1, row, 0, false, false);
                        }
                        if (IsBit7Set(data[pos + 12]))
                        {
                            row = BitConverter.ToInt32(data, pos + 5) + rowOffset;
                            if (row > maxRow)
                            {
                                row = maxRow;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            CellRefCodec.WriteRowReference(data, pos + 5, row, 0, false, false);
                        }
                    }
                    if (columnOffset != 0)
                    {
                        // Bit 6 of each flag byte gates the matching column; its two top bits are
                        // saved before the write and ORed back after it.
                        flags = (byte)(data[pos + 10] & 192);
                        if (IsBit6Set(flags))
                        {
                            // For example, column 2 with columnOffset -4 gives -2 and is stored as
                            // 0.
                            col = CellRefCodec.ReadColumnIndex(data, pos + 9) + columnOffset;
                            if (col < 0)
                            {
                                col = 0;
                            }
                            else if (col > maxColumn)
                            {
                                col = maxColumn;
                            }
                            CellRefCodec.WriteRelativeColumn(data, pos + 9, col, 0, false, false);
                            data[pos + 10] |= flags;
                        }
                        flags = (byte)(data[pos + 12] & 192);
                        if (IsBit6Set(flags))
                        {
                            col = CellRefCodec.ReadColumnIndex(data, pos + 11) + columnOffset;
                            if (col < 0)
                            {
                                col = 0;
                            }
                            else if (col > maxColumn)
                            {
                                col = maxColumn;
                            }
                            CellRefCodec.WriteRelativeColumn(data, pos + 11, col, 0, false, false);
                            data[pos + 12] |= flags;
                        }
                    }
                    pos += 13;
                    continue;

                // These three groups are seven-byte tokens carried over without edits.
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
                    continue;

                case 0x29:
                case 0x49:
                case 0x69:
                    pos += 3;
                    continue;

                case 0x2A:
                case 0x2C:
                case 0x4A:
                case 0x4C:
                case 0x6A:
                case 0x6C:
                    pos += 7;
                    continue;

                case 0x2B:
                case 0x4B:
                case 0x6B:
                    pos += 13;
                    continue;

                case 0x2D:
                case 0x4D:
                case 0x6D:
                    pos += 13;
                    continue;

                case 0x39:
                case 0x59:
                case 0x79:
                    pos += 7;
                    continue;

                case 0x3A:
                case 0x5A:
                case 0x7A:
                    // Nine-byte token: the row sits at pos + 3, the column at pos + 7 and the
                    // shared flag byte at pos + 8, so the two bytes after the code are not
                    // touched.
                    if (rowOffset != 0)
                    {
                        // Both the row and the column test the same flag byte, bit 7 for the row
                        // and bit 6 for the column.
                        flags = (byte)(data[pos + 8] & 192);
                        if (IsBit7Set(flags))
                        {
                            row = BitConverter.ToInt32(data, pos + 3) + rowOffset;
                            if (row > maxRow)
                            {
                                row = maxRow;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            CellRefCodec.WriteRowReference(data, pos + 3, row, 0, false, false);
                        }
                    }
                    if (columnOffset != 0)
                    {
                        flags = (byte)(data[pos + 8] & 192);
                        if (IsBit6Set(flags))
                        {
                            col = CellRefCodec.ReadColumnIndex(data, pos + 7) + columnOffset;
                            if (col > maxColumn)
                            {
                                col = maxColumn;
                            }
                            else if (col < 0)
                            {
                                col = 0;
                            }
                            CellRefCodec.WriteRelativeColumn(data, pos + 7, col, 0, false, false);
                            // The saved top bits are put back after the column write, as in the
                            // groups above.
                            data[pos + 8] |= flags;
                        }
                    }
                    pos += 9;
                    continue;

                case 0x3B:
                case 0x5B:
                case 0x7B:
                    // Fifteen-byte token with two rows at pos + 3 and pos + 7, two columns at pos
                    // + 11 and pos + 13, and flag bytes at pos + 12 and pos + 14.
                    if (rowOffset != 0)
                    {
                        flags = (byte)(data[pos + 12] & 192);
                        if (IsBit7Set(flags))
                        {
                            // When rowOffset is negative, a result below minRow is raised to
                            // minRow; with minRow 10, row 12 and rowOffset -5 gives 7, stored as
                            // 10. That test is on the else branch, so a result pinned to 0 keeps
                            // 0.
                            row = BitConverter.ToInt32(data, pos + 3) + rowOffset;
                            if (row > maxRow)
                            {
                                row = maxRow;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            else if (row < minRow && rowOffset < 0)
                            {
                                row = minRow;
                            }
                            CellRefCodec.WriteRowReference(data, pos + 3, row, 0, false, false);
                        }
                        flags = (byte)(data[pos + 14] & 192);
                        if (IsBit7Set(flags))
                        {
                            row = BitConverter.ToInt32(data, pos + 7) + rowOffset;
                            if (row > maxRow)
                            {
                                row = maxRow;
                            }
                            else if (row < 0)
                            {
                                row = 0;
                            }
                            else if (row < minRow && rowOffset < 0)
                            {
                                row = minRow;
                            }
                            CellRefCodec.WriteRowReference(data, pos + 7, row, 0, false, false);
                        }
                    }
                    if (columnOffset != 0)
                    {
                        flags = (byte)(data[pos + 12] & 192);
                        if (IsBit6Set(flags))
                        {
                            col = CellRefCodec.ReadColumnIndex(data, pos + 11) + columnOffset;
                            if (col > maxColumn)
                            {
                                col = maxColumn;
                            }
                            else if (col < 0)
                            {
                                col = 0;
                            }
                            // The minColumn test is a separate if, so a column pinned to 0 by the
                            // test above is then raised to minColumn when columnOffset is
                            // negative.
                            if (col < minColumn && columnOffset < 0)
                            {
                                col = minColumn;
                            }
                            CellRefCodec.WriteRelativeColumn(data, pos + 11, col, 0, false, false);
                            data[pos + 12] |= flags;
                        }
                        flags = (byte)(data[pos + 14] & 192);
                        if (IsBit6Set(flags))
                        {
                            col = CellRefCodec.ReadColumnIndex(data, pos + 13) + columnOffset;
                            if (col > maxColumn)
                            {
                                col = maxColumn;
                            }
                            else if (col < 0)
                            {
                                col = 0;
                            }
                            if (col < minColumn && columnOffset < 0)
                            {
                                col = minColumn;
                            }
                            CellRefCodec.WriteRelativeColumn(data, pos + 13, col, 0, false, false);
                            data[pos + 14] |= flags;
                        }
                    }
                    // All four parts are covered by the same 15-byte step whether or not they
                    // changed.
                    pos += 15;
                    continue;

                case 0x3C:
                case 0x5C:
                case 0x7C:
                    pos += 9;
                    continue;

                case 0x3D:
                case 0x5D:
                case 0x7D:
                    pos += 15;
                    continue;

                // An unknown code ends the method at once, leaving every byte from pos onward
                // unchanged.
                default:
                    return;
            }
        }
    }
}
