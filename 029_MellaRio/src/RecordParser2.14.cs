/*
 * Walks a serialized token stream held in a byte array and rewrites cell references in place,
 * using each token's leading byte to decide how many bytes to skip. PatchCodeOffsets converts the
 * row and column parts of two reference token families into values resolved against a given base
 * cell, while PatchSectionOffsets moves row numbers by a fixed offset when the referenced cell or
 * area falls inside a given range on the current sheet. Both methods accept a position of -1 to
 * mean the whole buffer, whose length prefix sits at offset 0 with tokens starting at offset 4,
 * and both stop at the first token value they do not list. Reading and writing of the row and
 * column fields goes through CellRefCodec.
 */
using System;

internal partial class RecordParser2
{
    /// <summary>
    /// Largest row value an area's second row may take after a shift; PatchSectionOffsets clamps to
    /// it so shifting down cannot push an area end past it.
    /// </summary>
    private const int MaxRowIndex = 1048575;

    /// <summary>
    /// Walks the tokens from position up to end and, for the single-cell and two-corner reference
    /// tokens, passes each row or column whose flag bit is set through CellRefCodec against baseRow
    /// and baseColumn, writing the result back. Every other listed token is skipped by its fixed or
    /// encoded size; the array is changed in place and nothing is returned.
    /// </summary>
    internal static void PatchCodeOffsets(byte[] data, int position, int end, int baseRow, int baseColumn)
    {
        // A position of -1 selects the whole buffer: the 2-byte unsigned length at offset 0 counts
        // token bytes after a 4-byte header, so a length of 20 gives an end of 24.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToUInt16(data, 0) + position;
        }

        byte flags;
        int row;
        int column;

