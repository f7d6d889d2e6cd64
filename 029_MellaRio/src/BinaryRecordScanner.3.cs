/*
 * Walks a byte stream made of one-byte type codes, each followed by a payload whose length depends
 * on the code. RewriteBody changes row values in place, and ReadString pulls out the first string
 * payload. Both scanners decide how far to step from the code byte alone, and both stop at the
 * first code they have no case for. When position is -1, each reads a four-byte length at the
 * start of the array and scans only that many bytes after it. RewriteBody changes data only when
 * shiftReferences is set; ReadString never writes.
 */
using System;
using System.Text;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Upper bound for a shifted row value, so a row pushed past it is clamped rather than
    /// overflowing; for example, 1048574 shifted by 3 becomes 1048575.
    /// </summary>
    private const int MaxRowIndex = 1048575;

    /// <summary>
    /// Edits data in place over the range [position, end). It returns as soon as it meets a code it
    /// has no case for, so tokens before that point may already be changed. With shiftReferences
    /// false it only walks the stream and changes nothing.
    /// </summary>
    internal static void RewriteBody(SheetContext context, bool shiftReferences, int rowIndex, int rowCount, int reserved1, int reserved2, int position, int end, ref byte[] data)
    {
        int a, b, c;
        // -1 means the stream carries its own length as an Int32 in bytes 0 to 3; a stored length
        // of 20 makes the scan cover bytes 4 to 23.
        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(data, 0);
        }
        while (position < end)
        {
            byte num = data[position];
            switch (num)
            {
                case 1:
                case 2:
                    // The row sits in the four bytes after the code. With rowIndex 10 and rowCount
                    // 3, a stored 12 becomes 15 and a stored 9 stays as it is. The token is 7
                    // bytes either way.
                    if (shiftReferences)
                    {
                        a = BitConverter.ToInt32(data, position + 1);
                        if (a >= rowIndex)
                        {
                            a += rowCount;
                            if (a > MaxRowIndex)
                            {
                                a = MaxRowIndex;
                            }
                            BitHelper.amcq(data, position + 1, a, 0, false, false);
                        }
                    }
                    position += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    // The count at +1 is in two-byte units, so the token is 3 header bytes plus
                    // twice the count; a count of 5 spans 13 bytes.
                    int d = BitConverter.ToUInt16(data, position + 1);
                    position += d * 2 + 3;
                    break;
                case 24:
                    // The byte after the code sets the length: 25 takes 14 bytes and 29 takes 6.
                    // Any other value steps past the code byte only, so the next byte is read as a
                    // new code.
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
                    byte o = data[position + 1];
                    // Subtype 4 holds a 16-bit count at +2, so a count of 3 spans 3*2+6 = 12
                    // bytes; every other subtype is 4 bytes.
                    if (o == 4)
                    {
                        ushort e = BitConverter.ToUInt16(data, position + 2);
                        position += e * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 31:
                case 60: case 92: case 124:
                    position += 9;
                    break;
                case 32: case 64: case 96:
                case 61: case 93: case 125:
                    position += 15;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                    position += 5;
                    break;
                case 36: case 68: case 100:
                    // The row is adjusted only when the byte at +6 has its high bit set. The row
                    // goes to IsInRangeStep by ref. A true result raises the code by 6 instead of
                    // writing the row; 36, 68 and 100 become 42, 74 and 106, which are also 7-byte
                    // codes, so a later scan still steps correctly.
                    if (shiftReferences && IsHighBitSet(data[position + 6]))
                    {
                        a = BitConverter.ToInt32(data, position + 1);
                        if (IsInRangeStep(rowIndex, rowCount, ref a, MaxRowIndex))
                        {
                            data[position] = (byte)(data[position] + 6);
                        }
                        else
                        {
                            BitHelper.amcq(data, position + 1, a, 0, false, false);
                        }
                    }
                    position += 7;
                    break;
                case 37: case 69: case 101:
                    if (shiftReferences)
                    {
                        a = BitConverter.ToInt32(data, position + 1);
                        c = BitConverter.ToInt32(data, position + 5);
                        // Two rows sit at +1 and +5, with flag bytes at +10 and +12, and both go
                        // to the check by ref. On false, both updated values are written back. On
                        // true, the code rises by 6 to 43, 75 or 107, which are also 13-byte
                        // codes.
                        if (IsCursorBehindLimit(rowIndex, rowCount, ref a, data[position + 10], ref c, data[position + 12], MaxRowIndex))
                        {
                            data[position] = (byte)(data[position] + 6);
                        }
                        else
                        {
                            BitHelper.amcq(data, position + 1, a, 0, false, false);
                            BitHelper.amcq(data, position + 5, c, 0, false, false);
                        }
                    }
                    position += 13;
                    break;
                // These fixed-size codes hold nothing this method changes, so they are only
                // stepped over.
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 57: case 89: case 121:
                    position += 7;
                    break;
                case 43: case 75: case 107:
                    position += 13;
                    break;
                case 44: case 76: case 108:
                    if (shiftReferences)
                    {
                        // The row is read through BitHelper.amcp with rowIndex and the flag byte
                        // at +6, and written back with the inverted high-bit flag. On true, the
                        // code drops by 2 to 42, 74 or 106, which keeps the 7-byte size.
                        bool g = IsHighBitSet(data[position + 6]);
                        a = BitHelper.amcp(data, position + 1, rowIndex, data[position + 6]);
                        if (IsInRangeStep(rowIndex, rowCount, ref a, MaxRowIndex))
                        {
                            data[position] = (byte)(data[position] - 2);
                        }
                        else
                        {
                            BitHelper.amcq(data, position + 1, a, rowIndex, !g, true);
                        }
                    }
                    position += 7;
                    break;
                case 45: case 77: case 109:
                    if (shiftReferences)
                    {
                        // Same scheme as the single-row case, applied to two rows: rows at +1 and
                        // +5, flag bytes at +10 and +12. Lowering the code by 2 gives 43, 75 or
                        // 107, which keeps the 13-byte size.
                        bool i = IsHighBitSet(data[position + 10]);
                        bool l = IsHighBitSet(data[position + 12]);
                        a = BitHelper.amcp(data, position + 1, rowIndex, data[position + 10]);
                        c = BitHelper.amcp(data, position + 5, rowIndex, data[position + 12]);
                        if (IsSpanBelowLimit(rowIndex, rowCount, ref a, ref c, MaxRowIndex))
                        {
                            data[position] = (byte)(data[position] - 2);
                        }
                        else
                        {
                            BitHelper.amcq(data, position + 1, a, rowIndex, !i, true);
                            BitHelper.amcq(data, position + 5, c, rowIndex, !l, true);
                        }
                    }
                    position += 13;
                    break;
                case 58: case 90: case 122:
                    b = BitConverter.ToUInt16(data, position + 1);
                    // The 16-bit value at +1 is resolved through context. The row at +3 is touched
                    // only when that result equals context.juy() and the byte at +8 has its high
                    // bit set. Raising the code by 2 gives 60, 92 or 124, which are also 9-byte
                    // codes.
                    if (context.jsn().rdz().kji(b) == context.juy() && IsHighBitSet(data[position + 8]))
                    {
                        a = BitConverter.ToInt32(data, position + 3);
                        if (IsInRangeStep(rowIndex, rowCount, ref a, MaxRowIndex))
                        {
                            data[position] = (byte)(data[position] + 2);
                        }
                        else
                        {
                            BitHelper.amcq(data, position + 3, a, 0, false, false);
                        }
                    }
                    position += 9;
                    break;
                case 59: case 91: case 123:
                    b = BitConverter.ToUInt16(data, position + 1);
                    // Unlike the single-row case, there is no flag-bit test here; only the context
                    // match is checked. The rows are at +3 and +7, with flag bytes at +12 and +14.
                    // Raising the code by 2 gives 61, 93 or 125, which are also 15-byte codes.
                    if (context.jsn().rdz().kji(b) == context.juy())
                    {
                        a = BitConverter.ToInt32(data, position + 3);
                        c = BitConverter.ToInt32(data, position + 7);
                        if (IsCursorBehindLimit(rowIndex, rowCount, ref a, data[position + 12], ref c, data[position + 14], MaxRowIndex))
                        {
                            data[position] = (byte)(data[position] + 2);
                        }
                        else
                        {
                            BitHelper.amcq(data, position + 3, a, 0, false, false);
                            BitHelper.amcq(data, position + 7, c, 0, false, false);
                        }
                    }
                    position += 15;
                    break;
                // An unknown code ends the scan without error, and the rest of the range is left
                // untouched.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Returns the text of the first code-23 token in the range, or null if the range ends or an
    /// unknown code comes first. When a start position is given, the scan runs to the end of the
    /// array.
    /// </summary>
    internal static string ReadString(byte[] data, int position)
    {
        int end = data.Length;
        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(data, 0);
        }
        while (position < end)
        {
            byte num = data[position];
            switch (num)
            {
                case 1:
                case 2:
                    position += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    int b = BitConverter.ToUInt16(data, position + 1);
                    // The text is 2*b bytes after the 3-byte header, decoded as UTF-16
                    // little-endian; b = 4 reads 8 bytes, which are four code units.
                    return Encoding.Unicode.GetString(data, position + 3, 2 * b);
                case 24:
                    byte e = data[position + 1];
                    if (e == 25)
                    {
                        position += 14;
                    }
                    else if (e == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                    byte g = data[position + 1];
                    // Subtype 4 reads its count at the same offset as RewriteBody does and steps
                    // count * 2 + 6, so the two scanners step alike over this token.
                    if (g == 4)
                    {
                        ushort c = BitConverter.ToUInt16(data, position + 2);
                        position += c * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 31:
                // The 58 group and, below, the 59 group are skipped with the same 9- and 15-byte
                // sizes RewriteBody uses, but without its context check, since nothing is
                // rewritten here.
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    position += 9;
                    break;
                case 32: case 64: case 96:
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    position += 15;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                    position += 5;
                    break;
                case 36: case 68: case 100:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                case 57: case 89: case 121:
                    position += 7;
                    break;
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    position += 13;
                    break;
                // Codes with no case here end the search with null. These include 38, 39, 70, 71,
                // 102 and 103, which RewriteBody steps over.
                default:
                    return null;
            }
        }
        return null;
    }
}
