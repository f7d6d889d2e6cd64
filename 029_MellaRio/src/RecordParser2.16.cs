/*
 * Adjusts cell references inside a byte-encoded token stream after columns are shifted, and
 * subtracts a band of cells from a rectangle. DecodeSegment walks the stream token by token,
 * skipping each token by its fixed or length-prefixed size. It rewrites, in place in data, the
 * column of any reference that lies in the row band and at or right of range.afrc. ClipRegion and
 * ClipRemainder are mirror images: each removes range from a rectangle and pulls back by offset
 * whatever lies past it, ClipRegion along rows and ClipRemainder along columns. The methods are
 * static and share no state.
 */
using System;

internal partial class RecordParser2
{
    /// <summary>
    /// range bounds the affected rows from afra through lastColumn and the affected columns from
    /// afrc onward, and shift is added to every matching column. currentSheet decides whether
    /// references without a sheet index are touched, while references that carry one are matched
    /// through context instead.
    /// </summary>
    internal static void DecodeSegment(CellRange5 range, int shift, WorkbookContext context, bool currentSheet, byte[] data, int position, int end, int reserved1, int reserved2, int reserved3, int reserved4)
    {
        // Highest zero-based column index a shifted column may take; larger results are pinned to
        // it.
        const int maxColumn = 16383;
        int row;
        int lastRow;
        int column;
        int sheetIndex;
        int length;
        byte attribute;

        // A position of -1 means data begins with its own 32-bit token-stream length, so scanning
        // starts at 4 and stops at that length plus 4. A stored length of 20 scans offsets 4
        // through 23; otherwise the caller's position and end bound the scan.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }

        // Each branch must advance position by exactly its token's size, because a wrong size
        // would misread every token after it.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                // Layout is a 32-bit row at +1 and a column field at +5, 7 bytes in all.
                case 1:
                case 36:
                case 68:
                case 100:
                    if (currentSheet)
                    {
                        row = BitConverter.ToInt32(data, position + 1);
                        column = CellRefCodec.ReadColumnIndex(data, position + 5);
                        // Example: with afra 2, lastColumn 5, afrc 3 and shift 2, a reference at
                        // row 4, column 3 becomes column 5, while one at column 16382 with shift 4
                        // becomes 16383 rather than 16386.
                        if (row >= range.afra && row <= range.lastColumn && column >= range.afrc)
                        {
                            // Single-cell references are clamped at maxColumn, like the area
                            // cases below.
                            column += shift;
                            if (column > maxColumn)
                            {
                                column = maxColumn;
                            }
                            CellRefCodec.WriteColumnReference(data, position + 5, column, 0, false, false);
                        }
                    }
                    position += 7;
                    break;
                // Same 7-byte size as a single-cell reference, but it is skipped without change.
                case 2:
                    position += 7;
                    break;
                // One-byte tokens with no operand.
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
                    // A 16-bit count at +1 is followed by count two-byte units, so a count of 5
                    // skips 13 bytes.
                    length = BitConverter.ToUInt16(data, position + 1);
                    position += length * 2 + 3;
                    break;
                case 24:
                    // The second byte selects the size: 25 takes 14 bytes and 29 takes 6. Any
                    // other value makes this a one-byte token, so the next byte is read as a new
                    // token.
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
                    attribute = data[position + 1];
                    // Attribute 4 carries a 16-bit count followed by count + 1 two-byte entries,
                    // plus 4 bytes of header. Every other attribute is a fixed 4 bytes.
                    if (attribute == 4)
                    {
                        // Example: a count of 2 means three entries, or 6 bytes, so 10 bytes are
                        // skipped.
                        length = BitConverter.ToUInt16(data, position + 2);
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
                case 65:
                case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 15;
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
                case 37:
                case 69:
                case 101:
                    // Only the first row, at +1, is tested against the band, and the 32-bit field
                    // at +5 is skipped. Each column, at +9 and +11, is shifted on its own, so in
                    // an area whose first column lies left of afrc only the last column moves.
                    if (currentSheet)
                    {
                        row = BitConverter.ToInt32(data, position + 1);
                        if (range.afra <= row && range.lastColumn >= row)
                        {
                            column = CellRefCodec.ReadColumnIndex(data, position + 9);
                            if (column >= range.afrc)
                            {
                                column += shift;
                                if (column > maxColumn)
                                {
                                    column = maxColumn;
                                }
                                CellRefCodec.WriteColumnReference(data, position + 9, column, 0, false, false);
                            }
                            column = CellRefCodec.ReadColumnIndex(data, position + 11);
                            if (column >= range.afrc)
                            {
                                column += shift;
                                if (column > maxColumn)
                                {
                                    column = maxColumn;
                                }
                                CellRefCodec.WriteColumnReference(data, position + 11, column, 0, false, false);
                            }
                        }
                    }
                    position += 13;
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
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 42:
                case 44:
                case 74:
                case 76:
                case 106:
                case 108:
                    position += 7;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 13;
                    break;
                case 45:
                case 77:
                case 109:
                    position += 13;
                    break;
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    // These references are rewritten only when
                    // context.ardr().ffa().wuv(sheetIndex) equals context.argb(), and currentSheet
                    // plays no part here. Layout is a 16-bit sheet index at +1, a 32-bit row at +3
                    // and a column at +7.
                    if (context.ardr().ffa().wuv(sheetIndex) == context.argb())
                    {
                        row = BitConverter.ToInt32(data, position + 3);
                        column = CellRefCodec.ReadColumnIndex(data, position + 7);
                        if (row >= range.afra && row <= range.lastColumn && column >= range.afrc)
                        {
                            column += shift;
                            if (column > maxColumn)
                            {
                                column = maxColumn;
                            }
                            CellRefCodec.WriteColumnReference(data, position + 7, column, 0, false, false);
                        }
                    }
                    position += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (context.ardr().ffa().wuv(sheetIndex) == context.argb())
                    {
                        row = BitConverter.ToInt32(data, position + 3);
                        lastRow = BitConverter.ToInt32(data, position + 7);
                        // Unlike the same-sheet area case, this test uses both the first row
                        // (32-bit) and the last row (32-bit). The area must lie wholly inside the
                        // band to be moved.
                        if (range.afra <= row && range.lastColumn >= lastRow)
                        {
                            column = CellRefCodec.ReadColumnIndex(data, position + 11);
                            if (column >= range.afrc)
                            {
                                column += shift;
                                if (column > maxColumn)
                                {
                                    column = maxColumn;
                                }
                                CellRefCodec.WriteColumnReference(data, position + 11, column, 0, false, false);
                            }
                            column = CellRefCodec.ReadColumnIndex(data, position + 13);
                            if (column >= range.afrc)
                            {
                                column += shift;
                                if (column > maxColumn)
                                {
                                    column = maxColumn;
                                }
                                CellRefCodec.WriteColumnReference(data, position + 13, column, 0, false, false);
                            }
                        }
                    }
                    position += 15;
                    break;
                case 60:
                case 92:
                case 124:
                    position += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    position += 15;
                    break;
                // An unknown token ends the scan at once, with no error raised, and the rest of
                // data is left as it is.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Subtracts range from the rectangle startRow..endRow by startColumn..endColumn, with all
    /// bounds inclusive. clipped is true only when result holds what remains, and covered is true
    /// when range covers the whole rectangle. Both flags false with a default result means either
    /// no overlap or a remainder that is not a single rectangle.
    /// </summary>
    internal static CellRange5 ClipRegion(CellRange5 range, int offset, int startRow, int startColumn, int endRow, int endColumn, out bool clipped, out bool covered)
    {
        CellRange5 result = default(CellRange5);
        clipped = false;
        covered = false;

        if (range.afrc > endColumn)
        {
            return result;
        }

        // When range starts right of startColumn, only a left strip is left. That happens only if
        // range spans every row of the rectangle and reaches endColumn; otherwise the remainder is
        // not a single rectangle, so nothing is returned.
        if (range.afrc > startColumn)
        {
            // A left strip from startColumn to range.afrc - 1 remains, unshifted, only when range
            // spans every row and reaches endColumn.
            if (range.afra > startRow || range.lastColumn < endRow || range.afrd < endColumn)
            {
                return result;
            }
            clipped = true;
            result.afra = startRow;
            result.lastColumn = endRow;
            result.afrc = startColumn;
            result.afrd = range.afrc - 1;
            return result;
        }

        // Range ends left of the rectangle, so there is no overlap.
        if (range.afrd < startColumn)
        {
            return result;
        }

        // Range covers the left columns; only if it spans every row does a right strip remain,
        // from range.afrd + 1 to endColumn, unshifted.
        if (range.afrd < endColumn)
        {
            if (range.afra > startRow || range.lastColumn < endRow)
            {
                return result;
            }
            clipped = true;
            result.afra = startRow;
            result.lastColumn = endRow;
            result.afrc = range.afrd + 1;
            result.afrd = endColumn;
            return result;
        }

        // From here on, range spans every column. A band wholly above the rectangle moves it up by
        // offset, so rows 10..12 with offset 3 become 7..9.
        if (range.lastColumn < startRow)
        {
            clipped = true;
            result.afra = startRow - offset;
            result.lastColumn = endRow - offset;
            result.afrc = startColumn;
            result.afrd = endColumn;
            return result;
        }

        // A band reaching endRow covers everything if it starts at or above startRow and misses if
        // it starts below endRow. Otherwise the top rows startRow through range.afra - 1 remain,
        // unshifted.
        if (range.lastColumn >= endRow)
        {
            if (range.afra <= startRow)
            {
                covered = true;
                return result;
            }
            if (range.afra > endRow)
            {
                return result;
            }
            clipped = true;
            result.afra = startRow;
            result.lastColumn = range.afra - 1;
            result.afrc = startColumn;
            result.afrd = endColumn;
            return result;
        }

        // The band ends inside the rectangle. If it starts below startRow, the end drops by
        // offset: rows 5..20, band 8..12 and offset 5 give 5..15. Otherwise the rows after the
        // band move up: rows 5..20, band 0..9 and offset 10 give 0..10.
        clipped = true;
        if (range.afra > startRow)
        {
            result.afra = startRow;
        }
        else
        {
            result.afra = range.lastColumn + 1 - offset;
        }
        result.lastColumn = endRow - offset;
        result.afrc = startColumn;
        result.afrd = endColumn;
        return result;
    }

    /// <summary>
    /// Column counterpart of ClipRegion, with flags that mean the same. It tests rows first, then
    /// columns, and applies offset to columns where ClipRegion applies it to rows.
    /// </summary>
    internal static CellRange5 ClipRemainder(CellRange5 range, int offset, int startRow, int startColumn, int endRow, int endColumn, out bool clipped, out bool covered)
    {
        CellRange5 result = default(CellRange5);
        clipped = false;
        covered = false;

        if (range.afra > endRow)
        {
            return result;
        }

        // Range starts inside the rows, so a top strip startRow..range.afra - 1 remains only if
        // range reaches endRow and spans every column.
        if (range.afra > startRow)
        {
            if (range.lastColumn < endRow || range.afrc > startColumn || range.afrd < endColumn)
            {
                return result;
            }
            clipped = true;
            result.afra = startRow;
            result.lastColumn = range.afra - 1;
            result.afrc = startColumn;
            result.afrd = endColumn;
            return result;
        }

        if (range.lastColumn < startRow)
        {
            return result;
        }

        // Range covers the top rows, so the bottom strip after range.lastColumn remains only if
        // range spans every column.
        if (range.lastColumn < endRow)
        {
            if (range.afrc > startColumn || range.afrd < endColumn)
            {
                return result;
            }
            clipped = true;
            result.afra = range.lastColumn + 1;
            result.lastColumn = endRow;
            result.afrc = startColumn;
            result.afrd = endColumn;
            return result;
        }

        // From here on, range spans every row. A band wholly left of the rectangle moves it left
        // by offset, so columns 10..12 with offset 2 become 8..10.
        if (range.afrd < startColumn)
        {
            clipped = true;
            result.afra = startRow;
            result.lastColumn = endRow;
            result.afrc = startColumn - offset;
            result.afrd = endColumn - offset;
            return result;
        }

        // The band ends inside the columns. If it starts right of startColumn, endColumn drops by
        // offset; otherwise the columns after the band move left, so columns 4..15, band 0..6 and
        // offset 7 give 0..8.
        if (range.afrd < endColumn)
        {
            clipped = true;
            result.afra = startRow;
            result.lastColumn = endRow;
            if (range.afrc > startColumn)
            {
                result.afrc = startColumn;
            }
            else
            {
                result.afrc = range.afrd + 1 - offset;
            }
            result.afrd = endColumn - offset;
            return result;
        }

        // A band reaching endColumn from at or before startColumn removes the whole rectangle.
        if (range.afrc <= startColumn)
        {
            covered = true;
            return result;
        }

        if (range.afrc > endColumn)
        {
            return result;
        }

        // The band starts inside and runs past endColumn, so the left columns
        // startColumn..range.afrc - 1 remain, unshifted.
        clipped = true;
        result.afra = startRow;
        result.lastColumn = endRow;
        result.afrc = startColumn;
        result.afrd = range.afrc - 1;
        return result;
    }
}
