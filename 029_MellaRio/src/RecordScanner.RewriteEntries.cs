/*
 * Walks a stream of one-byte tokens, each followed by operands whose size depends on the token,
 * and either relocates the cell references it finds or looks for certain tokens. RewriteEntries
 * edits data in place. References that fall inside the source rectangle in bounds are shifted so
 * that the rectangle lands at targetX, targetY. References that fall only inside the destination
 * rectangle have their token byte raised to another token of the same length. ValidateEntries
 * makes the same walk without writing and reports whether one of six tokens appears before an
 * unrecognised token or the end. Each walk relies on every step size being right, because one
 * wrong step misaligns every later token.
 */
using System;

internal partial class RecordScanner
{
    /// <summary>
    /// Rewrites references between pos and end in place; a pos of -1 means the whole stream, whose
    /// byte length is stored as a 32-bit integer at offset 0. Plain and area references are handled
    /// only when rewriteLocal is set, while sheet-qualified references are tested against the sheet
    /// instead.
    /// </summary>
    internal static void RewriteEntries(RangeBounds bounds, int targetX, int targetY, Worksheet2 sheet, bool rewriteLocal, byte[] data, int pos, int end)
    {
        // With pos -1 the tokens start right after the 4-byte length, so end is that length plus
        // 4; for example, a stored length of 20 gives pos 4 and end 24.
        if (pos == -1)
        {
            pos = 4;
            end = BitConverter.ToInt32(data, 0) + pos;
        }

        // lastX and lastY close the destination rectangle: with bounds x 2..5, y 1..3 and target
        // (10, 20), lastX is 10 + 5 - 2 = 13 and lastY is 20 + 3 - 1 = 22.
        int lastX = targetX + bounds.LastX - bounds.FirstX;
        int lastY = targetY + bounds.LastY - bounds.FirstY;

        // Each case moves pos past the token byte and its operands; no case checks that a token's
        // operands stay within end.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;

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
                    pos += 5;
                    break;

                case 1: case 2:
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                case 42: case 44: case 74: case 76: case 106: case 108:
                case 57: case 89: case 121:
                    pos += 7;
                    break;

                case 31:
                case 60: case 92: case 124:
                    pos += 9;
                    break;

                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    pos += 13;
                    break;

                case 32: case 64: case 96:
                case 61: case 93: case 125:
                    pos += 15;
                    break;

                // The two bytes after the token give a count of two-byte units, so a count of 5
                // moves pos by 5 * 2 + 3 = 13: the token, the count, then the units.
                case 23:
                    {
                        int length = BitConverter.ToUInt16(data, pos + 1);
                        pos += length * 2 + 3;
                        break;
                    }

                // The step depends on the byte that follows: 25 gives 14 bytes, 29 gives 6, and
                // anything else gives only the token byte.
                case 24:
                    if (data[pos + 1] == 25)
                    {
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        pos += 6;
                    }
                    else
                    {
                        pos++;
                    }
                    break;

                case 25:
                    {
                        byte attribute = data[pos + 1];
                        // Only attribute 4 carries a variable-length tail of count + 1 two-byte
                        // entries, the count being in the next two bytes; every other attribute
                        // token is a fixed four bytes.
                        if (attribute == 4)
                        {
                            ushort length = BitConverter.ToUInt16(data, pos + 2);
                            // For example, a count of 2 moves pos by 2 * 2 + 6 = 10.
                            pos += length * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                        break;
                    }

                case 36: case 68: case 100:
                    {
                        // When rewriteLocal is false, these tokens are left unchanged but are
                        // still stepped over as seven bytes.
                        if (rewriteLocal)
                        {
                            int x = BitConverter.ToInt32(data, pos + 1);
                            int y = ReferenceCodec.ReadUInt14(data, pos + 5);
                            // A reference inside the source rectangle moves by the rectangle's
                            // offset: with the numbers above, x 4, y 2 becomes 10 + 4 - 2 = 12 and
                            // 20 + 2 - 1 = 21.
                            if (x >= bounds.FirstX && x <= bounds.LastX && y >= bounds.FirstY && y <= bounds.LastY)
                            {
                                x = targetX + x - bounds.FirstX;
                                y = targetY + y - bounds.FirstY;
                                ReferenceCodec.WriteInt32Offset(data, pos + 1, x, 0, false, false);
                                ReferenceCodec.WriteShortOffset(data, pos + 5, y, 0, false, false);
                            }
                            else if (x >= targetX && x <= lastX && y >= targetY && y <= lastY)
                            {
                                // A reference outside the source but inside the destination gets
                                // its token raised by 6 (36 to 42, 68 to 74, 100 to 106). The walk
                                // also steps over those tokens as seven bytes, so the stream keeps
                                // its length.
                                data[pos] = (byte)(data[pos] + 6);
                            }
                        }
                        pos += 7;
                        break;
                    }

                case 37: case 69: case 101:
                    {
                        if (rewriteLocal)
                        {
                            int x1 = BitConverter.ToInt32(data, pos + 1);
                            int y1 = ReferenceCodec.ReadUInt14(data, pos + 9);
                            int x2 = BitConverter.ToInt32(data, pos + 5);
                            int y2 = ReferenceCodec.ReadUInt14(data, pos + 11);
                            // An area moves only when its first corner is at or after the source's
                            // first column and row and its second corner is at or before the last;
                            // both corners then shift by the same offsets.
                            if (x1 >= bounds.FirstX && x2 <= bounds.LastX && y1 >= bounds.FirstY && y2 <= bounds.LastY)
                            {
                                x1 = targetX + x1 - bounds.FirstX;
                                y1 = targetY + y1 - bounds.FirstY;
                                ReferenceCodec.WriteInt32Offset(data, pos + 1, x1, 0, false, false);
                                ReferenceCodec.WriteShortOffset(data, pos + 9, y1, 0, false, false);
                                x2 = targetX + x2 - bounds.FirstX;
                                y2 = targetY + y2 - bounds.FirstY;
                                ReferenceCodec.WriteInt32Offset(data, pos + 5, x2, 0, false, false);
                                ReferenceCodec.WriteShortOffset(data, pos + 11, y2, 0, false, false);
                            }
                            else if (x1 >= targetX && x2 <= lastX && y1 >= targetY && y2 <= lastY)
                            {
                                // The token becomes 43, 75 or 107, which are also stepped over as
                                // thirteen bytes.
                                data[pos] = (byte)(data[pos] + 6);
                            }
                        }
                        pos += 13;
                        break;
                    }

                case 58: case 90: case 122:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                        // Sheet-qualified references are considered only when kma of the stored
                        // sheet index, reached through the sheet's records, equals
                        // sheet.RowCount(); rewriteLocal plays no part here.
                        if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
                        {
                            // The coordinates sit two bytes further on than in the plain form,
                            // after the two-byte sheet index.
                            int x = BitConverter.ToInt32(data, pos + 3);
                            int y = ReferenceCodec.ReadUInt14(data, pos + 7);
                            if (x >= bounds.FirstX && x <= bounds.LastX && y >= bounds.FirstY && y <= bounds.LastY)
                            {
                                x = targetX + x - bounds.FirstX;
                                y = targetY + y - bounds.FirstY;
                                ReferenceCodec.WriteInt32Offset(data, pos + 3, x, 0, false, false);
                                ReferenceCodec.WriteShortOffset(data, pos + 7, y, 0, false, false);
                            }
                            else if (x >= targetX && x <= lastX && y >= targetY && y <= lastY)
                            {
                                // The raise here is 2, turning 58, 90 and 122 into 60, 92 and 124,
                                // which are also nine bytes long, so later tokens stay aligned.
                                data[pos] = (byte)(data[pos] + 2);
                            }
                        }
                        pos += 9;
                        break;
                    }

                case 59: case 91: case 123:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                        if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
                        {
                            int x1 = BitConverter.ToInt32(data, pos + 3);
                            int y1 = ReferenceCodec.ReadUInt14(data, pos + 11);
                            int x2 = BitConverter.ToInt32(data, pos + 7);
                            int y2 = ReferenceCodec.ReadUInt14(data, pos + 13);
                            // As with plain areas, only the first corner is checked against the
                            // first row and column, and only the second corner against the last.
                            if (x1 >= bounds.FirstX && x2 <= bounds.LastX && y1 >= bounds.FirstY && y2 <= bounds.LastY)
                            {
                                x1 = targetX + x1 - bounds.FirstX;
                                y1 = targetY + y1 - bounds.FirstY;
                                ReferenceCodec.WriteInt32Offset(data, pos + 3, x1, 0, false, false);
                                ReferenceCodec.WriteShortOffset(data, pos + 11, y1, 0, false, false);
                                x2 = targetX + x2 - bounds.FirstX;
                                y2 = targetY + y2 - bounds.FirstY;
                                ReferenceCodec.WriteInt32Offset(data, pos + 7, x2, 0, false, false);
                                ReferenceCodec.WriteShortOffset(data, pos + 13, y2, 0, false, false);
                            }
                            else if (x1 >= targetX && x2 <= lastX && y1 >= targetY && y2 <= lastY)
                            {
                                // 59, 91 and 123 become 61, 93 and 125, which are still fifteen
                                // bytes long.
                                data[pos] = (byte)(data[pos] + 2);
                            }
                        }
                        pos += 15;
                        break;
                    }

