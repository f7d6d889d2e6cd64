internal partial class RecordPatcher {
    /// <summary>
    /// Walks a token stream in place, advancing offset by each token's length, and for reference
    /// tokens adds delta to a one-byte Y operand that is at or past bounds.FirstY, capping the
    /// result at 255; the walk ends at end or at the first token value not listed below.
    /// </summary>
    internal static void PatchStream(RangeBounds bounds, int delta, Worksheet2 sheet, bool patchLocalRefs, byte[] data, int offset, int end, int reserved1, int reserved2, int reserved3, int reserved4) {
        // An offset of -1 means data begins with a 16-bit length, so the tokens start at byte 2
        // and end at length + 2; for a stored length of 10, offset becomes 2 and end 12.
        if (offset == -1) {
            offset = 2;
            end = System.BitConverter.ToUInt16(data, 0) + offset;
        }
        int sheetRef = 0;
        while (offset < end) {
            byte token = data[offset];
            switch (token) {
            case 1:
            case 36:
            case 68:
            case 100: {
                if (patchLocalRefs) {
                    // Layout here is a 16-bit X at +1 and a one-byte Y at +3, five bytes in all.
                    // With FirstY 4 and delta 3, a Y of 6 becomes 9, while a Y of 254 becomes 257
                    // and is stored as 255.
                    int x = System.BitConverter.ToUInt16(data, offset + 1);
                    int value = data[offset + 3];
                    if (x >= bounds.FirstX && x <= bounds.LastX && value >= bounds.FirstY) {
                        value += delta;
                        // Capped at 255 like the area cases below, so the byte cannot wrap.
                        if (value > 255) {
                            value = 255;
                        }
                        data[offset + 3] = (byte)value;
                    }
                }
                offset += 5;
                break;
            }
            // Tokens with no operands, so only the token byte is skipped.
            case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
            case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
            case 19: case 20: case 21: case 22:
                offset++;
                break;
            case 23: {
                // A length byte at +1 and a flag byte at +2 follow the token; a nonzero flag means
                // two bytes per unit. With length 5 the skip is 13 bytes when the flag is set and
                // 8 when it is clear.
                byte length = data[offset + 1];
                if (data[offset + 2] != 0) {
                    offset += (ushort)(length * 2 + 3);
                } else {
                    offset += (ushort)(length + 3);
                }
                break;
            }
            case 24:
                // The byte after the token picks the length: 25 gives 14 bytes and 29 gives 6; any
                // other value skips only the token byte, so the following byte is read as the next
                // token.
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
                // Attribute 4 carries a 16-bit count followed by count + 1 two-byte entries, so the
                // skip is size * 2 + 6 instead of the fixed 4.
                if (attribute == 4) {
                    // With a count of 3 the skip is 3 * 2 + 6 = 12 bytes.
                    ushort size = System.BitConverter.ToUInt16(data, offset + 2);
                    offset += size * 2 + 6;
                } else {
                    offset += 4;
                }
                break;
            }
            // Each of these cases only skips its token: the advance must equal the token's full
            // length, or every later token is read from the wrong position.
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
            case 37:
            case 43:
            case 69:
            case 75:
            case 101:
            case 107: {
                if (patchLocalRefs) {
                    // The area layout has an X span at +1 and +3 and two Y bytes at +5 and +7,
                    // nine bytes in all. It is patched only when the whole X span lies inside
                    // bounds, and each Y end is tested alone, so with FirstY 4 and delta 2 the Ys
                    // 2 and 6 become 2 and 8.
                    int first = System.BitConverter.ToUInt16(data, offset + 1);
                    int last = System.BitConverter.ToUInt16(data, offset + 3);
                    if (bounds.FirstX <= first && bounds.LastX >= last) {
                        int value = data[offset + 5];
                        if (value >= bounds.FirstY) {
                            value += delta;
                            if (value > 255) {
                                value = 255;
                            }
                            data[offset + 5] = (byte)value;
                        }
                        value = data[offset + 7];
                        if (value >= bounds.FirstY) {
                            value += delta;
                            if (value > 255) {
                                value = 255;
                            }
                            data[offset + 7] = (byte)value;
                        }
                    }
                }
                offset += 9;
                break;
            }
            case 58:
            case 90:
            case 122: {
                // A 16-bit sheet reference at +1 shifts the single-reference layout by two bytes,
                // seven bytes in all. The token is patched only when the reference resolves to the
                // value of sheet.RowCount(), whatever patchLocalRefs says.
                sheetRef = System.BitConverter.ToUInt16(data, offset + 1);
                if (sheet.Records().ExternSheets().GetSheetIndex(sheetRef) == sheet.RowCount()) {
                    int x = System.BitConverter.ToUInt16(data, offset + 3);
                    int value = data[offset + 5];
                    if (x >= bounds.FirstX && x <= bounds.LastX && value >= bounds.FirstY) {
                        value += delta;
                        if (value > 255) {
                            value = 255;
                        }
                        data[offset + 5] = (byte)value;
                    }
                }
                offset += 7;
                break;
            }
            case 59:
            case 91:
            case 123: {
                // This is the area form of the sheet-qualified token, with X at +3 and +5 and Y at
                // +7 and +9, eleven bytes in all; it uses the same sheet test as above.
                sheetRef = System.BitConverter.ToUInt16(data, offset + 1);
                if (sheet.Records().ExternSheets().GetSheetIndex(sheetRef) == sheet.RowCount()) {
                    int first = System.BitConverter.ToUInt16(data, offset + 3);
                    int last = System.BitConverter.ToUInt16(data, offset + 5);
                    if (bounds.FirstX <= first && bounds.LastX >= last) {
                        int value = data[offset + 7];
                        if (value >= bounds.FirstY) {
                            value += delta;
                            if (value > 255) {
                                value = 255;
                            }
                            data[offset + 7] = (byte)value;
                        }
                        value = data[offset + 9];
                        if (value >= bounds.FirstY) {
                            value += delta;
                            if (value > 255) {
                                value = 255;
                            }
                            data[offset + 9] = (byte)value;
                        }
                    }
                }
                offset += 11;
                break;
            }
            default:
                // An unlisted token has no known length, so the walk stops here and nothing after
                // it is patched.
                return;
            }
        }
    }

    /// <summary>
    /// Compares a removed range with the target rectangle firstX..lastX by firstY..lastY and
    /// returns what remains of the target. The Y extent is checked first, then X; the result stays
    /// all zero unless changed is set, and removed means nothing remains.
    /// </summary>
    internal static RangeBounds ClipBounds(RangeBounds range, int delta, int firstX, int firstY, int lastX, int lastY, out bool changed, out bool removed) {
        RangeBounds result = default(RangeBounds);
        changed = false;
        removed = false;
        // The range lies wholly past lastY, so the target is left as it is.
        if (range.FirstY > lastY) {
            return result;
        }
        // The range starts inside the target's Y span. The target is trimmed only when the range
        // spans every X of the target and reaches lastY. For target Y 2..10 and range Y 6..12 the
        // result is Y 2..5.
        if (range.FirstY > firstY) {
            if (range.LastY < lastY || range.FirstX > firstX || range.LastX < lastX) {
                return result;
            }
            changed = true;
            result.FirstX = firstX;
            result.LastX = lastX;
            result.FirstY = firstY;
            result.LastY = range.FirstY - 1;
            return result;
        }
        // The range lies wholly before firstY, so the target is not changed.
        if (range.LastY < firstY) {
            return result;
        }
        // The range starts at or before firstY and ends inside the span. If it covers every X, the
        // target keeps range.LastY + 1..lastY.
        if (range.LastY < lastY) {
            if (range.FirstX > firstX || range.LastX < lastX) {
                return result;
            }
            changed = true;
            result.FirstX = firstX;
            result.LastX = lastX;
            result.FirstY = range.LastY + 1;
            result.LastY = lastY;
            return result;
        }
        // Past this point the range covers all of the target's Y span. When it lies wholly before
        // firstX, the target shifts back by delta: X 10..12 with delta 3 becomes 7..9.
        if (range.LastX < firstX) {
            changed = true;
            result.FirstX = firstX - delta;
            result.LastX = lastX - delta;
            result.FirstY = firstY;
            result.LastY = lastY;
            return result;
        }
        // The range ends inside the X span, so the start becomes the smaller of firstX and
        // range.FirstX and the end shrinks by delta.
        if (range.LastX < lastX) {
            changed = true;
            if (range.FirstX > firstX) {
                result.FirstX = firstX;
            } else {
                result.FirstX = range.FirstX;
            }
            result.LastX = lastX - delta;
            result.FirstY = firstY;
            result.LastY = lastY;
            return result;
        }
        // The range covers the whole target in both directions, so nothing of the target is left.
        if (range.FirstX <= firstX) {
            removed = true;
            return result;
        }
        if (range.FirstX > lastX) {
            return result;
        }
        // The range starts inside the X span and runs past lastX, so the target keeps
        // firstX..range.FirstX - 1.
        changed = true;
        result.FirstX = firstX;
        result.LastX = range.FirstX - 1;
        result.FirstY = firstY;
        result.LastY = lastY;
        return result;
    }

    /// <summary>
    /// Follows the same steps as ClipBounds with the X and Y roles exchanged: it trims on X first,
    /// then shifts or shrinks by delta on Y. Its flags and all-zero default result mean the same.
    /// </summary>
    internal static RangeBounds InsetBounds(RangeBounds range, int delta, int firstX, int firstY, int lastX, int lastY, out bool changed, out bool removed) {
        RangeBounds result = default(RangeBounds);
        changed = false;
        removed = false;
        if (range.FirstX > lastX) {
            return result;
        }
        if (range.FirstX > firstX) {
            // The range starts inside the X span and reaches past lastX; if it spans every Y, the
            // target keeps firstX..range.FirstX - 1.
            if (range.LastX < lastX || range.FirstY > firstY || range.LastY < lastY) {
                return result;
            }
            changed = true;
            result.FirstX = firstX;
            result.LastX = range.FirstX - 1;
            result.FirstY = firstY;
            result.LastY = lastY;
            return result;
        }
        if (range.LastX < firstX) {
            return result;
        }
        if (range.LastX < lastX) {
            if (range.FirstY > firstY || range.LastY < lastY) {
                return result;
            }
            changed = true;
            result.FirstX = range.LastX + 1;
            result.LastX = lastX;
            result.FirstY = firstY;
            result.LastY = lastY;
            return result;
        }
        // The range covers the whole X span and lies wholly before firstY, so the target moves
        // back by delta: Y 5..8 with delta 2 becomes 3..6.
        if (range.LastY < firstY) {
            changed = true;
            result.FirstX = firstX;
            result.LastX = lastX;
            result.FirstY = firstY - delta;
            result.LastY = lastY - delta;
            return result;
        }
        // The range ends inside the Y span, so the start becomes the smaller of firstY and
        // range.FirstY and lastY drops by delta.
        if (range.LastY < lastY) {
            changed = true;
            result.FirstX = firstX;
            result.LastX = lastX;
            if (range.FirstY > firstY) {
                result.FirstY = firstY;
            } else {
                result.FirstY = range.FirstY;
            }
            result.LastY = lastY - delta;
            return result;
        }
        if (range.FirstY <= firstY) {
            removed = true;
            return result;
        }
        if (range.FirstY > lastY) {
            return result;
        }
        // The range starts inside the Y span and runs past lastY, so only firstY..range.FirstY - 1
        // is left.
        changed = true;
        result.FirstX = firstX;
        result.LastX = lastX;
        result.FirstY = firstY;
        result.LastY = range.FirstY - 1;
        return result;
    }
}
