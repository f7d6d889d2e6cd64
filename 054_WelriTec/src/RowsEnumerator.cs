/*
 * Adapts three kinds of source (a DataTable, a single DataRow, or the object enumerator of a
 * MailMergeDataTable) to one row cursor. Reset puts the cursor before the first row, NextRow
 * advances it, and GetCellValue reads a named field of the current item. A DataRow is read by
 * column and any other object by public property through reflection. Column names come from the
 * table's columns or from the properties of the first enumerated object's type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WelriTec.Reporting;
using MailMergeDataTable = WelriTec.Reporting.MailMergeDataTable;

internal partial class RowsEnumerator: IRowsEnumerator
{
    readonly DataTable dataTable;
    readonly DataRow dataRow;
    /// <summary>
    /// -1 means before the first row, so NextRow must be called before any cell read.
    /// </summary>
    int currentRow = -1;
    string [] columnNames;
    readonly string tableName;
    private System.Collections.IEnumerator en;
    private Type type;
    private int rowsCount = 0;

    /// <summary>
    /// For enumerator sources this rewinds and steps currentRow+1 times, e.g. currentRow 2 calls
    /// MoveNext three times to land on the third item, so each read costs time in proportion to the
    /// row index.
    /// </summary>
    protected object CurrentItem()
    {
        if (currentRow >= GetCount())
            return null;
        if (dataTable != null)
            return dataTable.Rows[currentRow];
        else if (dataRow != null)
            return dataRow;
        else if (en != null)
        {
            en.Reset();
            for (int i = 0; i <= currentRow; i++)
            {
                en.MoveNext();
            }
            return en.Current;
        }
        else
            return null;
    }

    int IRowsEnumerator.CurrentRowIndex
    {
        get { return currentRow; }
    }

    int IRowsEnumerator.RowsCount
    {
        get
        {
            if (dataTable != null)
                return dataTable.Rows.Count;
            else if (rowsCount == 0 && dataRow != null && dataRow.ItemArray != null && dataRow.ItemArray.Length > 0)
                return 1;
            else
                return rowsCount;
        }
    }

    string IRowsEnumerator.TableName
    {
        get 
        {
            if (dataTable != null)
                return dataTable.TableName;
            else
                return tableName; 
        }
    }

    bool IRowsEnumerator.IsEnd
    {
        get 
        {
            return currentRow >= GetCount(); 
        }
    }

    bool IRowsEnumerator.IsLast
    {
        // With three rows, IsLast is true from index 2 on.
        get { return currentRow >= GetCount() - 1; }
    }

    public RowsEnumerator(DataTable table)
    {
        this.dataTable = table;
        this.SetColumnNames(this.dataTable);
    }

    public RowsEnumerator(DataRow row)
    {
        this.dataRow = row;
        this.SetColumnNames(row.Table);
    }

    public void Reset()
    {
        currentRow = -1;
    }

    public bool NextRow()
    {
        // The loop body runs at most once, so the cursor moves by one row unless it is already at
        // or past the count.
        while (currentRow < GetCount() )
        {
            currentRow++;
            break;
        }
        return ! ((IRowsEnumerator) this).IsEnd;
    }

    public object GetCellValue(string name)
    {
        if (CurrentItem() is DataRow)
            return (CurrentItem() as DataRow)[name];
        // Property names must match exactly; null is returned when none matches.
        if (CurrentItem() != null)
        {
            foreach (System.Reflection.PropertyInfo pi in this.type.GetProperties())
            {
                if (pi.Name == name)
                    return pi.GetValue(CurrentItem(), null);
            }
        }
        return null;
    }

    string[] IRowsEnumerator.ColumnNames
    {
        get 
        {
            return columnNames; 
        }
    }

    private void SetColumnNames(DataTable table)
    {
        this.columnNames = new string[table.Columns.Count];
        for (int i = 0; i < this.columnNames.Length; i++)
        {
            this.columnNames[i] = table.Columns[i].ColumnName;
        }
    }

    public RowsEnumerator(MailMergeDataTable table)
    {
        this.tableName = table.GroupName;
        // Steps to the first item so its runtime type can supply the column names; if that throws,
        // type and columnNames stay null.
        table.SourceData.Reset();
        table.SourceData.MoveNext();
        en = table.SourceData;
        try
        {
        this.type = this.en.Current.GetType();
        this.SetColumnNames(this.en);
        }
        catch
        {
            this.type = null;
            this.columnNames = null;
        }
        // Counts the items once up front, then rewinds for later replays.
        this.ResetEn();
    }

    private void SetColumnNames(System.Collections.IEnumerator list)
    {
        List<string> nameAry = new List<string>();
        // Reads this.type from the first item rather than the list argument.
        foreach (System.Reflection.PropertyInfo pi in this.type.GetProperties())
        {
            nameAry.Add(pi.Name);
        }
        this.columnNames = nameAry.ToArray();
    }

    private void ResetEn()
    {
        this.en.Reset();
        while (en.MoveNext())
        {
            this.rowsCount ++;
        }

        this.en.Reset(); 
    }
}
