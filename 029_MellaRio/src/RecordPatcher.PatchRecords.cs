/*
 * Rewrites, in place, the column references in a byte buffer of one-byte tokens after a block of
 * columns is removed. The row range of the block is FirstX..LastX, its column range is
 * FirstY..LastY, and `shift` is how far later columns move left. The walk reads each token, skips
 * its payload by a size fixed per token or read from the payload, and edits only reference tokens
 * that hit the block. Single-sheet references are touched only when patchReferences is set.
 * Sheet-qualified ones are touched when their index resolves to this sheet. An unknown token or a
 * truncated payload ends the walk silently and keeps the edits made so far.
 */
using System;

internal partial class RecordPatcher
{
    /// <summary>
    /// Walks the buffer from offset to end, or over a length-prefixed buffer when offset is -1, and
    /// patches the tokens it recognises.
    /// </summary>
    internal static void PatchRecords(RangeBounds bounds, int shift, Worksheet2 sheet, bool patchReferences, byte[] data, int offset, int end)
    {
        // An offset of -1 means the buffer carries its own 16-bit length in the first two bytes,
        // and the tokens start right after it.
        if (offset == -1)
        {
            if (data.Length < 2)
            {
                return;
            }
            offset = 2;
            // For example, a prefix of 10 gives tokens at 2 through 11 and an end of 12.
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        // Clamps the end so that a prefix or caller value larger than the buffer cannot push reads
        // past it.
        if (end > data.Length)
        {
            end = data.Length;
        }
        // A payload size can carry the offset past end. That simply ends the loop, since each
        // patching branch checks HasBytes before it reads.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // This token and its four payload bytes are skipped as one step of 5.
                case 1:
                    offset += 5;
                    break;

                // These tokens have no payload, so only the token byte is skipped.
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
                    {
                        if (!HasBytes(data, offset, 3))
                        {
                            return;
                        }
                        // The byte at +1 is a character count. A nonzero flag at +2 means two
                        // bytes per character, so a count of 5 with the flag set advances 13, and
                        // with the flag clear it advances 8.
                        byte length = data[offset + 1];
                        if (data[offset + 2] != 0)
                        {
                            offset += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            offset += (ushort)(length + 3);
                        }
                        break;
                    }

                case 24:
                    if (!HasBytes(data, offset, 2))
                    {
                        return;
                    }
                    // The subtype byte at +1 picks the size. Subtype 25 spans 14 bytes, subtype 29
                    // spans 6, and any other advances one byte.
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
                    if (!HasBytes(data, offset, 2))
                    {
                        return;
                    }
                    // Only this subtype carries its own 16-bit count; a count of 6 advances 18
                    // bytes, every other subtype advances a fixed 4.
                    if (data[offset + 1] == 4)
                    {
                        if (!HasBytes(data, offset, 4))
                        {
                            return;
                        }
                        // BitConverter reads these two bytes in the machine's byte order.
                        ushort size = BitConverter.ToUInt16(data, offset + 2);
                        offset += size * 2 + 6;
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
                    // Payload: a 16-bit row at +1 and a one-byte column at +3. Without
                    // patchReferences the token is only skipped.
                    if (patchReferences)
                    {
                        if (!HasBytes(data, offset, 5))
                        {
                            return;
                        }
                        int row = BitConverter.ToUInt16(data, offset + 1);
                        int column = data[offset + 3];
                        // Only references whose row lies inside the block's rows are touched.
                        // Columns before FirstY stay as they are.
                        if (row >= bounds.FirstX && row <= bounds.LastX)
                        {
                            if (column > bounds.LastY)
                            {
                                // For columns 2..4 and a shift of 3, a column of 7 becomes 4. The
                                // cast back to a byte keeps the low eight bits.
                                column -= shift;
                                data[offset + 3] = (byte)column;
                            }
                            else if (column >= bounds.FirstY)
                            {
                                // reference inside the removed block becomes an error reference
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
                    // Payload: first row at +1, last row at +3, first column at +5 and last column
                    // at +7.
                    if (patchReferences)
                    {
                        if (!HasBytes(data, offset, 9))
                        {
                            return;
                        }
                        int firstRow = BitConverter.ToUInt16(data, offset + 1);
                        int firstColumn = data[offset + 5];
                        int lastRow = BitConverter.ToUInt16(data, offset + 3);
                        int lastColumn = data[offset + 7];
                        bool changed;
                        bool removed;
                        // InsetBounds returns the adjusted range and reports through changed and
                        // removed whether the range moved or was dropped altogether.
                        RangeBounds inset = InsetBounds(bounds, shift, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
                        if (removed)
                        {
                            // 43, 75 and 107 are 6 above 37, 69 and 101, so these tokens are not
                            // raised by 6 again.
                            if (token != 43 && token != 75 && token != 107)
                            {
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        }
                        else if (changed)
                        {
                            // The rows are written back only when they differ, while both columns
                            // are always taken from the inset range.
                            if (firstRow != inset.FirstX)
                            {
                                // GetBytes gives the bytes in the machine's byte order, and they
                                // replace the two-byte row at +1.
                                Array.Copy(BitConverter.GetBytes((ushort)inset.FirstX), 0, data, offset + 1, 2);
                            }
                            if (lastRow != inset.LastX)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)inset.LastX), 0, data, offset + 3, 2);
                            }
                            data[offset + 5] = (byte)inset.FirstY;
                            data[offset + 7] = (byte)inset.LastY;
                        }
                    }
                    // The token is skipped in full whether or not it was edited, so the walk stays
                    // aligned.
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
                    {
                        if (!HasBytes(data, offset, 7))
                        {
                            return;
                        }
                        // Payload: a 16-bit sheet index at +1, a row at +3 and a column at +5.
                        // This branch does not depend on patchReferences.
                        int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                        // Only references whose index resolves, through kma, to the same value as
                        // sheet.RowCount() are patched. Others are skipped unchanged.
                        if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
                        {
                            int row = BitConverter.ToUInt16(data, offset + 3);
                            int column = data[offset + 5];
                            if (row >= bounds.FirstX && row <= bounds.LastX && column >= bounds.FirstY)
                            {
                                if (column <= bounds.LastY)
                                {
                                    // A column inside the block turns the token into the form 2
                                    // above it, not the +6 used by the single-sheet references.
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
                    }

                case 59:
                case 91:
                case 123:
                    {
                        if (!HasBytes(data, offset, 11))
                        {
                            return;
                        }
                        // Payload: sheet index at +1, rows at +3 and +5, columns at +7 and +9. The
                        // same resolution check as the single cell applies.
                        int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                        if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
                        {
                            int firstRow = BitConverter.ToUInt16(data, offset + 3);
                            int firstColumn = data[offset + 7];
                            int lastRow = BitConverter.ToUInt16(data, offset + 5);
                            int lastColumn = data[offset + 9];
                            bool changed;
                            bool removed;
                            RangeBounds inset = InsetBounds(bounds, shift, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
                            if (removed)
                            {
                                // A dropped range is marked by raising the token by 2, as in the
                                // sheet-qualified single cell.
                                data[offset] = (byte)(data[offset] + 2);
                            }
                            else if (changed)
                            {
                                if (firstRow != inset.FirstX)
                                {
                                    Array.Copy(BitConverter.GetBytes((ushort)inset.FirstX), 0, data, offset + 3, 2);
                                }
                                if (lastRow != inset.LastX)
                                {
                                    Array.Copy(BitConverter.GetBytes((ushort)inset.LastX), 0, data, offset + 5, 2);
                                }
                                data[offset + 7] = (byte)inset.FirstY;
                                data[offset + 9] = (byte)inset.LastY;
                            }
                        }
                        offset += 11;
                        break;
                    }

                // These sheet-qualified tokens have the same 7- and 11-byte sizes as the patched
                // ones but are never edited.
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

                // An unrecognised token ends the walk, because its size is unknown. Bytes after it
                // are left unchanged.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Reports whether count bytes can be read starting at offset. A negative offset always fails.
    /// </summary>
    private static bool HasBytes(byte[] data, int offset, int count)
    {
        // Comparing against data.Length - offset avoids computing offset + count, which could
        // overflow.
        return offset >= 0 && count <= data.Length - offset;
    }
}
