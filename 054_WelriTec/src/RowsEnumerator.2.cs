/*
 * Walks rows from one of three sources behind one cursor: a DataTable, a single DataRow, or the
 * enumerator of a MailMergeDataTable. The cursor starts at -1, so NextRow must be called before
 * the first cell read, and Reset puts it back before the first row. Cells come from the DataRow by
 * column name or, for enumerated objects, from a public property of that name on the first item's
 * type.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Reflection;
using System.Collections;

using WelriTec.Reporting;

class RowsEnumerator : IRowsEnumerator
{
    #region Fields

    DataTable mData;
    DataRow mRow;
    string[] mCoulumnNames = null;
    string mGroupName = null;
    IEnumerator mIEnumerator = null;
    Type dataType = null;
    int rowsCount = 0;
    #endregion
    #region IRowsEnumerator Members

    int IRowsEnumerator.CurrentRowIndex
    {
        get { return rowIndx; }
    }

    int IRowsEnumerator.RowsCount
    {
        get
        {
            if (mData != null)
                return mData.Rows.Count;
            // A DataRow with at least one item counts as one row; in every other case the count
            // made by CaultRowsCount is used.
            if (mRow != null && mRow.ItemArray.Length > 0)
                return 1;
            return rowsCount;
        }
    }

    string IRowsEnumerator.TableName
    {
        get { return mData != null ? mData.TableName : mGroupName; }
    }

    bool IRowsEnumerator.IsEnd
    {
        get { return rowIndx >= ((IRowsEnumerator)this).RowsCount; }
    }

    bool IRowsEnumerator.IsLast
    {
        // Also true before the first NextRow when there are no rows, since -1 >= -1.
        get { return rowIndx >= ((IRowsEnumerator)this).RowsCount - 1; }
    }

    protected object CurrentItem
    {
        get
        {
            if (rowIndx >= ((IRowsEnumerator)this).RowsCount)
                return null;
            if (mData != null)
                return mData.Rows[rowIndx];
            if (mRow != null)
                return mRow;
            if (mIEnumerator != null)
            {
                if (rowIndx < 0)
                    return null;
                // The enumerator is replayed from its start on each read, so index 2 means Reset
                // and then three MoveNext calls.
                mIEnumerator.Reset();
                for (var i = 0; i <= rowIndx; i++)
                    mIEnumerator.MoveNext();
                return mIEnumerator.Current;
            }

            return null;
        }
    }
    int rowIndx = -1;
    public RowsEnumerator(DataTable data)
    {
        mData = data;
        CreateColumnsNames(this.mData);
    }

    public RowsEnumerator(DataRow row)
    {
        mRow = row;
        CreateColumnsNames(row.Table);
    }
    public void Reset()
    {
        rowIndx = -1;
    }

    public bool NextRow()
    {
        // The index stops at RowsCount, so with two rows the calls give true, true, false, false,
        // and the index stays at 2.
        if (rowIndx < ((IRowsEnumerator)this).RowsCount)
            rowIndx++;
        return !((IRowsEnumerator)this).IsEnd;
    }

    public object GetCellValue(string name)
    {
        if (CurrentItem is DataRow)
            return (CurrentItem as DataRow)[name];
        if (CurrentItem == null)
            return null;
        // Names are compared case-sensitively and the first match wins; if no property matches,
        // the result is null.
        PropertyInfo[] infos = dataType.GetProperties();
        for (int i = 0; i<infos.Length; i++)
        {
            if(infos[i].Name == name)
            {
                return infos[i].GetValue(CurrentItem, null);
            }
        }
        return null;
    }
    /// <summary>
    /// Gets the names of the columns if the IRowsEnumerator implementation
    /// supports retrieving the column names.
    /// </summary>
    string[] IRowsEnumerator.ColumnNames
    {
        get { return mCoulumnNames; }
    }

    void CreateColumnsNames(DataTable data)
    {
        mCoulumnNames = new string[data.Columns.Count];
        for (int i = 0; i < mCoulumnNames.Length; i++)
            mCoulumnNames[i] = data.Columns[i].ColumnName;
    }



    public RowsEnumerator(MailMergeDataTable data)
    {
        mGroupName = data.GroupName;
        // Moving onto the first item lets its type supply the column names; if that read fails,
        // the catch leaves both unset.
        data.SourceData.Reset();
        data.SourceData.MoveNext();
        mIEnumerator = data.SourceData;
        try
        {
            this.dataType = mIEnumerator.Current.GetType();
            CreateColumns(mIEnumerator);
        }
        catch
        {
            this.dataType = null;
            this.mCoulumnNames = null;
        }
        // Counting takes a full pass and then resets, so the source must support Reset.
        CaultRowsCount();
    }
  
    void CreateColumns(IEnumerator data)
    {
        List<string> list = new List<string>();
        PropertyInfo[] infos = dataType.GetProperties();
        for (int i = 0; i < infos.Length; i++)
        {
            list.Add(infos[i].Name);
        }
        mCoulumnNames = list.ToArray();
    }
    void CaultRowsCount()
    {
        mIEnumerator.Reset();
        while(mIEnumerator.MoveNext())
        {
            rowsCount++;
        }
        mIEnumerator.Reset();
    }
}
#endregion
