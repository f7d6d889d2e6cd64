/*
 * Walks a byte stream of tokens and, in place, moves row numbers by shift for references whose row
 * is at least bounds.FirstX and whose columns fall within bounds.FirstY..bounds.LastY. Apply reads
 * one token byte at a time. For each token it either rewrites the row fields that token carries or
 * advances by the token's fixed or encoded size. It stops at end or at the first token it does not
 * recognize. Some reference tokens are rewritten only when shiftReferences is set. Others, which
 * carry a leading 16-bit value, are rewritten only when sheet.Records().rgr().kma of that value
 * equals sheet.RowCount().
 */
using System;

internal partial class RecordPatcher
{
    /// <summary>
    /// Rows are read as two bytes with BitConverter and written back as the first two bytes of
    /// GetBytes(int). On a little-endian host these are the low 16 bits, in the same byte order
    /// they were read.
    /// </summary>
    internal static void Apply(RangeBounds bounds, int shift, Worksheet2 sheet, bool shiftReferences, byte[] data, int offset, int end)
    {
        int row;
        byte firstCol, lastCol;
        int sheetRef;
        byte length, attr;

        // A zero shift cannot move any row, so the scan is skipped entirely.
        if (shift == 0)
            return;

        // An offset of -1 means data begins with a 16-bit length, and scanning covers that many
        // bytes after the prefix. For example, a prefix of 20 gives offset 2 and end 22.
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        // end is exclusive. A token whose size runs past end still moves offset beyond it, which
        // ends the loop.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // Token 1 is five bytes: a row at offset+1, a column byte at offset+3 and one byte
                // that is not read. It is shifted whether or not shiftReferences is set.
                case 1:
                    row = BitConverter.ToUInt16(data, offset + 1);
                    firstCol = data[offset + 3];
                    if (row >= bounds.FirstX && firstCol >= bounds.FirstY && firstCol <= bounds.LastY)
                    {
                        row += shift;
                        System.Array.Copy((System.Array)System.BitConverter.GetBytes(row), 0, (System.Array)data, offset + 1, 2);
                    }
                    offset += 5;
                    break;
                // These tokens are a single byte with no operands.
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
                // Byte offset+1 is a length and offset+2 is a flag, and a nonzero flag doubles the
                // length. So length 5 skips 13 bytes with the flag set and 8 with it clear.
                case 23:
                    length = data[offset + 1];
                    if (data[offset + 2] != 0)
                        offset += (ushort)(length * 2 + 3);
                    else
                        offset += (ushort)(length + 3);
                    break;
                // The skip depends on the byte that follows: 25 skips 14 bytes, 29 skips 6, and
                // anything else skips just the token.
                case 24:
                    if (data[offset + 1] == 25)
                        offset += 14;
                    else if (data[offset + 1] == 29)
                        offset += 6;
                    else
                        offset++;
                    break;
                case 25:
                    // For example, attribute 4 with a count of 3 skips 12 bytes.
                    attr = data[offset + 1];
                    // Attribute 4 carries a 16-bit count at offset+2 and is skipped as twice that
                    // count plus 6 bytes; every other attribute is skipped as 4 bytes.
                    if (attr == 4)
                        offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
                    else
                        offset += 4;
                    break;
                // The groups from here until token 36 are only skipped; each list of cases shares
                // one total size that includes the token byte.
                case 28:
                case 29:
                    offset += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    offset += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    offset += 4;
                    break;
                case 35:
                case 42:
                case 44:
                case 67:
                case 74:
                case 76:
                case 99:
                case 106:
                case 108:
                    offset += 5;
                    break;
                case 38:
                case 39:
                case 40:
                case 57:
                case 60:
                case 70:
                case 71:
                case 72:
                case 89:
                case 92:
                case 102:
                case 103:
                case 104:
                case 121:
                case 124:
                    offset += 7;
                    break;
                case 32:
                case 64:
                case 96:
                    offset += 8;
                    break;
                case 31:
                case 45:
                case 77:
                case 109:
                    offset += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    offset += 11;
                    break;
                // These single-cell tokens use the same layout as token 1 but are rewritten only
                // when shiftReferences is true. Otherwise they are skipped as 5 bytes.
                case 36:
                case 68:
                case 100:
                    if (shiftReferences)
                    {
                        row = BitConverter.ToUInt16(data, offset + 1);
                        firstCol = data[offset + 3];
                        if (row >= bounds.FirstX && firstCol >= bounds.FirstY && firstCol <= bounds.LastY)
                        {
                            row += shift;
                            System.Array.Copy((System.Array)System.BitConverter.GetBytes(row), 0, (System.Array)data, offset + 1, 2);
                        }
                    }
                    offset += 5;
                    break;
                // These range tokens hold a first row at offset+1, a last row at offset+3 and
                // column bytes at offset+5 and offset+7. The whole column span must fit inside
                // FirstY..LastY, and then each row is shifted on its own if it is at least FirstX.
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    if (shiftReferences)
                    {
                        firstCol = data[offset + 5];
                        lastCol = data[offset + 7];
                        if (firstCol >= bounds.FirstY && lastCol <= bounds.LastY)
                        {
                            row = BitConverter.ToUInt16(data, offset + 1);
                            if (row >= bounds.FirstX)
                            {
                                row += shift;
                                System.Array.Copy((System.Array)System.BitConverter.GetBytes(row), 0, (System.Array)data, offset + 1, 2);
                            }
                            row = BitConverter.ToUInt16(data, offset + 3);
                            if (row >= bounds.FirstX)
                            {
                                row += shift;
                                // Only the last row is capped at 65535. For example, 65530 with a
                                // shift of 10 becomes 65535 instead of not fitting in two bytes.
                                if (row > 65535)
                                    row = 65535;
                                System.Array.Copy((System.Array)System.BitConverter.GetBytes(row), 0, (System.Array)data, offset + 3, 2);
                            }
                        }
                    }
                    offset += 9;
                    break;
                // These tokens put a 16-bit value at offset+1 ahead of a row at offset+3 and a
                // column at offset+5. They are rewritten only when kma of that value equals
                // sheet.RowCount(), and shiftReferences does not affect them.
                case 58:
                case 90:
                case 122:
                    sheetRef = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.Records().rgr().kma(sheetRef) == sheet.RowCount())
                    {
                        row = BitConverter.ToUInt16(data, offset + 3);
                        firstCol = data[offset + 5];
                        if (row >= bounds.FirstX && firstCol >= bounds.FirstY && firstCol <= bounds.LastY)
                        {
                            row += shift;
                            System.Array.Copy((System.Array)System.BitConverter.GetBytes(row), 0, (System.Array)data, offset + 3, 2);
                        }
                    }
                    offset += 7;
                    break;
                // This uses the same check as the tokens above, with the range layout moved two
                // bytes later: rows at offset+3 and offset+5, and columns at offset+7 and
                // offset+9.
                case 59:
                case 91:
                case 123:
                    sheetRef = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.Records().rgr().kma(sheetRef) == sheet.RowCount())
                    {
                        firstCol = data[offset + 7];
                        lastCol = data[offset + 9];
                        if (firstCol >= bounds.FirstY && lastCol <= bounds.LastY)
                        {
                            row = BitConverter.ToUInt16(data, offset + 3);
                            if (row >= bounds.FirstX)
                            {
                                row += shift;
                                System.Array.Copy((System.Array)System.BitConverter.GetBytes(row), 0, (System.Array)data, offset + 3, 2);
                            }
                            row = BitConverter.ToUInt16(data, offset + 5);
                            if (row >= bounds.FirstX)
                            {
                                row += shift;
                                // The last row is capped in the same way as in the range tokens
                                // above.
                                if (row > 65535)
                                    row = 65535;
                                System.Array.Copy((System.Array)System.BitConverter.GetBytes(row), 0, (System.Array)data, offset + 5, 2);
                            }
                        }
                    }
                    offset += 11;
                    break;
                // An unrecognized token ends the scan and leaves all later bytes unchanged.
                default:
                    return;
            }
        }
    }
}
