/*
 * Styles regions of a sheet grid: the whole data area, an inner data area, total columns and total
 * rows. Every cell gets a fresh CellFormat with row and column position flags from SetRowFlags and
 * SetColumnFlags, and is handed to RecordCopier.CopyRecordWithIndex along with a SheetShape, an
 * integer code and its entry in cellFlags. The total methods scan the names past the sheet's data
 * extent, matching a string from RecordTableEnumerator.b and parsing a level number from its
 * suffix. A pick method then turns that level into a shape and code pair, and rows or columns
 * whose pair has a null shape are skipped.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
    private void FormatDataArea(SheetShape shape)
    {
        // With no data there is nothing to style, so cellFlags and Cells are never indexed.
        if (!this.sheet.HasData())
        {
            return;
        }
        // Cell indexes are relative to FirstRow. For example, FirstRow 2 and LastRow 7 give
        // lastRow 4, so rows 0 to 4 are styled.
        int lastRow = this.sheet.LastRow - 1 - this.sheet.FirstRow;
        for (int row = 0; row <= lastRow; row++)
        {
            for (int column = 0; column < this.columnCount2; column++)
            {
                CellFormat format = new CellFormat();
                // The bounds passed here match the loop limits, so each cell's flags describe its
                // place within the full rectangle being styled.
                this.SetRowFlags(format, row, 0, lastRow);
                this.SetColumnFlags(format, column, 0, this.columnCount2 - 1);
                RecordCopier.CopyRecordWithIndex(this.sheet.Cells[row, column], shape, format, 9, this.cellFlags[row, column]);
            }
        }
    }

    private void FormatInnerDataArea(SheetShape shape)
    {
        // All three conditions must hold: row totals, data, and at least one row field.
        if (!this.sheet.HasRowTotals() || !this.sheet.HasData() || this.sheet.GetRowFields().GetCount() <= 0)
        {
            return;
        }
        // This subtracts 2 rather than 1, so the area is one row shorter than in FormatDataArea.
        // With FirstRow 2 and LastRow 7 it covers rows 0 to 3.
        int lastRow = this.sheet.LastRow - 2 - this.sheet.FirstRow;
        int lastColumn = this.sheet.LastColumn - 1 - this.sheet.FirstColumn;
        for (int row = 0; row <= lastRow; row++)
        {
            for (int column = 0; column <= lastColumn; column++)
            {
                CellFormat format = new CellFormat();
                this.SetRowFlags(format, row, 0, lastRow);
                this.SetColumnFlags(format, column, 0, lastColumn);
                RecordCopier.CopyRecordWithIndex(this.sheet.Cells[row, column], shape, format, 11, this.cellFlags[row, column]);
            }
        }
    }

    private void FormatTotalColumns(SheetShape firstShape, SheetShape secondShape, SheetShape thirdShape)
    {
        // The key selects the string from RecordTableEnumerator.b that marks a matching column
        // name.
        int key = 14;
        if (this.sheet.GetRowFields().GetCount() <= 1)
        {
            return;
        }
        // columnFormulas is indexed relative to this offset, so column start reads entry 0.
        int start = this.sheet.LastColumn - this.sheet.FirstColumn;
        for (int column = start; column < this.columnCount2; column++)
        {
            string name = (string)this.columnFormulas[column - start];
            if (name == null || !name.StartsWith(RecordTableEnumerator.b("", key)))
            {
                continue;
            }
            // The suffix after the matched prefix is read as the level. A suffix that is not an
            // integer makes int.Parse throw a FormatException.
            int level = int.Parse(name.Substring(RecordTableEnumerator.b("", key).Length));
            object[] picked = this.PickTotalColumnStyle(level, new SheetShape[] { firstShape, secondShape, thirdShape });
            SheetShape target = (SheetShape)picked[0];
            int code = (int)picked[1];
            // target is null for a level of 0 or less, or when the shape chosen for that level was
            // passed as null.
            if (target == null)
            {
                continue;
            }
            // The column is styled only from row level downward. SetRowFlags gets level as its
            // first bound, so the top-edge flag falls on that row.
            for (int row = level; row < this.columnCount; row++)
            {
                CellFormat format = new CellFormat();
                this.SetRowFlags(format, row, level, this.columnCount - 1);
                format.IsTotalColumn = true;
                format.IsTotalColumnBody = true;
                RecordCopier.CopyRecordWithIndex(this.sheet.Cells[row, column], target, format, code, this.cellFlags[row, column]);
            }
        }
    }

    /// <summary>
    /// Returns a two-element array of the shape and its code. Levels 1 to 3 map to shapes[0],
    /// shapes[1] and shapes[2] with codes 15, 16 and 17. Deeper levels alternate: 4 gives shapes[1]
    /// and 16, 5 gives shapes[2] and 17. Zero or negative levels give null and 0.
    /// </summary>
    private object[] PickTotalColumnStyle(int level, SheetShape[] shapes)
    {
        SheetShape shape = null;
        int code = 0;
        if (level == 1)
        {
            shape = shapes[0];
            code = 15;
        }
        else if (level == 2)
        {
            shape = shapes[1];
            code = 16;
        }
        else if (level == 3)
        {
            shape = shapes[2];
            code = 17;
        }
        else if (level > 0)
        {
            // For levels above 3, odd levels reuse the third style and even levels reuse the
            // second.
            if (level % 2 != 0)
            {
                shape = shapes[2];
                code = 17;
            }
            else
            {
                shape = shapes[1];
                code = 16;
            }
        }
        object[] result = new object[2];
        result[0] = shape;
        result[1] = code;
        return result;
    }

    private void FormatGrandTotalRows(SheetShape shape)
    {
        int key = 15;
        // Skipped unless there are at least two column fields, a guard shared by all the total-row
        // methods.
        if (this.sheet.GetColumnFields().GetCount() <= 1)
        {
            return;
        }
        int start = this.sheet.LastRow - this.sheet.FirstRow;
        for (int row = start; row < this.columnCount; row++)
        {
            string name = (string)this.headerNames[row - start];
            // This test is exact equality, not the prefix match the other total methods use, so no
            // level is parsed here.
            if (name == null || !(name == RecordTableEnumerator.b("", key)))
            {
                continue;
            }
            // Matched rows are styled across every column from 0 with the fixed code 18.
            int first = 0;
            for (int column = first; column < this.columnCount2; column++)
            {
                CellFormat format = new CellFormat();
                this.SetColumnFlags(format, column, first, this.columnCount2 - 1);
                format.IsTotalRow = true;
                format.IsTotalRowBody = true;
                RecordCopier.CopyRecordWithIndex(this.sheet.Cells[row, column], shape, format, 18, this.cellFlags[row, column]);
            }
        }
    }

    private void FormatTotalRows(SheetShape firstShape, SheetShape secondShape, SheetShape thirdShape)
    {
        int key = 1;
        if (this.sheet.GetColumnFields().GetCount() <= 1)
        {
            return;
        }
        int start = this.sheet.LastRow - this.sheet.FirstRow;
        // headerNames is indexed relative to start, in the same way as columnFormulas in
        // FormatTotalColumns.
        for (int row = start; row < this.columnCount; row++)
        {
            string name = (string)this.headerNames[row - start];
            if (name == null || !name.StartsWith(RecordTableEnumerator.b("", key)))
            {
                continue;
            }
            int level = int.Parse(name.Substring(RecordTableEnumerator.b("", key).Length));
            object[] picked = this.PickTotalRowStyle(level, new SheetShape[] { firstShape, secondShape, thirdShape });
            SheetShape target = (SheetShape)picked[0];
            int code = (int)picked[1];
            if (target == null)
            {
                continue;
            }
            // The row starts at the column GetLevelStart returns for level minus 1, so level 1
            // asks for GetLevelStart(0).
            int first = this.GetLevelStart(level - 1);
            for (int column = first; column < this.columnCount2; column++)
            {
                CellFormat format = new CellFormat();
                this.SetColumnFlags(format, column, first, this.columnCount2 - 1);
                format.IsTotalRow = true;
                format.IsTotalRowBody = true;
                RecordCopier.CopyRecordWithIndex(this.sheet.Cells[row, column], target, format, code, this.cellFlags[row, column]);
            }
        }
    }

    private void FormatInnerTotalRows(SheetShape firstShape, SheetShape secondShape, SheetShape thirdShape)
    {
        // Uses the same prefix key as FormatTotalRowsWithCodes. It differs from FormatTotalRows in
        // the key and in where each row ends.
        int key = 12;
        if (this.sheet.GetColumnFields().GetCount() <= 1)
        {
            return;
        }
        int start = this.sheet.LastRow - this.sheet.FirstRow;
        for (int row = start; row < this.columnCount; row++)
        {
            string name = (string)this.headerNames[row - start];
            if (name == null || !name.StartsWith(RecordTableEnumerator.b("", key)))
            {
                continue;
            }
            int level = int.Parse(name.Substring(RecordTableEnumerator.b("", key).Length));
            object[] picked = this.PickTotalRowStyle(level, new SheetShape[] { firstShape, secondShape, thirdShape });
            SheetShape target = (SheetShape)picked[0];
            int code = (int)picked[1];
            if (target == null)
            {
                continue;
            }
            int first = this.GetLevelStart(level - 1);
            // The row stops at the last data column instead of columnCount2 - 1, so any columns
            // past the data extent are left alone.
            int last = this.sheet.LastColumn - 1 - this.sheet.FirstColumn;
            for (int column = first; column <= last; column++)
            {
                CellFormat format = new CellFormat();
                this.SetColumnFlags(format, column, first, last);
                format.IsTotalRow = true;
                format.IsTotalRowBody = true;
                RecordCopier.CopyRecordWithIndex(this.sheet.Cells[row, column], target, format, code, this.cellFlags[row, column]);
            }
        }
    }

    /// <summary>
    /// Works like FormatTotalRows, except the caller supplies a CellKey per shape. Each CellKey is
    /// cast to int and used as the code.
    /// </summary>
    private void FormatTotalRowsWithCodes(SheetShape firstShape, CellKey firstKey, SheetShape secondShape, CellKey secondKey, SheetShape thirdShape, CellKey thirdKey)
    {
        int key = 12;
        if (this.sheet.GetColumnFields().GetCount() <= 1)
        {
            return;
        }
        int start = this.sheet.LastRow - this.sheet.FirstRow;
        for (int row = start; row < this.columnCount; row++)
        {
            string name = (string)this.headerNames[row - start];
            if (name == null || !name.StartsWith(RecordTableEnumerator.b("", key)))
            {
                continue;
            }
            int level = int.Parse(name.Substring(RecordTableEnumerator.b("", key).Length));
            SheetShape[] shapes = new SheetShape[] { firstShape, secondShape, thirdShape };
            int[] codes = new int[] { (int)firstKey, (int)secondKey, (int)thirdKey };
            // Picking goes through PickStyleWithCode, so levels map to the caller's codes rather
            // than to fixed ones.
            object[] picked = this.PickStyleWithCode(level, shapes, codes);
            SheetShape target = (SheetShape)picked[0];
            int code = (int)picked[1];
            if (target == null)
            {
                continue;
            }
            int first = this.GetLevelStart(level - 1);
            for (int column = first; column < this.columnCount2; column++)
            {
                CellFormat format = new CellFormat();
                this.SetColumnFlags(format, column, first, this.columnCount2 - 1);
                format.IsTotalRow = true;
                format.IsTotalRowBody = true;
                RecordCopier.CopyRecordWithIndex(this.sheet.Cells[row, column], target, format, code, this.cellFlags[row, column]);
            }
        }
    }

    /// <summary>
    /// Follows the same level mapping as PickTotalRowStyle, but takes the code from the matching
    /// position in codes. Level 6, for instance, yields shapes[1] and codes[1].
    /// </summary>
    private object[] PickStyleWithCode(int level, SheetShape[] shapes, int[] codes)
    {
        SheetShape shape = null;
        int code = 0;
        if (level == 1)
        {
            shape = shapes[0];
            code = codes[0];
        }
        else if (level == 2)
        {
            shape = shapes[1];
            code = codes[1];
        }
        else if (level == 3)
        {
            shape = shapes[2];
            code = codes[2];
        }
        else if (level > 0)
        {
            if (level % 2 != 0)
            {
                shape = shapes[2];
                code = codes[2];
            }
            else
            {
                shape = shapes[1];
                code = codes[1];
            }
        }
        object[] result = new object[2];
        result[0] = shape;
        result[1] = code;
        return result;
    }

    /// <summary>
    /// Uses the same level mapping as PickTotalColumnStyle with codes 19, 20 and 21. Level 7 gives
    /// shapes[2] and 21, and level 0 gives null, which callers skip.
    /// </summary>
    private object[] PickTotalRowStyle(int level, SheetShape[] shapes)
    {
        SheetShape shape = null;
        int code = 0;
        if (level == 1)
        {
            shape = shapes[0];
            code = 19;
        }
        else if (level == 2)
        {
            shape = shapes[1];
            code = 20;
        }
        else if (level == 3)
        {
            shape = shapes[2];
            code = 21;
        }
        else if (level > 0)
        {
            if (level % 2 != 0)
            {
                shape = shapes[2];
                code = 21;
            }
            else
            {
                shape = shapes[1];
                code = 20;
            }
        }
        object[] result = new object[2];
        result[0] = shape;
        result[1] = code;
        return result;
    }
}
