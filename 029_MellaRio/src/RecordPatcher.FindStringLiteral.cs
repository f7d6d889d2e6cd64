using System;

internal partial class RecordPatcher {
    /// <summary>
    /// Walks a formula token stream in place, shifting column bytes of references at or after index
    /// by count; references pushed out of range have their token byte changed instead. Stops at the
    /// first token it does not recognise, leaving the rest untouched.
    /// </summary>
    internal static void RewriteRecords(Worksheet2 sheet, bool sameSheet, int index, int count, int baseColumn, int targetColumn, int offset, int end, byte[] data) {
        int first = default, sheetIndex = default, last = default;
        byte charCount = default;
        bool relative = default, firstRelative = default, lastRelative = default;
        byte token = default, attrFlags = default;
        ushort choiceLength;
        // An offset of -1 means data starts with a two-byte length, so the tokens run from byte 2
        // to 2 plus that length; otherwise the caller's offset and end are used as given.
        if (offset == -1) {
            offset = 2;
            end = offset + BitConverter.ToUInt16(data, 0);
        }
        last = 0;
        while (offset < end) {
            token = data[offset];
            switch (token) {
                case 1:
                    if (sameSheet) {
                        first = data[offset + 3];
                        if (first >= index) {
                            first += count;
                            // This token's column is clamped at 255 instead of being marked out of
                            // range.
                            if (first > 255) {
                                first = 255;
                            }
                            data[offset + 3] = (byte)first;
                        }
                    }
                    offset += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                    charCount = data[offset + 1];
                    if (data[offset + 2] != 0) {
                        // Byte 2 nonzero means two bytes per character, so 10 characters take 10 *
                        // 2 + 3 = 23 bytes including the header.
                        offset += (ushort)(charCount * 2 + 3);
                    } else {
                        offset += (ushort)(charCount + 3);
                    }
                    break;
                case 24:
                    if (data[offset + 1] == 25) {
                        offset += 14;
                    } else if (data[offset + 1] == 29) {
                        offset += 6;
                    } else {
                        offset++;
                    }
                    break;
                case 25:
                    attrFlags = data[offset + 1];
                    // Flag value 4 carries a two-byte length at offset + 4 that is added to the
                    // 4-byte header when skipping.
                    if (attrFlags == 4) {
                        choiceLength = BitConverter.ToUInt16(data, offset + 4);
                        offset += choiceLength + 4;
                    } else {
                        offset += 4;
                    }
                    break;
                case 28: case 29:
                    offset += 2;
                    break;
                // Tokens that are only skipped; each group's length includes the token byte
                // itself.
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 42: case 67: case 74: case 99: case 106:
                    offset += 5;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                case 31: case 43: case 75: case 107:
                    offset += 9;
                    break;
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 57: case 60: case 72: case 89: case 92: case 104: case 121: case 124:
                    offset += 7;
                    break;
                case 61: case 93: case 125:
                    offset += 11;
                    break;
                case 36: case 68: case 100:
                    if (sameSheet) {
                        first = data[offset + 3];
                        // A true result means the column moved out of range; the token byte is
                        // raised by 6 and the column byte is not written.
                        if (TryAdvanceWithin(index, count, ref first, 255)) {
                            data[offset] = (byte)(data[offset] + 6);
                        } else {
                            data[offset + 3] = (byte)first;
                        }
                    }
                    offset += 5;
                    break;
                case 37: case 69: case 101:
                    if (sameSheet) {
                        first = data[offset + 5];
                        last = data[offset + 7];
                        // A range spanning columns 0 to 255 covers every column and is left
                        // unchanged.
                        if (first != 0 || last != 255) {
                            // If the range cannot be kept the token byte is raised by 6; otherwise
                            // both bounds are written back.
                            if (AdvanceRangeBounds(index, count, ref first, ref last, 255)) {
                                data[offset] = (byte)(data[offset] + 6);
                            } else {
                                data[offset + 5] = (byte)first;
                                data[offset + 7] = (byte)last;
                            }
                        }
                    }
                    offset += 9;
                    break;
                case 44: case 76: case 108:
                    if (sameSheet) {
                        relative = IsBit6Set(data[offset + 4]);
                        first = data[offset + 3];
                        if (relative) {
                            if (first >= 127) {
                                // A relative column of 127 or more is read as negative: with
                                // baseColumn 10, stored 250 becomes 250 - 256 + 10 = 4.
                                first = first - 255 - 1 + baseColumn;
                            } else {
                                first += baseColumn;
                            }
                        }
                        // When the shifted column leaves the 0 to 255 range the token byte is
                        // lowered by 2 and the operand bytes are left as they were.
                        if (TryAdvanceWithin(index, count, ref first, 255)) {
                            data[offset] = (byte)(data[offset] - 2);
                        } else if (!relative) {
                            data[offset + 3] = (byte)first;
                        } else if (first <= targetColumn) {
                            data[offset + 3] = (byte)(255 - targetColumn + first + 1);
                        } else {
                            data[offset + 3] = (byte)(first - targetColumn);
                        }
                    }
                    offset += 5;
                    break;
                case 45: case 77: case 109:
                    if (sameSheet) {
                        firstRelative = IsBit6Set(data[offset + 6]);
                        lastRelative = IsBit6Set(data[offset + 8]);
                        first = data[offset + 5];
                        if (firstRelative) {
                            if (first >= 127) {
                                first = first - 255 - 1 + baseColumn;
                            } else {
                                first += baseColumn;
                            }
                        }
                        last = data[offset + 7];
                        if (lastRelative) {
                            if (last >= 127) {
                                last = last - 255 - 1 + baseColumn;
                            } else {
                                last += baseColumn;
                            }
                        }
                        // Each bound is resolved to an absolute column before the range test and
                        // re-encoded on its own, keeping its relative or absolute form.
                        if (AdvanceRangeBounds(index, count, ref first, ref last, 255)) {
                            data[offset] = (byte)(data[offset] - 2);
                        } else {
                            if (!firstRelative) {
                                data[offset + 5] = (byte)first;
                            } else if (first <= targetColumn) {
                                data[offset + 5] = (byte)(255 - targetColumn + first + 1);
                            } else {
                                data[offset + 5] = (byte)(first - targetColumn);
                            }
                            if (!lastRelative) {
                                data[offset + 7] = (byte)last;
                            } else if (last <= targetColumn) {
                                data[offset + 7] = (byte)(255 - targetColumn + last + 1);
                            } else {
                                data[offset + 7] = (byte)(last - targetColumn);
                            }
                        }
                    }
                    offset += 9;
                    break;
                case 58: case 90: case 122:
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    // Only references whose sheet index maps to the same value as this sheet's
                    // RowCount() are shifted; all others are skipped unchanged.
                    if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount()) {
                        first = data[offset + 5];
                        // Out-of-range references on this path have the token byte raised by 2,
                        // not 6.
                        if (TryAdvanceWithin(index, count, ref first, 255)) {
                            data[offset] = (byte)(data[offset] + 2);
                        } else {
                            data[offset + 5] = (byte)first;
                        }
                    }
                    offset += 7;
                    break;
                case 59: case 91: case 123:
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount()) {
                        first = data[offset + 7];
                        last = data[offset + 9];
                        // As on the same-sheet path, a range of columns 0 to 255 is not touched.
                        if (first != 0 || last != 255) {
                            if (AdvanceRangeBounds(index, count, ref first, ref last, 255)) {
                                data[offset] = (byte)(data[offset] + 2);
                            } else {
                                data[offset + 7] = (byte)first;
                                data[offset + 9] = (byte)last;
                            }
                        }
                    }
                    offset += 11;
                    break;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Returns the first text constant in the token stream, or null if none is found or an unknown
    /// token is met first.
    /// </summary>
    internal static string FindStringLiteral(byte[] data, int offset) {
        byte token = default, attrFlags = default;
        int end, charCount;
        bool compressed;
        ushort choiceLength;
        end = data.Length;
        // Same -1 convention as RewriteRecords; otherwise the scan runs to the end of data.
        if (offset == -1) {
            offset = 2;
            end = offset + BitConverter.ToUInt16(data, 0);
        }
        while (offset < end) {
            token = data[offset];
            switch (token) {
                case 1:
                    offset += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                    charCount = data[offset + 1];
                    // Byte 2 zero marks the one-byte-per-character form, passed on as compressed.
                    compressed = data[offset + 2] == 0;
                    return StringCodec.ReadChunkedString(data, offset + 3, compressed, charCount);
                case 25:
                    attrFlags = data[offset + 1];
                    if (attrFlags == 4) {
                        choiceLength = BitConverter.ToUInt16(data, offset + 4);
                        offset += choiceLength + 4;
                    } else {
                        offset += 4;
                    }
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
                // Reference tokens are only skipped here, so their lengths must match the sizes
                // used in RewriteRecords.
                case 35: case 36: case 42: case 44:
                case 67: case 68: case 74: case 76:
                case 99: case 100: case 106: case 108:
                    offset += 5;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                case 31: case 37: case 43: case 45:
                case 69: case 75: case 77:
                case 101: case 107: case 109:
                    offset += 9;
                    break;
                case 40: case 57: case 58: case 60:
                case 72: case 89: case 90: case 92:
                case 104: case 121: case 122: case 124:
                    offset += 7;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    offset += 11;
                    break;
                default:
                    return null;
            }
        }
        return null;
    }
}
