/*
 * Walks a buffer of byte-coded tokens, moving the offset past each one by a size fixed for its
 * code or read from its own bytes, and shifts the row and column fields of two groups of token
 * codes by the given deltas. The walk ends when the offset reaches end or meets a code it does not
 * know. A start offset of -1 means the token run's length is read from a 16-bit prefix at the
 * start of the buffer.
 */
using System;

internal partial class RecordRewriter
{
    internal static void RewriteRecords(byte[] buffer, int offset, int end, int rowDelta, int columnDelta)
    {
        // With the -1 start, the prefix is read in the machine's byte order by BitConverter; a
        // prefix of 10 gives offsets 2 to 11 and an end of 12.
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(buffer, 0) + offset;
        }
        // A token whose size runs past end still ends the walk, since the test is only offset <
        // end.
        while (offset < end)
        {
            byte token = buffer[offset];
            switch (token)
            {
                // These codes are single bytes with no payload.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                {
                    // The length byte counts units, and a nonzero flag byte after it means two
                    // bytes per unit: length 5 skips 13 bytes with the flag set and 8 without, the
                    // 3 being the token, length and flag bytes.
                    byte length = buffer[offset + 1];
                    if (buffer[offset + 2] != 0)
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
                    // The byte after code 24 picks its size: 14 bytes for 25, 6 for 29, and any
                    // other value skips only the code byte.
                    if (buffer[offset + 1] == 25)
                    {
                        offset += 14;
                    }
                    else if (buffer[offset + 1] == 29)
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
                    byte attribute = buffer[offset + 1];
                    // Only attribute 4 has a variable size. A count of 3 skips 12 bytes.
                    if (attribute == 4)
                    {
                        ushort count = BitConverter.ToUInt16(buffer, offset + 2);
                        offset += count * 2 + 6;
                    }
                    else
                    {
                        // Any attribute other than 4 is a fixed 4 bytes.
                        offset += 4;
                    }
                    break;
                }
                // Each size below counts the code byte itself.
                case 28: case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 36: case 42: case 67: case 68: case 74: case 99: case 100: case 106:
                    offset += 5;
                    break;
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 57: case 58: case 60: case 72: case 89: case 90: case 92:
                case 104: case 121: case 122: case 124:
                    offset += 7;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                case 31: case 37: case 43: case 69: case 75: case 101: case 107:
                    offset += 9;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    offset += 11;
                    break;
                case 44: case 76: case 108:
                {
                    // Masking with 247 clears bit 3 of the code, so 44 becomes 36, 76 becomes 68
                    // and 108 becomes 100, all 5-byte codes; the layout is a 16-bit row at +1, a
                    // column byte at +3 and a flag byte at +4.
                    buffer[offset] &= 247;
                    // Flag bit 128 gates the row shift and bit 64 the column shift, so unflagged
                    // fields keep their values.
                    if ((buffer[offset + 4] & 128) != 0)
                    {
                        int row = BitConverter.ToUInt16(buffer, offset + 1) + rowDelta;
                        // Overflow wraps: row 65530 with delta 10 gives 65540, stored as 4.
                        if (row > 65535)
                        {
                            row -= 65536;
                        }
                        // GetBytes writes in the same byte order ToUInt16 read, so the field
                        // round-trips.
                        Array.Copy(BitConverter.GetBytes((ushort)row), 0, buffer, offset + 1, 2);
                    }
                    if ((buffer[offset + 4] & 64) != 0)
                    {
                        int column = buffer[offset + 3] + columnDelta;
                        // Column 250 with delta 10 gives 260, stored as 4.
                        if (column > 255)
                        {
                            column -= 256;
                        }
                        buffer[offset + 3] = (byte)column;
                    }
                    offset += 5;
                    break;
                }
                case 45: case 77: case 109:
                {
                    // Here 45, 77 and 109 become 37, 69 and 101, all 9-byte codes; rows sit at +1
                    // and +3, columns at +5 and +7, and each corner has its own flag byte at +6 or
                    // +8.
                    buffer[offset] &= 247;
                    if ((buffer[offset + 6] & 128) != 0)
                    {
                        int firstRow = BitConverter.ToUInt16(buffer, offset + 1) + rowDelta;
                        if (firstRow > 65535)
                        {
                            firstRow -= 65536;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, buffer, offset + 1, 2);
                    }
                    if ((buffer[offset + 6] & 64) != 0)
                    {
                        int firstColumn = buffer[offset + 5] + columnDelta;
                        if (firstColumn > 255)
                        {
                            firstColumn -= 256;
                        }
                        buffer[offset + 5] = (byte)firstColumn;
                    }
                    // The second corner is shifted on its own flags, whatever happened to the
                    // first.
                    if ((buffer[offset + 8] & 128) != 0)
                    {
                        int lastRow = BitConverter.ToUInt16(buffer, offset + 3) + rowDelta;
                        if (lastRow > 65535)
                        {
                            lastRow -= 65536;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, buffer, offset + 3, 2);
                    }
                    if ((buffer[offset + 8] & 64) != 0)
                    {
                        int lastColumn = buffer[offset + 7] + columnDelta;
                        if (lastColumn > 255)
                        {
                            lastColumn -= 256;
                        }
                        buffer[offset + 7] = (byte)lastColumn;
                    }
                    offset += 9;
                    break;
                }
                // Any code not listed stops the walk at once, leaving the rest of the buffer
                // unchanged.
                default:
                    return;
            }
        }
    }
}
