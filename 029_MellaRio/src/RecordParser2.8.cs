/*
 * Walks a length-prefixed stream of tokens in a byte array and shifts, in place, the column
 * numbers stored in some tokens, so that columns at or after first move by delta. The first byte
 * of each token is its code, and the code decides how many bytes to step past; most tokens are
 * only skipped. When TryAdvanceCursor or HasNoOverlap returns true for a shifted column or range,
 * the token's code byte is rewritten instead of its column fields. Column fields are read and
 * written through CellRefCodec, and an unknown code ends the walk.
 */
using System;

internal partial class RecordParser2
{
    /// <summary>
    /// adjust controls only the unqualified column tokens. The sheet-qualified families 58 and 59
    /// are shifted whenever their sheet matches context.argb(), whatever adjust is. offset and end
    /// bound the bytes to walk.
    /// </summary>
    internal static void RewriteRecords(WorkbookContext context, bool adjust, int first, int delta, int sourceBase, int targetBase, int offset, int end, byte[] data)
    {
        // index and index2 are scratch values shared by every case that reads one column or a pair
        // of columns, and each case reloads them before use.
        int index = 0;
        int index2 = 0;
        int sheetRef;
        // When offset is -1, the first four bytes hold the stream length and the walk starts right
        // after them. For example, a stored 20 gives offset 4 and end 24.
        if (offset == -1)
        {
            offset = 4;
            end = offset + BitConverter.ToInt32(data, 0);
        }
        // Each pass must move offset past exactly one whole token. A wrong size for any code would
        // misread every later byte as a token code.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                case 2:
                    if (adjust)
                    {
                        index = CellRefCodec.ReadColumnIndex(data, offset + 5);
                        if (index >= first)
                        {
                            // Tokens 1 and 2 are clamped to the last column instead of being
                            // turned into error tokens. For example, column 16380 shifted by 10
                            // becomes 16383, not an error.
                            index += delta;
                            if (index > 16383)
                                index = 16383;
                            CellRefCodec.WriteColumnReference(data, offset + 5, index, 0, false, false);
                        }
                    }
                    offset += 7;
                    continue;
                // Codes 3 through 22 are a single byte with no operand.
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
                    continue;
                // A counted string is the code byte, a 16-bit character count, then two bytes per
                // character, so a count of 5 skips 3 + 10 = 13 bytes.
                case 23:
                    {
                        int length = BitConverter.ToUInt16(data, offset + 1);
                        offset += length * 2 + 3;
                        continue;
                    }
                // Code 24 carries a sub-code in the next byte. Only sub-code 25 (14 bytes) is
                // rewritten, and sub-code 29 spans 6 bytes. Any other sub-code advances a single
                // byte, so the sub-code byte is then read as the next token code.
                case 24:
                    {
                        byte subToken = data[offset + 1];
                        if (subToken == 25)
                        {
                            int tableSheetRef = BitConverter.ToUInt16(data, offset + 2);
                            int listId = BitConverter.ToInt32(data, offset + 6);
                            int bookIndex = context.ardr().ffa().wuw(tableSheetRef);
                            int sheetIndex = context.ardr().ffa().wuv(tableSheetRef);
                            // The item range is changed only when the reference resolves to the
                            // book index from ffe() and to a sheet index inside the collection.
                            // Otherwise the 14 bytes are just skipped.
                            if (bookIndex == context.ardr().ffe() && sheetIndex >= 0 && sheetIndex < context.ardr().Count)
                            {
                                CellFormula formula = context.ardr().few(sheetIndex).areu().zuw(listId);
                                // Bits 4 and 5 (mask 48) of the flag byte at offset+5 must be
                                // clear. The branch below sets them, so a token already marked is
                                // left alone on a later pass.
                                if (formula != null && (data[offset + 5] & 48) == 0)
                                {
                                    int firstItem = BitConverter.ToUInt16(data, offset + 10);
                                    int lastItem = BitConverter.ToUInt16(data, offset + 12);
                                    // firstItem and lastItem are positions within formula.aond().
                                    // A first item past the list leaves the token unchanged, and
                                    // an out-of-range last item collapses the range to the first
                                    // one.
                                    if (firstItem < formula.aond().Count)
                                    {
                                        if (lastItem >= formula.aond().Count)
                                            lastItem = firstItem;
                                        // Adding aomy() moves the item positions into the same
                                        // 0–16383 column space that first and delta use. For
                                        // example, items 1..2 with aomy() 4 are tested as columns
                                        // 5..6.
                                        firstItem += formula.aomy();
                                        lastItem += formula.aomy();
                                        if (HasNoOverlap(first, delta, ref firstItem, ref lastItem, 16383))
                                        {
                                            // When HasNoOverlap returns true, the bits are set and
                                            // the four bytes at offset+6, which held listId, are
                                            // overwritten with 0xFF.
                                            data[offset + 5] |= (byte)48;
                                            data[offset + 6] = byte.MaxValue;
                                            data[offset + 7] = byte.MaxValue;
                                            data[offset + 8] = byte.MaxValue;
                                            data[offset + 9] = byte.MaxValue;
                                        }
                                        else
                                        {
                                            // Otherwise aomy() is subtracted to turn the adjusted
                                            // columns back into item positions, and the first two
                                            // bytes of each int are copied back in place.
                                            firstItem -= formula.aomy();
                                            lastItem -= formula.aomy();
                                            Array.Copy((Array)BitConverter.GetBytes(firstItem), 0, (Array)data, offset + 10, 2);
                                            Array.Copy((Array)BitConverter.GetBytes(lastItem), 0, (Array)data, offset + 12, 2);
                                        }
                                    }
                                }
                            }
                            offset += 14;
                        }
                        else if (subToken == 29)
                        {
                            offset += 6;
                        }
                        else
                        {
                            offset++;
                        }
                        continue;
                    }
                // With attribute 4, a 16-bit count at offset+4 gives a size of count + 4, so a
                // count of 6 skips 10 bytes. Every other attribute is a fixed 4 bytes.
                case 25:
                    {
                        byte attribute = data[offset + 1];
                        if (attribute == 4)
                        {
                            ushort skip = BitConverter.ToUInt16(data, offset + 4);
                            offset += (int)skip + 4;
                        }
                        else
                        {
                            offset += 4;
                        }
                        continue;
                    }
                case 28:
                case 29:
                    offset += 2;
                    continue;
                case 30:
                case 33:
                case 65:
                case 97:
                    offset += 3;
                    continue;
                case 31:
                    offset += 9;
                    continue;
                case 32:
                case 64:
                case 96:
                    offset += 15;
                    continue;
                case 34:
                case 66:
                case 98:
                    offset += 4;
                    continue;
                case 35:
                case 67:
                case 99:
                    offset += 5;
                    continue;
                // The column is at offset+5. When TryAdvanceCursor returns true, the code rises by
                // 6 (36 becomes 42, also a 7-byte token) and the column bytes are left as they
                // were.
                case 36:
                case 68:
                case 100:
                    if (adjust)
                    {
                        index = CellRefCodec.ReadColumnIndex(data, offset + 5);
                        if (TryAdvanceCursor(first, delta, ref index, 16383))
                            data[offset] = (byte)(data[offset] + 6);
                        else
                            CellRefCodec.WriteColumnReference(data, offset + 5, index, 0, false, false);
                    }
                    offset += 7;
                    continue;
                // The column pair is at offset+9 and offset+11, and the pair 0..16383, which spans
                // every column, is left untouched. When HasNoOverlap returns true, the code rises
                // by 6, for example 37 to 43, which the walk also sizes as 13 bytes.
                case 37:
                case 69:
                case 101:
                    if (adjust)
                    {
                        index = CellRefCodec.ReadColumnIndex(data, offset + 9);
                        index2 = CellRefCodec.ReadColumnIndex(data, offset + 11);
                        if (index != 0 || index2 != 16383)
                        {
                            if (HasNoOverlap(first, delta, ref index, ref index2, 16383))
                            {
                                data[offset] = (byte)(data[offset] + 6);
                            }
                            else
                            {
                                CellRefCodec.WriteColumnReference(data, offset + 9, index, first, false, false);
                                CellRefCodec.WriteColumnReference(data, offset + 11, index2, first, false, false);
                            }
                        }
                    }
                    offset += 13;
                    continue;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                    offset += 7;
                    continue;
                case 41:
                case 73:
                case 105:
                    offset += 3;
                    continue;
                case 42:
                case 74:
                case 106:
                    offset += 7;
                    continue;
                case 43:
                case 75:
                case 107:
                    offset += 13;
                    continue;
                // The column at offset+5 is resolved against sourceBase using the flag byte at
                // offset+6, shifted, then written back against targetBase. The bit-6 flag is read
                // before the write and passed back negated. When TryAdvanceCursor returns true,
                // the code drops by 2, for example 44 to 42.
                case 44:
                case 76:
                case 108:
                    if (adjust)
                    {
                        bool relative = IsBit6Set(data[offset + 6]);
                        index = CellRefCodec.ResolveRelativeColumn(data, offset + 5, sourceBase, data[offset + 6]);
                        if (TryAdvanceCursor(first, delta, ref index, 16383))
                            data[offset] = (byte)(data[offset] - 2);
                        else
                            CellRefCodec.WriteColumnReference(data, offset + 5, index, targetBase, !relative, true);
                    }
                    offset += 7;
                    continue;
                // This handles a pair the same way as the single relative column, with columns at
                // offset+9 and +11 and flag bytes at +10 and +12. Each end keeps its own bit-6
                // flag.
                case 45:
                case 77:
                case 109:
                    if (adjust)
                    {
                        bool firstRelative = IsBit6Set(data[offset + 10]);
                        bool lastRelative = IsBit6Set(data[offset + 12]);
                        index = CellRefCodec.ResolveRelativeColumn(data, offset + 9, sourceBase, data[offset + 10]);
                        index2 = CellRefCodec.ResolveRelativeColumn(data, offset + 11, sourceBase, data[offset + 12]);
                        if (HasNoOverlap(first, delta, ref index, ref index2, 16383))
                        {
                            data[offset] = (byte)(data[offset] - 2);
                        }
                        else
                        {
                            CellRefCodec.WriteColumnReference(data, offset + 9, index, targetBase, !firstRelative, true);
                            CellRefCodec.WriteColumnReference(data, offset + 11, index2, targetBase, !lastRelative, true);
                        }
                    }
                    offset += 13;
                    continue;
                case 57:
                case 89:
                case 121:
                    offset += 7;
                    continue;
                // The sheet reference at offset+1 must map through wuv() to context.argb(), and
                // this check stands in for adjust. When TryAdvanceCursor returns true, the code
                // rises by 2, for example 58 to 60, which is also 9 bytes.
                case 58:
                case 90:
                case 122:
                    sheetRef = BitConverter.ToUInt16(data, offset + 1);
                    if (context.ardr().ffa().wuv(sheetRef) == context.argb())
                    {
                        index = CellRefCodec.ReadColumnIndex(data, offset + 7);
                        if (TryAdvanceCursor(first, delta, ref index, 16383))
                            data[offset] = (byte)(data[offset] + 2);
                        else
                            CellRefCodec.WriteColumnReference(data, offset + 7, index, 0, false, false);
                    }
                    offset += 9;
                    continue;
                // This is the range form, with columns at offset+11 and +13. As with 37, the full
                // 0..16383 pair is skipped, and the code rises by 2 (59 to 61, both 15 bytes).
                case 59:
                case 91:
                case 123:
                    sheetRef = BitConverter.ToUInt16(data, offset + 1);
                    if (context.ardr().ffa().wuv(sheetRef) == context.argb())
                    {
                        index = CellRefCodec.ReadColumnIndex(data, offset + 11);
                        index2 = CellRefCodec.ReadColumnIndex(data, offset + 13);
                        if (index != 0 || index2 != 16383)
                        {
                            if (HasNoOverlap(first, delta, ref index, ref index2, 16383))
                            {
                                data[offset] = (byte)(data[offset] + 2);
                            }
                            else
                            {
                                CellRefCodec.WriteColumnReference(data, offset + 11, index, 0, false, false);
                                CellRefCodec.WriteColumnReference(data, offset + 13, index2, 0, false, false);
                            }
                        }
                    }
                    offset += 15;
                    continue;
                case 60:
                case 92:
                case 124:
                    offset += 9;
                    continue;
                case 61:
                case 93:
                case 125:
                    offset += 15;
                    continue;
                // An unrecognised code stops the walk at once, and the bytes after it are neither
                // sized nor adjusted.
                default:
                    return;
            }
        }
    }
}
