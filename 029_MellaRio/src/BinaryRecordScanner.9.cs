/*
 * Walks a buffer of opcode-tagged tokens in place and moves the row of each cell or area reference
 * lying past a given range back by a shift amount. Each opcode advances the offset by a fixed size
 * or by a size read from the token, so the walk only stays aligned while every opcode seen is one
 * handled here. Single references are compared against the range inline. Area references go
 * through IntersectClipBounds, whose changed and invalid flags decide whether the bounds are
 * rewritten or the opcode is retagged. Retagging adds 6 or 2 to the opcode, landing on an opcode
 * with the same step size, so later tokens are still found.
 */
using System;

internal partial class BinaryRecordScanner {

    /// <summary>
    /// The buffer is modified in place; callers pass either a token span as offset and end, or
    /// offset -1 to have the span read from a length prefix.
    /// </summary>
    internal static void RelocateRecords(CellRange7 range, int shift, SheetContext sheet, bool sameSheet,
                                         byte[] data, int offset, int end)
    {
        int row, column, lastRow, lastColumn;
        int sheetIndex;
        bool changed, invalid;
        CellRange7 clipped;

        // With a zero shift no row would change, so the buffer is left untouched.
        if (shift == 0) {
            return;
        }

        // Offset -1 means the first four bytes hold the token length as an Int32; a length of 20
        // gives a walk over bytes 4 to 24.
        if (offset == -1) {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }

        sheetIndex = 0;
        while (offset < end) {
            byte opcode = data[offset];
            switch (opcode) {
                case 1:
                case 2:
                    offset += 7;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    offset++;
                    break;

                case 23: {
                    // A 16-bit character count follows the opcode and the characters take two
                    // bytes each, so a count of 5 steps 1 + 2 + 10 = 13 bytes.
                    int charCount = BitConverter.ToUInt16(data, offset + 1);
                    offset += charCount * 2 + 3;
                    break;
                }

                case 24:
                    // The step depends on the following byte: 14 bytes when it is 25, 6 when it is
                    // 29, and just the opcode byte otherwise.
                    if (data[offset + 1] == 25) {
                        offset += 14;
                    } else if (data[offset + 1] == 29) {
                        offset += 6;
                    } else {
                        offset++;
                    }
                    break;

                // When the attribute byte is 4, the token carries a 16-bit count of extra offsets.
                // The total step is twice that count plus 6.
                case 25: {
                    byte attr = data[offset + 1];
                    if (attr == 4) {
                        ushort length = BitConverter.ToUInt16(data, offset + 2);
                        offset += length * 2 + 6;
                    } else {
                        offset += 4;
                    }
                    break;
                }

                case 28:
                case 29:
                    offset += 2;
                    break;

                case 30: case 33: case 65: case 97:
                    offset += 3;
                    break;

                case 31:
                    offset += 9;
                    break;

                case 32: case 64: case 96:
                    offset += 15;
                    break;

                case 34: case 66: case 98:
                    offset += 4;
                    break;

                case 35: case 67: case 99:
                    offset += 5;
                    break;

                case 36: case 68: case 100:
                    // These single references are relocated only when the caller says they belong
                    // to the sheet being changed.
                    if (sameSheet) {
                        row = BitConverter.ToInt32(data, offset + 1);
                        column = BitHelper.amcp(data, offset + 5);
                        // The column is tested against range.EndRow and range.EndColumn, inclusive
                        // at both ends, exactly as the range fields are used here.
                        if (column >= range.EndRow && column <= range.EndColumn) {
                            // With range.StartColumn 10 and shift 3, a row of 15 is written back
                            // as 12; a row of 10 or less is not shifted.
                            if (row > range.StartColumn) {
                                row -= shift;
                                BitHelper.amcq(data, offset + 1, row, 0, false, false);
                            } else if (row >= range.StartRow) {
                                // Rows from range.StartRow up to range.StartColumn are retagged,
                                // so 36 becomes 42, which also steps 7 bytes and keeps the walk
                                // aligned.
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        }
                    }
                    offset += 7;
                    break;

                case 37: case 69: case 101:
                    if (sameSheet) {
                        row = BitConverter.ToInt32(data, offset + 1);
                        column = BitHelper.amcp(data, offset + 9);
                        lastRow = BitConverter.ToInt32(data, offset + 5);
                        lastColumn = BitHelper.amcp(data, offset + 11);
                        // The area's first and last rows sit at offsets 1 and 5, and its columns
                        // at 9 and 11.
                        clipped = IntersectClipBounds(range, shift, row, column, lastRow, lastColumn,
                                                      out changed, out invalid);
                        if (invalid) {
                            // Adding 6 turns 37 into 43, whose 13-byte step matches the one below.
                            data[offset] = (byte)(data[offset] + 6);
                        } else if (changed) {
                            if (clipped.StartRow != row) {
                                BitHelper.amcq(data, offset + 1, clipped.StartRow, 0, false, false);
                            }
                            // The value at offset 5 was read as lastRow, so the clipped
                            // StartColumn is compared with it before overwriting.
                            if (clipped.StartColumn != lastRow) {
                                BitHelper.amcq(data, offset + 5, clipped.StartColumn, 0, false, false);
                            }
                            // When the area changed, both column fields are written back even if
                            // equal to what was read.
                            BitHelper.amcp(data, offset + 9, clipped.EndRow, 0, false, false);
                            BitHelper.amcp(data, offset + 11, clipped.EndColumn, 0, false, false);
                        }
                    }
                    offset += 13;
                    break;

                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    offset += 7;
                    break;

                case 41: case 73: case 105:
                    offset += 3;
                    break;

                case 42: case 44: case 74: case 76: case 106: case 108:
                    offset += 7;
                    break;

                case 43: case 75: case 107:
                    offset += 13;
                    break;

                case 45: case 77: case 109:
                    offset += 13;
                    break;

                case 57: case 89: case 121:
                    offset += 7;
                    break;

                case 58: case 90: case 122:
                    // Sheet-qualified tokens carry a 16-bit sheet index before the row, which
                    // moves the row and column fields two bytes later than in the unqualified
                    // forms.
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    // These tokens ignore sameSheet and are relocated only when the lookup on the
                    // stored index equals sheet.juy().
                    if (sheet.jsn().rdz().kji(sheetIndex) == sheet.juy()) {
                        row = BitConverter.ToInt32(data, offset + 3);
                        column = BitHelper.amcp(data, offset + 7);
                        if (column >= range.EndRow && column <= range.EndColumn) {
                            if (row > range.StartColumn) {
                                row -= shift;
                                BitHelper.amcq(data, offset + 3, row, 0, false, false);
                            } else if (row >= range.StartRow) {
                                // Adding 2 turns 58 into 60, which likewise steps 9 bytes.
                                data[offset] = (byte)(data[offset] + 2);
                            }
                        }
                    }
                    offset += 9;
                    break;

                case 59: case 91: case 123:
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.jsn().rdz().kji(sheetIndex) == sheet.juy()) {
                        row = BitConverter.ToInt32(data, offset + 3);
                        column = BitHelper.amcp(data, offset + 11);
                        lastRow = BitConverter.ToInt32(data, offset + 7);
                        lastColumn = BitHelper.amcp(data, offset + 13);
                        clipped = IntersectClipBounds(range, shift, row, column, lastRow, lastColumn,
                                                      out changed, out invalid);
                        if (invalid) {
                            // Adding 2 turns 59 into 61, which likewise steps 15 bytes.
                            data[offset] = (byte)(data[offset] + 2);
                        } else if (changed) {
                            if (clipped.StartRow != row) {
                                BitHelper.amcq(data, offset + 3, clipped.StartRow, 0, false, false);
                            }
                            if (clipped.StartColumn != lastRow) {
                                BitHelper.amcq(data, offset + 7, clipped.StartColumn, 0, false, false);
                            }
                            BitHelper.amcp(data, offset + 11, clipped.EndRow, 0, false, false);
                            BitHelper.amcp(data, offset + 13, clipped.EndColumn, 0, false, false);
                        }
                    }
                    offset += 15;
                    break;

                case 60: case 92: case 124:
                    offset += 9;
                    break;

                case 61: case 93: case 125:
                    offset += 15;
                    break;

                // An unknown opcode has no known size, so the walk stops and any later tokens keep
                // their original rows.
                default:
                    return;
            }
        }
    }
}
