/*
 * Writes ADO.NET data (DataView, IDataReader including SqlDataReader and OleDbDataReader,
 * DataTable, DataRow and object grids) into this sheet's cells, starting at a given row and
 * column. Most public methods are thin overloads that fill in default arguments and forward to one
 * of a few workers: RecordFiller.Fill for views and generic readers, WriteDataReaderNamed for
 * provider readers, WriteTableFormattedChecked for tables, and WriteObjectGridWithStyles for
 * arrays. The reader and table workers call Workbook.GetEngine().Invalidate() and validate the
 * start cell before writing. They clip output at row index 1048575 and column index 16383 and
 * return the number of sheet rows used. With their batching flag set, they build rows in a
 * RowCollection2 and hand them to the cell store in one ReplaceRows call instead of writing cell
 * by cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;


internal partial class SheetDataWriter : IEnumerable 
{
    /// <summary>
    /// Wraps the view in DataViewSource and lets RecordFiller.Fill do all the writing; A_3 carries
    /// the column selection and flags, and the row count comes straight from Fill.
    /// </summary>
    public int WriteDataView(System.Data.DataView A_0, int A_1 /*firstrow*/, int A_2 /*firstcolumn*/, ParsedRecord A_3)
    {
        
        DataRecordBase a = new DataViewSource(A_0);

        return RecordFiller.Fill(a, this, A_1, A_2, A_3); 
    }
    public int WriteDataReader(System.Data.IDataReader A_0/*reader*/, int A_1/*firstrow*/, int A_2/*firstcolumn*/, ParsedRecord A_3)
    {
        // Same path as WriteDataView, but the source is the forward-only reader wrapped in
        // DataReaderSource.
        DataRecordBase a = new DataReaderSource(A_0, -1);
        return RecordFiller.Fill(a, this, A_1, A_2, A_3); 
    }
    public int WriteTableAtAddress(System.Data.DataTable A_0, bool A_1, string A_2 /*UpperLeftCell*/)
    { 
        int a, b;
        // ParseAddress splits the address text into a row index a and a column index b, which
        // become WriteTable's first row and first column.
        DateConverter.ParseAddress(A_2, out a, out b);
        return WriteTable(A_0, A_1, a, b);
    }
    public int WriteTableWithHeaders(System.Data.DataTable A_0 /*table*/, bool A_1, int A_2/*firstRow*/, int A_3/*firstColumn*/, bool A_4, bool A_5)
    {
        // Uses the whole table, no date format (null), and forwards A_5 as A_8, which makes string
        // values go through SetTextWithFlag instead of SetObject.
        return WriteTableFormattedChecked(A_0, A_1, A_2, A_3, A_0.Rows.Count, A_0.Columns.Count, A_4, (string)null, A_5); 
    }
    public int WriteTable(System.Data.DataTable A_0 /*table*/, bool A_1, int A_2/*firstRow*/, int A_3/*firstColumn*/)
    {
        // Defaults to the full table and A_6 = true, which takes the shifting branch in
        // WriteTableFormattedChecked.
        return WriteTableWithDefaults(A_0, A_1, A_2, A_3, A_0.Rows.Count, A_0.Columns.Count, true); 
    }
    public int WriteTableWithOptions(System.Data.DataTable A_0 /*table*/, bool A_1, int A_2/*firstRow*/, int A_3/*firstColumn*/, bool A_4)
    {
        return WriteTableWithDefaults(A_0, A_1, A_2, A_3, A_0.Rows.Count, A_0.Columns.Count, A_4);
    }
    public int WriteTableSized(System.Data.DataTable A_0 /*table*/, bool A_1, int A_2/*firstRow*/, int A_3/*firstColumn*/, int A_4/*maxRows*/, int A_5/*maxCols*/)
    {
        return WriteTableWithDefaults(A_0, A_1, A_2, A_3, A_4, A_5, true); 
    }
    /// <summary>
    /// No header row (A_1 false); A_3 ends up as the batching flag A_4 of WriteDataReaderNamed.
    /// This overload and WriteSqlReaderRangeChecked reach the same call with the same arguments.
    /// </summary>
    public int WriteSqlReaderRange(System.Data.SqlClient.SqlDataReader A_0/*reader*/, int A_1/*firstrow*/, int A_2/*firstcolumn*/, bool A_3)
    {
        return WriteSqlReaderWithHeaders(A_0, false, A_1, A_2, A_3); 
    }
    public int WriteSqlReaderRangeChecked(System.Data.SqlClient.SqlDataReader A_0/*reader*/, int A_1/*firstrow*/, int A_2/*firstcolumn*/, bool A_3)
    {
        return WriteSqlReaderDefault(A_0, false, A_1, A_2, A_3); 
    }
    public int WriteSqlReaderWithHeaders(System.Data.SqlClient.SqlDataReader A_0/*reader*/, bool A_1, int A_2/*firstrow*/, int A_3/*firstColumn*/, bool A_4)
    {
        return WriteSqlReaderDefault(A_0, A_1, A_2, A_3, A_4); 
    }
    public int WriteSqlReaderDefault(System.Data.SqlClient.SqlDataReader A_0/*reader*/, bool A_1, int A_2/*firstrow*/, int A_3/*firstColumn*/, bool A_4)
    {
        return WriteSqlReaderCast(A_0, A_1, A_2, A_3, A_4, null, false); 
    }
    public int WriteSqlReaderNamed(System.Data.SqlClient.SqlDataReader A_0/*reader*/, bool A_1, int A_2/*firstrow*/, int A_3/*firstColumn*/, bool A_4, string A_5, bool A_6)
    {
        return WriteSqlReaderCast(A_0, A_1, A_2, A_3, A_4, A_5, A_6); 
    }
    public int WriteSqlReaderCast(System.Data.SqlClient.SqlDataReader A_0/*reader*/, bool A_1, int A_2/*firstrow*/, int A_3/*firstColumn*/, bool A_4, string A_5, bool A_6)
    {  
        // Every Sql and OleDb overload converges here through the IDataReader interface; the
        // format string and flag default to null and false unless given.
        return WriteDataReaderNamed((System.Data.IDataReader)A_0, A_1, A_2, A_3, A_4, A_5, A_6); 
    }
    public int WriteOleDbReaderNamed(System.Data.OleDb.OleDbDataReader A_0/*reader*/, bool A_1, int A_2/*firstrow*/, int A_3/*firstColumn*/, bool A_4, string A_5, bool A_6)
    {
        return WriteOleDbReaderCast(A_0, A_1, A_2, A_3, A_4, A_5, A_6); 
    }
    public int WriteOleDbReaderCast(System.Data.OleDb.OleDbDataReader A_0/*reader*/, bool A_1, int A_2/*firstrow*/, int A_3/*firstColumn*/, bool A_4, string A_5, bool A_6)
    {
        return WriteDataReaderNamed((System.Data.IDataReader)A_0, A_1, A_2, A_3, A_4, A_5, A_6); 
    }
    public int WriteOleDbReaderWithHeaders(System.Data.OleDb.OleDbDataReader A_0/*reader*/, bool A_1, int A_2/*firstrow*/, int A_3/*firstColumn*/, bool A_4)
    {
        return WriteOleDbReaderDefault(A_0, A_1, A_2, A_3, A_4); 
    }
    public int WriteOleDbReaderDefault(System.Data.OleDb.OleDbDataReader A_0/*reader*/, bool A_1, int A_2/*firstrow*/, int A_3/*firstColumn*/, bool A_4)
    {
        return WriteDataReaderNamed((System.Data.IDataReader)A_0, A_1, A_2, A_3, A_4, null, false);
    }
    public int WriteOleDbReaderRange(System.Data.OleDb.OleDbDataReader A_0/*reader*/, int A_1/*firstrow*/, int A_2/*firstcolumn*/, bool A_3)
    {
        return WriteOleDbReaderWithHeaders(A_0, false, A_1, A_2, A_3);
    }
    public int WriteOleDbReaderRangeChecked(System.Data.OleDb.OleDbDataReader A_0/*reader*/, int A_1/*firstrow*/, int A_2/*firstcolumn*/, bool A_3)
    {
        return WriteOleDbReaderDefault(A_0, false, A_1, A_2, A_3); 
    }
   
    /// <summary>
    /// A_1 writes field names as a header row, and A_4 batches rows into a RowCollection2. A_5 and
    /// A_6 pass through to WriteCellValue together with whether the field type is DateTime. The
    /// result counts the header too: header plus 3 records from row 5 moves r 5→6→9 and returns 4.
    /// </summary>
    public int WriteDataReaderNamed(System.Data.IDataReader A_0, bool A_1, int A_2, int A_3, bool A_4, string A_5, bool A_6)
    {
        Workbook.GetEngine().Invalidate(); 
        SpreadsheetUtilities.ValidateCellCoordinates(A_2, A_3); 
        // Batching is dropped whenever the first row is at or beyond GetBlockRowCount(0); cells
        // are then written directly through GetCellAtWithFlag.
        if (A_2 >= GetBlockRowCount(0))
        {
            A_4 = false;
        }
        int r = A_2; 
        RowCollection2 that = null;
        if (A_4)
        {
            that = new RowCollection2(this, adze, 16);
        }
        Track s = null;
        if (A_1)
        {
            if (A_4)
            {
                s = that.GetOrCreateRow(r, A_0.FieldCount);
                for (int i = 0; i < A_0.FieldCount; i++)
                {
                    Cell3 a = s.AddNew(A_3 + i);
                    a.SetStringValue(A_0.GetName(i)); 
                }
                // The collection's CellCount is kept in step with the cells added, row by row.
                that.CellCount += s.Count();
            }
            else
            {
                for (int i = 0; i < A_0.FieldCount; i++)
                {
                    GetCellAtWithFlag(r, A_3 + i, false).SetStringValue(A_0.GetName(i)); 
                }
            }
            r++;
        }
        while (A_0.Read())
        {
            // Stops past the last row index; the record just read and any later ones are not
            // written.
            if (r > 1048575)
            {
                break;
            }
            if (A_4)
            {
                s = that.GetOrCreateRow(r, A_0.FieldCount); 
                for (int i = 0; i < A_0.FieldCount; i++)
                {
                    object obj = A_0[i];
                    // Only a true null is skipped; DBNull.Value is not null, so it still reaches
                    // WriteCellValue.
                    if (obj == null)
                        continue;
                    SpreadsheetUtilities.WriteCellValue(s.AddNew(A_3 + i), obj, Type.GetTypeCode(A_0.GetFieldType(i)) == TypeCode.DateTime, A_5, A_6);
                }
                that.CellCount += s.Count();
            }
            else
            {
                for (int i = 0; i < A_0.FieldCount; i++)
                {
                    object obj = A_0[i];
                    if (obj == null)
                        continue;
                    SpreadsheetUtilities.WriteCellValue(GetCellAtWithFlag(r, A_3 + i, false), obj, Type.GetTypeCode(A_0.GetFieldType(i)) == TypeCode.DateTime, A_5, A_6);
                }
            }
            r++; 
        }
        // that is non-null here, because A_4 can only turn false before the collection is created.
        if (A_4 && that.Count > 0)
        {
            GetCellStore().ReplaceRows(-1, -1, 0, that); 
        }
        return r - A_2; 
    }
    public int WriteDataViewColumn(System.Data.DataView A_0, bool A_1, int A_2/*firstrow*/, int A_3/*firstColumn*/, int A_4, bool A_5)
    {
        // A single-entry Offsets array selects one column of the view; CanWrite and CanRead come
        // from A_1 and A_5.
        ParsedRecord a = new ParsedRecord();
        a.CanWrite = A_1;
        a.Offsets = new int[] { A_4 };
        a.CanRead = A_5;
        return WriteDataView(A_0, A_2, A_3, a); 
    }
    public int WriteTableColumnByName(System.Data.DataTable A_0 /*table*/, bool A_1, int A_2/*firstRow*/, int A_3/*firstColumn*/, string A_4 /*columnName*/, bool A_5)
    {
        Workbook.GetEngine().Invalidate();
        // IndexOf returns -1 when no column has that name, which is reported as InvalidArgument
        // carrying the name.
        int a = A_0.Columns.IndexOf(A_4);
        if (a == -1)
        {
            throw new RecordException(ErrorCode.InvalidArgument, (A_4 + "")); 
        }
        ParsedRecord b = new ParsedRecord();
        b.CanWrite = A_1;
        b.Offsets = new int[] { a };
        b.CanRead = A_5;
        return FillFromTable(A_0, A_2, A_3, b); 
    }
    public int WriteTableColumnByIndex(System.Data.DataTable A_0 /*table*/, bool A_1, int A_2/*firstRow*/, int A_3/*firstColumn*/, int A_4/*columnIndex*/, bool A_5)
    {
        ParsedRecord a = new ParsedRecord();
        a.CanWrite = A_1;
        a.Offsets = new int[] { A_4 };
        a.CanRead = A_5;
        return FillFromTable(A_0, A_2, A_3, a); 
    }
    public int WriteTableColumnValue(System.Data.DataTable A_0 /*table*/, bool A_1, int A_2/*firstRow*/, int A_3/*firstColumn*/, int A_4/*columnIndex*/, bool A_5, object A_6)
    {
        ParsedRecord a = new ParsedRecord();
        a.CanWrite = A_1;
        a.Offsets = new int[] { A_4 };
        a.CanRead = A_5;
        // Values is left unset when A_6 is null.
        if (A_6 != null)
        {
            a.Values = new object[] { A_6 }; 
        }
        return FillFromTable(A_0, A_2, A_3, a); 
    }
    public int WriteTableFormatted(System.Data.DataTable A_0 /*table*/, bool A_1, int A_2/*firstRow*/, int A_3/*firstColumn*/, int A_4/*maxRows*/, int A_5/*maxCols*/, bool A_6, string A_7)
    {
        return WriteTableFormattedChecked(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, false); 
    }
    /// <summary>
    /// Steps run in this order: validate, reject negative sizes, handle empty cases, clip to table
    /// size, count the header, clip to sheet edges, optionally shift, write captions, then write
    /// the rows. Example: a 10×4 table with header, A_2 = 0 and A_4 = 100 clips A_4 to 10, then 11,
    /// writes captions on row 0, writes data rows 1..10, and returns 11.
    /// </summary>
    public int WriteTableFormattedChecked(System.Data.DataTable A_0 /*table*/, bool A_1, int A_2/*firstRow*/, int A_3/*firstColumn*/, int A_4/*maxRows*/, 
        int A_5/*maxCols*/, bool A_6, string A_7, bool A_8)
    {
        Workbook.GetEngine().Invalidate();
        SpreadsheetUtilities.ValidateCellCoordinates(A_2, A_3); 
        if (A_5 < 0 || A_4 < 0)
        {
            throw new RecordException(ErrorCode.InvalidArgument, ""); 
        }
        if (A_0.Columns.Count == 0 || A_5 == 0)
        {
            return 0;
        }
        // A table with columns but no rows (or A_4 = 0) still gets its caption row when A_1 is
        // set, and reports 1 row.
        if (A_0.Rows.Count == 0 || A_4 == 0)
        {
            if (!A_1)
            {
                return 0;
            }
            WriteColumnCaptions(A_0, A_2, A_3, A_5);
            return 1;
        }
        if (A_0.Columns.Count < A_5)
        {
            A_5 = A_0.Columns.Count; 
        }
        if (A_0.Rows.Count < A_4)
        {
            A_4 = A_0.Rows.Count;
        }
        if (A_1)
        {
            A_4++;
        }
        // Keeps the last written row at 1048575: A_2 = 1048570 with A_4 = 11 becomes 6 rows,
        // 1048570..1048575.
        if (A_2 + A_4 > 1048575)
        {
            A_4 = 1048575 - A_2 + 1; 
        }
        // Same clipping for columns, against the last column index 16383.
        if (A_3 + A_5 > 16383)
        {
            A_5 = 16383 - A_3 + 1;
        }
        // Shifts the existing content by A_4 rows with PropagateShift and MoveRange (the move only
        // when the target row still fits), then clears row A_2 across every column. It is skipped
        // when A_2 is already the last row.
        if (A_6 && A_2 < 1048575)
        {
            PropagateShift(A_2 + 1, A_4);
            int a = A_2 + A_4;
            if (a <= 1048575)
            {
                MoveRange(this, A_2, a);
            }
            ClearCells(A_2, 0, A_2, 16383);
        }
        if (A_1)
        {
            // The caption row uses A_2, so the start moves down one and the data count drops by
            // one for the loop.
            WriteColumnCaptions(A_0, A_2, A_3, A_5); 
            A_2++;
            A_4--; 
        }

        RowCollection2 c = new RowCollection2(this, adze, A_4);
        int e = A_2;
        Track g = null;
        int l = 0;
        // i walks the stored rows in step with the target rows, starting from the first one found
        // in the target range, and d keeps that start. Matching stored rows are moved into c, and
        // their cells are counted in l. ReplaceRows later swaps stored rows d..i-1 for c, so with
        // no matches it receives d = -1, i - 1 = -2 and l = 0.
        int i = cellBlocks.FindRowIndex(e, e + A_4 - 1); 
        int d = i;
        for (int n = 0; n < A_4; n++ )
        {
            System.Data.DataRow o = A_0.Rows[n];
            e = A_2 + n;
            bool existing = false;
            if (i != -1 && i < cellBlocks.Count)
            {
                g = cellBlocks.GetRowAt(i);
                existing = g.channel == e;
            }
            if (existing)
            {
                l += g.Count();
                i++; 
                g = c.AddRow(g); 
            }
            else
            {
                g = c.GetOrCreateRow(e, A_5);
            }
            for (int r = 0; r < A_5; r++)
            {
                System.Data.DataColumn s = A_0.Columns[r];
                // Each cell is found or inserted at column A_3 + r of the current row.
                Cell3 b2 = g.FindOrInsert(A_3 + r, false, false);

                // Database nulls become a null string value. Strings use SetTextWithFlag only when
                // A_8 is set; everything else goes through SetObject.
                if (o.IsNull(s))
                {
                    b2.SetStringValue((string)null);
                }
                else if (A_8 && o[r] is string)
                {
                    b2.SetTextWithFlag((string)o[r], true); 
                }
                else
                {
                    b2.SetObject(o[r]);
                }
                // A non-empty A_7 is applied only to DateTime columns, by creating a node on the
                // cell, giving it the text A_7 and resolving it back onto the cell.
                if (A_7 != null && A_7 != "" && Type.GetTypeCode(s.DataType) == TypeCode.DateTime)
                {
                    SheetShape h = b2.NewNode();
                    h.Text(A_7); 
                    b2.ResolveIndex(h); 
                } 
            }
        }
        // Adds the caption row back so the return value counts it.
        if (A_1)
        {
            A_4++;
        }
        if (c.Count > 0)
        {   
            cellBlocks.ReplaceRows(d, i - 1, l, c); 
        } 
        return A_4; 
    }
    /// <summary>
    /// Writes the row's values across row A_1, one column each, stopping at column 16383; no count
    /// is returned.
    /// </summary>
    public void WriteDataRow(System.Data.DataRow A_0 /*row*/, int A_1/*firstrow*/, int A_2/*firstcolumn*/)
    {
        Workbook.GetEngine().Invalidate();
        SpreadsheetUtilities.ValidateCellCoordinates(A_1, A_2);
        object[] a = A_0.ItemArray;
        int b = a.Length;
        if (A_2 + b > 16383)
        {
            b = 16383 - A_2 + 1;
        }
        for (int c = 0; c < b; c++)
        {
            GetCellAtWithFlag(A_1, A_2 + c, false).SetObject(A_0[c]);
        }
    }
    public int WriteTableWithDefaults(System.Data.DataTable A_0, bool A_1, int A_2, int A_3, int A_4, int A_5, bool A_6)
    {
        return WriteTableFormatted(A_0, A_1, A_2, A_3, A_4, A_5, A_6, (string)null); 
    }
    /// <summary>
    /// Forwards with A_3 = false; the checked variant then passes null styles to
    /// WriteObjectGridWithStyles.
    /// </summary>
    public void WriteObjectGrid(object[,] A_0 /*data*/, int A_1/*firstRow*/, int A_2/*firstColumn*/)
    {

        WriteObjectGridChecked(A_0, A_1, A_2, false);
    }
    public void WriteObjectGridChecked(object[,] A_0/*data*/, int A_1/*firstRow*/, int A_2/*firstColumn*/, bool A_3)
    {
        WriteObjectGridWithStyles(A_0, null, A_1, A_2, A_3); 
    }


}
