/*
 * Walks a byte buffer of tokens, stepping over each one by a size chosen from its first byte. In
 * place, it adds a delta to the row or column field of two token groups when that field equals the
 * given row or column. The helper methods shift integer positions or ranges by a delta and clamp
 * them between a start and a limit. They report when a position falls below start or when a range
 * ends up empty.
 */
using System;

internal partial class RecordPatcher
{
    internal static void RewriteRecords(Worksheet2 sheet, bool patchAreas, int row, int column, bool patchRows, int delta, int offset, int end, byte[] data)
    {
        int value;
        int sheetRef;
        byte count;
        byte kind;

        // An offset of -1 means the token length is the 16-bit value at bytes 0–1 and tokens begin
        // at byte 2, so a length of 10 gives end 12.
        if (offset == -1)
        {
            offset = 2;
            end = offset + BitConverter.ToUInt16(data, 0);
        }

        // The walk trusts each token's size; a size that overshoots end simply ends the loop.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // The subtype byte at offset+1 picks the size: 25 skips 14, 29 skips 6, anything
                // else skips just the one byte.
                case 1:
                    offset += 5;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;

                case 23:
                    count = data[offset + 1];
                    if (data[offset + 2] != 0)
                    {
                        offset += count * 2 + 3;
                    }
                    else
                    {
                        offset += count + 3;
                    }
                    break;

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
                    kind = data[offset + 1];
                    // Kind 4 carries a 16-bit count at offset+2, and count + 1 two-byte entries
                    // follow the four-byte header.
                    if (kind == 4)
                    {
                        // For example, a count of 3 skips 3 * 2 + 6 = 12 bytes.
                        offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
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

                case 30: case 33: case 41:
                case 65: case 73:
                case 97: case 105:
                    offset += 3;
                    break;

                case 34: case 66: case 98:
                    offset += 4;
                    break;

                case 35: case 36: case 42: case 44:
                case 67: case 68: case 74: case 76:
                case 99: case 100: case 106: case 108:
                    offset += 5;
                    break;

                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 57: case 58: case 60:
                case 72: case 89: case 90: case 92:
                case 104: case 121: case 122: case 124:
                    offset += 7;
                    break;

                case 32: case 64: case 96:
                    offset += 8;
                    break;

                case 31: case 43: case 45:
                case 75: case 77:
                case 107: case 109:
                    offset += 9;
                    break;

                case 61: case 93: case 125:
                    offset += 11;
                    break;

                // Only when patchAreas is set; patchRows picks the 16-bit row at offset+3,
                // otherwise the one-byte column at offset+7. With row 4 and delta 2, a stored 4
                // becomes 6; other values are left alone.
                case 37: case 69: case 101:
                    if (patchAreas)
                    {
                        if (patchRows)
                        {
                            value = BitConverter.ToUInt16(data, offset + 3);
                            if (value == row)
                            {
                                value += delta;
                                // GetBytes and ToUInt16 both use the machine's byte order, so the
                                // write mirrors the read.
                                Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 3, 2);
                            }
                        }
                        else
                        {
                            value = data[offset + 7];
                            if (value == column)
                            {
                                value += delta;
                                // The column is stored as one byte, so the sum is truncated to its
                                // low 8 bits.
                                data[offset + 7] = (byte)value;
                            }
                        }
                    }
                    offset += 9;
                    break;

                // The 16-bit value at offset+1 goes through the sheet's lookup, and patching
                // happens only when the result equals sheet.RowCount(). Rows then sit at offset+5
                // and columns at offset+9.
                case 59: case 91: case 123:
                    sheetRef = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.Records().rgr().kma(sheetRef) == sheet.RowCount())
                    {
                        if (patchRows)
                        {
                            value = BitConverter.ToUInt16(data, offset + 5);
                            if (value == row)
                            {
                                value += delta;
                                Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 5, 2);
                            }
                        }
                        else
                        {
                            value = data[offset + 9];
                            if (value == column)
                            {
                                value += delta;
                                data[offset + 9] = (byte)value;
                            }
                        }
                    }
                    offset += 11;
                    break;

                // An unlisted token stops the walk, and bytes after it are not patched.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// True when bit 7 (0x80) is set; AdvanceBoundedPair uses it to decide whether a bound moves.
    /// </summary>
    internal static bool IsBit7Set(byte flags)
    {
        return 0u < (flags & 128);
    }

    internal static bool IsBit6Set(byte flags)
    {
        return 0u < (flags & 64);
    }

    /// <summary>
    /// Positions below start are untouched. A shifted position that drops below start returns true
    /// and is left unclamped, as with start 5, delta -3 and position 6, which gives 3. A position
    /// past limit is clamped to limit.
    /// </summary>
    internal static bool TryAdvanceWithin(int start, int delta, ref int position, int limit)
    {
        if (position >= start)
        {
            position += delta;
            if (position < start)
            {
                return true;
            }
            if (position > limit)
            {
                position = limit;
            }
        }
        return false;
    }

    /// <summary>
    /// Shifts each bound at or above start. first is clamped up to start and last to start - 1, so
    /// a range pushed wholly below start comes back empty. With start 10, delta -5, first 11 and
    /// last 12, first becomes 10 and last 9, so it returns true. An already inverted range also
    /// returns true.
    /// </summary>
    internal static bool AdvanceRangeBounds(int start, int delta, ref int first, ref int last, int limit)
    {
        if (first >= start)
        {
            first += delta;
            if (first < start)
            {
                first = start;
            }
            else if (first > limit)
            {
                first = limit;
            }
        }
        if (last >= start)
        {
            last += delta;
            if (last < start)
            {
                last = start - 1;
            }
            else if (last > limit)
            {
                last = limit;
            }
        }
        return last < first;
    }

    /// <summary>
    /// Same clamping as AdvanceRangeBounds, but each bound moves only when bit 7 of its own flag
    /// byte is set; an unflagged bound stays fixed even if it lies at or above start.
    /// </summary>
    internal static bool AdvanceBoundedPair(int start, int delta, ref int first, byte firstFlags, ref int last, byte lastFlags, int limit)
    {
        if (IsBit7Set(firstFlags) && first >= start)
        {
            first += delta;
            if (first < start)
            {
                first = start;
            }
            else if (first > limit)
            {
                first = limit;
            }
        }
        if (IsBit7Set(lastFlags) && last >= start)
        {
            last += delta;
            if (last < start)
            {
                last = start - 1;
            }
            else if (last > limit)
            {
                last = limit;
            }
        }
        return last < first;
    }
}
