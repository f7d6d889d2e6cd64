/*
 * Shrinks a stream of variable-size byte tokens by replacing each 14-byte token that begins with
 * 24 followed by 25 with an 11-byte token. CountEntries walks the stream using a per-code size
 * table and returns how many such tokens appear before the first code it does not know.
 * RewriteBlock calls it first to size the output 3 bytes smaller per token, then walks the same
 * stream again. It copies other tokens unchanged and builds each replacement from region data
 * looked up on the sheet. Both methods hold the same size table, so a change to one token's size
 * must be made in both. A start of -1 means the span is given by a 16-bit length at offset 0, with
 * tokens starting at offset 2.
 */
using System;

internal partial class RecordPatcher {
    /// <summary>
    /// Returns the number of replaceable tokens between start and end; scanning stops at any code
    /// missing from the table, so tokens after it are not counted.
    /// </summary>
    internal static int CountEntries(byte[] data, int start, int end) {
        int count = 0;
        int pos = start;
        // The value -1 selects the length-prefixed form: with a prefix of 30, tokens occupy
        // offsets 2 through 31.
        if (pos == -1) {
            pos = 2;
            end = pos + BitConverter.ToUInt16(data, 0);
        }
        while (pos < end) {
            byte token = data[pos];
            switch (token) {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;
                case 23:
                    // A text token holds a length byte, a flag byte, then the characters, two
                    // bytes each when the flag is nonzero; a length of 5 spans 13 bytes with the
                    // flag set and 8 without.
                    byte textLength = data[pos + 1];
                    if (data[pos + 2] != 0) pos += (ushort)(textLength * 2 + 3);
                    else pos += (ushort)(textLength + 3);
                    break;
                case 24:
                    // Only the 24,25 pair is counted, because it is the one RewriteBlock shortens
                    // from 14 to 11 bytes.
                    if (data[pos + 1] == 25) {
                        count++;
                        pos += 14;
                    } else if (data[pos + 1] == 29) {
                        pos += 6;
                    } else {
                        pos++;
                    }
                    break;
                case 25:
                    if (data[pos + 1] == 4) {
                        ushort choiceLength = BitConverter.ToUInt16(data, pos + 2);
                        // This variant carries a 16-bit count, and the token spans count + 1
                        // two-byte entries plus 4 bytes.
                        pos += choiceLength * 2 + 6;
                    } else {
                        pos += 4;
                    }
                    break;
                case 28: case 29:
                    pos += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    pos += 3;
                    break;
                case 34: case 66: case 98:
                    pos += 4;
                    break;
                case 1: case 35: case 36: case 42: case 44: case 67: case 68:
                case 74: case 76: case 99: case 100: case 106: case 108:
                    pos += 5;
                    break;
                case 40: case 57: case 58: case 60: case 72: case 89: case 90:
                case 92: case 104: case 121: case 122: case 124:
                    pos += 7;
                    break;
                case 32: case 64: case 96:
                    pos += 8;
                    break;
                case 31: case 37: case 43: case 45: case 69: case 75: case 77:
                case 101: case 107: case 109:
                    pos += 9;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    pos += 11;
                    break;
                // Codes 26 and 27 also land here, which is where RewriteBlock stops as well.
                default:
                    return count;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the original array when there is nothing to replace, otherwise a new array, so the
    /// caller must use the return value.
    /// </summary>
    internal static byte[] RewriteBlock(byte[] data, int start, int end, Worksheet2 sheet) {
        int count = CountEntries(data, start, end);
        if (count == 0) {
            return data;
        }
        int pos = start;
        // Each replacement saves 3 bytes: 40 bytes with 2 replacements gives 34.
        byte[] result = new byte[data.Length - count * 3];
        int outPos = 0;
        // Prefixed form: the new length field is the old one minus 3 per replacement, and the
        // bytes after the span move up by the same amount; a prefix of 30 with 2 replacements
        // becomes 24, and the tail from offset 32 lands at 26.
        if (pos == -1) {
            pos = 2;
            int length = BitConverter.ToUInt16(data, 0);
            end = pos + length;
            outPos = 2;
            int newLength = (short)(length - count * 3);
            Array.Copy(BitConverter.GetBytes(newLength), 0, result, 0, 2);
            if (end <= data.Length) {
                Array.Copy(data, end, result, newLength + 2, data.Length - end);
            }
        } else {
            // Bytes before start are kept as they are, and the tail after end shifts left by 3 per
            // replacement.
            outPos = start;
            Array.Copy(data, 0, result, 0, start);
            if (end <= data.Length) {
                Array.Copy(data, end, result, end - count * 3, data.Length - end);
            }
        }
        int sheetIndex = sheet.Records().rgr().kly(sheet.Records().rgu(), sheet.RowCount());
        // Template for a replacement: a code byte followed by the 16-bit sheetIndex.
        byte[] reference = new byte[3];
        reference[0] = 91;
        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, reference, 1, 2);
        while (pos < end) {
            byte token = data[pos];
            int size;
            switch (token) {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    size = 1;
                    break;
                case 23:
                    byte textLength = data[pos + 1];
                    size = data[pos + 2] != 0 ? textLength * 2 + 3 : textLength + 3;
                    break;
                case 24:
                    if (data[pos + 1] == 25) {
                        // The region id sits at offset 6 and the column within the region at
                        // offset 10 of the 14-byte token.
                        int regionId = BitConverter.ToInt32(data, pos + 6);
                        int column = BitConverter.ToUInt16(data, pos + 10);
                        SheetRegion region = sheet.jwh().FindById(regionId);
                        if (region != null && column < region.Cells().Count) {
                            Array.Copy(reference, 0, result, outPos, 3);
                            // Flag bits in byte 5 pick the code: bit value 8 gives 123, otherwise
                            // 4 gives 91, otherwise 59.
                            if ((data[pos + 5] & 8) != 0) {
                                result[outPos] = 123;
                            } else if ((data[pos + 5] & 4) != 0) {
                                result[outPos] = 91;
                            } else {
                                result[outPos] = 59;
                            }
                            // Rows are narrowed: the first row moves down one when Scale is
                            // positive, and the last row moves up one when the region is folded.
                            int targetColumn = region.FirstColumn() + column;
                            int firstRow = region.FirstRow();
                            if (region.Scale() > 0) {
                                firstRow++;
                            }
                            int lastRow = region.LastRow();
                            if (region.IsFolded()) {
                                lastRow--;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, result, outPos + 3, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, result, outPos + 5, 2);
                            // Only the low byte of the column is written; bytes 8 and 10 keep the
                            // zero the new array started with.
                            result[outPos + 7] = (byte)targetColumn;
                            result[outPos + 9] = (byte)targetColumn;
                        } else {
                            // When the region is not found or the column is past its cell count,
                            // only code 61 is written and the other 10 bytes stay zero.
                            result[outPos] = 61;
                        }
                        outPos += 11;
                        pos += 14;
                        // Skips the shared copy at the loop end, since this token was already
                        // written at its new size.
                        continue;
                    }
                    size = data[pos + 1] == 29 ? 6 : 1;
                    break;
                case 25:
                    if (data[pos + 1] == 4) {
                        ushort choiceLength = BitConverter.ToUInt16(data, pos + 2);
                        size = choiceLength * 2 + 6;
                    } else {
                        size = 4;
                    }
                    break;
                case 26: case 27:
                    // A 26 or 27 is copied and ends the rewrite, at the same point where
                    // CountEntries stopped counting.
                    result[outPos++] = data[pos++];
                    return result;
                case 28: case 29:
                    size = 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    size = 3;
                    break;
                case 34: case 66: case 98:
                    size = 4;
                    break;
                case 1: case 35: case 36: case 42: case 44: case 67: case 68:
                case 74: case 76: case 99: case 100: case 106: case 108:
                    size = 5;
                    break;
                case 40: case 57: case 58: case 60: case 72: case 89: case 90:
                case 92: case 104: case 121: case 122: case 124:
                    size = 7;
                    break;
                case 32: case 64: case 96:
                    size = 8;
                    break;
                case 31: case 37: case 43: case 45: case 69: case 75: case 77:
                case 101: case 107: case 109:
                    size = 9;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    size = 11;
                    break;
                default:
                    // Any other code ends the rewrite, as it ends CountEntries.
                    return result;
            }
            // Every other token is copied byte for byte at its table size.
            Array.Copy(data, pos, result, outPos, size);
            outPos += size;
            pos += size;
        }
        return result;
    }
}
