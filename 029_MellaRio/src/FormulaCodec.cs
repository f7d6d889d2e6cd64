/*
 * Converts structured table references in formulas to and from a 14-byte operand record, using the
 * table lists that context.rgm(i).jwh() returns for each sheet. In the record, offset 2 holds a
 * ushort passed to context.rgr(), offset 4 a ushort of flags, offset 6 an Int32 table id, and
 * offsets 10 and 12 ushort column positions within the table. DescribeRecord renders a record as
 * text, and ReadRefs turns it into absolute sheet bounds. EncodeFormula parses reference text and
 * builds the record. When it cannot resolve a reference, it writes 48 into byte 5 and 0xFFFFFFFF
 * as the id, and the two readers reject that state.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaCodec
{
    internal static string DescribeRecord(WorkbookContext context, Cell cell, byte[] data, int offset, int row, int column)
    {
        // The value read from offset 2 is passed to kmb and kma to get the extern and sheet
        // indexes. The record is rejected unless the extern index equals context.rgu() and the
        // sheet index lies in 0..Count-1.
        int option = BitConverter.ToUInt16(data, offset + 2);
        ushort flags = BitConverter.ToUInt16(data, offset + 4);
        int listId = BitConverter.ToInt32(data, offset + 6);
        int externIndex = context.rgr().kmb(option);
        int sheetIndex = context.rgr().kma(option);
        if (externIndex != context.rgu() || sheetIndex < 0 || sheetIndex >= context.Count)
        {
            return RecordTableEnumerator.b("", 16);
        }
        SheetRegion table = context.rgm(sheetIndex).jwh().FindById(listId);
        // Byte 5 is the high byte of flags, so mask 48 tests flag bits 12 and 13. EncodeFormula
        // sets these bits whenever it fails to resolve a reference.
        if (table == null || (data[offset + 5] & 48) != 0)
        {
            return RecordTableEnumerator.b("", 16);
        }
        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        if (firstColumn >= table.Cells().Count)
        {
            return RecordTableEnumerator.b("", 16);
        }
        // An out-of-range last column collapses the reference to the single first column rather
        // than failing. Only the first column must be valid.
        if (lastColumn >= table.Cells().Count)
        {
            lastColumn = firstColumn;
        }
        // Flag bits 0-1 give the column form, and bits 2-6 give the special-row selector. For
        // example, flags 2085 gives rowType 1 and specialRows 9.
        int rowType = flags & 3;
        StringBuilder result = new StringBuilder();
        int specialRows = flags >> 2 & 31;
        // Selector values 8 and 16 always start with the table name and two brackets, even when
        // the cell lies inside the table.
        if (specialRows == 8)
        {
            result.Append(table.DisplayName());
            result.Append('[');
            result.Append('[');
            result.Append(RecordTableEnumerator.b("", 16));
            result.Append(RecordTableEnumerator.b("", 16));
            result.Append(FormulaHelper.EscapeQuotedText(table.Cells().Item(firstColumn).Name()));
            result.Append(RecordTableEnumerator.b("", 16));
            if (lastColumn != firstColumn)
            {
                result.Append(RecordTableEnumerator.b("", 16));
                result.Append(FormulaHelper.EscapeQuotedText(table.Cells().Item(lastColumn).Name()));
                result.Append(RecordTableEnumerator.b("", 16));
            }
            result.Append(RecordTableEnumerator.b("", 16));
            return result.ToString();
        }
        if (specialRows == 16)
        {
            result.Append(table.DisplayName());
            result.Append('[');
            result.Append('[');
            result.Append(RecordTableEnumerator.b("", 16));
            result.Append(RecordTableEnumerator.b("", 16));
            result.Append(FormulaHelper.EscapeQuotedText(table.Cells().Item(firstColumn).Name()));
            result.Append(RecordTableEnumerator.b("", 16));
            if (lastColumn != firstColumn)
            {
                result.Append(RecordTableEnumerator.b("", 16));
                result.Append(FormulaHelper.EscapeQuotedText(table.Cells().Item(lastColumn).Name()));
                result.Append(RecordTableEnumerator.b("", 16));
            }
            result.Append(RecordTableEnumerator.b("", 16));
            return result.ToString();
        }
        // With rowType 0, no column is named, and the text is the table name plus a suffix.
        if (rowType == 0)
        {
            result.Append(table.DisplayName());
            result.Append(RecordTableEnumerator.b("", 16));
            return result.ToString();
        }
        // A null cell counts as a different sheet, so the table name is always written. For a cell
        // at row 10, column 2 on the same sheet, inside a table spanning rows 5-20 and columns
        // 1-4, the name is omitted.
        bool sameSheet = cell != null && cell.Context().aect().jxq() == sheetIndex;
        if (!sameSheet || row < table.FirstRow() || row > table.LastRow() || column < table.FirstColumn() || column > table.LastColumn())
        {
            result.Append(table.DisplayName());
        }
        result.Append('[');
        // A column range gets its own inner brackets around both names. A single column name sits
        // directly inside the outer bracket.
        if (firstColumn != lastColumn)
        {
            result.Append('[');
            result.Append(FormulaHelper.EscapeQuotedText(table.Cells().Item(firstColumn).Name()));
            result.Append(RecordTableEnumerator.b("", 16));
            result.Append(FormulaHelper.EscapeQuotedText(table.Cells().Item(lastColumn).Name()));
            result.Append(']');
        }
        else
        {
            result.Append(FormulaHelper.EscapeQuotedText(table.Cells().Item(firstColumn).Name()));
        }
        result.Append(']');
        return result.ToString();
    }

    /// <summary>
    /// Applies the same validation as DescribeRecord but returns null instead of text on any
    /// failure. On success it returns {offset-2 value, firstRow, firstColumn, lastRow, lastColumn}
    /// in sheet coordinates.
    /// </summary>
    internal static int[] ReadRefs(WorkbookContext context, byte[] data, int offset, int row, int column)
    {
        int option = BitConverter.ToUInt16(data, offset + 2);
        int flags = BitConverter.ToUInt16(data, offset + 4);
        int listId = BitConverter.ToInt32(data, offset + 6);
        int externIndex = context.rgr().kmb(option);
        int sheetIndex = context.rgr().kma(option);
        if (externIndex != context.rgu() || sheetIndex < 0 || sheetIndex >= context.Count)
        {
            return null;
        }
        SheetRegion table = context.rgm(sheetIndex).jwh().FindById(listId);
        if (table == null || (data[offset + 5] & 48) != 0)
        {
            return null;
        }
        int firstColumn = BitConverter.ToUInt16(data, offset + 10);
        int lastColumn = BitConverter.ToUInt16(data, offset + 12);
        if (firstColumn >= table.Cells().Count)
        {
            return null;
        }
        // Column positions are relative to the table, so they are shifted by its first column. For
        // a table starting at column 3, position 1 becomes column 4.
        firstColumn = table.FirstColumn() + firstColumn;
        lastColumn = table.FirstColumn() + lastColumn;
        int firstRow = table.FirstRow();
        int lastRow = table.LastRow();
        int rowType = flags & 3;
        int specialRows = flags >> 2 & 31;
        // Selector 8 resolves to the table's last row only when IsFolded is true, and otherwise
        // gives null. Selector 16 uses the caller's row.
        if (specialRows == 8)
        {
            if (!table.IsFolded())
            {
                return null;
            }
            firstRow = lastRow = table.LastRow();
        }
        else if (specialRows == 16)
        {
            firstRow = lastRow = row;
        }
        else
        {
            // For other selectors, the row span is trimmed at each end by the table's flags. A
            // table on rows 5-20 with both IsUnitScale and IsCollapsed set yields rows 6-19.
            if (table.IsUnitScale())
            {
                firstRow++;
            }
            if (table.IsCollapsed())
            {
                lastRow--;
            }
            // rowType 0 widens the result to every column of the table, whatever the stored
            // positions were.
            if (rowType == 0)
            {
                firstColumn = table.FirstColumn();
                lastColumn = table.LastColumn();
            }
        }
        return new int[] { option, firstRow, firstColumn, lastRow, lastColumn };
    }

    /// <summary>
    /// The formula must be non-empty, and text that does not start with '[' must contain '['.
    /// notFound becomes true only when no table matches. An unknown column returns the failure
    /// marker with notFound left false.
    /// </summary>
    internal static byte[] EncodeFormula(WorkbookContext context, int sheetIndex, int row, int column, string formula, OperandKind kind, out bool notFound)
    {
        byte[] result = new byte[14];
        result[0] = 24;
        result[1] = 25;
        // LastIndexOf is used so that only the text after the final '!' is treated as the table
        // part. The qualifier's extern and sheet indexes come from ParseReference elements 0 and
        // 2.
        int index = formula.LastIndexOf('!');
        int externIndex = 0;
        bool hasSheetName = false;
        if (index == -1)
        {
            // Without a qualifier, the extern index is derived from context.rgu() and the caller's
            // sheet. It may be replaced later if the named table lives elsewhere.
            externIndex = context.rgr().kly(context.rgu(), sheetIndex);
        }
        else
        {
            hasSheetName = true;
            string sheetName = formula.Substring(0, index);
            formula = formula.Substring(index + 1).Trim();
            sheetName = FormulaHelper.UnquoteSheetName(sheetName);
            int[] reference = FormulaHelper.ParseReference(context, sheetName);
            externIndex = reference[0];
            sheetIndex = reference[2];
        }
        Array.Copy(BitConverter.GetBytes((ushort)externIndex), 0, result, 2, 2);

        string tableName = null;
        // Text before the first '[' is taken as the table name. When the text starts with '[', the
        // table is instead found by position.
        if (formula[0] != '[')
        {
            index = formula.IndexOf('[');
            tableName = formula.Substring(0, index);
            formula = formula.Substring(index).Trim();
            formula = formula.Replace(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        }

        SheetRegion table = null;
        int tableId = -1;
        if (tableName != null)
        {
            // Sheets are scanned in order, and tables are matched by display name ignoring case,
            // so the first match wins. Only an unqualified name found on another sheet rewrites
            // the extern index at offset 2.
            for (int i = 0; i < context.Count; i++)
            {
                RecordList8 tables = context.rgm(i).jwh();
                bool found = false;
                for (int j = 0; j < tables.Count; j++)
                {
                    SheetRegion candidate = tables.rpb(j);
                    if (string.Compare(candidate.DisplayName(), tableName, true) != 0)
                    {
                        continue;
                    }
                    table = candidate;
                    tableId = table.BaseIndex();
                    if (!hasSheetName && sheetIndex != i)
                    {
                        externIndex = context.rgr().kly(context.rgu(), i);
                        Array.Copy(BitConverter.GetBytes((ushort)externIndex), 0, result, 2, 2);
                    }
                    found = true;
                    break;
                }
                if (found)
                {
                    break;
                }
            }
        }
        else
        {
            // Without a name, the first table on the given sheet whose bounds contain (row,
            // column) is chosen.
            RecordList8 tables = context.rgm(sheetIndex).jwh();
            for (int i = 0; i < tables.Count; i++)
            {
                SheetRegion candidate = tables.rpb(i);
                if (candidate.FirstRow() > row || candidate.FirstColumn() > column || candidate.LastRow() < row || candidate.LastColumn() < column)
                {
                    continue;
                }
                table = candidate;
                tableId = table.BaseIndex();
                break;
            }
        }

        ushort flags = 0;
        // Bit 10 or bit 11 is set depending on whether the operand kind is Value. Neither overlaps
        // the column-form bits or the selector bits.
        if (kind != OperandKind.Value)
        {
            flags |= 1024;
        }
        else
        {
            flags |= 2048;
        }
        notFound = false;
        if (table == null)
        {
            result[5] = 48;
            result[6] = 255;
            result[7] = 255;
            result[8] = 255;
            result[9] = 255;
            notFound = true;
            return result;
        }
        // The table's BaseIndex is stored as the id, and FindById later looks it up.
        Array.Copy(BitConverter.GetBytes((uint)tableId), 0, result, 6, 4);

        int firstColumn = -1;
        int lastColumn = -1;
        // This branch handles text without the separator string: the outer brackets are removed,
        // and the rest is upper-cased for comparison with upper-cased column names. Empty brackets
        // select column 0 alone.
        if (formula.IndexOf(RecordTableEnumerator.b("", 17)) == -1)
        {
            formula = formula.Substring(1, formula.Length - 2).Trim().ToUpper();
            if (string.IsNullOrEmpty(formula))
            {
                firstColumn = lastColumn = 0;
            }
            else
            {
                index = formula.IndexOf(RecordTableEnumerator.b("", 17));
                if (index == -1)
                {
                    // Flag value 1 marks a single named column. Value 2, set below, marks a ':'
                    // range whose first two parts name the bounds.
                    flags |= 1;
                    for (int i = 0; i < table.Cells().Count; i++)
                    {
                        if (table.Cells().Item(i).Name().ToUpper() == formula)
                        {
                            firstColumn = lastColumn = i;
                            break;
                        }
                    }
                }
                else
                {
                    flags |= 2;
                    string[] parts = formula.Split(new char[] { ':' });
                    for (int i = 0; i < parts.Length; i++)
                    {
                        // A part wrapped in its own brackets is unwrapped before matching, so
                        // "[A]:[B]" and "A:B" resolve alike.
                        if (parts[i][0] == '[')
                        {
                            parts[i] = parts[i].Substring(1, parts[i].Length - 2);
                        }
                    }
                    for (int i = 0; i < table.Cells().Count; i++)
                    {
                        if (table.Cells().Item(i).Name().ToUpper() == parts[0])
                        {
                            firstColumn = i;
                            break;
                        }
                    }
                    for (int i = 0; i < table.Cells().Count; i++)
                    {
                        if (table.Cells().Item(i).Name().ToUpper() == parts[1])
                        {
                            lastColumn = i;
                            break;
                        }
                    }
                }
            }
            // Flags and columns are written only after both columns resolve. On failure the marker
            // is written, and offsets 4, 10 and 12 stay zero.
            if (firstColumn == -1 || lastColumn == -1)
            {
                result[5] = 48;
                result[6] = 255;
                result[7] = 255;
                result[8] = 255;
                result[9] = 255;
                return result;
            }
            Array.Copy(BitConverter.GetBytes(flags), 0, result, 4, 2);
            Array.Copy(BitConverter.GetBytes((ushort)firstColumn), 0, result, 10, 2);
            Array.Copy(BitConverter.GetBytes((ushort)lastColumn), 0, result, 12, 2);
            return result;
        }

        index = formula.IndexOf(RecordTableEnumerator.b("", 17));
        // The keyword is the text between the first three characters and the separator. The column
        // part starts two characters after the separator and drops the final character.
        string keyword = formula.Substring(3, index - 3).ToUpper();
        string columns = formula.Substring(index + 2, formula.Length - (index + 3)).ToUpper();
        // Keyword forms always use flag value 1. The chosen row value is shifted into bits 2-6 at
        // the end, so a row value of 8 becomes 32.
        flags |= 1;
        int rowFlags = 0;
        if (keyword == RecordTableEnumerator.b("", 17))
        {
            rowFlags = 0;
        }
        else if (keyword == RecordTableEnumerator.b("", 17))
        {
            rowFlags = 1;
        }
        else if (keyword == RecordTableEnumerator.b("", 17))
        {
            rowFlags = 2;
        }
        else if (keyword == RecordTableEnumerator.b("", 17))
        {
            rowFlags = 4;
        }
        else if (keyword == RecordTableEnumerator.b("", 17))
        {
            rowFlags = 6;
        }
        else if (keyword == RecordTableEnumerator.b("", 17))
        {
            rowFlags = 8;
        }
        else if (keyword == RecordTableEnumerator.b("", 17))
        {
            rowFlags = 12;
        }
        else if (keyword == RecordTableEnumerator.b("", 17) || keyword == RecordTableEnumerator.b("", 17))
        {
            rowFlags = 16;
        }

        index = columns.IndexOf(RecordTableEnumerator.b("", 17));
        if (index == -1)
        {
            // A single column name loses its surrounding characters, and the separator
            // substitution is applied before matching names.
            columns = columns.Substring(1, columns.Length - 2);
            columns = columns.Replace(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            for (int i = 0; i < table.Cells().Count; i++)
            {
                if (table.Cells().Item(i).Name().ToUpper() == columns)
                {
                    firstColumn = lastColumn = i;
                    break;
                }
            }
        }
        else
        {
            // A range is split at the separator. The first name drops its leading character, and
            // the last name skips three characters after the separator and drops the final one.
            string firstName = columns.Substring(1, index - 1);
            string lastName = columns.Substring(index + 3, columns.Length - (index + 4));
            for (int i = 0; i < table.Cells().Count; i++)
            {
                string name = table.Cells().Item(i).Name().ToUpper();
                if (name == firstName)
                {
                    firstColumn = i;
                }
                else if (name == lastName)
                {
                    lastColumn = i;
                }
            }
        }
        if (firstColumn == -1 || lastColumn == -1)
        {
            result[5] = 48;
            result[6] = 255;
            result[7] = 255;
            result[8] = 255;
            result[9] = 255;
            return result;
        }
        // The row selector is merged into flags only after both columns resolve, so a failed
        // lookup never leaves selector bits in the record.
        flags |= (ushort)(rowFlags << 2);
        Array.Copy(BitConverter.GetBytes(flags), 0, result, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)firstColumn), 0, result, 10, 2);
        Array.Copy(BitConverter.GetBytes((ushort)lastColumn), 0, result, 12, 2);
        return result;
    }
}
