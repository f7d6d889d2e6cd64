/*
 * Walks a byte stream of one-byte tokens, each followed by operand bytes, advancing by a size
 * fixed per token or read from the stream. Both methods use the same skip widths for nearly every
 * token, and codes that differ by 32 or 64 share one branch. ScanBlob returns true once any token
 * refers to a given row and column, or to a name present in the supplied table. ValidateBlob
 * returns true once any token's 2-byte sheet operand fails a workbook check. Both return false at
 * the end of the range or on the first token code they do not list.
 */
using System;
using System.Collections;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Returns true on the first matching reference, with no further scanning. Absolute references
    /// (36, 37) are tested only when checkReferences is set. Relative ones (44, 45) are always
    /// tested, and sheet-qualified ones (58, 59) only when their sheet operand equals sheetIndex.
    /// The range [start, end) is used as given unless start is -1.
    /// </summary>
    internal static bool ScanBlob(int baseRow, int baseColumn, byte[] data, int start, int end, int row, int column, int sheetIndex, SheetDataWriter writer, bool checkReferences, Hashtable names)
    {
        _ = writer.Workbook;
        int position = start;
        // A start of -1 means the data carries its own length prefix, and scanning begins right
        // after it.
        if (position == -1)
        {
            position = 4;
            // For example, if the first four bytes hold 20, scanning covers offsets 4 through 23
            // and stops once position reaches 24.
            end = BitConverter.ToInt32(data, 0) + position;
        }

        int refSheet;
        int firstRow;
        int lastRow;
        int firstColumn;
        int lastColumn;

        // Each branch must advance position by exactly its token's width, or every later token
        // will be read out of step.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                {
                    // Token 1 reads a 4-byte row and a column operand at offset 5, and looks up a
                    // cell with them in the writer.
                    firstRow = BitConverter.ToInt32(data, position + 1);
                    firstColumn = BitHelper.amcp(data, position + 5);
                    Cell3 cell = writer.GetCellAt(firstRow, firstColumn);
                    if (cell != null)
                    {
                        PictureData pictureData = cell.Data();
                        // When that cell exists, the scan restarts on the bytes taken from its
                        // data, with the original start and end. A start of -1 therefore rereads
                        // the length prefix of the new array, and the outcome of that rescan is
                        // returned directly.
                        data = pictureData.aboj();
                        return ScanBlob(baseRow, baseColumn, data, start, end, row, column, sheetIndex, writer, checkReferences, names);
                    }
                    // With no cell at that position, the token is skipped as one byte plus six
                    // operand bytes, the same width as token 2.
                    position += 7;
                    break;
                }
                case 2:
                    position += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                {
                    // The 2-byte count gives the number of two-byte units that follow. A count of
                    // 5 advances 1 + 2 + 10 = 13 bytes.
                    int length = BitConverter.ToUInt16(data, position + 1);
                    position += length * 2 + 3;
                    break;
                }
                case 24:
                    // The width of token 24 depends on the byte after it: 25 skips 14 bytes, 29
                    // skips 6, and any other value skips only the token byte.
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
                {
                    byte attribute = data[position + 1];
                    // Attribute 4 is followed by a 2-byte count; the skip is count * 2 + 6 bytes.
                    // A count of 3 advances 12 bytes. Every other attribute is a fixed 4 bytes.
                    if (attribute == 4)
                    {
                        ushort count = BitConverter.ToUInt16(data, position + 2);
                        position += count * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                }
                case 28: case 29:
                    position += 2;
                    break;
                case 30: case 33: case 65: case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32: case 64: case 96:
                    position += 15;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                {
                    // The stored 2-byte value is one-based, so a stored 1 looks up key 0 in names.
                    int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                    // A Hashtable indexer returns null for an absent key, so only names present in
                    // the table end the scan with true.
                    if (names[nameIndex] != null)
                    {
                        return true;
                    }
                    position += 5;
                    break;
                }
                case 36: case 68: case 100:
                    if (checkReferences)
                    {
                        firstRow = BitConverter.ToInt32(data, position + 1);
                        firstColumn = BitHelper.amcp(data, position + 5);
                        if (firstRow == row && firstColumn == column)
                        {
                            return true;
                        }
                    }
                    position += 7;
                    break;
                case 37: case 69: case 101:
                    if (checkReferences)
                    {
                        firstRow = BitConverter.ToInt32(data, position + 1);
                        lastRow = BitConverter.ToInt32(data, position + 5);
                        firstColumn = BitHelper.amcp(data, position + 9);
                        lastColumn = BitHelper.amcp(data, position + 11);
                        // The range test is inclusive on all four sides. Row 5, column 2 matches
                        // rows 3 to 7 and columns 2 to 4.
                        if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                        {
                            return true;
                        }
                    }
                    position += 13;
                    break;
                case 40: case 72: case 104:
                    position += 7;
                    break;
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 42: case 74: case 106:
                    position += 7;
                    break;
                case 43: case 75: case 107:
                    position += 13;
                    break;
                case 44: case 76: case 108:
                    // Row and column are computed from baseRow and baseColumn, together with the
                    // flag byte at offset 6, before the comparison. This happens whether or not
                    // checkReferences is set.
                    firstRow = BitHelper.amcp(data, position + 1, baseRow, data[position + 6]);
                    firstColumn = BitHelper.amco(data, position + 5, baseColumn, data[position + 6]);
                    if (firstRow == row && firstColumn == column)
                    {
                        return true;
                    }
                    position += 7;
                    break;
                case 45: case 77: case 109:
                    // The first corner uses the flag byte at offset 10 and the second uses the one
                    // at offset 12. The comparison then uses the same inclusive test as the
                    // absolute range token.
                    firstRow = BitHelper.amcp(data, position + 1, baseRow, data[position + 10]);
                    lastRow = BitHelper.amcp(data, position + 5, baseRow, data[position + 12]);
                    firstColumn = BitHelper.amco(data, position + 9, baseColumn, data[position + 10]);
                    lastColumn = BitHelper.amco(data, position + 11, baseColumn, data[position + 12]);
                    if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                    {
                        return true;
                    }
                    position += 13;
                    break;
                case 57: case 89: case 121:
                    position += 7;
                    break;
                case 58: case 90: case 122:
                    // The 2-byte sheet operand must equal sheetIndex before the cell that follows
                    // is compared. A reference to any other sheet is just skipped over its 9
                    // bytes.
                    refSheet = BitConverter.ToUInt16(data, position + 1);
                    if (refSheet == sheetIndex)
                    {
                        firstRow = BitConverter.ToInt32(data, position + 3);
                        firstColumn = BitHelper.amcp(data, position + 7);
                        if (firstRow == row && firstColumn == column)
                        {
                            return true;
                        }
                    }
                    position += 9;
                    break;
                case 59: case 91: case 123:
                    refSheet = BitConverter.ToUInt16(data, position + 1);
                    if (refSheet == sheetIndex)
                    {
                        firstRow = BitConverter.ToInt32(data, position + 3);
                        lastRow = BitConverter.ToInt32(data, position + 7);
                        firstColumn = BitHelper.amcp(data, position + 11);
                        lastColumn = BitHelper.amcp(data, position + 13);
                        if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                        {
                            return true;
                        }
                    }
                    position += 15;
                    break;
                case 60: case 92: case 124:
                    position += 9;
                    break;
                case 61: case 93: case 125:
                    position += 15;
                    break;
                // Any code not listed, such as 26, 27, 38 or 39, stops the scan with false,
                // because its width is unknown.
                default:
                    return false;
            }
        }

        // Reaching end without a match means no listed reference or name was found.
        return false;
    }

    /// <summary>
    /// Uses the same start of -1 rule and skip widths as ScanBlob, but reads operands only for the
    /// sheet-qualified token groups 57 to 61, plus 32 and plus 64. Token 1 is skipped with no cell
    /// lookup.
    /// </summary>
    internal static bool ValidateBlob(byte[] data, int start, int end, Workbook2 workbook)
    {
        int position = start;
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }

        int refSheet;

        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1: case 2:
                    position += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                {
                    int length = BitConverter.ToUInt16(data, position + 1);
                    position += length * 2 + 3;
                    break;
                }
                // Same layout as in ScanBlob: attribute 4 carries a variable count, and every
                // other attribute is 4 bytes.
                case 25:
                {
                    byte attribute = data[position + 1];
                    if (attribute == 4)
                    {
                        ushort count = BitConverter.ToUInt16(data, position + 2);
                        position += count * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
                }
                case 28: case 29:
                    position += 2;
                    break;
                case 30: case 33: case 65: case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32: case 64: case 96:
                    position += 15;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                // Unlike ScanBlob, the name index is not looked up here, and the token is skipped
                // as 5 bytes.
                case 35: case 67: case 99:
                    position += 5;
                    break;
                case 36: case 68: case 100:
                    position += 7;
                    break;
                case 37: case 69: case 101:
                    position += 13;
                    break;
                case 40: case 72: case 104:
                    position += 7;
                    break;
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 42: case 74: case 106:
                    position += 7;
                    break;
                case 43: case 75: case 107:
                    position += 13;
                    break;
                case 44: case 76: case 108:
                    position += 7;
                    break;
                case 45: case 77: case 109:
                    position += 13;
                    break;
                case 57: case 89: case 121:
                    // Each sheet-qualified group reads the 2-byte operand right after the token.
                    // It returns true as soon as workbook.rdz().kjj of that operand differs from
                    // workbook.red(), and otherwise skips the group's fixed width.
                    refSheet = BitConverter.ToUInt16(data, position + 1);
                    if (workbook.rdz().kjj(refSheet) != workbook.red())
                    {
                        return true;
                    }
                    position += 7;
                    break;
                case 58: case 90: case 122:
                    refSheet = BitConverter.ToUInt16(data, position + 1);
                    if (workbook.rdz().kjj(refSheet) != workbook.red())
                    {
                        return true;
                    }
                    position += 9;
                    break;
                case 59: case 91: case 123:
                    refSheet = BitConverter.ToUInt16(data, position + 1);
                    if (workbook.rdz().kjj(refSheet) != workbook.red())
                    {
                        return true;
                    }
                    position += 15;
                    break;
                case 60: case 92: case 124:
                    refSheet = BitConverter.ToUInt16(data, position + 1);
                    if (workbook.rdz().kjj(refSheet) != workbook.red())
                    {
                        return true;
                    }
                    position += 9;
                    break;
                case 61: case 93: case 125:
                    refSheet = BitConverter.ToUInt16(data, position + 1);
                    if (workbook.rdz().kjj(refSheet) != workbook.red())
                    {
                        return true;
                    }
                    position += 15;
                    break;
                // Token 24 has no branch here, so it ends the walk with false, as does any other
                // unlisted code.
                default:
                    return false;
            }
        }

        // Every sheet operand in the range passed the comparison, so the result is false.
        return false;
    }
}
