/*
 * Walks a run of formula tokens byte by byte and uses each token byte to decide how far to
 * advance. ParseEntries reads cell and area operands into AreaReference objects and resolves
 * three-dimensional operands to a worksheet through the workbook. RenumberIndices rewrites stored
 * name indices in place, using a map from old to new indices. Both methods treat an offset of -1
 * as meaning the buffer starts with a 4-byte length prefix. Scanning stops at the end position or
 * at the first token byte the switch does not list, so no token after it is visited.
 */
using System;
using System.Collections;

internal partial class RecordParser2
{
    #region Methods
    #region Internal Methods

    /// <summary>
    /// Returns the references found between offset and end. Plain cell and area operands are tied
    /// to the sheet passed in. Three-dimensional operands are tied to the sheet the workbook
    /// resolves, or dropped when it resolves none.
    /// </summary>
    internal static ArrayList ParseEntries(byte[] data, int offset, int end, Workbook2 workbook, Worksheet2 sheet)
    {
        // With -1, the token stream starts right after a little-endian Int32 length. A stored
        // length of 20 gives offset 4 and end 24; the end argument is ignored in that case.
        if (offset == -1)
        {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }
        // An empty list is returned when the range is empty or when the first token is not
        // recognised.
        ArrayList list = new ArrayList();
        AreaReference reference;
        int sheetIndex, externIndex, row, column, lastRow, lastColumn, count;
        ushort length;
        byte attribute;
        // Every case must advance offset by the token's full size. A wrong size misaligns every
        // later token and usually ends the loop early through the default case.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // Each of these token bytes is followed by six more bytes, skipped unread.
                case 1:
                case 2:
                    offset += 7;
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
                    // These token bytes carry no operand, so only the token byte itself is
                    // consumed.
                    offset++;
                    break;
                case 23:
                    // The 16-bit count at offset + 1 gives the number of two-byte items after the
                    // 3-byte header. A count of 3 advances 3 * 2 + 3 = 9 bytes.
                    count = BitConverter.ToUInt16(data, offset + 1);
                    offset += count * 2 + 3;
                    break;
                case 25:
                    attribute = data[offset + 1];
                    // Attribute 4 carries a 16-bit count, and count + 1 two-byte offsets follow.
                    // A length of 6 advances 6 * 2 + 6 = 18 bytes; every other attribute occupies a
                    // fixed 4 bytes.
                    if (attribute == 4)
                    {
                        length = BitConverter.ToUInt16(data, offset + 2);
                        offset += length * 2 + 6;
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
                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;
                case 31:
                case 60:
                case 92:
                case 124:
                    offset += 9;
                    break;
                case 32:
                case 64:
                case 96:
                case 61:
                case 93:
                case 125:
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
                    // The layout is the token byte, a 4-byte row at +1 and a column at +5, which
                    // CellRefCodec decodes. That makes 7 bytes in all, and the result is recorded
                    // as a 1 x 1 area.
                    row = BitConverter.ToInt32(data, offset + 1);
                    column = CellRefCodec.ReadColumnIndex(data, offset + 5);
                    reference = new AreaReference(row, column, 1, 1, sheet);
                    list.Add(reference);
                    offset += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    row = BitConverter.ToInt32(data, offset + 1);
                    lastRow = BitConverter.ToInt32(data, offset + 5);
                    column = CellRefCodec.ReadColumnIndex(data, offset + 9);
                    lastColumn = CellRefCodec.ReadColumnIndex(data, offset + 11);
                    // Height and width are inclusive spans. Rows 2 to 5 and columns 1 to 3 give a
                    // 4-row, 3-column area. An area whose last row is before its first row would
                    // give a zero or negative height.
                    reference = new AreaReference(row, column, lastRow - row + 1, lastColumn - column + 1, sheet);
                    list.Add(reference);
                    offset += 13;
                    break;
                case 40:
                case 72:
                case 104:
                case 42:
                case 74:
                case 106:
                case 44:
                case 76:
                case 108:
                case 57:
                case 89:
                case 121:
                    offset += 7;
                    break;
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                    offset += 13;
                    break;
                case 58:
                case 90:
                case 122:
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    // The 16-bit value at +1 is resolved through the workbook; -1 means there is
                    // no target sheet.
                    externIndex = workbook.ffa().wuu(workbook, sheetIndex);
                    if (externIndex != -1)
                    {
                        row = BitConverter.ToInt32(data, offset + 3);
                        column = CellRefCodec.ReadColumnIndex(data, offset + 7);
                        reference = new AreaReference(row, column, 1, 1, workbook.few(externIndex).ardu());
                        list.Add(reference);
                    }
                    // The offset advances by the full 9 bytes even when no reference was added, so
                    // the next token stays aligned.
                    offset += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    // Same layout as the single-cell case above, widened to two rows at +3 and +7
                    // and two columns at +11 and +13, for 15 bytes in all.
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    externIndex = workbook.ffa().wuu(workbook, sheetIndex);
                    if (externIndex != -1)
                    {
                        row = BitConverter.ToInt32(data, offset + 3);
                        lastRow = BitConverter.ToInt32(data, offset + 7);
                        column = CellRefCodec.ReadColumnIndex(data, offset + 11);
                        lastColumn = CellRefCodec.ReadColumnIndex(data, offset + 13);
                        reference = new AreaReference(row, column, lastRow - row + 1, lastColumn - column + 1, workbook.few(externIndex).ardu());
                        list.Add(reference);
                    }
                    offset += 15;
                    break;
                // An unlisted token ends parsing, and only the references gathered so far are
                // returned.
                default:
                    return list;
            }
        }
        return list;
    }

    /// <summary>
    /// Mutates data in place; nothing is returned. The skip table matches ParseEntries, except that
    /// name operands are rewritten and some sheet-qualified operands are only skipped.
    /// </summary>
    internal static void RenumberIndices(byte[] data, int offset, int end, Hashtable indexMap, Workbook2 workbook)
    {
        // A null or empty map leaves the buffer untouched and skips even the length-prefix
        // handling.
        if (indexMap == null)
        {
            return;
        }
        if (indexMap.Count == 0)
        {
            return;
        }
        if (offset == -1)
        {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }
        int nameIndex, newIndex, sheetIndex, count;
        ushort length;
        byte attribute;
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                case 2:
                    offset += 7;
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
                case 23:
                    count = BitConverter.ToUInt16(data, offset + 1);
                    offset += count * 2 + 3;
                    break;
                // Same attribute layout as in ParseEntries: attribute 4 is sized by its 16-bit
                // length, and every other attribute takes 4 bytes.
                case 25:
                    attribute = data[offset + 1];
                    if (attribute == 4)
                    {
                        length = BitConverter.ToUInt16(data, offset + 2);
                        offset += length * 2 + 6;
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
                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;
                // In this method the sheet-qualified cell and area tokens are only skipped, since
                // they hold no name index.
                case 31:
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    offset += 9;
                    break;
                case 32:
                case 64:
                case 96:
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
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
                    // Indices are stored one-based and the map is keyed zero-based, so a stored 5
                    // looks up key 4. A stored 0 becomes key -1.
                    nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                    if (indexMap[nameIndex] != null)
                    {
                        newIndex = (int)indexMap[nameIndex];
                        // The bytes are rewritten only when the new index differs from the old one
                        // and is not negative. Entries mapping to themselves or to a negative
                        // value leave the bytes unchanged.
                        if (newIndex != nameIndex && newIndex >= 0)
                        {
                            // Writes the index back one-based, so a mapping of 4 to 7 stores 8
                            // over the same two bytes. The cast to ushort truncates values of
                            // 65535 or more.
                            Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 1, 2);
                        }
                    }
                    offset += 5;
                    break;
                case 36:
                case 68:
                case 100:
                case 38:
                case 70:
                case 102:
                case 39:
                case 71:
                case 103:
                case 40:
                case 72:
                case 104:
                case 42:
                case 74:
                case 106:
                case 44:
                case 76:
                case 108:
                    offset += 7;
                    break;
                case 37:
                case 69:
                case 101:
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                    offset += 13;
                    break;
                case 57:
                case 89:
                case 121:
                    // Here the name index sits at +3, after a 16-bit sheet value at +1, and the
                    // whole token is 7 bytes.
                    nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    // The rewrite happens only when the map has an entry and wuw for this sheet
                    // value equals ffe() on the workbook. Otherwise the stored index is kept.
                    if (indexMap[nameIndex] != null && workbook.ffa().wuw(sheetIndex) == workbook.ffe())
                    {
                        newIndex = (int)indexMap[nameIndex];
                        if (newIndex != nameIndex && newIndex >= 0)
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 3, 2);
                        }
                    }
                    offset += 7;
                    break;
                // An unlisted token stops renumbering, and every byte after it is left as it was.
                default:
                    return;
            }
        }
    }

    #endregion
    #endregion
}
