/*
 * Walks the rows of a DataView one at a time for callers that read cells by column name, behind
 * the IRowsEnumerator interface. The position starts before the first row at -1, so NextRow must
 * be called before GetCellValue. Column names are copied once from the view's table in the
 * constructor and are not refreshed later.
 */
using WelriTec.Reporting;
using System.Data;

internal class DataViewRowsEnumerator : IRowsEnumerator
{
    #region Fields
    DataView m_dataView;
    DataTable m_dataTable;
    DataRow m_dataRow;
    string[] m_columnNames;
    /// <summary>
    /// -1 means before the first row; NextRow moves it up to RowsCount and no further.
    /// </summary>
    int m_rowIndex = -1;
    #endregion

    #region Costructs
    public DataViewRowsEnumerator(DataView dataView)
    {
        m_dataView = dataView;
        m_dataTable = dataView.Table;
        InitTableColumns(m_dataTable);
    }
    #endregion

    #region Properties
    int IRowsEnumerator.CurrentRowIndex
    {
        get { return m_rowIndex; }
    }

    int IRowsEnumerator.RowsCount
    {
        get
        {
            if (m_dataView == null)
                return 1;
            return m_dataView.Count;
        }
    }
    string IRowsEnumerator.TableName
    {
        get
        {
            if (m_dataView == null)
                return "";
            return m_dataView.Table.TableName;
        }
    }
    bool IRowsEnumerator.IsEnd
    {
        get { return m_rowIndex >= ((IRowsEnumerator)this).RowsCount; }
    }

    /// <summary>
    /// With an empty view RowsCount - 1 is -1, so this is already true before the first NextRow.
    /// </summary>
    bool IRowsEnumerator.IsLast
    {
        get { return m_rowIndex >= ((IRowsEnumerator)this).RowsCount - 1; }
    }
    protected DataRow GetCurrentRow()
    {
        if (m_rowIndex >= ((IRowsEnumerator)this).RowsCount)
            return null;

        if (m_dataView != null)
            return m_dataView[m_rowIndex].Row;

        return m_dataRow;
    }
    #endregion

    #region Method
    public void Reset()
    {
        m_rowIndex = -1;
    }
    public bool NextRow()
    {
        // Example with 2 rows: successive calls move the index from -1 to 0 (true), 1 (true), 2
        // (false), after which it stays at 2 and keeps returning false.
        if (m_rowIndex < ((IRowsEnumerator)this).RowsCount)
            m_rowIndex++;
                    
        return !((IRowsEnumerator)this).IsEnd;
    }

    public object GetCellValue(string columnName)
    {
        DataRow row = GetCurrentRow();
        if (row == null)
            return null;
        return row[columnName];
    }
    string[] IRowsEnumerator.ColumnNames
    {
        get { return m_columnNames; }
    }
    #endregion

    private void InitTableColumns(DataTable dataTable)
    {
        m_columnNames = new string[dataTable.Columns.Count];
        for (int i = 0; i < m_columnNames.Length; i++)
        {
            m_columnNames[i] = m_dataTable.Columns[i].ColumnName;
        }
    }
}