                default:
                    // An unrecognised token ends the walk at once, so every token after it is left
                    // unchanged.
                    return;
            }
        }
    }

    /// <summary>
    /// Scans the same kind of token stream without changing it and returns true as soon as it
    /// reaches token 44, 45, 76, 77, 108 or 109; a pos of -1 again means the whole length-prefixed
    /// stream.
    /// </summary>
    internal static bool ValidateEntries(byte[] data, int pos, int end)
    {
        if (pos == -1)
        {
            pos = 4;
            end = BitConverter.ToInt32(data, 0) + pos;
        }

        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;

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
                    pos += 5;
                    break;

                // Reference and area tokens are stepped over by the same sizes RewriteEntries
                // uses, without reading their operands.
                case 1: case 2:
                case 36: case 68: case 100:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 57: case 89: case 121:
                    pos += 7;
                    break;

                case 31:
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    pos += 9;
                    break;

                case 37: case 69: case 101:
                case 43: case 75: case 107:
                    pos += 13;
                    break;

                case 32: case 64: case 96:
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    pos += 15;
                    break;

                case 23:
                    {
                        int length = BitConverter.ToUInt16(data, pos + 1);
                        pos += length * 2 + 3;
                        break;
                    }

                case 25:
                    {
                        byte attribute = data[pos + 1];
                        if (attribute == 4)
                        {
                            ushort length = BitConverter.ToUInt16(data, pos + 2);
                            pos += length * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                        break;
                    }

                case 44: case 45: case 76: case 77: case 108: case 109:
                    return true;

                default:
                    // Any token not listed, including 24, 38 and 39, stops the scan with false.
                    return false;
            }
        }
        // Reaching end without meeting one of the six tokens also yields false, and an empty range
        // where pos equals end returns false straight away.
        return false;
    }
}
