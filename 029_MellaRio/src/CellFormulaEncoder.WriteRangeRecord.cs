/*
 * Encodes a sheet-range operand into an 11-byte record. WriteRangeRecord picks a link index,
 * resolves the first and last sheet names to positions in Context, and gets a reference number
 * from Context.rgr(). It then fills the row and column fields for both corners through
 * WriteRangeRow and WriteRangeColumn. Those helpers write either the raw coordinate or, when
 * IsVolatile is set and the coordinate is relative, a wrapped offset based on MaxColumn or Length.
 * Any failure surfaces as a CriteriaException with StatusCode.InvalidReference.
 */
using System;

internal partial class CellFormulaEncoder
{
    private byte[] WriteRangeRecord(DocumentNode node, string firstSheet, string lastSheet, string firstCell, string lastCell, OperandKind kind)
    {
        // Stays 0 unless some link reports IsFileLink, in which case the first such index wins.
        int linkIndex = 0;
        if (Context.rgg() != null && Context.rgg().Count != 0)
        {
            for (int index = 0; index < Context.rgg().Count; index++)
            {
                Hyperlink3 link = Context.rgg().ahio(index);
                if (link.IsFileLink())
                {
                    linkIndex = index;
                    break;
                }
            }
        }

        try
        {
            // Sheet names are matched case-insensitively by upper-casing both sides after
            // unquoting.
            string sheetName = UnquoteSheetName(firstSheet).ToUpper();
            bool found = false;
            int firstSheetIndex = 0;
            int lastSheetIndex = 0;
            for (int index = 0; index < Context.Count; index++)
            {
                if (Context.rgm(index).jvp().ToUpper() == sheetName)
                {
                    found = true;
                    firstSheetIndex = index;
                    break;
                }
            }

            if (!found)
            {
                throw new CriteriaException(StatusCode.InvalidReference, "" + node.Name());
            }

            sheetName = UnquoteSheetName(lastSheet).ToUpper();
            found = false;
            for (int index = 0; index < Context.Count; index++)
            {
                if (Context.rgm(index).jvp().ToUpper() == sheetName)
                {
                    lastSheetIndex = index;
                    found = true;
                    break;
                }
            }

            // A range whose last sheet comes before its first is rejected, for example first sheet
            // at index 2 and last at index 1.
            if (!found || lastSheetIndex < firstSheetIndex)
            {
                throw new CriteriaException(StatusCode.InvalidReference, "" + Token);
            }

            // When klz returns -1, kly is called with the same indices narrowed to ushort and its
            // result is used instead. Only the low 16 bits are stored, at bytes 1-2.
            int reference = Context.rgr().klz(linkIndex, firstSheetIndex, lastSheetIndex);
            if (reference == -1)
            {
                reference = Context.rgr().kly((ushort)linkIndex, (ushort)firstSheetIndex, (ushort)lastSheetIndex);
            }

            // Bytes 3-4 and 5-6 hold the first and last rows, and bytes 7 and 9 hold the first and
            // last columns. Bytes 8 and 10 are flag bytes, where 0x80 marks a relative row and
            // 0x40 a relative column. Byte 0 is set to 59 at the end.
            byte[] record = new byte[11];
            Array.Copy(BitConverter.GetBytes((ushort)reference), 0, record, 1, 2);

            bool rowAbsolute = false;
            bool columnAbsolute = false;
            bool wholeRow = false;
            bool wholeColumn = false;
            int row;
            int column;
            TryParseCellReference(firstCell, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);

            // A whole-row corner writes its row and sets the last-column byte to 255, leaving the
            // first column 0.
            if (wholeRow)
            {
                WriteRangeRow(record, 3, row, rowAbsolute);
                record[9] = 255;
                if (!rowAbsolute)
                {
                    record[8] |= 128;
                }
            }
            else if (wholeColumn)
            {
                // A whole-column corner sets the last row to 0xFFFF and leaves the first row 0.
                record[5] = 255;
                record[6] = 255;
                WriteRangeColumn(record, 7, column, columnAbsolute);
                if (!columnAbsolute)
                {
                    record[8] |= 64;
                }
            }
            else
            {
                WriteRangeRow(record, 3, row, rowAbsolute);
                WriteRangeColumn(record, 7, column, columnAbsolute);
                if (!rowAbsolute)
                {
                    record[8] |= 128;
                }
                if (!columnAbsolute)
                {
                    record[8] |= 64;
                }
            }

            bool firstWholeRow = wholeRow;
            bool firstWholeColumn = wholeColumn;
            rowAbsolute = false;
            columnAbsolute = false;
            wholeRow = false;
            wholeColumn = false;
            TryParseCellReference(lastCell, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);

            // Both corners must be the same kind, so pairing a whole row with a single cell fails.
            if (firstWholeRow != wholeRow || firstWholeColumn != wholeColumn)
            {
                throw new CriteriaException(StatusCode.InvalidReference, "");
            }

            if (wholeRow)
            {
                WriteRangeRow(record, 5, row, rowAbsolute);
                if (!rowAbsolute)
                {
                    record[10] |= 128;
                }
            }
            else if (wholeColumn)
            {
                WriteRangeColumn(record, 9, column, columnAbsolute);
                if (!columnAbsolute)
                {
                    record[10] |= 64;
                }
            }
            else
            {
                WriteRangeRow(record, 5, row, rowAbsolute);
                WriteRangeColumn(record, 9, column, columnAbsolute);
                if (!rowAbsolute)
                {
                    record[10] |= 128;
                }
                if (!columnAbsolute)
                {
                    record[10] |= 64;
                }
            }

            record[0] = 59;
            return record;
        }
        catch (Exception)
        {
            // Every exception in the try, including the CriteriaExceptions thrown above, is
            // replaced by one carrying DefaultText, so their own messages do not reach the caller.
            throw new CriteriaException(StatusCode.InvalidReference, DefaultText);
        }
    }

    private void WriteRangeRow(byte[] record, int offset, int row, bool rowAbsolute)
    {
        // Absolute rows, or any row when IsVolatile is false, are written as the low two bytes of
        // the int. Otherwise the row wraps modulo 65536 by MaxColumn: with MaxColumn 100, row 3
        // gives 65439 and row 150 gives 50.
        if (!IsVolatile || rowAbsolute)
        {
            Array.Copy(BitConverter.GetBytes(row), 0, record, offset, 2);
        }
        else if (row < MaxColumn)
        {
            Array.Copy(BitConverter.GetBytes((ushort)(65535 - MaxColumn + row + 1)), 0, record, offset, 2);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes((ushort)(row - MaxColumn)), 0, record, offset, 2);
        }
    }

    private void WriteRangeColumn(byte[] record, int offset, int column, bool columnAbsolute)
    {
        // Uses the same scheme as WriteRangeRow but in one byte, wrapping modulo 256 by Length:
        // with Length 10, column 2 gives 248 and column 15 gives 5.
        if (!IsVolatile || columnAbsolute)
        {
            record[offset] = (byte)column;
        }
        else if (column < Length)
        {
            record[offset] = (byte)(255 - Length + column + 1);
        }
        else
        {
            record[offset] = (byte)(column - Length);
        }
    }
}
