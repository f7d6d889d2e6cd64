using System;
using System.Collections;

internal partial class RecordRewriter
{
    /// <summary>
    /// Returns true as soon as one token of type 44, 76 or 108 has bit 0x80 set and its row,
    /// shifted by rowOffset, falls between range.StartRow and range.StartColumn inclusive. Any
    /// unknown token ends the walk with false, because its width cannot be known.
    /// </summary>
    internal static bool ScanBounded(byte[] data, int offset, int end, int rowOffset, int columnOffset, CellRange7 range)
    {
        // An offset of -1 means the stream starts with its own unsigned 16-bit length. Tokens then
        // begin at byte 2, so a length of 10 gives end = 12.
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        // Every width below counts the token byte itself. A token that runs past end is not
        // checked; the loop simply stops once offset reaches or passes end.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 28: case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 1: case 2: case 35: case 36: case 42: case 67: case 68: case 74: case 99: case 100: case 106:
                    offset += 5;
                    break;
                case 40: case 57: case 58: case 60: case 72: case 89: case 90: case 92: case 104: case 121: case 122: case 124:
                    offset += 7;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                case 31: case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
                    offset += 9;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    offset += 11;
                    break;
                case 23:
                {
                    // The byte after the token is a character count, and the byte after that is a
                    // flag. A non-zero flag means two bytes per character, so a count of 4 takes
                    // 11 bytes in all, against 7 when the flag is zero.
                    byte length = data[offset + 1];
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
                case 25:
                    // Only subtype 4 carries a variable size, read two bytes further on. Every
                    // other subtype is a fixed 4 bytes.
                    if (data[offset + 1] == 4)
                    {
                        ushort size = BitConverter.ToUInt16(data, offset + 4);
                        offset += size + 4;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                case 44: case 76: case 108:
                    // Only tokens with bit 0x80 set in their fifth byte are tested. Either way the
                    // token is 5 bytes wide.
                    if ((data[offset + 4] & 128) != 0)
                    {
                        int row = BitConverter.ToUInt16(data, offset + 1);
                        // A row of zero is never tested. The shifted row must stay below 65535, so
                        // row 65000 with rowOffset 600 is skipped.
                        if (row != 0 && row + rowOffset < 65535)
                        {
                            int shiftedRow = row + rowOffset;
                            if (shiftedRow >= range.StartRow && shiftedRow <= range.StartColumn)
                            {
                                return true;
                            }
                        }
                    }
                    offset += 5;
                    break;
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true at the first token of type 44, 45, 76, 77, 108 or 109. Returns false if the
    /// stream ends first or an unknown token is met. The sentinel -1 works as in ScanBounded.
    /// </summary>
    internal static bool ScanRecords(byte[] data, int offset, int end)
    {
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 28: case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 1: case 2: case 35: case 36: case 42: case 67: case 68: case 74: case 99: case 100: case 106:
                    offset += 5;
                    break;
                case 40: case 57: case 58: case 60: case 72: case 89: case 90: case 92: case 104: case 121: case 122: case 124:
                    offset += 7;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                // Types 45, 77 and 109 are absent here because the case below returns on them
                // before any skip is needed.
                case 31: case 37: case 43: case 69: case 75: case 101: case 107:
                    offset += 9;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    offset += 11;
                    break;
                case 23:
                {
                    byte length = data[offset + 1];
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
                case 25:
                    if (data[offset + 1] == 4)
                    {
                        ushort size = BitConverter.ToUInt16(data, offset + 4);
                        offset += size + 4;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                case 44: case 45: case 76: case 77: case 108: case 109:
                    return true;
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects a 32-bit value from each type 24 token whose subtype is 29, in stream order. An
    /// unknown token stops the walk and returns what has been gathered so far. If start is not
    /// below end, the list is empty.
    /// </summary>
    internal static ArrayList ReadInt32List(byte[] data, int start, int end)
    {
        ArrayList values = new ArrayList();
        int offset = start;

        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 28: case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                // Types 44, 76 and 108 are plain 5-byte skips here, with no row test.
                case 1: case 35: case 36: case 42: case 44: case 67: case 68: case 74: case 76: case 99: case 100: case 106: case 108:
                    offset += 5;
                    break;
                case 40: case 57: case 58: case 60: case 72: case 89: case 90: case 92: case 104: case 121: case 122: case 124:
                    offset += 7;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                case 31: case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
                    offset += 9;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    offset += 11;
                    break;
                case 23:
                {
                    byte length = data[offset + 1];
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
                    // A type 24 token is 14 bytes with subtype 25, 6 with 29 and 1 with any
                    // other. The value is read only for subtype 29.
                    if (data[offset + 1] == 25)
                    {
                        offset += 14;
                    }
                    else if (data[offset + 1] == 29)
                    {
                        values.Add(BitConverter.ToInt32(data, offset + 2));
                        offset += 6;
                    }
                    else
                    {
                        offset++;
                    }
                    break;
                case 25:
                    if (data[offset + 1] == 4)
                    {
                        // Here the count sits right after the subtype byte, and count + 1 two-byte
                        // offsets follow the 4 fixed bytes.
                        ushort size = BitConverter.ToUInt16(data, offset + 2);
                        offset += size * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                default:
                    return values;
            }
        }
        return values;
    }
}
