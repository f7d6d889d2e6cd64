internal partial class RecordScanner {
    /// <summary>
    /// Walks the token stream in data from offset up to the exclusive end and edits cell and area
    /// references in place. References whose rows fall inside bounds and whose columns lie past
    /// bounds.LastX have delta subtracted from their column. References whose columns overlap the
    /// column span are retagged or trimmed. Every other token is only skipped over.
    /// </summary>
    internal static void RelocateRecords(RangeBounds bounds, int delta, Worksheet2 sheet, bool adjustLocal, byte[] data, int offset, int end) {
        // A zero delta would move no column, so the buffer is left untouched.
        if (delta == 0) {
            return;
        }
        // An offset of -1 means the buffer starts with a 32-bit length prefix. For a prefix of 20,
        // scanning runs from byte 4 up to byte 24.
        if (offset == -1) {
            offset = 4;
            end = System.BitConverter.ToInt32(data, 0) + offset;
        }
        // Each case must advance offset by the token's full encoded size. A wrong size would make
        // the next iteration read a data byte as a token.
        while (offset < end) {
            byte token = data[offset];
            switch (token) {
            case 1:
            case 2:
                offset += 7;
                break;
            case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
            case 11: case 12: case 13: case 14: case 15: case 16: case 17:
            case 18: case 19: case 20: case 21: case 22:
                // These tokens are one byte long, with no payload.
                offset++;
                break;
            case 23: {
                // The word after the token is a count of two-byte units, and the 3 covers the
                // token and the word. A count of 5 advances offset by 13.
                int length = System.BitConverter.ToUInt16(data, offset + 1);
                offset += length * 2 + 3;
                break;
            }
            case 24:
                // The size depends on the byte after the token: 14 when it is 25, 6 when it is 29,
                // otherwise 1.
                if (data[offset + 1] == 25) {
                    offset += 14;
                } else if (data[offset + 1] == 29) {
                    offset += 6;
                } else {
                    offset++;
                }
                break;
            case 25: {
                byte attribute = data[offset + 1];
                if (attribute == 4) {
                    // With attribute 4 the following word is a count, and count + 1 two-byte entries
                    // follow the token, the attribute byte and that word.
                    ushort skip = System.BitConverter.ToUInt16(data, offset + 2);
                    offset += skip * 2 + 6;
                } else {
                    // With any other attribute byte the token takes 4 bytes in all.
                    offset += 4;
                }
                break;
            }
            case 28:
            case 29:
                offset += 2;
                break;
            case 30:
            case 33:
            case 65:
            case 97:
                offset += 3;
                break;
            case 31:
                offset += 9;
                break;
            case 32:
            case 64:
            case 96:
                offset += 15;
                break;
            case 34:
            case 66:
            case 98:
                offset += 4;
                break;
            case 35:
            case 67:
            case 99:
                offset += 5;
                break;
            case 36:
            case 68:
            case 100:
                // These 7-byte tokens hold a column as an Int32 at +1 and a row read by ReadUInt14
                // at +5. They are only considered when adjustLocal is set.
                if (adjustLocal) {
                    int column = System.BitConverter.ToInt32(data, offset + 1);
                    int row = ReferenceCodec.ReadUInt14(data, offset + 5);
                    // With FirstX 3, LastX 5, rows 0 to 10 and delta 3, a reference at column 8,
                    // row 4 becomes column 5. A reference at column 4 is retagged instead.
                    if (row >= bounds.FirstY && row <= bounds.LastY) {
                        if (column > bounds.LastX) {
                            column -= delta;
                            ReferenceCodec.WriteInt32Offset(data, offset + 1, column, 0, false, false);
                        } else if (column >= bounds.FirstX) {
                            // Adding 6 turns 36, 68 or 100 into 42, 74 or 106, which are also 7
                            // bytes long, so the layout of the stream is unchanged.
                            data[offset] = (byte)(data[offset] + 6);
                        }
                    }
                }
                offset += 7;
                break;
            case 37:
            case 69:
            case 101:
                // These 13-byte tokens hold first and last columns as Int32 values at +1 and +5,
                // and first and last rows at +9 and +11.
                if (adjustLocal) {
                    int firstColumn = System.BitConverter.ToInt32(data, offset + 1);
                    int firstRow = ReferenceCodec.ReadUInt14(data, offset + 9);
                    int lastColumn = System.BitConverter.ToInt32(data, offset + 5);
                    int lastRow = ReferenceCodec.ReadUInt14(data, offset + 11);
                    bool changed;
                    bool removed;
                    // IntersectRange works out the new bounds and reports through removed and
                    // changed. Nothing is written unless one of them is set.
                    RangeBounds result = IntersectRange(bounds, delta, firstColumn, firstRow, lastColumn, lastRow, out changed, out removed);
                    if (removed) {
                        // The +6 retag gives 43, 75 or 107, each still 13 bytes long.
                        data[offset] = (byte)(data[offset] + 6);
                    } else if (changed) {
                        if (result.FirstX != firstColumn) {
                            ReferenceCodec.WriteInt32Offset(data, offset + 1, result.FirstX, 0, false, false);
                        }
                        if (result.LastX != lastColumn) {
                            ReferenceCodec.WriteInt32Offset(data, offset + 5, result.LastX, 0, false, false);
                        }
                        // Columns are rewritten only when they differ, but both rows are rewritten
                        // whenever the range changed.
                        ReferenceCodec.WriteShortOffset(data, offset + 9, result.FirstY, 0, false, false);
                        ReferenceCodec.WriteShortOffset(data, offset + 11, result.LastY, 0, false, false);
                    }
                }
                offset += 13;
                break;
            case 38:
            case 39:
            case 40:
            case 70:
            case 71:
            case 72:
            case 102:
            case 103:
            case 104:
                offset += 7;
                break;
            case 41:
            case 73:
            case 105:
                offset += 3;
                break;
            case 42:
            case 44:
            case 74:
            case 76:
            case 106:
            case 108:
                offset += 7;
                break;
            case 43:
            case 75:
            case 107:
                offset += 13;
                break;
            case 45:
            case 77:
            case 109:
                offset += 13;
                break;
            case 57:
            case 89:
            case 121:
                offset += 7;
                break;
            case 58:
            case 90:
            case 122: {
                // These tokens carry a 16-bit index at +1 ahead of the same column and row fields
                // as the local single-cell form. That shifts the column to +3 and the row to +7.
                int sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
                // These tokens are adjusted only when kma for the index equals sheet.RowCount().
                // adjustLocal is not consulted here.
                if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount()) {
                    int column = System.BitConverter.ToInt32(data, offset + 3);
                    int row = ReferenceCodec.ReadUInt14(data, offset + 7);
                    if (row >= bounds.FirstY && row <= bounds.LastY) {
                        if (column > bounds.LastX) {
                            column -= delta;
                            ReferenceCodec.WriteInt32Offset(data, offset + 3, column, 0, false, false);
                        } else if (column >= bounds.FirstX) {
                            // Adding 2 gives 60, 92 or 124, which are skipped as 9-byte tokens,
                            // matching this token's size.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                    }
                }
                offset += 9;
                break;
            }
            case 59:
            case 91:
            case 123: {
                int sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
                if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount()) {
                    // Here the first and last columns sit at +3 and +7, and the rows at +11 and
                    // +13, after the 16-bit index.
                    int firstColumn = System.BitConverter.ToInt32(data, offset + 3);
                    int firstRow = ReferenceCodec.ReadUInt14(data, offset + 11);
                    int lastColumn = System.BitConverter.ToInt32(data, offset + 7);
                    int lastRow = ReferenceCodec.ReadUInt14(data, offset + 13);
                    bool changed;
                    bool removed;
                    RangeBounds result = IntersectRange(bounds, delta, firstColumn, firstRow, lastColumn, lastRow, out changed, out removed);
                    if (removed) {
                        // The +2 retag yields 61, 93 or 125, which are skipped as 15 bytes, the
                        // same as this token.
                        data[offset] = (byte)(data[offset] + 2);
                    } else if (changed) {
                        if (result.FirstX != firstColumn) {
                            ReferenceCodec.WriteInt32Offset(data, offset + 3, result.FirstX, 0, false, false);
                        }
                        if (result.LastX != lastColumn) {
                            ReferenceCodec.WriteInt32Offset(data, offset + 7, result.LastX, 0, false, false);
                        }
                        ReferenceCodec.WriteShortOffset(data, offset + 11, result.FirstY, 0, false, false);
                        ReferenceCodec.WriteShortOffset(data, offset + 13, result.LastY, 0, false, false);
                    }
                }
                offset += 15;
                break;
            }
            case 60:
            case 92:
            case 124:
                offset += 9;
                break;
            case 61:
            case 93:
            case 125:
                offset += 15;
                break;
            default:
                // An unrecognised token ends the scan, and any bytes after it are left as they
                // are.
                return;
            }
        }
    }
}
