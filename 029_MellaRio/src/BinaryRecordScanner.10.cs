/*
 * Rewrites cell references inside a tokenized formula byte stream in place, and computes new
 * bounds for a rectangle measured against a CellRange7. ParseRecordStream steps through the stream
 * one token at a time, skipping each by its fixed or length-prefixed size. For reference tokens
 * whose row and column fall inside range, it adds offset to the column fields and clamps the
 * result at 16383. IntersectClipBounds and ClipRegion compare a rectangle, given as firstRow,
 * firstColumn, lastRow and lastColumn, against range. The first can shift rows by offset and the
 * second columns; both trim partly overlapped rectangles and report wholly covered ones through
 * removed.
 */
using System;

internal partial class BinaryRecordScanner {
    /// <summary>
    /// Mutates data in place and returns as soon as it meets a tag without a case, so bytes after
    /// an unknown tag are left untouched. Every case must advance position by the token's full
    /// size, or all later tokens would be misread.
    /// </summary>
    internal static void ParseRecordStream(CellRange7 range, int offset, SheetContext context, bool includeLocalReferences, byte[] data, int position, int end, int reserved0, int reserved1, int reserved2, int reserved3) {
        // A position of -1 means the stream begins with a 4-byte length, so scanning starts after
        // it; for example, a prefix of 20 gives end 24.
        if (position == -1) {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }
        while (position < end) {
            byte token = data[position];
            switch (token) {
            case 1:
            case 36:
            case 68:
            case 100: {
                // Plain references move only when includeLocalReferences is set, while the
                // sheet-qualified cases below are filtered by sheet instead.
                if (includeLocalReferences) {
                    // The token is the tag, a 4-byte row at +1 and a column read through
                    // BitHelper.amcp at +5, 7 bytes in all.
                    int row = BitConverter.ToInt32(data, position + 1);
                    int column = BitHelper.amcp(data, position + 5);
                    // A single-cell reference is capped at 16383, like the area cases.
                    if (row >= range.StartRow && row <= range.StartColumn && column >= range.EndRow) {
                        column += offset;
                        // Example: with offset 3, a column of 16382 becomes 16385 and is clamped
                        // to 16383.
                        if (column > 16383) {
                            column = 16383;
                        }
                        // The shifted column is written back at the same offset, so the caller's
                        // array carries the change.
                        BitHelper.amcp(data, position + 5, column, 0, false, false);
                    }
                }
                // The 7-byte advance happens whether or not the reference moved.
                position += 7;
                break;
            }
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
                // These tags have no payload, so only the tag byte is skipped.
                position++;
                break;
            case 23: {
                // A 16-bit character count follows the tag and each character takes two bytes, so
                // a count of 5 skips 5 * 2 + 3 = 13 bytes.
                int length = BitConverter.ToUInt16(data, position + 1);
                position += length * 2 + 3;
                break;
            }
            case 24:
                // The size depends on the byte after the tag: 25 gives 14 bytes, 29 gives 6, and
                // any other value skips only the tag.
                if (data[position + 1] == 25) {
                    position += 14;
                }
                else if (data[position + 1] == 29) {
                    position += 6;
                }
                else {
                    position++;
                }
                break;
            case 25: {
                byte attribute = data[position + 1];
                // Attribute 4 carries a 16-bit count and count + 1 two-byte jump offsets; every
                // other attribute is a fixed 4 bytes.
                if (attribute == 4) {
                    ushort choiceLength = BitConverter.ToUInt16(data, position + 2);
                    // Example: a count of 3 skips 3 * 2 + 6 = 12 bytes.
                    position += choiceLength * 2 + 6;
                }
                else {
                    position += 4;
                }
                break;
            }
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
            case 101: {
                if (includeLocalReferences) {
                    // The area layout is first row at +1, last row at +5, first column at +9 and
                    // last column at +11, 13 bytes in all.
                    int firstRow = BitConverter.ToInt32(data, position + 1);
                    int lastRow = BitConverter.ToInt32(data, position + 5);
                    // An area moves only when both its first and last row fall inside the row
                    // band.
                    if (firstRow >= range.StartRow && lastRow <= range.StartColumn) {
                        // Each column end is tested on its own, so an area starting before
                        // range.EndRow has only its last column shifted; with EndRow 3 and offset
                        // 2, columns 1..4 become 1..6.
                        int firstColumn = BitHelper.amcp(data, position + 9);
                        if (firstColumn >= range.EndRow) {
                            firstColumn += offset;
                            if (firstColumn > 16383) {
                                firstColumn = 16383;
                            }
                            BitHelper.amcp(data, position + 9, firstColumn, 0, false, false);
                        }
                        int lastColumn = BitHelper.amcp(data, position + 11);
                        if (lastColumn >= range.EndRow) {
                            lastColumn += offset;
                            if (lastColumn > 16383) {
                                lastColumn = 16383;
                            }
                            BitHelper.amcp(data, position + 11, lastColumn, 0, false, false);
                        }
                    }
                }
                position += 13;
                break;
            }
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
            case 122: {
                // Sheet-qualified references ignore includeLocalReferences. The 16-bit index is
                // resolved through context, and only references that resolve to context.juy() are
                // shifted; the row is at +3 and the column at +7.
                int sheetReference = BitConverter.ToUInt16(data, position + 1);
                if (context.jsn().rdz().kji(sheetReference) == context.juy()) {
                    int row = BitConverter.ToInt32(data, position + 3);
                    int column = BitHelper.amcp(data, position + 7);
                    if (row >= range.StartRow && row <= range.StartColumn && column >= range.EndRow) {
                        column += offset;
                        if (column > 16383) {
                            column = 16383;
                        }
                        BitHelper.amcp(data, position + 7, column, 0, false, false);
                    }
                }
                position += 9;
                break;
            }
            case 59:
            case 91:
            case 123: {
                int sheetReference = BitConverter.ToUInt16(data, position + 1);
                if (context.jsn().rdz().kji(sheetReference) == context.juy()) {
                    // The fields match the local area case, each two bytes later because of the
                    // sheet index.
                    int firstRow = BitConverter.ToInt32(data, position + 3);
                    int lastRow = BitConverter.ToInt32(data, position + 7);
                    // As in the local area case, both first and last row must lie in the band
                    // before the columns move.
                    if (firstRow >= range.StartRow && lastRow <= range.StartColumn) {
                        int firstColumn = BitHelper.amcp(data, position + 11);
                        if (firstColumn >= range.EndRow) {
                            firstColumn += offset;
                            if (firstColumn > 16383) {
                                firstColumn = 16383;
                            }
                            BitHelper.amcp(data, position + 11, firstColumn, 0, false, false);
                        }
                        int lastColumn = BitHelper.amcp(data, position + 13);
                        if (lastColumn >= range.EndRow) {
                            lastColumn += offset;
                            if (lastColumn > 16383) {
                                lastColumn = 16383;
                            }
                            BitHelper.amcp(data, position + 13, lastColumn, 0, false, false);
                        }
                    }
                }
                position += 15;
                break;
            }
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
            // An unlisted tag ends the scan, since its size is unknown and the next tag cannot be
            // located.
            default:
                return;
            }
        }
    }

