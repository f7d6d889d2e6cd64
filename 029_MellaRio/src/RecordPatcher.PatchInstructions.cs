/*
 * Walks a byte stream of tokens in place, using each token byte to decide how many bytes to skip,
 * and rewrites the cell coordinates embedded in some tokens so that references into a source
 * rectangle point at the same cells shifted to a target position. A reference that lies outside
 * the source but inside the target rectangle keeps its coordinates, and its token byte is raised
 * instead. Tokens that carry a sheet index are patched only when that index passes a check against
 * the given sheet; the others are patched only when patchLocal is true. The walk stops at end, or
 * stops early on any token byte that has no size listed here.
 */
using System;

internal partial class RecordPatcher {
    internal static void PatchInstructions(RangeBounds source, int targetX, int targetY, Worksheet2 sheet, bool patchLocal, byte[] data, int offset, int end) {
        int x;
        byte y;
        int sheetIndex, lastX, lastY;
        byte length;
        int x2, y2;
        byte token, attr;
        ushort skip;

        // An offset of -1 means the buffer starts with a two-byte length read by
        // BitConverter.ToUInt16, so the tokens begin at byte 2 and end length bytes later; a
        // length of 20 gives end 22.
        if (offset == -1) {
            offset = 2;
            end = (System.BitConverter.ToUInt16(data, 0) + offset);
        }

        sheetIndex = 0;
        // lastX and lastY are the inclusive far corner of a target rectangle the same size as the
        // source. With source X 2..4, Y 1..3 and target (10, 5), this gives lastX = 10 + 4 - 2 =
        // 12 and lastY = 5 + 3 - 1 = 7.
        lastX = targetX + source.LastX - source.FirstX;
        lastY = targetY + source.LastY - source.FirstY;

        // Each pass reads the token at offset and advances by that token's full size, token byte
        // included. The loop has no bounds check against end inside a token, so sizes here must
        // match the stream exactly or later tokens are misread.
        for (; offset < end; ) {
            token = data[offset];

            switch (token) {
                case 1:
                case 2:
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
                    offset += 1;
                    break;

                case 23:
                    // The byte after the length is a flag: when it is nonzero each unit takes two
                    // bytes. Length 5 with the flag set skips 5 * 2 + 3 = 13 bytes, and with the
                    // flag clear it skips 5 + 3 = 8.
                    length = data[offset + 1];

                    if (data[offset + 2] != 0) {
                        offset += ((ushort)((length * 2) + 3));
                    } else {
                        offset += ((ushort)(length + 3));
                    }
                    break;

                case 24:
                    // The size of this token depends on the byte that follows it: 25 gives 14
                    // bytes, 29 gives 6, and any other value advances past the token byte alone.
                    if (data[offset + 1] == 25) {
                        offset += 14;
                    } else if (data[offset + 1] == 29) {
                        offset += 6;
                    } else {
                        offset += 1;
                    }
                    break;

                case 25:
                    attr = data[offset + 1];

                    // Only attribute 4 carries a variable-length payload: 4 header bytes plus a
                    // table of count + 1 two-byte entries are skipped. Every other attribute takes
                    // a fixed 4 bytes.
                    if (attr == 4) {
                        // A count of 3 skips (3 + 1) * 2 + 4 = 12 bytes.
                        skip = System.BitConverter.ToUInt16(data, offset + 2);
                        offset += (skip + 1) * 2 + 4;
                        break;
                    }

                    offset += 4;
                    break;

                case 28:
                case 29:
                    offset += 2;
                    break;

                // Each fixed-size group below advances by the token byte plus its payload, so 3
                // means the token and two more bytes.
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
                case 43:
                case 45:
                case 75:
                case 77:
                case 107:
                case 109:
                    offset += 9;
                    break;

                case 61:
                case 93:
                case 125:
                    offset += 11;
                    break;

                case 36:
                case 68:
                case 100:
                    // When patchLocal is false these single-cell tokens are stepped over
                    // unchanged.
                    if (!patchLocal) {
                        offset += 5;
                        break;
                    }

                    // Layout: x is two bytes at offset + 1 and y is one byte at offset + 3.
                    x = System.BitConverter.ToUInt16(data, offset + 1);
                    y = data[offset + 3];

                    // A cell inside the source is moved by the source-to-target shift. With the
                    // numbers above, (3, 2) becomes (10 + 3 - 2, 5 + 2 - 1) = (11, 6). The new x
                    // is written back in BitConverter byte order.
                    if (x >= source.FirstX && x <= source.LastX && y >= source.FirstY && y <= source.LastY) {
                        x = targetX + x - source.FirstX;
                        y = ((byte)(targetY + y - source.FirstY));
                        Array.Copy(BitConverter.GetBytes((ushort)x), 0, data, offset + 1, 2);
                        data[offset + 3] = y;
                    } else if (x >= targetX && x <= lastX && y >= targetY && y <= lastY) {
                        data[offset] = ((byte)(data[offset] + 6));
                    }

                    offset += 5;
                    break;

                case 37:
                case 69:
                case 101:
                    if (!patchLocal) {
                        offset += 9;
                        break;
                    }

                    // Layout: x is at offset + 1, x2 at offset + 3 (two bytes each), y at offset +
                    // 5 and y2 at offset + 7 (one byte each).
                    x = System.BitConverter.ToUInt16(data, offset + 1);
                    y = data[offset + 5];
                    x2 = System.BitConverter.ToUInt16(data, offset + 3);
                    y2 = data[offset + 7];

                    // The range counts as inside the source only when its first corner is at or
                    // past the source's first corner and its second corner is at or before the
                    // source's last corner. Both corners are then shifted by the same amount.
                    if (x >= source.FirstX && x2 <= source.LastX && y >= source.FirstY && y2 <= source.LastY) {
                        x = targetX + x - source.FirstX;
                        y = ((byte)(targetY + y - source.FirstY));
                        Array.Copy(BitConverter.GetBytes((ushort)x), 0, data, offset + 1, 2);
                        data[offset + 5] = y;
                        x2 = targetX + x2 - source.FirstX;
                        y2 = ((byte)(targetY + y2 - source.FirstY));
                        Array.Copy(BitConverter.GetBytes((ushort)x2), 0, data, offset + 3, 2);
                        data[offset + 7] = ((byte)y2);
                    } else if (x >= targetX && x2 <= lastX && y >= targetY && y2 <= lastY) {
                        data[offset] = ((byte)(data[offset] + 6));
                    }

                    offset += 9;
                    break;

                case 58:
                case 90:
                case 122:
                    // These tokens start with a two-byte sheet index at offset + 1, and their
                    // coordinates follow it.
                    sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);

                    // The token is patched only when kma for this index returns sheet.RowCount();
                    // otherwise its 7 bytes are skipped unchanged.
                    if (sheet.Records().rgr().kma(sheetIndex) != sheet.RowCount()) {
                        offset += 7;
                        break;
                    }

                    // Same single-cell shift as the local form, but with x at offset + 3 and y at
                    // offset + 5.
                    x = System.BitConverter.ToUInt16(data, offset + 3);
                    y = data[offset + 5];

                    if (x >= source.FirstX && x <= source.LastX && y >= source.FirstY && y <= source.LastY) {
                        x = targetX + x - source.FirstX;
                        y = ((byte)(targetY + y - source.FirstY));
                        Array.Copy(BitConverter.GetBytes((ushort)x), 0, data, offset + 3, 2);
                        data[offset + 5] = y;
                    } else if (x >= targetX && x <= lastX && y >= targetY && y <= lastY) {
                        // In this form a cell found in the target rectangle raises the token byte
                        // by 2, not 6.
                        data[offset] = ((byte)(data[offset] + 2));
                    }

                    offset += 7;
                    break;

                case 59:
                case 91:
                case 123:
                    sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);

                    if (sheet.Records().rgr().kma(sheetIndex) != sheet.RowCount()) {
                        offset += 11;
                        break;
                    }

                    // Layout after the sheet index: x at offset + 3, x2 at offset + 5, y at offset
                    // + 7 and y2 at offset + 9.
                    x = System.BitConverter.ToUInt16(data, offset + 3);
                    y = data[offset + 7];
                    x2 = System.BitConverter.ToUInt16(data, offset + 5);
                    y2 = data[offset + 9];

                    if (x >= source.FirstX && x2 <= source.LastX && y >= source.FirstY && y2 <= source.LastY) {
                        x = targetX + x - source.FirstX;
                        y = ((byte)(targetY + y - source.FirstY));
                        Array.Copy(BitConverter.GetBytes((ushort)x), 0, data, offset + 3, 2);
                        data[offset + 7] = y;
                        x2 = targetX + x2 - source.FirstX;
                        y2 = ((byte)(targetY + y2 - source.FirstY));
                        Array.Copy(BitConverter.GetBytes((ushort)x2), 0, data, offset + 5, 2);
                        data[offset + 9] = ((byte)y2);
                    } else if (x >= targetX && x2 <= lastX && y >= targetY && y2 <= lastY) {
                        // As in the single-cell form with a sheet index, a range inside the target
                        // rectangle raises the token byte by 2.
                        data[offset] = ((byte)(data[offset] + 2));
                    }

                    offset += 11;
                    break;

                case 26:
                case 27:
                case 46:
                case 47:
                case 48:
                case 49:
                case 50:
                case 51:
                case 52:
                case 53:
                case 54:
                case 55:
                case 56:
                case 62:
                case 63:
                case 78:
                case 79:
                case 80:
                case 81:
                case 82:
                case 83:
                case 84:
                case 85:
                case 86:
                case 87:
                case 88:
                case 94:
                case 95:
                case 110:
                case 111:
                case 112:
                case 113:
                case 114:
                case 115:
                case 116:
                case 117:
                case 118:
                case 119:
                case 120:
                // Listed token bytes and any value not matched above end the walk at once. The
                // remaining bytes up to end are left unchanged.
                default:
                    return;
            }
        }
    }
}
