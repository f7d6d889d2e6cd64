/*
 * Scans every sheet of a workbook cell by cell, finds cells whose type and value match a search
 * value, and writes a replacement into each match, returning how many cells matched. Every search
 * method runs the same three nested loops: sheet index through few(i).ardu(), that sheet's rows
 * through xkp() and atjd(j), then each row's cells through arka(k), skipping any cell whose llz()
 * type does not fit. The array methods also fill the cells after a match, downward or rightward,
 * and the table method hands each match to WriteTable, which lays a DataTable out from that cell.
 * Only ReplaceInCells reads the SearchOptions flags; every other method compares exactly, and all
 * share the workbook and options set once by a constructor.
 */
using System;

internal class RowSearcher
{
    #region 构造
    /// <summary>
    /// Builds its own SearchOptions and calls agsk(true) on it, so this constructor never leaves
    /// the options in their freshly constructed state.
    /// </summary>
    internal RowSearcher(Workbook2 Worksheets)
    {
        this.workbook = Worksheets;
        this.searchOptions = new SearchOptions();
        this.searchOptions.agsk(true);
    }

    /// <summary>
    /// Uses the given options as they are, without the agsk(true) call the other constructor makes.
    /// </summary>
    internal RowSearcher(Workbook2 Worksheets, SearchOptions listOption)
    {
        this.workbook = Worksheets;
        this.searchOptions = listOption;
    }
    #endregion

    #region 内部方法

