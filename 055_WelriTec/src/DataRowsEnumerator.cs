using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

using WelriTec.Reporting;

/// <summary> 
/// Enumerator to enumerate <see cref="T:System.Data.DataTable"/>, <see cref="T:System.Data.DataRow"/> and other non ADO.NET data structures
/// </summary>
internal partial class DataRowsEnumerator : IRowsEnumerator
{
    private DataTable table;
    private DataRow row;
    private string[] columnNames;
    private string groupName;
    private System.Collections.IEnumerator sourceData;
    private Type itemType;
    private int recordCount;

    #region IRowsEnumerator Members

    private int currentIndex = -1;

    /// <summary>
    /// Gets the index of the current row. Index is starting from 0.
    /// </summary>
    int IRowsEnumerator.CurrentRowIndex
    {
        get
        {
            return currentIndex;
        }
    }

    /// <summary>
    /// Gets the number of rows in the enumerator
    /// </summary>
    /// <value>The rows count.</value>
    int IRowsEnumerator.RowsCount
    {
        get
        {
            if (table != null)
                return table.Rows.Count;

            if (recordCount == 0 && row != null && row.ItemArray != null && row.ItemArray.Length > 0)
                return 1;

            return recordCount;
        }
    }

    /// <summary>
    /// Gets the name of the table. May be null or empty.
    /// </summary>
    /// <value>The name of the table.</value>
    string IRowsEnumerator.TableName
    {
        get
        {
            if (table != null) {
                return table.TableName;
            }

            return groupName;
        }
    }

    /// <summary>
    /// Gets the column names.
    /// </summary>
    /// <value>The column names.</value>
    string[] IRowsEnumerator.ColumnNames
    {
        get
        {
            return columnNames;
        }
    }

    /// <summary>
    /// Determines whether the current enumerator's position is at the end of the collection
    /// </summary>
    bool IRowsEnumerator.IsEnd
    {
        get
        {
            return (currentIndex >= GetRowsCount());
        }
    }

    /// <summary>
    /// Determines whether the current position is the last one in the collection.
    /// </summary>
    bool IRowsEnumerator.IsLast
    {
        get
        {
            return (currentIndex >= GetRowsCount() - 1);
        }
    }
    #endregion

    /// <summary>
    /// Gets the current enumerator's data object
    /// </summary>
    protected object GetCurrentItem()
    {
        if (currentIndex >= GetRowsCount())
            return null;

        if (sourceData != null)
        {
            sourceData.Reset();
            for (int i = 0; i <= currentIndex; i++)
            {
                sourceData.MoveNext();
            }

            return sourceData.Current;
        }

        if (table != null)
            return table.Rows[currentIndex];

        return row;
    }

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="DataRowsEnumerator"/> class.
    /// </summary>
    /// <param name="table">The table.</param>
    public DataRowsEnumerator(DataTable table)
    {
        this.table = table;
        CacheColumnNames(this.table);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataRowsEnumerator"/> class.
    /// </summary>
    /// <param name="row">The row.</param>
    public DataRowsEnumerator(DataRow row)
    {
        this.row = row;
        CacheColumnNames(row.Table);
    }

    /// <summary>
    /// Resets to begin position
    /// </summary>
    public void Reset()
    {
        currentIndex = -1;
    }

    /// <summary>
    /// Get to the next row if it exists
    /// </summary>
    public bool NextRow()
    {
        if (currentIndex < GetRowsCount())
            currentIndex++;

        return !IsAtEnd();
    }
    #endregion

    #region Column values extraction
    /// <summary>
    /// Gets the value of the cell in the specified column.
    /// </summary>
    /// <param name="columnName">The name of the column.</param>
    /// <returns>Cell value</returns>
    public object GetCellValue(string columnName)
    {
        if (GetCurrentItem() is DataRow)
            return (GetCurrentItem() as DataRow)[columnName];

        if (GetCurrentItem() == null)
            return null;

        PropertyInfo[] properties = (itemType ?? GetCurrentItem().GetType()).GetProperties();
        for (int i = 0; i < properties.Length; i++)
        {
            PropertyInfo property = properties[i];
            if (property.Name == columnName)
                return property.GetValue(GetCurrentItem(), null);
        }

        return null;
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Cache the list of columns that are there
    /// </summary>
    /// <param name="table">The table.</param>
    private void CacheColumnNames(DataTable table)
    {
        columnNames = new String[table.Columns.Count];
        for (int i = 0; i < columnNames.Length; i++)
        {
            columnNames[i] = table.Columns[i].ColumnName;
        }
    }

    /// <summary>
    /// Creates the context from MailMergeDataTable.
    /// </summary>
    /// <param name="mmTable">The mm table.</param>
    public DataRowsEnumerator(MailMergeDataTable mmTable)
    {
        groupName = mmTable.GroupName;
        mmTable.SourceData.Reset();
        mmTable.SourceData.MoveNext();
        sourceData = mmTable.SourceData;

        try
        {
            itemType = sourceData.Current.GetType();
            CachePropertyNames(sourceData);
        }
        catch
        {
            itemType = null;
            columnNames = null;
        }

        CountRecords();
    }

    /// <summary>
    /// Cache the list of properties
    /// </summary>
    /// <param name="enumerator">The enumerator.</param>
    private void CachePropertyNames(System.Collections.IEnumerator enumerator)
    {
        List<string> names = new List<string>();
        PropertyInfo[] properties = itemType.GetProperties();
        for (int i = 0; i < properties.Length; i++)
        {
            names.Add(properties[i].Name);
        }

        columnNames = names.ToArray();
    }

    /// <summary>
    /// Counts the records in the table
    /// </summary>
    private void CountRecords()
    {
        sourceData.Reset();

        while (sourceData.MoveNext())
        {
            recordCount++;
        }

        sourceData.Reset();
    }
    #endregion
}
