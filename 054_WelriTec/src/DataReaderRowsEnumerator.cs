/*
 * Reads a whole data reader into memory when constructed, keeping its column names and every row's
 * values as strings, then hands them to reporting code through a row cursor. The cursor starts
 * before the first row, so callers call NextRow before reading cells. NextRow stops advancing at
 * RowsCount, where IsEnd turns true. Cell lookups turn a column name into a position through the
 * reader, then read the buffered string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WelriTec;

class DataReaderRowsEnumerator : WelriTec.Reporting.IRowsEnumerator
{
    System.Data.IDataReader _reader;
    System.Collections.Generic.List<System.Collections.Generic.List<string>> _rows;
    string[] _cols;
    /// <summary>
    /// -1 means before the first row; Reset puts the cursor back here.
    /// </summary>
    int _curRow = -1;
    public DataReaderRowsEnumerator(System.Data.IDataReader reader)
    {
        _reader = reader;
        _rows = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();
        _cols = new String[_reader.FieldCount];

        System.Collections.Generic.List<string> row;
        for (int i = 0; i < _reader.FieldCount; ++i)
        {
            _cols[i] = _reader.GetName(i);
        }

        // Construction consumes the reader fully, and each value goes through ToString, so cells
        // are strings whatever their database type.
        while (_reader.Read())
        {
            row = new System.Collections.Generic.List<string>();
            for (int i = 0; i < _reader.FieldCount; ++i)
            {
                row.Add(_reader[i].ToString());
            }

            _rows.Add(row);
        }
    }

    int WelriTec.Reporting.IRowsEnumerator.CurrentRowIndex
    {
        get { return _curRow; }
    }

    int WelriTec.Reporting.IRowsEnumerator.RowsCount
    {
        get { return _rows.Count; }
    }

    string WelriTec.Reporting.IRowsEnumerator.TableName
    {
        get
        {
            // Only the first schema row's base table name is used; an empty string comes back when
            // the schema lacks that column.
            DataTable schema = _reader.GetSchemaTable();
            if (schema != null && schema.Rows.Count > 0 && schema.Columns.Contains("BaseTableName"))
                return schema.Rows[0]["BaseTableName"].ToString();
            return string.Empty;
        }
    }

    bool WelriTec.Reporting.IRowsEnumerator.IsEnd
    {
        get { return _curRow >= ((WelriTec.Reporting.IRowsEnumerator)this).RowsCount; }
    }

    bool WelriTec.Reporting.IRowsEnumerator.IsLast
    {
        // Example: with 3 rows IsLast holds from index 2 on; with 0 rows it already holds at -1.
        get { return _curRow >= ((WelriTec.Reporting.IRowsEnumerator)this).RowsCount - 1; }
    }

    protected System.Collections.Generic.List<string> GetCurrentRow()
    {
        return (_rows != null && _curRow < ((WelriTec.Reporting.IRowsEnumerator)this).RowsCount) ? _rows[_curRow] : null;
    }

    string[] WelriTec.Reporting.IRowsEnumerator.ColumnNames
    {
        get { return _cols; }
    }
    #region IRowsEnumerator Members

    public void Reset()
    {
        _curRow = -1;
    }

    public bool NextRow()
    {
        // Advancing halts at RowsCount, so calls past the end keep returning false.
        if (_curRow < ((WelriTec.Reporting.IRowsEnumerator)this).RowsCount)
            _curRow++;
        return !((WelriTec.Reporting.IRowsEnumerator)this).IsEnd;
    }

    public object GetCellValue(string columnName)
    {
        System.Collections.Generic.List<string> row = GetCurrentRow();
        if (row == null)
            return null;
        // The reader's ordinal matches the column order used when buffering.
        return row[_reader.GetOrdinal(columnName)];
    }

    #endregion
}