    /// <summary>
    /// The rectangle's rows firstRow..lastRow are tested against range.StartRow..range.StartColumn,
    /// and its columns firstColumn..lastColumn against range.EndRow..range.EndColumn. Unless
    /// adjusted is set, the result is the default all-zero range; removed is set instead when the
    /// rectangle lies wholly inside range.
    /// </summary>
    internal static CellRange7 IntersectClipBounds(CellRange7 range, int offset, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool adjusted, out bool removed) {
        CellRange7 result = default(CellRange7);
        adjusted = false;
        removed = false;
        // A rectangle whose columns all lie before range.EndRow is left alone.
        if (range.EndRow > lastColumn) {
            return result;
        }
        // The rectangle straddles range.EndRow. It is cut to end at range.EndRow - 1 only if range
        // covers all its rows and reaches past lastColumn; for example, columns 2..8 with EndRow 5
        // become 2..4.
        if (range.EndRow > firstColumn) {
            if (range.StartRow > firstRow) {
                return result;
            }
            if (range.StartColumn < lastRow) {
                return result;
            }
            if (range.EndColumn < lastColumn) {
                return result;
            }
            adjusted = true;
            result.StartRow = firstRow;
            result.StartColumn = lastRow;
            result.EndRow = firstColumn;
            result.EndColumn = range.EndRow - 1;
            return result;
        }
        // A rectangle whose columns all lie past range.EndColumn is left alone.
        if (range.EndColumn < firstColumn) {
            return result;
        }
        // Range covers the rectangle's first columns but ends before lastColumn; with full row
        // coverage, the rectangle keeps only the columns after range.EndColumn.
        if (range.EndColumn < lastColumn) {
            if (range.StartRow > firstRow) {
                return result;
            }
            if (range.StartColumn < lastRow) {
                return result;
            }
            adjusted = true;
            result.StartRow = firstRow;
            result.StartColumn = lastRow;
            result.EndRow = range.EndColumn + 1;
            result.EndColumn = lastColumn;
            return result;
        }
        // From here range covers every column of the rectangle, so the rows decide. A rectangle
        // wholly past range.StartColumn moves back by offset; for example, rows 12..15 with offset
        // 4 become 8..11.
        if (range.StartColumn < firstRow) {
            adjusted = true;
            result.StartRow = firstRow - offset;
            result.StartColumn = lastRow - offset;
            result.EndRow = firstColumn;
            result.EndColumn = lastColumn;
            return result;
        }
        // Range's rows end inside the rectangle, so the last row moves by offset. The first row
        // stays at firstRow when range starts after it; otherwise it becomes range.StartColumn + 1
        // - offset.
        if (range.StartColumn < lastRow) {
            adjusted = true;
            if (range.StartRow > firstRow) {
                result.StartRow = firstRow;
            }
            else {
                result.StartRow = range.StartColumn + 1 - offset;
            }
            result.StartColumn = lastRow - offset;
            result.EndRow = firstColumn;
            result.EndColumn = lastColumn;
            return result;
        }
        // Both spans lie inside range, so the rectangle is reported as removed.
        if (range.StartRow <= firstRow) {
            removed = true;
            return result;
        }
        if (range.StartRow > lastRow) {
            return result;
        }
        // Range starts inside the rectangle's rows and runs past lastRow, so the rectangle keeps
        // rows firstRow..range.StartRow - 1.
        adjusted = true;
        result.StartRow = firstRow;
        result.StartColumn = range.StartRow - 1;
        result.EndRow = firstColumn;
        result.EndColumn = lastColumn;
        return result;
    }