    /// <summary>
    /// Only cells typed Boolean are considered, so a numeric or text cell never matches even if it
    /// could be read as true or false; each matching cell gets value through llr and adds one to
    /// the count.
    /// </summary>
    internal int CountBoolMatches(bool cellvalue, object value)
    {        
        int result = 0;
        for (int i = 0; i < this.workbook.Count; i++)
        {
            RowCollection5 celllist = this.workbook.few(i).ardu().xkp();
            for (int j = 0; j < celllist.Count; j++)
            {
                Row2 dbCellList = celllist.atjd(j);
                for (int k = 0; k < dbCellList.arjs(); k++)
                {
                    EvaluationContext2 dbcell = dbCellList.arka(k);
                    if (CellDataType2.Boolean != dbcell.llz())
                    {
                        continue;
                    }
                    if (dbcell.lmm() == cellvalue)
                    {
                        result++;
                        dbcell.llr(value);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Despite its name, celltype is the value being looked for: a cell typed Number or Integer
    /// matches when lmj() equals it, e.g. celltype 5 matches any such cell whose lmj() returns 5.
    /// </summary>
    internal int CountIntMatches(int celltype, object value)
    {
        int result = 0;
        for (int i = 0; i < this.workbook.Count; i++)
        {
            RowCollection5 celllist = this.workbook.few(i).ardu().xkp();
            for (int j = 0; j < celllist.Count; j++)
            {
                Row2 dbCellList = celllist.atjd(j);
                for (int k = 0; k < dbCellList.arjs(); k++)
                {
                    EvaluationContext2 dbcell = dbCellList.arka(k);
                    if (CellDataType2.Number != dbcell.llz() && CellDataType2.Integer != dbcell.llz())
                    {
                        continue;
                    }
                    if (dbcell.lmj() == celltype)
                    {
                        result++;
                        dbcell.llr(value);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Chooses one of four modes from two flags: agsl true replaces the whole cell only on full
    /// equality, agsl false replaces each occurrence inside the text; agsm false makes both modes
    /// ignore case by upper-casing both sides. The count is of cells changed, not of occurrences.
    /// </summary>
    internal int ReplaceInCells(string cellvalue, string value)
    {
        if (!this.searchOptions.agsm())
        {
            // The search text is upper-cased once here so every cell comparison below can use an
            // upper-cased copy of the cell; ToUpper follows the current culture.
            cellvalue = cellvalue.ToUpper();
        }
        int result = 0;
        for (int i = 0; i < this.workbook.Count; i++)
        {
            RowCollection5 celllist = this.workbook.few(i).ardu().xkp();
            for (int j = 0; j < celllist.Count; j++)
            {
                Row2 dbCellList = celllist.atjd(j);
                for (int k = 0; k < dbCellList.arjs(); k++)
                {
                    EvaluationContext2 dbcell = dbCellList.arka(k);
                    // Non-string cells are skipped, so numbers are never searched as text.
                    if (CellDataType2.String != dbcell.llz())
                    {
                        continue;
                    }
                    string cellStr = dbcell.lmd();
                    if (this.searchOptions.agsl())
                    {
                        if (this.searchOptions.agsm())
                        {
                            // Whole-cell, case-sensitive: ordinal equality, and the entire cell
                            // text becomes value.
                            if (cellStr == cellvalue)
                            {
                                dbcell.llk(value);
                                result++;
                            }
                        }
                        else
                        {
                            // Whole-cell, case-insensitive: e.g. search text "abc" becomes "ABC"
                            // and matches a cell holding "aBc", whose whole text is then replaced.
                            if (cellStr.ToUpper() == cellvalue)
                            {
                                dbcell.llk(value);
                                result++;
                            }
                        }
                    }
                    else if (this.searchOptions.agsm())
                    {
                        // An empty search text matches no cell here.
                        if (cellvalue.Length > 0 && cellStr.IndexOf(cellvalue) != -1)
                        {
                            // String.Replace swaps every ordinal occurrence at once, yet the cell
                            // still adds only one to the count.
                            dbcell.llk(cellStr.Replace(cellvalue, value));
                            result++;
                        }
                    }
                    else
                    {
                        // Positions are found in the upper-cased copy but text is copied from the
                        // original cellStr, so unmatched parts keep their case; this relies on
                        // ToUpper keeping the string's length so that indices line up.
                        string cellUpper = cellStr.ToUpper();
                        if (cellvalue.Length > 0 && cellUpper.IndexOf(cellvalue) != -1)
                        {
                            System.Text.StringBuilder builder = new System.Text.StringBuilder();
                            int startIndex = 0;
                            while (true)
                            {
                                // Traced: cellStr "aXbx", search "X", value "-": cellUpper is
                                // "AXBX"; index 1 appends "a" and "-", start 2; index 3 appends
                                // "b" and "-", start 4; index -1 appends "" and the cell becomes
                                // "a-b-".
                                int index = cellUpper.IndexOf(cellvalue, startIndex);
                                if (index == -1)   //没有找到
                                {
                                    builder.Append(cellStr.Substring(startIndex));
                                    // The count grows once per cell, when the last match has been
                                    // passed, however many occurrences were replaced.
                                    result++;
                                    dbcell.llk(builder.ToString());
                                    break;
                                }
                                //找到了
                                builder.Append(cellStr.Substring(startIndex, index - startIndex));
                                builder.Append(value);
                                // Resuming after the whole match means overlapping hits are not
                                // replaced twice: "AA" in "AAA" is replaced once and the last "A"
                                // is kept.
                                startIndex = index + cellvalue.Length;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Exact, case-sensitive match on string cells, whatever the options say; each match is
    /// overwritten with the int value through llk.
    /// </summary>
    internal int CountIntCells(string cellvalue, int value)
    {
        int result = 0;
        for (int i = 0; i < this.workbook.Count; i++)
        {
            RowCollection5 celllist = this.workbook.few(i).ardu().xkp();
            for (int j = 0; j < celllist.Count; j++)
            {
                Row2 dbCellList = celllist.atjd(j);
                for (int k = 0; k < dbCellList.arjs(); k++)
                {
                    EvaluationContext2 dbcell = dbCellList.arka(k);
                    if (CellDataType2.String != dbcell.llz())
                    {
                        continue;
                    }
                    if (dbcell.lmd() == cellvalue)
                    {
                        result++;
                        dbcell.llk(value);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same exact string match as CountIntCells, but the replacement is a double written through
    /// llg.
    /// </summary>
    internal int CountDoubleMatches(string cellvalue, double value)
    {
        int result = 0;
        for (int i = 0; i < this.workbook.Count; i++)
        {
            RowCollection5 celllist = this.workbook.few(i).ardu().xkp();
            for (int j = 0; j < celllist.Count; j++)
            {
                Row2 dbCellList = celllist.atjd(j);
                for (int k = 0; k < dbCellList.arjs(); k++)
                {
                    EvaluationContext2 dbcell = dbCellList.arka(k);
                    if (CellDataType2.String != dbcell.llz())
                    {
                        continue;
                    }
                    if (dbcell.lmd() == cellvalue)
                    {
                        result++;
                        dbcell.llg(value);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Each string cell equal to cellvalue gets value[0], and value[1] onward go into the cells
    /// below it (isVertical) or to its right. An empty value array throws IndexOutOfRangeException
    /// at value[0] on the first match; with no match it returns 0 untouched.
    /// </summary>
    public int CountDoubleArrayMatches(string cellvalue, double[] value, bool isVertical)
    {
        int num = 0;
        for (int index = 0; index < this.workbook.Count; index++)
        {
            RowCollection5 dbCellList = this.workbook.few(index).ardu().xkp();
            // ws is the same sheet whose rows are being walked; follow-on cells are fetched from
            // it by row and column through xkk.
            Worksheet2 ws = this.workbook.few(index).ardu();
            for (int j = 0; j < dbCellList.Count; j++)
            {
                Row2 dbCellItems = dbCellList.atjd(j);
                for (int k = 0; k < dbCellItems.arjs(); k++)
                {
                    EvaluationContext2 dbcell = dbCellItems.arka(k);
                    if (dbcell.llz() != CellDataType2.String || dbcell.lmd() != cellvalue)
                    {
                        continue;
                    }
                    num++;
                    dbcell.llg(value[0]);
                    // The matched cell's lmt() value is captured so filled cells whose lmt() is -1
                    // can be given it through llj; cells that already have a value other than -1
                    // keep theirs.
                    int cellFormat = dbcell.lmt();
                    if (isVertical)
                    {
                        int firstRow = dbcell.GetRow() + 1;
                        int col = dbcell.GetColumn();
                        // Runs value.Length - 1 times, e.g. a match at row 10 with four values
                        // writes value[1..3] into rows 11, 12 and 13 of the same column.
                        for (int row = firstRow; row < firstRow + value.Length - 1; row++)
                        {
                            // Rows above 16384 get nothing, but the loop goes on to its end rather
                            // than stopping.
                            if (row > 16384)
                            {
                                continue;
                            }
                            EvaluationContext2 cell = ws.xkk(row, col, false);
                            cell.llg(value[row - firstRow + 1]);
                            if (cell.lmt() == -1)
                            {
                                cell.llj(cellFormat);
                            }
                        }
                    }
                    else
                    {
                        int row = dbcell.GetRow();
                        // A match in column 255 or beyond gets only value[0]; nothing is written
                        // to its right.
                        if (dbcell.GetColumn() >= 255)
                        {
                            continue;
                        }
                        int firstCol = dbcell.GetColumn() + 1;
                        for (int col = firstCol; col < firstCol + value.Length - 1; col++)
                        {
                            // Traced: a match at column 253 with five values gives firstCol 254,
                            // so columns 254 and 255 are written and 256 and 257 are skipped.
                            if (col > 255)
                            {
                                continue;
                            }
                            EvaluationContext2 cell = ws.xkk(row, col, false);
                            cell.llg(value[col - firstCol + 1]);
                            if (cell.lmt() == -1)
                            {
                                cell.llj(cellFormat);
                            }
                        }
                    }
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Same layout and limits as CountDoubleArrayMatches, but every value, including value[0], is
    /// written as an int through llk.
    /// </summary>
    public int CountIntArrayMatches(string cellvalue, int[] value, bool isVertical)
    {
        int num = 0;
        for (int index = 0; index < this.workbook.Count; index++)
        {
            RowCollection5 dbCellList = this.workbook.few(index).ardu().xkp();
            Worksheet2 ws = this.workbook.few(index).ardu();
            for (int j = 0; j < dbCellList.Count; j++)
            {
                Row2 dbCellItems = dbCellList.atjd(j);
                for (int k = 0; k < dbCellItems.arjs(); k++)
                {
                    EvaluationContext2 dbcell = dbCellItems.arka(k);
                    if (dbcell.llz() != CellDataType2.String || dbcell.lmd() != cellvalue)
                    {
                        continue;
                    }
                    num++;
                    dbcell.llk(value[0]);
                    int cellFormat = dbcell.lmt();
                    if (isVertical)
                    {
                        int firstRow = dbcell.GetRow() + 1;
                        int col = dbcell.GetColumn();
                        for (int row = firstRow; row < firstRow + value.Length - 1; row++)
                        {
                            if (row > 16384)
                            {
                                continue;
                            }
                            EvaluationContext2 cell = ws.xkk(row, col, false);
                            cell.llk(value[row - firstRow + 1]);
                            if (cell.lmt() == -1)
                            {
                                cell.llj(cellFormat);
                            }
                        }
                    }
                    else
                    {
                        int row = dbcell.GetRow();
                        if (dbcell.GetColumn() >= 255)
                        {
                            continue;
                        }
                        int firstCol = dbcell.GetColumn() + 1;
                        for (int col = firstCol; col < firstCol + value.Length - 1; col++)
                        {
                            if (col > 255)
                            {
                                continue;
                            }
                            EvaluationContext2 cell = ws.xkk(row, col, false);
                            cell.llk(value[col - firstCol + 1]);
                            if (cell.lmt() == -1)
                            {
                                cell.llj(cellFormat);
                            }
                        }
                    }
                }
            }
        }
        return num;
    }

    /// <summary>
    /// String version of the array fill; a null entry met while writing makes the whole call return
    /// 0 at once, and cells already written, on this or earlier sheets, keep their new values.
    /// </summary>
    internal int CountStringArrayMatches(string cellvalue, string[] value, bool isVertical)
    {
        int num = 0;
        for (int index = 0; index < this.workbook.Count; index++)
        {
            RowCollection5 dbCellList = this.workbook.few(index).ardu().xkp();
            Worksheet2 ws = this.workbook.few(index).ardu();
            for (int j = 0; j < dbCellList.Count; j++)
            {
                Row2 dbCellItems = dbCellList.atjd(j);
                for (int k = 0; k < dbCellItems.arjs(); k++)
                {
                    EvaluationContext2 dbcell = dbCellItems.arka(k);
                    if (dbcell.llz() != CellDataType2.String || dbcell.lmd() != cellvalue)
                    {
                        continue;
                    }
                    num++;
                    // The count has already grown here, but a null value[0] still ends the call
                    // with 0.
                    if (value[0] != null)
                        dbcell.llk(value[0]);
                    else
                        return 0;

                    int cellFormat = dbcell.lmt();
                    if (isVertical)
                    {
                        int firstRow = dbcell.GetRow() + 1;
                        int col = dbcell.GetColumn();
                        for (int row = firstRow; row < firstRow + value.Length - 1; row++)
                        {
                            if (row > 16384)
                            {
                                continue;
                            }
                            EvaluationContext2 cell = ws.xkk(row, col, false);
                            // A null follow-on entry stops the call only once the loop reaches it,
                            // so rows above 16384 skipped earlier never have their entries
                            // checked.
                            if (value[row - firstRow + 1] != null)
                                cell.llk(value[row - firstRow + 1]);
                            else
                                return 0;
                            if (cell.lmt() == -1)
                            {
                                cell.llj(cellFormat);
                            }
                        }
                    }
                    else
                    {
                        int row = dbcell.GetRow();
                        if (dbcell.GetColumn() >= 255)
                        {
                            continue;
                        }
                        int firstCol = dbcell.GetColumn() + 1;
                        for (int col = firstCol; col < firstCol + value.Length - 1; col++)
                        {
                            if (col > 255)
                            {
                                continue;
                            }
                            EvaluationContext2 cell = ws.xkk(row, col, false);
                            if (value[col - firstCol + 1] != null)
                                cell.llk(value[col - firstCol + 1]);
                            else
                                return 0;
                            if (cell.lmt() == -1)
                            {
                                cell.llj(cellFormat);
                            }
                        }
                    }
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Each string cell exactly equal to cellvale becomes the top-left corner of a full copy of
    /// datatable, so with several matches the table is written several times.
    /// </summary>
    internal int CountTableMatches(string cellvale, System.Data.DataTable datatable)
    {
        int num = 0;
        for (int i = 0; i < this.workbook.Count; i++)
        {
            RowCollection5 celllist = this.workbook.few(i).ardu().xkp();
            for (int j = 0; j < celllist.Count; j++)
            {
                Row2 dbCellList = celllist.atjd(j);
                for (int k = 0; k < dbCellList.arjs(); k++)
                {
                    EvaluationContext2 dbcell = dbCellList.arka(k);
                    if (CellDataType2.String != dbcell.llz())
                    {
                        continue;
                    }
                    if (dbcell.lmd() == cellvale)
                    {
                        num++;
                        this.WriteTable(dbcell, datatable);
                    }
                }
            }
        }
        return num;
    }
    #endregion

    #region 私有方法
    /// <summary>
    /// Writes datatable into the sheet starting at startcell itself, so the table's first value
    /// overwrites the matched text unless that value is null. Row and column counts are clipped to
    /// the sheet's edge before writing.
    /// </summary>
    private void WriteTable(EvaluationContext2 startcell, System.Data.DataTable datatable)
    {
        int num = 0;
        int num2 = 0;
        int row = startcell.GetRow();
        int col = startcell.GetColumn();
        // Traced: start row 65530 with 10 table rows gives num 5, so rows 65530 to 65534 are
        // written and the rest of the table is dropped.
        if (datatable.Rows.Count + row > 65535)
        {
            num = 65535 - row;
        }
        else
        {
            num = datatable.Rows.Count;
        }
        // Same clipping for columns against 0xff (255): start column 250 with 10 columns gives
        // num2 5.
        if (datatable.Columns.Count + col > 0xff)
        {
            num2 = 0xff - col;
        }
        else
        {
            num2 = datatable.Columns.Count;
        }
        // The sheet written to is the Worksheet2 returned by startcell.GetCell().
        Worksheet2 sheet = startcell.GetCell();
        for (int i = 0; i < num; i++)
        {
            System.Data.DataRow dataRow = datatable.Rows[i];
            for (int j = 0; j < num2; j++)
            {
                System.Data.DataColumn dataColumn = datatable.Columns[j];
                // Null table values are skipped, so the cell under them keeps whatever it held.
                if (dataRow.IsNull(dataColumn))
                {
                    continue;
                }
                EvaluationContext2 sourcecell = sheet.xkk(row + i, col + j, false);
                object obj2 = dataRow[dataColumn];
                // IsNull above already skips DBNull values, so the Empty and DBNull cases below
                // are guards that leave the cell unchanged.
                System.Type type = obj2.GetType();
                System.TypeCode typeCode = System.Type.GetTypeCode(type);
                switch (typeCode)
                {
                    case System.TypeCode.Empty:
                        continue;

                    // Types with TypeCode Object, such as Guid, are stored as their ToString()
                    // text.
                    case System.TypeCode.Object:
                        sourcecell.llk(obj2.ToString());
                        break;

                    case System.TypeCode.DBNull:
                        continue;

                    case System.TypeCode.Boolean:
                        sourcecell.lln(Convert.ToBoolean(obj2));
                        break;

                    // A char is stored as its numeric code, e.g. 'A' becomes 65.
                    case System.TypeCode.Char:
                        sourcecell.llk(Convert.ToInt32((char)obj2));
                        break;

                    case System.TypeCode.SByte:
                        sourcecell.llk(Convert.ToInt32((sbyte)obj2));
                        break;

                    case System.TypeCode.Byte:
                        sourcecell.llk(Convert.ToInt32(obj2));
                        break;

                    case System.TypeCode.Int16:
                        sourcecell.llk(Convert.ToInt32(obj2));
                        break;

                    case System.TypeCode.UInt16:
                        sourcecell.llk(Convert.ToInt32(obj2));
                        break;

                    case System.TypeCode.Int32:
                        sourcecell.llk((int)obj2);
                        break;

                    case System.TypeCode.UInt32:
                        // UInt32 values above 0x1fffffff (536870911) go in as double and smaller
                        // ones as int, e.g. 600000000 is stored as a double.
                        if ((uint)(((uint)obj2)) > (uint)(0x1fffffffL))
                        {
                            sourcecell.llg((double)(uint)obj2);

                        }
                        else
                            sourcecell.llk((int)(uint)obj2);
                        break;

                    case System.TypeCode.Int64:
                        // Values above 0x1fffffff or below int.MinValue are stored as a double.
                        if ((long)(((long)obj2)) > (long)(0x1fffffffL) || (long)obj2 < int.MinValue)
                        {
                            sourcecell.llg((double)(long)obj2);

                        }
                        else
                            sourcecell.llk((int)(long)obj2);
                        break;

                    case System.TypeCode.UInt64:
                        // Same 0x1fffffff cutoff for UInt64; values up to it fit an int exactly.
                        if ((ulong)(((ulong)obj2)) > (ulong)(0x1fffffffL))
                        {
                            sourcecell.llg((double)(ulong)obj2);

                        }
                        else
                            sourcecell.llk((int)(ulong)obj2);
                        break;

                    case System.TypeCode.Single:
                        sourcecell.llg(Convert.ToSingle(obj2));
                        break;

                    case System.TypeCode.Double:
                        sourcecell.llg(Convert.ToDouble(obj2));
                        break;

                    case System.TypeCode.Decimal:
                        // Converting decimal to double can drop digits beyond what a double holds.
                        sourcecell.llg((double)(decimal)obj2);
                        break;

                    case System.TypeCode.DateTime:
                        // The DateTime is written first; then the cell's CellFormat7 from lmo() is
                        // given 14 through apai and written back with llj.
                        sourcecell.llj((DateTime)obj2);
                        CellFormat7 format = sourcecell.lmo();
                        format.apai(14);
                        sourcecell.llj(format);
                        break;

                    case System.TypeCode.String:
                        sourcecell.llk(Convert.ToString(obj2));
                        break;
                }
            }
        }
    }
    #endregion


    #region 字段
    /// <summary>
    /// Sheets are reached by index from 0 to Count - 1 in each search.
    /// </summary>
    private Workbook2 workbook;//工作表集合
    /// <summary>
    /// Read only by ReplaceInCells, through its agsl and agsm flags.
    /// </summary>
    private SearchOptions searchOptions; //查找选项

    #endregion
}
