/*
 * Rewrites cell references inside a tokenized formula byte buffer after a block of cells is copied
 * or moved. Relocate walks the buffer token by token from offset to end, using each token's
 * leading byte to work out its size and skip it, and stops at any code it does not know.
 * Single-cell and area references lying wholly inside the source block are shifted in place by the
 * distance the block moved. References already inside the destination block get their token byte
 * raised to a code this same walk only skips. References carrying an extern sheet are touched only
 * when that sheet resolves to the sheet in the given context.
 */
using System;

internal partial class RecordRewriter
{
    /// <summary>
    /// Edits data in place and returns nothing. Passing -1 as offset makes the method take its
    /// range from a two-byte length prefix at the start of data; otherwise offset and end bound the
    /// tokens to walk.
    /// </summary>
    internal static void Relocate(CellRange7 source, int destRow, int destColumn, SheetContext context, bool relocateReferences, byte[] data, int offset, int end)
    {
        int firstRow;
        int lastRow;
        byte firstColumn;
        byte lastColumn;
        byte attribute;
        byte stringLength;
        ushort jumpCount;
        ushort externSheet;

        if (offset == -1)
        {
            if (data.Length < 2)
            {
                return;
            }
            // Tokens start right after the prefix, and end is the prefix value counted from there:
            // a prefix of 10 gives offset 2 and end 12.
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        // An end past the buffer, from a large prefix or caller value, is clamped so the bounds
        // checks in the loop compare against real array length.
        if (end > data.Length)
        {
            end = data.Length;
        }

        // The destination block is as tall and as wide as the source. Source rows run from
        // StartRow to StartColumn, so rows 5 to 8 with destRow 20 give a last destination row of
        // 23.
        int lastDestRow = destRow + source.StartColumn - source.StartRow;
        // Source columns run from EndRow to EndColumn, so columns 2 to 3 with destColumn 10 give a
        // last destination column of 11.
        int lastDestColumn = destColumn + source.EndColumn - source.EndRow;

        // Each case advances offset by the token's full size, code byte included; a step that
        // lands at or past end simply ends the loop.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 0x01:
                case 0x02:
                    offset += 5;
                    break;

                // One-byte tokens with no payload.
                case 0x03:
                case 0x04:
                case 0x05:
                case 0x06:
                case 0x07:
                case 0x08:
                case 0x09:
                case 0x0A:
                case 0x0B:
                case 0x0C:
                case 0x0D:
                case 0x0E:
                case 0x0F:
                case 0x10:
                case 0x11:
                case 0x12:
                case 0x13:
                case 0x14:
                case 0x15:
                case 0x16:
                    offset++;
                    break;

                case 0x17:
                    if (offset + 3 > end)
                    {
                        return;
                    }
                    // Byte 1 holds the character count and byte 2 a flag; a nonzero flag means two
                    // bytes per character. A count of 4 skips 4*2+3 = 11 bytes with the flag set
                    // and 7 with it clear.
                    stringLength = data[offset + 1];
                    if (data[offset + 2] != 0)
                    {
                        offset += (ushort)(stringLength * 2 + 3);
                    }
                    else
                    {
                        offset += (ushort)(stringLength + 3);
                    }
                    break;

                case 0x18:
                    if (offset + 2 > end)
                    {
                        return;
                    }
                    // The second byte picks the size: 0x19 spans 14 bytes and 0x1D spans 6. Any
                    // other value advances by one only, so the next byte is read as a token code.
                    if (data[offset + 1] == 0x19)
                    {
                        offset += 14;
                    }
                    else if (data[offset + 1] == 0x1D)
                    {
                        offset += 6;
                    }
                    else
                    {
                        offset++;
                    }
                    break;

                case 0x19:
                    // The four-byte check covers the attribute byte and the count word read below.
                    if (offset + 4 > end)
                    {
                        return;
                    }
                    attribute = data[offset + 1];
                    // Attribute 4 is followed by a jump table. The word at offset+2 gives the
                    // table's entry count less one; each entry takes 2 bytes after 4 header bytes.
                    if (attribute == 4)
                    {
                        jumpCount = BitConverter.ToUInt16(data, offset + 2);
                        offset += jumpCount * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;

                case 0x1C:
                case 0x1D:
                    offset += 2;
                    break;

                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                    offset += 3;
                    break;

                case 0x1F:
                    offset += 9;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                    offset += 8;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    offset += 4;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                    offset += 5;
                    break;

                case 0x24:
                case 0x44:
                case 0x64:
                    // Single-cell reference: row as a 16-bit word at +1 and column byte at +3, 5
                    // bytes in all. Too few bytes before end stops the walk, leaving the rest
                    // unchanged.
                    if (offset + 5 > end)
                    {
                        return;
                    }
                    if (relocateReferences)
                    {
                        firstRow = BitConverter.ToUInt16(data, offset + 1);
                        firstColumn = data[offset + 3];
                        // A cell inside the source block keeps its distance from the block's
                        // corner. With source rows 5 to 8, columns 2 to 3 and destination (20,10),
                        // cell (6,3) becomes (21,11).
                        if (firstRow >= source.StartRow && firstRow <= source.StartColumn
                            && firstColumn >= source.EndRow && firstColumn <= source.EndColumn)
                        {
                            firstRow = destRow + firstRow - source.StartRow;
                            firstColumn = (byte)(destColumn + firstColumn - source.EndRow);
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 1, 2);
                            data[offset + 3] = firstColumn;
                        }
                        else if (firstRow >= destRow && firstRow <= lastDestRow
                            && firstColumn >= destColumn && firstColumn <= lastDestColumn)
                        {
                            // A cell already inside the destination block is not moved. Adding 6
                            // turns 0x24, 0x44, 0x64 into 0x2A, 0x4A, 0x6A, which this switch
                            // skips with the same 5-byte size, so the walk stays aligned.
                            data[offset] = (byte)(data[offset] + 6);
                        }
                    }
                    // The token is stepped over whether or not it was rewritten or
                    // relocateReferences is set.
                    offset += 5;
                    break;

                case 0x25:
                case 0x45:
                case 0x65:
                    if (offset + 9 > end)
                    {
                        return;
                    }
                    if (relocateReferences)
                    {
                        // Area reference: first and last rows at +1 and +3, first and last columns
                        // at +5 and +7, 9 bytes in all.
                        firstRow = BitConverter.ToUInt16(data, offset + 1);
                        firstColumn = data[offset + 5];
                        lastRow = BitConverter.ToUInt16(data, offset + 3);
                        lastColumn = data[offset + 7];
                        // The first row and column are checked against the lower bounds and the
                        // last ones against the upper bounds, so only an area lying wholly in the
                        // source block is shifted; one reaching past its edge is not.
                        if (firstRow >= source.StartRow && lastRow <= source.StartColumn
                            && firstColumn >= source.EndRow && lastColumn <= source.EndColumn)
                        {
                            firstRow = destRow + firstRow - source.StartRow;
                            firstColumn = (byte)(destColumn + firstColumn - source.EndRow);
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 1, 2);
                            data[offset + 5] = firstColumn;
                            lastRow = destRow + lastRow - source.StartRow;
                            lastColumn = (byte)(destColumn + lastColumn - source.EndRow);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 3, 2);
                            data[offset + 7] = lastColumn;
                        }
                        else if (firstRow >= destRow && lastRow <= lastDestRow
                            && firstColumn >= destColumn && lastColumn <= lastDestColumn)
                        {
                            // Adding 6 maps 0x25, 0x45, 0x65 to 0x2B, 0x4B, 0x6B, which are
                            // skipped as 9-byte tokens.
                            data[offset] = (byte)(data[offset] + 6);
                        }
                    }
                    offset += 9;
                    break;

