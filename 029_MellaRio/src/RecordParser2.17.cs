/*
 * Walks a stream of one-byte token codes in place, stepping past each token by a size that is
 * either fixed for its code or read from the token itself. Some tokens hold a cell or area
 * reference. For these it moves rows beyond range.afrd up by count. References whose rows fall
 * from range.afrc to range.afrd are instead recoded to another code of the same size, so the scan
 * stays aligned. Area references go through ClipRemainder, whose changed and deleted flags choose
 * between rewriting the bounds and recoding. The walk ends at end or at the first code with no
 * case.
 */
using System;

internal partial class RecordParser2
{
    /// <summary>
    /// Edits data in place and returns nothing. offset is the first token and end is the exclusive
    /// stop, unless offset is -1, in which case both come from a length prefix. Every step must
    /// match the token layout exactly, because a wrong step makes later payload bytes be read as
    /// codes.
    /// </summary>
    internal static void ParseRecord(CellRange5 range, int count,
    WorkbookContext context, bool adjust, byte[] data, int offset, int end)
    {
        // Scratch values shared by the reference cases. column and lastColumn are four-byte
        // fields, while row and lastRow are the two-byte fields read with ReadColumnIndex.
        int column, row, lastColumn, lastRow;
        bool changed, deleted;
        CellRange5 clipped;
        int sheetIndex;

        // With -1, the buffer begins with a four-byte length, so tokens start at 4 and end lies
        // that length past them; a length of 20 gives end 24.
        if (offset == -1)
        {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }

        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // Codes 1 and 2 are the code byte plus six payload bytes.
                case 1:
                case 2:
                    offset += 7;
                    break;
                // Codes 3 through 22 are the code byte alone.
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
                case 23:
                    // A two-byte character count follows the code, then two bytes per character,
                    // so a count of 5 steps 3 + 10 = 13 bytes.
                    int length = BitConverter.ToUInt16(data, offset + 1);
                    offset += length * 2 + 3;
                    break;
                case 24:
                    // The byte after code 24 picks the size: 25 gives 14 bytes, 29 gives 6, and
                    // any other value gives only the code byte.
                    if (data[offset + 1] == 25)
                    {
                        offset += 14;
                    }
                    else if (data[offset + 1] == 29)
                    {
                        offset += 6;
                    }
                    else
                    {
                        offset++;
                    }
                    break;
                case 25:
                    byte subToken = data[offset + 1];
                    if (subToken == 4)
                    {
                        // Only sub-token 4 carries its own count: size + 1 two-byte entries plus a
                        // 4-byte header. Every other sub-token is a fixed 4 bytes.
                        int size = BitConverter.ToUInt16(data, offset + 2);
                        // A size of 3 steps 3 * 2 + 6 = 12 bytes.
                        offset += size * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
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
                    // Two-dimensional references are changed only when adjust is set; otherwise
                    // they are just stepped over.
                    if (adjust)
                    {
                        column = BitConverter.ToInt32(data, offset + 1);
                        row = CellRefCodec.ReadColumnIndex(data, offset + 5);
                        // Only references whose four-byte field lies between range.afra and
                        // range.lastColumn inclusive are considered. With afrc 5, afrd 7 and count
                        // 3, a row of 10 becomes 7, a row of 6 is recoded, and a row of 4 stays.
                        if (column >= range.afra && column <= range.lastColumn)
                        {
                            if (row > range.afrd)
                            {
                                row -= count;
                                CellRefCodec.WriteColumnReference(data, offset + 5, row, 0, false, false);
                            }
                            else if (row >= range.afrc)
                            {
                                // Adding 6 turns 36, 68 or 100 into 42, 74 or 106, which the
                                // switch also steps over as seven bytes, so alignment holds and a
                                // later pass skips the token.
                                data[offset] = (byte)(data[offset] + 6);
                            }
                        }
                    }
                    // The code byte, a four-byte field and a two-byte field make 1 + 4 + 2 = 7.
                    offset += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    if (adjust)
                    {
                        column = BitConverter.ToInt32(data, offset + 1);
                        row = CellRefCodec.ReadColumnIndex(data, offset + 9);
                        lastColumn = BitConverter.ToInt32(data, offset + 5);
                        lastRow = CellRefCodec.ReadColumnIndex(data, offset + 11);
                        // ClipRemainder works out the new bounds, and its deleted and changed
                        // flags decide whether the token is recoded, rewritten or left alone.
                        clipped = ClipRemainder(range, count, column, row, lastColumn, lastRow, out changed, out deleted);
                        if (deleted)
                        {
                            // 37, 69 and 101 become 43, 75 and 107, which are still thirteen
                            // bytes.
                            data[offset] = (byte)(data[offset] + 6);
                        }
                        else if (changed)
                        {
                            // The four-byte fields are written back only when they moved, while
                            // both two-byte fields are always rewritten from clipped.
                            if (column != clipped.afra)
                            {
                                CellRefCodec.WriteRowReference(data, offset + 1, clipped.afra, 0, false, false);
                            }
                            if (lastColumn != clipped.lastColumn)
                            {
                                CellRefCodec.WriteRowReference(data, offset + 5, clipped.lastColumn, 0, false, false);
                            }
                            CellRefCodec.WriteColumnReference(data, offset + 9, clipped.afrc, 0, false, false);
                            CellRefCodec.WriteColumnReference(data, offset + 11, clipped.afrd, 0, false, false);
                        }
                    }
                    // The code byte, two four-byte fields and two two-byte fields make 1 + 4 + 4 +
                    // 2 + 2 = 13.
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
                case 122:
                    // A two-byte sheet index precedes the reference. The reference is adjusted
                    // only when that index resolves to context.argb(), whatever adjust holds.
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (context.ardr().ffa().wuv(sheetIndex) == context.argb())
                    {
                        column = BitConverter.ToInt32(data, offset + 3);
                        row = CellRefCodec.ReadColumnIndex(data, offset + 7);
                        // This is the same rule as the two-dimensional case with fields two bytes
                        // later: inside afrc to afrd the token is recoded, and beyond afrd the row
                        // moves up by count.
                        if (column >= range.afra && column <= range.lastColumn && row >= range.afrc)
                        {
                            if (row <= range.afrd)
                            {
                                // Adding 2 maps 58, 90 and 122 to 60, 92 and 124, which also take
                                // nine bytes.
                                data[offset] = (byte)(data[offset] + 2);
                            }
                            else
                            {
                                row -= count;
                                CellRefCodec.WriteColumnReference(data, offset + 7, row, 0, false, false);
                            }
                        }
                    }
                    offset += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (context.ardr().ffa().wuv(sheetIndex) == context.argb())
                    {
                        column = BitConverter.ToInt32(data, offset + 3);
                        row = CellRefCodec.ReadColumnIndex(data, offset + 11);
                        lastColumn = BitConverter.ToInt32(data, offset + 7);
                        lastRow = CellRefCodec.ReadColumnIndex(data, offset + 13);
                        // Both rows are read from the two-byte fields at +11 and +13, after the
                        // two four-byte fields.
                        clipped = ClipRemainder(range, count, column, row, lastColumn, lastRow, out changed, out deleted);
                        if (deleted)
                        {
                            // 59, 91 and 123 become 61, 93 and 125, which are all fifteen bytes.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                        else if (changed)
                        {
                            if (column != clipped.afra)
                            {
                                CellRefCodec.WriteRowReference(data, offset + 3, clipped.afra, 0, false, false);
                            }
                            if (lastColumn != clipped.lastColumn)
                            {
                                CellRefCodec.WriteRowReference(data, offset + 7, clipped.lastColumn, 0, false, false);
                            }
                            CellRefCodec.WriteColumnReference(data, offset + 11, clipped.afrc, 0, false, false);
                            CellRefCodec.WriteColumnReference(data, offset + 13, clipped.afrd, 0, false, false);
                        }
                    }
                    // The code byte, sheet index, two four-byte fields and two two-byte fields
                    // make 1 + 2 + 4 + 4 + 2 + 2 = 15.
                    offset += 15;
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
                // Any code without a case ends the walk at once, leaving the rest of data unread
                // and unchanged.
                default:
                    return;
            }
        }
    }
}
