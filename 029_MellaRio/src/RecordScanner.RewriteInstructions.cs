/*
 * Walks a buffer of byte-coded tokens in place, stepping past each one by a width fixed by its
 * code or read from its own bytes, and rewrites the stored row numbers of certain tokens when rows
 * at or after startRow move by rowShift. Plain row fields are shifted and clamped directly. Other
 * changes go through AdvanceWithinLimit and TrySpanRange, which adjust the rows by reference. When
 * one of those returns true, the token's code byte is changed instead of its row bytes. Rows in
 * some token groups are decoded against sourceRow and written back against targetRow.
 */
using System;

internal partial class RecordScanner
{
    internal static void RewriteInstructions(Worksheet2 sheet, bool updateLocal, int startRow, int rowShift, int sourceRow, int targetRow, int offset, int end, byte[] data)
    {
        // Highest row index allowed here: shifted rows are clamped to it, and it also serves as
        // the upper end of the full-span check.
        const int MaxRow = 1048575;

        // An offset of -1 means the token bytes follow a 32-bit length prefix at data[0]. For
        // example, a prefix of 20 makes the walk cover bytes 4 through 23.
        if (offset == -1)
        {
            offset = 4;
            end = offset + BitConverter.ToInt32(data, 0);
        }

        // Each branch must advance offset by its token's full width. A wrong width would make the
        // next iteration read from the middle of a token.
        while (offset < end)
        {
            // The code byte alone decides which branch runs and how many bytes are consumed. The
            // first and last locals are reused across branches.
            byte token = data[offset];
            int first;
            int last;
            switch (token)
            {
                case 1:
                case 2:
                    if (updateLocal)
                    {
                        // The row is a 32-bit value right after the code byte. Only rows at or
                        // after startRow move. For example, 100 with startRow 50 and rowShift 10
                        // becomes 110, while 1048570 with rowShift 10 would give 1048580 and is
                        // clamped to MaxRow.
                        first = BitConverter.ToInt32(data, offset + 1);
                        if (first >= startRow)
                        {
                            first += rowShift;
                            if (first > MaxRow)
                                first = MaxRow;
                            ReferenceCodec.WriteInt32Offset(data, offset + 1, first, 0, false, false);
                        }
                    }
                    // The width is seven bytes whether or not updateLocal is set, so tokens that
                    // are not rewritten are still stepped over correctly.
                    offset += 7;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    // These codes are a single byte with no operand.
                    offset++;
                    break;

                case 23:
                    {
                        // The width comes from a 16-bit count at offset+1, taken as two bytes per
                        // unit plus three header bytes. A count of 5 advances offset by 13.
                        int length = BitConverter.ToUInt16(data, offset + 1);
                        offset += length * 2 + 3;
                    }
                    break;

                case 24:
                    // The following byte picks the width: 25 gives 14 bytes, 29 gives 6, and
                    // anything else consumes only the code byte.
                    if (data[offset + 1] == 25)
                        offset += 14;
                    else if (data[offset + 1] == 29)
                        offset += 6;
                    else
                        offset++;
                    break;

                case 25:
                    {
                        byte attribute = data[offset + 1];
                        if (attribute == 4)
                        {
                            // When the attribute byte is 4, a 16-bit value at offset+4 adds to the
                            // base width of four. A value of 8 advances offset by 12.
                            ushort skip = BitConverter.ToUInt16(data, offset + 4);
                            offset += skip + 4;
                        }
                        else
                        {
                            offset += 4;
                        }
                    }
                    break;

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
                    if (updateLocal)
                    {
                        first = BitConverter.ToInt32(data, offset + 1);
                        // AdvanceWithinLimit adjusts first by reference. A true result raises the
                        // code byte by 6 and leaves the row bytes untouched; otherwise the
                        // adjusted row is written back over the old one.
                        if (AdvanceWithinLimit(startRow, rowShift, ref first, MaxRow))
                            data[offset] = (byte)(data[offset] + 6);
                        else
                            ReferenceCodec.WriteInt32Offset(data, offset + 1, first, 0, false, false);
                    }
                    offset += 7;
                    break;

                case 37:
                case 69:
                case 101:
                    if (updateLocal)
                    {
                        first = BitConverter.ToInt32(data, offset + 1);
                        last = BitConverter.ToInt32(data, offset + 5);
                        // A pair running from 0 to MaxRow covers every row, so it is left exactly
                        // as stored.
                        if (first != 0 || last != MaxRow)
                        {
                            // Both bounds are adjusted together by TrySpanRange. A true result
                            // raises the code byte by 6; otherwise both new bounds are written at
                            // offset+1 and offset+5.
                            if (TrySpanRange(startRow, rowShift, ref first, ref last, MaxRow))
                            {
                                data[offset] = (byte)(data[offset] + 6);
                            }
                            else
                            {
                                ReferenceCodec.WriteInt32Offset(data, offset + 1, first, 0, false, false);
                                ReferenceCodec.WriteInt32Offset(data, offset + 5, last, 0, false, false);
                            }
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
                case 74:
                case 106:
                    offset += 7;
                    break;

                case 43:
                case 75:
                case 107:
                    offset += 13;
                    break;

                case 44:
                case 76:
                case 108:
                    if (updateLocal)
                    {
                        // The high bit of the byte at offset+6 marks how the row is stored. That
                        // byte is also passed to DecodeRow20 to turn the stored value into a row
                        // based on sourceRow.
                        bool firstRelative = IsHighBitSet(data[offset + 6]);
                        first = ReferenceCodec.DecodeRow20(data, offset + 1, sourceRow, data[offset + 6]);
                        if (AdvanceWithinLimit(startRow, rowShift, ref first, MaxRow))
                            data[offset] = (byte)(data[offset] - 2);
                        else
                            ReferenceCodec.WriteInt32Offset(data, offset + 1, first, targetRow, !firstRelative, true);
                    }
                    offset += 7;
                    break;

                case 45:
                case 77:
                case 109:
                    if (updateLocal)
                    {
                        // Each bound has its own flag byte, at offset+10 and offset+12, so the two
                        // rows are decoded and written back independently.
                        bool firstRelative = IsHighBitSet(data[offset + 10]);
                        bool lastRelative = IsHighBitSet(data[offset + 12]);
                        first = ReferenceCodec.DecodeRow20(data, offset + 1, sourceRow, data[offset + 10]);
                        last = ReferenceCodec.DecodeRow20(data, offset + 5, sourceRow, data[offset + 12]);
                        if (TrySpanRange(startRow, rowShift, ref first, ref last, MaxRow))
                        {
                            data[offset] = (byte)(data[offset] - 2);
                        }
                        else
                        {
                            ReferenceCodec.WriteInt32Offset(data, offset + 1, first, targetRow, !firstRelative, true);
                            ReferenceCodec.WriteInt32Offset(data, offset + 5, last, targetRow, !lastRelative, true);
                        }
                    }
                    offset += 13;
                    break;

                case 57:
                case 89:
                case 121:
                    offset += 7;
                    break;

                case 58:
                case 90:
                case 122:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                        // These tokens carry a 16-bit index at offset+1. They are rewritten only
                        // when kma for that index equals sheet.RowCount(); otherwise they are just
                        // stepped over. The updateLocal flag is not checked here.
                        if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
                        {
                            first = BitConverter.ToInt32(data, offset + 3);
                            // The row follows the index at offset+3. A true result raises the code
                            // byte by 2 instead of writing the row.
                            if (AdvanceWithinLimit(startRow, rowShift, ref first, MaxRow))
                                data[offset] = (byte)(data[offset] + 2);
                            else
                                ReferenceCodec.WriteInt32Offset(data, offset + 3, first, 0, false, false);
                        }
                        offset += 9;
                    }
                    break;

                case 59:
                case 91:
                case 123:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                        if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
                        {
                            first = BitConverter.ToInt32(data, offset + 3);
                            last = BitConverter.ToInt32(data, offset + 7);
                            // As with the pair form above, a pair from 0 to MaxRow is left
                            // unchanged; other pairs are shifted or have their code byte raised by
                            // 2.
                            if (first != 0 || last != MaxRow)
                            {
                                if (TrySpanRange(startRow, rowShift, ref first, ref last, MaxRow))
                                {
                                    data[offset] = (byte)(data[offset] + 2);
                                }
                                else
                                {
                                    ReferenceCodec.WriteInt32Offset(data, offset + 3, first, 0, false, false);
                                    ReferenceCodec.WriteInt32Offset(data, offset + 7, last, 0, false, false);
                                }
                            }
                        }
                        offset += 15;
                    }
                    break;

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
                    // Any code not listed ends the walk at once without an error, leaving the
                    // remaining bytes untouched.
                    return;
            }
        }
    }
}