                case 0x26:
                case 0x27:
                case 0x28:
                case 0x46:
                case 0x47:
                case 0x48:
                case 0x66:
                case 0x67:
                case 0x68:
                    offset += 7;
                    break;

                case 0x29:
                case 0x49:
                case 0x69:
                    offset += 3;
                    break;

                case 0x2A:
                case 0x2C:
                case 0x4A:
                case 0x4C:
                case 0x6A:
                case 0x6C:
                    offset += 5;
                    break;

                case 0x2B:
                case 0x4B:
                case 0x6B:
                    offset += 9;
                    break;

                case 0x2D:
                case 0x4D:
                case 0x6D:
                    offset += 9;
                    break;

                case 0x39:
                case 0x59:
                case 0x79:
                    offset += 7;
                    break;

                case 0x3A:
                case 0x5A:
                case 0x7A:
                    if (offset + 7 > end)
                    {
                        return;
                    }
                    // The word at +1 is an extern sheet index, resolved through the workbook's
                    // extern sheet table and compared with the context's sheet; references to
                    // other sheets are only skipped. This test runs whether or not
                    // relocateReferences is set.
                    externSheet = BitConverter.ToUInt16(data, offset + 1);
                    if (context.GetWorkbook().GetExternSheets().GetSheetIndex(externSheet) == context.GetSheetIndex())
                    {
                        // Row and column sit two bytes later than in the single-cell form without
                        // a sheet, after the sheet word.
                        firstRow = BitConverter.ToUInt16(data, offset + 3);
                        firstColumn = data[offset + 5];
                        if (firstRow >= source.StartRow && firstRow <= source.StartColumn
                            && firstColumn >= source.EndRow && firstColumn <= source.EndColumn)
                        {
                            firstRow = destRow + firstRow - source.StartRow;
                            firstColumn = (byte)(destColumn + firstColumn - source.EndRow);
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 3, 2);
                            data[offset + 5] = firstColumn;
                        }
                        else if (firstRow >= destRow && firstRow <= lastDestRow
                            && firstColumn >= destColumn && firstColumn <= lastDestColumn)
                        {
                            // Here the bump is 2: 0x3A, 0x5A, 0x7A become 0x3C, 0x5C, 0x7C, which
                            // are skipped as 7-byte tokens.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                    }
                    offset += 7;
                    break;

                case 0x3B:
                case 0x5B:
                case 0x7B:
                    if (offset + 11 > end)
                    {
                        return;
                    }
                    externSheet = BitConverter.ToUInt16(data, offset + 1);
                    if (context.GetWorkbook().GetExternSheets().GetSheetIndex(externSheet) == context.GetSheetIndex())
                    {
                        // Area with a sheet: rows at +3 and +5, columns at +7 and +9, 11 bytes in
                        // all, and the same whole-area test as the area form without a sheet.
                        firstRow = BitConverter.ToUInt16(data, offset + 3);
                        firstColumn = data[offset + 7];
                        lastRow = BitConverter.ToUInt16(data, offset + 5);
                        lastColumn = data[offset + 9];
                        if (firstRow >= source.StartRow && lastRow <= source.StartColumn
                            && firstColumn >= source.EndRow && lastColumn <= source.EndColumn)
                        {
                            firstRow = destRow + firstRow - source.StartRow;
                            firstColumn = (byte)(destColumn + firstColumn - source.EndRow);
                            Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, offset + 3, 2);
                            data[offset + 7] = firstColumn;
                            lastRow = destRow + lastRow - source.StartRow;
                            lastColumn = (byte)(destColumn + lastColumn - source.EndRow);
                            Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, offset + 5, 2);
                            data[offset + 9] = lastColumn;
                        }
                        else if (firstRow >= destRow && lastRow <= lastDestRow
                            && firstColumn >= destColumn && lastColumn <= lastDestColumn)
                        {
                            // Adding 2 maps 0x3B, 0x5B, 0x7B to 0x3D, 0x5D, 0x7D, which are
                            // skipped as 11-byte tokens.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                    }
                    offset += 11;
                    break;

                case 0x3C:
                case 0x5C:
                case 0x7C:
                    offset += 7;
                    break;

                case 0x3D:
                case 0x5D:
                case 0x7D:
                    offset += 11;
                    break;

                default:
                    // An unknown code ends the walk because its size cannot be worked out; any
                    // tokens after it are left as they are.
                    return;
            }
        }
    }
}
