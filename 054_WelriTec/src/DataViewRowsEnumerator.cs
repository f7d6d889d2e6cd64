/*
 * Presents a DataView's rows through IRowsEnumerator as a cursor that starts before the first row.
 * The constructor records the table's column names once. NextRow advances rowIndex, and
 * GetCellValue reads from the row under it; Reset moves back to the start. Bounds checks compare
 * rowIndex against __nd4735e3a265e16eee03f5971().
 */
using System.Data;
using WelriTec.Reporting;

internal partial class DataViewRowsEnumerator : IRowsEnumerator
{
    private DataView dataView;
    private DataTable table;
    private DataRow defaultRow;
    private string[] columnNames;
    /// <summary>
    /// -1 means before the first row, so NextRow must run before any cell is read.
    /// </summary>
    private int rowIndex = -1;

    public DataViewRowsEnumerator(DataView view)
    {
        this.dataView = view;
        this.table = view.Table;
        this.LoadColumnNames(this.table);
    }

    int IRowsEnumerator.CurrentRowIndex
    {
        get
        {
            return this.rowIndex;
        }
    }

    int IRowsEnumerator.RowsCount
    {
        get
        {
            // A null view reports one row and an empty table name.
            if (this.dataView == null)
            {
                return 1;
            }
            return this.dataView.Count;
        }
    }

    string IRowsEnumerator.TableName
    {
        get
        {
            if (this.dataView == null)
            {
                return "";
            }
            return this.dataView.Table.TableName;
        }
    }

    bool IRowsEnumerator.IsEnd
    {
        get
        {
            return this.rowIndex >= this.__nd4735e3a265e16eee03f5971();
        }
    }

    bool IRowsEnumerator.IsLast
    {
        get
        {
            // True from the last index onward: with a bound of 3, indices 2 and above.
            return this.rowIndex >= this.__nd4735e3a265e16eee03f5971() - 1;
        }
    }

    protected DataRow GetCurrentRow()
    {
        // Past the bound there is no row, and GetCellValue then returns null rather than throwing.
        if (this.rowIndex >= this.__nd4735e3a265e16eee03f5971())
        {
            return null;
        }
        if (this.dataView != null)
        {
            return this.dataView[this.rowIndex].Row;
        }
        return this.defaultRow;
    }

    public void Reset()
    {
        this.rowIndex = -1;
    }

    public bool NextRow()
    {
        // rowIndex stops at the bound, so repeated calls after the end leave it there.
        if (this.rowIndex < this.__nd4735e3a265e16eee03f5971())
        {
            this.rowIndex++;
        }
        return !this.__n2c624232cdd221771294dfbb();
    }

    public object GetCellValue(string columnName)
    {
        DataRow row = this.GetCurrentRow();
        if (row == null)
        {
            return null;
        }
        // An unknown column name makes the DataRow indexer throw.
        return row[columnName];
    }

    string[] IRowsEnumerator.ColumnNames
    {
        get
        {
            return this.columnNames;
        }
    }

    private void LoadColumnNames(DataTable source)
    {
        this.columnNames = new string[source.Columns.Count];
        for (int i = 0; i < this.columnNames.Length; i++)
        {
            // Reads this.table, not source; the constructor passes the same table, so both match.
            this.columnNames[i] = this.table.Columns[i].ColumnName;
        }
    }
}
