/*
 * Walks a byte-coded token stream and advances past each token by a size set by its first byte,
 * which is either fixed or read from the bytes that follow it. ReadCellRanges turns cell and area
 * tokens into CellRange6 objects. RemapRecordIndices rewrites one-based 16-bit indices in place
 * through a lookup table. Both methods accept an offset of -1, which means a 16-bit length prefix
 * at byte 0 with tokens starting at byte 2. Both stop at the first code they do not handle, so the
 * two methods' size tables must agree for shared codes.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
    /// <summary>
    /// Returns every single-cell and area reference found before end or before the first unhandled
    /// code, in stream order. The list is empty when there are no such tokens.
    /// </summary>
    internal static ArrayList ReadCellRanges(byte[] data, int offset, int end, WorkbookContext context, Allocator allocator)
    {
        byte token;
        byte length;
        byte attribute;
        ushort size;
        int sheetIndex;
        int row1;
        int row2;
        int col1;
        int col2;
        CellRange6 range;

        // With the length prefix, a stored value of 10 gives offset 2 and end 12, so bytes 2
        // through 11 are scanned.
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        var ranges = new ArrayList();
        range = null;

        while (offset < end)
        {
            token = data[offset];
            switch (token)
            {
                // These codes have no payload and take one byte each.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    offset += 1;
                    break;

                // The byte at +1 is a count and the byte at +2 is a flag. A nonzero flag means two
                // bytes per unit: a count of 5 with the flag set skips 13 bytes, and with the flag
                // clear it skips 8.
                case 23:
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

                case 25:
                    attribute = data[offset + 1];
                    if (attribute == 4)
                    {
                        size = BitConverter.ToUInt16(data, offset + 2);
                        // When the attribute is 4, the 16-bit value at +2 is doubled and added on
                        // top of a 6-byte fixed part. For example, a size of 6 advances the scan
                        // by 18 bytes.
                        offset += size * 2 + 6;
                    }
                    else
                    {
                        // Any other attribute value gives a fixed 4-byte token, including the code
                        // and attribute bytes.
                        offset += 4;
                    }
                    break;

                case 28:
                case 29:
                    offset += 2;
                    break;

                case 30:
                case 33: case 65: case 97:
                case 41: case 73: case 105:
                    offset += 3;
                    break;

                case 31:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    offset += 9;
                    break;

                // Codes in each group differ by 32 (for example 32, 64 and 96), and the whole
                // group shares one token size.
                case 32: case 64: case 96:
                    offset += 8;
                    break;

                case 34: case 66: case 98:
                    offset += 4;
                    break;

                case 35: case 67: case 99:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    offset += 5;
                    break;

                // Single cell: a 16-bit row at +1 and a column byte at +3 become a 1-by-1 range on
                // the caller's allocator. For example, row 7 and column 2 give a range at (7, 2)
                // that is one row high and one column wide.
                case 36: case 68: case 100:
                    row1 = BitConverter.ToUInt16(data, offset + 1);
                    col1 = data[offset + 3];
                    range = new CellRange6(row1, col1, 1, 1, allocator);
                    ranges.Add(range);
                    offset += 5;
                    break;

                // Area: the rows sit at +1 and +3 and the columns at +5 and +7, and both ends are
                // inclusive. Rows 2 to 4 and columns 1 to 3 give a range at (2, 1) that is 3 rows
                // by 3 columns.
                case 37: case 69: case 101:
                    row1 = BitConverter.ToUInt16(data, offset + 1);
                    row2 = BitConverter.ToUInt16(data, offset + 3);
                    col1 = data[offset + 5];
                    col2 = data[offset + 7];
                    range = new CellRange6(row1, col1, row2 - row1 + 1, col2 - col1 + 1, allocator);
                    ranges.Add(range);
                    offset += 9;
                    break;

                case 40: case 72: case 104:
                case 57: case 89: case 121:
                case 60: case 92: case 124:
                    offset += 7;
                    break;

                // The 16-bit value at +1 is resolved to a sheet position. A range is built only
                // when that position lies within 0 to context.Count - 1, using that sheet's
                // allocator instead of the parameter. Out-of-range tokens are still skipped by 7
                // bytes, so the scan continues.
                case 58: case 90: case 122:
                    sheetIndex = context.rgr().klz(context, BitConverter.ToUInt16(data, offset + 1));
                    if (sheetIndex >= 0 && sheetIndex < context.Count)
                    {
                        row1 = BitConverter.ToUInt16(data, offset + 3);
                        col1 = data[offset + 5];
                        range = new CellRange6(row1, col1, 1, 1, context.rgm(sheetIndex).jvi());
                        ranges.Add(range);
                    }
                    offset += 7;
                    break;

                // This is the area form of the sheet-qualified token. The row and column fields
                // are shifted 2 bytes later than in the local area token, and the token is 11
                // bytes whether or not a range is added.
                case 59: case 91: case 123:
                    sheetIndex = context.rgr().klz(context, BitConverter.ToUInt16(data, offset + 1));
                    if (sheetIndex >= 0 && sheetIndex < context.Count)
                    {
                        row1 = BitConverter.ToUInt16(data, offset + 3);
                        row2 = BitConverter.ToUInt16(data, offset + 5);
                        col1 = data[offset + 7];
                        col2 = data[offset + 9];
                        range = new CellRange6(row1, col1, row2 - row1 + 1, col2 - col1 + 1, context.rgm(sheetIndex).jvi());
                        ranges.Add(range);
                    }
                    offset += 11;
                    break;

                case 61: case 93: case 125:
                    offset += 11;
                    break;

                // An unhandled code ends the scan early and returns what has been collected so
                // far. Codes 1 and 2, which RemapRecordIndices skips, end this scan.
                default:
                    return ranges;
            }
        }

        return ranges;
    }

    /// <summary>
    /// Edits data in place and returns nothing. A null or empty map leaves the bytes untouched
    /// without scanning.
    /// </summary>
    internal static void RemapRecordIndices(byte[] data, int offset, int end, Hashtable indexMap, WorkbookContext context)
    {
        byte length;
        byte attribute;
        ushort size;
        int nameIndex;
        int newIndex;
        int externIndex;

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
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }

        while (offset < end)
        {
            switch (data[offset])
            {
                // Only this method handles codes 1 and 2, as 5-byte tokens.
                case 1:
                case 2:
                    offset += 5;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    offset += 1;
                    break;

                case 23:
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

                case 25:
                    attribute = data[offset + 1];
                    if (attribute == 4)
                    {
                        size = BitConverter.ToUInt16(data, offset + 2);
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
                case 33: case 65: case 97:
                case 41: case 73: case 105:
                    offset += 3;
                    break;

                // Code 37 and its group are 9 bytes here, matching their size as area tokens in
                // ReadCellRanges.
                case 31:
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    offset += 9;
                    break;

                case 32: case 64: case 96:
                    offset += 8;
                    break;

                case 34: case 66: case 98:
                    offset += 4;
                    break;

                case 35: case 67: case 99:
                    // The stored index is one-based and the map is keyed by zero-based int. A
                    // stored 3 looks up key 2, and a mapping of 2 to 5 writes back 6. A missing
                    // key makes the Hashtable indexer return null, which leaves the token
                    // unchanged.
                    nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                    if (indexMap[nameIndex] != null)
                    {
                        newIndex = (int)indexMap[nameIndex];
                        if (newIndex != nameIndex && newIndex >= 0)
                        {
                            // GetBytes and ToUInt16 both use the machine's byte order, so the
                            // value written back matches how it is read.
                            Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 1, 2);
                        }
                    }
                    offset += 5;
                    break;

                case 36: case 68: case 100:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    offset += 5;
                    break;

                // Codes 38, 39, 70, 71, 102 and 103 are sized only here, and ReadCellRanges stops
                // on them. Codes 58, 90 and 122 are skipped here without touching their 16-bit
                // field.
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 72: case 104:
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    offset += 7;
                    break;

                case 57: case 89: case 121:
                    // The index sits at +3, behind a 16-bit value at +1. The index is rewritten
                    // only when kmb on that value returns the same result as context.rgu(), so
                    // entries for which that comparison fails are left alone.
                    nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                    externIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (indexMap[nameIndex] != null && context.rgr().kmb(externIndex) == context.rgu())
                    {
                        newIndex = (int)indexMap[nameIndex];
                        if (newIndex != nameIndex && newIndex >= 0)
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 3, 2);
                        }
                    }
                    offset += 7;
                    break;

                // Both groups are 11 bytes and carry nothing this method rewrites.
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    offset += 11;
                    break;

                // An unhandled code ends the scan, and every byte after it stays as it was.
                default:
                    return;
            }
        }
    }
}