        // Each token's size must land exactly on the next token's first byte; a wrong size would
        // make every later byte be read as the wrong token.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    position += 7;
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
                    position++;
                    break;
                case 23:
                    // Variable-length token: a 2-byte count at offset 1 is followed by count
                    // 2-byte entries, so a count of 3 advances 3 * 2 + 3 = 9 bytes.
                    int count = BitConverter.ToUInt16(data, position + 1);
                    position += count * 2 + 3;
                    break;
                case 24:
                    // The byte after the token selects the size: 25 means 14 bytes, 29 means 6,
                    // and any other value advances only past the token byte itself.
                    if (data[position + 1] == 25)
                    {
                        position += 14;
                    }
                    else if (data[position + 1] == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                    // A subtype of 4 carries a 2-byte length at offset 2 and advances length * 2 +
                    // 6; every other subtype is a fixed 4 bytes.
                    if (data[position + 1] == 4)
                    {
                        ushort length = BitConverter.ToUInt16(data, position + 2);
                        position += length * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    position += 5;
                    break;
                case 36:
                case 38:
                case 39:
                case 40:
                case 42:
                case 57:
                case 68:
                case 70:
                case 71:
                case 72:
                case 74:
                case 89:
                case 100:
                case 102:
                case 103:
                case 104:
                case 106:
                case 121:
                    position += 7;
                    break;
                case 31:
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    position += 9;
                    break;
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    position += 13;
                    break;
                case 32:
                case 59:
                case 61:
                case 64:
                case 91:
                case 93:
                case 96:
                case 123:
                case 125:
                    position += 15;
                    break;
                case 44:
                case 76:
                case 108:
                    // Clears bit 3 (value 8) of the token byte before its fields are rewritten;
                    // the row field starts at offset 1, the column field at offset 5 and the flags
                    // byte is read from offset 6.
                    data[position] &= 247;
                    flags = data[position + 6];
                    // The flags byte was copied into a local before either write, so both bit
                    // tests use the original bits; bit 7 controls the row and bit 6 the column,
                    // and each part is rewritten on its own, leaving the other untouched when its
                    // bit is clear.
                    if (IsBit7Set(flags))
                    {
                        row = CellRefCodec.ResolveRelativeRow(data, position + 1, baseRow, flags);
                        CellRefCodec.WriteRowReference(data, position + 1, row, baseRow, false, false);
                    }
                    if (IsBit6Set(flags))
                    {
                        column = CellRefCodec.ResolveRelativeColumn(data, position + 5, baseColumn, flags);
                        CellRefCodec.WriteColumnReference(data, position + 5, column, baseColumn, false, false);
                    }
                    position += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    // Two-corner form: rows at offsets 1 and 5, columns at offsets 9 and 11, with
                    // the first corner's flags read from offset 10 and the second corner's from
                    // offset 12.
                    data[position] &= 247;
                    flags = data[position + 10];
                    if (IsBit7Set(flags))
                    {
                        row = CellRefCodec.ResolveRelativeRow(data, position + 1, baseRow, flags);
                        CellRefCodec.WriteRowReference(data, position + 1, row, baseRow, false, false);
                    }
                    if (IsBit6Set(flags))
                    {
                        column = CellRefCodec.ResolveRelativeColumn(data, position + 9, baseColumn, flags);
                        CellRefCodec.WriteColumnReference(data, position + 9, column, baseColumn, false, false);
                    }
                    // The second corner's flags are read only after the first corner's writes have
                    // been made.
                    flags = data[position + 12];
                    if (IsBit7Set(flags))
                    {
                        row = CellRefCodec.ResolveRelativeRow(data, position + 5, baseRow, flags);
                        CellRefCodec.WriteRowReference(data, position + 5, row, baseRow, false, false);
                    }
                    if (IsBit6Set(flags))
                    {
                        column = CellRefCodec.ResolveRelativeColumn(data, position + 11, baseColumn, flags);
                        CellRefCodec.WriteColumnReference(data, position + 11, column, baseColumn, false, false);
                    }
                    position += 13;
                    break;
                default:
                    // An unlisted token value ends the walk, so any bytes after it up to end are
                    // left as they are.
                    return;
            }
        }
    }

    /// <summary>
    /// Adds rowOffset to references whose row is at or after range.FirstRow and whose column lies
    /// within range's column span, writing rows back with a base of 0 rather than a base row. Token
    /// 1 is shifted without consulting isSameSheet, the 36 and 37 families only when isSameSheet is
    /// true, and the 58 and 59 families only when their own sheet reference maps to the context's
    /// sheet.
    /// </summary>
    internal static void PatchSectionOffsets(CellRange5 range, int rowOffset, WorkbookContext context, bool isSameSheet,
        byte[] data, int position, int end)
    {
        // A zero offset returns before anything is read, including the length prefix.
        if (rowOffset == 0)
        {
            return;
        }

        if (position == -1)
        {
            position = 4;
            // Unlike PatchCodeOffsets, the length prefix here is read as a 4-byte signed integer.
            end = BitConverter.ToInt32(data, 0) + position;
        }

        int row;
        int firstColumn;
        int lastColumn;
        int sheetRef;

        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                    // Example: with range.FirstRow 10, columns 2 to 5 and rowOffset 3, a row of 12
                    // at column 4 is written back as 15, while row 9 or column 6 is left
                    // unchanged.
                    row = BitConverter.ToInt32(data, position + 1);
                    firstColumn = CellRefCodec.ReadColumnIndex(data, position + 5);
                    if (row >= range.FirstRow && firstColumn >= range.FirstColumn && firstColumn <= range.LastColumn)
                    {
                        row += rowOffset;
                        CellRefCodec.WriteRowReference(data, position + 1, row, 0, false, false);
                    }
                    position += 7;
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
                    position++;
                    break;
                case 23:
                    int count = BitConverter.ToUInt16(data, position + 1);
                    position += count * 2 + 3;
                    break;
                case 24:
                    if (data[position + 1] == 25)
                    {
                        position += 14;
                    }
                    else if (data[position + 1] == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                    if (data[position + 1] == 4)
                    {
                        ushort length = BitConverter.ToUInt16(data, position + 2);
                        position += length * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    position += 5;
                    break;
                // Token 2 and the 44, 76 and 108 family, whose references PatchCodeOffsets
                // rewrites, are only skipped here at 7 bytes each.
                case 2:
                case 38:
                case 39:
                case 40:
                case 42:
                case 44:
                case 57:
                case 70:
                case 71:
                case 72:
                case 74:
                case 76:
                case 89:
                case 102:
                case 103:
                case 104:
                case 106:
                case 108:
                case 121:
                    position += 7;
                    break;
                case 31:
                case 60:
                case 92:
                case 124:
                    position += 9;
                    break;
                case 43:
                case 45:
                case 75:
                case 77:
                case 107:
                case 109:
                    position += 13;
                    break;
                case 32:
                case 61:
                case 64:
                case 93:
                case 96:
                case 125:
                    position += 15;
                    break;
                case 36:
                case 68:
                case 100:
                    // Same layout and test as token 1, applied only when the caller passes
                    // isSameSheet as true.
                    if (isSameSheet)
                    {
                        row = BitConverter.ToInt32(data, position + 1);
                        firstColumn = CellRefCodec.ReadColumnIndex(data, position + 5);
                        if (row >= range.FirstRow && firstColumn >= range.FirstColumn && firstColumn <= range.LastColumn)
                        {
                            row += rowOffset;
                            CellRefCodec.WriteRowReference(data, position + 1, row, 0, false, false);
                        }
                    }
                    position += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    if (isSameSheet)
                    {
                        firstColumn = CellRefCodec.ReadColumnIndex(data, position + 9);
                        lastColumn = CellRefCodec.ReadColumnIndex(data, position + 11);
                        // Both columns, at offsets 9 and 11, must lie inside the range's column
                        // span; each row is then checked against FirstRow on its own, so an area
                        // that starts above FirstRow and ends inside the range has only its end
                        // moved.
                        if (firstColumn >= range.FirstColumn && lastColumn <= range.LastColumn)
                        {
                            row = BitConverter.ToInt32(data, position + 1);
                            if (row >= range.FirstRow)
                            {
                                row += rowOffset;
                                CellRefCodec.WriteRowReference(data, position + 1, row, 0, false, false);
                            }

                            row = BitConverter.ToInt32(data, position + 5);
                            if (row >= range.FirstRow)
                            {
                                row += rowOffset;
                                // Only the second row is clamped: 1048574 plus an offset of 3
                                // gives 1048577, which is written as 1048575.
                                if (row > MaxRowIndex)
                                {
                                    row = MaxRowIndex;
                                }
                                CellRefCodec.WriteRowReference(data, position + 5, row, 0, false, false);
                            }
                        }
                    }
                    position += 13;
                    break;
                case 58:
                case 90:
                case 122:
                    // The 2-byte sheet reference at offset 1 is mapped through the workbook's
                    // extern sheet list and compared with the context's sheet index; on a match
                    // the fields sit 2 bytes later than in token 1, with the row at offset 3 and
                    // the column at offset 7.
                    sheetRef = BitConverter.ToUInt16(data, position + 1);
                    if (context.GetWorkbook().GetExternSheets().GetSheetIndex(sheetRef) == context.GetSheetIndex())
                    {
                        row = BitConverter.ToInt32(data, position + 3);
                        firstColumn = CellRefCodec.ReadColumnIndex(data, position + 7);
                        if (row >= range.FirstRow && firstColumn >= range.FirstColumn && firstColumn <= range.LastColumn)
                        {
                            row += rowOffset;
                            CellRefCodec.WriteRowReference(data, position + 3, row, 0, false, false);
                        }
                    }
                    position += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    sheetRef = BitConverter.ToUInt16(data, position + 1);
                    if (context.GetWorkbook().GetExternSheets().GetSheetIndex(sheetRef) == context.GetSheetIndex())
                    {
                        // Same area rule as the 37 family, moved 2 bytes by the sheet reference:
                        // columns at offsets 11 and 13, rows at offsets 3 and 7, with only the
                        // second row clamped.
                        firstColumn = CellRefCodec.ReadColumnIndex(data, position + 11);
                        lastColumn = CellRefCodec.ReadColumnIndex(data, position + 13);
                        if (firstColumn >= range.FirstColumn && lastColumn <= range.LastColumn)
                        {
                            row = BitConverter.ToInt32(data, position + 3);
                            if (row >= range.FirstRow)
                            {
                                row += rowOffset;
                                CellRefCodec.WriteRowReference(data, position + 3, row, 0, false, false);
                            }

                            row = BitConverter.ToInt32(data, position + 7);
                            if (row >= range.FirstRow)
                            {
                                row += rowOffset;
                                if (row > MaxRowIndex)
                                {
                                    row = MaxRowIndex;
                                }
                                CellRefCodec.WriteRowReference(data, position + 7, row, 0, false, false);
                            }
                        }
                    }
                    position += 15;
                    break;
                default:
                    // As in PatchCodeOffsets, an unlisted token ends the walk and leaves the
                    // remaining bytes unshifted.
                    return;
            }
        }
    }
}
