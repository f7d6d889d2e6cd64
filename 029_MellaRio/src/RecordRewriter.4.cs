/*
 * Walks a byte buffer of tokens and rewrites stored row numbers in place when rows are shifted.
 * Each token starts with a one-byte code that fixes how far to step to the next token.
 * RewriteRecords either continues from a given offset and end or, given offset -1, reads a
 * two-byte length prefix to find them. It calls TokenFits before multi-byte reads, and
 * AdvanceInRange and AdvanceBounds to adjust a single row or a first/last pair. Where those
 * helpers report true, the code byte is changed instead of the row being written back, and an
 * unknown code or short buffer ends the walk with later bytes untouched.
 */
using System;

internal partial class RecordRewriter
{
    /// <summary>
    /// updateReferences gates rewriting for most row-bearing codes, but the 58 and 59 families
    /// depend only on the sheet match; sourceRow and targetRow matter only for codes whose rows may
    /// be stored relative.
    /// </summary>
    internal static void RewriteRecords(SheetContext context, bool updateReferences, int startRow, int rowCount, int sourceRow, int targetRow, int offset, int end, byte[] data)
    {
        // Offset -1 means the length prefix is read here: when the first two bytes give 10, offset
        // becomes 2 and end becomes 12.
        if (offset == -1)
        {
            if (!TokenFits(data, 0, 2))
            {
                return;
            }
            offset = 2;
            end = offset + BitConverter.ToUInt16(data, 0);
        }

        // The walk stops at end or at the buffer's last byte, whichever comes first; a fixed-size
        // step that jumps past either also ends the loop.
        while (offset < end && TokenFits(data, offset, 1))
        {
            byte token = data[offset];
            switch (token)
            {
                // Code 1 shifts an absolute row at or past startRow by rowCount, clamped at 65535:
                // row 65000 with rowCount 1000 gives 66000, stored as 65535; five bytes are
                // skipped in total.
                case 1:
                    if (!TokenFits(data, offset, 3))
                    {
                        return;
                    }
                    if (updateReferences)
                    {
                        int row = BitConverter.ToUInt16(data, offset + 1);
                        if (row >= startRow)
                        {
                            row += rowCount;
                            if (row > 65535)
                            {
                                row = 65535;
                            }
                            // BitConverter uses machine byte order for reads and writes alike, so
                            // the written row matches how it was read at offset+1.
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
                        }
                    }
                    offset += 5;
                    break;

                // These codes are single bytes with no payload.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    offset++;
                    break;

                case 23:
                {
                    if (!TokenFits(data, offset, 3))
                    {
                        return;
                    }
                    byte length = data[offset + 1];
                    // The third byte selects two bytes per unit or one: a length of 5 advances 13
                    // when it is nonzero and 8 when it is zero.
                    if (data[offset + 2] != 0)
                    {
                        offset += length * 2 + 3;
                    }
                    else
                    {
                        offset += length + 3;
                    }
                    break;
                }

                case 24:
                    if (!TokenFits(data, offset, 2))
                    {
                        return;
                    }
                    // The following byte selects the step: 25 skips 14 bytes, 29 skips 6, and
                    // anything else skips only the code byte.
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
                    if (!TokenFits(data, offset, 2))
                    {
                        return;
                    }
                    byte attrType = data[offset + 1];
                    // Subtype 4 carries a two-byte count at offset+4 that is added to a 4-byte
                    // step, so a count of 6 advances 10; other subtypes advance 4.
                    if (attrType == 4)
                    {
                        if (!TokenFits(data, offset, 6))
                        {
                            return;
                        }
                        offset += BitConverter.ToUInt16(data, offset + 4) + 4;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                }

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
                    if (!TokenFits(data, offset, 3))
                    {
                        return;
                    }
                    // When AdvanceInRange returns true, the row bytes stay as they were and the
                    // code is raised by 6 (36 to 42, 68 to 74, 100 to 106), codes this switch also
                    // walks with a 5-byte step; otherwise the adjusted row is written back.
                    if (updateReferences)
                    {
                        int row = BitConverter.ToUInt16(data, offset + 1);
                        if (AdvanceInRange(startRow, rowCount, ref row, 65535))
                        {
                            data[offset] = (byte)(data[offset] + 6);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 1, 2);
                        }
                    }
                    offset += 5;
                    break;

                case 37: case 69: case 101:
                    if (!TokenFits(data, offset, 5))
                    {
                        return;
                    }
                    if (updateReferences)
                    {
                        int firstRow = BitConverter.ToUInt16(data, offset + 1);
                        int lastRow = BitConverter.ToUInt16(data, offset + 3);
                        // A pair spanning exactly 0 to 65535 is left untouched; any other pair
                        // goes through AdvanceBounds, and a true result raises the code by 6 (37
                        // to 43), whose 9-byte step matches this one.
                        if (firstRow != 0 || lastRow != 65535)
                        {
                            if (AdvanceBounds(startRow, rowCount, ref firstRow, ref lastRow, 65535))
                            {
                                data[offset] = (byte)(data[offset] + 6);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 1, 2);
                                Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 3, 2);
                            }
                        }
                    }
                    offset += 9;
                    break;

                case 38: case 39: case 40:
                case 70: case 71: case 72:
                case 102: case 103: case 104:
                    offset += 7;
                    break;

