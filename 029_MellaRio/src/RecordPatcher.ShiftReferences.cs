internal partial class RecordPatcher {
    /// <summary>
    /// Walks a buffer of tokens from offset up to end. For each token it reads the leading code
    /// byte and advances past the token by a fixed or computed width. Single-cell and area tokens
    /// can be rewritten in place when count rows are taken out of the span bounds describes. In
    /// that span, FirstX..LastX are compared with rows and FirstY..LastY with columns. A code not
    /// listed in the switch ends the walk early and leaves the rest of the buffer as it is.
    /// </summary>
    internal static void ShiftReferences(RangeBounds bounds, int count, Worksheet2 sheet, bool adjustRefs, byte[] data, int offset, int end) {
        // With nothing to shift, the buffer is left unchanged and is not walked at all.
        if (count == 0) {
            return;
        }
        // An offset of -1 means the buffer starts with its own 16-bit length, and the tokens
        // follow it. For example, a prefix of 10 gives tokens at 2 and end at 12.
        if (offset == -1) {
            offset = 2;
            end = System.BitConverter.ToUInt16(data, 0) + offset;
        }
        // Each case has to move offset by exactly the width of its token. If one is off, every
        // later code byte is read from the wrong place and may be misread or modified.
        while (offset < end) {
            byte token = data[offset];
            switch (token) {
                case 1:
                case 35:
                case 67:
                case 99:
                case 42:
                case 74:
                case 106:
                case 44:
                case 76:
                case 108:
                    offset += 5;
                    break;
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
                case 23: {
                    // The byte at offset+1 is a character count, and a nonzero byte at offset+2
                    // means two bytes per character. Length 5 skips 13 bytes when that byte is
                    // nonzero and 8 when it is zero.
                    byte length = data[offset + 1];
                    if (data[offset + 2] != 0) {
                        offset += (ushort)(length * 2 + 3);
                    } else {
                        offset += (ushort)(length + 3);
                    }
                    break;
                }
                case 24:
                    // The width of this code depends on the byte after it: 14 when that byte is
                    // 25, 6 when it is 29, and otherwise only the code byte itself.
                    if (data[offset + 1] == 25) {
                        offset += 14;
                    } else if (data[offset + 1] == 29) {
                        offset += 6;
                    } else {
                        offset++;
                    }
                    break;
                case 25: {
                    byte attributeType = data[offset + 1];
                    if (attributeType == 4) {
                        // For this attribute type the 16-bit value counts two-byte entries (one
                        // fewer than stored) after the 4-byte token, so both are skipped together.
                        ushort skip = System.BitConverter.ToUInt16(data, offset + 2);
                        // For example, a stored value of 3 moves offset forward by 12.
                        offset += skip * 2 + 6;
                    } else {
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
                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;
                case 31:
                case 45:
                case 77:
                case 109:
                    offset += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    offset += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    offset += 4;
                    break;
                case 36:
                case 68:
                case 100:
                    // When adjustRefs is false these tokens are only skipped. The row sits at
                    // offset+1 as two bytes and the column at offset+3. Only columns inside
                    // FirstY..LastY are affected. Rows before FirstX stay as they are.
                    if (adjustRefs) {
                        int row = System.BitConverter.ToUInt16(data, offset + 1);
                        byte column = data[offset + 3];
                        if (column >= bounds.FirstY && column <= bounds.LastY) {
                            if (row > bounds.LastX) {
                                // A row past the span moves up by count. With LastX 9, count 3 and
                                // row 12, the row becomes 9. Only the first two bytes of the int's
                                // encoding are written back.
                                row -= count;
                                System.Array.Copy(System.BitConverter.GetBytes(row), 0, data, offset + 1, 2);
                            } else if (row >= bounds.FirstX) {
                                // A row inside the span keeps its row and column, and its code
                                // byte is raised by 6 instead.
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        }
                    }
                    offset += 5;
                    break;
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    if (adjustRefs) {
                        // The area layout is first row at +1, last row at +3, first column at +5
                        // and last column at +7. The flags from ClipBounds decide between changing
                        // the code byte and rewriting the bounds.
                        int firstRow = System.BitConverter.ToUInt16(data, offset + 1);
                        byte firstColumn = data[offset + 5];
                        int lastRow = System.BitConverter.ToUInt16(data, offset + 3);
                        int lastColumn = data[offset + 7];
                        bool changed;
                        bool removed;
                        RangeBounds clipped = ClipBounds(bounds, count, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
                        if (removed) {
                            // Codes 43, 75 and 107 are left unchanged when removed, and the other
                            // area codes are raised by 6.
                            if (data[offset] != 43 && data[offset] != 75 && data[offset] != 107) {
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        } else if (changed) {
                            // Rows are written back only when they differ, and each is cast to 16
                            // bits. Columns are always stored again, truncated to one byte.
                            if (clipped.FirstX != firstRow) {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.FirstX), 0, data, offset + 1, 2);
                            }
                            if (clipped.LastX != lastRow) {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.LastX), 0, data, offset + 3, 2);
                            }
                            data[offset + 5] = (byte)clipped.FirstY;
                            data[offset + 7] = (byte)clipped.LastY;
                        }
                    }
                    offset += 9;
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
                case 57:
                case 89:
                case 121:
                case 60:
                case 92:
                case 124:
                    offset += 7;
                    break;
                case 58:
                case 90:
                case 122: {
                    // This branch runs whether or not adjustRefs is set. It acts only when kma
                    // returns, for the 16-bit index at offset+1, the same value as
                    // sheet.RowCount(). All other tokens of these codes are just skipped.
                    int sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount()) {
                        // Here the fields sit two bytes later than in the single-cell case above,
                        // with the row at +3 and the column at +5. A row past the span moves up by
                        // count, and a row inside it raises the code byte by 2.
                        int row = System.BitConverter.ToUInt16(data, offset + 3);
                        byte column = data[offset + 5];
                        if (column >= bounds.FirstY && column <= bounds.LastY) {
                            if (row > bounds.LastX) {
                                row -= count;
                                System.Array.Copy(System.BitConverter.GetBytes(row), 0, data, offset + 3, 2);
                            } else if (row >= bounds.FirstX) {
                                data[offset] = (byte)(data[offset] + 2);
                            }
                        }
                    }
                    offset += 7;
                    break;
                }
                case 59:
                case 91:
                case 123: {
                    int sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount()) {
                        // This layout is first row at +3, last row at +5, first column at +7 and
                        // last column at +9, and the token is 11 bytes wide.
                        int firstRow = System.BitConverter.ToUInt16(data, offset + 3);
                        byte firstColumn = data[offset + 7];
                        int lastRow = System.BitConverter.ToUInt16(data, offset + 5);
                        int lastColumn = data[offset + 9];
                        bool changed;
                        bool removed;
                        RangeBounds clipped = ClipBounds(bounds, count, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
                        if (removed) {
                            // A removed area raises its code byte by 2, and no code in this group
                            // is excluded.
                            data[offset] = (byte)(data[offset] + 2);
                        } else if (changed) {
                            if (clipped.FirstX != firstRow) {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.FirstX), 0, data, offset + 3, 2);
                            }
                            if (clipped.LastX != lastRow) {
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)clipped.LastX), 0, data, offset + 5, 2);
                            }
                            // As in the other area case, the columns are rewritten as single bytes
                            // whether or not ClipBounds changed them.
                            data[offset + 7] = (byte)clipped.FirstY;
                            data[offset + 9] = (byte)clipped.LastY;
                        }
                    }
                    offset += 11;
                    break;
                }
                case 61:
                case 93:
                case 125:
                    offset += 11;
                    break;
                // An unrecognised code returns right away, so the tokens after it are neither
                // skipped nor adjusted.
                default:
                    return;
            }
        }
    }
}
