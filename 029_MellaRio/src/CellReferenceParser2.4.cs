/*
 * Encodes a reference to a cell range across a span of sheets into an 11-byte record and throws
 * FormulaException3 when the reference cannot be resolved. It first picks the external link marked
 * IsSelf, then finds the first and last sheet by case-insensitive name, then gets or adds an entry
 * through NameLookup.ffa() for that link and sheet pair. Each corner is parsed with
 * TryParseCellReference and written as absolute or as an offset depending on IsLocked() and the
 * absolute flags.
 */
using System;

internal partial class CellReferenceParser2
{
    private byte[] EncodeRangeRecord(SpreadsheetNode node, string firstSheet, string lastSheet, string firstCell, string lastCell, ValueKind2 valueKind)
    {
        // Stays 0 when the link list is null or empty, or when no link has IsSelf set.
        int linkIndex = 0;

        if (NameLookup.fem() != null && NameLookup.fem().Count != 0)
        {
            for (int index = 0; index < NameLookup.fem().Count; index++)
            {
                ExternalLink link = NameLookup.fem().pfr(index);
                if (link.IsSelf)
                {
                    linkIndex = index;
                    break;
                }
            }
        }

        // The catch below turns any failure in this block into one FormulaException3 carrying
        // errorMessage, including the exceptions thrown here on purpose.
        try
        {
            // Sheet names are compared after unquoting and upper-casing both sides, so a quoted or
            // differently cased name still matches.
            string sheetName = UnquoteSheetName(firstSheet).ToUpper();
            bool found = false;
            int firstSheetIndex = 0, lastSheetIndex = 0;

            for (int index = 0; index < NameLookup.Count; index++)
            {
                if (NameLookup.few(index).arec().ToUpper() == sheetName)
                {
                    found = true;
                    firstSheetIndex = index;
                    break;
                }
            }

            if (!found)
                throw new FormulaException3(ErrorCode.InvalidReference, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("ÓªæççÂÛªÃ§ÌÃ§ÛÚÓÜÌæ¿", 11) + node.Label());

            sheetName = UnquoteSheetName(lastSheet).ToUpper();
            found = false;

            for (int index = 0; index < NameLookup.Count; index++)
            {
                if (NameLookup.few(index).arec().ToUpper() == sheetName)
                {
                    lastSheetIndex = index;
                    found = true;
                    break;
                }
            }

            // The last sheet must exist and must not come before the first sheet, so a span given
            // in reverse order is rejected.
            if (!found || lastSheetIndex < firstSheetIndex)
                throw new FormulaException3(ErrorCode.InvalidReference, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("Î¿»æÜ¿»ÂæÙÃÛÂßæÓ¯ÜÞ", 11) + WorkbookContext);

            // wuu returns -1 when nothing matches, and only then is wut called with the same three
            // values narrowed to ushort.
            int referenceIndex = NameLookup.ffa().wuu(linkIndex, firstSheetIndex, lastSheetIndex);
            if (referenceIndex == -1)
                referenceIndex = NameLookup.ffa().wut((ushort)linkIndex, (ushort)firstSheetIndex, (ushort)lastSheetIndex);

            // Layout: byte 0 is the token, bytes 1-2 the reference index, bytes 3-4 and 5-6 the
            // first and last row, bytes 7 and 9 the first and last column, and bytes 8 and 10 hold
            // the relative flags for the two corners.
            byte[] returnValue = new byte[11];
            Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, returnValue, 1, sizeof(ushort));

            bool rowAbsolute = false, columnAbsolute = false, wholeRow = false, wholeColumn = false;
            int row, column;

            TryParseCellReference(firstCell, out row, out column, true,
                ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);

            // A whole-row reference sets only the row and forces the last column to 255, so the
            // first column stays 0.
            if (wholeRow)
            {
                if (!IsLocked() || rowAbsolute)
                    Array.Copy(BitConverter.GetBytes(row), 0, returnValue, 3, sizeof(ushort));
                else if (row < firstColumn)
                    Array.Copy(BitConverter.GetBytes((ushort)(ushort.MaxValue - firstColumn + row + 1)), 0, returnValue, 3, sizeof(ushort));
                else
                    Array.Copy(BitConverter.GetBytes((ushort)(row - firstColumn)), 0, returnValue, 3, sizeof(ushort));

                returnValue[9] = 255;

                // Bit 0x80 of a flag byte marks the row as relative and bit 0x40 marks the column
                // as relative.
                if (!rowAbsolute)
                    returnValue[8] |= 0x80;
            }
            else if (wholeColumn)
            {
                // A whole-column reference forces the last row to 0xFFFF and leaves the first row
                // at 0.
                returnValue[5] = 255;
                returnValue[6] = 255;

                if (!IsLocked() || columnAbsolute)
                    returnValue[7] = (byte)column;
                else if (column < firstRow)
                    returnValue[7] = (byte)(255 - firstRow + column + 1);
                else
                    returnValue[7] = (byte)(column - firstRow);

                if (!columnAbsolute)
                    returnValue[8] |= 0x40;
            }
            else
            {
                if (!IsLocked() || rowAbsolute)
                    Array.Copy(BitConverter.GetBytes(row), 0, returnValue, 3, sizeof(ushort));
                else if (row < firstColumn)
                    Array.Copy(BitConverter.GetBytes((ushort)(ushort.MaxValue - firstColumn + row + 1)), 0, returnValue, 3, sizeof(ushort));
                else
                    Array.Copy(BitConverter.GetBytes((ushort)(row - firstColumn)), 0, returnValue, 3, sizeof(ushort));

                if (!IsLocked() || columnAbsolute)
                    returnValue[7] = (byte)column;
                else if (column < firstRow)
                    returnValue[7] = (byte)(255 - firstRow + column + 1);
                else
                    returnValue[7] = (byte)(column - firstRow);

                if (!rowAbsolute)
                    returnValue[8] |= 0x80;

                if (!columnAbsolute)
                    returnValue[8] |= 0x40;
            }

            // The kind of the first corner is kept before the flags are reset, so the second parse
            // starts clean and can be checked against it.
            bool startWholeRow = wholeRow;
            bool startWholeColumn = wholeColumn;
            rowAbsolute = false;
            columnAbsolute = false;
            wholeRow = false;
            wholeColumn = false;

            TryParseCellReference(lastCell, out row, out column, true,
                ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);

            // Both corners must be of the same kind, whole row, whole column or single cell, or
            // the reference is rejected.
            if (startWholeRow != wholeRow || startWholeColumn != wholeColumn)
                throw new FormulaException3(ErrorCode.InvalidReference, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11));