                case 41: case 73: case 105:
                    offset += 3;
                    break;

                case 42: case 74: case 106:
                    offset += 5;
                    break;

                case 43: case 75: case 107:
                    offset += 9;
                    break;

                case 44: case 76: case 108:
                    if (!TokenFits(data, offset, 5))
                    {
                        return;
                    }
                    if (updateReferences)
                    {
                        // The top bit of the byte at offset+4 marks the row as a signed offset
                        // from sourceRow: a stored -3 with sourceRow 10 reads as 7.
                        bool relative = HasTopBit(data[offset + 4]);
                        int row = relative
                            ? BitConverter.ToInt16(data, offset + 1) + sourceRow
                            : BitConverter.ToUInt16(data, offset + 1);
                        if (AdvanceInRange(startRow, rowCount, ref row, 65535))
                        {
                            // A true result lowers the code by 2, for example 44 to 42, which
                            // keeps the same 5-byte step.
                            data[offset] = (byte)(data[offset] - 2);
                        }
                        else
                        {
                            // Relative rows are re-encoded against targetRow rather than
                            // sourceRow: row 9 with targetRow 12 is stored as -3.
                            byte[] rowBytes = relative
                                ? BitConverter.GetBytes((short)(row - targetRow))
                                : BitConverter.GetBytes((ushort)row);
                            Array.Copy(rowBytes, 0, data, offset + 1, 2);
                        }
                    }
                    offset += 5;
                    break;

                case 45: case 77: case 109:
                    if (!TokenFits(data, offset, 9))
                    {
                        return;
                    }
                    if (updateReferences)
                    {
                        // Each end has its own flag byte, at offset+6 and offset+8, so one row can
                        // be relative while the other is absolute.
                        bool firstRelative = HasTopBit(data[offset + 6]);
                        bool lastRelative = HasTopBit(data[offset + 8]);
                        int firstRow = firstRelative
                            ? BitConverter.ToInt16(data, offset + 1) + sourceRow
                            : BitConverter.ToUInt16(data, offset + 1);
                        int lastRow = lastRelative
                            ? BitConverter.ToInt16(data, offset + 3) + sourceRow
                            : BitConverter.ToUInt16(data, offset + 3);
                        if (AdvanceBounds(startRow, rowCount, ref firstRow, ref lastRow, 65535))
                        {
                            // A true result lowers the code by 2, for example 45 to 43, which is
                            // also walked with a 9-byte step.
                            data[offset] = (byte)(data[offset] - 2);
                        }
                        else
                        {
                            byte[] firstBytes = firstRelative
                                ? BitConverter.GetBytes((short)(firstRow - targetRow))
                                : BitConverter.GetBytes((ushort)firstRow);
                            Array.Copy(firstBytes, 0, data, offset + 1, 2);
                            byte[] lastBytes = lastRelative
                                ? BitConverter.GetBytes((short)(lastRow - targetRow))
                                : BitConverter.GetBytes((ushort)lastRow);
                            Array.Copy(lastBytes, 0, data, offset + 3, 2);
                        }
                    }
                    offset += 9;
                    break;

                case 57: case 89: case 121:
                    offset += 7;
                    break;

                case 58: case 90: case 122:
                {
                    if (!TokenFits(data, offset, 5))
                    {
                        return;
                    }
                    // Rows here are adjusted only when the two-byte index maps through
                    // context.jsn().rdz().kji to the same value as context.juy(); updateReferences
                    // is not consulted.
                    int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (context.jsn().rdz().kji(sheetIndex) == context.juy())
                    {
                        int row = BitConverter.ToUInt16(data, offset + 3);
                        if (AdvanceInRange(startRow, rowCount, ref row, 65535))
                        {
                            // A true result raises the code by 2 (58 to 60), which the switch also
                            // walks with a 7-byte step.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, offset + 3, 2);
                        }
                    }
                    offset += 7;
                    break;
                }

                case 59: case 91: case 123:
                {
                    if (!TokenFits(data, offset, 7))
                    {
                        return;
                    }
                    int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (context.jsn().rdz().kji(sheetIndex) == context.juy())
                    {
                        int firstRow = BitConverter.ToUInt16(data, offset + 3);
                        int lastRow = BitConverter.ToUInt16(data, offset + 5);
                        // As with the 37 family, a pair spanning 0 to 65535 is skipped; a true
                        // result turns 59 into 61, which has a matching 11-byte step.
                        if (firstRow != 0 || lastRow != 65535)
                        {
                            if (AdvanceBounds(startRow, rowCount, ref firstRow, ref lastRow, 65535))
                            {
                                data[offset] = (byte)(data[offset] + 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 3, 2);
                                Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 5, 2);
                            }
                        }
                    }
                    offset += 11;
                    break;
                }

                case 60: case 92: case 124:
                    offset += 7;
                    break;

                case 61: case 93: case 125:
                    offset += 11;
                    break;

                // An unrecognised code stops the walk because its size is unknown; returning
                // rather than breaking leaves every later byte unchanged.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Checks that size bytes remain from offset against the whole buffer, not against end; with a
    /// 10-byte buffer, offset 8 and size 3 fails because only 2 remain.
    /// </summary>
    private static bool TokenFits(byte[] data, int offset, int size)
    {
        return offset >= 0 && size >= 0 && data.Length - offset >= size;
    }
}
