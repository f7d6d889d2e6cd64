/*
 * Rewrites position values stored in a byte token stream, and works out how a rectangle changes
 * when a region is cut out of it. DecodeRecords steps through the stream one token at a time and
 * uses each token code to find that token's size. For tokens that carry a position, it adds shift
 * to a one-byte coordinate in place when the position lies inside range. The two Clip methods
 * treat range as the removed region and their four int arguments as a rectangle, and report
 * through changed and removed whether the rectangle was moved, trimmed or deleted. The two differ
 * only in which axis the region must fully cover before the rectangle is shifted by count. All
 * three methods are static and share no state; DecodeRecords edits data directly.
 */
using System;

internal partial class RecordRewriter
{
    /// <summary>
    /// Reads tokens from data starting at offset and stops at end. It also stops, without raising
    /// an error, at the first token code it does not list, so anything after an unknown code is
    /// left untouched. Codes that differ by 32 or 64 (such as 36, 68 and 100) share the same size
    /// and handling.
    /// </summary>
    internal static void DecodeRecords(CellRange7 range, int shift, SheetContext sheet, bool adjustReferences, byte[] data, int offset, int end, int extra1, int extra2, int extra3, int extra4)
    {
        int row;
        int lastRow;
        int column;
        int sheetIndex;
        byte token;
        byte attribute;
        byte length;

        // An offset of -1 means data begins with its own 16-bit length, read in the platform's
        // byte order through BitConverter. Decoding then starts after those two bytes and the
        // passed end is replaced, so a stored length of 10 gives the range 2..12.
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        while (offset < end)
        {
            token = data[offset];
            switch (token)
            {
                case 1:
                case 36:
                case 68:
                case 100:
                    // A single-reference token holds a 16-bit value at +1 and a byte at +3. The
                    // byte is moved only when the 16-bit value lies between range.StartRow and
                    // range.StartColumn inclusive and the byte is at or above range.EndRow.
                    // Example: range 5..9 with EndRow 3 and shift 2, value 7 and byte 4, gives
                    // byte 6.
                    if (adjustReferences)
                    {
                        row = BitConverter.ToUInt16(data, offset + 1);
                        column = data[offset + 3];
                        if (row >= range.StartRow && row <= range.StartColumn && column >= range.EndRow)
                        {
                            column += shift;
                            // Results above 255 are clamped so they still fit in the byte; with
                            // shift 10, byte 250 becomes 255 instead of wrapping to 4.
                            if (column > 255)
                            {
                                column = 255;
                            }
                            data[offset + 3] = (byte)column;
                        }
                    }
                    offset += 5;
                    break;
                // These codes are a single byte with no payload.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                    // Length-prefixed text: byte +1 is a character count and byte +2 a flag, and a
                    // nonzero flag means two bytes per character. A count of 5 with flag 1 skips
                    // 13 bytes; with flag 0 it skips 8.
                    length = data[offset + 1];
                    if (data[offset + 2] != 0)
                    {
                        offset += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        offset += (ushort)(length + 3);
                    }
                    break;
                case 24:
                    // The byte after code 24 selects the size: 25 gives 14 bytes, 29 gives 6, and
                    // any other value skips only the code byte.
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
                    attribute = data[offset + 1];
                    // For attribute 4, a 16-bit count follows, and count + 1 two-byte offsets are
                    // skipped beyond the 4-byte header. Every other attribute is 4 bytes in total.
                    if (attribute == 4)
                    {
                        // Example: a count of 3 skips 3 * 2 + 6 = 12 bytes.
                        int skip = BitConverter.ToUInt16(data, offset + 2);
                        offset += skip * 2 + 6;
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
                    offset += 8;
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
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    // An area token holds two 16-bit values at +1 and +3 and two bytes at +5 and
                    // +7. Both 16-bit values must fall within range.StartRow..range.StartColumn.
                    // Each byte is then shifted separately when it is at or above range.EndRow, so
                    // an area can keep its first byte while its second moves.
                    if (adjustReferences)
                    {
                        row = BitConverter.ToUInt16(data, offset + 1);
                        lastRow = BitConverter.ToUInt16(data, offset + 3);
                        if (range.StartRow <= row && range.StartColumn >= lastRow)
                        {
                            column = data[offset + 5];
                            if (column >= range.EndRow)
                            {
                                column += shift;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[offset + 5] = (byte)column;
                            }
                            column = data[offset + 7];
                            if (column >= range.EndRow)
                            {
                                column += shift;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[offset + 7] = (byte)column;
                            }
                        }
                    }
                    offset += 9;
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
                    offset += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    offset += 9;
                    break;
                case 57:
                case 89:
                case 121:
                    offset += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    // A sheet-qualified reference puts a 16-bit sheet index at +1, followed by the
                    // single-reference layout moved two bytes later. The byte at +5 changes only
                    // when sheet.jsn().rdz().kji(index) equals sheet.juy(); this check takes the
                    // place of the adjustReferences test used by the unqualified cases.
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.jsn().rdz().kji(sheetIndex) == sheet.juy())
                    {
                        row = BitConverter.ToUInt16(data, offset + 3);
                        column = data[offset + 5];
                        if (row >= range.StartRow && row <= range.StartColumn && column >= range.EndRow)
                        {
                            column += shift;
                            if (column > 255)
                            {
                                column = 255;
                            }
                            data[offset + 5] = (byte)column;
                        }
                    }
                    offset += 7;
                    break;
                case 59:
                case 91:
                case 123:
                    // A sheet-qualified area uses the same sheet check, then the area layout moved
                    // two bytes later, adjusting the bytes at +7 and +9; the whole token is 11
                    // bytes.
                    sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (sheet.jsn().rdz().kji(sheetIndex) == sheet.juy())
                    {
                        row = BitConverter.ToUInt16(data, offset + 3);
                        lastRow = BitConverter.ToUInt16(data, offset + 5);
                        if (range.StartRow <= row && range.StartColumn >= lastRow)
                        {
                            column = data[offset + 7];
                            if (column >= range.EndRow)
                            {
                                column += shift;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[offset + 7] = (byte)column;
                            }
                            column = data[offset + 9];
                            if (column >= range.EndRow)
                            {
                                column += shift;
                                if (column > 255)
                                {
                                    column = 255;
                                }
                                data[offset + 9] = (byte)column;
                            }
                        }
                    }
                    offset += 11;
                    break;
                case 60:
                case 92:
                case 124:
                    offset += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    offset += 11;
                    break;
                // An unlisted code ends decoding at once, because its size is unknown and the next
                // token cannot be located.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Treats startRow..startColumn as the rectangle's first-axis span and endRow..endColumn as its
    /// second-axis span, matched against range's StartRow..StartColumn and EndRow..EndColumn spans.
    /// When the region spans the whole second axis, the first axis is shifted back by count or
    /// trimmed, or the rectangle is removed. When the region covers one second-axis edge and the
    /// whole first axis, that edge is trimmed. Every other case leaves both flags false and returns
    /// the default CellRange7, so callers must test changed and removed before using the result.
    /// </summary>
    internal static CellRange7 ClipRectangleToBounds(CellRange7 range, int count, int startRow, int endRow, int startColumn, int endColumn, out bool changed, out bool removed)
    {
        CellRange7 result = default(CellRange7);
        changed = false;
        removed = false;
        // A region that starts beyond the rectangle's far second-axis edge cannot touch it.
        if (range.EndRow > endColumn)
        {
            return result;
        }
        if (range.EndRow <= endRow)
        {
            if (range.EndColumn < endRow)
            {
                return result;
            }
            if (range.EndColumn >= endColumn)
            {
                // The region ends before the rectangle on the first axis, so the whole rectangle
                // moves back by count. Example: rectangle 10..20 by 2..5, region 3..4 by 0..9 and
                // count 2 give 8..18 by 2..5.
                if (range.StartColumn < startRow)
                {
                    changed = true;
                    result.StartRow = startRow - count;
                    result.StartColumn = startColumn - count;
                    result.EndRow = endRow;
                    result.EndColumn = endColumn;
                    return result;
                }
                // The region ends inside the rectangle, so the far edge moves back by count and
                // the near edge becomes the smaller of startRow and range.StartRow.
                if (range.StartColumn < startColumn)
                {
                    changed = true;
                    if (range.StartRow > startRow)
                    {
                        result.StartRow = startRow;
                    }
                    else
                    {
                        result.StartRow = range.StartRow;
                    }
                    result.StartColumn = startColumn - count;
                    result.EndRow = endRow;
                    result.EndColumn = endColumn;
                    return result;
                }
                // The region covers the rectangle's whole first-axis span, so nothing is left of
                // it.
                if (range.StartRow <= startRow)
                {
                    removed = true;
                    return result;
                }
                if (range.StartRow > startColumn)
                {
                    return result;
                }
                // The region starts inside and runs past the far edge, so the rectangle is cut
                // just before it; region 15..30 against 10..20 gives 10..14.
                changed = true;
                result.StartRow = startRow;
                result.StartColumn = range.StartRow - 1;
                result.EndRow = endRow;
                result.EndColumn = endColumn;
                return result;
            }
            // The region covers only the near second-axis edge. The rectangle loses the part up to
            // range.EndColumn only when the region also spans its whole first axis.
            if (range.StartRow > startRow || range.StartColumn < startColumn)
            {
                return result;
            }
            changed = true;
            result.StartRow = startRow;
            result.StartColumn = startColumn;
            result.EndRow = range.EndColumn + 1;
            result.EndColumn = endColumn;
            return result;
        }
        // The region starts inside the second-axis span and runs past its end; with full
        // first-axis cover, the span ends at range.EndRow - 1. A region lying strictly inside the
        // rectangle reaches the unchanged result.
        if (range.EndColumn < endColumn || range.StartRow > startRow || range.StartColumn < startColumn)
        {
            return result;
        }
        changed = true;
        result.StartRow = startRow;
        result.StartColumn = startColumn;
        result.EndRow = endRow;
        result.EndColumn = range.EndRow - 1;
        return result;
    }

    /// <summary>
    /// Mirrors ClipRectangleToBounds with the axes swapped. The region must span the whole first
    /// axis (startRow..startColumn) before the second-axis span endRow..endColumn is shifted back
    /// by count or trimmed, or the rectangle is removed. Partial first-axis cover combined with
    /// full second-axis cover trims a first-axis edge. Unchanged cases again return the default
    /// CellRange7 with both flags false.
    /// </summary>
    internal static CellRange7 ClipRectangleToSpan(CellRange7 range, int count, int startRow, int endRow, int startColumn, int endColumn, out bool changed, out bool removed)
    {
        CellRange7 result = default(CellRange7);
        changed = false;
        removed = false;
        if (range.StartRow > startColumn)
        {
            return result;
        }
        if (range.StartRow <= startRow)
        {
            if (range.StartColumn < startRow)
            {
                return result;
            }
            if (range.StartColumn >= startColumn)
            {
                // The region lies before the rectangle on the second axis, so that span moves back
                // by count; 2..5 against a region ending at 1, with count 2, becomes 0..3.
                if (range.EndColumn < endRow)
                {
                    changed = true;
                    result.StartRow = startRow;
                    result.StartColumn = startColumn;
                    result.EndRow = endRow - count;
                    result.EndColumn = endColumn - count;
                    return result;
                }
                if (range.EndColumn < endColumn)
                {
                    changed = true;
                    result.StartRow = startRow;
                    result.StartColumn = startColumn;
                    // The region ends inside the second-axis span, so the span starts at the
                    // smaller of endRow and range.EndRow and its end moves back by count.
                    if (range.EndRow > endRow)
                    {
                        result.EndRow = endRow;
                    }
                    else
                    {
                        result.EndRow = range.EndRow;
                    }
                    result.EndColumn = endColumn - count;
                    return result;
                }
                // Full cover on both axes removes the rectangle.
                if (range.EndRow <= endRow)
                {
                    removed = true;
                    return result;
                }
                if (range.EndRow > endColumn)
                {
                    return result;
                }
                changed = true;
                result.StartRow = startRow;
                result.StartColumn = startColumn;
                result.EndRow = endRow;
                result.EndColumn = range.EndRow - 1;
                return result;
            }
            // The region covers only the near first-axis edge. The rectangle then starts at
            // range.StartColumn + 1, but only if the region spans its whole second axis.
            if (range.EndRow > endRow || range.EndColumn < endColumn)
            {
                return result;
            }
            changed = true;
            result.StartRow = range.StartColumn + 1;
            result.StartColumn = startColumn;
            result.EndRow = endRow;
            result.EndColumn = endColumn;
            return result;
        }
        // The region starts inside the first-axis span and runs past its end. Under the same full
        // second-axis condition, the span is cut to end at range.StartRow - 1.
        if (range.StartColumn < startColumn || range.EndRow > endRow || range.EndColumn < endColumn)
        {
            return result;
        }
        changed = true;
        result.StartRow = startRow;
        result.StartColumn = range.StartRow - 1;
        result.EndRow = endRow;
        result.EndColumn = endColumn;
        return result;
    }
}