            // The second corner fills the last-row bytes 5-6, the last-column byte 9 and the flag
            // byte 10, using the same absolute-or-offset rules as the first.
            if (wholeRow)
            {
                if (!IsLocked() || rowAbsolute)
                    Array.Copy(BitConverter.GetBytes(row), 0, returnValue, 5, sizeof(ushort));
                else if (row < firstColumn)
                    Array.Copy(BitConverter.GetBytes((ushort)(ushort.MaxValue - firstColumn + row + 1)), 0, returnValue, 5, sizeof(ushort));
                else
                    Array.Copy(BitConverter.GetBytes((ushort)(row - firstColumn)), 0, returnValue, 5, sizeof(ushort));

                if (!rowAbsolute)
                    returnValue[10] |= 0x80;
            }
            else if (wholeColumn)
            {
                if (!IsLocked() || columnAbsolute)
                    returnValue[9] = (byte)column;
                else if (column < firstRow)
                    returnValue[9] = (byte)(255 - firstRow + column + 1);
                else
                    returnValue[9] = (byte)(column - firstRow);

                if (!columnAbsolute)
                    returnValue[10] |= 0x40;
            }
            else
            {
                if (!IsLocked() || rowAbsolute)
                    Array.Copy(BitConverter.GetBytes(row), 0, returnValue, 5, sizeof(ushort));
                else if (row < firstColumn)
                    Array.Copy(BitConverter.GetBytes((ushort)(ushort.MaxValue - firstColumn + row + 1)), 0, returnValue, 5, sizeof(ushort));
                else
                    Array.Copy(BitConverter.GetBytes((ushort)(row - firstColumn)), 0, returnValue, 5, sizeof(ushort));

                if (!IsLocked() || columnAbsolute)
                    returnValue[9] = (byte)column;
                else if (column < firstRow)
                    returnValue[9] = (byte)(255 - firstRow + column + 1);
                else
                    returnValue[9] = (byte)(column - firstRow);

                if (!rowAbsolute)
                    returnValue[10] |= 0x80;

                if (!columnAbsolute)
                    returnValue[10] |= 0x40;
            }

            // The token byte is written last, after every other byte has been filled.
            returnValue[0] = 59;
            return returnValue;
        }
        catch (Exception)
        {
            throw new FormulaException3(ErrorCode.InvalidReference, errorMessage);
        }
    }
}