    /// <summary>
    /// Follows IntersectClipBounds with rows and columns swapped: rows are checked first for
    /// trimming, and columns shift by offset once range covers every row of the rectangle.
    /// </summary>
    internal static CellRange7 ClipRegion(CellRange7 range, int offset, int firstRow, int firstColumn, int lastRow, int lastColumn, out bool adjusted, out bool removed) {
        CellRange7 result = default(CellRange7);
        adjusted = false;
        removed = false;
        if (range.StartRow > lastRow) {
            return result;
        }
        // Range starts inside the rectangle's rows; with columns covered, the rectangle keeps rows
        // firstRow..range.StartRow - 1.
        if (range.StartRow > firstRow) {
            if (range.StartColumn < lastRow) {
                return result;
            }
            if (range.EndRow > firstColumn) {
                return result;
            }
            if (range.EndColumn < lastColumn) {
                return result;
            }
            adjusted = true;
            result.StartRow = firstRow;
            result.StartColumn = range.StartRow - 1;
            result.EndRow = firstColumn;
            result.EndColumn = lastColumn;
            return result;
        }
        if (range.StartColumn < firstRow) {
            return result;
        }
        // Range's rows end inside the rectangle, which then keeps rows range.StartColumn +
        // 1..lastRow.
        if (range.StartColumn < lastRow) {
            if (range.EndRow > firstColumn) {
                return result;
            }
            if (range.EndColumn < lastColumn) {
                return result;
            }
            adjusted = true;
            result.StartRow = range.StartColumn + 1;
            result.StartColumn = lastRow;
            result.EndRow = firstColumn;
            result.EndColumn = lastColumn;
            return result;
        }
        // Example: with range columns 3..5 and offset 3, rectangle columns 7..9 become 4..6.
        if (range.EndColumn < firstColumn) {
            adjusted = true;
            result.StartRow = firstRow;
            result.StartColumn = lastRow;
            result.EndRow = firstColumn - offset;
            result.EndColumn = lastColumn - offset;
            return result;
        }
        // Range ends inside the columns. With EndRow 3, EndColumn 5 and offset 3, columns 4..9
        // become 3..6; a rectangle starting before range.EndRow keeps firstColumn as its start.
        if (range.EndColumn < lastColumn) {
            adjusted = true;
            result.StartRow = firstRow;
            result.StartColumn = lastRow;
            if (range.EndRow > firstColumn) {
                result.EndRow = firstColumn;
            }
            else {
                result.EndRow = range.EndColumn + 1 - offset;
            }
            result.EndColumn = lastColumn - offset;
            return result;
        }
        // Every row and column lies inside range, so the rectangle is reported as removed.
        if (range.EndRow <= firstColumn) {
            removed = true;
            return result;
        }
        if (range.EndRow > lastColumn) {
            return result;
        }
        // Range's columns start inside the rectangle and reach past it, so the rectangle keeps
        // columns firstColumn..range.EndRow - 1.
        adjusted = true;
        result.StartRow = firstRow;
        result.StartColumn = lastRow;
        result.EndRow = firstColumn;
        result.EndColumn = range.EndRow - 1;
        return result;
    }
}
