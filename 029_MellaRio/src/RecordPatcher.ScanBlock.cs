/*
 * Walks a packed byte stream of one-byte token codes, each followed by operands of a fixed or
 * self-described size, and decides whether the stream touches something of interest. ScanBlock
 * returns true at the first token that refers to a given row and column, whether directly, through
 * a range containing it, through a sheet-qualified reference whose sheet index matches, or through
 * a name index present in the supplied table. A token pointing at a cell is followed once into
 * that cell's record. ScanEntries uses the same size table but only asks whether any
 * sheet-qualified token maps, through the workbook context, to a value other than the current one.
 * Both return false at the end of the stream or at the first token code they do not list.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
    /// <summary>
    /// Entry point that allows following a token-1 pointer into a cell's record; the recursive call
    /// below turns that off.
    /// </summary>
    internal static bool ScanBlock(int baseRow, int baseColumn, byte[] data, int start, int end, int row, int column, int sheetIndex, Allocator sheet, bool checkLocalRefs, Hashtable names)
    {
        return ScanBlock(baseRow, baseColumn, data, start, end, row, column, sheetIndex, sheet, checkLocalRefs, names, true);
    }

    /// <summary>
    /// Returns true on the first matching reference and false otherwise. The checkLocalRefs flag
    /// gates only the plain and relative single-cell and range tokens. Sheet-qualified tokens are
    /// compared against sheetIndex regardless of it, and name tokens are always checked against
    /// names.
    /// </summary>
    private static bool ScanBlock(int baseRow, int baseColumn, byte[] data, int start, int end, int row, int column, int sheetIndex, Allocator sheet, bool checkLocalRefs, Hashtable names, bool followShared)
    {
        int sheetRef = 0, firstRow = 0, firstColumn = 0, lastRow = 0, lastColumn = 0;
        Cell cell;
        byte length;
        int nameIndex;
        byte token, attr;

        sheet.Context();
        int pos = start;

        // A start of -1 means the stream is length-prefixed: the first two bytes hold the token
        // byte count, so scanning runs from offset 2 up to count + 2. For example, a prefix of 10
        // scans offsets 2 through 11. Any end passed in is replaced in that case.
        if (pos == -1)
        {
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }

        // Each case advances pos past its token and operands; a wrong size would misalign every
        // later token read.
        while (pos < end)
        {
            token = data[pos];

            switch (token)
            {
                // Token 1 carries a two-byte row and a one-byte column. When following is allowed
                // and the allocator yields a cell, the scan switches to that cell's record and
                // returns its result, so tokens after this one in the current stream are not
                // examined.
                case 1:
                    firstRow = BitConverter.ToUInt16(data, pos + 1);
                    firstColumn = data[pos + 3];
                    // With followShared false the lookup is skipped and the token is only stepped
                    // over as five bytes.
                    cell = followShared ? sheet.GetCellOrCreate(firstRow, firstColumn) : null;

                    if (cell != null)
                    {
                        ShapeRecord record = cell.Handle();
                        data = record.Data;

                        // The record's data is scanned as a length-prefixed stream (start -1) with
                        // followShared false, so at most one level of indirection is followed,
                        // even if the target also begins with token 1.
                        return ScanBlock(baseRow, baseColumn, data, -1, -1, row, column, sheetIndex, sheet, checkLocalRefs, names, false);
                    }

                    pos += 5;
                    break;

                // These codes have no operands and occupy a single byte.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;

                // A length byte and a flag byte precede the characters, and a nonzero flag means
                // two bytes per character. For a length of 4, the skip is 11 bytes with the flag
                // set and 7 without.
                case 23:
                    length = data[pos + 1];

                    if (data[pos + 2] != 0)
                    {
                        pos += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        pos += (ushort)(length + 3);
                    }
                    break;

                // The size depends on the following byte: 25 gives 14 bytes, 29 gives 6, and any
                // other value only the token byte itself.
                case 24:
                    if (data[pos + 1] == 25)
                    {
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        pos += 6;
                    }
                    else
                    {
                        pos++;
                    }
                    break;

                case 25:
                    attr = data[pos + 1];

                    // For attribute 4 the following two-byte count sets the skip distance. For
                    // example, a count of 3 advances 12 bytes.
                    if (attr == 4)
                    {
                        pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
                    }
                    else
                    {
                        // Any other attribute is a fixed four-byte token.
                        pos += 4;
                    }
                    break;

                case 28:
                case 29:
                    pos += 2;
                    break;

                // Codes that differ by 32 or 64, such as 33, 65 and 97, share one layout, so each
                // size here applies to all of a group's variants.
                case 30:
                case 33: case 65: case 97:
                    pos += 3;
                    break;

                case 31:
                    pos += 9;
                    break;

                case 32: case 64: case 96:
                    pos += 8;
                    break;

                case 34: case 66: case 98:
                    pos += 4;
                    break;

                case 35: case 67: case 99:
                    // The stored index is one-based, and subtracting one gives the key looked up
                    // in names. A missing key yields null from the Hashtable indexer, and keys
                    // must be boxed ints to match.
                    nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;

                    if (names[nameIndex] != null)
                    {
                        return true;
                    }

                    pos += 5;
                    break;

                // Plain single-cell reference with a two-byte row at pos+1 and a column byte at
                // pos+3, five bytes in all.
                case 36: case 68: case 100:
                    if (checkLocalRefs)
                    {
                        firstRow = BitConverter.ToUInt16(data, pos + 1);
                        firstColumn = data[pos + 3];

                        if (firstRow == row && firstColumn == column)
                        {
                            return true;
                        }
                    }

                    pos += 5;
                    break;

                // Plain range with first and last rows at pos+1 and pos+3 and column bytes at
                // pos+5 and pos+7, with inclusive bounds. For rows 2–5 and columns 1–3, a target
                // at row 4, column 2 matches, while row 6 does not.
                case 37: case 69: case 101:
                    if (checkLocalRefs)
                    {
                        firstRow = BitConverter.ToUInt16(data, pos + 1);
                        lastRow = BitConverter.ToUInt16(data, pos + 3);
                        firstColumn = data[pos + 5];
                        lastColumn = data[pos + 7];

                        if (row >= firstRow && row <= lastRow &&
                            column >= firstColumn && column <= lastColumn)
                        {
                            return true;
                        }
                    }

                    pos += 9;
                    break;

                case 40: case 72: case 104:
                    pos += 7;
                    break;

                case 41: case 73: case 105:
                    pos += 3;
                    break;

                case 42: case 74: case 106:
                    pos += 5;
                    break;

                case 43: case 75: case 107:
                    pos += 9;
                    break;

                // In this form the row and column operands are resolved against baseRow and
                // baseColumn by ExternalReferenceFormatter, with the byte at pos+4 passed
                // alongside, before they are compared with the target.
                case 44: case 76: case 108:
                    if (checkLocalRefs)
                    {
                        firstRow = ExternalReferenceFormatter.ReadRelativeInt16(data, pos + 1, baseRow, data[pos + 4]);
                        firstColumn = ExternalReferenceFormatter.ReadRelativeByte(data, pos + 3, baseColumn, data[pos + 4]);

                        if (firstRow == row && firstColumn == column)
                        {
                            return true;
                        }
                    }

                    pos += 5;
                    break;

                // Each corner is resolved with its own byte, pos+6 for the first and pos+8 for the
                // last, and then checked inclusively like the plain range.
                case 45: case 77: case 109:
                    if (checkLocalRefs)
                    {
                        firstRow = ExternalReferenceFormatter.ReadRelativeInt16(data, pos + 1, baseRow, data[pos + 6]);
                        lastRow = ExternalReferenceFormatter.ReadRelativeInt16(data, pos + 3, baseRow, data[pos + 8]);
                        firstColumn = ExternalReferenceFormatter.ReadRelativeByte(data, pos + 5, baseColumn, data[pos + 6]);
                        lastColumn = ExternalReferenceFormatter.ReadRelativeByte(data, pos + 7, baseColumn, data[pos + 8]);

                        if (row >= firstRow && row <= lastRow &&
                            column >= firstColumn && column <= lastColumn)
                        {
                            return true;
                        }
                    }

                    pos += 9;
                    break;

                // These sheet-qualified forms are stepped over without any check here, unlike in
                // ScanEntries.
                case 57: case 89: case 121:
                    pos += 7;
                    break;

                // The two-byte sheet index at pos+1 must equal sheetIndex before the row at pos+3
                // and the column at pos+5 are compared.
                case 58: case 90: case 122:
                    sheetRef = BitConverter.ToUInt16(data, pos + 1);

                    if (sheetRef == sheetIndex)
                    {
                        firstRow = BitConverter.ToUInt16(data, pos + 3);
                        firstColumn = data[pos + 5];

                        if (firstRow == row && firstColumn == column)
                        {
                            return true;
                        }
                    }

                    pos += 7;
                    break;

                // Applies the same sheet test, then an inclusive row and column range read from
                // pos+3 through pos+9, eleven bytes in all.
                case 59: case 91: case 123:
                    sheetRef = BitConverter.ToUInt16(data, pos + 1);

                    if (sheetRef == sheetIndex)
                    {
                        firstRow = BitConverter.ToUInt16(data, pos + 3);
                        lastRow = BitConverter.ToUInt16(data, pos + 5);
                        firstColumn = data[pos + 7];
                        lastColumn = data[pos + 9];

                        if (row >= firstRow && row <= lastRow &&
                            column >= firstColumn && column <= lastColumn)
                        {
                            return true;
                        }
                    }

                    pos += 11;
                    break;

                case 60: case 92: case 124:
                    pos += 7;
                    break;

                case 61: case 93: case 125:
                    pos += 11;
                    break;

                // An unlisted token code ends the scan with false, so references after it are
                // never checked.
                default:
                    return false;
            }
        }

        // Reaching end without a match means the stream does not refer to the target.
        return false;
    }

    /// <summary>
    /// Returns true as soon as a sheet-qualified token's sheet index, passed through
    /// context.rgr().kmb, differs from context.rgu(). Row, column and name operands are skipped
    /// unread, and no cell record is followed.
    /// </summary>
    internal static bool ScanEntries(byte[] data, int start, int end, WorkbookContext context)
    {
        int sheetRef = 0;
        byte length, attr, token;

        int pos = start;

        // Uses the same length-prefixed convention as ScanBlock when start is -1.
        if (pos == -1)
        {
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }

        while (pos < end)
        {
            token = data[pos];

            switch (token)
            {
                // Token 1 is only skipped here, never followed.
                case 1:
                    pos += 5;
                    break;

                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;

                case 23:
                    length = data[pos + 1];

                    if (data[pos + 2] != 0)
                    {
                        pos += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        pos += (ushort)(length + 3);
                    }
                    break;

                case 24:
                    if (data[pos + 1] == 25)
                    {
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        pos += 6;
                    }
                    else
                    {
                        pos++;
                    }
                    break;

                case 25:
                    attr = data[pos + 1];

                    if (attr == 4)
                    {
                        pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;

                case 28:
                case 29:
                    pos += 2;
                    break;

                case 30:
                case 33: case 65: case 97:
                    pos += 3;
                    break;

                case 31:
                    pos += 9;
                    break;

                case 32: case 64: case 96:
                    pos += 8;
                    break;

                case 34: case 66: case 98:
                    pos += 4;
                    break;

                // Name and local reference tokens carry no sheet index, so they are skipped by
                // size alone.
                case 35: case 67: case 99:
                    pos += 5;
                    break;

                case 36: case 68: case 100:
                    pos += 5;
                    break;

                case 37: case 69: case 101:
                    pos += 9;
                    break;

                case 40: case 72: case 104:
                    pos += 7;
                    break;

                case 41: case 73: case 105:
                    pos += 3;
                    break;

                case 42: case 74: case 106:
                    pos += 5;
                    break;

                case 43: case 75: case 107:
                    pos += 9;
                    break;

                case 44: case 76: case 108:
                    pos += 5;
                    break;

                case 45: case 77: case 109:
                    pos += 9;
                    break;

                // For these seven-byte sheet-qualified tokens the index at pos+1 is mapped and
                // compared, including codes that ScanBlock steps over without reading.
                case 57: case 89: case 121:
                case 58: case 90: case 122:
                case 60: case 92: case 124:
                    sheetRef = BitConverter.ToUInt16(data, pos + 1);

                    if (context.rgr().kmb(sheetRef) != context.rgu())
                    {
                        return true;
                    }

                    pos += 7;
                    break;

                // The eleven-byte sheet-qualified tokens are checked the same way before being
                // skipped.
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    sheetRef = BitConverter.ToUInt16(data, pos + 1);

                    if (context.rgr().kmb(sheetRef) != context.rgu())
                    {
                        return true;
                    }

                    pos += 11;
                    break;

                // As in ScanBlock, an unlisted code stops the scan with false.
                default:
                    return false;
            }
        }

        return false;
    }
}
