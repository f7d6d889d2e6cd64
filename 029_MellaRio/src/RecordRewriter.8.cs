/*
 * Walks a byte buffer as a sequence of one-byte tokens, each followed by a fixed or self-described
 * number of operand bytes, and reports whether any token refers to a marked item. The three
 * scanners share a start convention: an offset of -1 means the buffer opens with a 16-bit byte
 * count, so scanning runs from byte 2 up to that count plus 2. Their stepping rules are almost the
 * same, but MatchRecordsByIndex has no case for token 1. They differ mainly in what they test:
 * name flags and sheet keys held in Hashtables, any token of the sheet-reference families, or one
 * given name index. Each returns true at the first match and false at the end, on an unrecognized
 * token, or when HasBytes finds an operand would lie past the array.
 */
using System;
using System.Collections;

internal partial class RecordRewriter {
    /// <summary>
    /// Returns true once a token in the 35/67/99 family has a name flag set to true, or a token in
    /// the 57 to 61 families has a sheet number present as a key in sheetIndexes. Keys are looked
    /// up as boxed ints, so entries stored under another numeric type never match.
    /// </summary>
    internal static bool MatchRecords(byte[] data, int offset, int end, Workbook2 workbook, Hashtable sheetIndexes, Hashtable nameFlags) {
        int pos = offset;
        // With the prefixed form, a buffer starting with the count 10 gives end 12, so tokens are
        // read from bytes 2 through 11.
        if (pos == -1) {
            if (data.Length < 2) {
                return false;
            }
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        // Clamping keeps data[pos] inside the array when the count or the caller's end overstates
        // the buffer.
        if (end > data.Length) {
            end = data.Length;
        }
        // A skip that jumps past end just ends the loop, so the last token need not fit exactly.
        while (pos < end) {
            byte token = data[pos];
            switch (token) {
                case 1:
                    pos += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    pos++;
                    break;
                // The operand is a length byte and a flag byte; a nonzero flag makes each
                // character two bytes. Length 5 moves 13 bytes with the flag set and 8 without.
                case 23:
                    {
                        if (!HasBytes(data, pos, 3)) {
                            return false;
                        }
                        byte length = data[pos + 1];
                        if (data[pos + 2] != 0) {
                            pos += (ushort)(length * 2 + 3);
                        } else {
                            pos += (ushort)(length + 3);
                        }
                        break;
                    }
                case 25:
                    {
                        if (!HasBytes(data, pos, 2)) {
                            return false;
                        }
                        byte attribute = data[pos + 1];
                        // Attribute 4 carries a 16-bit size that sets the skip to size * 2 + 6, so
                        // size 6 moves 18 bytes; every other attribute is a fixed 4 bytes.
                        if (attribute == 4) {
                            if (!HasBytes(data, pos, 4)) {
                                return false;
                            }
                            ushort size = BitConverter.ToUInt16(data, pos + 2);
                            pos += size * 2 + 6;
                        } else {
                            pos += 4;
                        }
                        break;
                    }
                // The stepping from here on is fixed by token value alone, with no bytes read
                // beyond the token itself.
                case 28: case 29:
                    pos += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    pos += 3;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 35: case 67: case 99:
                    {
                        if (!HasBytes(data, pos, 3)) {
                            return false;
                        }
                        // The stored index is one-based, so a stored 1 is looked up as key 0 in
                        // nameFlags.
                        int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                        // A missing key yields null and counts as unmarked; a present value must
                        // be a bool or the cast throws.
                        if (nameFlags[nameIndex] != null && (bool)nameFlags[nameIndex]) {
                            return true;
                        }
                        pos += 5;
                        break;
                    }
                case 36: case 68: case 100:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    pos += 5;
                    break;
                case 40: case 72: case 104:
                    pos += 7;
                    break;
                case 32: case 64: case 96:
                    pos += 8;
                    break;
                case 31:
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    pos += 9;
                    break;
                case 57: case 89: case 121:
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    {
                        if (!HasBytes(data, pos, 3)) {
                            return false;
                        }
                        // The sheet number is the 16-bit value right after the token; any non-null
                        // entry for it counts as a match, whatever its value.
                        int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                        if (sheetIndexes[sheetIndex] != null) {
                            return true;
                        }
                        // The 57, 58 and 60 families take 7 bytes in all, while the 59 and 61
                        // families below take 11.
                        pos += 7;
                        break;
                    }
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    {
                        if (!HasBytes(data, pos, 3)) {
                            return false;
                        }
                        int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                        if (sheetIndexes[sheetIndex] != null) {
                            return true;
                        }
                        pos += 11;
                        break;
                    }
                // An unrecognized token stops the scan, so a matching token later in the buffer is
                // never seen.
                default:
                    return false;
            }
        }
        // Reached when every token up to end was stepped over without a match, including an empty
        // range.
        return false;
    }

    /// <summary>
    /// Uses the same stepping as MatchRecords but consults no tables: the 35/67/99 family is simply
    /// skipped, and the first token from any of the 57 to 61 families answers true.
    /// </summary>
    internal static bool MatchRecordsSimple(byte[] data, int offset, int end, Workbook2 workbook) {
        int pos = offset;
        if (pos == -1) {
            if (data.Length < 2) {
                return false;
            }
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        if (end > data.Length) {
            end = data.Length;
        }
        while (pos < end) {
            byte token = data[pos];
            switch (token) {
                case 1:
                    pos += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    pos++;
                    break;
                case 23:
                    {
                        if (!HasBytes(data, pos, 3)) {
                            return false;
                        }
                        byte length = data[pos + 1];
                        if (data[pos + 2] != 0) {
                            pos += (ushort)(length * 2 + 3);
                        } else {
                            pos += (ushort)(length + 3);
                        }
                        break;
                    }
                case 25:
                    {
                        if (!HasBytes(data, pos, 2)) {
                            return false;
                        }
                        byte attribute = data[pos + 1];
                        if (attribute == 4) {
                            if (!HasBytes(data, pos, 4)) {
                                return false;
                            }
                            ushort size = BitConverter.ToUInt16(data, pos + 2);
                            pos += size * 2 + 6;
                        } else {
                            pos += 4;
                        }
                        break;
                    }
                case 28: case 29:
                    pos += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    pos += 3;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 35: case 67: case 99:
                case 36: case 68: case 100:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    pos += 5;
                    break;
                case 40: case 72: case 104:
                    pos += 7;
                    break;
                case 32: case 64: case 96:
                    pos += 8;
                    break;
                case 31:
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    pos += 9;
                    break;
                case 57: case 89: case 121:
                case 58: case 90: case 122:
                case 59: case 91: case 123:
                case 60: case 92: case 124:
                // Returning here means these tokens need no operand bytes present, unlike the
                // checked lookups in MatchRecords.
                case 61: case 93: case 125:
                    return true;
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when a 35/67/99 token, or a 57/89/121 token, carries a one-based index whose
    /// value minus one equals nameIndex. The caller's offset is reused as the cursor, so the start
    /// convention and clamping act on it directly.
    /// </summary>
    internal static bool MatchRecordsByIndex(byte[] data, int offset, int end, int nameIndex) {
        if (offset == -1) {
            if (data.Length < 2) {
                return false;
            }
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        if (end > data.Length) {
            end = data.Length;
        }
        while (offset < end) {
            byte token = data[offset];
            switch (token) {
                // Token 1 has no case here and falls to default, so it ends this scan with false
                // where the other two scanners skip 5 bytes.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11:
                case 12: case 13: case 14: case 15: case 16: case 17: case 18: case 19:
                case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                    {
                        if (!HasBytes(data, offset, 3)) {
                            return false;
                        }
                        byte length = data[offset + 1];
                        if (data[offset + 2] != 0) {
                            offset += (ushort)(length * 2 + 3);
                        } else {
                            offset += (ushort)(length + 3);
                        }
                        break;
                    }
                case 25:
                    {
                        if (!HasBytes(data, offset, 2)) {
                            return false;
                        }
                        byte attribute = data[offset + 1];
                        if (attribute == 4) {
                            if (!HasBytes(data, offset, 4)) {
                                return false;
                            }
                            ushort size = BitConverter.ToUInt16(data, offset + 2);
                            offset += size * 2 + 6;
                        } else {
                            offset += 4;
                        }
                        break;
                    }
                case 28: case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 67: case 99:
                    {
                        if (!HasBytes(data, offset, 3)) {
                            return false;
                        }
                        // A stored 3 becomes 2, so it matches when nameIndex is 2.
                        int index = BitConverter.ToUInt16(data, offset + 1) - 1;
                        if (index == nameIndex) {
                            return true;
                        }
                        offset += 5;
                        break;
                    }
                case 36: case 68: case 100:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    offset += 5;
                    break;
                // For this family the index sits 3 bytes after the token, past a 16-bit field that
                // is not read, so 5 bytes must exist before it is read.
                case 57: case 89: case 121:
                    {
                        if (!HasBytes(data, offset, 5)) {
                            return false;
                        }
                        int index = BitConverter.ToUInt16(data, offset + 3) - 1;
                        if (index == nameIndex) {
                            return true;
                        }
                        offset += 7;
                        break;
                    }
                // The 58 and 60 families share the 7-byte step of the 40 family and are not
                // inspected here.
                case 40: case 72: case 104:
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    offset += 7;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                case 31:
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    offset += 9;
                    break;
                // The 59 and 61 families are stepped over by 11 bytes without reading their
                // operands.
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    offset += 11;
                    break;
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// True when count bytes starting at pos lie inside the array. It checks against the array
    /// length, not the scan's end.
    /// </summary>
    private static bool HasBytes(byte[] data, int pos, int count) {
        return pos >= 0 && pos + count <= data.Length;
    }
}
